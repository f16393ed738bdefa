/*
 * Writes a service-intervention report to an A4 PDF file in one pass inside the constructor. It
 * opens a file stream, binds an iTextSharp writer with a page-event helper, then adds a header,
 * the hours table, the materials table and the note lines, and finally an optional signature and
 * an optional date line. Each of the three list sections paginates itself: it fills a nested table
 * row by row, and once the table is taller than the space left on the page it emits what it has,
 * starts a page, redraws the header and calls itself with the index of the next row. The remaining
 * space is passed along through height fields, so the sections must run in the constructor's
 * order.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using iTextSharp.text.xml;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using Login.PDFTextViewer.iOS;

namespace Login.BraneLio.PdfViewer.iOSu
{
    /// <summary>
    /// One instance produces one file. Fields hold the latest table of each kind and the running
    /// heights the paginating methods share.
    /// </summary>
    public class ReportPDFSyravia3
    {
        #region VARIABILI GLOBALI
        /// <summary>
        /// Opened and closed inside the constructor; every add method writes into it between those
        /// two points.
        /// </summary>
        public Document document;
        /// <summary>
        /// File stream in the environment's base directory, named after the title plus ".pdf".
        /// </summary>
        public Stream output;
        /// <summary>
        /// All Arial, created in the constructor before the first add method runs, because every
        /// section reads them.
        /// </summary>
        public Font titleFont, subTitleFont, boldTableFont, boldTableFontL, boldTableFontRED, endingMessageFont, bodyFont, intestazioneFont, smallBodyFont, smallBodyFontBold, smallBodyFontIntestazione;
        /// <summary>
        /// Left unassigned when the company lookup returns null; AddDocHeader then counts it as
        /// zero height.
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
        private readonly System.Collections.IDictionary _labelDictionary;

        /// <summary>
        /// File name without extension; it is the title passed to the constructor.
        /// </summary>
        public string nomeFile_ { get; set; }
        public string titolo_;
        /// <summary>
        /// Note text cut into pieces of at most 80 characters, one table row each. The constructor
        /// fills it before addDettaglioIntervento reads it, and that method's skip index counts
        /// entries of this list.
        /// </summary>
        readonly List<string> _notaDettaglioIntervento = new List<string>();
        public ReportIntervento intervento_;
        public PdfWriter writer;
        /// <summary>
        /// Height of the header last drawn by AddDocHeader. The pagination limits subtract it from
        /// the page height.
        /// </summary>
        float _altezzaHeader;
        /// <summary>
        /// Vertical space used on the current page after the hours section (header plus hours
        /// table). addTabellaArticoli reads it and resets it to the header height when it starts a
        /// page.
        /// </summary>
        float _altezzaRigheCosti;
        /// <summary>
        /// Same as _altezzaRigheCosti, one section later: header or hours space plus the materials
        /// table, read by addDettaglioIntervento.
        /// </summary>
        float _altezzaRigheArticoli;
        #endregion

        /// <summary>
        /// The whole PDF is built and written here; when the constructor returns, the file is
        /// complete and the stream closed. Both notes of InterventoTestata must be non-null, since
        /// ToUpper is called on them.
        /// </summary>
        public ReportPDFSyravia3(string titolo, ReportIntervento intervento, string codiceLingua)
        {
            titolo_ = titolo;
            intervento_ = intervento;

            // Labels come freshly loaded for a language other than the current user's culture,
            // otherwise from the shared cache.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = BLL.GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = BLL.CacheUtility.LabelDictionary;
            }

            // Margins are 20 points left and right and 25 points top and bottom.
            document = new Document(PageSize.A4, 20, 20, 25, 25);
            string nomeFile = titolo_;

            nomeFile_ = nomeFile;

            // Any earlier report with the same name is replaced.
            if (File.Exists(System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf")))
                File.Delete(System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"));

            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"), FileMode.Create);
            // The page-event helper is attached before Open so it also receives the events of the
            // first page.
            writer = PdfWriter.GetInstance(document, output);
            PageEventHelper pageEventHelper = new PageEventHelper();


            writer.PageEvent = pageEventHelper;
            document.Open();


            titleFont = FontFactory.GetFont("Arial", 18f, Font.BOLD);
            subTitleFont = FontFactory.GetFont("Arial", 14f, Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 11f, Font.BOLD);
            boldTableFontL = FontFactory.GetFont("Arial", 13f, Font.BOLD);
            boldTableFontRED = FontFactory.GetFont("Arial", 10f, Font.BOLD, Color.RED);
            endingMessageFont = FontFactory.GetFont("Arial", 10f, Font.ITALIC);
            bodyFont = FontFactory.GetFont("Arial", 11f, Font.NORMAL);
            intestazioneFont = FontFactory.GetFont("Arial", 9f, Font.BOLD, Color.BLUE);
            smallBodyFont = FontFactory.GetFont("Arial", 8f, Font.NORMAL);
            smallBodyFontBold = FontFactory.GetFont("Arial", 10f, Font.BOLD);
            smallBodyFontIntestazione = FontFactory.GetFont("Arial", 7f, Font.NORMAL, Color.BLUE);

            // Order matters: each section below measures the space left from the height stored by
            // the section before it.
            AddDocHeader();

            // Index 0 means the first call of a section; the paginating methods pass a higher
            // index only to themselves.
            addDettaglioOre(intervento_, 0);
            addTabellaArticoli(intervento_, 0);

            // Both notes go in upper case under their own labels, joined with "\n" so the split
            // below turns them into lines.
            string testoSalvatoNoteDocumentoOrdine = " Istruzioni intervento:\n" + intervento_.InterventoTestata.NotaXIntervento.ToUpper() + "\n\n Lavoro:\n" + intervento_.InterventoTestata.NotaXLavorazione.ToUpper() + "\n";
            string[] sep = { "\n" };

            foreach (var item in testoSalvatoNoteDocumentoOrdine.Split(sep, StringSplitOptions.None).ToList())
            {
                // Each line is cut into 80-character pieces. A 170-character line gives pieces of
                // 80, 80 and 10. An empty line (the gap from "\n\n", or after the trailing "\n")
                // gives none, because the loop body never runs for length 0.
                for (int i = 0; i < item.Length; i += 80)
                {
                    _notaDettaglioIntervento.Add(item.Substring(i, Math.Min(80, item.Length - i)));
                }
            }

            // Reads _notaDettaglioIntervento, so it must come after the loop above.
            addDettaglioIntervento(intervento_, 0);
            // The signature and date blocks are added after the notes without any height check of
            // their own.
            addFirma(intervento_);
            addPrintDate(intervento_);

            // Closing the document writes the PDF. PdfWriter leaves the output stream open, so it
            // is closed here.
            document.Close();
            output.Close();
        }

        #region METODI
        /// <summary>
        /// Metodo per il caricamento del logo
        /// </summary>
        public void addLogo()
        {
            // A null or empty path means no logo is drawn.
            string logoPath = GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);

            if (!string.IsNullOrEmpty(logoPath))
            {
                iTextSharp.text.Image logo = iTextSharp.text.Image.GetInstance(logoPath);
                // Absolute position, in points from the page's bottom-left corner, 70 by 50
                // points. The logo does not move the layout flow, and its height is not part of
                // _altezzaHeader.
                logo.SetAbsolutePosition(20, 760);
                logo.ScaleAbsolute(70, 50);
                document.Add(logo);
            }
        }

        /// <summary>
        /// Metodo per il caricamento dei dati aziendali
        /// </summary>
        public void addDatiAziendali()
        {
            var società = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.ambienteCorrente.CodiceSocietario);

            if (società == null)
                return;

            datiAziendali = new PdfPTable(2);
            // HorizontalAlignment 2 is iTextSharp's right alignment, so the 480-point table sits
            // against the right margin.
            datiAziendali.HorizontalAlignment = 2;
            datiAziendali.SpacingBefore = 10f;
            datiAziendali.SpacingAfter = 10f;
            datiAziendali.LockedWidth = true;
            datiAziendali.TotalWidth = 480f;
            // Relative widths scaled to the locked 480 points: 250/450 gives about 266.7 points
            // and 200/450 about 213.3.
            datiAziendali.SetWidths(new[] { 250f, 200f });
            datiAziendali.DefaultCell.Border = 0;

            // AddElement puts the cell in composite mode, so each phrase is stacked as its own
            // line.
            PdfPCell cell = new PdfPCell { Border = 0 };
            cell.AddElement(new Phrase(società.RagioneSociale, intestazioneFont));
            cell.AddElement(new Phrase(string.Format("{0} {1} ({2}) - {3} - {4}", società.CAP, società.Citta, società.Provincia, società.DescrizioneIndirizzo, società.Nazione), smallBodyFontIntestazione));
            cell.AddElement(new Phrase(string.Format("Tel./Phone {0} - fax {1}", società.NrTelefono, società.NrFax), smallBodyFontIntestazione));
            cell.AddElement(new Phrase(string.Format("Reg. Imprese di Piacenza - Cod. Fisc. {0} - P.IVA: {1} ", società.CodiceFiscale, società.PartitaIVA), smallBodyFontIntestazione));
            cell.AddElement(new Phrase("R.E.A. di Piacenza n. 000000 - Cap. Soc. €1.000.000,00 int. vers.", smallBodyFontIntestazione));
            cell.AddElement(new Phrase(string.Format("Internet: http://www.mcmspa.example - Email: {0} ", società.EMailAddress), smallBodyFontIntestazione));
            datiAziendali.AddCell(cell);

            PdfPCell cell2 = new PdfPCell { Border = 0 };
            Phrase frase1 = new Phrase
            {
                new Chunk("Divisione Assistenza Tecnica\n", intestazioneFont),
                new Chunk("Tel./Phone 0039 0000 000001 - fax 0039 0000 000002", smallBodyFontIntestazione),
            };
            cell2.AddElement(frase1);
            Phrase frase2 = new Phrase
            {
                new Chunk("Divisione Commerciale\n", intestazioneFont),
                new Chunk("Tel./Phone 0039 0000 000003 - fax 0039 0000 000004", smallBodyFontIntestazione),
            };
            cell2.AddElement(frase2);
            datiAziendali.AddCell(cell2);

            document.Add(datiAziendali);
        }

        /// <summary>
        /// Metodo per il caricamento dell'id dell'intervento.
        /// </summary>
        public void addIdIntervento(ReportIntervento intervento)
        {
            // One full-width borderless row with the intervention id and its planned start date.
            idIntervento = new PdfPTable(1);
            idIntervento.HorizontalAlignment = 2;
            idIntervento.SpacingBefore = 5f;
            idIntervento.SpacingAfter = 5f;
            idIntervento.LockedWidth = true;
            idIntervento.TotalWidth = 560f;
            idIntervento.DefaultCell.Border = 0;
            idIntervento.SetWidths(new[] { 230f });

            idIntervento.AddCell(new Phrase(string.Format("INTERVENTO SERVICE:      {0}     del     {1}", intervento.InterventoTestata.PKRecord.ToString("ID"), intervento.InterventoTestata.DataInizioPianificazionePrevista.ToShortDateString()), boldTableFont));

            document.Add(idIntervento);
        }

        /// <summary>
        /// Metodo per il caricamento del dettaglio testata.
        /// </summary>
        public void addDettaglioTestata(ReportIntervento intervento)
        {
            dettaglioTestata = new PdfPTable(2);
            dettaglioTestata.HorizontalAlignment = 2;
            dettaglioTestata.LockedWidth = true;
            dettaglioTestata.TotalWidth = 560f;
            dettaglioTestata.SetWidths(new[] { 280f, 280f });

            //riga 2
            PdfPCell cellIntervento = new PdfPCell
            {
                BorderWidthBottom = 0f,
                PaddingLeft = 5f,
            };
            string tronco = string.Empty;
            // For a machine address flagged IsSedeLegale, the address line also carries the
            // machine description after a dash; otherwise only the address is shown.
            if (intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.IsSedeLegale)
            {
                tronco = string.Format("\n{0}\n{1} - {2}\n\n{3}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale,
                                                                 intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina,
                                                                 intervento.ChiamataTestata.MacchinaChiamata.Descrizione,
                                                                 intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune);
            }
            else
            {
                tronco = string.Format("\n{0}\n{1}\n\n{2}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale,
                                                            intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina,
                                                            intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune);
            }

            Phrase frase1 = new Phrase
            {
                new Chunk(string.Format("Cliente:               {0}",intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.Codice), boldTableFont),
                new Chunk(tronco, bodyFont)
            };
            cellIntervento.AddElement(frase1);
            dettaglioTestata.AddCell(cellIntervento);

            PdfPCell cellChiamata = new PdfPCell
            {
                BorderWidthBottom = 0f,
                BorderWidthLeft = 0f,
            };
            Phrase frase2 = new Phrase
            {
                new Chunk(string.Format(" Riferimento Chiamata  -  {0}  ", intervento.ChiamataTestata.PkChiamata), boldTableFont),
                new Chunk("del     ", bodyFont),
                new Chunk(intervento.ChiamataTestata.DataRegistrazione.ToShortDateString() + "\n", bodyFont),
                new Chunk(" Commessa  -  " + intervento.ChiamataTestata.CommessaManuale.ToString("M") + "\n", boldTableFont),
                new Chunk(" Tecnico Intervento:\n", bodyFont),
                new Chunk(" " + Ambiente.ambienteCorrente.UtenteCorrente.Descrizione, boldTableFont)
            };
            cellChiamata.AddElement(frase2);
            dettaglioTestata.AddCell(cellChiamata);

            Phrase frase3 = new Phrase
            {
                new Chunk(" Macchina: ", bodyFont),
                new Chunk(string.Format("{0} - {1}", intervento.ChiamataTestata.MacchinaChiamata.Codice, intervento.ChiamataTestata.MacchinaChiamata.Descrizione), boldTableFont)
            };
            dettaglioTestata.AddCell(new PdfPCell(frase3) { BorderWidthBottom = 0f });

            // The fixed 40-point height keeps this row's height independent of the nested counters
            // table.
            PdfPCell cellCentriLavoro = new PdfPCell
            {
                FixedHeight = 40,

                PaddingTop = 0f,

                BorderWidthTop = 0f,
                BorderWidthLeft = 0f,
                BorderWidthBottom = 0f,
            };

            // Three columns sized to the 280-point right column. With relative widths 93:93:93,
            // each column gets a third.
            PdfPTable tableCentriLavoro = new PdfPTable(3);
            tableCentriLavoro.HorizontalAlignment = 5;
            tableCentriLavoro.LockedWidth = true;
            tableCentriLavoro.TotalWidth = 280f;
            tableCentriLavoro.SetWidths(new[] { 93f, 93f, 93f });
            // Border value 1 is iTextSharp's top-only border, so only a line above each counter
            // cell is drawn.
            tableCentriLavoro.DefaultCell.Border = 1;
            tableCentriLavoro.DefaultCell.PaddingLeft = 0f;
            tableCentriLavoro.DefaultCell.PaddingRight = 0f;

            tableCentriLavoro.AddCell("  HH Macchina");
            tableCentriLavoro.AddCell("  HH Mandrino 1");
            tableCentriLavoro.AddCell("  HH Mandrino 2");

            // ValoreTotale must hold at least three values for the three fixed indexes. Leading
            // spaces shift each value toward the middle of its cell.
            tableCentriLavoro.AddCell(new Phrase(("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[0].ToString()), bodyFont));
            tableCentriLavoro.AddCell(new Phrase(("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[1].ToString()), bodyFont));
            tableCentriLavoro.AddCell(new Phrase(("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[2].ToString()), bodyFont));
            cellCentriLavoro.AddElement(tableCentriLavoro);
            dettaglioTestata.AddCell(cellCentriLavoro);

            //riga 4
            Phrase frase4 = new Phrase
            {
                new Chunk(" Matricola:  ", bodyFont),
                new Chunk(string.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.LottoMacchina.ToString("L")), boldTableFont)
            };
            // With its right border removed, this cell joins the empty gap cell to its right.
            dettaglioTestata.AddCell(new PdfPCell(frase4) { BorderWidthRight = 0f });

            // Empty filler with no top border, so it continues the counters cell above as one box.
            PdfPCell cellGapCentriLavoro = new PdfPCell(new Phrase())
            {
                BorderWidthTop = 0f,
            };
            dettaglioTestata.AddCell(cellGapCentriLavoro);

            //riga 5
            PdfPCell cellDateIntervento = new PdfPCell
            {
                Colspan = 2,

                Padding = 0f,

                BorderWidthTop = 0f,
            };

            PdfPTable tableDateIntervento = new PdfPTable(2);
            tableDateIntervento.SetWidths(new[] { 400f, 400f });

            PdfPCell cellDataInizio = new PdfPCell();
            Phrase frase21 = new Phrase();
            cellDataInizio.BorderWidth = 0f;
            cellDataInizio.PaddingBottom = 5f;
            frase21.Add(new Chunk("Inizio Intervento:   " + intervento.InterventoTestata.DataInzizioPianificazione.ToShortDateString(), bodyFont));
            cellDataInizio.AddElement(frase21);
            tableDateIntervento.AddCell(cellDataInizio);

            PdfPCell cellDataFine = new PdfPCell();
            Phrase frase22 = new Phrase();
            cellDataFine.BorderWidth = 0f;
            cellDataFine.BorderWidthLeft = 1f;
            cellDataFine.PaddingBottom = 5f;
            frase22.Add(new Chunk("         Fine Intervento:   " + intervento.InterventoTestata.DataFinePianificazione.ToShortDateString(), bodyFont));
            cellDataFine.AddElement(frase22);
            tableDateIntervento.AddCell(cellDataFine);

            cellDateIntervento.AddElement(tableDateIntervento);
            dettaglioTestata.AddCell(cellDateIntervento);

            document.Add(dettaglioTestata);
        }

        /// <summary>
        /// Draws the logo, company block, id row and header block on the current page, then stores
        /// their height. It runs at the start and again after every page break taken by the
        /// paginating sections.
        /// </summary>
        public void AddDocHeader()
        {
            addLogo();
            addDatiAziendali();
            addIdIntervento(intervento_);
            addDettaglioTestata(intervento_);

            // This sum uses the tables built by the sub-methods. The company block counts as zero
            // height when it was skipped.
            _altezzaHeader = (datiAziendali != null ? datiAziendali.TotalHeight : 0f) + idIntervento.TotalHeight + dettaglioTestata.TotalHeight;
        }

        /// <summary>
        /// Metodo per il caricamento del dettaglio ore.
        /// </summary>
        public void addDettaglioOre(ReportIntervento intervento, int ultimaPosizione)
        {
            // ultimaPosizione is how many cost rows earlier pages already printed; posizione
            // counts forward from it.
            int posizione = ultimaPosizione;
            bool cancellaUltimoRecord = false;

            dettaglioOreMain = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 560f
            };
            dettaglioOreMain.SetWidths(new[] { 560f });
            dettaglioOreMain.DefaultCell.Border = 1;

            PdfPCell cellValoreOre = new PdfPCell
            {
                PaddingTop = 0f,
                BorderWidthTop = 0f
            };
            PdfPTable tableDettaglioOre = new PdfPTable(6)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 556f
            };
            tableDettaglioOre.SetWidths(new[] { 93f, 93f, 93f, 93f, 93f, 93f });
            tableDettaglioOre.DefaultCell.Border = 1;
            tableDettaglioOre.DefaultCell.PaddingLeft = 0f;
            tableDettaglioOre.DefaultCell.PaddingRight = 0f;
            tableDettaglioOre.DefaultCell.PaddingBottom = 4f;

            //riga 1
            tableDettaglioOre.AddCell(new Phrase("Dettaglio Ore:", boldTableFont));
            tableDettaglioOre.AddCell("Data Inizio");
            tableDettaglioOre.AddCell("Data Fine");
            tableDettaglioOre.AddCell("Ore Viaggio");
            tableDettaglioOre.AddCell("Ore Lavoro");
            tableDettaglioOre.AddCell("Kilometri");

            ////riga 2
            foreach (var riga in intervento.RigheCosti.Skip(ultimaPosizione))
            {
                // Each cost row fills all six columns: an empty label cell, two date cells, travel
                // times, work times and km.
                tableDettaglioOre.AddCell(string.Empty);
                tableDettaglioOre.AddCell(new Phrase(riga.Data.ToShortDateString() ?? "", bodyFont));
                tableDettaglioOre.AddCell(new Phrase(riga.Data.ToShortDateString() ?? "", bodyFont));

                // Only the first entry of type "TIPO_ORE" is shown. Each time appears as a short
                // time, or blank when unset, in two lines: outbound start - end, then return start
                // - end. Without such an entry both time cells stay empty.
                var elementoTipoOreRiga = riga.RigheCosti.FirstOrDefault(i => i.TipoRecord == "TIPO_ORE");
                if (elementoTipoOreRiga != null)
                {
                    tableDettaglioOre.AddCell(new Phrase(string.Format((elementoTipoOreRiga.OraViaggioAndataInizio.HasValue ? elementoTipoOreRiga.OraViaggioAndataInizio.Value.ToShortTimeString() : string.Empty)
                                                    + " - " + (elementoTipoOreRiga.OraViaggioAndataFine.HasValue ? elementoTipoOreRiga.OraViaggioAndataFine.Value.ToShortTimeString() : string.Empty)
                                                    + " \n" + (elementoTipoOreRiga.OraViaggioRitornoInizio.HasValue ? elementoTipoOreRiga.OraViaggioRitornoInizio.Value.ToShortTimeString() : string.Empty)
                                                    + " - " + (elementoTipoOreRiga.OraViaggioRitornoFine.HasValue ? elementoTipoOreRiga.OraViaggioRitornoFine.Value.ToShortTimeString() : string.Empty)), bodyFont));

                    tableDettaglioOre.AddCell(new Phrase(string.Format((elementoTipoOreRiga.OraLavoroMattinaInizio.HasValue ? elementoTipoOreRiga.OraLavoroMattinaInizio.Value.ToShortTimeString() : string.Empty)
                                                    + " - " + (elementoTipoOreRiga.OraLavoroMattinaFine.HasValue ? elementoTipoOreRiga.OraLavoroMattinaFine.Value.ToShortTimeString() : string.Empty)
                                                    + " \n" + (elementoTipoOreRiga.OraLavoroPomeriggioInizio.HasValue ? elementoTipoOreRiga.OraLavoroPomeriggioInizio.Value.ToShortTimeString() : string.Empty)
                                                    + " - " + (elementoTipoOreRiga.OraLavoroPomeriggioFine.HasValue ? elementoTipoOreRiga.OraLavoroPomeriggioFine.Value.ToShortTimeString() : string.Empty)), bodyFont));
                }
                else
                {
                    tableDettaglioOre.AddCell(string.Empty);
                    tableDettaglioOre.AddCell(string.Empty);
                }

                // Km come from the first "TIPO_KM" entry's quantity; the cell is blank when there
                // is none.
                var elementoTipoKmRiga = riga.RigheCosti.FirstOrDefault(i => i.TipoRecord == "TIPO_KM");
                if (elementoTipoKmRiga != null)
                {
                    tableDettaglioOre.AddCell(new Phrase(string.Format("      {0}", elementoTipoKmRiga.Qta), bodyFont));
                }
                else
                {
                    tableDettaglioOre.AddCell(string.Empty);
                }

                // Counted before the height check, so the row that crosses the limit stays on this
                // page, and the next page starts after it.
                posizione = posizione + 1;

                // The limit is the page height minus the header minus a 120-point reserve. On A4
                // (842 points) with a 300-point header, rows are added until the table is taller
                // than 422 points.
                if (tableDettaglioOre.TotalHeight > document.PageSize.Height - _altezzaHeader - 120)
                {
                    cancellaUltimoRecord = true;
                    break;
                }
            }

            // A page break happens only if rows remain. When the very last row crosses the limit,
            // posizione equals Count and the totals still go on this page. The early return makes
            // only the final call print the totals, and adds one level of recursion per page.
            if (cancellaUltimoRecord && posizione != intervento.RigheCosti.Count)
            {
                cellValoreOre.AddElement(tableDettaglioOre);
                dettaglioOreMain.AddCell(cellValoreOre);
                document.Add(dettaglioOreMain);
                document.NewPage();
                AddDocHeader();
                addDettaglioOre(intervento_, posizione);
                return;
            }

            //riga
            tableDettaglioOre.AddCell(new Phrase("Totali:", boldTableFont));
            tableDettaglioOre.AddCell(string.Empty);
            tableDettaglioOre.AddCell(string.Empty);
            // Whole hours come from truncated TotalHours, with the minutes padded to two digits: 1
            // day, 2 hours and 5 minutes prints as "26:05".
            tableDettaglioOre.AddCell(new Phrase(string.Format("{0}:{1}", Math.Truncate(intervento.TotaleOreViaggio.TotalHours), intervento.TotaleOreViaggio.Minutes.ToString("00")), boldTableFont));
            tableDettaglioOre.AddCell(new Phrase(string.Format("{0}:{1}", Math.Truncate(intervento.TotaleOreLavoro.TotalHours), intervento.TotaleOreLavoro.Minutes.ToString("00")), boldTableFont));
            tableDettaglioOre.AddCell(new Phrase("      " + intervento.TotaleKm, bodyFont));

            cellValoreOre.AddElement(tableDettaglioOre);
            dettaglioOreMain.AddCell(cellValoreOre);
            document.Add(dettaglioOreMain);

            // Set only by the call that prints the totals, so it describes the last page of the
            // hours section.
            _altezzaRigheCosti = dettaglioOreMain.TotalHeight + _altezzaHeader;
        }

        /// <summary>
        /// Metodo per il caricamento del dettaglio spese.
        /// </summary>
        void addDettaglioSpese(ReportIntervento intervento)
        {
            dettaglioSpeseMain = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 560f
            };
            dettaglioSpeseMain.SetWidths(new[] { 560f });
            dettaglioSpeseMain.DefaultCell.Border = 1;
            dettaglioSpeseMain.DefaultCell.FixedHeight = 70f;

            PdfPCell cellValori = new PdfPCell()
            {
                FixedHeight = 70
            };
            PdfPTable tableDettagliSpese = new PdfPTable(5)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 556f
            };
            tableDettagliSpese.SetWidths(new[] { 93f, 93f, 93f, 93f, 93f });
            tableDettagliSpese.DefaultCell.Border = 1;

            //riga 1
            tableDettagliSpese.AddCell(new Phrase("Spese sostenute:", boldTableFont));
            tableDettagliSpese.AddCell("HH Macchina");
            tableDettagliSpese.AddCell("HH Mandrino 1");
            tableDettagliSpese.AddCell("HH Mandrino 2");

            //riga 2
            tableDettagliSpese.AddCell(new Phrase(string.Empty, bodyFont));
            tableDettagliSpese.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[0].ToString(), bodyFont));
            tableDettagliSpese.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[1].ToString(), bodyFont));
            tableDettagliSpese.AddCell(new Phrase(intervento.CentriDiLavoroIntervento.ValoreTotale[2].ToString(), bodyFont));

            cellValori.AddElement(tableDettagliSpese);
            dettaglioSpeseMain.AddCell(cellValori);
            document.Add(dettaglioSpeseMain);
        }

        /// <summary>
        /// Metodo per il caricamento della nota di lavorazione.
        /// </summary>
        public void addNotaLavorazione(ReportIntervento intervento)
        {
            notaLavorazione = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 560f
            };
            notaLavorazione.SetWidths(new[] { 560f });
            notaLavorazione.DefaultCell.Border = 1;

            PdfPCell cellNotaLavorazione = new PdfPCell()
            {
                FixedHeight = 50,
            };

            cellNotaLavorazione.AddElement(new Phrase(intervento.InterventoTestata.NotaXLavorazione.ToUpper(), bodyFont));
            notaLavorazione.AddCell(cellNotaLavorazione);

            document.Add(notaLavorazione);
        }

        /// <summary>
        /// Metodo per il caricamento della tabella articoli.
        /// </summary>
        public void addTabellaArticoli(ReportIntervento intervento, int ultimaPosizione)
        {
            // On the first call, a page already filled past 740 points by header and hours gets a
            // new page and header before any material rows.
            if (ultimaPosizione == 0)
            {
                if (_altezzaRigheCosti > 740)
                {
                    document.NewPage();
                    AddDocHeader();
                    _altezzaRigheCosti = _altezzaHeader;
                }
            }

            // Continuation calls arrive right after AddDocHeader on a fresh page, so only the
            // header's height is in use.
            if (ultimaPosizione != 0)
            {
                _altezzaRigheCosti = _altezzaHeader;
            }

            int posizione = ultimaPosizione;
            bool cancellaUltimoRecord = false;

            tabellaArticoli = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 560f,
            };

            PdfPTable tbl = new PdfPTable(5)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 556f,
                DefaultCell = { BorderWidthTop = 0f }
            };

            // Relative widths over 556 points (total 390): code is about 114 points, description
            // 299, unit 57, and each quantity column 43.
            tbl.SetWidths(new[] { 80f, 210, 40f, 30f, 30f });
            tbl.DefaultCell.Border = 0;

            //riga 1
            tbl.AddCell(new Phrase("Codice", smallBodyFontBold));
            tbl.AddCell(new Phrase("Descrizione", smallBodyFontBold));
            tbl.AddCell(new Phrase("U.M.", smallBodyFontBold));
            tbl.AddCell(new Phrase("Qty", smallBodyFontBold));
            tbl.AddCell(new Phrase("Reso\nGuasto", smallBodyFontBold));

            //riga 2
            foreach (var articoli in intervento.ListaMaterialePrelevato.Skip(ultimaPosizione))
            {
                tbl.AddCell(new Phrase(articoli.ArtPrelevato.Codice, smallBodyFont));
                tbl.AddCell(new Phrase(articoli.ArtPrelevato.Descrizione, smallBodyFont));
                tbl.AddCell(new Phrase(articoli.ArtPrelevato.UM, smallBodyFont));
                // Qta1XReport fills the "Qty" column and Qta2XReport the "Reso Guasto" column.
                tbl.AddCell(new Phrase(articoli.Qta1XReport.ToString(), smallBodyFont));
                tbl.AddCell(new Phrase(articoli.Qta2XReport.ToString(), smallBodyFont));
                posizione = posizione + 1;

                // The limit is the page height minus the space already used minus a 100-point
                // reserve. As in the hours table, the row that crosses it stays on this page.
                if (tbl.TotalHeight > document.PageSize.Height - _altezzaRigheCosti - 100)
                {
                    cancellaUltimoRecord = true;
                    break;
                }
            }

            // A break is taken only while rows remain. The nested table is wrapped in the
            // single-column outer table before each add.
            if (cancellaUltimoRecord && posizione != intervento.ListaMaterialePrelevato.Count)
            {
                tabellaArticoli.AddCell(tbl);
                document.Add(tabellaArticoli);
                document.NewPage();
                AddDocHeader();
                addTabellaArticoli(intervento_, posizione);
                return;
            }

            tabellaArticoli.AddCell(tbl);
            document.Add(tabellaArticoli);

            // Only the final call reaches here, so the value covers the last page of the materials
            // section.
            _altezzaRigheArticoli = tabellaArticoli.TotalHeight + _altezzaRigheCosti;
        }

        /// <summary>
        /// Metodo per il caricamento del dettaglio dell'intervento.
        /// </summary>
        public void addDettaglioIntervento(ReportIntervento intervento, int ultimaPosizione)
        {
            if (ultimaPosizione == 0)
            {
                // With more than 740 points already used, the notes start on a new page with a
                // fresh header.
                if (_altezzaRigheArticoli > 740)
                {
                    document.NewPage();
                    AddDocHeader();
                    _altezzaRigheArticoli = _altezzaHeader;
                }
            }

            if (ultimaPosizione != 0)
            {
                _altezzaRigheArticoli = _altezzaHeader;
            }

            int posizione = ultimaPosizione;
            bool cancellaUltimoRecord = false;

            dettaglioIntervento = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 560f
            };
            dettaglioIntervento.SetWidths(new[] { 560f });
            dettaglioIntervento.DefaultCell.Border = 1;

            PdfPCell cellValoreDettaglioIntervento = new PdfPCell();

            PdfPTable tableDettaglioIntervento = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 556f
            };

            tableDettaglioIntervento.DefaultCell.Border = 0;

            foreach (var item in _notaDettaglioIntervento.Skip(ultimaPosizione))
            {
                tableDettaglioIntervento.AddCell(new Phrase(item, boldTableFont));
                posizione = posizione + 1;

                // The reserve and the keep-the-crossing-row rule are the same as in
                // addTabellaArticoli.
                if (tableDettaglioIntervento.TotalHeight > document.PageSize.Height - _altezzaRigheArticoli - 100)
                {
                    cancellaUltimoRecord = true;
                    break;
                }
            }

            if (cancellaUltimoRecord && posizione != _notaDettaglioIntervento.Count)
            {
                cellValoreDettaglioIntervento.AddElement(tableDettaglioIntervento);
                dettaglioIntervento.AddCell(cellValoreDettaglioIntervento);
                document.Add(dettaglioIntervento);
                document.NewPage();
                AddDocHeader();
                addDettaglioIntervento(intervento_, posizione);
                return;
            }

            cellValoreDettaglioIntervento.AddElement(tableDettaglioIntervento);
            dettaglioIntervento.AddCell(cellValoreDettaglioIntervento);
            document.Add(dettaglioIntervento);
        }

        /// <summary>
        /// Metodo add firma
        /// </summary>
        private void addFirma(ReportIntervento intervento)
        {
            var content = Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetFirmaIntervento(intervento.InterventoTestata.IdElaborazione, intervento.InterventoTestata.ProgressivoElaborazione);

            if (content != null)
            {
                tabellaFirma = new PdfPTable(2)
                {
                    HorizontalAlignment = 2,
                    LockedWidth = true,
                    TotalWidth = 560f
                };
                // A 450-point label column and a 110-point image column. The label cell has no
                // right border and the image cell no left border, so they form one box.
                tabellaFirma.SetWidths(new[] { 450f, 110f });
                tabellaFirma.DefaultCell.Border = 1;

                PdfPCell cell1 = new PdfPCell { BorderWidthRight = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT };

                Phrase frase1 = new Phrase();
                frase1.Add(new Chunk(" Firma operatore:", boldTableFont));

                cell1.AddElement(new Phrase(frase1));
                tabellaFirma.AddCell(cell1);

                PdfPCell cell2 = new PdfPCell { BorderWidthLeft = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT };
                iTextSharp.text.Image image = iTextSharp.text.Image.GetInstance(content);
                // The image is forced to 100 by 60 points whatever its own proportions, so it fits
                // the 110-point column.
                image.ScaleAbsolute(100f, 60f);
                cell2.AddElement(image);
                tabellaFirma.AddCell(cell2);

                document.Add(tabellaFirma);
            }
        }

        private void addPrintDate(ReportIntervento intervento)
        {
            // DateTime.MinValue counts as "no update date", and the line is then left out.
            if (intervento.InterventoTestata.DataUltimoAggiornamento != DateTime.MinValue)
            {
                tabellaDateCreazioneReport = new PdfPTable(1)
                {
                    HorizontalAlignment = 1,
                    SpacingBefore = 10f,
                    SpacingAfter = 10f,
                    LockedWidth = true,
                    TotalWidth = 480f
                };
                tabellaDateCreazioneReport.SetWidths(new[] { 480f });
                tabellaDateCreazioneReport.DefaultCell.Border = 0;

                // The date is formatted with string.Format's default DateTime format for the
                // current culture, date and time together.
                PdfPCell cell1 = new PdfPCell(new Phrase(string.Format("Data creazione report: {0}", intervento.InterventoTestata.DataUltimoAggiornamento), boldTableFont)) { Border = 0, HorizontalAlignment = PdfPCell.ALIGN_LEFT, VerticalAlignment = PdfPCell.ALIGN_BOTTOM };
                tabellaDateCreazioneReport.AddCell(cell1);

                document.Add(tabellaDateCreazioneReport);
            }
        }

        #endregion
    }
}
