/*
 * Builds a service-intervention report as an A4 PDF file in the environment's base directory, and
 * does all of the work inside the constructor. The constructor picks a label dictionary and
 * replaces any existing file named after the title. It then wires a PdfWriter and a page-event
 * helper to the document, opens it and creates the shared fonts. It calls the add methods in a
 * fixed order so the sections stack from top to bottom: logo, company header, intervention id,
 * call and machine header, intervention dates and instructions, hours, work note, and expenses
 * with withdrawn materials. Each add method builds a PdfPTable from the ReportIntervento, stores
 * it in a public field and appends it to the shared document, which the constructor closes along
 * with the stream before it returns.
 */
using System;
using System.Collections;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;

namespace Login.PDFTextViewer.iOS
{
    /// <summary>
    /// Holds the open document, the writer, the fonts and the section tables as public fields so
    /// every add method writes into the same document. An instance is single-use, because the
    /// constructor has already closed the document by the time it returns.
    /// </summary>
    public class ReportPDFSyravia
    {
        /// <summary>
        /// The document every section is added to; it is open only between the Open and Close calls
        /// in the constructor.
        /// </summary>
        public iTextSharp.text.Document document;
        /// <summary>
        /// File stream that the writer sends the PDF bytes to; the constructor closes it explicitly
        /// after closing the document.
        /// </summary>
        public System.IO.Stream output;

        /// <summary>
        /// Fonts shared by the add methods. They are created after the document is opened and
        /// before the first add method runs, so the sections always find them set.
        /// </summary>
        public iTextSharp.text.Font titleFont;
        public iTextSharp.text.Font subTitleFont;
        public iTextSharp.text.Font boldTableFont;
        public iTextSharp.text.Font boldTableFontL;
        public iTextSharp.text.Font boldTableFontRED;
        public iTextSharp.text.Font endingMessageFont;
        public iTextSharp.text.Font bodyFont;
        public iTextSharp.text.Font intestazioneFont;
        public iTextSharp.text.Font smallBodyFont;
        public iTextSharp.text.Font smallBodyFontBold;
        public iTextSharp.text.Font smallBodyFontIntestazione;

        /// <summary>
        /// Holds the last table built by each add method; each call replaces its field. A field
        /// stays null when its method returns before creating the table, as addDatiAziendali does
        /// when no company is found.
        /// </summary>
        public iTextSharp.text.pdf.PdfPTable datiAziendali;
        public iTextSharp.text.pdf.PdfPTable idIntervento;
        public iTextSharp.text.pdf.PdfPTable dettaglioTestata;
        public iTextSharp.text.pdf.PdfPTable dettaglioChiamata;
        public iTextSharp.text.pdf.PdfPTable dettaglioIntervento;
        public iTextSharp.text.pdf.PdfPTable dettaglioOreMain;
        public iTextSharp.text.pdf.PdfPTable notaLavorazione;
        public iTextSharp.text.pdf.PdfPTable tabellaSpeseEArticoli;

        /// <summary>
        /// Report title, also used as the file name without the .pdf extension.
        /// </summary>
        public string titolo_;
        public ReportIntervento intervento_;
        public PdfWriter writer;
        /// <summary>
        /// Labels for the requested language code, chosen in the constructor.
        /// </summary>
        private readonly IDictionary _labelDictionary;

        /// <summary>
        /// File name without extension, equal to the title; the written file is this name plus .pdf
        /// under the environment's base directory.
        /// </summary>
        public String nomeFile_ { get; set; }

