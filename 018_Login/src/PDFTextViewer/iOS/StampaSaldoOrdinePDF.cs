/*
 * Builds an A4 PDF of an order or quote. For each row it shows the ordered, settled, delivered and
 * residual quantities and values, and it writes the result to a file in the environment's base
 * directory; the constructor produces the whole document. The constructor prepares the document,
 * writer and fonts. It then adds the logo, the title and the header table, which appends the
 * customer note, and passes the rows to creaItemsListTable. Rows go into the shared itemsListTable
 * field, and after each one controllaAltezza compares the table height with 510 points. Above that
 * height it closes the page and repeats the header on a new one; on the last row it closes the
 * table and adds the totals block. Each closed table is followed by a rule and a rotated
 * background image chosen from the quote and forwarded flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio;
using Login.BraneLio.Utility;
using Login.BraneLio.Share;

namespace Login.PDFTextViewer.iOS
{

	//################################
	public class StampaSaldoOrdinePDF
    {
		/// <summary>
		/// The iTextSharp document that every add* method writes into. The constructor opens and
		/// closes it, so all additions happen before the constructor returns.
		/// </summary>
		public Document document;
		/// <summary>
		/// File stream that receives the PDF bytes; the constructor closes it right after the
		/// document.
		/// </summary>
		public Stream output;
		/// <summary>
		/// Fonts shared by the add* methods. The constructor assigns them before the first add*
		/// call, which relies on them being non-null.
		/// </summary>
		public Font titleFont;
		public Font subTitleFont;
		public Font boldTableFont;
		public Font boldTableFontRED;
		public Font endingMessageFont;
		public Font bodyFont;
		public Font boldFont;
		/// <summary>
		/// Name of the saved file without the ".pdf" extension. It equals the final title,
		/// including any filter suffix.
		/// </summary>
		public String nomeFile_ { get; set; }
		/// <summary>
		/// Tables rebuilt by their add* methods. itemsListTable is replaced by a fresh table at
		/// every page break, so it only ever holds the rows of the current page.
		/// </summary>
		public PdfPTable orderInfoTable;
		public PdfPTable orderInfoTable2;
		public PdfPTable itemsListTable;
		public PdfPTable totaliDoc;
		public PdfPTable notaClienteTable;
		public PdfPTable fineCorpo;
        /// <summary>
        /// Title text as printed and as used for the file name; the constructor may append the
        /// filter name to it.
        /// </summary>
        public String titolo_;
        /// <summary>
        /// Order header shared by the header, note, totals and row methods. Some methods read this
        /// field even where they also take a header parameter, so both must be the same object.
        /// </summary>
        public TestataOrdine testata_;
        /// <summary>
        /// Unfiltered row list kept from the constructor. addDescrizineAggiuntive passes this list,
        /// not the filtered one, to controllaAltezza.
        /// </summary>
        public List<RigaOrdine> righeOrdine_;

        public TestataOrdine t;
        /// <summary>
        /// Name of a FILTRO value, compared by its ToString text. Null or "TUTTO" leaves both the
        /// rows and the title unchanged.
        /// </summary>
        public string filtroSelezionato_ { get; set; }
        /// <summary>
        /// Writer that binds the document to the output stream and carries the page event handler.
        /// </summary>
        public PdfWriter writer;
        /// <summary>
        /// Together these flags pick the background image in addBackgroundImage. isPreventivo_ also
        /// blanks the order reference in the header table.
        /// </summary>
        public bool isPreventivo_; 
        public bool isInoltrato_;

        /// <summary>
        /// Label lookup for the requested language. It is loaded afresh when the language code
        /// differs from the current user's culture and is otherwise taken from the shared cache.
        /// </summary>
        readonly IDictionary _labelDictionary;

        //*********
        public StampaSaldoOrdinePDF(String titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, string filtroSelezionato, string codiceLingua)
        {   
            // Copies the arguments into the fields that the add* methods read later, so these
            // assignments must come before any of those calls.
            titolo_ = titolo;
             testata_ = testata;
             righeOrdine_ = righeOrdine;
             isPreventivo_ = isPreventivo;
            isInoltrato_ = isInoltrato;
            filtroSelezionato_ = filtroSelezionato;

            // A real filter adds its name to the title. For example, title "Saldo" with filter
            // "RESIDUO" gives "Saldo RESIDUO", which is also the file name.
            if (filtroSelezionato_ != null && filtroSelezionato_ != FILTRO.TUTTO.ToString())
            {
                titolo_ = titolo_ + " " +  filtroSelezionato_;
            }
            // String comparison here is exact and case-sensitive, so a code that differs only in
            // letter case still loads a fresh label set.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture )
            {                
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }
            // A4 page with 20-point left and right margins and 25-point top and bottom margins;
            // addBackgroundImage uses these margins as its image origin.
            document = new Document(PageSize.A4,20f,20f,25f,25f);
            string nomeDaSalvare = titolo_;
            nomeFile_ = nomeDaSalvare;
                // FileMode.Create overwrites any existing file with the same title in the base
                // directory.
                output = new FileStream(Path.Combine(
                    Ambiente.ambienteCorrente.baseDirectory,
                    nomeDaSalvare + ".pdf"), FileMode.Create);
    
            // The writer is created and given its page event handler before Open, so the handler
            // is in place from the first page.
            writer = PdfWriter.GetInstance(document, output);

            PageEventHelper pageEventHelper = new PageEventHelper();

            writer.PageEvent = pageEventHelper;
           
            document.Open();

            // Fonts are created after Open but before the first add* call, which uses titleFont,
            // boldTableFont and bodyFont.
            titleFont = FontFactory.GetFont("Arial",18, Font.BOLD);
            subTitleFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 10, Font.BOLD);
            boldTableFontRED = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            endingMessageFont = FontFactory.GetFont("Arial", 10, Font.ITALIC);
            bodyFont = FontFactory.GetFont("Arial", 8, Font.NORMAL);
            boldFont = FontFactory.GetFont("Arial", 8, Font.BOLD);

            // First-page layout: the logo at an absolute position, the title, then the header
            // table with the customer note. controllaAltezza repeats this same sequence on each
            // new page.
            addLogo();
            addTitolo(titolo_);
            addOrderInfoTable(testata_);

            // Adds all rows, the page breaks and finally the totals; the document must not be
            // closed before this returns.
            creaItemsListTable(testata_, righeOrdine);
            // Closing the document writes out the PDF, and the stream is closed after that.
            document.Close();
            output.Close();
        }
        //*****************
        public void addBackgroundImage()
        {
            // Picks the watermark image for three cases: a forwarded quote, a quote that was not
            // forwarded, or a non-quote. The three branches cover every combination of the two
            // flags.
            string filename = null;
            if (isPreventivo_ && isInoltrato_)
            {
                filename = GestioneLoghi.GetDocInoltratoLogo(Ambiente.ambienteCorrente);
            }
            else if (isPreventivo_ && !isInoltrato_)
            {
                filename = GestioneLoghi.GetDocNonInoltratoLogo(Ambiente.ambienteCorrente);
            }
            else if (!isPreventivo_)
            {
                filename = GestioneLoghi.GetFacSimileLogo(Ambiente.ambienteCorrente);
            }
           
            // No image is drawn when the lookup returns null or an empty name.
            if (!string.IsNullOrEmpty(filename))
            {
                Image image = Image.GetInstance(filename);
                // The absolute position is the margin pair (20, 25) measured from the bottom-left
                // corner. The image is therefore placed on the page regardless of where the
                // flowing content ended.
                image.SetAbsolutePosition(document.LeftMargin, document.TopMargin);
                iTextSharp.text.Rectangle pageSize = document.PageSize;
                image.InitialRotation = 45f;
                // The scale bounds are the page's right edge minus the left margin and its top
                // edge minus the top margin. On A4 (595 by 842 points) that gives 575 by 817,
                // applied together with the 45-degree rotation set above.
                image.ScaleToFit(pageSize.GetRight(document.LeftMargin), pageSize.GetTop(document.TopMargin));
                // closeItemTable calls this method, so one image is added for each closed items
                // table, after the table itself.
                document.Add(image);
                
            }
        }

        //***********************
        public void addTitolo(string titolo)
        {            
            // Right-aligned title in the 18-point bold font, with 25 points of space before it.
            var orderTitleParagraph = new Paragraph(titolo,titleFont);
            orderTitleParagraph.SpacingBefore = 25f;
            orderTitleParagraph.SetAlignment("Right");
            document.Add(orderTitleParagraph);
        }

        //*****
        public void addOrderInfoTable(TestataOrdine ordine)
        {
            // Five columns whose widths add up to the locked 560 points: a label and value on the
            // left, a spacer column, then a label and value on the right.
            orderInfoTable = new PdfPTable(5);
            orderInfoTable.HorizontalAlignment = Element.ALIGN_RIGHT;
            orderInfoTable.SpacingBefore = 10f;
            orderInfoTable.SpacingAfter = 10f;
            orderInfoTable.LockedWidth = true;
            orderInfoTable.TotalWidth = 560f;
          
            // With no default border the header reads as plain text. Only the cell contents and
            // the column widths shape the layout.
            orderInfoTable.DefaultCell.Border = Rectangle.NO_BORDER;
            orderInfoTable.SetWidths(new float[] { 115f, 110f, 45f, 60f, 230f }); 
            // Cells fill the grid left to right, five per row. Every branch below must add exactly
            // one cell, or every later label shifts into the wrong column.
            orderInfoTable.AddCell(new Phrase("Rif. Preventivo :", boldTableFont));
            orderInfoTable.AddCell(new Phrase(ordine.DataRegistrazione.ToShortDateString(), bodyFont));
            orderInfoTable.AddCell(new Phrase("", bodyFont)); //colonna sporca
            orderInfoTable.AddCell(new Phrase("Cliente :", boldTableFont));
            orderInfoTable.AddCell(new Phrase(ordine.ClienteDoc.Codice.ToString(), bodyFont));

            // The order reference appears only for a non-quote. A quote gets an empty label and an
            // empty value so the row still has its five cells.
            string rifOrd = "", labelRifOrd=""; 

         if(!isPreventivo_)
            {
                rifOrd = ordine.PkDocDefinitivo.ToString();
                labelRifOrd = "Rif. Ordine :";
            }
            else
            {
                rifOrd = "";
                labelRifOrd = "";
            }
            orderInfoTable.AddCell(new Phrase(labelRifOrd, boldTableFont));
            orderInfoTable.AddCell(new Phrase(rifOrd,bodyFont));
            orderInfoTable.AddCell(new Phrase("", bodyFont)); //colonna sporca
          

            // Empty label under "Cliente :" so the customer description lines up beneath the
            // customer code.
            orderInfoTable.AddCell(new Phrase("", boldTableFont));
            orderInfoTable.AddCell(new Phrase(ordine.ClienteDoc.Descrizione, bodyFont));
            orderInfoTable.AddCell(new Phrase("Consegna :", boldTableFont));
            orderInfoTable.AddCell(new Phrase(ordine.DataConsegna.ToShortDateString(), bodyFont));
            orderInfoTable.AddCell(new Phrase("",bodyFont)); //colonna sporca

            orderInfoTable.AddCell(new Phrase("Dest. :", boldTableFont));
            orderInfoTable.AddCell(new Phrase(ordine.IndirizzoDoc.IndirizzoEsteso, bodyFont));
            orderInfoTable.AddCell(new Phrase("Pagamento :", boldTableFont));
            // When there is no payment mode, one empty cell is still added to keep the grid
            // aligned.
            if(testata_.PagamentoDoc.InfoModalitaPagamento!=null)
            orderInfoTable.AddCell(new Phrase(testata_.PagamentoDoc.InfoModalitaPagamento.Codice + " - " + testata_.PagamentoDoc.InfoModalitaPagamento.Descrizione, bodyFont));
            else
            orderInfoTable.AddCell(new Phrase("", bodyFont));
            orderInfoTable.AddCell(new Phrase("", bodyFont)); //colonna sporca

            orderInfoTable.AddCell(new Phrase("", bodyFont));
            // City line of the delivery address, printed beneath the "Dest. :" row. Null parts
            // become empty text in the string concatenation.
            orderInfoTable.AddCell(new Phrase(ordine.IndirizzoDoc.CAP + " " + ordine.IndirizzoDoc.Citta + " " + ordine.IndirizzoDoc.Comune + "," + ordine.IndirizzoDoc.Provincia, bodyFont));
            orderInfoTable.AddCell(new Phrase("Porto :", boldTableFont));

            // The port code is looked up in the full port list. Single throws when no port, or
            // more than one port, has that code, so the code must match exactly one entry.
            if (!string.IsNullOrEmpty(testata_.CodicePorto))
            {
                var listaPorti = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti();
                if (listaPorti != null)
                {
                    var portoSelezionato = listaPorti.Where(x => x.Codice.Equals(testata_.CodicePorto)).Single();
                    orderInfoTable.AddCell(new Phrase(portoSelezionato.Codice + " " + portoSelezionato.Descrizione, bodyFont));
                }
                else
                {
                    orderInfoTable.AddCell(new Phrase("", bodyFont));
                }
            }
            else
            {
                orderInfoTable.AddCell(new Phrase("", bodyFont));
            }
            // Spacer column before the agent pair, which closes the fifth and last row of 25
            // cells.
            orderInfoTable.AddCell(new Phrase("", bodyFont));
            orderInfoTable.AddCell(new Phrase("Agente :", boldTableFont));
            // The agent code is joined directly to the first name with no separator; the remaining
            // parts are separated by spaces.
            orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + ordine.AgenteDoc.Nome + " " + ordine.AgenteDoc.Cognome + " " + ordine.AgenteDoc.RagioneSociale, bodyFont));        
                
            // The customer note follows every header table, so it repeats on each page that
            // controllaAltezza starts.
            document.Add(orderInfoTable);
            addNotaCliente();
            
        }
        //****
        public void addOrderInfoTable2(TestataOrdine ordine)
        {
            // Five header labels followed by five values. The widths are relative proportions that
            // SetWidths scales to the locked 560-point total.
            orderInfoTable2 = new PdfPTable(5);
            orderInfoTable2.HorizontalAlignment = Element.ALIGN_RIGHT;
            orderInfoTable2.SpacingAfter = 10f;          
            orderInfoTable2.LockedWidth = true;
            orderInfoTable2.TotalWidth = 560f;
         
            orderInfoTable2.DefaultCell.Border = Rectangle.NO_BORDER;
            orderInfoTable2.SetWidths(new float[] { 155f,60f, 155f, 160f, 60f });

            orderInfoTable2.AddCell(new Phrase("Data Dcoumento:", boldTableFont));
            orderInfoTable2.AddCell(new Phrase("N. Doc:", boldTableFont));
            orderInfoTable2.AddCell(new Phrase("Data Consegna", boldTableFont));
            orderInfoTable2.AddCell(new Phrase("Cod. Cliente", boldTableFont));
            orderInfoTable2.AddCell(new Phrase("Pag", boldTableFont));

            orderInfoTable2.AddCell(new Phrase(ordine.DataRegistrazione.ToShortDateString(), bodyFont));
            orderInfoTable2.AddCell(new Phrase(ordine.IDElaborazione.ToString(), bodyFont));
            orderInfoTable2.AddCell(new Phrase(ordine.DataConsegna.ToShortDateString(), bodyFont));
            orderInfoTable2.AddCell(new Phrase(ordine.ClienteDoc.Codice.ToString(), bodyFont));
            // Page number as counted by the document at the moment this table is added.
            orderInfoTable2.AddCell(new Phrase(document.PageNumber.ToString(), boldTableFont));

            document.Add(orderInfoTable2);
        }

        //****
        public void addLogo()
        {
            // The logo sits at absolute position (20, 760) from the bottom-left, scaled to fit 230
            // by 60 points. Because it is absolute it takes no space in the flowing content, and
            // nothing is drawn when no logo name comes back.
            string imgName = GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente);
            if (!string.IsNullOrEmpty(imgName))
            {
                Image image = Image.GetInstance(imgName);
                image.SetAbsolutePosition(20f, 760f);                
                image.ScaleToFit(230f, 60f);
                document.Add(image);
            }
        }
        public void addTotaliDoc(TestataOrdine ordine)
        {
            // Two-column totals block: the reservation notice on the left (260 points) and a
            // nested 300-point totals table on the right.
            totaliDoc = new PdfPTable(2);
            totaliDoc.HorizontalAlignment = Element.ALIGN_RIGHT;
            totaliDoc.SpacingBefore = 0f;
            totaliDoc.SpacingAfter = 10f;
            totaliDoc.LockedWidth = true;
            totaliDoc.DefaultCell.Border = Rectangle.NO_BORDER;
            totaliDoc.TotalWidth = 560f;
            totaliDoc.SetWidths(new float[] { 260f,300f});

            // Company record for the current user's company code; only its name is used, inside
            // the notice.
            var societa = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario);

            totaliDoc.AddCell(new Phrase("N.B. \n\nIl presente documento viene rilasciato con riserva di accettazione \nda parte della Società " + societa.RagioneSociale,boldTableFontRED ));

            // Nested grid: a blank corner and four column headings, then three rows for the
            // taxable amount, the tax and the document total.
            var tableTotaliDoc = new PdfPTable(5);

            tableTotaliDoc.SetWidths(new float[] { 80f,55f, 55f, 55f,55f});
            tableTotaliDoc.LockedWidth = true;
            tableTotaliDoc.TotalWidth = 300f;
            tableTotaliDoc.DefaultCell.Border = Rectangle.NO_BORDER;
            // Default cells hold the plain amounts: right-aligned, with 5 points of bottom
            // padding.
            tableTotaliDoc.DefaultCell.BorderWidthBottom = 1f;
            tableTotaliDoc.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
            tableTotaliDoc.DefaultCell.PaddingBottom = 5f;
            // Heading cells use a 2-point border and a light grey background. The first one is
            // empty so the row labels below it have a column of their own.
            var colTotaliDoc1 = new PdfPCell(new Phrase("", boldFont));
            colTotaliDoc1.BorderWidth =2f;
            colTotaliDoc1.BackgroundColor = Color.LIGHT_GRAY;
            colTotaliDoc1.PaddingBottom = 5f;
            colTotaliDoc1.HorizontalAlignment = Element.ALIGN_CENTER;
            tableTotaliDoc.AddCell(colTotaliDoc1);

            var colTotaliDoc2 = new PdfPCell(new Phrase("Ordinato", boldFont));
            colTotaliDoc2.BorderWidth = 2f;
            colTotaliDoc2.BackgroundColor = Color.LIGHT_GRAY;
            colTotaliDoc2.PaddingBottom = 5f;
            colTotaliDoc2.HorizontalAlignment = Element.ALIGN_CENTER;
            tableTotaliDoc.AddCell(colTotaliDoc2);

            var colTotaliDoc3 = new PdfPCell(new Phrase("Saldato", boldFont));
            colTotaliDoc3.BorderWidth = 2f;
            colTotaliDoc3.BackgroundColor = Color.LIGHT_GRAY;
            colTotaliDoc3.PaddingBottom = 5f;
            colTotaliDoc3.HorizontalAlignment = Element.ALIGN_CENTER;
            tableTotaliDoc.AddCell(colTotaliDoc3);

            var colTotaliDoc4 = new PdfPCell(new Phrase("Consegnato", boldFont));
            colTotaliDoc4.BorderWidth = 2f;
            colTotaliDoc4.BackgroundColor = Color.LIGHT_GRAY;
            colTotaliDoc4.PaddingBottom = 5f;
            colTotaliDoc4.HorizontalAlignment = Element.ALIGN_CENTER;
            tableTotaliDoc.AddCell(colTotaliDoc4);

            var colTotaliDoc5 = new PdfPCell(new Phrase("Residuo", boldFont));
            colTotaliDoc5.BorderWidth = 2f;
            colTotaliDoc5.BackgroundColor = Color.LIGHT_GRAY;
            colTotaliDoc5.PaddingBottom = 5f;
            colTotaliDoc5.HorizontalAlignment = Element.ALIGN_CENTER;

            tableTotaliDoc.AddCell(colTotaliDoc5);

            
            var TotImponibile = new PdfPCell(new Phrase("Tot. Imponibile", boldFont));
            TotImponibile.BorderWidth = Rectangle.NO_BORDER;
            TotImponibile.BorderWidthBottom = 1f;
            TotImponibile.HorizontalAlignment = Element.ALIGN_LEFT;
            tableTotaliDoc.AddCell(TotImponibile);
            // The row labelled Tot. Imponibile reads index 0 of each of the four totals arrays,
            // and the next two rows read indexes 1 and 2. Every array therefore needs at least
            // three entries.
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumento[0]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaSaldata[0]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaConsegnata[0]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaResidua[0]), bodyFont));

            var TotImposta = new PdfPCell(new Phrase("Tot. Imposta", boldFont));
            TotImposta.BorderWidth = Rectangle.NO_BORDER;
            TotImposta.BorderWidthBottom = 1f;
            TotImposta.HorizontalAlignment = Element.ALIGN_LEFT;
            tableTotaliDoc.AddCell(TotImposta);
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumento[1]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaSaldata[1]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaConsegnata[1]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaResidua[1]), bodyFont));
            // The document-total row is shaded. Its ordered amount goes into an explicit bold
            // cell, while the other three amounts use default cells.
            var TotDocumento = new PdfPCell(new Phrase("Tot. Documento", boldFont));
            TotDocumento.BorderWidth = Rectangle.NO_BORDER;
            TotDocumento.BorderWidthBottom = 1f;
            TotDocumento.HorizontalAlignment = Element.ALIGN_LEFT;
            TotDocumento.BackgroundColor = Color.LIGHT_GRAY;

            var valoreTotDocumento = new PdfPCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumento[2]), boldFont));
            valoreTotDocumento.BorderWidth = Rectangle.NO_BORDER;
            valoreTotDocumento.BorderWidthBottom = 1f;
            valoreTotDocumento.HorizontalAlignment = Element.ALIGN_RIGHT;
            valoreTotDocumento.BackgroundColor = Color.LIGHT_GRAY;

            tableTotaliDoc.AddCell(TotDocumento);
            tableTotaliDoc.AddCell(valoreTotDocumento);
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaSaldata[2]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaConsegnata[2]), bodyFont));
            tableTotaliDoc.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumentoQuantitaResidua[2]), bodyFont));

            // The nested table is placed in a zero-padding cell so it fills the right column from
            // edge to edge.
            var cell = new PdfPCell(tableTotaliDoc);
            cell.Padding = 0f;

            totaliDoc.AddCell(cell);
            document.Add(totaliDoc);
        }
        public void addNotaCliente()
        {
            // Two-column table, 115 and 445 points once its widths are set. It is always added to
            // the document, but it only gets cells when the header carries some customer reference
            // or note.
            notaClienteTable = new PdfPTable(2);
            notaClienteTable.HorizontalAlignment = Element.ALIGN_RIGHT;
            notaClienteTable.LockedWidth = true;
            notaClienteTable.TotalWidth = 560f;
            notaClienteTable.DefaultCell.BorderWidth = 0f;
            notaClienteTable.DefaultCell.HorizontalAlignment = Element.ALIGN_LEFT;
            notaClienteTable.SpacingAfter = 5f;
            var notaClienteTableFont = FontFactory.GetFont("Arial", 8, Font.BOLD);

            // Any one of these is enough: an order number other than 0, a non-empty suffix, a
            // non-null document date, or a non-empty note.
            if (testata_.IdOrdineXCliente != 0 || (!string.IsNullOrEmpty(testata_.SuffissoOrdineXcliente)) || (testata_.DataDocumentoXCliente != null || !string.IsNullOrEmpty(testata_.NotaDoc)))
            {
                var headerRifCli = new PdfPCell(new Phrase("Nota Riferimento Cliente", boldTableFont));
               
                notaClienteTable.SetWidths(new float[] { 115f, 445f });
                notaClienteTable.AddCell(new Phrase("Nota Rif. Cliente:", boldTableFont));
                // The four parts are joined with three spaces each and printed even when empty, so
                // an order number of 0 still appears as "0".
                string notaCliente = testata_.IdOrdineXCliente.ToString() + "   " + testata_.SuffissoOrdineXcliente + "   " + testata_.DataDocumentoXCliente.ToString() + "   " + testata_.NotaDoc;
                notaClienteTable.AddCell(new Phrase(notaCliente, bodyFont));
            }           
                document.Add(notaClienteTable);
        }
        //****
        public void creaItemsListTable(TestataOrdine t , List<RigaOrdine> righeOrdine)
        {
            // The first items table and the external note are created before any filtering, so the
            // note always sits at the top of the first page's table.
            addItemsListTable();
            addNotaEsterna();
            // Filters by enum name. RESIDUO keeps rows whose IsRigaOrdineEvasa is false,
            // CONSEGNATO keeps rows with QuantitaBollettata above 0, and SALDATO keeps rows with
            // QuantitaSaldata above 0; any other value keeps every row.
            if(filtroSelezionato_ == FILTRO.RESIDUO.ToString())
            {
                righeOrdine = righeOrdine.Where(x => !x.IsRigaOrdineEvasa).ToList();
            }
            else if (filtroSelezionato_ == FILTRO.CONSEGNATO.ToString())
            {
                righeOrdine = righeOrdine.Where(x => x.QuantitaBollettata > 0).ToList();
            }
            else if (filtroSelezionato_ == FILTRO.SALDATO.ToString())
            {
                righeOrdine = righeOrdine.Where(x => x.QuantitaSaldata > 0).ToList();
            }

            //identificativo per capire a che numero di riga sono arrivato
            int i = 0;
            
            // i counts only rows of the three display kinds handled below. controllaAltezza treats
            // i equal to the filtered count as the last row.
            foreach (var riga in righeOrdine)
            {                
                // Every row kind is followed by a height check, which handles the page break
                // and, on the last row, the totals.
                if (riga.TipoVisualizzazione== TipoVisualizzazioneRiga.Normale)
                {                    
                    i = i + 1;
                    addItem2Table(riga,i);                    
                    controllaAltezza(i, righeOrdine);
                }
                else if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.DecrizioneAggiuntiva)
                {
                    i = i + 1;
                    // A description-type row prints only the extra description lines loaded for
                    // it. The method checks the height after each of those lines, and the call
                    // below then handles the last-row totals.
                    addDescrizineAggiuntive(testata_,riga,i);
                    controllaAltezza(i, righeOrdine);
                }
                else if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.Separatore)
                {
                    i = i + 1;
                    // A separator row adds one full-width cell with a bottom line.
                    addSeparatore();
                    controllaAltezza(i, righeOrdine);
                }
                
            }
            // When filtering leaves no rows, the loop never runs. This call then sees i == 0 ==
            // Count, so it pads the empty table and adds the totals.
            if (righeOrdine.Count == 0)
            {
                controllaAltezza(i, righeOrdine);
            }
            
        }

        //****
        public void controllaAltezza (int i, List<RigaOrdine> righeOrdine)
        {                     
            // Last row on a short table: empty default cells are added until the table reaches 510
            // points, so the totals always start below at least 510 points of table. The table is
            // then closed and the totals added.
            if (i == righeOrdine.Count && itemsListTable.TotalHeight < 510f )
            {
                while (itemsListTable.TotalHeight < 510f)
                {
                    // TotalHeight grows only when a full row of 11 cells is complete, so the loop
                    // adds cells one at a time until a completed row brings the height to 510 or
                    // more.
                    itemsListTable.AddCell("");
                }
                closeItemTable();
                addTotaliDoc(testata_);
            }
            else if (i < righeOrdine.Count && itemsListTable.TotalHeight > 510f)
            {
                // Not the last row, and the table already exceeds 510 points: the page's table is
                // closed and a new page repeats the logo, title, header with customer note and a
                // fresh items-table header. A height of exactly 510 does not trigger a break.
                Console.WriteLine("Cambio pagina");
                closeItemTable();
                document.NewPage();
                addLogo();
                addTitolo(titolo_);                
                addOrderInfoTable(testata_);
                // The fresh table replaces itemsListTable, so rows added after this land on the
                // new page; the external note is not repeated there.
                addItemsListTable();
              
            }
            else if (i == righeOrdine.Count && itemsListTable.TotalHeight >= 510f )
            {
                // Last row with the table already at or above 510 points: the table is closed and
                // the totals follow directly, with no padding.
                closeItemTable();
                addTotaliDoc(testata_);
            }
        }
        //******
        public void addItemsListTable()
        {
            // Eleven columns summing to 560 points. The header covers them as Riga, Articolo over
            // two columns, then Lordo, Sconto, Netto, UM and the four quantity columns.
            itemsListTable = new PdfPTable(11);
            itemsListTable.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.DefaultCell.Border = Rectangle.NO_BORDER;
            itemsListTable.DefaultCell.PaddingBottom = 5f;
             itemsListTable.LockedWidth = true;
            itemsListTable.TotalWidth = 560f;
            float[] widths = new float[] { 40f, 60f, 80f, 40f, 60f, 40f, 20f, 55f, 55f, 55f, 55f };
            itemsListTable.SetWidths(widths);

            Font tableHeaderFont = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            // Every heading cell uses a 2-point border, a light grey background and centred
            // 8-point bold text.
            var headerCell1 = new PdfPCell(new Phrase("Riga",tableHeaderFont));
            headerCell1.BorderWidth = 2f;
            headerCell1.BackgroundColor = Color.LIGHT_GRAY;
            headerCell1.HorizontalAlignment = Element.ALIGN_CENTER;
            headerCell1.PaddingBottom = 5f;
            itemsListTable.AddCell(headerCell1);

            var headerCell2 = new PdfPCell(new Phrase("Articolo", tableHeaderFont));
            headerCell2.BorderWidth = 2f;
            headerCell2.BackgroundColor = Color.LIGHT_GRAY;
            headerCell2.HorizontalAlignment = Element.ALIGN_CENTER;
            headerCell2.PaddingBottom = 5f;
            headerCell2.Colspan = 2;
            itemsListTable.AddCell(headerCell2);

            var headerCell3 = new PdfPCell(new Phrase("Lordo", tableHeaderFont));
            headerCell3.BorderWidth = 2f;
            // The inner side borders between Lordo, Sconto and Netto share the background colour,
            // so those three headings show no dividing lines.
            headerCell3.BorderColorRight = Color.LIGHT_GRAY;
            headerCell3.BackgroundColor = Color.LIGHT_GRAY;
            headerCell3.HorizontalAlignment = Element.ALIGN_CENTER;
            headerCell3.PaddingBottom = 5f;
            itemsListTable.AddCell(headerCell3);

            var headerCell4 = new PdfPCell(new Phrase("Sconto", tableHeaderFont));
            headerCell4.BorderWidth = 2f;
            headerCell4.BackgroundColor = Color.LIGHT_GRAY;
            headerCell4.HorizontalAlignment = Element.ALIGN_CENTER;
            headerCell4.PaddingBottom = 5f;
            headerCell4.BorderColorRight = Color.LIGHT_GRAY;
            headerCell4.BorderColorLeft = Color.LIGHT_GRAY;
            itemsListTable.AddCell(headerCell4);

            var headerCell5 = new PdfPCell(new Phrase("Netto", tableHeaderFont));
            headerCell5.BorderWidth = 2f;
            headerCell5.BackgroundColor = Color.LIGHT_GRAY;
            headerCell5.HorizontalAlignment = Element.ALIGN_CENTER;
            headerCell5.PaddingBottom = 5f;
            headerCell5.BorderColorLeft = Color.LIGHT_GRAY;
            itemsListTable.AddCell(headerCell5);

            var headerCell6 = new PdfPCell(new Phrase("UM", tableHeaderFont));
            headerCell6.BorderWidth = 2f;
            headerCell6.BackgroundColor = Color.LIGHT_GRAY;
            headerCell6.PaddingBottom = 5f;
            headerCell6.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.AddCell(headerCell6);

            var headerCell7= new PdfPCell(new Phrase("Ordinato", tableHeaderFont));
            headerCell7.BorderWidth = 2f;
            headerCell7.BackgroundColor = Color.LIGHT_GRAY;
            headerCell7.PaddingBottom = 5f;
            headerCell7.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.AddCell(headerCell7);

            var headerCell8 = new PdfPCell(new Phrase("Saldato", tableHeaderFont));
            headerCell8.BorderWidth = 2f;
            headerCell8.BackgroundColor = Color.LIGHT_GRAY;
            headerCell8.PaddingBottom = 5f;
            headerCell8.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.AddCell(headerCell8);

            var headerCell9 = new PdfPCell(new Phrase("Consegnato", tableHeaderFont));
            headerCell9.BorderWidth = 2f;
            headerCell9.BackgroundColor = Color.LIGHT_GRAY;
            headerCell9.PaddingBottom = 5f;
            headerCell9.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.AddCell(headerCell9);

            var headerCell10 = new PdfPCell(new Phrase("Residuo", tableHeaderFont));
            headerCell10.BorderWidth = 2f;
            headerCell10.BackgroundColor = Color.LIGHT_GRAY;
            headerCell10.PaddingBottom = 5f;
            headerCell10.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.AddCell(headerCell10);
        }



      
        //***
        public void addItem2Table(RigaOrdine riga, int i)
        {

            // Each article row fills the 11 columns as 1 + 1 + a nested 4-column price block + a
            // nested 5-column quantity block. Changing a header colspan or width means changing
            // the matching nested widths too.
            Font tableItemFont = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);
            Font tableItemBoldFont = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);
            PdfPCell rigaCell = new PdfPCell(new Phrase(riga.IdRiga.ToString(), tableItemFont));
            rigaCell.Border = Rectangle.NO_BORDER;
            rigaCell.BorderColorBottom = Color.LIGHT_GRAY;
            rigaCell.PaddingBottom = 5f;
            itemsListTable.AddCell(rigaCell);
            PdfPCell codiceArticoloCell = new PdfPCell(new Phrase(riga.art.Codice, tableItemFont));
            codiceArticoloCell.Border = Rectangle.NO_BORDER;
            codiceArticoloCell.BorderColorBottom = Color.LIGHT_GRAY;
            codiceArticoloCell.PaddingBottom = 5f;
            itemsListTable.AddCell(codiceArticoloCell);
            // The price format comes from the listing currency's decimal count. For example, 2
            // decimals gives "F2", so 12.5 prints as "12.50" or "12,50" depending on the current
            // culture.
            string formatoPrezzo = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();

            // Gift rows are recognised from the document's reason code and the row type. They show
            // "OMAGGIO" in place of the prices and the values.
            bool isOmaggio = GestioneDocumento.IsTipoRigaOmaggio(Ambiente.ambienteCorrente, testata_.PkDocDefinitivo.CausaleDocumento, riga.TipoRiga);
            
                        // Nested price block. Its relative widths 80, 40, 60 and 40 match columns
                        // 3 to 6 of the outer table, so the values line up under Lordo, Sconto and
                        // Netto.
                        var tableLoarDes = new PdfPTable(4);
            tableLoarDes.SetWidths(new float[] {80f, 40f, 60f, 40f});
            tableLoarDes.LockedWidth = true;
            tableLoarDes.TotalWidth = 200f;
            //Sarebbe meglio un borde bottom
            tableLoarDes.DefaultCell.Border = Rectangle.TOP_BORDER;
            tableLoarDes.DefaultCell.BorderWidthBottom = 1f;
            tableLoarDes.DefaultCell.HorizontalAlignment = 2;
            tableLoarDes.DefaultCell.PaddingBottom = 0f;

            var cellDescrizioneArticolo = new PdfPCell(new Phrase(riga.art.Descrizione,tableItemFont));
               
           
            // The article description takes the whole first line of the price block, across all
            // four of its columns.
            cellDescrizioneArticolo.Colspan = 4;
            cellDescrizioneArticolo.Border = Rectangle.NO_BORDER;
            cellDescrizioneArticolo.BorderColorBottom = Color.LIGHT_GRAY;
            cellDescrizioneArticolo.PaddingBottom = 5f;
            tableLoarDes.AddCell(cellDescrizioneArticolo);

            //Formatto colonne in base alla visualizzazione

            if(isOmaggio)
            {
                // For a gift row a single centred grey cell spans the price line in place of the
                // three price cells.
                Font tableHeaderFontAlert = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);
                PdfPCell cellaOmaggio = new PdfPCell(new Phrase("OMAGGIO", tableHeaderFontAlert));
                Font tableHeaderFont = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

                cellaOmaggio.HorizontalAlignment = 1;
                cellaOmaggio.Colspan = 4;
                cellaOmaggio.Border = Rectangle.NO_BORDER;
                tableLoarDes.AddCell(cellaOmaggio);

            }else
            {
                // The empty first cell sits under the second Articolo column, which puts the gross
                // price under Lordo.
                var cell = new PdfPCell();
                cell.Border = Rectangle.NO_BORDER;
                cell.PaddingBottom = 5f;
                tableLoarDes.AddCell(cell);
                var costoLordo = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(formatoPrezzo, CultureInfo.CurrentCulture), tableItemFont));
                costoLordo.Border = Rectangle.NO_BORDER;
                costoLordo.BorderColorBottom = Color.LIGHT_GRAY;
                costoLordo.PaddingBottom = 5f;
                tableLoarDes.AddCell(costoLordo);

                // Zero discounts are left out and the rest are joined with single spaces. For
                // example, 10, 0 and 5 in the first three slots print "10 5"; with only the second
                // slot set, the text starts with a space.
                string sconto1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                string sconto2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                string sconto3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                string sconto4 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                string sconto5 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                string sconto6 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();

                var sconti = new PdfPCell(new Phrase(sconto1 + sconto2 + sconto3 + sconto4 + sconto5 + sconto6, tableItemFont));
                sconti.Border = Rectangle.NO_BORDER;
                sconti.HorizontalAlignment = 1;
                sconti.BorderColorBottom = Color.LIGHT_GRAY;
                sconti.PaddingBottom = 5f;
                tableLoarDes.AddCell(sconti);

                // The net price uses the same currency-based format as the gross price and is
                // right-aligned under Netto.
                var costoNetto = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoPrezzo, CultureInfo.CurrentCulture), tableItemFont));
                costoNetto.Border = Rectangle.NO_BORDER;
                costoNetto.HorizontalAlignment = 2;
                costoNetto.BorderColorBottom = Color.LIGHT_GRAY;
                costoNetto.PaddingBottom = 5f;

                tableLoarDes.AddCell(costoNetto);

            }
            // The price block spans columns 3 to 6 with no padding so its grid matches the header.
            var cellULoarDes = new PdfPCell(tableLoarDes);
            cellULoarDes.Padding = 0f;
            cellULoarDes.Border = Rectangle.NO_BORDER;
            cellULoarDes.Colspan = 4;
            itemsListTable.AddCell(cellULoarDes);
            // Nested quantity block matching columns 7 to 11. Its first line holds the unit and
            // four quantities; the second holds the "€" marker under the unit and the four values.
            var tableLoarQuanti = new PdfPTable(5);
            tableLoarQuanti.SetWidths(new float[] { 20f, 55f, 55f, 55f, 55f });
            tableLoarQuanti.LockedWidth = true;
            tableLoarQuanti.TotalWidth = 240f;
            //Sarebbe meglio un borde bottom
            tableLoarQuanti.DefaultCell.Border = Rectangle.NO_BORDER;
            tableLoarQuanti.DefaultCell.BorderWidthBottom = 1f;
            tableLoarQuanti.DefaultCell.HorizontalAlignment = 2;
            tableLoarQuanti.DefaultCell.PaddingBottom = 0f;

            var cellUm = new PdfPCell(new Phrase(riga.art.UM, tableItemFont));
            cellUm.Border = Rectangle.NO_BORDER;
            cellUm.HorizontalAlignment = 2;
            cellUm.BorderColorBottom = Color.LIGHT_GRAY;
            cellUm.PaddingBottom = 5f;
            tableLoarQuanti.AddCell(cellUm);
            var cellQuantitaImp = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), tableItemFont));
            cellQuantitaImp.Border = Rectangle.NO_BORDER;
            cellQuantitaImp.HorizontalAlignment = 2;
            cellQuantitaImp.PaddingBottom = 5f;
            cellQuantitaImp.BorderColorBottom = Color.LIGHT_GRAY;
            tableLoarQuanti.AddCell(cellQuantitaImp);
            var cellQuantitaSald = new PdfPCell(new Phrase(riga.QuantitaSaldata.ToString(), tableItemFont));
            cellQuantitaSald.Border = Rectangle.NO_BORDER;
            cellQuantitaSald.HorizontalAlignment = 2;
            cellQuantitaSald.PaddingBottom = 5f;
            cellQuantitaSald.BorderColorBottom = Color.LIGHT_GRAY;
            tableLoarQuanti.AddCell(cellQuantitaSald);
            var cellQuantitaBoll = new PdfPCell(new Phrase(riga.QuantitaBollettata.ToString(), tableItemFont));
            cellQuantitaBoll.Border = Rectangle.NO_BORDER;
            cellQuantitaBoll.HorizontalAlignment = 2;
            cellQuantitaBoll.PaddingBottom = 5f;
            cellQuantitaBoll.BorderColorBottom = Color.LIGHT_GRAY;
            tableLoarQuanti.AddCell(cellQuantitaBoll);
            var cellQuantitaRes = new PdfPCell(new Phrase(riga.QuantitaResidua.ToString(), tableItemFont));
            cellQuantitaRes.Border = Rectangle.NO_BORDER;
            cellQuantitaRes.HorizontalAlignment = 2;
            cellQuantitaRes.PaddingBottom = 5f;
            cellQuantitaRes.BorderColorBottom = Color.LIGHT_GRAY;
            tableLoarQuanti.AddCell(cellQuantitaRes);

            // This marker fills the unit column on the value line, so the value cells fall under
            // Ordinato through Residuo.
            var cellUg = new PdfPCell(new Phrase("€", tableItemFont));
            cellUg.Border = Rectangle.NO_BORDER;
            cellUg.HorizontalAlignment = 2;
            cellUg.BorderColorBottom = Color.LIGHT_GRAY;
            cellUg.PaddingBottom = 5f;
            tableLoarQuanti.AddCell(cellUg);
            if (isOmaggio)
            {
                Font tableHeaderFontAlert = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);
                PdfPCell cellaOmaggio = new PdfPCell(new Phrase("OMAGGIO", tableHeaderFontAlert));
                Font tableHeaderFont = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

                cellaOmaggio.HorizontalAlignment = 1;
                cellaOmaggio.Colspan = 5;
                cellaOmaggio.Border = Rectangle.NO_BORDER;
                tableLoarQuanti.AddCell(cellaOmaggio);

            }
            else
            {
                // Each value is read from index 0 of its array, so every value array needs at
                // least one entry.
                var cellValore = new PdfPCell(new Phrase(riga.Valore[0].ToString(), tableItemFont));
                cellValore.Border = Rectangle.NO_BORDER;
                cellValore.HorizontalAlignment = 2;
                cellValore.PaddingBottom = 5f;
                cellValore.BorderColorBottom = Color.LIGHT_GRAY;
                tableLoarQuanti.AddCell(cellValore);

                var cellValoreQuantitaSald = new PdfPCell(new Phrase(riga.ValoreQuantitaSaldata[0].ToString(), tableItemFont));
                cellValoreQuantitaSald.Border = Rectangle.NO_BORDER;
                cellValoreQuantitaSald.HorizontalAlignment = 2;
                cellValoreQuantitaSald.PaddingBottom = 5f;
                cellValoreQuantitaSald.BorderColorBottom = Color.LIGHT_GRAY;
                tableLoarQuanti.AddCell(cellValoreQuantitaSald);

                var cellValoreQuantitaBoll = new PdfPCell(new Phrase(riga.ValoreQuantitaBollettata[0].ToString(), tableItemFont));
                cellValoreQuantitaBoll.Border = Rectangle.NO_BORDER;
                cellValoreQuantitaBoll.HorizontalAlignment = 2;
                cellValoreQuantitaBoll.PaddingBottom = 5f;
                cellValoreQuantitaBoll.BorderColorBottom = Color.LIGHT_GRAY;
                tableLoarQuanti.AddCell(cellValoreQuantitaBoll);

                var cellValoreQuantitaRes = new PdfPCell(new Phrase(riga.ValoreQuantitaResidua[0].ToString(), tableItemFont));
                cellValoreQuantitaRes.Border = Rectangle.NO_BORDER;
                cellValoreQuantitaRes.HorizontalAlignment = 2;
                cellValoreQuantitaRes.PaddingBottom = 5f;
                cellValoreQuantitaRes.BorderColorBottom = Color.LIGHT_GRAY;
                tableLoarQuanti.AddCell(cellValoreQuantitaRes);
            }
            // Spans the last five columns, completing the 11-cell row.
            var cellULoarQuanti = new PdfPCell(tableLoarQuanti);
            cellULoarQuanti.Colspan = 5;
            cellULoarQuanti.Padding = 0f;
            cellULoarQuanti.Border = Rectangle.NO_BORDER;
            itemsListTable.AddCell(cellULoarQuanti);
        }
        //***
        public int addDescrizineAggiuntive(TestataOrdine t, RigaOrdine riga, int y)
        {
            // Each call queries the data layer for this row's extra descriptions and stores the
            // result on the row.
            Font tableItemFont = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);
            
            int idOrdPerVisualizzazione = 0;
            // The post-increment stores 0 in the row and leaves the local at 1, which is the value
            // returned.
            riga.idOrdPerVisualizzazione = idOrdPerVisualizzazione++;
            riga.DescrizioniAggiuntive = Ambiente.ambienteCorrente.DocumentoDAL.
                GetRigheDescrizioneAggiuntiva(t.IsDefinitivoOProvvisorio, t.IDElaborazione,
                t.ProgressivoElaborazione, t.PkDocDefinitivo, riga.IdRiga, -1);
            // Here the height is checked only for a page break; the caller makes the check that
            // writes the last-row totals.
            if (riga.DescrizioniAggiuntive.Count == 0)  { controllaAltezza(0, righeOrdine_); }
            int z = 0;
            // Each description line takes two empty cells under the Riga and code columns plus one
            // 9-column cell, 11 cells in all, and is followed by a height check.
            foreach (RigaDescrizioneAggiuntiva cNota in riga.DescrizioniAggiuntive)
            {
                z = z + 1;
                var costoNetto = new PdfPCell(new Phrase(cNota.Descrizione, tableItemFont));
                costoNetto.Border = Rectangle.NO_BORDER;
                costoNetto.BorderWidthBottom = 0f;
                costoNetto.BorderColorBottom = Color.LIGHT_GRAY;
                costoNetto.PaddingBottom = 5f;               
                costoNetto.Colspan = 9;
                itemsListTable.AddCell("");
                itemsListTable.AddCell("");
                itemsListTable.AddCell(costoNetto);
                // Because the height is checked after every line, a page break can fall between
                // two description lines of the same row.
                controllaAltezza(0, righeOrdine_);
            }          
            return idOrdPerVisualizzazione;
        }
        public void addSeparatore()
        {
            // One cell across all 11 columns with a 1-point light grey bottom line.
            var cellSeparatore = new PdfPCell();
            cellSeparatore.Border = Rectangle.NO_BORDER;
            cellSeparatore.BorderColorBottom = Color.LIGHT_GRAY;
            cellSeparatore.BorderWidthBottom = 1f;
            cellSeparatore.Colspan = 11;
            itemsListTable.AddCell(cellSeparatore);
        }

        public void addFineCorpo()
        {
            // A single-cell 560-point table whose black bottom line closes the items area on each
            // page.
            fineCorpo = new PdfPTable(1);
            fineCorpo.HorizontalAlignment = Element.ALIGN_CENTER;
            fineCorpo.DefaultCell.Border = Rectangle.BOTTOM_BORDER;
            fineCorpo.LockedWidth = true;
            fineCorpo.TotalWidth = 560f;
            
            var cellFineCorpo = new PdfPCell();
            cellFineCorpo.BorderColorBottom = Color.BLACK;
            cellFineCorpo.BorderWidthBottom = 1f;
            fineCorpo.AddCell(cellFineCorpo);
            document.Add(fineCorpo);
        }

        //****
        public void closeItemTable()
        {
            // Order matters: the page's items table is written first, then the closing line, then
            // the background image. controllaAltezza calls this once per page.
            document.Add(itemsListTable);
            addFineCorpo();
            addBackgroundImage();
        }

        //***
        public void addNotaEsterna()
        {
            // Nothing is added for a null or empty note.
            if (testata_.NotaDiTestataXRighe == null || testata_.NotaDiTestataXRighe.Length == 0)
            {
                return;
            }               
            // The note is split into pieces of at most 100 characters; for example, 250 characters
            // give lines of 100, 100 and 50. Each piece becomes a table row of two empty cells and
            // one 9-column cell.
            string noteEsterneStringa = testata_.NotaDiTestataXRighe.ToString();
            int noteEsterneStringaLength = noteEsterneStringa.Length;          
            int ogggg = 0;           
            // A full-width cell with a black bottom line opens the note block, and cell1 below
            // closes it the same way.
            var cell = new PdfPCell();
            cell.BorderColorBottom = Color.BLACK;
            cell.BorderWidthBottom = 1f;
            cell.Colspan = 11;
            itemsListTable.AddCell(cell);            
            var notaClienteCell = new PdfPCell(new Phrase("Nota Esterna:", boldTableFont));
            notaClienteCell.Colspan = 11;
            notaClienteCell.Border = Rectangle.NO_BORDER;
            itemsListTable.AddCell(notaClienteCell);
            while (ogggg < noteEsterneStringaLength)
            {                
                int length = 100;
                // The last piece is shortened to the characters that remain, so Substring stays
                // within range.
                if(noteEsterneStringaLength - ogggg < length)
                {
                    length = noteEsterneStringaLength - ogggg;
                }
                string yyyy = noteEsterneStringa.Substring(ogggg , length);
                // Advancing by each piece's length ends the loop exactly at the note's length.
                ogggg = ogggg + yyyy.Length;
           
                var costoNetto = new PdfPCell(new Phrase(yyyy, bodyFont));
                costoNetto.Colspan = 9;
                costoNetto.Border = Rectangle.NO_BORDER;
                itemsListTable.AddCell("");
                itemsListTable.AddCell("");                
                itemsListTable.AddCell(costoNetto);
            }
            var cell1 = new PdfPCell();
            cell1.BorderColorBottom = Color.BLACK;
            cell1.BorderWidthBottom = 1f;
            cell1.Colspan = 11;
            itemsListTable.AddCell(cell1);
        }

        /// <summary>
        /// Filter names, compared by their ToString text in the constructor and in
        /// creaItemsListTable. TUTTO keeps every row and the title unchanged; each of the other
        /// three selects rows by one field.
        /// </summary>
        public enum FILTRO
        {
            TUTTO,
            SALDATO,
            CONSEGNATO,
            RESIDUO
        }
    }

}
