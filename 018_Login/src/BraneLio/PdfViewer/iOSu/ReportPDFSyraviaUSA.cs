/*
 * Builds a service-call report as an A4 PDF with iTextSharp, doing all the work inside the
 * constructor. The constructor picks a label dictionary, replaces any same-named file in the base
 * directory, and opens a writer. It then writes the header, hours table, materials table, note
 * lines, signature and print date, in that order, before closing the document and the stream. The
 * header is redrawn by AddDocHeader after every page break the code forces, and AddDocHeader also
 * records the header height. The three long sections paginate themselves: each fills rows from a
 * start index, stops once its table grows past the space left on the page, adds what fits, opens a
 * new page with a fresh header and calls itself again from the next index. Heights passed through
 * _altezzaRigheCosti and _altezzaRigheArticoli tell each following section how much of the current
 * page is already used.
 */
using System;
using System.IO;
using System.Linq;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Collections.Generic;
using Login.PDFTextViewer.iOS;
using System.Collections;
using Ambiente = Login.BraneLio.Ambiente;

namespace Login.BraneLio.PdfViewer.iOSu
{
 
    /// <summary>
    /// Instances do all their work in the constructor. Once it returns, the PDF has been written
    /// and closed, and nomeFile_ holds its base name without the .pdf extension.
    /// </summary>
    public class ReportPDFSyraviaUSA
    {
        /// <summary>
        /// The shared document every add method writes to. It is opened in the constructor and has
        /// to stay open until the last section is added.
        /// </summary>
        public Document document;
        /// <summary>
        /// File stream in the base directory that the writer targets; it is closed right after the
        /// document.
        /// </summary>
        public Stream output;
        public Font titleFont;
        public Font subTitleFont;
        public Font boldTableFont;
        public Font boldTableFontL;
        public Font boldTableFontRED;
        public Font endingMessageFont;
        public Font bodyFont;
        public Font intestazioneFont;
        public Font smallBodyFont;
        public Font smallBodyFontBold;
        public Font smallBodyFontIntestazione;

        /// <summary>
        /// Section tables are kept in fields so AddDocHeader can read the TotalHeight of the header
        /// tables after they are built. Each add call replaces the previous instance, so after a
        /// page break the fields describe the current page.
        /// </summary>
        public PdfPTable datiAziendali;
        public PdfPTable idIntervento;
        public PdfPTable dettaglioTestata;
        public PdfPTable dettaglioChiamata;
        public PdfPTable dettaglioIntervento;
        public PdfPTable dettaglioOreMain;
        public PdfPTable dettaglioSpeseMain;
        public PdfPTable notaLavorazione;
        public PdfPTable tabellaArticoli;
        public PdfPTable tabellaFirma;
        public PdfPTable tabellaDateCreazioneReport;

        public string titolo_;
        public ReportIntervento intervento_;
        public PdfWriter writer;

        /// <summary>
        /// Note text pre-split into pieces of at most 80 characters. addDettaglioIntervento walks
        /// this list by index, so a page break can resume at the next piece.
        /// </summary>
        private readonly List<string> _notaDettaglioIntervento = new List<string>();
        /// <summary>
        /// Height in points of the three header tables on the current page, recomputed by each
        /// AddDocHeader call.
        /// </summary>
        private float _altezzaHeader;
        /// <summary>
        /// Space used by the header plus the hours table. addTabellaArticoli compares it with 740
        /// to decide on a new page and uses it as the offset for its own overflow test.
        /// </summary>
        private float _altezzaRigheCosti;
        /// <summary>
        /// Space used by the header plus the materials table, read by addDettaglioIntervento in the
        /// same way.
        /// </summary>
        private float _altezzaRigheArticoli;
        /// <summary>
        /// Chosen once in the constructor according to the requested language code.
        /// </summary>
        private readonly IDictionary _labelDictionary;

        public string nomeFile_ { get; set; }

        /// <summary>
        /// titolo becomes the file name (titolo + ".pdf" in the base directory), intervento
        /// supplies every printed value, and codiceLingua selects the labels. The order of the
        /// section calls matters because each paginating method reads the height left by the
        /// previous one.
        /// </summary>
        public ReportPDFSyraviaUSA(
           string titolo,
          ReportIntervento intervento,
            string codiceLingua)
        {
            titolo_ = titolo;
            intervento_ = intervento;
             

           // When the requested language matches the current user's culture, the cached labels are
           // reused; otherwise a dictionary for the other language is loaded.
           if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary=GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }
            

            // A4 page with margins of 20 points left and right and 25 points top and bottom.
            document = new Document(PageSize.A4, 20, 20, 25, 25);
            string pdfFileName = titolo_;
            nomeFile_ = pdfFileName;

