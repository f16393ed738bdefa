/*
 * Builds a service-intervention report as a PDF named after the given title, all inside the
 * constructor. The constructor deletes any earlier file of that name, opens an A4 document with a
 * writer and page-event handler, and prepares the fonts. It then calls the add methods in a fixed
 * sequence: logo, company header, intervention id, header box, intervention detail, hours,
 * processing note and materials table. Each add method builds a PdfPTable from the
 * ReportIntervento, keeps it in a public field and appends it to the shared document, so the
 * methods depend on the open document and the fonts being set. The page content follows that call
 * order. The document and stream are closed at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Android.Graphics;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.PDFTextViewer.iOS;
using Path = System.IO.Path;

namespace Login.BraneLio.PdfViewer.iOSu
{
    public class ReportPDFSyravia2
    {
        public Document document;                //DOCUMENTO
        public Stream output;

        //FONT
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

        //CONTENT
        public PdfPTable datiAziendali;
        /// <summary>
        /// Each table field is assigned by its add method when the report is built and keeps the
        /// last table created.
        /// </summary>
        public PdfPTable idIntervento;
        public PdfPTable dettaglioTestata;
        public PdfPTable dettaglioChiamata;
        public PdfPTable dettaglioIntervento;
        public PdfPTable dettaglioOreMain;
        public PdfPTable notaLavorazione;
        public PdfPTable tabellaSpeseEArticoli;

        //ADDITIONAL FIELD
        public string titolo_;
        /// <summary>
        /// The intervention is stored here, but the add methods read the instance passed to them as
        /// a parameter.
        /// </summary>
        public ReportIntervento intervento_;
        public PdfWriter writer;
        public string nomeFile_   { get; set; }
        private readonly IDictionary _labelDictionary;

        /// <summary>
        /// The report is produced completely during construction; the title becomes both the file
        /// name and nomeFile_.
        /// </summary>
        public ReportPDFSyravia2(string titolo, ReportIntervento intervento, String codiceLingua)    //RIEMPIO IL DOCUMENTO
        {

            //DATI
            titolo_ = titolo;
            intervento_ = intervento;
            // Labels for a language other than the current user's culture are loaded on demand;
            // otherwise the cached dictionary is reused.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            document = new Document(iTextSharp.text.PageSize.A4, 20f, 20f, 25f, 25f);
            var nomeFile = titolo_;    //REPORT
            nomeFile_ = nomeFile;

            // An existing report with the same title is removed before a new one is written in its
            // place.
            if (File.Exists(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf")))
                File.Delete(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"));

            // step 2: we create a writer
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"), FileMode.Create);
            writer = PdfWriter.GetInstance(document, output);

            PageEventHelper pageEventHelper = new PageEventHelper();
            // The page-event handler is attached before Open so that it covers the first page as
            // well.
            writer.PageEvent = pageEventHelper;

            // step 3: we open the document 
            document.Open();

            // All fonts must be assigned before the add methods run, since each of them reads
            // these fields.
            this.titleFont = iTextSharp.text.FontFactory.GetFont("Arial", 18f, iTextSharp.text.Font.BOLD);
            this.subTitleFont = iTextSharp.text.FontFactory.GetFont("Arial", 14f, iTextSharp.text.Font.BOLD);
            this.boldTableFont = iTextSharp.text.FontFactory.GetFont("Arial", 11f, iTextSharp.text.Font.BOLD);
            this.boldTableFontL = iTextSharp.text.FontFactory.GetFont("Arial", 13f, iTextSharp.text.Font.BOLD);
            this.boldTableFontRED = iTextSharp.text.FontFactory.GetFont("Arial", 10f, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);
            this.endingMessageFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.ITALIC);
            this.bodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 11f, iTextSharp.text.Font.NORMAL);
            this.intestazioneFont = iTextSharp.text.FontFactory.GetFont("Arial", 9f, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.BLUE);
            this.smallBodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.NORMAL);
            this.smallBodyFontBold = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD);
            this.smallBodyFontIntestazione = iTextSharp.text.FontFactory.GetFont("Arial", 7f, iTextSharp.text.Font.NORMAL, iTextSharp.text.Color.BLUE);


            // The order of these calls is the vertical order of the sections on the page, because
            // every table is added to the document flow after the previous one.
            addLogo();
            addDatiAziendali();
            addIdIntervento(intervento);
            addDettaglioTestata(intervento);
            addDettaglioIntervento(intervento);
            addDettaglioOre(intervento);
            addNotaLavorazione(intervento);
            addTabellaSpeseEArticoli(intervento);

            //close the document
            document.Close();
            // The document is closed first so the PDF is complete, then the stream is closed to
            // release the file.
            output.Close();
        }

        /// <summary>
        /// Places the environment's logo at a fixed spot near the top-left of the page.
        /// </summary>
        public void addLogo()
        {
            var logo = GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente);
            // With no logo configured, the report is produced without one.
            if (String.IsNullOrEmpty(logo)) return;

            iTextSharp.text.Image imagePDF = iTextSharp.text.Image.GetInstance(logo);

            // Coordinates are in points from the bottom-left corner. Because the position is
            // absolute, the image does not advance the flow position used by the following tables.
            imagePDF.SetAbsolutePosition(20, 760);
            // The image is stretched to exactly 70 by 50 points, whatever its aspect ratio.
            imagePDF.ScaleAbsolute(70, 50);
            document.Add(imagePDF);
        }

        public void addDatiAziendali() //Syravia Iva
        {
            // The company is looked up by the current environment's company code. When none is
            // found, the whole header table is left out.
            var azienda = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.ambienteCorrente.CodiceSocietario);
            if (azienda == null) return;

            //CREO LA TABELLE PRINCIPALE E LE SOTTOTABELLE
            datiAziendali = new PdfPTable(2) { HorizontalAlignment = 2, SpacingBefore = 10f, SpacingAfter = 10f, LockedWidth = true, TotalWidth = 480f };
            // The widths are relative and are scaled to the locked 480-point total: 480×250/450 ≈
            // 266.7 points for the left column and 480×200/450 ≈ 213.3 for the right one.
            datiAziendali.SetWidths(new float[] { 250, 200 });
            datiAziendali.DefaultCell.Border = 0;

            //GESTISCO IL CONTENT DELLA CELLA Intestazione Azienda
            PdfPCell cellDa = new PdfPCell() { Border = 0 };
            
            // The left cell stacks one phrase per line: the company name in the blue heading font,
            // then the address, phone and fax, tax codes, registration text and email, all in the
            // small blue font.
            var chDaIntestazioneIVA = new iTextSharp.text.Phrase(azienda.RagioneSociale, intestazioneFont);
            cellDa.AddElement(chDaIntestazioneIVA);

            //Indirizzo aziendale
            var chDaIndirizzoIVA = new iTextSharp.text.Phrase(string.Format("{0} {1} ({2}) - {3} - {4}", azienda.CAP, azienda.Citta, azienda.Provincia, azienda.DescrizioneIndirizzo, azienda.Nazione), smallBodyFontIntestazione);
            // The address line is formatted as postal code, city, province in parentheses, street
            // and country, separated by dashes.
            cellDa.AddElement(chDaIndirizzoIVA);

            var chDaTelIVA = new iTextSharp.text.Phrase(string.Format("Tel./Phone {0} - fax {1}", azienda.NrTelefono, azienda.NrFax), smallBodyFontIntestazione);
            cellDa.AddElement(chDaTelIVA);

            var chDaPI = new iTextSharp.text.Phrase(string.Format("Reg. Imprese di Piacenza - Cod. Fisc. {0} - P.IVA: {1} ", azienda.CodiceFiscale, azienda.PartitaIVA), smallBodyFontIntestazione);
            cellDa.AddElement(chDaPI);

            // This line is fixed text and takes no value from the company record.
            var chDaRI = new iTextSharp.text.Phrase(string.Format("R.E.A. di Piacenza n. 000000 - Cap. Soc. €3.518.604,00 int. vers."), smallBodyFontIntestazione);
            cellDa.AddElement(chDaRI);
            
            var chDaMail = new iTextSharp.text.Phrase(string.Format("Internet: http://www.azienda.example - Email: {0} ", azienda.EMailAddress), smallBodyFontIntestazione);
            cellDa.AddElement(chDaMail);

            //INSERISCO LA CELLA cellDa
            datiAziendali.AddCell(cellDa);
           
            //GESTISCO IL CONTENT DELLA CELLA
            PdfPCell cellSyraviaDest = new PdfPCell() { Border = 0 };

            // The right cell holds two fixed contact blocks, each with a heading chunk followed by
            // a contact line.
            var chSyraviaDestUno = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk("Divisione Assistenza Tecnica\n", intestazioneFont),
                                                            new iTextSharp.text.Chunk("Tel./Phone 0039 0000 000001 - fax 0039 0000 000002", smallBodyFontIntestazione)};
            cellSyraviaDest.AddElement(chSyraviaDestUno);

            var chSyraviaDestDue = new iTextSharp.text.Phrase()  {new iTextSharp.text.Chunk("Divisione Commerciale\n", intestazioneFont),
                                                              new iTextSharp.text.Chunk("Tel./Phone 0039 0000 000003 - fax 0039 0000 000004", smallBodyFontIntestazione)};
            cellSyraviaDest.AddElement(chSyraviaDestDue);

            //INSERISCO LA CELLA CellSyraviaDest
            datiAziendali.AddCell(cellSyraviaDest);

            // The table is added only after both cells are in place; a two-column table with a
            // single cell would leave its row unfinished.
            document.Add(datiAziendali);
        }
        public void addIdIntervento(ReportIntervento intervento)
        {
            // A single column gets the full 560 points, so the relative width 230 has no effect.
            // HorizontalAlignment 2 right-aligns the table.
            idIntervento = new PdfPTable(1) { HorizontalAlignment = 2, SpacingBefore = 5f, SpacingAfter = 5f, LockedWidth = true, TotalWidth = 560f };
            idIntervento.DefaultCell.Border = 0;
            idIntervento.SetWidths(new float[] { 230 });
            // The line shows the call id and the planned start date, formatted as a short date in
            // the current culture.
            idIntervento.AddCell(new iTextSharp.text.Phrase(String.Format("INTERVENTO SERVICE:      {0}     del     {1}", intervento.InterventoTestata.IdChiamata, intervento.InterventoTestata.DataInizioPianificazionePrevista.ToShortDateString()), boldTableFont));
            document.Add(idIntervento);
        }

        public void addDettaglioTestata(ReportIntervento intervento)
        {
            //CREO LA TABELLE PRINCIPALE E LE SOTTOTABELLE
            dettaglioTestata = new PdfPTable(3) { HorizontalAlignment = 2, LockedWidth = true, TotalWidth = 560f };
            // These widths add up to 560, the locked total, so each is already in points.
            dettaglioTestata.SetWidths(new float[] { 280f, 170f, 110f });
            dettaglioTestata.DefaultCell.Border = 1;

            //GESTISCO IL CONTENT DELLA CELLA  CLIENTE
            PdfPCell cellClientePrincipale = new PdfPCell() { PaddingLeft = 5 };
            
            // The client code is printed in bold, followed by the machine client's name, the
            // machine address and its municipality, each on its own line.
            var chCliente = new iTextSharp.text.Phrase() { new iTextSharp.text.Chunk(String.Format("Cliente:               {0}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.Codice), boldTableFont),
                                                           new iTextSharp.text.Chunk(String.Format("\n{0}\n{1}\n\n{2}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.ToString(), intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune), bodyFont)};
            cellClientePrincipale.AddElement(chCliente);
            dettaglioTestata.AddCell(cellClientePrincipale);

            //GESTISCO IL CONTENT DELLA CELLA  Reference Chiamata
            PdfPCell cellaReferenceChiamata = new PdfPCell() { Colspan = 2, BorderWidthBottom = 0 };
            
            // The reference cell spans the two right columns. It shows the order number, call year
            // and number, registration date, and the name of the current logged-in user as the
            // technician.
            var chReferenceChiamata = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk(" Riferimento Chiamata   -   " + intervento.ChiamataTestata.Commessa.ToString() + "\n", bodyFont),
                                                                      new iTextSharp.text.Chunk(String.Format(" {0} - {1}                    ", intervento.ChiamataTestata.PkChiamata.Anno, intervento.ChiamataTestata.PkChiamata.Numero), boldTableFont),
                                                                      new iTextSharp.text.Chunk(String.Format("del     "), bodyFont),
                                                                      new iTextSharp.text.Chunk(String.Format(intervento.ChiamataTestata.DataRegistrazione.ToShortDateString() + "\n"), boldTableFont),
                                                                      new iTextSharp.text.Chunk(String.Format(" Tecnico Intervento:\n"), bodyFont),
                                                                      new iTextSharp.text.Chunk(String.Format(" " + Ambiente.ambienteCorrente.UtenteCorrente.Descrizione), boldTableFont)};
            cellaReferenceChiamata.AddElement(chReferenceChiamata);
            dettaglioTestata.AddCell(cellaReferenceChiamata);

            //GESTISCO IL CONTENT DELLA CELLA  Macchina 
            var chMacchina = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk(String.Format(" Macchina: "), bodyFont),
                                                           new iTextSharp.text.Chunk(String.Format("{0} - {1}", intervento.ChiamataTestata.MacchinaChiamata.Codice, intervento.ChiamataTestata.MacchinaChiamata.Descrizione), boldTableFont)};
            dettaglioTestata.AddCell(new PdfPCell(chMacchina));

            // This empty cell, with no top or bottom border, fills the two right columns next to
            // the machine row, so that together with the reference cell above it forms one tall
            // box.
            PdfPCell cellVuotaPerMacchina = new PdfPCell(new iTextSharp.text.Phrase()) { Colspan = 2, BorderWidthTop = 0, BorderWidthBottom = 0 };
            dettaglioTestata.AddCell(cellVuotaPerMacchina);

            //GESTISCO IL CONTENT DELLA CELLA  Matricola 
            var chMatricola = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk(String.Format(" Matricola:  "), bodyFont),
                                                            new iTextSharp.text.Chunk(String.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.LottoMacchina.ToString("L")), boldTableFont)};
            dettaglioTestata.AddCell(new PdfPCell(chMatricola));

            // The last filler keeps its bottom border, which closes the box started by the
            // reference cell.
            PdfPCell cellVuotaPerMatricola = new PdfPCell(new iTextSharp.text.Phrase()) { Colspan = 2, BorderWidthTop = 0 };
            dettaglioTestata.AddCell(cellVuotaPerMatricola);

            document.Add(dettaglioTestata);
        }


        public void addDettaglioIntervento(ReportIntervento intervento)
        {
            // Two equal 280-point columns.
            dettaglioIntervento = new PdfPTable(2) { HorizontalAlignment = 2, LockedWidth = true, TotalWidth = 560f };
            dettaglioIntervento.SetWidths(new float[] { 280f, 280f });
            dettaglioIntervento.DefaultCell.Border = 1;

            //GESTISCO IL CONTENT DELLA CELLA  Inizio Chiamata
            iTextSharp.text.Phrase chInizioIntervento = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk("          Inizio Intervento:      ", bodyFont)};
            dettaglioIntervento.AddCell(new PdfPCell(chInizioIntervento));

            //GESTISCO IL CONTENT DELLA CELLA  Fine Chiamata
            iTextSharp.text.Phrase chFineIntervento = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk("            Fine Intervento:        ", bodyFont)};
            dettaglioIntervento.AddCell(new PdfPCell(chFineIntervento));

            //GESTISCO IL CONTENT DELLA CELLA  Lavoro
            
            PdfPCell cellaLavoro = new PdfPCell() { Colspan = 2, FixedHeight = 120 };
            // The spanning cell has a fixed height of 120 points and holds only the two headings.
            var chLavoro = new iTextSharp.text.Phrase() {new iTextSharp.text.Chunk(" Istruzioni intervento:\n\n\n Lavoro:\n\n", boldTableFont)};
            cellaLavoro.AddElement(chLavoro);
            dettaglioIntervento.AddCell(cellaLavoro);

            document.Add(dettaglioIntervento);
        }

        public void addDettaglioOre(ReportIntervento intervento)
        {
            // An outer one-column table wraps a fixed-height cell that holds the hours grid.
            dettaglioOreMain = new PdfPTable(1) { HorizontalAlignment = 2, LockedWidth = true, TotalWidth = 560f };
            dettaglioOreMain.SetWidths(new float[] { 560f });
            dettaglioOreMain.DefaultCell.Border = 1;
            dettaglioIntervento.DefaultCell.FixedHeight = 80;

            
            // The 130-point fixed height does not grow with the number of hour rows.
            PdfPCell cellOreMain = new PdfPCell() { FixedHeight = 130 };
            
            // 556 is the 560-point outer width minus the cell's default 2-point padding on each
            // side.
            PdfPTable dettaglioOre = new PdfPTable(5) { HorizontalAlignment = 2, LockedWidth = true, TotalWidth = 556f };
            // The five equal relative widths share the 556 points at about 111.2 points each.
            dettaglioOre.SetWidths(new float[] { 93f, 93f, 93f, 93f, 93f });
            dettaglioOre.DefaultCell.Border = 1;

            dettaglioOre.AddCell(new iTextSharp.text.Phrase("Dettaglio Ore:", boldTableFont));
            // Cells added from plain strings use the default font, so only the first header cell
            // is bold.
            dettaglioOre.AddCell("Data Inizio");
            dettaglioOre.AddCell("Data Fine");
            dettaglioOre.AddCell("Ore Lavoro");
            dettaglioOre.AddCell("Ore Viaggio");


            // One grid row is written for every cost line of type TIPO_ORE inside every cost
            // element; any other type is skipped.
            foreach (ElementoComplessoCosti ecc in intervento.RigheCosti)
            {
                foreach (RigaCosto rc in ecc.RigheCosti)
                {
                    if (rc.TipoRecord == "TIPO_ORE")
                    {
                        // The first column holds only the header label, so each data row leaves it
                        // empty.
                        dettaglioOre.AddCell(new iTextSharp.text.Phrase(string.Empty, bodyFont));

                        // Start and end both show the date of the cost element, so the two cells
                        // always print the same date.
                        dettaglioOre.AddCell(new iTextSharp.text.Phrase(String.Format("{0}", ecc.Data.ToShortDateString()), bodyFont));
                        dettaglioOre.AddCell(new iTextSharp.text.Phrase(String.Format("{0}", ecc.Data.ToShortDateString()), bodyFont));
                        // Morning and afternoon work spans appear on two lines, and a missing time
                        // is written as an empty string. For example, 08:00–12:00 with a start of
                        // 13:00 and no afternoon end prints "08:00 - 12:00" and then "13:00 - ".
                        dettaglioOre.AddCell(new iTextSharp.text.Phrase(String.Format((rc.OraLavoroMattinaInizio.HasValue ? rc.OraLavoroMattinaInizio.Value.ToShortTimeString() : String.Empty) + " - " + ((rc.OraLavoroMattinaFine.HasValue ? rc.OraLavoroMattinaFine.Value.ToShortTimeString() : String.Empty)) + " \n" + (rc.OraLavoroPomeriggioInizio.HasValue ? rc.OraLavoroPomeriggioInizio.Value.ToShortTimeString() : String.Empty) + " - " +
                                                                            (rc.OraLavoroPomeriggioFine.HasValue ? rc.OraLavoroPomeriggioFine.Value.ToShortTimeString() : String.Empty)), bodyFont));
                        // Outward and return travel times use the same two-line "start - end"
                        // layout.
                        dettaglioOre.AddCell(new iTextSharp.text.Phrase(String.Format((rc.OraViaggioAndataInizio.HasValue ? rc.OraViaggioAndataInizio.Value.ToShortTimeString() : String.Empty) + " - " + ((rc.OraViaggioAndataFine.HasValue ? rc.OraViaggioAndataFine.Value.ToShortTimeString() : String.Empty)) + " \n" + (rc.OraViaggioRitornoInizio.HasValue ? rc.OraViaggioRitornoInizio.Value.ToShortTimeString() : String.Empty) + " - " +
                                                                            (rc.OraViaggioRitornoFine.HasValue ? rc.OraViaggioRitornoFine.Value.ToShortTimeString() : String.Empty)), bodyFont));
                    }
                }

            }

            // The filled grid goes inside the fixed-height cell, which is then added to the outer
            // table.
            cellOreMain.AddElement(dettaglioOre);
            dettaglioOreMain.AddCell(cellOreMain);

            document.Add(dettaglioOreMain);
        }

        public void addNotaLavorazione(ReportIntervento intervento)
        {
            // A one-column, 560-point table with a single 50-point cell for the note.
            notaLavorazione = new PdfPTable(1) { HorizontalAlignment = 2, LockedWidth = true, TotalWidth = 560f };
            notaLavorazione.SetWidths(new float[] { 560f });
            notaLavorazione.DefaultCell.Border = 1;

            PdfPCell cellaLavorazione = new PdfPCell() { FixedHeight = 50 };
            // The processing note is printed in upper case.
            cellaLavorazione.AddElement(new iTextSharp.text.Phrase(intervento.InterventoTestata.NotaXLavorazione.ToUpper(), bodyFont));
            notaLavorazione.AddCell(cellaLavorazione);
            document.Add(notaLavorazione);
        }


        public void addTabellaSpeseEArticoli(ReportIntervento intervento)
        {
            // This one-column table gets its borders and 180-point fixed height from DefaultCell,
            // because the nested table is added with AddCell(PdfPTable), which builds the cell
            // from the default cell.
            tabellaSpeseEArticoli = new PdfPTable(1) { HorizontalAlignment = 2, LockedWidth = true, TotalWidth = 560f };
            tabellaSpeseEArticoli.DefaultCell.BorderWidthBottom = 1;
            tabellaSpeseEArticoli.DefaultCell.BorderWidthRight = 1;
            tabellaSpeseEArticoli.DefaultCell.BorderWidthLeft = 1;
            // The fixed height stays 180 points however many material rows there are.
            tabellaSpeseEArticoli.DefaultCell.FixedHeight = 180;

            //CREO LA SOTTO TABELLA PER GESTIRE GLI SFORAMENTI DELLE SPESE PRELEVATE
            PdfPTable sottoTabellaMateriale = new PdfPTable(5);
            // Relative widths summing to 390, so the description column gets 210/390 ≈ 54% of the
            // width.
            sottoTabellaMateriale.SetWidths(new float[] { 80f, 210f, 40f, 30f, 30f });
            sottoTabellaMateriale.DefaultCell.Border = 0;

            //SOTTOINTESTAZIONE
            sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase("Codice", smallBodyFontBold));
            sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase("Descrizione", smallBodyFontBold));
            sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase("U.M.", smallBodyFontBold));
            sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase("Qty", smallBodyFontBold));
            // The header text is split over two lines to keep the narrow last column short.
            sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase("Reso\nGuasto", smallBodyFontBold));

            // Each material line fills one row of five cells: code, description, unit, and the two
            // report quantities under Qty and Reso/Guasto. An empty list leaves only the header
            // row.
            foreach (RigaMateriale st in intervento.ListaMaterialePrelevato)
            {
                sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase(st.ArtPrelevato.Codice.ToString(), smallBodyFont));
                sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase(st.ArtPrelevato.Descrizione.ToString(), smallBodyFont));
                sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase(st.ArtPrelevato.UM, smallBodyFont));
                sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase(st.Qta1XReport.ToString(), smallBodyFont));
                sottoTabellaMateriale.AddCell(new iTextSharp.text.Phrase(st.Qta2XReport.ToString(), smallBodyFont));
            }

            // Adding the table as a cell wraps it in the bordered, fixed-height default cell set
            // above.
            tabellaSpeseEArticoli.AddCell(sottoTabellaMateriale);
            document.Add(tabellaSpeseEArticoli);
        }
    }
}