        /// <summary>
        /// Produces the complete file synchronously, so a title such as R1 yields R1.pdf in the
        /// base directory. If a section throws, the Close calls at the end are not reached and the
        /// stream stays open.
        /// </summary>
        public ReportPDFSyravia(String titolo, ReportIntervento intervento, String codiceLingua)
        {
            titolo_ = titolo;
            intervento_ = intervento;

            // Labels for the requested language are loaded only when it differs from the current
            // user's culture; otherwise the cached dictionary is used as is.
            if (codiceLingua != ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            //creazione del file di stampa
            document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 20f, 20f, 25f, 25f);

            // The title goes into the path unchanged, so any characters it contains become part of
            // the file name.
            string nomeFile = titolo_;
            nomeFile_ = nomeFile;

            //se esiste lo cancello
            if (System.IO.File.Exists(Path.Combine(ambienteCorrente.baseDirectory, (nomeFile + ".pdf"))))
                System.IO.File.Delete(Path.Combine(ambienteCorrente.baseDirectory, (nomeFile + ".pdf")));

            // FileMode.Create creates the file or truncates an existing one; any previous report
            // with the same name has already been deleted just above.
            output = new System.IO.FileStream(Path.Combine(ambienteCorrente.baseDirectory, (nomeFile + ".pdf")), System.IO.FileMode.Create);

            //writer di stampa
            writer = PdfWriter.GetInstance(document, output);

            // The helper is attached before the document is opened, so it receives events from the
            // opening and the first page onward.
            PageEventHelper pageEventHelper = new PageEventHelper();
            writer.PageEvent = pageEventHelper;

            // Open must come after PdfWriter.GetInstance, so the writer is listening before any
            // content arrives, and every add call below needs the document open. A4 is 595 by 842
            // points, and the 20-point side margins leave a content area 555 points wide.
            document.Open();

            //stili dei vari campi
            titleFont = iTextSharp.text.FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD);
            subTitleFont = iTextSharp.text.FontFactory.GetFont("Arial", 14, iTextSharp.text.Font.BOLD);
            boldTableFont = iTextSharp.text.FontFactory.GetFont("Arial", 11, iTextSharp.text.Font.BOLD);
            boldTableFontL = iTextSharp.text.FontFactory.GetFont("Arial", 13, iTextSharp.text.Font.BOLD);
            boldTableFontRED = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);
            endingMessageFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.ITALIC);
            bodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 11, iTextSharp.text.Font.NORMAL);
            intestazioneFont = iTextSharp.text.FontFactory.GetFont("Arial", 9, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.BLUE);
            smallBodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.NORMAL);
            smallBodyFontBold = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD);
            smallBodyFontIntestazione = iTextSharp.text.FontFactory.GetFont("Arial", 7, iTextSharp.text.Font.NORMAL, iTextSharp.text.Color.BLUE);

            //stampo il logo
            addLogo();

            //stampo dati aziendali
            addDatiAziendali();

            //stampo id intervento
            addIdIntervento(intervento_);
            //stampo il dettaglio della chiamata
            addDettaglioTestata(intervento_);
            //stampo il dettaglio dell'intervento
            addDettaglioIntervento(intervento_);
            //dettaglio ore
            addDettaglioOre(intervento_);
            //nota di lavorazione
            addNotaLavorazione(intervento_);
            //tabella spese e articoli
            addTabellaSpeseEArticoli(intervento_);
            //chiudo il doc
            document.Close();
            // Closing the document makes the writer finish the PDF, and the stream is then closed
            // as well. After this point the add methods would be targeting a closed document.
            output.Close();

        }//fine costruttore 
        #region AddMethod

        /// <summary>
        /// Draws the logo at fixed coordinates instead of in the content flow, so it does not push
        /// the following tables down.
        /// </summary>
        public void addLogo()
        {
            var logoPath = GestioneLoghi.GetLogo2(ambienteCorrente);

            // When GetLogo2 returns a null or empty path, the image is skipped without error.
            if (!String.IsNullOrEmpty(logoPath))
            {
                var logo = Image.GetInstance(logoPath);
                // Coordinates are points measured from the bottom-left corner. Once scaled to 70
                // by 50, the image covers x from 20 to 90 and y from 760 to 810.
                logo.SetAbsolutePosition(20, 760);
                logo.ScaleAbsolute(70f, 50f);
                document.Add(logo);
            }

        }

        /// <summary>
        /// Company header: a borderless two-column table with the company's registry data on the
        /// left and department contacts on the right. When GetSocieta finds no company for the
        /// current company code, the method returns without adding anything.
        /// </summary>
        public void addDatiAziendali()
        {
            Societa societa = ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(ambienteCorrente.CodiceSocietario);
            if (societa == null)
                return;
            datiAziendali = new iTextSharp.text.pdf.PdfPTable(2);
            // Right alignment with a locked 480-point width places the table at x = 20 + (555 -
            // 480) = 95, which clears the logo ending at x = 90.
            datiAziendali.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            datiAziendali.SpacingBefore = 10f;
            datiAziendali.SpacingAfter = 10f;
            datiAziendali.LockedWidth = true;
            datiAziendali.TotalWidth = 480f;
            // The relative widths 250:200 are scaled to the locked 480 points, giving columns of
            // about 266.7 and 213.3 points.
            datiAziendali.SetWidths(new float[] { 250f, 200f });
            // The default cell only affects cells added from bare text. The explicit cells below
            // set Border = 0 themselves so they stay borderless.
            datiAziendali.DefaultCell.Border = 0;
            iTextSharp.text.pdf.PdfPCell cell1 = new iTextSharp.text.pdf.PdfPCell();
            cell1.Border = 0;
            cell1.AddElement(new iTextSharp.text.Phrase(societa.RagioneSociale, intestazioneFont));
            // Prints postal code, city, province in parentheses, street and country, in that
            // order.
            cell1.AddElement(new iTextSharp.text.Phrase(string.Format("{0} {1} ({2}) - {3} - {4}",
                societa.CAP,
                societa.Citta,
                societa.Provincia,
                societa.DescrizioneIndirizzo,
                societa.Nazione), smallBodyFontIntestazione));
            cell1.AddElement(new iTextSharp.text.Phrase(string.Format("Tel./Phone {0} - fax {1}", societa.NrTelefono, societa.NrFax), smallBodyFontIntestazione));
            cell1.AddElement(new iTextSharp.text.Phrase(string.Format("Reg. Imprese di Piacenza - Cod. Fisc. {0} - P.IVA: {1} ",
                societa.CodiceFiscale,
                societa.PartitaIVA), smallBodyFontIntestazione));
            cell1.AddElement(new iTextSharp.text.Phrase(string.Format("R.E.A. di Piacenza n. 000000 - Cap. Soc. €1.000.000,00 int. vers."), smallBodyFontIntestazione));
            cell1.AddElement(new iTextSharp.text.Phrase(string.Format("Internet: http://www.azienda.example - Email: {0} ", societa.EMailAddress), smallBodyFontIntestazione));
            datiAziendali.AddCell(cell1);
            iTextSharp.text.pdf.PdfPCell cell2 = new iTextSharp.text.pdf.PdfPCell();
            cell2.Border = 0;
            // Each department block is one Phrase whose newline separates the title from its
            // contact line, so the two parts can use different fonts.
            iTextSharp.text.Phrase paragraph1 = new iTextSharp.text.Phrase();
            paragraph1.Add(new iTextSharp.text.Chunk("Divisione Assistenza Tecnica\n", intestazioneFont));
            paragraph1.Add(new iTextSharp.text.Chunk("Tel./Phone 0039 0000 000001 - fax 0039 0000 000002", smallBodyFontIntestazione));
            cell2.AddElement(paragraph1);
            iTextSharp.text.Phrase paragraph2 = new iTextSharp.text.Phrase();
            paragraph2.Add(new iTextSharp.text.Chunk("Divisione Commerciale\n", intestazioneFont));
            paragraph2.Add(new iTextSharp.text.Chunk("Tel./Phone 0039 0000 000003 - fax 0039 0000 000004", smallBodyFontIntestazione));
            cell2.AddElement(paragraph2);
            datiAziendali.AddCell(cell2);
            document.Add(datiAziendali);
        }

        /// <summary>
        /// One-row banner with the call id and the planned start date. ToShortDateString formats
        /// the date in the current culture.
        /// </summary>
        public void addIdIntervento(ReportIntervento intervento)
        {
            idIntervento = new iTextSharp.text.pdf.PdfPTable(1);
            idIntervento.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            idIntervento.SpacingBefore = 5f;
            idIntervento.SpacingAfter = 5f;
            idIntervento.LockedWidth = true;
            // A single relative width always spans the whole locked width, so 230 gives one
            // 560-point column.
            idIntervento.TotalWidth = 560f;
            //riga
            idIntervento.DefaultCell.Border = 0;
            idIntervento.SetWidths(new float[] { 230f });
            idIntervento.AddCell(new iTextSharp.text.Phrase(string.Format("INTERVENTO SERVICE:      {0}     del     {1}",
                                                                        intervento.InterventoTestata.IdChiamata,
                                                                        intervento.InterventoTestata.DataInizioPianificazionePrevista.ToShortDateString()), boldTableFont));

            document.Add(idIntervento);
        }

        /// <summary>
        /// Call header laid out as a three-column grid. Row one is the client cell plus a reference
        /// cell spanning two columns. Row two is machine, warranty start, and the warranty status
        /// cell spanning two rows. Row three is serial number and warranty end, with its third
        /// column filled by the row-spanning cell.
        /// </summary>
        public void addDettaglioTestata(ReportIntervento intervento)
        {
            //dettaglio della chiamata
            dettaglioTestata = new iTextSharp.text.pdf.PdfPTable(3);
            dettaglioTestata.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            dettaglioTestata.LockedWidth = true;
            dettaglioTestata.TotalWidth = 560f;
            // The widths 280 + 170 + 110 add up to exactly the 560-point total, so they are used
            // as given.
            dettaglioTestata.SetWidths(new float[] { 280f, 170f, 110f });
            //bordo della tabella
            dettaglioTestata.DefaultCell.Border = 1;

            //colonna sinistra - cliente
            iTextSharp.text.pdf.PdfPCell cellChiamataTestataSX = new iTextSharp.text.pdf.PdfPCell();
            cellChiamataTestataSX.PaddingLeft = 5;
            //gestione dei testi dinamici
            iTextSharp.text.Phrase ph1 = new iTextSharp.text.Phrase();
            // The client code is printed in bold, followed by the company name, the machine
            // address through its ToString, and, after a blank line, the municipality.
            ph1.Add(new iTextSharp.text.Chunk(string.Format("Cliente:               {0}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.Codice), boldTableFont));
            ph1.Add(new iTextSharp.text.Chunk(string.Format("\n{0}\n{1}\n\n{2}",
                                                intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale,
                                                intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.ToString(),
                                                intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune), bodyFont));

            cellChiamataTestataSX.AddElement(ph1);
            dettaglioTestata.AddCell(cellChiamataTestataSX);

            //prima colonna mid - dati di riferimento chiamata
            iTextSharp.text.pdf.PdfPCell cellChiamataTestataTopMid = new iTextSharp.text.pdf.PdfPCell();
            // Spanning the two right columns completes the first row next to the client cell.
            cellChiamataTestataTopMid.Colspan = 2;
            //gestione dei testi dinamici
            iTextSharp.text.Phrase ph3 = new iTextSharp.text.Phrase();
            ph3.Add(new iTextSharp.text.Chunk(" Riferimento Chiamata\n", bodyFont));
            // The call reference is printed as year and number separated by a dash, followed by
            // the registration date.
            ph3.Add(new iTextSharp.text.Chunk(string.Format(" {0} - {1}                    ",
                                        intervento.ChiamataTestata.PkChiamata.Anno,
                                        intervento.ChiamataTestata.PkChiamata.Numero), boldTableFont));
            ph3.Add(new iTextSharp.text.Chunk("del     ", bodyFont));
            ph3.Add(new iTextSharp.text.Chunk(intervento.ChiamataTestata.DataRegistrazione.ToShortDateString() + "\n", boldTableFont));
            ph3.Add(new iTextSharp.text.Chunk(" Tecnico Intervento:\n", bodyFont));
            // The technician shown is the logged-in user from the environment, not a value read
            // from the intervention.
            ph3.Add(new iTextSharp.text.Chunk(" " + ambienteCorrente.UtenteCorrente.Descrizione, boldTableFont));//Tecnico Intervento:
            cellChiamataTestataTopMid.AddElement(ph3);
            dettaglioTestata.AddCell(cellChiamataTestataTopMid);

            //seconda riga
            //prima colonna bot- dati macchina
            string strInizioGaranziaMacchina = intervento.ChiamataTestata.MacchinaChiamata.InizioGaranzia.HasValue ?
                intervento.ChiamataTestata.MacchinaChiamata.InizioGaranzia.Value.ToShortDateString() : string.Empty;
            string strFineGaranziaMacchina = intervento.ChiamataTestata.MacchinaChiamata.FineGaranzia.HasValue ?
                intervento.ChiamataTestata.MacchinaChiamata.FineGaranzia.Value.ToShortDateString() : string.Empty;

            iTextSharp.text.Phrase phChiamataTestataBotMacchina = new iTextSharp.text.Phrase();
            phChiamataTestataBotMacchina.Add(new iTextSharp.text.Chunk(" Macchina: ", bodyFont));
            phChiamataTestataBotMacchina.Add(new iTextSharp.text.Chunk(string.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.Codice),
                              boldTableFont));
            dettaglioTestata.AddCell(new iTextSharp.text.pdf.PdfPCell(phChiamataTestataBotMacchina));

            //seconda colonna - dati in garanzia
            dettaglioTestata.AddCell(new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase($" Inizio Garanzia: {strInizioGaranziaMacchina}", bodyFont)));

            //terza colonna bot- dati macchina
            iTextSharp.text.pdf.PdfPCell cellChiamataTestataBotGaranzia = new iTextSharp.text.pdf.PdfPCell();
            // Spanning two rows means the following row needs only two cells to be complete.
            // Incomplete final rows are not drawn, so adding or removing a cell anywhere in this
            // grid shifts the layout.
            cellChiamataTestataBotGaranzia.Rowspan = 2;
            iTextSharp.text.Phrase phChiamataTestataBotGaranzia = new iTextSharp.text.Phrase();
            phChiamataTestataBotGaranzia.Add(new iTextSharp.text.Chunk("   In Garanzia:", boldTableFont));

            // Warranty status is checked against the actual start date DataInzizioPianificazione,
            // while the banner above shows the planned start date.
            var strInGaranazia = " " + (intervento.ChiamataTestata.MacchinaChiamata.IsInGaranzia(intervento.InterventoTestata.DataInzizioPianificazione) ? "SI" : "NO");
            iTextSharp.text.Font bigBlackFont = iTextSharp.text.FontFactory.GetFont("Arial", 15, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.BLACK);

            // A Phrase nested inside another Phrase keeps its own 15-point font, so SI or NO
            // stands out after the bold label.
            phChiamataTestataBotGaranzia.Add(new iTextSharp.text.Phrase(strInGaranazia, bigBlackFont));
            cellChiamataTestataBotGaranzia.AddElement(phChiamataTestataBotGaranzia);
            dettaglioTestata.AddCell(cellChiamataTestataBotGaranzia);

            //quarta riga
            //prima colonna bot- dati macchina
            iTextSharp.text.Phrase phChiamataTestataBotMatricola = new iTextSharp.text.Phrase();
            phChiamataTestataBotMatricola.Add(new iTextSharp.text.Chunk(" Matricola:  ", bodyFont));
            // LottoMacchina is rendered through its own ToString overload with the "L" format.
            phChiamataTestataBotMatricola.Add(new iTextSharp.text.Chunk(string.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.LottoMacchina.ToString("L")),
            boldTableFont));
            dettaglioTestata.AddCell(new iTextSharp.text.pdf.PdfPCell(phChiamataTestataBotMatricola));
            //seconda colonna - dati in garanzia
            dettaglioTestata.AddCell(new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase($" Fine Garanzia:  {strFineGaranziaMacchina}", bodyFont)));

            document.Add(dettaglioTestata);
        }


        /// <summary>
        /// Two equal 280-point columns. The first row holds the start and end dates, and the second
        /// holds an instructions cell that spans both columns, is at least 60 points high and grows
        /// with longer text.
        /// </summary>
        public void addDettaglioIntervento(ReportIntervento intervento)
        {
            dettaglioIntervento = new iTextSharp.text.pdf.PdfPTable(2);
            dettaglioIntervento.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            dettaglioIntervento.LockedWidth = true;
            dettaglioIntervento.TotalWidth = 560f;
            dettaglioIntervento.SetWidths(new float[] { 280f, 280f });
            dettaglioIntervento.DefaultCell.Border = 1;

            //riga 1
            iTextSharp.text.Phrase phIntStart = new iTextSharp.text.Phrase();
            phIntStart.Add(new iTextSharp.text.Chunk("          Inizio Intervento:      ", bodyFont));
            phIntStart.Add(new iTextSharp.text.Chunk(intervento.InterventoTestata.DataInzizioPianificazione.ToShortDateString(), boldTableFont));
            dettaglioIntervento.AddCell(new iTextSharp.text.pdf.PdfPCell(phIntStart));

            iTextSharp.text.Phrase phIntEnd = new iTextSharp.text.Phrase();
            phIntEnd.Add(new iTextSharp.text.Chunk("            Fine Intervento:        ", bodyFont));
            phIntEnd.Add(new iTextSharp.text.Chunk(intervento.InterventoTestata.DataFinePianificazione.ToShortDateString(), boldTableFont));
            dettaglioIntervento.AddCell(new iTextSharp.text.pdf.PdfPCell(phIntEnd));
            //riga 2
            iTextSharp.text.pdf.PdfPCell cellInterventoBot = new iTextSharp.text.pdf.PdfPCell();
            cellInterventoBot.Colspan = 2;
            cellInterventoBot.MinimumHeight = 60f;
            iTextSharp.text.Phrase ph3 = new iTextSharp.text.Phrase();
            ph3.Add(new iTextSharp.text.Chunk(" Istruzioni intervento:\n", boldTableFont));
            // A null NotaXIntervento prints only the leading space, because string concatenation
            // treats null as empty.
            ph3.Add(new iTextSharp.text.Chunk(" " + intervento.InterventoTestata.NotaXIntervento, bodyFont));
            cellInterventoBot.AddElement(ph3);
            dettaglioIntervento.AddCell(cellInterventoBot);
            document.Add(dettaglioIntervento);
        }

        /// <summary>
        /// Hours grid nested inside a single fixed-height cell: a six-column header, one row per
        /// DettaglioOrario, then a totals row.
        /// </summary>
        public void addDettaglioOre(ReportIntervento intervento)
        {
            dettaglioOreMain = new iTextSharp.text.pdf.PdfPTable(1);
            dettaglioOreMain.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            dettaglioOreMain.LockedWidth = true;
            dettaglioOreMain.TotalWidth = 560f;
            dettaglioOreMain.SetWidths(new float[] { 560f });
            dettaglioOreMain.DefaultCell.Border = 1;

            iTextSharp.text.pdf.PdfPCell cell1 = new iTextSharp.text.pdf.PdfPCell();
            // FixedHeight keeps the block at 130 points whatever the number of hour rows, so rows
            // that do not fit inside it are not shown.
            cell1.FixedHeight = 130;

            iTextSharp.text.pdf.PdfPTable dettaglioOre = new iTextSharp.text.pdf.PdfPTable(6);
            dettaglioOre.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            dettaglioOre.LockedWidth = true;
            // 556 points is the 560-point outer width minus the default 2-point padding on each
            // side of the cell. The six equal relative widths of 93 become about 92.7 points each.
            dettaglioOre.TotalWidth = 556f;
            dettaglioOre.SetWidths(new float[] { 93f, 93f, 93f, 93f, 93f, 93f });
            // These cells are added from text, so they copy this default and draw only a top
            // border.
            dettaglioOre.DefaultCell.Border = 1;

            dettaglioOre.AddCell(new iTextSharp.text.Phrase("Dettaglio Ore:", boldTableFont));
            dettaglioOre.AddCell("Data Inizio");
            dettaglioOre.AddCell("Data Fine");
            dettaglioOre.AddCell("Ore Lavoro");
            dettaglioOre.AddCell("Ore Pausa");
            dettaglioOre.AddCell("Ore Viaggio");
            
            // Each entry fills all six columns: a blank first column, then start date, end date,
            // and work, pause and travel hours. The dates are read through .Value, so an entry
            // missing either date throws InvalidOperationException. The leading spaces push each
            // value to the right inside its cell.
            foreach (DettaglioOrario item in intervento.ListaOre)
            {
                dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Empty, bodyFont));
                dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", item.DataInizio.Value.ToShortDateString()), bodyFont));
                dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", item.DataFine.Value.ToShortDateString()), bodyFont));
                dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", item.QtaOreIntervento.ToString()), bodyFont));
                dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", item.QtaOrePausa.ToString()), bodyFont));
                dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", item.QtaOreViaggio.ToString()), bodyFont));
            }

            // Two blanks, the label and three totals make up the final six-cell row. Totali: sits
            // under Data Fine, and the three totals sit under Ore Lavoro, Ore Pausa and Ore
            // Viaggio.
            dettaglioOre.AddCell(string.Empty);
            dettaglioOre.AddCell(string.Empty);

            dettaglioOre.AddCell(new iTextSharp.text.Phrase("Totali:", boldTableFont));
            dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", intervento.TotaleOreLavoro.ToString()), boldTableFont));
            dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", intervento.TotaleOrePausa.ToString()), boldTableFont));
            dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Format("                 {0}", intervento.TotaleOreViaggio.ToString()), boldTableFont));

            // AddElement places the grid inside the fixed-height cell rather than in the document
            // flow.
            cell1.AddElement(dettaglioOre);

            dettaglioOreMain.AddCell(cell1);

            document.Add(dettaglioOreMain);
        }

        /// <summary>
        /// Work note in a single box 75 points high. The note is shown upper-cased, and it must not
        /// be null because ToUpper is called on it.
        /// </summary>
        public void addNotaLavorazione(ReportIntervento intervento)
        {
            notaLavorazione = new iTextSharp.text.pdf.PdfPTable(1);
            notaLavorazione.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            notaLavorazione.LockedWidth = true;
            notaLavorazione.TotalWidth = 560f;
            notaLavorazione.SetWidths(new float[] { 560f });
            notaLavorazione.DefaultCell.Border = 1;

            iTextSharp.text.pdf.PdfPCell cell1 = new iTextSharp.text.pdf.PdfPCell();
            cell1.FixedHeight = 75;
            cell1.AddElement(new iTextSharp.text.Phrase(intervento.InterventoTestata.NotaXLavorazione.ToUpper(), bodyFont));

            notaLavorazione.AddCell(cell1);

            document.Add(notaLavorazione);
        }

        /// <summary>
        /// Two-column block. The left side holds expenses plus the machine and spindle hour totals,
        /// and the right side holds withdrawn materials; each side is a nested table.
        /// </summary>
        public void addTabellaSpeseEArticoli(ReportIntervento intervento)
        {
            //tabella di base
            tabellaSpeseEArticoli = new iTextSharp.text.pdf.PdfPTable(2);
            tabellaSpeseEArticoli.HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT;
            tabellaSpeseEArticoli.LockedWidth = true;
            tabellaSpeseEArticoli.TotalWidth = 560f;
            tabellaSpeseEArticoli.SetWidths(new float[] { 240f, 320f });
            // AddCell with a table goes through the default cell, so both nested tables get these
            // left, right and bottom border widths and the fixed 250-point height.
            tabellaSpeseEArticoli.DefaultCell.BorderWidthBottom = 1f;
            tabellaSpeseEArticoli.DefaultCell.BorderWidthRight = 1f;
            tabellaSpeseEArticoli.DefaultCell.BorderWidthLeft = 1f;
            tabellaSpeseEArticoli.DefaultCell.FixedHeight = 250f;


            //prima colonna della tabella
            iTextSharp.text.pdf.PdfPTable TSpeseEArticoliSx = new iTextSharp.text.pdf.PdfPTable(3);
            // The relative widths 120:40:60 give the three columns 6/11, 2/11 and 3/11 of the
            // nested table's width.
            TSpeseEArticoliSx.SetWidths(new float[] { 120f, 40f, 60f });
            TSpeseEArticoliSx.SpacingBefore = 5f;
            TSpeseEArticoliSx.DefaultCell.Border = 0;
            // The first three rows are a title row, the column headings and a blank spacer row,
            // nine cells in all.
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("Spese sotenute:", boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("TIPOLOGIA", smallBodyFontBold));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("NR.", smallBodyFontBold));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("VALORE", smallBodyFontBold));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));

            //inserisco le spese sostenute
            
            foreach (RigaCosto item in intervento.ListaSpeseSostenute)
            {
                // One row per expense: type description, quantity and value, each printed with
                // plain ToString output. With no expenses, the hour totals follow the spacer rows
                // directly.
                TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(item.TipoSpesa.Descrizione, smallBodyFont));
                TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(item.Qta.ToString(), smallBodyFont));
                TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(item.Valore.ToString(), smallBodyFont));
            }

            // Nine blank cells make three empty rows before the machine-hours row. Every cell
            // count in this table is a multiple of three, so each row is complete.
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("HH Macchina: ", boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            // ValoreTotale must have at least three entries, because indexes 0, 1 and 2 feed the
            // machine, spindle 1 and spindle 2 rows.
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[0].ToString(), bodyFont));

            // Six blank cells leave two empty rows before each spindle total.
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("HH Mandrino 1: ", boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[1].ToString(), bodyFont));

            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase("HH Mandrino 2: ", boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(string.Empty, boldTableFont));
            TSpeseEArticoliSx.AddCell(new iTextSharp.text.Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[2].ToString(), bodyFont));
            //inserimento PdfPTable nella cell della tabella  di riferimento
            tabellaSpeseEArticoli.AddCell(TSpeseEArticoliSx);
            //seconda colonna della tabella
            iTextSharp.text.pdf.PdfPTable TSpeseEArticoliDx = new iTextSharp.text.pdf.PdfPTable(4);
            // The relative widths 80:210:40:30 sum to 360, giving the description column 210/360
            // of the nested width.
            TSpeseEArticoliDx.SetWidths(new float[] { 80f, 210f, 40f, 30f });
            TSpeseEArticoliDx.DefaultCell.Border = 0;
            TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase("Codice", smallBodyFontBold));
            TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase("Descrizione", smallBodyFontBold));
            TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase("U.M.", smallBodyFontBold));
            TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase("Qty", smallBodyFontBold));

            //inserisco gli articoli prelevati

            foreach (RigaMateriale item in intervento.ListaMaterialePrelevato)
            {
                // One row per withdrawn material: code, description, unit of measure and quantity.
                // With no materials, only the heading row is drawn.
                TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase(item.ArtPrelevato.Codice.ToString(), smallBodyFont));
                TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase(item.ArtPrelevato.Descrizione.ToString(), smallBodyFont));
                TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase(item.ArtPrelevato.UM, smallBodyFont));
                TSpeseEArticoliDx.AddCell(new iTextSharp.text.Phrase(item.Qta.ToString(), smallBodyFont));
            }

            //inserimento PdfPTable nella cell della tabella di riferimento
            tabellaSpeseEArticoli.AddCell(TSpeseEArticoliDx);

            //aggiunta al file
            document.Add(tabellaSpeseEArticoli);
        }
        #endregion
    }
}
