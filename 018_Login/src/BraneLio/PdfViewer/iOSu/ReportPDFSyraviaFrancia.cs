/*
 * Builds a French-language A4 intervention report as a PDF with iTextSharp and writes it to a file
 * under the environment's base directory, all within the constructor. The constructor opens the
 * document and then adds, in this order, a header, the hours table, the materials table, the
 * wrapped note lines, the signature and the print date. The header is a logo, a spacer, the
 * intervention id and the customer and machine block. Three height fields carry the vertical space
 * used so far from one section to the next. Each paginating section, on overflow, starts a new
 * page, redraws the header and calls itself with the index of the next row to print.
 */
using System;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.Text;
using Android.Text.Format;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Java.Util;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.PDFTextViewer.iOS;
using Document = iTextSharp.text.Document;
using iTextSharp.text.pdf.draw;
using System.Collections.Generic;
using System.Linq;
using Color = iTextSharp.text.Color;
using Console = System.Console;
using FileMode = System.IO.FileMode;
using System.IO;
using Stream = System.IO.Stream;
using Path = System.IO.Path;
using System.Collections;

namespace Login.BraneLio.PdfViewer.iOSu
{
    public class ReportPDFSyraviaFrancia
    {
        /// <summary>
        /// The iTextSharp document that every add method writes into. The constructor opens and
        /// closes it, so the add methods work only between those two calls.
        /// </summary>
        public Document document;
        /// <summary>
        /// File stream the writer targets. It stays open until the end of the constructor, where it
        /// is closed right after the document.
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
         /// <summary>
         /// Note text cut by the constructor into pieces of at most 80 characters.
         /// addDettaglioIntervento prints one piece per row and pages through the list by index.
         /// </summary>
         private readonly List<string> _notaDettaglioIntervento = new List<string>();
         public string nomeFile_ { get; set; } 
         public string titolo_;
         public ReportIntervento intervento_;
         public PdfWriter writer;
         /// <summary>
         /// Summed height of the spacer, id and detail tables. AddDocHeader recomputes it each time
         /// the header is drawn, and the logo is not counted.
         /// </summary>
         float _altezzaHeader;
         /// <summary>
         /// Height used by the header plus the hours table. It is set at the end of addDettaglioOre
         /// and read by addTabellaArticoli to know how much page is left.
         /// </summary>
         float _altezzaRigheCosti;
         /// <summary>
         /// Height used up to the end of the materials table. It is set by addTabellaArticoli and
         /// read by addDettaglioIntervento in the same way.
         /// </summary>
         float _altezzaRigheArticoli;
         readonly IDictionary _labelDictionary;

        public ReportPDFSyraviaFrancia(string titolo, ReportIntervento intervento, string codiceLingua)
        { 
            titolo_ = titolo;
            intervento_ = intervento;

            // A language code that differs from the current user's culture loads a fresh label set
            // for that code; otherwise the cached label dictionary is reused.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
                this._labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            else
                this._labelDictionary = CacheUtility.LabelDictionary;
    

            // PageSize.A4 is 595 by 842 points. Its 842 height is the document.PageSize.Height
            // that every pagination check subtracts from.
            document = new Document(PageSize.A4, 20, 20, 25, 25);

            String line = titolo_;

            nomeFile_ = line;

            // The file is the title plus .pdf in the base directory, so a title of R42 gives
            // baseDirectory/R42.pdf. Any existing file of that name is deleted first.
            if (File.Exists(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, line + ".pdf")))
            {
                File.Delete(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, line + ".pdf"));

            }

