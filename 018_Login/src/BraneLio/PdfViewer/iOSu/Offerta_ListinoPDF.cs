/*
 * Builds an offer price-list PDF for one order header and its rows, and writes it to a file in the
 * environment's base directory. The whole document is produced inside the constructor. It opens an
 * iTextSharp document, draws the logo, the company block and the order-info table, then fills a
 * shared items table row by row. After each printed row, ControllaAltezza checks the table height.
 * Past 530 points it closes the table with the footer note, starts a page and repeats the heading
 * blocks; on the last row it pads or closes the table. The nested PageEventHelper stamps "Page N
 * of" on each page and fills in the total when the document closes.
 */
using System;
using System.Linq;
using System.IO;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml.Schema;

using iTextSharp.text;
using iTextSharp.text.pdf;

using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Login.BraneLio.Utility;
using Login.PDFTextViewer.iOS;
namespace Login.BraneLio.PdfViewer.iOSu
{
	/// <summary>
	/// Each instance writes exactly one PDF. By the time the constructor returns, the document and
	/// its stream are already closed, so callers only need nomeFile_ to find the result.
	/// </summary>
	public class Offerta_ListinoPDF
	{
		/// <summary>
		/// The iTextSharp document is opened and closed in the constructor. Every Add* method
		/// writes into it, so they can only run between those two calls.
		/// </summary>
		public Document document;
        /// <summary>
        /// The file stream behind the writer is opened with FileMode.Create, so a file with the
        /// same name would be overwritten; the Guid in nomeFile_ keeps names distinct.
        /// </summary>
        public System.IO.Stream output;

		public Font titleFont;
		public Font titleFontRED;
		public Font subTitleFont;
		public Font boldTableFont;
		public Font boldTableFontL;
		public Font boldTableFontRED;
		public Font endingMessageFont;
		public Font bodyFont;
		public Font intestazioneFont;

		/// <summary>
		/// Body table of article rows. Each page gets a new instance from AddHeaderListConFoto or
		/// AddHeaderListNoFoto, the row adders append cells to it, and CloseItemTable puts it on
		/// the page.
		/// </summary>
		public PdfPTable itemsListTable;
		public PdfPTable fineCorpo;
		public PdfPTable datiAziendali;
		public PdfPTable orderInfoTable;
		public PdfPTable titleTable;
		public PdfPTable spazioTable;
        public PdfPTable totaliTable;

		public string titolo_;
		/// <summary>
		/// The order header passed to the constructor. ControllaAltezza reuses it to repeat the
		/// order info on every new page, and AddOrderInfoTable reads payment data from it.
		/// </summary>
		public TestataOrdine testata_;
		public List<RigaOrdine> righeOrdine_;
		public TestataOrdine t;

		public PdfWriter writer;

		/// <summary>
		/// When set, gross, discount and net are collapsed into one net cell spanning three
		/// columns, in the headers and in the rows alike.
		/// </summary>
		private readonly bool _isVisualizzaSoloNetto;
		/// <summary>
		/// Chooses between the photo layout (photo cell plus nested row table) and the flat
		/// nine-column layout with a separate description row.
		/// </summary>
		private readonly bool _isStampaConFoto;
		/// <summary>
		/// Adds a barcode column in the flat layout, or a barcode line inside each nested row in
		/// the photo layout.
		/// </summary>
		private readonly bool _isVisualizzaBarcode;

		/// <summary>
		/// Base name "titolo-guid" without extension; the file on disk is this name plus ".pdf"
		/// inside the environment's base directory.
		/// </summary>
		public string nomeFile_
		{
			get;
			set;
		}
		/// <summary>
		/// Label lookup that every method reads through Utility_PDF.GetLabel with keys such as
		/// "OffertaListinoPDF.Riga". It is fixed once in the constructor.
		/// </summary>
		private readonly IDictionary _labelDictionary;

		/// <summary>
		/// Does all the work: picks labels, creates the file and writer, draws every section and
		/// closes the document. codiceLingua selects the label language.
		/// </summary>
		public Offerta_ListinoPDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isStampaConFoto,
                                  bool isVisualizzaSoloNetto, bool isVisualizzaBarcode, string codiceLingua)
		{
			this.titolo_ = titolo;
			this.testata_ = testata;
			this.righeOrdine_ = righeOrdine;
			this._isVisualizzaSoloNetto = isVisualizzaSoloNetto;
			this._isStampaConFoto = isStampaConFoto;
			this._isVisualizzaBarcode = isVisualizzaBarcode;

			// A language different from the current user's culture loads that language's labels.
			// Otherwise the cached dictionary already loaded for the user is reused.
			if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
			{
				this._labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
			}
			else
			{
				this._labelDictionary = CacheUtility.LabelDictionary;
			}

			// A4 page with 20-point left and right margins and 25-point top and bottom margins.
			// The page-number footer is drawn at the 25-point bottom margin.
			document = new Document(PageSize.A4, 20, 20, 25, 25);
            // For example, titolo "Offerta" gives "Offerta-" followed by a new Guid.
            nomeFile_ = String.Format("{0}-{1}", titolo_ , Guid.NewGuid());
            output = new FileStream(System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile_ + ".pdf"), FileMode.Create);
			writer = PdfWriter.GetInstance(document, output);
			
			// The event helper must be attached before document.Open. Its OnOpenDocument creates
			// the content byte and template that OnEndPage draws with; attached later, those would
			// be missing.
			PageEventHelper ev = new PageEventHelper();
			writer.PageEvent = ev;

			document.Open();