            // Any earlier report with the same name is deleted before the new file is created.
            if (File.Exists(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, pdfFileName + ".pdf")))
                System.IO.File.Delete(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, pdfFileName + ".pdf"));
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, pdfFileName + ".pdf"), FileMode.Create);
            // The writer is obtained from the document and stream before document.Open, and the
            // page event helper is attached before any content is added.
            writer = PdfWriter.GetInstance(document, output);


            PageEventHelper pageEventHelper = new PageEventHelper();
            writer.PageEvent = pageEventHelper;

            document.Open();

            // Fonts are created before the first section is written because every add method reads
            // these fields.
            titleFont = FontFactory.GetFont("Arial", 18.0f, Font.BOLD);
            subTitleFont = FontFactory.GetFont("Arial", 14.0f, Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 11.0f, Font.BOLD);
            boldTableFontL = FontFactory.GetFont("Arial", 13.0f, Font.BOLD);
            boldTableFontRED = FontFactory.GetFont("Arial", 10.0f, Font.BOLD, Color.RED);
            endingMessageFont = FontFactory.GetFont("Arial", 10.0f, Font.ITALIC);
            bodyFont = FontFactory.GetFont("Arial", 11.0f, Font.NORMAL);
            intestazioneFont = FontFactory.GetFont("Arial", 9.0f, Font.BOLD, Color.BLUE);
            smallBodyFont = FontFactory.GetFont("Arial", 8.0f, Font.NORMAL);
            smallBodyFontBold = FontFactory.GetFont("Arial", 10.0f, Font.BOLD);
            smallBodyFontIntestazione = FontFactory.GetFont("Arial", 7.0f, Font.NORMAL, Color.BLUE);

            // Each paginating section starts at position 0. It leaves the height it used in a
            // field for the next section to read, so these calls cannot be reordered freely.
            AddDocHeader();
            addDettaglioOre(intervento_, 0);
            addTabellaArticoli(intervento_, 0);

            // Joins the two notes under fixed English headings, uppercases them and splits the
            // result on newlines. The empty lines produced by the "\n\n" separator and the
            // trailing "\n" add nothing, because the inner loop does not run for length 0, so
            // blank lines disappear from the printed notes.
            foreach (string item in (" Work instruction:\n" + intervento_.InterventoTestata.NotaXIntervento.ToUpper() + "\n\n Work performed:\n" + intervento_.InterventoTestata.NotaXLavorazione.ToUpper() + "\n").Split('\n'))
            {
                // Cuts each line into 80-character pieces. Example: a 170-character line gives i =
                // 0, 80, 160 and pieces of 80, 80 and Math.Min(80, 10) = 10 characters.
                for (int i = 0; i < item.Length; i += 80)
                {
                    _notaDettaglioIntervento.Add(item.Substring(i, Math.Min(80, item.Length - i)));
                }
            }

            // The note list must be complete before this call, since addDettaglioIntervento is
            // what reads it.
            addDettaglioIntervento(intervento_, 0);
            addFirma(intervento_);
            addPrintDate(intervento_);
            // Closing the document finishes the last page; the file stream is closed afterwards.
            document.Close();
            output.Close();
        }


        /// <summary>
        /// Places the logo at an absolute position (10, 760) measured from the bottom-left corner,
        /// near the top of the A4 page, scaled to 23% horizontally and 21% vertically. Absolute
        /// placement takes no space in the text flow; the following sections start below the empty
        /// rows added by addDatiAziendali. When no logo file is returned, nothing is drawn.
        /// </summary>
        public void addLogo()
        {
            string logoFile = GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);
            if (!string.IsNullOrEmpty(logoFile))
            {
                Image logo = Image.GetInstance(logoFile);
                logo.SetAbsolutePosition(10, 760);
                logo.ScalePercent(23f, 21f);
                document.Add(logo);
            }
        }

        /// <summary>
        /// Adds a borderless one-column table of 14 empty cells that only takes up vertical space.
        /// Its TotalHeight is counted in _altezzaHeader.
        /// </summary>
        public void addDatiAziendali()
        {
            datiAziendali = new PdfPTable(1);
            datiAziendali.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            datiAziendali.SpacingBefore = 10f;
            datiAziendali.SpacingAfter = 10f;
            datiAziendali.LockedWidth = true;
            datiAziendali.TotalWidth = 480;
            datiAziendali.SetWidths(new float[] { 560f });
            datiAziendali.DefaultCell.Border = 0;


            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);
            datiAziendali.AddCell(string.Empty);

            document.Add(datiAziendali);

        }

        /// <summary>
        /// One bold line with the intervention key and the planned start date. The string passed to
        /// ToString is handed as it stands to that type's own overload.
        /// </summary>
        public void addIdIntervento(ReportIntervento intervento)
        {
            idIntervento = new PdfPTable(1);
            idIntervento.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            idIntervento.SpacingBefore = 5f;
            idIntervento.SpacingAfter = 5f;
            idIntervento.LockedWidth = true;
            idIntervento.TotalWidth = 560;
            idIntervento.DefaultCell.Border = 0;
            idIntervento.SetWidths(new float[] { 230f });

            idIntervento.AddCell(new Phrase(string.Format("Service call number:   {0}   dated   {1}", intervento.InterventoTestata.PKRecord.ToString("ID"), intervento.InterventoTestata.DataInizioPianificazionePrevista.ToShortDateString()), boldTableFont));

            document.Add(idIntervento);

        }

        /// <summary>
        /// Builds a two-column, 560-point grid. Row 1 holds the customer block and the call, work
        /// order and technician block; row 2 holds the machine and a nested three-cell counter
        /// table. Row 3 holds the serial number and an empty cell, and row 4 is one cell spanning
        /// both columns with the planned from/to dates. Borders are zeroed cell by cell so
        /// neighbouring cells read as joined boxes.
        /// </summary>
        public void addDettaglioTestata(ReportIntervento intervento)
        {
            dettaglioTestata = new PdfPTable(2);
            dettaglioTestata.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            dettaglioTestata.LockedWidth = true;
            dettaglioTestata.TotalWidth = 560;
            dettaglioTestata.SetWidths(new float[] { 280f, 280f });


            PdfPCell c1 = new PdfPCell();
            c1.BorderWidthBottom = 0;
            c1.PaddingLeft = 5;

            Phrase phrase = new Phrase();
            phrase.Add(new Chunk(string.Format("Customer:               {0}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.Codice), boldTableFont));
            // The machine address is formatted through its own ToString, and its Comune property
            // is printed on its own line after a blank line.
            phrase.Add(new Chunk(string.Format("\n{0}\n{1}\n\n{2}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune), bodyFont));            
            c1.AddElement(phrase);
            dettaglioTestata.AddCell(c1);

            PdfPCell c2 = new PdfPCell();
            c2.BorderWidthBottom = 0;
            c2.BorderWidthLeft = 0;

            Phrase phraseC2 = new Phrase();

            phraseC2.Add(new Chunk(string.Format(" Service call reference number - {0}  ", intervento.ChiamataTestata.PkChiamata), boldTableFont));
            phraseC2.Add(new Chunk("dated   ", bodyFont));
            phraseC2.Add(new Chunk(intervento.ChiamataTestata.DataRegistrazione.ToShortDateString() + "\n", bodyFont));
            phraseC2.Add(new Chunk(" Work order  -  " + intervento.ChiamataTestata.Commessa.ToString("M") + "\n", boldTableFont));
            phraseC2.Add(new Chunk(" Service technician:\n", bodyFont));
            // The technician shown is the currently logged-in user, not a value taken from the
            // intervention.
            phraseC2.Add(new Chunk(" " + Ambiente.ambienteCorrente.UtenteCorrente.Descrizione, boldTableFont));

            c2.AddElement(phraseC2);
            dettaglioTestata.AddCell(c2);

            Phrase phraseC3 = new Phrase();
            phraseC3.Add(new Chunk(" Machine: ", bodyFont));
            phraseC3.Add(new Chunk(string.Format("{0} - {1}", intervento.ChiamataTestata.MacchinaChiamata.Codice, intervento.ChiamataTestata.MacchinaChiamata.Descrizione), boldTableFont));

            dettaglioTestata.AddCell(new PdfPCell(phraseC3) { BorderWidthBottom = 0 });
            PdfPCell c4 = new PdfPCell();
            // This cell is fixed at 40 points high to hold the nested counter table.
            c4.FixedHeight = 40;
            c4.PaddingTop = 0;
            c4.BorderWidthTop = 0;
            c4.BorderWidthLeft = 0;
            c4.BorderWidthBottom = 0;

            PdfPTable secondaryTable = new PdfPTable(3);
            secondaryTable.HorizontalAlignment = PdfPTable.ALIGN_MIDDLE;
            secondaryTable.LockedWidth = true;
            secondaryTable.TotalWidth = 280;
            secondaryTable.SetWidths(new float[] { 93f, 93f, 93f });
            secondaryTable.DefaultCell.Border = 1;
            secondaryTable.DefaultCell.PaddingLeft = 0;
            secondaryTable.DefaultCell.PaddingRight = 0;
            secondaryTable.AddCell(new Phrase("  HH Machine", smallBodyFont));
            secondaryTable.AddCell(new Phrase("  HH Spindle 1", smallBodyFont));
            secondaryTable.AddCell(new Phrase("  HH Spindle 2", smallBodyFont));
            // ValoreTotale needs at least three entries. Indexes 0, 1 and 2 fill the machine,
            // spindle 1 and spindle 2 columns under the labels above, and the leading spaces act
            // as indentation.
            secondaryTable.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[0], bodyFont));
            secondaryTable.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[1], bodyFont));
            secondaryTable.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[2], bodyFont));

            c4.AddElement(secondaryTable);
            dettaglioTestata.AddCell(c4);

            Phrase phraseC5 = new Phrase();
            phraseC5.Add(new Chunk(" Serial number:  ", bodyFont));
            phraseC5.Add(new Chunk(string.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.LottoMacchina.ToString("L")), boldTableFont));

            dettaglioTestata.AddCell(new PdfPCell(phraseC5) { BorderWidthRight = 0 });

            // This empty cell completes row 3, so the spanning date cell that follows starts a row
            // of its own.
            dettaglioTestata.AddCell(new PdfPCell(new Phrase()) { BorderWidthTop = 0 });

            PdfPCell c7 = new PdfPCell();
            c7.Colspan = 2;
            c7.Padding = 0;
            c7.BorderWidthTop = 0;

            // Nested two-column table inside the spanning cell; the equal relative widths 400:400
            // split it in half.
            PdfPTable timeTable = new PdfPTable(2);
            timeTable.SetWidths(new float[] { 400f, 400f });



            PdfPCell cDataInizio = new PdfPCell();
            Phrase phraseInizio = new Phrase();
            cDataInizio.BorderWidth = 0;
            cDataInizio.PaddingBottom = 5;

            phraseInizio.Add(new Chunk("From:  " + intervento.InterventoTestata.DataInzizioPianificazione.ToShortDateString(), bodyFont));
            cDataInizio.AddElement(phraseInizio);

            timeTable.AddCell(cDataInizio);

            PdfPCell cDataFine = new PdfPCell();
            Phrase phraseFine = new Phrase();
            cDataFine.BorderWidth = 0;
            cDataFine.BorderWidthLeft = 1;
            cDataFine.PaddingBottom = 5;

            phraseFine.Add(new Chunk("     To:  " + intervento.InterventoTestata.DataFinePianificazione.ToShortDateString(), bodyFont));
            cDataFine.AddElement(phraseFine);

            timeTable.AddCell(cDataFine);


            c7.AddElement(timeTable);
            dettaglioTestata.AddCell(c7);

            document.Add(dettaglioTestata);

        }

        /// <summary>
        /// Draws the page header and records its height. Every forced page break in this class
        /// calls it right after NewPage, so each page starts the same way and the pagination
        /// offsets refer to the current page.
        /// </summary>
        public void AddDocHeader()
        {
            addLogo();
            addDatiAziendali();
            addIdIntervento(intervento_);
            addDettaglioTestata(intervento_);
            _altezzaHeader = datiAziendali.TotalHeight + idIntervento.TotalHeight + dettaglioTestata.TotalHeight;
        }

        /// <summary>
        /// Writes the hours table from cost group ultimaPosizione onward, one row per group,
        /// checking the table height after each row. If rows remain after a break, the partial
        /// table is added and a new page with a header is started. The method then calls itself
        /// from the next index. Otherwise the totals row is appended and _altezzaRigheCosti records
        /// header plus table height.
        /// </summary>
        public void addDettaglioOre(ReportIntervento intervento, int ultimaPosizione)
        {
            int contatore = ultimaPosizione;
            bool ricalcolaIntestazione = false;

            dettaglioOreMain = new PdfPTable(1);
            dettaglioOreMain.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            dettaglioOreMain.LockedWidth = true;
            dettaglioOreMain.TotalWidth = 560;
            dettaglioOreMain.SetWidths(new float[] { 560f });
            dettaglioOreMain.DefaultCell.Border = 1;

            PdfPCell c1 = new PdfPCell();
            c1.PaddingTop = 0;
            c1.BorderWidthTop = 0;

            // Six equal columns. The first is left blank on data rows, so the "Time detail:" label
            // appears only in the heading row.
            PdfPTable dettaglioOre = new PdfPTable(6);
            dettaglioOre.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            dettaglioOre.LockedWidth = true;
            dettaglioOre.TotalWidth = 556;
            dettaglioOre.SetWidths(new float[] { 93f, 93f, 93f, 93f, 93f, 93f });
            dettaglioOre.DefaultCell.Border = 1;
            dettaglioOre.DefaultCell.PaddingLeft = 0;
            dettaglioOre.DefaultCell.PaddingRight = 0;
            dettaglioOre.DefaultCell.PaddingBottom = 4;

            dettaglioOre.AddCell(new Phrase("Time detail:", boldTableFont));
            dettaglioOre.AddCell("Start date");
            dettaglioOre.AddCell("End date");
            dettaglioOre.AddCell("Travel time");
            dettaglioOre.AddCell("Work time");
            dettaglioOre.AddCell("Miles");

            // Skip resumes after the groups already printed on earlier pages.
            foreach (var item in intervento.RigheCosti.Skip(ultimaPosizione))
            {
                dettaglioOre.AddCell(string.Empty);
                dettaglioOre.AddCell(new Phrase(item.Data.ToShortDateString() ?? string.Empty, bodyFont));
                dettaglioOre.AddCell(new Phrase(item.Data.ToShortDateString() ?? string.Empty, bodyFont));

                // Only the first TIPO_ORE and the first TIPO_KM record of each group are printed;
                // any further records of the same type are not shown.
                var rigaOre = item.RigheCosti.FirstOrDefault(a => a.TipoRecord == "TIPO_ORE");
                if (rigaOre != null)
                {
                    // The travel cell shows outbound start - end on one line and return start -
                    // end on the next. A missing time leaves its slot empty, so with only the
                    // return times set the first line reads just " - ".
                    dettaglioOre.AddCell(new Phrase(string.Format("{0}" +
                        " - " + "{1}" + " " + "\n" +
                        "{2}" + " - " + "{3}",
                        (rigaOre.OraViaggioAndataInizio is DateTime) ? rigaOre.OraViaggioAndataInizio.Value.ToShortTimeString() : string.Empty,
                        (rigaOre.OraViaggioAndataFine is DateTime) ? rigaOre.OraViaggioAndataFine.Value.ToShortTimeString() : string.Empty,
                        (rigaOre.OraViaggioRitornoInizio is DateTime) ? rigaOre.OraViaggioRitornoInizio.Value.ToShortTimeString() : string.Empty,
                        (rigaOre.OraViaggioRitornoFine is DateTime) ? rigaOre.OraViaggioRitornoFine.Value.ToShortTimeString() : string.Empty), bodyFont));
                    dettaglioOre.AddCell(new Phrase(string.Format("{0}" +
                        " - " + "{1}" + " " + "\n" +
                        "{2}" + " - " + "{3}" ,
                        (rigaOre.OraLavoroMattinaInizio is DateTime) ? rigaOre.OraLavoroMattinaInizio.Value.ToShortTimeString() : string.Empty,
                        (rigaOre.OraLavoroMattinaFine is DateTime) ? rigaOre.OraLavoroMattinaFine.Value.ToShortTimeString() : string.Empty,
                        (rigaOre.OraLavoroPomeriggioInizio is DateTime) ? rigaOre.OraLavoroPomeriggioInizio.Value.ToShortTimeString() : string.Empty,
                        (rigaOre.OraLavoroPomeriggioFine is DateTime) ? rigaOre.OraLavoroPomeriggioFine.Value.ToShortTimeString() : string.Empty), bodyFont));
                }
                else
                {
                    // Without an hours record both time cells are still filled with empty strings.
                    // This keeps six cells per row; otherwise every later cell would shift into
                    // the wrong column.
                    dettaglioOre.AddCell(string.Empty);
                    dettaglioOre.AddCell(string.Empty);
                }

                // A group without a TIPO_KM record gets an empty mileage cell for the same reason.
                var rigaKm = item.RigheCosti.FirstOrDefault(a => a.TipoRecord == "TIPO_KM");
                if (rigaKm != null)
                {
                    dettaglioOre.AddCell(new Phrase(string.Format("      {0}", rigaKm.Qta), bodyFont));
                }
                else
                {
                    dettaglioOre.AddCell(string.Empty);
                }

                // contatore is increased before the height check, so the row that causes the break
                // stays on this page and the recursive call resumes after it.
                contatore++;

                // Example: the A4 height is 842 points; with a 300-point header the table may grow
                // to 842 - 300 - 120 = 422 points.
                if (dettaglioOre.TotalHeight > document.PageSize.Height - _altezzaHeader - 120)
                {
                    ricalcolaIntestazione = true;
                    break;
                }
            }

            // Because of the count check, a break on the very last row counts as finished: the
            // totals row is added on the same page instead of opening a page with nothing left to
            // continue.
            if (ricalcolaIntestazione && contatore != intervento.RigheCosti.Count)
            {
                c1.AddElement(dettaglioOre);
                dettaglioOreMain.AddCell(c1);
                document.Add(dettaglioOreMain);

                document.NewPage();
                AddDocHeader();
                addDettaglioOre(intervento_, contatore);
            }
            else
            {
                // Totals use whole hours from TotalHours, so spans longer than a day keep
                // counting: 26 h 5 min prints as 26:05, with Minutes giving the two-digit
                // remainder.
                dettaglioOre.AddCell(new Phrase("Total:", boldTableFont));
                dettaglioOre.AddCell(string.Empty);
                dettaglioOre.AddCell(string.Empty);
                dettaglioOre.AddCell(new Phrase(string.Format("{0}:{1}", Math.Truncate(intervento.TotaleOreViaggio.TotalHours), intervento.TotaleOreViaggio.Minutes.ToString("00")), boldTableFont));
                dettaglioOre.AddCell(new Phrase(string.Format("{0}:{1}", Math.Truncate(intervento.TotaleOreLavoro.TotalHours), intervento.TotaleOreLavoro.Minutes.ToString("00")), boldTableFont));
                dettaglioOre.AddCell(new Phrase("      " + intervento.TotaleKm.ToString(), bodyFont));
                c1.AddElement(dettaglioOre);
                dettaglioOreMain.AddCell(c1);
                document.Add(dettaglioOreMain);
                // Set only on the last page of this table, where _altezzaHeader belongs to that
                // same page. addTabellaArticoli reads it next.
                _altezzaRigheCosti = dettaglioOreMain.TotalHeight + _altezzaHeader;
            }
        }

        /// <summary>
        /// Adds a 70-point fixed-height box whose inner five-column table holds the counter labels
        /// and the three ValoreTotale values. Like the header grid, it reads indexes 0 to 2.
        /// </summary>
        private void addDettaglioSpese(ReportIntervento intervento)
        {
            dettaglioSpeseMain = new PdfPTable(1);
            dettaglioSpeseMain.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            dettaglioSpeseMain.LockedWidth = true;
            dettaglioSpeseMain.TotalWidth = 560;
            dettaglioSpeseMain.SetWidths(new float[] { 560f });
            dettaglioSpeseMain.DefaultCell.Border = 1;
            dettaglioSpeseMain.DefaultCell.FixedHeight = 70;

            PdfPCell c1 = new PdfPCell();
            c1.FixedHeight = 70;

            PdfPTable dettaglioSpese = new PdfPTable(5);
            dettaglioSpese.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            dettaglioSpese.LockedWidth = true;
            dettaglioSpese.TotalWidth = 556;
            dettaglioSpese.SetWidths(new float[] { 93f, 93f, 93f, 93f, 93f });
            dettaglioSpese.DefaultCell.Border = 1;

            dettaglioSpese.AddCell(new Phrase("Spese sostenute:", boldTableFont));
            dettaglioSpese.AddCell("HH Macchina");
            dettaglioSpese.AddCell("HH Mandrino 1");
            dettaglioSpese.AddCell("HH Mandrino 2");
            dettaglioSpese.AddCell(new Phrase(string.Empty, bodyFont));
            dettaglioSpese.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[0].ToString(), bodyFont));
            dettaglioSpese.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[1].ToString(), bodyFont));
            dettaglioSpese.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[2].ToString(), bodyFont));

            c1.AddElement(dettaglioSpese);
            dettaglioSpeseMain.AddCell(c1);
            document.Add(dettaglioSpeseMain);
        }

        /// <summary>
        /// Prints the work-performed note, uppercased, in a single cell fixed at 50 points high.
        /// Unlike addDettaglioIntervento, it neither splits nor paginates the text.
        /// </summary>
        public void addNotaLavorazione(ReportIntervento intervento)
        {
            notaLavorazione = new PdfPTable(1);
            notaLavorazione.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            notaLavorazione.LockedWidth = true;
            notaLavorazione.TotalWidth = 560;
            notaLavorazione.SetWidths(new float[] { 560f });
            notaLavorazione.DefaultCell.Border = 1;

            PdfPCell c1 = new PdfPCell();
            c1.FixedHeight = 50;

            Phrase phraseTitN = new Phrase(intervento.InterventoTestata.NotaXLavorazione.ToUpper(), bodyFont);
            c1.AddElement(phraseTitN);

            notaLavorazione.AddCell(c1);

            document.Add(notaLavorazione);
        }

        /// <summary>
        /// Uses the same pagination scheme as addDettaglioOre for the materials list, but its
        /// offset is _altezzaRigheCosti and its margin is 100 points. No totals row is added at the
        /// end.
        /// </summary>
        public void addTabellaArticoli(ReportIntervento intervento, int ultimaPosizione)
        {
            // On the first call, if header plus hours table already exceed 740 points, the list
            // starts on a new page. Example: 300 + 460 = 760 > 740, so a new page is opened and
            // the offset becomes just the new header height.
            if (ultimaPosizione == 0 && _altezzaRigheCosti > 740f)
            {
                document.NewPage();
                AddDocHeader();
                _altezzaRigheCosti = _altezzaHeader;
            }

            // Continuation calls always follow NewPage and AddDocHeader, so only the header
            // occupies the page and the offset is reset to it.
            if (ultimaPosizione != 0)
            {
                _altezzaRigheCosti = _altezzaHeader;
            }

            int contatore = ultimaPosizione;
            bool ricalcolaIntestazione = false;

            tabellaArticoli = new PdfPTable(1);
            tabellaArticoli.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            tabellaArticoli.LockedWidth = true;
            tabellaArticoli.TotalWidth = 560;

            PdfPTable righeArticoli = new PdfPTable(5) { HorizontalAlignment = PdfPTable.ALIGN_RIGHT, LockedWidth = true, TotalWidth= 556, DefaultCell = { BorderWidthTop=0}  };            
            // The relative widths 80:200:40:30:40 are scaled to 556 points. The description column
            // gets 200/390 of the width, about 285 points.
            righeArticoli.SetWidths(new float[] { 80f, 200f, 40f, 30f, 40f });
            righeArticoli.DefaultCell.Border = 0;


            righeArticoli.AddCell(new Phrase("Part number", smallBodyFontBold));
            righeArticoli.AddCell(new Phrase("Description", smallBodyFontBold));
            righeArticoli.AddCell(new Phrase("U.M.", smallBodyFontBold));
            righeArticoli.AddCell(new Phrase("Qty", smallBodyFontBold));
            righeArticoli.AddCell(new Phrase("Faulty materials returned", smallBodyFontBold));


            // Skip resumes after the articles already printed on earlier pages.
            foreach (var item in intervento.ListaMaterialePrelevato.Skip(ultimaPosizione))
            {
                righeArticoli.AddCell(new Phrase(item.ArtPrelevato.Codice, smallBodyFont));
                righeArticoli.AddCell(new Phrase(item.ArtPrelevato.Descrizione, smallBodyFont));
                righeArticoli.AddCell(new Phrase(item.ArtPrelevato.UM, smallBodyFont));
                righeArticoli.AddCell(new Phrase(item.Qta1XReport.ToString(), smallBodyFont));
                // Qta1XReport fills the Qty column and Qta2XReport the faulty-materials-returned
                // column.
                righeArticoli.AddCell(new Phrase(item.Qta2XReport.ToString(), smallBodyFont));

                contatore++;

                // Example: 842 - 420 (header plus hours table) - 100 = 322 points are available
                // for these rows.
                if (righeArticoli.TotalHeight > document.PageSize.Height - _altezzaRigheCosti - 100)
                {
                    ricalcolaIntestazione = true;
                    break;
                }
            }

            // As in addDettaglioOre, a break on the last article counts as finished, so no empty
            // continuation page is opened.
            if (ricalcolaIntestazione && contatore != intervento.ListaMaterialePrelevato.Count)
            {
                // tabellaArticoli is a one-column wrapper, and the whole row table goes into its
                // single cell.
                tabellaArticoli.AddCell(righeArticoli);
                document.Add(tabellaArticoli);

                document.NewPage();
                AddDocHeader();
                addTabellaArticoli(intervento_, contatore);
            }
            else
            {
                tabellaArticoli.AddCell(righeArticoli);
                document.Add(tabellaArticoli);
                // Read by addDettaglioIntervento, which applies the same 740-point test.
                _altezzaRigheArticoli = tabellaArticoli.TotalHeight + _altezzaRigheCosti;
            }
        }

        /// <summary>
        /// Paginates the pre-split note pieces the same way, one bold piece per row, using
        /// _altezzaRigheArticoli as the offset and a 100-point margin. With no totals row, both
        /// branches add the same content and differ only in whether a new page and a recursive call
        /// follow.
        /// </summary>
        public void addDettaglioIntervento(ReportIntervento intervento, int ultimaPosizione)
        {
            // Same 740-point test as in addTabellaArticoli: if the page is already that full, the
            // notes start on a new page below a fresh header.
            if (ultimaPosizione == 0 && _altezzaRigheArticoli > 740f)
            {
                document.NewPage();
                AddDocHeader();
                _altezzaRigheArticoli = _altezzaHeader;
            }

            if (ultimaPosizione != 0)
            {
                _altezzaRigheArticoli = _altezzaHeader;
            }

            int contatore = ultimaPosizione;
            bool ricalcolaIntestazione = false;

            dettaglioIntervento = new PdfPTable(1);
            dettaglioIntervento.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            dettaglioIntervento.LockedWidth = true;
            dettaglioIntervento.TotalWidth = 560;
            dettaglioIntervento.SetWidths(new float[] { 560f });
            dettaglioIntervento.DefaultCell.Border = 1;

            PdfPCell c1 = new PdfPCell();

            // One-column borderless table holding the note pieces; it sits inside cell c1 so the
            // outer table draws the frame.
            PdfPTable Titnota = new PdfPTable(1);
            Titnota.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
            Titnota.LockedWidth = true;
            Titnota.TotalWidth = 556;
            Titnota.DefaultCell.Border = 0;
            #region Nota Intervento e Nota Lavorazione


            foreach (var item in _notaDettaglioIntervento.Skip(ultimaPosizione))
            {
                Titnota.AddCell(new Phrase(item, boldTableFont));
                contatore++;

                // Example: 842 - 500 (header plus materials) - 100 = 242 points are available for
                // the note rows.
                if (Titnota.TotalHeight > document.PageSize.Height - _altezzaRigheArticoli - 100)
                {
                    ricalcolaIntestazione = true;
                    break;
                }
            }


            #endregion

            // A break on the final piece counts as finished, so the notes end on this page.
            if (ricalcolaIntestazione && contatore != _notaDettaglioIntervento.Count)
            {
                c1.AddElement(Titnota);
                dettaglioIntervento.AddCell(c1);
                document.Add(dettaglioIntervento);

                document.NewPage();
                AddDocHeader();
                addDettaglioIntervento(intervento_, contatore);
            }
            else
            {
                c1.AddElement(Titnota);
                dettaglioIntervento.AddCell(c1);
                document.Add(dettaglioIntervento);
            }
        }

        /// <summary>
        /// Loads the signature image by elaboration id and progressive number; when no bytes come
        /// back, the signature section is left out entirely.
        /// </summary>
        private void addFirma(ReportIntervento intervento)
        {
            byte[] img = Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetFirmaIntervento(intervento.InterventoTestata.IdElaborazione, intervento.InterventoTestata.ProgressivoElaborazione);

            if (img != null)
            {
                tabellaFirma = new PdfPTable(2);
                tabellaFirma.HorizontalAlignment = PdfPTable.ALIGN_RIGHT;
                tabellaFirma.LockedWidth = true;
                tabellaFirma.TotalWidth = 560;
                // The label takes 450 points and the image column 110, leaving room for the
                // 100-point-wide picture plus the cell padding.
                tabellaFirma.SetWidths(new float[] { 450f, 110f });
                tabellaFirma.DefaultCell.Border = 1;

                PdfPCell c1 = new PdfPCell();
                c1.BorderWidthRight = 0;
                c1.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                Phrase phraseFirma = new Phrase();
                phraseFirma.Add(new Chunk(" Customer signature:", boldTableFont));

                c1.AddElement(new Phrase(phraseFirma));
                tabellaFirma.AddCell(c1);

                PdfPCell cFirma = new PdfPCell();
                cFirma.BorderWidthLeft = 0;
                cFirma.HorizontalAlignment = PdfPCell.ALIGN_LEFT;

                Image pic = Image.GetInstance(img);
                // ScaleAbsolute stretches the image to exactly 100 x 60 points whatever its
                // original proportions.
                pic.ScaleAbsolute(100, 60);
                cFirma.AddElement(pic);

                tabellaFirma.AddCell(cFirma);

                document.Add(tabellaFirma);
            }
        }

        /// <summary>
        /// Adds the last-update timestamp only when it holds a real value; DateTime.MinValue is
        /// treated as not set.
        /// </summary>
        private void addPrintDate(ReportIntervento intervento)
        {
            if (intervento.InterventoTestata.DataUltimoAggiornamento != DateTime.MinValue)
            {
                tabellaDateCreazioneReport = new PdfPTable(1);
                tabellaDateCreazioneReport.HorizontalAlignment = PdfPTable.ALIGN_CENTER;
                tabellaDateCreazioneReport.SpacingBefore = 10f;
                tabellaDateCreazioneReport.SpacingAfter = 10f;
                tabellaDateCreazioneReport.LockedWidth = true;
                tabellaDateCreazioneReport.TotalWidth = 480;
                tabellaDateCreazioneReport.SetWidths(new float[] { 480f });
                tabellaDateCreazioneReport.DefaultCell.Border = 0;

                // The date is formatted with the default DateTime string of the current culture,
                // so the time of day is printed as well.
                PdfPCell cDateStampa = new PdfPCell(new Phrase(string.Format("Data creazione report: {0}", intervento.InterventoTestata.DataUltimoAggiornamento), boldTableFont));
                cDateStampa.Border = 0;
                cDateStampa.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
                cDateStampa.VerticalAlignment = PdfPCell.ALIGN_BOTTOM;
                tabellaDateCreazioneReport.AddCell(cDateStampa);

                document.Add(tabellaDateCreazioneReport);
            }
        }
    }
}
