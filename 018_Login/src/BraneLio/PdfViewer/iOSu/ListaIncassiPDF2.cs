/*
 * Builds a PDF list of one customer's payments (incassi) and writes it to a file while the
 * constructor runs. The constructor loads the payments and drops those flagged IsDistintaSpedita.
 * It then opens an A4 document on a file stream and draws, in order, the logo, the company block,
 * the title with the agent, and an eight-column table. In that table each payment row is followed
 * by its due-date rows, an optional note row and a separator. While rows are appended,
 * ControllaAltezza tracks the table height: it flushes the table and starts a new page with
 * repeated heading blocks when the table grows too tall, and adds it, padded, after the last
 * payment. Attachment images follow, each on a new page, and a nested page-event class writes a
 * "Page N of M" footer; all builders write into the shared document and itemsListTable fields,
 * which accept content only between document.Open and document.Close in the constructor.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Login.BraneLio.Utility;
using System.Collections.Generic;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Collections;

namespace Login.BraneLio.PdfViewer.iOSu
{
    public class ListaIncassiPDF2
    {
        public string Titolo;
        /// <summary>
        /// Label lookup table for the VAT, telephone and e-mail captions of the company block;
        /// chosen once in the constructor.
        /// </summary>
        private readonly IDictionary _labelDictionary;
        public Agente Agente;
        /// <summary>
        /// Base name of the output file without extension; the PDF is written to baseDirectory as
        /// NomeFile plus ".pdf".
        /// </summary>
        public string NomeFile { get; set; }
        public string CodiceInternoClienteIncasso { get; set; }
        /// <summary>
        /// Payments of the customer to be listed, fixed once the constructor has filtered out those
        /// with IsDistintaSpedita set.
        /// </summary>
        private readonly List<IncassoXVisualizzazione> listaIncassi;
        /// <summary>
        /// Holds the due dates of the payment being drawn; overwritten for each payment in
        /// CreaItemsListTable.
        /// </summary>
        private List<ScadenzaXIncasso> listaScadenze;
        public PdfWriter writer;
        public Document document;
        /// <summary>
        /// File stream the writer targets; closed at the end of the constructor, after the
        /// document.
        /// </summary>
        public Stream output;
        public Font titleFont;
        public Font boldTableFont;
        public Font boldTableFontL;
        public Font boldTableFontRED;
        public Font endingMessageFont;
        public Font bodyFont;
        public Font intestazioneFont;
        public Font boldEtichettaFontRED;
        public PdfPTable orderInfoTable;
        public PdfPTable orderInfoTable2;
        public PdfPTable datiAziendali;
        /// <summary>
        /// The running payments table; AddItemsListTable replaces it with a fresh table, so the
        /// previous one must already be added to the document or its rows are lost.
        /// </summary>
        public PdfPTable itemsListTable;
        public PdfPTable totaliDoc;
        public PdfPTable notaClienteTable;
        public PdfPTable fineCorpo;
        public PdfPTable titleTable;
        public iTextSharp.text.Font font8Bold;
        public iTextSharp.text.Font font8;
        public iTextSharp.text.Font font7;
        public iTextSharp.text.Font titleFontRed;
        public Font articoloFontBold;

        /// <summary>
        /// Does all the work: on return the PDF file exists and is closed. codiceInternoCliente
        /// selects the payments and the customer row, and codiceLingua picks the label language.
        /// </summary>
        public ListaIncassiPDF2(string titolo, Agente agente, string codiceInternoCliente, string codiceLingua = null)
        {
            Titolo = titolo;
            CodiceInternoClienteIncasso = codiceInternoCliente;
            Agente = agente;
            listaIncassi = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetIncassiXCliente(CodiceInternoClienteIncasso);
            // Only payments whose IsDistintaSpedita is false are kept; an empty result still
            // produces a file with the heading blocks.
            listaIncassi = listaIncassi.Where(i => !i.IsDistintaSpedita).ToList();
            // A null codiceLingua differs from any non-null user culture, so the default call also
            // loads labels through GetLabels; only an exact match reuses the cached dictionary.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            else
                _labelDictionary = CacheUtility.LabelDictionary;

            // A4 is 595 x 842 pt; 20 pt side margins leave 555 pt of usable width, and the footer
            // text sits on the 25 pt bottom margin line.
            document = new Document(PageSize.A4, 20f, 20f, 25f, 25f);
            // A new GUID per run keeps files with the same title apart, e.g. title "Incassi" gives
            // Incassi-<guid>.pdf.
            NomeFile = string.Format("{0}-{1}", Titolo, Guid.NewGuid());
            // FileMode.Create overwrites any existing file of the same name.
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, NomeFile + ".pdf"), FileMode.Create);
            writer = PdfWriter.GetInstance(document, output);
            // The page event must be attached before document.Open, because OnOpenDocument creates
            // the footer template that every OnEndPage uses.
            PageEventHelper pageEventHelper = new PageEventHelper();
            writer.PageEvent = pageEventHelper;


            // Opening the document starts page one; every Add below needs it open.
            document.Open();

            // Several fonts are assigned twice and the later assignment wins, so boldTableFont
            // ends up 11 pt bold, which the agent line and attachment captions use.
            titleFont = iTextSharp.text.FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD);
            boldTableFont = iTextSharp.text.FontFactory.GetFont("Arial", 9, iTextSharp.text.Font.BOLD);
            bodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 9, iTextSharp.text.Font.NORMAL);
            boldTableFontRED = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD, Color.RED);
            intestazioneFont = iTextSharp.text.FontFactory.GetFont("Arial", 9, iTextSharp.text.Font.BOLD);
            boldEtichettaFontRED = iTextSharp.text.FontFactory.GetFont("Arial", 16, iTextSharp.text.Font.BOLD, Color.RED);
            titleFont = iTextSharp.text.FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD);
            boldTableFont = iTextSharp.text.FontFactory.GetFont("Arial", 11, iTextSharp.text.Font.BOLD);
            intestazioneFont = iTextSharp.text.FontFactory.GetFont("Arial", 9, iTextSharp.text.Font.BOLD);
            titleFontRed = iTextSharp.text.FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD, Color.RED);
            font8Bold = iTextSharp.text.FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.BOLD);
            font8 = iTextSharp.text.FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.NORMAL);
            font7 = iTextSharp.text.FontFactory.GetFont("Arial", 7, iTextSharp.text.Font.NORMAL);

            // The order sets the layout: the logo is placed absolutely, while the company block,
            // title and table flow down the page in this sequence.
            addLogo();
            AddDatiAziendali();
            AddTitolo(listaIncassi);
            // Also adds every attachment page, so all content is written before the close below.
            CreaItemsListTable(listaIncassi);

            // Closing the document ends the last page and triggers OnCloseDocument, which fills in
            // the total page count; the stream is closed afterwards.
            document.Close();
            output.Close();
        }

        /// <summary>
        /// Draws the logo at a fixed spot near the top left of the current page, so it does not
        /// push the flowing content down; it is called again on each page break. It does nothing
        /// when no logo path is returned.
        /// </summary>
        public void addLogo()
        {
            string filePath = Utility.GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);

            if (!string.IsNullOrEmpty(filePath))
            {
                Image jpg = Image.GetInstance(filePath);
                // The position is the image's lower-left corner in points from the page's
                // bottom-left; ScaleToFit keeps the aspect ratio within 230 x 60, e.g. a 460 x 60
                // image becomes 230 x 30.
                jpg.SetAbsolutePosition(20f, 760f);
                jpg.ScaleToFit(230f, 60f);
                document.Add(jpg);
            }

        }

        /// <summary>
        /// Adds a right-aligned 230 pt block with company name, address, VAT number, phone, e-mail
        /// and web, and the print date. If no company record is found it returns before building
        /// the table, so nothing is added and datiAziendali keeps its previous value.
        /// </summary>
        public void AddDatiAziendali()
        {

            Login.BraneLio.Entity.Societa azienda = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.ambienteCorrente.CodiceSocietario);
            if (azienda == null) return;

            datiAziendali = new PdfPTable(1)
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                SpacingBefore = 10f,
                SpacingAfter = 10f,
                LockedWidth = true,
                TotalWidth = 230f
            };
            // One column of relative width 230 inside a locked 230 pt total, so the cell is
            // exactly 230 pt wide.
            datiAziendali.SetWidths(new float[] { 230f });
            datiAziendali.DefaultCell.Border = Rectangle.NO_BORDER;

            datiAziendali.AddCell(new Phrase(azienda.RagioneSociale, intestazioneFont));
            datiAziendali.AddCell(new Phrase(String.Format("{0}, {1}, {2}, {3}", azienda.CAP, azienda.Citta, azienda.Provincia, azienda.Comune), intestazioneFont));
            // Each label is looked up by key and then used as the format string, with the value
            // inserted at {0}.
            datiAziendali.AddCell(new Phrase(String.Format(Login.PDFTextViewer.iOS.Utility_PDF.GetLabel("CopiaCommissionePDF.PIva:", _labelDictionary) + " {0} ", azienda.PartitaIVA), intestazioneFont));
            datiAziendali.AddCell(new Phrase(String.Format(Login.PDFTextViewer.iOS.Utility_PDF.GetLabel("CopiaCommissionePDF.Tel:", _labelDictionary) + " {0}", azienda.NrTelefono), intestazioneFont));
            datiAziendali.AddCell(new Phrase(String.Format(Login.PDFTextViewer.iOS.Utility_PDF.GetLabel("CopiaCommissionePDF.Email:", _labelDictionary) + "  {0},  {1} ", azienda.EMailAddress, azienda.URLWeb), intestazioneFont));
            // The print date uses two-digit day, month and year separated by hyphens, taken from
            // the local clock when the file is generated.
            datiAziendali.AddCell(new Phrase(String.Format("Data stampa:  {0} ", DateTime.Now.ToString("dd-MM-yy")), intestazioneFont));
            document.Add(datiAziendali);
        }

        /// <summary>
        /// Adds the customer code and description as one cell spanning all 8 columns, so it fills a
        /// whole row. itemsListTable must already exist, which is why this is called right after
        /// AddItemsListTable.
        /// </summary>
        public void AddInfoCliente()
        {
            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(CodiceInternoClienteIncasso, false);
            // Padding is set after PaddingBottom and in iTextSharp it sets all four sides, so the
            // bottom padding ends up 10 pt rather than 5.
            PdfPCell cellaCliente = new PdfPCell(new Phrase(cliente.Codice + " - " + cliente.Descrizione, intestazioneFont))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                BackgroundColor = iTextSharp.text.Color.WHITE,
                BorderColorBottom = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                Padding = 10f,
                Colspan = 8,
            };
            itemsListTable.AddCell(cellaCliente);
        }



        /// <summary>
        /// Adds the red heading and the agent line as two rows of a 560 pt single-column table; it
        /// is drawn only on the first page, since page breaks do not call it again.
        /// </summary>
        public void AddTitolo(List<IncassoXVisualizzazione> listaIncassi)
        {

            titleTable = new PdfPTable(1)
            {
                HorizontalAlignment = Element.ALIGN_CENTER,
            };
            titleTable.DefaultCell.Border = Rectangle.NO_BORDER;
            titleTable.DefaultCell.PaddingBottom = 5f;
            titleTable.LockedWidth = true;
            titleTable.TotalWidth = 560f;
            titleTable.DefaultCell.BackgroundColor = iTextSharp.text.Color.WHITE;
            float[] widthsTitleInfo = new float[] { 560f };
            titleTable.SetWidths(widthsTitleInfo);

            PdfPCell cellaTitolo = new PdfPCell(new Phrase("Distinta incassi", titleFontRed))
            {
                BorderWidth = 0f,
                BackgroundColor = iTextSharp.text.Color.WHITE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                VerticalAlignment = Element.ALIGN_LEFT,
                PaddingBottom = 5f,
            };

            string codiceEDescrizione;
            // With no agent passed, the current user's agent is shown; otherwise the passed
            // agent's code and description are joined with " - ".
            if (Agente == null)
                codiceEDescrizione = Ambiente.ambienteCorrente.UtenteCorrente.Agente.Codice + " - " + Ambiente.ambienteCorrente.UtenteCorrente.Agente.Descrizione;
            else
                codiceEDescrizione = Agente?.Codice + " - " + Agente?.Descrizione;

            PdfPCell cellaAgente = new PdfPCell(new Phrase(string.Format("Ag:") + " " + codiceEDescrizione, boldTableFont))
            {
                BackgroundColor = iTextSharp.text.Color.WHITE,
                HorizontalAlignment = Element.ALIGN_LEFT,
                VerticalAlignment = Element.ALIGN_LEFT,
                PaddingBottom = 5f,
                BorderWidth = 0f,
            };
            titleTable.AddCell(cellaTitolo);
            titleTable.AddCell(cellaAgente);

            document.Add(titleTable);
        }


        /// <summary>
        /// Starts a fresh 8-column, 560 pt table and fills its first row with the grey column
        /// headings. The relative widths add up to 560, so each equals the column width in points,
        /// e.g. the Documento column is 100 pt.
        /// </summary>
        public void AddItemsListTable()
        {

            itemsListTable = new PdfPTable(8)
            {
                HorizontalAlignment = Element.ALIGN_CENTER,
            };
            itemsListTable.DefaultCell.Border = Rectangle.NO_BORDER;
            itemsListTable.DefaultCell.PaddingBottom = 5f;
            itemsListTable.LockedWidth = true;
            itemsListTable.TotalWidth = 560f;
            itemsListTable.DefaultCell.BackgroundColor = iTextSharp.text.Color.WHITE;
            float[] widths = new float[] { 70f, 100f, 70f, 70f, 85f, 85f, 40f, 40f };
            itemsListTable.SetWidths(widths);

            // Headings use an 8 pt bold Helvetica font built here rather than one of the shared
            // fonts.
            Font fontSmall = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
            PdfPCell tableCell1 = new PdfPCell(new Phrase("Numero", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5f,

            };
            PdfPCell tableCell2 = new PdfPCell(new Phrase("Documento", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5f,

            };

            PdfPCell tableCell3 = new PdfPCell(new Phrase("Scadenza", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_CENTER,

            };
            PdfPCell tableCell4 = new PdfPCell(new Phrase("Importo", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_CENTER,

            };
            PdfPCell tableCell5 = new PdfPCell(new Phrase("Incassi", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_CENTER

            };
            PdfPCell tableCell6 = new PdfPCell(new Phrase("TipoPagamento", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_CENTER

            };
            PdfPCell tableCell7 = new PdfPCell(new Phrase("Allegati", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_CENTER

            };
            PdfPCell tableCell8 = new PdfPCell(new Phrase("Busta", fontSmall))
            {
                BorderWidth = 2f,
                BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_CENTER

            };

            // Exactly eight cells complete the heading row; every later row must also add up to
            // eight columns, or cells shift into the next row.
            itemsListTable.AddCell(tableCell1);
            itemsListTable.AddCell(tableCell2);
            itemsListTable.AddCell(tableCell3);
            itemsListTable.AddCell(tableCell4);
            itemsListTable.AddCell(tableCell5);
            itemsListTable.AddCell(tableCell6);
            itemsListTable.AddCell(tableCell7);
            itemsListTable.AddCell(tableCell8);

        }



        /// <summary>
        /// Appends one payment row of exactly eight cells: the id and entry date (dd/MM/yyyy) under
        /// Numero, blanks under Documento, Scadenza and Importo, the total under Incassi, then
        /// payment type, attachment count and envelope id.
        /// </summary>
        public void AddCellaListaDocRiferimento(int i, IncassoXVisualizzazione incasso)
       {
            PdfPCell tableCell1 = new PdfPCell(new Phrase(string.Format("{0} - {1}", incasso.IdIncasso, incasso.DataInserimento.ToString("dd/MM/yyyy")), font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,

            };
            itemsListTable.AddCell(tableCell1);

            PdfPCell tableCell2 = new PdfPCell(new Phrase("", font8))
            {

                Border = Rectangle.NO_BORDER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell2);


            PdfPCell tableCell3 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell3);

            PdfPCell tableCell4 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5f,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
            };
            itemsListTable.AddCell(tableCell4);

            // The default ToString follows the current culture, unlike the fixed #,0.00 format
            // used for the sum in AddTotaliDoc.
            PdfPCell tableCell5 = new PdfPCell(new Phrase(incasso.ImportoTotale.ToString(), font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell5);

            PdfPCell tableCell6 = new PdfPCell(new Phrase(incasso.TipoIncasso.Descrizione, font8Bold))
            {
                BorderWidth = 0f,
                BackgroundColor = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
                HorizontalAlignment = Element.ALIGN_LEFT,

            };
            itemsListTable.AddCell(tableCell6);


            PdfPCell tableCell7 = new PdfPCell(new Phrase(incasso.NumeroAllegati.ToString(), font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell7);

            PdfPCell tableCell8 = new PdfPCell(new Phrase(incasso.IdBusta.ToString(), font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell8);
        }

        /// <summary>
        /// Appends one due-date row under its payment: document key, due date, due amount, and the
        /// due-date type spanning columns 5 and 6, with blanks in columns 1, 7 and 8. Four single
        /// cells, one two-column cell and two more single cells give the eight columns of the
        /// header.
        /// </summary>
        public void AddCellaListaScadenza(int i, ScadenzaXIncasso scadenza)
        {
           
            PdfPCell tableCell1 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,

            };
            itemsListTable.AddCell(tableCell1);

            PdfPCell tableCell2 = new PdfPCell(new Phrase(scadenza.ChiaveDocumentoAsString, font8))
            {  
                Border = Rectangle.NO_BORDER, 
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell2);

            // ToShortDateString follows the current culture, so this date format can differ from
            // the fixed dd/MM/yyyy on payment rows.
            PdfPCell tableCell3 = new PdfPCell(new Phrase(scadenza.DataScadenza.ToShortDateString(), font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
            };
            itemsListTable.AddCell(tableCell3);

            PdfPCell tableCell4 = new PdfPCell(new Phrase(scadenza.ImportoScadenza.ToString(), font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5f,
            };

            itemsListTable.AddCell(tableCell4);

            // Colspan 2 covers Incassi and TipoPagamento, so the two cells after it fall under
            // Allegati and Busta.
            PdfPCell tableCell5 = new PdfPCell(new Phrase(scadenza.DescrizioneTipoScadenza, font8Bold))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                PaddingBottom = 5f,
                Colspan = 2,
            };
            itemsListTable.AddCell(tableCell5);

            PdfPCell tableCell6 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell6);

            PdfPCell tableCell7 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
            };
            itemsListTable.AddCell(tableCell7);

        }

        /// <summary>
        /// Builds an 8-column totals row and adds it to the document at once: four blank cells, the
        /// sum of all ImportoTotale values spanning columns 5 and 6, then two blanks for columns 7
        /// and 8.
        /// </summary>
        public void AddTotaliDoc(List<IncassoXVisualizzazione> listaIncassi)
        {
            // #,0.00 always shows two decimals with the current culture's separators; e.g. amounts
            // 1000 and 234.5 sum to 1234.5, shown as 1,234.50 with comma grouping. An empty list
            // sums to 0 and gives 0.00.
            string importoTotaleAsString = listaIncassi.Sum(i => i.ImportoTotale).ToString("#,0.00");

            // With no SetWidths call the eight columns share the 560 pt equally, 70 pt each.
            totaliDoc = new PdfPTable(8)
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                SpacingBefore = 0f,
                SpacingAfter = 10f,
                LockedWidth = true,
            };
            totaliDoc.DefaultCell.Border = Rectangle.NO_BORDER;
            totaliDoc.TotalWidth = 560f;
            // The magenta default applies only to cells created from the default cell; every cell
            // here is a PdfPCell with its own style.
            totaliDoc.DefaultCell.BackgroundColor = iTextSharp.text.Color.MAGENTA;

            PdfPCell cella1 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,

            };
            totaliDoc.AddCell(cella1);

            PdfPCell cella2 = new PdfPCell(new Phrase("", font8))
            {

                Border = Rectangle.NO_BORDER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            totaliDoc.AddCell(cella2);


            PdfPCell cella3 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            totaliDoc.AddCell(cella3);

            PdfPCell cella4 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5f,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
            };
            totaliDoc.AddCell(cella4);



            // TOP_BORDER draws a line only above the total, separating it from what precedes it.
            PdfPCell cella5 = new PdfPCell(new Phrase(importoTotaleAsString, font8))
            {
                Border = iTextSharp.text.Rectangle.TOP_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
                Colspan = 2,
            };
            totaliDoc.AddCell(cella5);


            PdfPCell cella6 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            totaliDoc.AddCell(cella6);


            PdfPCell cella7 = new PdfPCell(new Phrase("", font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_CENTER,
                BorderColorBottom = iTextSharp.text.Color.WHITE,
                PaddingBottom = 5f,
            };
            totaliDoc.AddCell(cella7);

            document.Add(totaliDoc);
        }

        /// <summary>
        /// Adds a note row only when the payment has a non-empty Nota: the label cell plus a
        /// seven-column note cell fill all eight columns. A null payment gives a null note, so
        /// nothing is added.
        /// </summary>
        public void AddNotaPagamento(IncassoXVisualizzazione incasso)
        {

            string notaPagamento = incasso?.Nota;
            PdfPCell cellaNotaLabel = new PdfPCell(new Phrase("Nota pagamento", font8Bold))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                BackgroundColor = iTextSharp.text.Color.WHITE,
                BorderColorBottom = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
            };
            PdfPCell cellaNota = new PdfPCell(new Phrase(notaPagamento, font8))
            {
                Border = Rectangle.NO_BORDER,
                HorizontalAlignment = Element.ALIGN_LEFT,
                BackgroundColor = iTextSharp.text.Color.WHITE,
                BorderColorBottom = iTextSharp.text.Color.LIGHT_GRAY,
                PaddingBottom = 5f,
                Colspan = 7,
            };
            if (!string.IsNullOrEmpty(notaPagamento))
            {
                itemsListTable.AddCell(cellaNotaLabel);
                itemsListTable.AddCell(cellaNota);
            }
        }

        /// <summary>
        /// Adds a full-width empty row whose only drawn part is a 1 pt light grey bottom line
        /// closing off each payment. In iTextSharp, setting BorderWidthBottom after NO_BORDER turns
        /// the bottom side back on.
        /// </summary>
        public void AddSeparatore()
        {
            PdfPCell cellaSeparatore = new PdfPCell()
            {
                Border = Rectangle.NO_BORDER,
                BorderColorBottom = iTextSharp.text.Color.LIGHT_GRAY,
                BorderWidthBottom = 1f,
                Colspan = 8,
            };
            itemsListTable.AddCell(cellaSeparatore);
        }



        /// <summary>
        /// Puts each attachment of the payment on a new page, as an image with a caption naming its
        /// progressive number and the payment. It returns i advanced by one per attachment.
        /// </summary>
        public int AddAllegatiIncasso(int i, IncassoXVisualizzazione incasso, int numeroRecordTabella)
        {
            var listaAllegati = Ambiente.ambienteCorrente.TicketDAL.GetListaAllegati(incasso.IsDefinitivoOProvvisorio, incasso.IdAllegato, null, true);
            foreach (Allegato a in listaAllegati)
            {
                PdfPTable allegatoTable = new PdfPTable(1)
                {
                    HorizontalAlignment = Element.ALIGN_CENTER,
                };
                allegatoTable.DefaultCell.Border = Rectangle.NO_BORDER;
                allegatoTable.DefaultCell.PaddingBottom = 5f;
                allegatoTable.LockedWidth = true;
                allegatoTable.TotalWidth = 560f;
                allegatoTable.DefaultCell.BackgroundColor = iTextSharp.text.Color.WHITE;
                float[] widths = new float[] { 560f };
                allegatoTable.SetWidths(widths);

                PdfPCell cellaAllegato = new PdfPCell()
                {
                    Border = Rectangle.NO_BORDER,
                    BackgroundColor = iTextSharp.text.Color.WHITE,
                };
                iTextSharp.text.Image allegatoImg = null;
                i++;
                // ScaleAbsolute sets width and height independently to 500 x 280 pt, so the
                // image's aspect ratio is not kept.
                allegatoImg = Image.GetInstance(a.Blob);
                allegatoImg.ScaleAbsolute(500f, 280f);
                // Wrapping the image in a Chunk at offset 0,0 places it inline in the cell's
                // content.
                cellaAllegato.AddElement(new Chunk(allegatoImg, 0, 0));

                allegatoTable.AddCell(cellaAllegato);

                PdfPCell tableCell1 = new PdfPCell(new Phrase(string.Format(" Allegato: {0}, dell'incasso {1} - {2}  ", a.Progressivo, incasso.IdIncasso, incasso.DataInserimento.ToString("dd/MM/yyyy")), boldTableFont))
                {
                    Border = Rectangle.NO_BORDER,
                    BackgroundColor = iTextSharp.text.Color.WHITE,
                };
                allegatoTable.AddCell(tableCell1);
                // NewPage before each add gives every attachment a fresh page; for the first
                // attachment it also ends the page that holds the end of the payments table.
                document.NewPage();
                document.Add(allegatoTable);
            }
            return i;
        }



        /// <summary>
        /// Drives the table body: it builds the header and customer row and counts payment and
        /// due-date rows into numeroRecordTabella. It then appends rows while ControllaAltezza
        /// handles paging, and finally adds the attachment pages. With no payments the row loop
        /// never runs, ControllaAltezza is never called and the table is never added to the
        /// document.
        /// </summary>
        public void CreaItemsListTable(List<IncassoXVisualizzazione> listaIncassi)
        {
            AddItemsListTable();
            AddInfoCliente();

            int i = 0;
            int numeroIncassi = listaIncassi.Count();
            int numeroScadenze = 0;
            int numeroAllegati = 0;
            int numeroRecordTabella = 0;
            
            foreach (IncassoXVisualizzazione incasso in listaIncassi)
            {
                numeroScadenze = numeroScadenze + incasso.ScadenzeXIncasso.Count();
                numeroAllegati = numeroAllegati + incasso.NumeroAllegati;
            }
            // Only payment and due-date rows are counted, not note, separator or customer rows.
            // E.g. two payments with 3 and 1 due dates give 2 + 4 = 6, so i reaches 6 at the last
            // due date.
            numeroRecordTabella = numeroIncassi + numeroScadenze;
            foreach (IncassoXVisualizzazione incasso in listaIncassi)
            {
                i++;
                AddCellaListaDocRiferimento(i, incasso);
                // Height is checked after every counted row but the last, so a page break can fall
                // between a payment and its due dates; the last row's check comes after its note.
                if (i < numeroRecordTabella) ControllaAltezza(i, numeroRecordTabella);
                listaScadenze = incasso.ScadenzeXIncasso;
                foreach (ScadenzaXIncasso scadenza in listaScadenze)
                {

                    i++;
                    AddCellaListaScadenza(i, scadenza);
                    // In the six-row example checks run for i = 1 to 5, but a page break needs i
                    // below 5, so rows 5 and 6 never start a new page.
                    if (i < numeroRecordTabella) ControllaAltezza(i, numeroRecordTabella);
                }


                AddNotaPagamento(incasso);
                AddSeparatore();
                // Checked again after the note and separator: after the last payment's, the table is
                // added to the document, padded first when short.
                ControllaAltezza(i, numeroRecordTabella);



            }


            foreach (IncassoXVisualizzazione incasso in listaIncassi)
            {
                // Attachment pages come only after every payment row has been appended and the
                // table itself has been added.
                i = AddAllegatiIncasso(i, incasso, numeroRecordTabella);
            }


        }

        /// <summary>
        /// Handles paging for the payment table using a 530 pt height limit. On the last counted
        /// row, a short table is padded with empty cells until it reaches 530 pt, so the table fills
        /// the page body, and the table is added whatever its height. Before that, once the table
        /// grows past 530 pt, it is flushed and a new page is started with the logo, company block,
        /// header and customer repeated.
        /// </summary>
        public void ControllaAltezza(int i, int numeroRecordTabella)
        {
            // This branch runs once: the last counted row is checked only after its note and separator.
            if (i == numeroRecordTabella)
            {
                // Each AddCell("") takes the table's DefaultCell settings, so the padding rows are
                // borderless and white.
                while (itemsListTable.TotalHeight < 530)
                {
                    itemsListTable.AddCell("");
                }
                closeItemTable();
            }

            else if (i < numeroRecordTabella - 1 && itemsListTable.TotalHeight > 530)
            {
                // A break needs i below numeroRecordTabella - 1, so checks on the last two counted
                // rows never start a new page; those rows stay in the table that is added at the
                // end, even past 530 pt.
                System.Console.WriteLine("Cambio pagina");
                // The full table goes on the current page before NewPage; the title block is not
                // repeated on later pages, only the logo, company block, a new heading row and the
                // customer row.
                document.Add(itemsListTable);
                document.NewPage();
                addLogo();
                AddDatiAziendali();
                AddItemsListTable();
                AddInfoCliente();
            }
        }




        /// <summary>
        /// Adds the current itemsListTable to the document; used for the final add after padding.
        /// </summary>
        public void closeItemTable()
        {
            document.Add(itemsListTable);
        }

        /// <summary>
        /// Adds a 560 pt table with a single empty cell that has a 1 pt grey bottom border.
        /// </summary>
        public void addFineCorpo()
        {

            fineCorpo = new PdfPTable(1)
            {
                HorizontalAlignment = Element.ALIGN_BOTTOM,
            };
            fineCorpo.DefaultCell.Border = Rectangle.BOTTOM_BORDER;
            fineCorpo.LockedWidth = true;
            fineCorpo.TotalWidth = 560f;


            PdfPCell finepagina = new PdfPCell()
            {
                BorderColorBottom = Color.GRAY,
                BorderWidthBottom = 1,
            };
            fineCorpo.AddCell(finepagina);
            document.Add(fineCorpo);
        }

        /// <summary>
        /// Writes the "Page N of M" footer: OnEndPage draws "Page N of " on each page and places
        /// one shared template after it, and OnCloseDocument writes the total into that template
        /// once, so every page shows the same M.
        /// </summary>
        public class PageEventHelper : PdfPageEventHelper
        {
            /// <summary>
            /// cb is the writer's direct content layer and template is the placeholder for the
            /// total; both are created in OnOpenDocument and reused for all pages.
            /// </summary>
            PdfContentByte cb;
            PdfTemplate template;
            /// <summary>
            /// Set in OnEndPage and read in OnCloseDocument, so at least one page must have ended
            /// before the document closes.
            /// </summary>
            Font pageFont;

            public override void OnOpenDocument(PdfWriter writer, Document document)
            {
                cb = writer.DirectContent;
                // A 50 x 50 pt template leaves room for the page-count digits drawn later.
                template = cb.CreateTemplate(50, 50);
            }

            public override void OnEndPage(PdfWriter writer, Document document)
            {
                base.OnEndPage(writer, document);

                pageFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.ITALIC);

                BaseFont bf = pageFont.GetCalculatedBaseFont(false);

                int pageN = writer.PageNumber;
                string text = "Page " + pageN + " of ";
                // len is the rendered width of the text in points and places the template right
                // after it; e.g. "Page 12 of " is wider than "Page 3 of ", so the total shifts
                // right.
                float len = bf.GetWidthPoint(text, pageFont.Size);

                Rectangle pageSize = document.PageSize;

                // Components are 0 to 255, so 100,100,100 is a mid grey.
                cb.SetRGBColorFill(100, 100, 100);

                cb.BeginText();
                cb.SetFontAndSize(bf, pageFont.Size);
                // x is the left margin plus 260, which is 280 pt on this layout; y is the bottom
                // margin line, 25 pt up.
                cb.SetTextMatrix(document.LeftMargin + 260, pageSize.GetBottom(document.BottomMargin));
                cb.ShowText(text);
                cb.EndText();

                // The same template object is drawn on every page, so whatever is written into it
                // at close appears on all of them.
                cb.AddTemplate(template, document.LeftMargin + 260 + len, pageSize.GetBottom(document.BottomMargin));

            }

            public override void OnCloseDocument(PdfWriter writer, Document document)
            {
                base.OnCloseDocument(writer, document);

                // Reuses the font from the last OnEndPage, so the total matches the footer text.
                BaseFont bf = pageFont.GetCalculatedBaseFont(false);

                template.BeginText();
                template.SetFontAndSize(bf, pageFont.Size);
                template.SetTextMatrix(0, 0);
                // At close the writer's page number is one past the last page, hence the minus
                // one; e.g. a 3-page document gives 4 - 1 = 3, and the footers read Page 1 of 3 to
                // Page 3 of 3.
                template.ShowText((writer.PageNumber - 1).ToString());
                template.EndText();
            }
        }
    }
}