            // FileMode.Create creates the file, or truncates it if it exists.
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, line + ".pdf"), FileMode.Create);

            // The writer must be bound to the document, and the page-event helper attached, before
            // Open, so the helper is in place before the first page starts.
            writer = PdfWriter.GetInstance(document, output);

            var hf = new PageEventHelper();

            writer.PageEvent = hf;

            // Content can be added only after Open. The fonts below are created before any section
            // that uses them runs.
            document.Open();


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

            // Section order matters here. addDettaglioOre sets _altezzaRigheCosti for
            // addTabellaArticoli, which in turn sets _altezzaRigheArticoli for
            // addDettaglioIntervento.
            AddDocHeader();

            addDettaglioOre(intervento_, 0);
            addTabellaArticoli(intervento_, 0);

            // Both note fields are upper-cased, so neither may be null. The result joins the two
            // labels and the two notes with newlines.
            var nota = " Instruction d'intervention:" + "\n" + intervento_.InterventoTestata.NotaXIntervento.ToUpper() + "\n\n Travail:" + "\n" + intervento_.InterventoTestata.NotaXLavorazione.ToUpper() + "\n";

            // Each line is cut into 80-character pieces, so a 170-character line gives pieces of
            // 80, 80 and 10. An empty line adds no piece because the inner loop never runs; this
            // covers the blank line between the two sections and the one after the final newline.
            var righeNota = nota.Split('\n').ToList();

            foreach (var riga in righeNota)
            {
                for (var i = 0; i < riga.Length; i += 80)
                {
                    _notaDettaglioIntervento.Add(riga.Substring(i, Math.Min(80, riga.Length - i)));
                }
            }


            // _notaDettaglioIntervento must already be filled here, since this call prints only
            // from that list.
            addDettaglioIntervento(intervento_, 0);

            // Signature and print date are appended after the last note rows without any height
            // check.
            addFirma(intervento_);
            addPrintDate(intervento_);
            
            // Close writes out the PDF, then output is closed. The whole report is produced inside
            // the constructor, so the instance is finished once it returns.
            document.Close();
            output.Close();
 
        }

        public void addLogo()
        {
            // Nothing is drawn when the returned logo string is null or empty.
            var logo = GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);

            if (!string.IsNullOrEmpty(logo))
            {
                // Placed at absolute coordinates, 10 points from the left and 760 from the bottom,
                // and scaled to 23% of its width and 21% of its height. Each call to AddDocHeader
                // draws it again, once per page that gets a header.
                Image png = Image.GetInstance(logo);
                png.SetAbsolutePosition(10, 760);
                png.ScalePercent(23f, 21f);
                document.Add(png);
            }
        }

        public void addDatiAziendali()
        {
            // A borderless single column of fourteen empty rows. It shows no text but takes
            // vertical space at the top, and its height is counted in _altezzaHeader.
            datiAziendali = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                SpacingBefore = 10f,
                SpacingAfter = 10f,
                LockedWidth = true,
                TotalWidth = 480f
            };

            // The single relative width is stretched to the locked 480-point total, so the value
            // 560 has no effect on its own.
            datiAziendali.SetWidths(new float[] { 560f });
            datiAziendali.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;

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

        public void addIdIntervento(ReportIntervento intervento)
        {
            // One borderless row, right-aligned across the full 560-point width, with 5 points of
            // spacing above and below.
            idIntervento = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                SpacingBefore = 5f,
                SpacingAfter = 5f,
                LockedWidth = true,
                TotalWidth = 560f
            };

            idIntervento.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;
            idIntervento.SetWidths(new float[] { 230f });
            // Prints the intervention key formatted with "ID" and the planned start date in the
            // current culture's short date format.
            idIntervento.AddCell(new Phrase(string.Format("Intervention:      {0}     du     {1}", intervento.InterventoTestata.PKRecord.ToString("ID"), intervento.InterventoTestata.DataInizioPianificazionePrevista.ToShortDateString()), boldTableFont));

            document.Add(idIntervento);
        }

        public void addDettaglioTestata(ReportIntervento intervento)
        {
            // Two 280-point columns filled left to right. The rows are client and call reference,
            // then machine and hours grid, then serial number and an empty cell, then one row
            // spanning both columns with the start and end dates.
            dettaglioTestata = new PdfPTable(2)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 560f
            };

            dettaglioTestata.SetWidths(new float[] { 280, 280 });

            // Zero bottom borders on the upper cells, and zero left or top borders on their
            // neighbours, merge the cells into larger framed boxes.
            var unoDestraTopBorderZero = new PdfPCell
            {
                BorderWidthBottom = 0,
                PaddingLeft = 5
            };

            // Chunks in one Phrase let the client code appear in bold while the name, address and
            // town below it use the body font.
            var phraseApp = new Phrase
            {
                new Chunk(string.Format("Client:               {0}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.Codice), boldTableFont),
                new Chunk(string.Format("\n{0}\n{1}\n\n{2}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune), bodyFont)
            };

            unoDestraTopBorderZero.AddElement(phraseApp);

            dettaglioTestata.AddCell(unoDestraTopBorderZero);

            var unoSinistraTopBorderZero = new PdfPCell
            {
                BorderWidthBottom = 0,
                BorderWidthLeft = 0
            };

            // Call number and registration date, the order formatted with "M", then the current
            // user's description as the technician.
            var phraseRif = new Phrase()
            {
                new Chunk(string.Format(" Référence de l'appel  -  {0}  ", intervento.ChiamataTestata.PkChiamata), boldTableFont),
                new Chunk("du     ", bodyFont),
                new Chunk(intervento.ChiamataTestata.DataRegistrazione.ToShortDateString() + "\n", bodyFont),
                new Chunk(" Comm.  -  " + intervento.ChiamataTestata.Commessa.ToString("M") + "\n", boldTableFont),
                new Chunk(" Technicien intervenant:\n", bodyFont),
                new Chunk(" " + Ambiente.ambienteCorrente.UtenteCorrente.Descrizione, boldTableFont)
            };

            unoSinistraTopBorderZero.AddElement(phraseRif);

            dettaglioTestata.AddCell(unoSinistraTopBorderZero);

            var phraseMachine = new Phrase()
            {
                new Chunk(" Machine: ", bodyFont),
                new Chunk(string.Format("{0} - {1}", intervento.ChiamataTestata.MacchinaChiamata.Codice, intervento.ChiamataTestata.MacchinaChiamata.Descrizione), boldTableFont)
            };

            dettaglioTestata.AddCell(new PdfPCell(phraseMachine)
            {
                BorderWidthBottom = 0
            });

            // Fixed 40-point height keeps the cell holding the nested grid the same size whatever
            // its content.
            var datiCentriLavoro = new PdfPCell
            {
                FixedHeight = 40,
                PaddingTop = 0,
                BorderWidthTop = 0,
                BorderWidthLeft = 0,
                BorderWidthBottom = 0
            };

            // Nested three-column grid of labels over totals. ValoreTotale must hold at least
            // three values, indices 0 to 2, or the lookups throw.
            var datiCentriLavoroTabella = new PdfPTable(3)
            {
                HorizontalAlignment = PdfPTable.ALIGN_MIDDLE,
                LockedWidth = true,
                TotalWidth = 280
            };

            datiCentriLavoroTabella.SetWidths(new float[] { 93, 93, 93 });
            datiCentriLavoroTabella.DefaultCell.Border = 1;
            datiCentriLavoroTabella.DefaultCell.PaddingLeft = 0;
            datiCentriLavoroTabella.DefaultCell.PaddingRight = 0;

            datiCentriLavoroTabella.AddCell(new Phrase("  HH Machine", smallBodyFont));
            datiCentriLavoroTabella.AddCell(new Phrase("  HH Broche de Fraisage", smallBodyFont));
            datiCentriLavoroTabella.AddCell(new Phrase("  HH Broche de Tournage", smallBodyFont));

            datiCentriLavoroTabella.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[0], bodyFont));
            datiCentriLavoroTabella.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[1], bodyFont));
            datiCentriLavoroTabella.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[2], bodyFont));

            datiCentriLavoro.AddElement(datiCentriLavoroTabella);

            dettaglioTestata.AddCell(datiCentriLavoro);

            var siglaLottoMacchina = new Phrase
            {
                new Chunk(" Matricule:  ", bodyFont),
                new Chunk(string.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.LottoMacchina.ToString("L")), boldTableFont),
            };

            dettaglioTestata.AddCell(new PdfPCell(siglaLottoMacchina) { BorderWidthRight = 0 });

            // Empty cell fills the second column of the serial-number row, so the next cell starts
            // a new row.
            dettaglioTestata.AddCell(new PdfPCell(new Phrase()) { BorderWidthTop = 0 });

            // Colspan 2 gives the dates row the full width. Its inner table splits it evenly,
            // since 400 and 400 are relative widths.
            var datPiaVE = new PdfPCell
            {
                Colspan = 2,
                Padding = 0,
                BorderWidthTop = 0
            };

            var datPiaVeTabella = new PdfPTable(2);

            datPiaVeTabella.SetWidths(new float[] { 400f, 400f });

            var dataInizio = new PdfPCell();
            var phraseInizio = new Phrase();
            dataInizio.BorderWidth = 0;
            dataInizio.PaddingBottom = 5;
            phraseInizio.Add(new Chunk("Début d'intervention:   " + intervento.InterventoTestata.DataInzizioPianificazione.ToShortDateString(), bodyFont));
            dataInizio.AddElement(phraseInizio);
            datPiaVeTabella.AddCell(dataInizio);

            var dataFine = new PdfPCell();
            var phraseFine = new Phrase();
            dataFine.BorderWidth = 0;
            dataFine.BorderWidthLeft = 1;
            dataFine.PaddingBottom = 5;
            phraseFine.Add(new Chunk("         Fin d'intervention:   " + intervento.InterventoTestata.DataFinePianificazione.ToShortDateString(), bodyFont));
            dataFine.AddElement(phraseFine);
            datPiaVeTabella.AddCell(dataFine);

            datPiaVE.AddElement(datPiaVeTabella);

            dettaglioTestata.AddCell(datPiaVE);


            document.Add(dettaglioTestata);
        }

        public void AddDocHeader()
        {
            addLogo();
            addDatiAziendali();
            addIdIntervento(intervento_);
            addDettaglioTestata(intervento_);
            // Only these three tables are measured; each has a locked width, so its TotalHeight is
            // known before layout. The pagination checks subtract this sum from the page height.
            _altezzaHeader = datiAziendali.TotalHeight + idIntervento.TotalHeight + dettaglioTestata.TotalHeight;
        }

        public void addDettaglioOre(ReportIntervento intervento, int ultimaPosizione)
        {
            // ultimaPosizione is the index of the first cost row to print. It is 0 on the first
            // call and the count already printed on later calls.
            var lastPosition = ultimaPosizione;
            var changePage = false;

            dettaglioOreMain = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 560f
            };
            dettaglioOreMain.SetWidths(new float[] { 560 });
            dettaglioOreMain.DefaultCell.Border = 1;

            // Wrapper cell with no top border or padding, so the inner table sits flush at the top
            // of the one-column frame.
            var tempTable = new PdfPCell
            {
                PaddingTop = 0f,
                BorderWidthTop = 0f
            };

            // Six equal columns. Each cost row fills them with an empty cell under the section
            // label, the date twice, the travel times, the work times and the kilometres.
            var dettaglioOreTable = new PdfPTable(6)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 556f
            };
            dettaglioOreTable.SetWidths(new float[] { 93, 93, 93, 93, 93, 93 });
            dettaglioOreTable.DefaultCell.Border = 1;
            dettaglioOreTable.DefaultCell.PaddingLeft = 0;
            dettaglioOreTable.DefaultCell.PaddingRight = 0;
            dettaglioOreTable.DefaultCell.PaddingBottom = 4;


            // The label and five column titles form the first row. A recursive call rebuilds the
            // table, so they repeat on each continuation page.
            dettaglioOreTable.AddCell(new Phrase("Détail des heures:", boldTableFont));

            dettaglioOreTable.AddCell("Date de début");
            dettaglioOreTable.AddCell("Date de fin");
            dettaglioOreTable.AddCell("Heures de voyage");
            dettaglioOreTable.AddCell("Heures de travail");
            dettaglioOreTable.AddCell("Kilomètres");


            foreach (var riga in intervento.RigheCosti.Skip(ultimaPosizione))
            {
                dettaglioOreTable.AddCell(string.Empty);

                dettaglioOreTable.AddCell(new Phrase(riga.Data.ToShortDateString(), bodyFont));

                dettaglioOreTable.AddCell(new Phrase(riga.Data.ToShortDateString(), bodyFont));

                // Only the first TIPO_ORE entry is used. Without one, the travel and work cells
                // are left empty so the row still has six cells.
                var oreRiga = riga.RigheCosti.FirstOrDefault(y => y.TipoRecord == "TIPO_ORE");

                if (oreRiga != null)
                {
                    // Each range prints as start - end, outbound on the first line and return on
                    // the second, as in 08:00 - 09:30 over 17:00 - 18:30. A missing value prints
                    // as empty, so a range with both ends missing shows just " - ".
                    dettaglioOreTable.AddCell(new Phrase(string.Format("{0} - {1} " + "\n" + "{2} - {3}",
                        oreRiga.OraViaggioAndataInizio.HasValue
                            ? oreRiga.OraViaggioAndataInizio.Value.ToShortTimeString()
                            : string.Empty,
                        oreRiga.OraViaggioAndataFine.HasValue
                            ? oreRiga.OraViaggioAndataFine.Value.ToShortTimeString()
                            : string.Empty,
                        oreRiga.OraViaggioRitornoInizio.HasValue
                            ? oreRiga.OraViaggioRitornoInizio.Value.ToShortTimeString()
                            : string.Empty,
                        oreRiga.OraViaggioRitornoFine.HasValue
                            ? oreRiga.OraViaggioRitornoFine.Value.ToShortTimeString()
                            : string.Empty), bodyFont));

                    dettaglioOreTable.AddCell(new Phrase(string.Format("{0} - {1} " + "\n" + "{2} - {3}",
                        oreRiga.OraLavoroMattinaInizio.HasValue
                            ? oreRiga.OraLavoroMattinaInizio.Value.ToShortTimeString()
                            : string.Empty,
                        oreRiga.OraLavoroMattinaFine.HasValue
                            ? oreRiga.OraLavoroMattinaFine.Value.ToShortTimeString()
                            : string.Empty,
                        oreRiga.OraLavoroPomeriggioInizio.HasValue
                            ? oreRiga.OraLavoroPomeriggioInizio.Value.ToShortTimeString()
                            : string.Empty,
                        oreRiga.OraLavoroPomeriggioFine.HasValue
                            ? oreRiga.OraLavoroPomeriggioFine.Value.ToShortTimeString()
                            : string.Empty), bodyFont));
                }
                else
                {
                    dettaglioOreTable.AddCell(string.Empty);
                    dettaglioOreTable.AddCell(string.Empty);
                }

                // Kilometres come from the Qta of the first TIPO_KM entry, indented with spaces.
                var kmRiga = riga.RigheCosti.FirstOrDefault(y => y.TipoRecord == "TIPO_KM");

                if (kmRiga != null)
                {
                    dettaglioOreTable.AddCell(new Phrase(string.Format("      {0}", kmRiga.Qta), bodyFont));
                }
                else
                {
                    dettaglioOreTable.AddCell(string.Empty);
                }

                lastPosition++;

                // Height is checked after each row. On A4, with a 300-point header, the limit is
                // 842 - 300 - 120 = 422 points. The row that crosses the limit stays on this page.
                if (dettaglioOreTable.TotalHeight > document.PageSize.Height - _altezzaHeader - 120f)
                {
                    changePage = true;
                    break;
                }

            }

            // A break on the very last row leaves lastPosition equal to the count, so it counts as
            // no page change and the totals go on the same page. Otherwise the partial table is
            // written, a new page and header start, and the recursion continues from lastPosition;
            // this call returns without totals.
            if (changePage && lastPosition != intervento.RigheCosti.Count)
            {
                tempTable.AddElement(dettaglioOreTable);
                dettaglioOreMain.AddCell(tempTable);

                document.Add(dettaglioOreMain);

                document.NewPage();

                AddDocHeader();
                addDettaglioOre(intervento_, lastPosition);
                return;
            }

            dettaglioOreTable.AddCell(new Phrase("Totaux:", boldTableFont));
            dettaglioOreTable.AddCell(string.Empty);
            dettaglioOreTable.AddCell(string.Empty);

            // Totals use whole hours plus two-digit minutes, so totals over 24 hours are not
            // folded into days. For example, 26 hours 5 minutes (TotalHours 26.083) prints 26:05.
            dettaglioOreTable.AddCell(new Phrase(string.Format("{0}:{1}",
                Math.Truncate(intervento.TotaleOreViaggio.TotalHours),
                intervento.TotaleOreViaggio.Minutes.ToString("00")), boldTableFont));

            dettaglioOreTable.AddCell(new Phrase(string.Format("{0}:{1}",
                Math.Truncate(intervento.TotaleOreLavoro.TotalHours),
                intervento.TotaleOreLavoro.Minutes.ToString("00")), boldTableFont));

            dettaglioOreTable.AddCell(new Phrase("      " + intervento.TotaleKm, bodyFont));

            tempTable.AddElement(dettaglioOreTable);
            dettaglioOreMain.AddCell(tempTable);

            document.Add(dettaglioOreMain);

            // Records the height used on the page where the totals landed, for addTabellaArticoli.
            _altezzaRigheCosti = dettaglioOreMain.TotalHeight + _altezzaHeader;
        }

        /// <summary>
        /// Builds a box of fixed 70-point height holding a five-column table with three hour
        /// totals. Like the header grid, it reads ValoreTotale indices 0 to 2.
        /// </summary>
        private void addDettaglioSpese(ReportIntervento intervento)
        {
            dettaglioSpeseMain = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 560f
            };
            dettaglioSpeseMain.SetWidths(new float[] { 560 });
            dettaglioSpeseMain.DefaultCell.Border = 1;
            dettaglioSpeseMain.DefaultCell.FixedHeight = 70f;

            var tempCell = new PdfPCell
            {
                FixedHeight = 70f
            };

            var dettaglioOreTable = new PdfPTable(5)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 556f
            };
            dettaglioOreTable.SetWidths(new float[] { 93, 93, 93, 93, 93 });
            dettaglioOreTable.DefaultCell.Border = 1;


            dettaglioOreTable.AddCell(new Phrase("Spese sostenute:", boldTableFont));




            dettaglioOreTable.AddCell("HH Macchina");
            dettaglioOreTable.AddCell("HH Mandrino 1");
            dettaglioOreTable.AddCell("HH Mandrino 2");

            dettaglioOreTable.AddCell(new Phrase(string.Empty, bodyFont));


            dettaglioOreTable.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[0].ToString(), bodyFont));
            dettaglioOreTable.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[1].ToString(), bodyFont));
            dettaglioOreTable.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[2].ToString(), bodyFont));


            tempCell.AddElement(dettaglioOreTable);
            dettaglioSpeseMain.AddCell(tempCell);

            document.Add(dettaglioSpeseMain);
        }

        /// <summary>
        /// Writes the upper-cased work note into one cell of fixed 50-point height, so the box does
        /// not grow with the text.
        /// </summary>
        public void addNotaLavorazione(ReportIntervento intervento)
        {
            notaLavorazione = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 560f
            };
            notaLavorazione.SetWidths(new float[] { 560 });
            notaLavorazione.DefaultCell.Border = 1;


            var tempCell = new PdfPCell
            {
                FixedHeight = 50f
            };
            tempCell.AddElement(new Phrase(intervento.InterventoTestata.NotaXLavorazione.ToUpper(), bodyFont));



            notaLavorazione.AddCell(tempCell);

            document.Add(notaLavorazione);
        }

        public void addTabellaArticoli(ReportIntervento intervento, int ultimaPosizione)
        {
            // On a first call, if the header plus hours table already exceeds 740pt, a new page
            // starts with the header and the height is reset to the header alone.
            if (ultimaPosizione == 0)
            {
                if (_altezzaRigheCosti > 740)
                {
                    document.NewPage();
                    AddDocHeader();
                    _altezzaRigheCosti = _altezzaHeader;
                }
            }
            // On a continuation page only the fresh header sits above the table, so the header
            // height replaces the previous total.
            if (ultimaPosizione != 0)
                _altezzaRigheCosti = _altezzaHeader;

            var lastPosition = ultimaPosizione;
            var changePage = false;

            tabellaArticoli = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 560f
            };

            var detArtTable = new PdfPTable(5)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 556f,
                DefaultCell = { BorderWidthTop = 0 }
            };
            // Relative widths over 556 points. 80, 210, 40, 30 and 30 out of 390 give about 114,
            // 299, 57, 43 and 43 points.
            detArtTable.SetWidths(new float[] { 80, 210, 40, 30, 30 });
            detArtTable.DefaultCell.Border = 0;


            detArtTable.AddCell(new Phrase("Références", smallBodyFontBold));
            detArtTable.AddCell(new Phrase("Désignation", smallBodyFontBold));
            detArtTable.AddCell(new Phrase("U.M.", smallBodyFontBold));
            detArtTable.AddCell(new Phrase("Qté", smallBodyFontBold));
            detArtTable.AddCell(new Phrase("Retour HS", smallBodyFontBold));


            // One row per material item, starting at ultimaPosizione: reference, description, unit
            // and the two report quantities.
            foreach (var riga in intervento.ListaMaterialePrelevato.Skip(ultimaPosizione))
            {
                #region Scrittura dettaglio articoli e calcolo larghezza tabella

                detArtTable.AddCell(new Phrase(riga.ArtPrelevato.Codice, smallBodyFont));


                detArtTable.AddCell(new Phrase(riga.ArtPrelevato.Descrizione, smallBodyFont));


                detArtTable.AddCell(new Phrase(riga.ArtPrelevato.UM, smallBodyFont));


                detArtTable.AddCell(new Phrase(riga.Qta1XReport.ToString(), smallBodyFont));


                detArtTable.AddCell(new Phrase(riga.Qta2XReport.ToString(), smallBodyFont));

                #endregion

                lastPosition++;

                // The limit is the page height minus what already sits above, less a 100-point
                // margin. With 500 points used, rows stop once the table passes 842 - 500 - 100 =
                // 242 points.
                if (detArtTable.TotalHeight > document.PageSize.Height - _altezzaRigheCosti - 100)
                {
                    changePage = true;
                    break;
                }
            }

            // As in addDettaglioOre, a break on the last item counts as no break. Here the
            // continuation call is the last statement, so no return is needed.
            if (changePage && lastPosition != intervento.ListaMaterialePrelevato.Count)
            {
                tabellaArticoli.AddCell(detArtTable);
                document.Add(tabellaArticoli);
                document.NewPage();
                AddDocHeader();
                addTabellaArticoli(intervento_, lastPosition);
            }
            else
            {
                tabellaArticoli.AddCell(detArtTable);
                document.Add(tabellaArticoli);
                // Height up to the end of the materials, which addDettaglioIntervento uses as its
                // starting point.
                _altezzaRigheArticoli = tabellaArticoli.TotalHeight + _altezzaRigheCosti;
            }
        }

        public void addDettaglioIntervento(ReportIntervento intervento, int ultimaPosizione)
        {
            // Same start-of-section check as addTabellaArticoli, using the height left after the
            // materials.
            if (ultimaPosizione == 0)
            {
                if (_altezzaRigheArticoli > 740)
                {
                    document.NewPage();
                    AddDocHeader();
                    _altezzaRigheArticoli = _altezzaHeader;
                }
            }
            if (ultimaPosizione != 0)
                _altezzaRigheArticoli = _altezzaHeader;

            var lastPosition = ultimaPosizione;
            var changePage = false;

            dettaglioIntervento = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 560f
            };
            dettaglioIntervento.SetWidths(new float[] { 560 });
            dettaglioIntervento.DefaultCell.Border = 1;

            var tempCell = new PdfPCell();

            var notaInterventoTable = new PdfPTable(1)
            {
                HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                LockedWidth = true,
                TotalWidth = 556f
            };
            notaInterventoTable.DefaultCell.Border = 0;

            // Each stored piece of at most 80 characters becomes one bold, borderless row.
            foreach (var riga in _notaDettaglioIntervento.Skip(ultimaPosizione))
            {
                #region Scrittura nota analiticodell'intervento e calcolo larghezza tabella

                notaInterventoTable.AddCell(new Phrase(riga, boldTableFont));

                #endregion

                lastPosition++;

                // Same 100-point margin rule as the materials table, measured from
                // _altezzaRigheArticoli.
                if (notaInterventoTable.TotalHeight > document.PageSize.Height - _altezzaRigheArticoli - 100)
                {
                    changePage = true;
                    break;
                }
            }

            // When the remaining rows do not fit, the rows so far are written and a new page with
            // header is started. Printing then resumes from lastPosition in a recursive call.
            if (changePage && lastPosition != _notaDettaglioIntervento.Count)
            {
                tempCell.AddElement(notaInterventoTable);
                dettaglioIntervento.AddCell(tempCell);
                document.Add(dettaglioIntervento);
                document.NewPage();
                AddDocHeader();
                addDettaglioIntervento(intervento_, lastPosition);
            }
            else
            {
                tempCell.AddElement(notaInterventoTable);
                dettaglioIntervento.AddCell(tempCell);
                document.Add(dettaglioIntervento);
            }
        }

        private void addFirma(ReportIntervento intervento)
        {
           // The signature is looked up by the intervention's IdElaborazione and
           // ProgressivoElaborazione. When the result is null, no signature table is added.
           var firmaImmagine = Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetFirmaIntervento(intervento.InterventoTestata.IdElaborazione, intervento.InterventoTestata.ProgressivoElaborazione);


            if (firmaImmagine != null)
            {
                tabellaFirma = new PdfPTable(2)
                {
                    HorizontalAlignment = PdfPTable.ALIGN_RIGHT,
                    LockedWidth = true,
                    TotalWidth = 560f
                };
                // 450 and 110 sum to the locked 560, so these widths are in points: label on the
                // left, image on the right.
                tabellaFirma.SetWidths(new float[] { 450f, 110f });
                tabellaFirma.DefaultCell.Border = 1;


                var tempC = new PdfPCell
                {
                    BorderWidthRight = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_LEFT
                };
                var chunkFirmadi = new Phrase
                {
                    new Chunk(" Signature du client:", boldTableFont)
                };

                tempC.AddElement(new Phrase(chunkFirmadi));

                tabellaFirma.AddCell(tempC);

                var tempC1 = new PdfPCell
                {
                    BorderWidthLeft = 0,
                    HorizontalAlignment = PdfPCell.ALIGN_LEFT
                };


                var copiaFirma = Image.GetInstance(firmaImmagine);
                // The signature is stretched to exactly 100 by 60 points, whatever its aspect
                // ratio, to fit the 110-point column.
                copiaFirma.ScaleAbsolute(100, 60);
                tempC1.AddElement(copiaFirma);

                tabellaFirma.AddCell(tempC1);


                document.Add(tabellaFirma);
            }
        }

        private void addPrintDate(ReportIntervento intervento)
            {
            // DateTime.MinValue marks an unset date, and then no print-date line is written.
            if (intervento.InterventoTestata.DataUltimoAggiornamento != DateTime.MinValue)
                {
                    tabellaDateCreazioneReport = new PdfPTable(1)
                    {
                        HorizontalAlignment = PdfPTable.ALIGN_CENTER,
                        SpacingBefore = 10f,
                        SpacingAfter = 10f,
                        LockedWidth = true,
                        TotalWidth = 480f
                    };

                    tabellaDateCreazioneReport.SetWidths(new float[] { 480f });
                    tabellaDateCreazioneReport.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;

                    // Uses the default DateTime format of the current culture, so both the date
                    // and the time appear.
                    tabellaDateCreazioneReport.AddCell(new PdfPCell(new Phrase(string.Format("Data creazione report: {0}", intervento.InterventoTestata.DataUltimoAggiornamento), boldTableFont))
                    {
                        Border = iTextSharp.text.Rectangle.NO_BORDER,
                        HorizontalAlignment = PdfPCell.ALIGN_LEFT,
                        VerticalAlignment = PdfPCell.ALIGN_BOTTOM
                    });

                    document.Add(tabellaDateCreazioneReport);
                }
            }
    }
}