			// The fonts are created before any Add* call below, because those methods read them.
			titleFontRED = FontFactory.GetFont("Arial", 14, Font.BOLD, Color.RED);
			titleFont = FontFactory.GetFont("Arial", 18, Font.BOLD);
			subTitleFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
			boldTableFont = FontFactory.GetFont("Arial", 9, Font.BOLD);
			boldTableFontL = FontFactory.GetFont("Arial", 13, Font.BOLD);
			boldTableFontRED = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
			endingMessageFont = FontFactory.GetFont("Arial", 10, Font.ITALIC);
			bodyFont = FontFactory.GetFont("Arial", 9, Font.NORMAL);
			intestazioneFont = FontFactory.GetFont("Arial", 9, Font.BOLD);
            
			// This order fixes the page layout from the top down. The logo is placed at an
			// absolute position, then the company block, the order info and the items table flow
			// in turn. The last ControllaAltezza call inside CreaItemsListTable adds the table and
			// the footer note.
			AddLogo();
			AddDatiAziendali();
			AddOrderInfoTable(testata_);
			CreaItemsListTable(testata_, righeOrdine);

            // Closing the document fires OnCloseDocument, which writes the total page count into
            // the footer template. Only after that is the file stream closed.
            document.Close();
            output.Close();
		}
		public void AddLogo()
		{
			// A null or empty logo path simply leaves the logo out.
			String logo = GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente);
			if (!string.IsNullOrEmpty(logo))
			{
				Image gif = Image.GetInstance(logo);
				// The position is in points from the page's bottom-left corner, so the image
				// ignores the text flow and sits near the top left of the 842-point-tall A4 page.
				// ScaleToFit keeps the aspect ratio within a 230 by 60 box.
				gif.SetAbsolutePosition(20, 760);
				gif.ScaleToFit(230.0f, 60.0f);
				document.Add(gif);
			}
		}
		public void AddOrderInfoTable(TestataOrdine ordine)
		{
			// Five columns: 70+200+20+70+200. Cells wrap into rows by count, so every row below
			// must add up to five columns. One extra or missing cell shifts every later label into
			// the wrong column.
			orderInfoTable = new PdfPTable(5);
			orderInfoTable.HorizontalAlignment = Element.ALIGN_RIGHT;
			orderInfoTable.SpacingBefore = 5f;
			orderInfoTable.SpacingAfter = 10f;
			orderInfoTable.LockedWidth = true;
			orderInfoTable.TotalWidth = 560.0f;
			orderInfoTable.DefaultCell.Border = 0;
			orderInfoTable.SetWidths(new float[] { 70f, 200f, 20f, 70f, 200f});

			// First row: the title spans two columns, followed by three empty cells.
			PdfPCell cell = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.OffertaFotografica", this._labelDictionary), titleFontRED)) { Border = 0, Colspan = 2 };
			orderInfoTable.AddCell(cell);

			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));

			// Ten empty cells make two blank rows that act as vertical spacing under the title.
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			
			// This row holds the elaboration id, document causal and registration date joined with
			// "  -  ", then a spacer, then the agent label and value.
			orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.DataConsegna:", this._labelDictionary), boldTableFont));
			orderInfoTable.AddCell(new Phrase(ordine.IDElaborazione.ToString() + "  -  " + ordine.PkDocDefinitivo.CausaleDocumento + "  -  " + ordine.DataRegistrazione.ToShortDateString(), boldTableFont));
			orderInfoTable.AddCell(new Phrase("", bodyFont));
			orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Agente:", this._labelDictionary), boldTableFont));

			// When the natural/legal-person flag is true, the agent is shown as code, first name
			// and surname; otherwise as code and company name.
			if (ordine.AgenteDoc.isPersonaFisicaOGiuridica)
			{
				orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + " " + ordine.AgenteDoc.Nome + " " + ordine.AgenteDoc.Cognome, bodyFont));
			}
			else
			{
				orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + " " + ordine.AgenteDoc.RagioneSociale, bodyFont));
			}

            string dataConsegna = null;
            // A delivery date that the current culture prints as 01/01/0001 (the DateTime default)
            // is shown as the "to be confirmed" label instead of a date.
            if (ordine.DataConsegna.ToShortDateString() == "01/01/0001")
                dataConsegna = Utility_PDF.GetLabel("OffertaListinoPDF.DaConfermare", this._labelDictionary);
            else if(ordine.DataConsegna != null )
                dataConsegna = ordine.DataConsegna.ToShortDateString();

            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.DataConsegna:", this._labelDictionary), boldTableFont));
            PdfPCell cell1 = new PdfPCell(new Phrase(dataConsegna, bodyFont)) { Border = 0 };
            orderInfoTable.AddCell(cell1);

			orderInfoTable.AddCell(new Phrase("", bodyFont));

            // Builds the VAT text. For example, PartitaIVA "123" with PartitaIVACee "IT123" gives
            // "123 - IT123"; an empty PartitaIVACee gives "123" alone.
            string pIVA = null;
            PdfPCell cell2;
            // The same three-way test is repeated for the client name and the address below: new
            // clients enabled, the specific new-client internal code, or a default client. Keep
            // the three copies in step when changing one.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente ||
                ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || 
                GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                if (ordine.ClienteDoc.PartitaIVACee != null)
                    pIVA = ordine.ClienteDoc.PartitaIVACee;

                Cliente clienteTrovato = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);

                // && binds tighter than ||, so this reads: (a default client was found and its
                // code matches), or the specific new-client code, or a default client.
                if (clienteTrovato != null && ordine.ClienteDoc.Codice == clienteTrovato.Codice || (ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice)))
                {
                    // For these generic clients, the customer data come from the ticket header
                    // linked to the document. Note 1 is the VAT number, note 0 the name, and notes
                    // 2 and 3 the address.
                    TestataTicket testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (testataTicket != null)
                    {
                        pIVA = testataTicket.NoteAlfaNumeriche[1];
                    }
                    else if (!string.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                    {
                        pIVA = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                    }
                    else
                    {
                        pIVA = ordine.ClienteDoc.PartitaIVA;
                    }
                }
                else
                {
                    if(!string.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                        pIVA = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                    else
                        pIVA = ordine.ClienteDoc.PartitaIVA;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                    pIVA = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                else
                    pIVA = ordine.ClienteDoc.PartitaIVA;
            }

            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.PIva:", this._labelDictionary), boldTableFont));
            cell2 = new PdfPCell(new Phrase(pIVA, bodyFont)) { Border = 0 };
            orderInfoTable.AddCell(cell2);
			
			// Client row: the label plus a value spanning the four remaining columns, which
			// completes five columns.
			orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Cliente:", this._labelDictionary), boldTableFont));

            string cliente = null;

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente
               || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
               || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteTrovato = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                if (clienteTrovato != null && ordine.ClienteDoc.Codice == clienteTrovato.Codice || (ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice)))
                {
                    TestataTicket testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (testataTicket != null)
                    {
                        // With a ticket, the result is "code - description - note 0"; without one,
                        // just "code - description".
                        cliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione + " - " + testataTicket.NoteAlfaNumeriche[0];
                    }
                    else
                    {
                        cliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
                    }
                }
                else
                {
                    cliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
                }
            }
            else
            {
                cliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
            }
			
            PdfPCell cell3 = new PdfPCell(new Phrase(cliente, bodyFont)) { Border = 0, Colspan = 4 };
		    orderInfoTable.AddCell(cell3);
			
			// Address row with the same layout. Ticket notes 2 and 3, joined by a space, replace
			// the document's full address.
			orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Indirizzo:", this._labelDictionary), boldTableFont));

            string indirizzo = null;

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente
               || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
               || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteTrovato = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                if (clienteTrovato != null && ordine.ClienteDoc.Codice == clienteTrovato.Codice || (ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice)))
                {
                    TestataTicket testataTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (testataTicket != null)
                    {
                        indirizzo = testataTicket.NoteAlfaNumeriche[2] + " " + testataTicket.NoteAlfaNumeriche[3];
                    }
                    else
                    {
                        indirizzo = ordine.IndirizzoDoc.IndirizzoCompleto;
                    }
                }
                else
                {
                    indirizzo = ordine.IndirizzoDoc.IndirizzoCompleto;
                }
            }
            else
            {
                indirizzo = ordine.IndirizzoDoc.IndirizzoCompleto;
            }
			
            PdfPCell cell4 = new PdfPCell(new Phrase(indirizzo, bodyFont)) { Border = 0, Colspan = 4 };
		    orderInfoTable.AddCell(cell4);
			
			orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Pagamento:", this._labelDictionary), boldTableFont));

            string modalitaPagamento = null;

		    // Payment is read from the testata_ field rather than the ordine argument; every call
		    // shown passes testata_, so both are the same object.
		    if (this.testata_.PagamentoDoc.InfoModalitaPagamento != null)
		    {
                List<ModalitaPagamento> listaModalitaPagamento = Ambiente.ambienteCorrente.ListinoDAL.GetListaModalitaPagamento();

                if (listaModalitaPagamento != null)
                {
                    // SingleOrDefault returns null when no method has this code and throws if the
                    // code appears more than once. A missing list or method leaves the cell empty.
                    ModalitaPagamento modalitaPagamentoTrovata = listaModalitaPagamento.Where(x => x.Codice.Equals(this.testata_.PagamentoDoc.InfoModalitaPagamento.Codice)).SingleOrDefault();
                    if (modalitaPagamentoTrovata != null)
                    {
                        modalitaPagamento = modalitaPagamentoTrovata.Codice + " - " + modalitaPagamentoTrovata.Descrizione;
                    }
                    else
                    {
                        modalitaPagamento = "";
                    }
                }
                else
                {
                    modalitaPagamento = "";
                }
		    }
		    else
		    {
                modalitaPagamento = "";
		    }
            
            // Payment value, a spacer, then the port label and value fill the last five-cell row.
            PdfPCell cell5 = new PdfPCell(new Phrase(modalitaPagamento, bodyFont)) { Border = 0 };
		    orderInfoTable.AddCell(cell5);
			orderInfoTable.AddCell(new Phrase("", bodyFont));

            string porto = null;
            List<Porto> listaPorti = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti();

            if (listaPorti != null)
            {
                // Same lookup rule as for payment. The port text is the code and description
                // joined by a single space, or empty when nothing matches.
                Porto portoTrovato = listaPorti.Where(x => x.Codice.Equals(this.testata_.CodicePorto)).SingleOrDefault();
                if(portoTrovato != null)
                {
                    porto = portoTrovato.Codice + " " + portoTrovato.Descrizione;
                }
                else
                {
                    porto = "";
                }
            }
            else
            {
                porto = "";
            }
            
			orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Porto:", this._labelDictionary), boldTableFont));
            PdfPCell cell6 = new PdfPCell(new Phrase(porto, bodyFont)) { Border = 0 };
		    orderInfoTable.AddCell(cell6);

			document.Add(orderInfoTable);
		}
		public void AddDatiAziendali()
		{
			// The company is looked up by the environment's company code. When none is found, the
			// whole block is left out and the order info follows the logo directly.
			Societa societa = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.ambienteCorrente.CodiceSocietario);

			if (societa == null)
			{
				return;
			}

			// A single 230-point column aligned right starts at x = 595 - 20 - 230 = 345. The logo
			// spans x 20 to 250, so the two sit side by side without overlapping.
			datiAziendali = new PdfPTable(1);
			datiAziendali.HorizontalAlignment = Element.ALIGN_RIGHT;
			datiAziendali.SpacingBefore = 10f;
			datiAziendali.SpacingAfter = 10f;
			datiAziendali.LockedWidth = true;
			datiAziendali.TotalWidth = 230.0f;
			datiAziendali.SetWidths(new float[] { 230f });
			datiAziendali.DefaultCell.Border = 0;

			//row1
			datiAziendali.AddCell(new Phrase(societa.RagioneSociale, intestazioneFont));
			//row3
			datiAziendali.AddCell(new Phrase(String.Format("{0}, {1}, {2}, {3}", societa.CAP, societa.Citta, societa.Provincia, societa.Comune), intestazioneFont));
			//row4
			datiAziendali.AddCell(new Phrase(String.Format(Utility_PDF.GetLabel("OffertaListinoPDF.PIva:", this._labelDictionary) + " {0} ", societa.PartitaIVA), intestazioneFont));
			//row5
			datiAziendali.AddCell(new Phrase(String.Format(Utility_PDF.GetLabel("OffertaListinoPDF.Tel:", this._labelDictionary) + " {0}", societa.NrTelefono), intestazioneFont));
			//row7
			datiAziendali.AddCell(new Phrase(String.Format(Utility_PDF.GetLabel("OffertaListinoPDF.Email:", this._labelDictionary) + " {0},  {1} ", societa.EMailAddress, societa.URLWeb), intestazioneFont));
			document.Add(datiAziendali);
		}
		/// <summary>
		/// RigaNormale rows print an article, and RigaDefault rows print a separator line. Any
		/// other row type is skipped and not counted. The counter passed to ControllaAltezza counts
		/// both printed kinds, which is what that method compares with its total.
		/// </summary>
		public void CreaItemsListTable(TestataOrdine t, List<RigaOrdine> righeOrdine)
		{
			/*righe articoli con foto*/
			if (this._isStampaConFoto == true)
			{
				AddHeaderListConFoto();
				int cont1 = 0;
				foreach (RigaOrdine riga in righeOrdine)
				{
					if (riga.TipoVisualizzazione.Equals(TipoVisualizzazioneRiga.RigaNormale))
					{
						cont1 = cont1 + 1;
						AddCellListConFoto(riga, cont1);
						ControllaAltezza(cont1, righeOrdine);
					}
					else if (riga.TipoVisualizzazione.Equals(TipoVisualizzazioneRiga.RigaDefault))
					{
						cont1 = cont1 + 1;
						AddSeparatore();
						ControllaAltezza(cont1, righeOrdine);
					}
				}
				// With no counted rows, ControllaAltezza(0) still pads and closes the header-only
				// table with the footer note. Without this call nothing after the header would be
				// added to the document.
				if (cont1 == 0)
					ControllaAltezza(0, righeOrdine);
			}
			else
			{
				AddHeaderListNoFoto();
				int cont = 0;
				foreach (RigaOrdine riga in righeOrdine)
				{
					if (riga.TipoVisualizzazione.Equals(TipoVisualizzazioneRiga.RigaNormale))
					{
						cont = cont + 1;
						AddCellListNoFoto(riga, cont);
						// In the flat layout, the description goes on its own table row under the
						// article's data row.
						AddGridDescrizioneArticolo(riga);
						ControllaAltezza(cont, righeOrdine);
					}
					else if (riga.TipoVisualizzazione.Equals(TipoVisualizzazioneRiga.RigaDefault))
					{
						cont = cont + 1;
						AddSeparatore();
						ControllaAltezza(cont, righeOrdine);
					}
				}
				if (cont == 0)
					ControllaAltezza(0, righeOrdine);
			}
		}

        public void AddHeaderListConFoto()
        {
			// Nine columns summing to 560 points. Column 1 holds the photo, and columns 2 to 9 are
			// matched by the nested row table built in AddCellListConFoto.
			itemsListTable = new PdfPTable(9);
			itemsListTable.HorizontalAlignment = Element.ALIGN_CENTER;
			itemsListTable.DefaultCell.Border = 0;
			itemsListTable.DefaultCell.PaddingBottom = 5f;
			itemsListTable.LockedWidth = true;
			itemsListTable.TotalWidth = 560f;
			float[] widths = new float[] { 80f, 40f, 100f, 100f, 50f, 60f, 50f, 30f, 50f };
			itemsListTable.SetWidths(widths);

			Font HFCell = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
			PdfPCell indiceColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Riga", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				PaddingBottom = 5f
			};
			itemsListTable.AddCell(indiceColAD);

			PdfPCell descrColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Foto", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				PaddingBottom = 5f
			};
			itemsListTable.AddCell(descrColAD);


			PdfPCell artColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Articolo", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				PaddingBottom = 5f,
				Colspan = 2,
				HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
			};
			itemsListTable.AddCell(artColAD);

			// Both branches fill three columns: either one net cell spanning three, or gross,
			// discounts and net side by side. The row adders follow the same rule.
			if (this._isVisualizzaSoloNetto)
			{
				PdfPCell colADNetto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Netto", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					Colspan = 3,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADNetto);
			}
			else
			{
				PdfPCell colADLordo = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Lordo", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADLordo);

				PdfPCell colADSconti = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Sconti", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADSconti);

				PdfPCell colADNetto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Netto", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADNetto);
			}

			PdfPCell qtaUMColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.UM", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				PaddingBottom = 5f,
				HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
			};
			itemsListTable.AddCell(qtaUMColAD);

			PdfPCell imballoMinimoColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.ImballoMinimo", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				PaddingBottom = 5f,
				HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
			};
			itemsListTable.AddCell(imballoMinimoColAD);
		}

		public void AddCellListConFoto(RigaOrdine riga, int i)
		{
			Font riga_FontBoxA = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
			Font riga_FontBoxB = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
			// The decimal count comes from the price-list currency. For example, 2 decimals gives
			// "F2", so 12.5 prints as "12.50" with the current culture's decimal separator.
			string maskConfValuta = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();
            iTextSharp.text.Image imageAD = null;

			PdfPCell fotoArticolo = new PdfPCell()
			{
				Border = 0
			};

			// Takes the first photo (index 0) of the article by its internal code from the cache.
			// With no photo, the photo cell stays blank.
			Photo fotoInfo = GestioneFotoArticoli.GetFotoInfoFromCacheB2B(Ambiente.ambienteCorrente, riga.art.CodiceInterno, 0);
		
			if (fotoInfo == null)
			{
				fotoArticolo.AddElement(new Phrase(""));
			}
			else
			{
				// The image is read from the cached file path and scaled to fit 60 by 60 points
				// inside the 80-point photo column.
				imageAD = iTextSharp.text.Image.GetInstance(fotoInfo.pathLocale);
				imageAD.ScaleToFit(60, 60);
				fotoArticolo.AddElement(new iTextSharp.text.Chunk(imageAD, 0, 0));
			}

			// Eight inner columns of 40+100+100+50+60+50+30+50 = 480 points, the same as outer
			// columns 2 to 9, so the inner cells line up under the header.
			PdfPTable riga_tableAD = new PdfPTable(8);
			riga_tableAD.TotalWidth = 480f;
			//fix the absolute width of the table
			float[] widths1 = new float[] { 40f, 100f, 100f, 50f, 60f, 50f, 30f, 50f };
			riga_tableAD.SetWidths(widths1);

			//NUMERO RIGA			
			PdfPCell indiceDettaglioAD = new PdfPCell(new Phrase(riga.IdRiga.ToString(), riga_FontBoxA))
			{
				Border = 0,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			riga_tableAD.AddCell(indiceDettaglioAD);
			
			PdfPCell codiceDettaglioAD = new PdfPCell(new Phrase(riga.art.Codice, riga_FontBoxA))
			{
				Border = 0,
				HorizontalAlignment = 0, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f,
				Colspan = 2
			};
			if (riga.art.Codice != null)
			{
				riga_tableAD.AddCell(codiceDettaglioAD);

			}
			else
			{
				riga_tableAD.AddCell(new Phrase("", riga_FontBoxA));
			}
						
			if (this._isVisualizzaSoloNetto)
			{
				PdfPCell prezzoDettaglioAD = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(maskConfValuta, CultureInfo.CurrentCulture), riga_FontBoxB))
				{
					Border = 0,
					Colspan = 3,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				riga_tableAD.AddCell(prezzoDettaglioAD);
			}
			else
			{
				PdfPCell prezzoDettaglioAD = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(maskConfValuta, CultureInfo.CurrentCulture), riga_FontBoxB))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				riga_tableAD.AddCell(prezzoDettaglioAD);

				// Each of the six discounts or markups is shown only when it is not zero,
				// separated by spaces. For example, 10, 0, 5, 0, 0, 0 gives "10 5", and all zeros
				// give an empty cell.
				string sc1 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0) ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
				string sc2 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
				string sc3 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
				string sc4 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
				string sc5 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
				string sc6 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
				PdfPCell baseScontoDettaglioAD = new PdfPCell(new Phrase(sc1 + sc2 + sc3 + sc4 + sc5 + sc6, riga_FontBoxB))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				riga_tableAD.AddCell(baseScontoDettaglioAD);

				PdfPCell netDettaglioAD = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(maskConfValuta, CultureInfo.CurrentCulture), riga_FontBoxB))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				riga_tableAD.AddCell(netDettaglioAD);
			}

			PdfPCell qtaUMDettaglioAD = new PdfPCell(new Phrase(riga.art.UM, riga_FontBoxA))
			{
				Border = 0,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			// The unit-of-measure cell is added only when the article has a unit.
			if (riga.art.UM != null)
				riga_tableAD.AddCell(qtaUMDettaglioAD);

			// The minimum packing is formatted with "0", so a fractional value is rounded to a
			// whole number; for example, 2.6 prints as "3".
			PdfPCell qtaDettaglioAD = new PdfPCell(new Phrase(GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, riga).ToString("0", CultureInfo.CurrentCulture), riga_FontBoxA))
			{
				Border = 0,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			riga_tableAD.AddCell(qtaDettaglioAD);

			// An empty cell follows the first eight inner cells, and then the description spanning
			// eight columns.
			PdfPCell foto = new PdfPCell(new Phrase("", riga_FontBoxA))
			{
				Border = 0
			};
			riga_tableAD.AddCell(foto);

            //DESCRIZIONE ARTICOLO
			PdfPCell descrDettaglioAD = new PdfPCell(new Phrase(riga.art.Descrizione, riga_FontBoxA))
			{
				Border = 0,
				Colspan = 8,
				HorizontalAlignment = 0, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			if (riga.art.Codice != null)
			{
				riga_tableAD.AddCell(descrDettaglioAD);
			}
			else
			{
				riga_tableAD.AddCell(new Phrase("", riga_FontBoxA));
			}

			// With barcodes on, an empty cell and the barcode text from GetBarcode, spanning eight
			// columns, are appended to the inner table.
			if (this._isVisualizzaBarcode)
			{
				PdfPCell bFoto = new PdfPCell(new Phrase("", riga_FontBoxA))
				{
					Border = 0
				};
				riga_tableAD.AddCell(bFoto);

				PdfPCell codiceABarreDettaglioAD = new PdfPCell(new Phrase(Ambiente.ambienteCorrente.ArticoloDAL.GetBarcode(riga.art.CodiceInterno, false), riga_FontBoxA))
				{
					Border = 0,
					HorizontalAlignment = 0, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					Colspan = 8
				};
				riga_tableAD.AddCell(codiceABarreDettaglioAD);

			}

			// The inner table is wrapped in one cell that spans outer columns 2 to 9, next to the
			// photo cell.
			PdfPCell foto1 = new PdfPCell(riga_tableAD)
			{
				Border = 0,
				HorizontalAlignment = 0 //0=Left, 1=Centre, 2=Right
			};

            if (fotoArticolo != null)
			    itemsListTable.AddCell(fotoArticolo);
            else
                itemsListTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.NoFoto", this._labelDictionary), riga_FontBoxA));


			foto1.Colspan = 8;
			itemsListTable.AddCell(foto1);
		}

		public void AddHeaderListNoFoto()
		{
			// Nine columns: 70+50+100+100+40+60+40+50+50 = 560 points, the same locked total width
			// as the photo layout.
			itemsListTable = new PdfPTable(9);
			itemsListTable.HorizontalAlignment = Element.ALIGN_CENTER;
			itemsListTable.DefaultCell.Border = 0;
			itemsListTable.DefaultCell.PaddingBottom = 5f;
			itemsListTable.LockedWidth = true;
			itemsListTable.TotalWidth = 560f;
			//fix the absolute width of the table
			float[] widths = new float[] { 70f, 50f, 100f, 100f, 40f, 60f, 40f, 50f, 50f };
			itemsListTable.SetWidths(widths);

			Font HFCell = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
            
			// Both branches fill four columns: barcode, row and a two-column article, or row and a
			// three-column article. AddCellListNoFoto mirrors this split cell for cell.
			if (this._isVisualizzaBarcode)
			{
				PdfPCell barcodeColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.CodiceABarre", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(barcodeColAD);

				PdfPCell indiceColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Riga", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(indiceColAD);

				PdfPCell artColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Articolo", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					Colspan = 2,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(artColAD);
			}
			else
			{
				PdfPCell indiceColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Riga", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(indiceColAD);

				PdfPCell artColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Articolo", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					Colspan = 3,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(artColAD);
			}

			if (this._isVisualizzaSoloNetto)
			{
				PdfPCell colADNetto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Netto", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					Colspan = 3,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADNetto);				
			}
			else
			{
				PdfPCell colADLordo = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Lordo", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADLordo);

				PdfPCell colADSconti = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Sconti", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADSconti);

				PdfPCell colADNetto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.Netto", this._labelDictionary), HFCell))
				{
					BorderWidth = 2f,
					BackgroundColor = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
				};
				itemsListTable.AddCell(colADNetto);
			}

			PdfPCell qtaUMColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.UM", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				PaddingBottom = 5f,
				HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
			};
			itemsListTable.AddCell(qtaUMColAD);

			PdfPCell imballoMinimoColAD = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.ImballoMinimo", this._labelDictionary), HFCell))
			{
				BorderWidth = 2f,
				BackgroundColor = Color.LIGHT_GRAY,
				PaddingBottom = 5f,
				HorizontalAlignment = 1 //0=Left, 1=Centre, 2=Right
			};
			itemsListTable.AddCell(imballoMinimoColAD);
		}

		public void AddCellListNoFoto(RigaOrdine riga, int i)
		{
			Font riga_FontBoxA = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
			Font riga_FontBoxB = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
			string maskConfValuta = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();

			// Cells follow AddHeaderListNoFoto column by column: four columns for barcode, row and
			// code, three for prices, then unit and minimum packing, making nine per row.
			if (this._isVisualizzaBarcode)
			{
				PdfPCell codiceABarreDettaglioAD = new PdfPCell(new Phrase(Ambiente.ambienteCorrente.ArticoloDAL.GetBarcode(riga.art.CodiceInterno, false), riga_FontBoxA))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(codiceABarreDettaglioAD);

				PdfPCell indiceDettaglioAD = new PdfPCell(new Phrase(riga.IdRiga.ToString(), riga_FontBoxA))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(indiceDettaglioAD);

				PdfPCell codiceDettaglioAD = new PdfPCell(new Phrase(riga.art.Codice, riga_FontBoxA))
				{
					Border = 0,
					HorizontalAlignment = 0, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f,
					Colspan = 2
				};
				itemsListTable.AddCell(codiceDettaglioAD);
			}
			else
			{
				PdfPCell indiceDettaglioAD = new PdfPCell(new Phrase(riga.IdRiga.ToString(), riga_FontBoxA))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(indiceDettaglioAD);

				PdfPCell codiceDettaglioAD = new PdfPCell(new Phrase(riga.art.Codice, riga_FontBoxA))
				{
					Border = 0,
					Colspan = 3,
					HorizontalAlignment = 0, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(codiceDettaglioAD);
			}

			if (this._isVisualizzaSoloNetto)
			{
				PdfPCell prezzoDettaglioAD = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(maskConfValuta, CultureInfo.CurrentCulture), riga_FontBoxB))
				{
					Border = 0,
					Colspan = 3,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(prezzoDettaglioAD);
			}
			else
			{
				PdfPCell prezzoDettaglioAD = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(maskConfValuta, CultureInfo.CurrentCulture), riga_FontBoxB))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(prezzoDettaglioAD);

				string sc1 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0) ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
				string sc2 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
				string sc3 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
				string sc4 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
				string sc5 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
				string sc6 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0) ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
				PdfPCell baseScontoDettaglioAD = new PdfPCell(new Phrase(sc1 + sc2 + sc3 + sc4 + sc5 + sc6, riga_FontBoxB))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(baseScontoDettaglioAD);

				PdfPCell netDettaglioAD = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(maskConfValuta, CultureInfo.CurrentCulture), riga_FontBoxB))
				{
					Border = 0,
					HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
					BorderColorBottom = Color.LIGHT_GRAY,
					PaddingBottom = 5f
				};
				itemsListTable.AddCell(netDettaglioAD);
			}

			PdfPCell qtaUMDettaglioAD = new PdfPCell(new Phrase(riga.art.UM, riga_FontBoxA))
			{
				Border = 0,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			// Unlike the photo layout, the unit cell is always added here, even when the unit is
			// null.
			itemsListTable.AddCell(qtaUMDettaglioAD);

			PdfPCell qtaDettaglioAD = new PdfPCell(new Phrase(GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, riga).ToString("0", CultureInfo.CurrentCulture), riga_FontBoxA))
			{
				Border = 0,
				HorizontalAlignment = 1, //0=Left, 1=Centre, 2=Right
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			itemsListTable.AddCell(qtaDettaglioAD);
		}

		public void AddGridDescrizioneArticolo(RigaOrdine riga)
		{
			Font riga_FontBoxA = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

			PdfPCell descrDettaglioAD = new PdfPCell(new Phrase(riga.art.Descrizione, riga_FontBoxA))
			{
				Border = 0,
				BorderColorBottom = Color.LIGHT_GRAY,
				PaddingBottom = 5f
			};
			
			// Without barcodes, one empty cell plus the eight-column description completes a
			// nine-column row, with the description under columns 2 to 9. With barcodes, two empty
			// cells lead.
			if (this._isVisualizzaBarcode)
			{
				// AddCell with a string uses DefaultCell, which this table sets to borderless with
				// 5 points of bottom padding.
				itemsListTable.AddCell("");
				itemsListTable.AddCell("");
				descrDettaglioAD.Colspan = 8;
				itemsListTable.AddCell(descrDettaglioAD);
			}
			else
			{
				itemsListTable.AddCell("");
				descrDettaglioAD.Colspan = 8;
				itemsListTable.AddCell(descrDettaglioAD);
			}
		}

		/// <summary>
		/// Puts the finished items table on the page and follows it with the footer note. It is
		/// called only from ControllaAltezza, either at a page break or after the last row.
		/// </summary>
		public void CloseItemTable()
		{
			document.Add(itemsListTable);
			AddFineCorpo();
		}

		public void AddFineCorpo()
		{
			fineCorpo = new PdfPTable(1);
			fineCorpo.HorizontalAlignment = Element.ALIGN_RIGHT;
			// In iText, 2 is the bottom-border flag. DefaultCell affects only cells added as text
			// or phrases, though; both cells here are PdfPCell objects with their own borders.
			fineCorpo.DefaultCell.Border = 2;
			fineCorpo.LockedWidth = true;
			fineCorpo.TotalWidth = 560.0f;


			// An empty cell whose 1-point black bottom border draws a rule across the 560-point
			// width, above the note.
			PdfPCell Sottolinea1Cell = new PdfPCell()
			{
				BorderColorBottom = Color.BLACK,
				BorderWidthBottom = 1f
			};
			fineCorpo.AddCell(Sottolinea1Cell);

            // If the company is not found, the note is written without its name.
            Societa societa = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario);

            // The note text is three labels concatenated, then two spaces, then the company name.
            // If no company is found, nothing follows the spaces.
            PdfPCell tipoInstradamentoCell = new PdfPCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.NB", this._labelDictionary) + Utility_PDF.GetLabel("OffertaListinoPDF.IlPresenteDocumentoVieneRilasciatoConRiservaDiAccettazione", this._labelDictionary) + Utility_PDF.GetLabel("OffertaListinoPDF.DaParteDellaSocieta", this._labelDictionary) + "  " + (societa != null ? societa.RagioneSociale : "") , boldTableFontRED))
			{
				Border = 0,
				Colspan = 9,
				HorizontalAlignment = 0 //0=Left, 1=Centre, 2=Right
			};
			fineCorpo.AddCell(tipoInstradamentoCell);

			document.Add(fineCorpo);
		}

		public void AddSeparatore()
		{
			// An empty cell spanning all nine columns with a 1-point light gray bottom border.
			// CreaItemsListTable uses it to mark RigaDefault rows.
			PdfPCell foto1 = new PdfPCell()
			{
				Border = 0,
				BorderColorBottom = Color.LIGHT_GRAY,
				BorderWidthBottom = 1f,
				Colspan = 9
			};
			itemsListTable.AddCell(foto1);
		}

		/// <summary>
		/// Decides after each printed row whether to finish the table, start a new page, or keep
		/// going. i is the 1-based count of printed rows so far, and 530 points is the table-height
		/// limit.
		/// </summary>
		public void ControllaAltezza(int i, List<RigaOrdine> righeOrdine)
		{
			// i counts only normal and default rows, so it is compared with the number of such
			// rows in righeOrdine.
			int totale = righeOrdine.Count(r => r.TipoVisualizzazione.Equals(TipoVisualizzazioneRiga.RigaNormale) || r.TipoVisualizzazione.Equals(TipoVisualizzazioneRiga.RigaDefault));
			// Last row on a short table: empty default cells are added until the table reaches 530
			// points, then the table is closed. For example, with totale 3, i 3 and height 200,
			// cells are added until the height is at least 530.
			if (i == totale && itemsListTable.TotalHeight < 530)
			{
				while (itemsListTable.TotalHeight < 530)
				{
					itemsListTable.AddCell("");
				}
				CloseItemTable();
			}
			else if (i < totale - 1 && itemsListTable.TotalHeight > 530)
			{
				// This writes only to the console; nothing is added to the PDF.
				System.Console.WriteLine("Cambio pagina");
				// The table is closed before NewPage so it and its footer note land on the current
				// page. The heading blocks are then repeated, and a fresh header table replaces
				// itemsListTable.
				CloseItemTable();
				document.NewPage();
				AddLogo();
				AddDatiAziendali();
                AddOrderInfoTable(testata_);
				if (this._isStampaConFoto == true)
				{
					AddHeaderListConFoto();
				}
				else
				{
					AddHeaderListNoFoto();
				}
			}
			else if (i == totale && itemsListTable.TotalHeight >= 530)
			{
				CloseItemTable();
			}
		}

        /// <summary>
        /// Adds the same note as AddFineCorpo in its own borderless single-column table, without
        /// the rule line above it.
        /// </summary>
        public void AddTotaliDoc(TestataOrdine ordine)
        {
            totaliTable = new PdfPTable(1);
            totaliTable.HorizontalAlignment = Element.ALIGN_RIGHT;
            totaliTable.SpacingBefore = 0f;
            totaliTable.SpacingAfter = 0f;
            totaliTable.LockedWidth = true;
            totaliTable.DefaultCell.Border = 0;
            totaliTable.TotalWidth = 560.0f;

            Societa societa = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario);

            totaliTable.AddCell(new Phrase(Utility_PDF.GetLabel("OffertaListinoPDF.NB", this._labelDictionary) + Utility_PDF.GetLabel("OffertaListinoPDF.IlPresenteDocumentoVieneRilasciatoConRiservaDiAccettazione", this._labelDictionary) + Utility_PDF.GetLabel("OffertaListinoPDF.DaParteDellaSocieta", this._labelDictionary) + societa.RagioneSociale, boldTableFontRED));

            document.Add(totaliTable);
        }

		/// <summary>
		/// Draws "Page N of T" in each page's footer. N is written as each page ends, while T goes
		/// into a shared template that is filled once when the document closes.
		/// </summary>
		public class PageEventHelper : PdfPageEventHelper
		{
			PdfContentByte cb;
			/// <summary>
			/// One template is placed on every page, so the number written into it at close appears
			/// on all of them.
			/// </summary>
			PdfTemplate template;
			Font pageFont;

			public override void OnOpenDocument(PdfWriter writer, Document document)
			{
				cb = writer.DirectContent;
				// Reserves 50 by 50 points for the total page count.
				template = cb.CreateTemplate(50, 50);
			}

			public override void OnEndPage(PdfWriter writer, Document document)
			{
				base.OnEndPage(writer, document);

				// pageFont is assigned here, so OnCloseDocument relies on at least one page having
				// ended before close.
				pageFont = FontFactory.GetFont("Arial", 10, Font.ITALIC);
				BaseFont bf = pageFont.GetCalculatedBaseFont(false);
				int pageN = writer.PageNumber;
				string text = "Page " + pageN + " of ";
				// Width of "Page N of " in this font and size, used to place the template right
				// after the text.
				float len = bf.GetWidthPoint(text, pageFont.Size);
				Rectangle pageSize = document.PageSize;
				// RGB 100, 100, 100 on the 0 to 255 scale gives a gray.
				cb.SetRGBColorFill(100, 100, 100);

				cb.BeginText();
				cb.SetFontAndSize(bf, pageFont.Size);
				// x = left margin 20 + 260 = 280 points; y sits 25 points (the bottom margin)
				// above the bottom edge of the page.
				cb.SetTextMatrix(document.LeftMargin + 260, pageSize.GetBottom(document.BottomMargin));
				cb.ShowText(text);
				cb.EndText();

				cb.AddTemplate(template, document.LeftMargin + 260 + len, pageSize.GetBottom(document.BottomMargin));
			}

			public override void OnCloseDocument(PdfWriter writer, Document document)
			{
				base.OnCloseDocument(writer, document);

				BaseFont bf = pageFont.GetCalculatedBaseFont(false);
				Rectangle pageSize = document.PageSize;

				template.BeginText();
				template.SetFontAndSize(bf, pageFont.Size);
				template.SetTextMatrix(0, 0);
				// At close, the writer's page number is one past the last page, so subtracting one
				// gives the total. For example, after three pages it reads 4 and "3" is written
				// into the template.
				template.ShowText((writer.PageNumber - 1).ToString() ?? "");
				template.EndText();
			}
		}
    }
}
