/*
 * Builds a German-language service report for one intervention as an A4 PDF file in the app's base
 * directory, entirely inside the constructor. The constructor opens the document and draws a page
 * header (logo, spacer, intervention id, customer and machine block). It then adds the hours
 * table, the materials table, the wrapped notes, the customer signature and the report date, and
 * closes the document and the file. The three list sections paginate themselves: each fills a
 * table until it passes a height limit, flushes it, starts a new page, redraws the header and
 * calls itself from the next row. Vertical space used so far is passed between sections through
 * the height fields, so the section calls must run in the constructor's order.
 */
using System;
using System.Linq;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Login.BraneLio.Entity;
using System.Collections.Generic;
using Login.BraneLio.BLL;
using Login.BraneLio.Utility;
using System.Collections;
using Login.PDFTextViewer.iOS;

namespace Login.BraneLio.PdfViewer.iOSu {
	/// <summary>
	/// The public methods draw into the shared document and read the fonts, so they depend on the
	/// document opened and the fonts created by the constructor.
	/// </summary>
	public class ReportPDFSyraviaGermania {//crea i report in PDF
		/// <summary>
		/// A4 with 20 pt left and right margins and 25 pt top and bottom margins; every section
		/// method adds to it, and it is closed at the end of the constructor.
		/// </summary>
		public iTextSharp.text.Document document;
		/// <summary>
		/// File stream under the base directory that the writer targets; it is closed right after
		/// the document.
		/// </summary>
		public System.IO.Stream output;
		/*I Font del documento.*/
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
		/*Tabelle utilizzate per comporre il documento.*/
		public iTextSharp.text.pdf.PdfPTable datiAziendali;
		public iTextSharp.text.pdf.PdfPTable idIntervento;
		public iTextSharp.text.pdf.PdfPTable dettaglioTestata;
		public iTextSharp.text.pdf.PdfPTable dettaglioChiamata;
		public iTextSharp.text.pdf.PdfPTable dettaglioIntervento;
		public iTextSharp.text.pdf.PdfPTable dettaglioOreMain;
		public iTextSharp.text.pdf.PdfPTable dettaglioSpeseMain;
		public iTextSharp.text.pdf.PdfPTable notaLavorazione;
		public iTextSharp.text.pdf.PdfPTable tabellaArticoli;
		public iTextSharp.text.pdf.PdfPTable tabellaFirma;
		public iTextSharp.text.pdf.PdfPTable tabellaDateCreazioneReport;

		public string titolo_;
		/// <summary>
		/// Holds the title; the written file is this value plus ".pdf".
		/// </summary>
		public string nomeFile_ { get; set; }
		public ReportIntervento intervento_;
		/// <summary>
		/// Note text already split into pieces of at most 80 characters; addDettaglioIntervento
		/// paginates over the indexes of this list.
		/// </summary>
		readonly List<string> _notaDettaglioIntervento = new List<string>();
		public PdfWriter writer;
		/// <summary>
		/// Height of the last drawn page header (spacer, id and detail tables; the absolutely
		/// placed logo is not counted), recomputed whenever AddDocHeader runs.
		/// </summary>
		float _altezzaHeader;
		/// <summary>
		/// Vertical space taken on the current page once the hours section ends, header included;
		/// addTabellaArticoli uses it to decide where its table must break.
		/// </summary>
		float _altezzaRigheCosti;
		/// <summary>
		/// Vertical space taken on the current page once the materials section ends, header
		/// included; addDettaglioIntervento uses it to decide where its table must break.
		/// </summary>
		float _altezzaRigheArticoli;
		/// <summary>
		/// Labels in the requested language: taken from the cache when the code matches the current
		/// user's culture, otherwise loaded for that code.
		/// </summary>
		readonly IDictionary _labelDictionary;
		// This is the ReportPDF Constructor
		public ReportPDFSyraviaGermania(string titolo, ReportIntervento intervento, string codiceLingua) {//costruttore che crea il documento
			// The whole report is written and the file closed before the constructor returns.
			this.titolo_ = titolo;
			this.intervento_ = intervento;

			//modifica lingua
			_labelDictionary = codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture
				? GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua)
				: CacheUtility.LabelDictionary;
			this.document = new Document(PageSize.A4, 20f, 20f, 25f, 25f);//formato del documento pdf generato.
			string path = titolo_;
			this.nomeFile_ = path;
			// An earlier report with the same title is deleted before the new file is created.
			if (File.Exists(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, path + ".pdf"))) { //cancella report correnti
				File.Delete(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, path + ".pdf"));
			}
			this.output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, path + ".pdf"), FileMode.Create);//riferimwnto al file da creare
			this.writer = PdfWriter.GetInstance(this.document, this.output);//istanza del documento con riferimento al file da scrivere
			// PageEvent is assigned before Open, so its handlers are attached from the first page.
			PageEventHelper pageEventHelper = new PageEventHelper();
			this.writer.PageEvent = pageEventHelper;

			this.document.Open();
			/*Inizializzazione dei font del documento.*/
			this.titleFont = FontFactory.GetFont("Arial", 18f, Font.BOLD);
			this.subTitleFont = FontFactory.GetFont("Arial", 14f, Font.BOLD);
			this.boldTableFont = FontFactory.GetFont("Arial", 11f, Font.BOLD);
			this.boldTableFontL = FontFactory.GetFont("Arial", 13f, Font.BOLD);
			this.boldTableFontRED = FontFactory.GetFont("Arial", 10f, Font.BOLD, Color.RED);
			this.endingMessageFont = FontFactory.GetFont("Arial", 10f, Font.ITALIC);
			this.bodyFont = FontFactory.GetFont("Arial", 11f, Font.NORMAL);
			this.intestazioneFont = FontFactory.GetFont("Arial", 9f, Font.BOLD, Color.BLUE);
			this.smallBodyFont = FontFactory.GetFont("Arial", 8f, Font.NORMAL);
			this.smallBodyFontBold = FontFactory.GetFont("Arial", 10f, Font.BOLD);
			this.smallBodyFontIntestazione = FontFactory.GetFont("Arial", 7f, Font.NORMAL, Color.BLUE);

			// Order matters: the header sets _altezzaHeader, hours set _altezzaRigheCosti from it,
			// materials set _altezzaRigheArticoli from that, and the notes read it; each section
			// starts at row 0.
			this.AddDocHeader();

			this.addDettaglioOre(this.intervento_, 0);
			this.addTabellaArticoli(this.intervento_, 0);

			// Both notes are upper-cased and joined under their German headings, with a blank line
			// between them.
			var nota = " Einsatz-Anweisungen:\n" + this.intervento_.InterventoTestata.NotaXIntervento.ToUpper() + "\n\n" +
					 " Durchgeführte Aktivitäten:\n" + this.intervento_.InterventoTestata.NotaXLavorazione.ToUpper() + "\n";
			var notaList = nota.Split('\n').ToList();
			notaList.ForEach(x => {
				// Each line is cut into 80-character pieces: a 170-character line gives 80, 80 and
				// 10; an empty line gives no piece, so blank separator lines never become rows.
				for (int index = 0; index < x.Length; index += 80) {
					this._notaDettaglioIntervento.Add(x.Substring(index, Math.Min(80, x.Length - index)));
				}
			});
			this.addDettaglioIntervento(this.intervento_, 0);

			// Signature and date are added with no page check, below wherever the notes section
			// ended.
			this.addFirma(this.intervento_);
			this.addPrintDate(this.intervento_);
			// Closing the document writes the PDF out; the stream is closed after it.
			this.document.Close();
			this.output.Close();
		}//fine costruttore

		/// <summary>
		/// Draws the logo at a fixed position near the top left of the page (A4 is 842 pt tall), so
		/// it does not shift the table flow; nothing is drawn when no logo path is configured.
		/// </summary>
		public void addLogo() {
			var logoPath = GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);
			if (string.IsNullOrEmpty(logoPath)) {
				return;
			}
			Image img = Image.GetInstance(logoPath);
			img.SetAbsolutePosition(10.0f, 760.0f);
			// The horizontal and vertical scales differ (23% and 21%), so the logo is slightly
			// flattened.
			img.ScalePercent(23.0f, 21.0f);
			this.document.Add(img);
		}
		public void addDatiAziendali()//metodo per generare l'intestazione con i dati della ditta
			{
			// A borderless single-column table of fourteen empty rows that only adds vertical
			// space below the logo, so the following tables start under it; its height counts
			// toward _altezzaHeader.
			this.datiAziendali = new iTextSharp.text.pdf.PdfPTable(1) {
				HorizontalAlignment = 2,
				SpacingBefore = 10f,
				SpacingAfter = 10f,
				LockedWidth = true,
				TotalWidth = 480f
			};
			// Widths are relative, so the single column takes the whole 480 pt.
			this.datiAziendali.SetWidths(new float[] { 560f });
			this.datiAziendali.DefaultCell.Border = 0;

			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);
			this.datiAziendali.AddCell(string.Empty);

			this.document.Add(this.datiAziendali);
		}
		public void addIdIntervento(ReportIntervento intervento) //metodo per generare Intervento.
			{
			this.idIntervento = new iTextSharp.text.pdf.PdfPTable(1) {
				HorizontalAlignment = 2,
				SpacingBefore = 5f,
				SpacingAfter = 5f,
				LockedWidth = true,
				TotalWidth = 560f
			};
			this.idIntervento.DefaultCell.Border = 0;
			this.idIntervento.SetWidths(new float[] { 230f });

			// One right-aligned line with the intervention key and its planned start date.
			this.idIntervento.AddCell(new Phrase(string.Format("Service-Einsatz:      {0}     vom     {1}", intervento.InterventoTestata.PKRecord.ToString("ID"), intervento.InterventoTestata.DataInizioPianificazionePrevista.ToShortDateString()), this.boldTableFont));
			this.document.Add(this.idIntervento);
		}
		public void addDettaglioTestata(ReportIntervento intervento) //metodo per generare la testata del pdf.
			{//dettaglio dei dati dell'intervento
			// Two 280 pt columns fill left to right, so the cells below form these rows: customer
			// | ticket, order and technician; machine | counters; serial number | empty; then a
			// full-width row with the start and end dates. Borders are removed per cell so
			// neighbouring cells read as one box.
			this.dettaglioTestata = new iTextSharp.text.pdf.PdfPTable(2) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 560f
			};
			this.dettaglioTestata.SetWidths(new float[] { 280f, 280f });

			var cella0 = new iTextSharp.text.pdf.PdfPCell() { BorderWidthBottom = 0f, PaddingLeft = 5f };
			var phrase_0 = new iTextSharp.text.Phrase() {
				new Chunk(string.Format("Kunden:               {0}" , intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.Codice), this.boldTableFont),
				new Chunk(string.Format("\n{0}\n{1}\n\n{2}", intervento.ChiamataTestata.MacchinaChiamata.ClienteMacchina.RagioneSociale, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina, intervento.ChiamataTestata.MacchinaChiamata.IndirizzoMacchina.Comune), this.bodyFont),
			};
			cella0.AddElement(phrase_0);
			this.dettaglioTestata.AddCell(cella0);

			var cella1 = new iTextSharp.text.pdf.PdfPCell() { BorderWidthBottom = 0f, BorderWidthLeft = 0f };
			var phrase_1 = new iTextSharp.text.Phrase() {
				new Chunk(string.Format(" Ticket-Nummer - {0}  ", intervento.ChiamataTestata.PkChiamata), this.boldTableFont),
				new Chunk("com     ", this.bodyFont),
				new Chunk(intervento.ChiamataTestata.DataRegistrazione.ToShortDateString() + "\n", this.bodyFont),

				new Chunk(" Auftragsnummer - " + intervento.ChiamataTestata.Commessa.ToString("M") + "\n", this.boldTableFont),
				new Chunk(" Techniker:\n", this.bodyFont),
				new Chunk(" " + Ambiente.ambienteCorrente.UtenteCorrente.Descrizione, this.boldTableFont),
			};
			cella1.AddElement(phrase_1);
			this.dettaglioTestata.AddCell(cella1);

			var phrase_3 = new iTextSharp.text.Phrase() {
				new Chunk(" Maschine: ", this.bodyFont),
				new Chunk(string.Format("{0} - {1}", intervento.ChiamataTestata.MacchinaChiamata.Codice, intervento.ChiamataTestata.MacchinaChiamata.Descrizione), this.boldTableFont),
			};
			var cella3 = new iTextSharp.text.pdf.PdfPCell(phrase_3) { BorderWidthBottom = 0f };
			this.dettaglioTestata.AddCell(cella3);

			// A fixed 40 pt cell holds a nested three-column table, with labels in its first row
			// and the first three ValoreTotale values in its second, so ValoreTotale needs at
			// least three entries.
			var cella4 = new iTextSharp.text.pdf.PdfPCell() { FixedHeight = 40, PaddingTop = 0f, BorderWidthTop = 0f, BorderWidthLeft = 0f, BorderWidthBottom = 0f };
			var t = new iTextSharp.text.pdf.PdfPTable(3) { HorizontalAlignment = 5, LockedWidth = true, TotalWidth = 280f };
			t.SetWidths(new float[] { 93f, 93f, 93f });

			t.DefaultCell.Border = 1;
			t.DefaultCell.PaddingLeft = 0f;
			t.DefaultCell.PaddingRight = 0f;
			t.AddCell(new Phrase("  St Maschine", this.smallBodyFont));
			t.AddCell(new Phrase("  St Spindel 1", this.smallBodyFont));
			t.AddCell(new Phrase("  St Spindel 2", this.smallBodyFont));
			t.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[0].ToString(), this.bodyFont));
			t.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[1].ToString(), this.bodyFont));
			t.AddCell(new Phrase("            " + intervento.CentriDiLavoroIntervento.ValoreTotale[2].ToString(), this.bodyFont));

			cella4.AddElement(t);
			this.dettaglioTestata.AddCell(cella4);

			var phrase_2 = new iTextSharp.text.Phrase() {
				new Chunk(" Seriennummer:  ", this.bodyFont),
				new Chunk(string.Format("{0}", intervento.ChiamataTestata.MacchinaChiamata.LottoMacchina.ToString("L")), this.boldTableFont),
			};
			this.dettaglioTestata.AddCell(new iTextSharp.text.pdf.PdfPCell(phrase_2) { BorderWidthRight = 0f });

			var cella5 = new iTextSharp.text.pdf.PdfPCell(new Phrase()) { BorderWidthTop = 0f };
			this.dettaglioTestata.AddCell(cella5);

			// Colspan 2 makes this the full-width last row; its nested table splits it evenly
			// (400:400) between the start and end dates, with only a left border between them.
			var cella6 = new iTextSharp.text.pdf.PdfPCell() { Colspan = 2, Padding = 0f, BorderWidthTop = 0f };
			var t1 = new iTextSharp.text.pdf.PdfPTable(2);
			t1.SetWidths(new float[] { 400f, 400f });

			var cellaInizio = new iTextSharp.text.pdf.PdfPCell();
			var phraseInizio = new Phrase();
			cellaInizio.BorderWidth = 0f;
			cellaInizio.PaddingBottom = 5f;
			phraseInizio.Add(new Chunk("Einsatzbeginn:   " + intervento.InterventoTestata.DataInzizioPianificazione.ToShortDateString(), this.bodyFont));
			cellaInizio.AddElement(phraseInizio);
			t1.AddCell(cellaInizio);

			var cellaFine = new iTextSharp.text.pdf.PdfPCell();
			var phraseFine = new Phrase();
			cellaFine.BorderWidth = 0f;
			cellaFine.BorderWidthLeft = 1f;
			cellaFine.PaddingBottom = 5f;
			phraseFine.Add(new Chunk("     Einsatzende:   " + intervento.InterventoTestata.DataFinePianificazione.ToShortDateString(), this.bodyFont));
			cellaFine.AddElement(phraseFine);
			t1.AddCell(cellaFine);

			cella6.AddElement(t1);
			this.dettaglioTestata.AddCell(cella6);

			this.document.Add(this.dettaglioTestata);
		}
		public void AddDocHeader() { //metodo che inserisce l'intestazione - chiama i metodi addDatiAziendali(), addIdIntervento(), addDettaglioTestata()
			this.addLogo();
			this.addDatiAziendali();
			this.addIdIntervento(this.intervento_);
			this.addDettaglioTestata(this.intervento_);
			// The logo is not counted because it is placed absolutely; each call replaces the
			// three tables and this height.
			this._altezzaHeader = this.datiAziendali.TotalHeight + this.idIntervento.TotalHeight + this.dettaglioTestata.TotalHeight;
		}
		/// <summary>
		/// ultimaPosizione is the index of the first cost row to draw: 0 on the first call, and the
		/// first unprinted index on continuation pages.
		/// </summary>
		public void addDettaglioOre(ReportIntervento intervento, int ultimaPosizione) {
			int i = ultimaPosizione;
			var page = false;
			this.dettaglioOreMain = new PdfPTable(1) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 560
			};
			this.dettaglioOreMain.SetWidths(new float[] { 560f });
			this.dettaglioOreMain.DefaultCell.Border = 1;

			var cell = new PdfPCell() { PaddingTop = 0f, BorderWidthTop = 0f };
			// Six equal columns; the first holds only the section label in the heading row and
			// stays blank in data rows. The heading row is rebuilt on every page because t is new
			// on each call.
			var t = new PdfPTable(6) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 556f
			};
			t.SetWidths(new float[] { 93f, 93f, 93f, 93f, 93f, 93f });
			t.DefaultCell.Border = 1;
			t.DefaultCell.PaddingLeft = 0f;
			t.DefaultCell.PaddingRight = 0f;
			t.DefaultCell.PaddingBottom = 4;
			t.AddCell(new Phrase("Detail Stunden:", this.boldTableFont));
			t.AddCell("Datum Beginn");
			t.AddCell("Datum Ende");
			t.AddCell("Reisestunden");
			t.AddCell("Arbeitsstunden");
			t.AddCell("Kilometer");

			var lista2 = intervento.RigheCosti.Skip(ultimaPosizione);
			foreach (var item in lista2) {
				t.AddCell(string.Empty);
				// Both date columns print the same Data value of the cost row.
				t.AddCell(new Phrase(item.Data.ToShortDateString() ?? "", this.bodyFont));
				t.AddCell(new Phrase(item.Data.ToShortDateString() ?? "", this.bodyFont));
				// Only the first TIPO_ORE entry of the day is used: the travel cell shows outbound
				// then return times on two lines, and the work cell shows morning then afternoon;
				// missing times leave only the dash.
				var rigaOre = item.RigheCosti.FirstOrDefault(g => g.TipoRecord == "TIPO_ORE");
				if (rigaOre != null) {
					t.AddCell(new Phrase(
						(rigaOre.OraViaggioAndataInizio.HasValue ? rigaOre.OraViaggioAndataInizio.Value.ToShortTimeString() : string.Empty) +
						" - " +
						(rigaOre.OraViaggioAndataFine.HasValue ? rigaOre.OraViaggioAndataFine.Value.ToShortTimeString() : string.Empty) +
						" \n"
						+ (rigaOre.OraViaggioRitornoInizio.HasValue ? rigaOre.OraViaggioRitornoInizio.Value.ToShortTimeString() : string.Empty)
						+ " - " +
						(rigaOre.OraViaggioRitornoFine.HasValue ? rigaOre.OraViaggioRitornoFine.Value.ToShortTimeString() : string.Empty),
						this.bodyFont));
					t.AddCell(new Phrase(
						(rigaOre.OraLavoroMattinaInizio.HasValue ? rigaOre.OraLavoroMattinaInizio.Value.ToShortTimeString() : string.Empty) +
						" - " +
						(rigaOre.OraLavoroMattinaFine.HasValue ? rigaOre.OraLavoroMattinaFine.Value.ToShortTimeString() : string.Empty) +
						" \n"
						+ (rigaOre.OraLavoroPomeriggioInizio.HasValue ? rigaOre.OraLavoroPomeriggioInizio.Value.ToShortTimeString() : string.Empty)
						+ " - " +
						(rigaOre.OraLavoroPomeriggioFine.HasValue ? rigaOre.OraLavoroPomeriggioFine.Value.ToShortTimeString() : string.Empty),
						this.bodyFont));
				} else {
					// Without an hours entry, the travel and work cells stay empty to keep six
					// cells per row.
					t.AddCell(string.Empty);
					t.AddCell(string.Empty);
				}
				// Kilometres come only from the first TIPO_KM entry.
				var rigaKm = item.RigheCosti.FirstOrDefault(g => g.TipoRecord == "TIPO_KM");
				if (rigaKm != null) {
					t.AddCell(new Phrase("      " + rigaKm.Qta, this.bodyFont));
				} else {
					t.AddCell(string.Empty);
				}
				// The row is counted before the check, so the row that crossed the limit stays on
				// this page and i points to the next one. Example: with a 300 pt header, the table
				// may grow to 842 - 300 - 120 = 422 pt.
				i++;
				if (t.TotalHeight > this.document.PageSize.Height - this._altezzaHeader - 120f) {
					page = true;
					break;
				}
			}

			// A break that consumed the last row is treated as the normal end, so the totals are
			// added on this page even though the table already passed the limit.
			if (page && i != intervento.RigheCosti.Count) {
				cell.AddElement(t);
				this.dettaglioOreMain.AddCell(cell);
				this.document.Add(this.dettaglioOreMain);
				// Flushes the partial table, starts a new page with a fresh header and continues
				// from row i; the recursion ends at the call that prints the totals.
				this.document.NewPage();
				this.AddDocHeader();
				addDettaglioOre(intervento_, i);
			} else {
				t.AddCell(new Phrase("Gesamt:", this.boldTableFont));
				t.AddCell(string.Empty);
				t.AddCell(string.Empty);
				// Hours are printed as truncated total hours and two-digit minutes: 1 day, 2 h and
				// 5 min gives 26:05.
				t.AddCell(new Phrase(string.Format("{0}:{1}", Math.Truncate(intervento.TotaleOreViaggio.TotalHours), intervento.TotaleOreViaggio.Minutes.ToString("00")), this.boldTableFont));
				t.AddCell(new Phrase(string.Format("{0}:{1}", Math.Truncate(intervento.TotaleOreLavoro.TotalHours), intervento.TotaleOreLavoro.Minutes.ToString("00")), this.boldTableFont));
				t.AddCell(new Phrase("      " + intervento.TotaleKm.ToString(), this.bodyFont));
				cell.AddElement(t);
				this.dettaglioOreMain.AddCell(cell);
				this.document.Add(this.dettaglioOreMain);
				// Only the final call stores this, measured from the header of the page where the
				// totals were drawn.
				this._altezzaRigheCosti = this.dettaglioOreMain.TotalHeight + this._altezzaHeader;
			}
		}
		public void addTabellaArticoli(ReportIntervento intervento, int ultimaPosizione) //righe materiale
			{
			// When the hours section ended past 740 pt, the materials start on a new page under a
			// fresh header.
			if (ultimaPosizione == 0 && this._altezzaRigheCosti > 740) { //Vincolo di pagina.
				this.document.NewPage();
				this.AddDocHeader();
				this._altezzaRigheCosti = this._altezzaHeader;
			}
			// On continuation pages only the header sits above the table.
			if (ultimaPosizione != 0) {
				this._altezzaRigheCosti = this._altezzaHeader;
			}
			int i = ultimaPosizione;
			var page = false;
			this.tabellaArticoli = new PdfPTable(1) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 560
			};

			// Five columns with relative widths 80:210:40:30:30 across 556 pt, drawn without
			// borders.
			var t = new PdfPTable(5) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 556f,
				DefaultCell = { BorderWidthTop = 0 }
			};
			t.SetWidths(new float[] { 80f, 210f, 40f, 30f, 30f });

			t.DefaultCell.Border = 0;
			t.AddCell(new Phrase("Code-Nr.", this.smallBodyFontBold));
			t.AddCell(new Phrase("Beschreibung", this.smallBodyFontBold));
			t.AddCell(new Phrase("Einh.", this.smallBodyFontBold));
			t.AddCell(new Phrase("Mge.", this.smallBodyFontBold));
			t.AddCell(new Phrase("Defekt zurück", this.smallBodyFontBold));

			var lista = intervento.ListaMaterialePrelevato.Skip(ultimaPosizione);
			foreach (var item in lista) {
				t.AddCell(new Phrase(item.ArtPrelevato.Codice, this.smallBodyFont));
				t.AddCell(new Phrase(item.ArtPrelevato.Descrizione, this.smallBodyFont));
				t.AddCell(new Phrase(item.ArtPrelevato.UM, this.smallBodyFont));
				t.AddCell(new Phrase(item.Qta1XReport.ToString(), this.smallBodyFont));
				// The last column is the returned-defective quantity, shown under "Defekt zurück".
				t.AddCell(new Phrase(item.Qta2XReport.ToString(), this.smallBodyFont));

				i++;
				// Same break rule as the hours, but with a 100 pt margin below the space already
				// taken by the header and hours.
				if (t.TotalHeight > this.document.PageSize.Height - this._altezzaRigheCosti - 100f) {
					page = true;
					break;
				}
			}
			// As with the hours, a break at the last item is handled as the end; here the inner
			// table is added directly as a cell, with no wrapper cell.
			if (page && i != intervento.ListaMaterialePrelevato.Count) {
				this.tabellaArticoli.AddCell(t);
				this.document.Add(this.tabellaArticoli);
				this.document.NewPage();
				this.AddDocHeader();
				addTabellaArticoli(intervento_, i);
			} else {
				this.tabellaArticoli.AddCell(t);
				this.document.Add(this.tabellaArticoli);
				// Stored for the notes section; after a continuation page, _altezzaRigheCosti was
				// reset to the header height, so this reflects the last page.
				this._altezzaRigheArticoli = this.tabellaArticoli.TotalHeight + this._altezzaRigheCosti;
			}
		}
		public void addDettaglioIntervento(ReportIntervento intervento, int ultimaPosizione) {
			// When the materials ended past 740 pt, the notes start on a new page under a fresh
			// header.
			if (ultimaPosizione == 0 && this._altezzaRigheArticoli > 740) { //Vincolo di pagina.
				this.document.NewPage();
				this.AddDocHeader();
				this._altezzaRigheArticoli = this._altezzaHeader;
			}
			if (ultimaPosizione != 0) {
				this._altezzaRigheArticoli = this._altezzaHeader;
			}

			int i = ultimaPosizione;
			var page = false;

			this.dettaglioIntervento = new PdfPTable(1) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 560
			};
			this.dettaglioIntervento.SetWidths(new float[] { 560f });
			this.dettaglioIntervento.DefaultCell.Border = 1;

			var cell = new PdfPCell();
			var t = new PdfPTable(1) {
				HorizontalAlignment = 2,
				LockedWidth = true,
				TotalWidth = 556
			};
			t.DefaultCell.Border = 0;

			// Indexes refer to the 80-character pieces; each piece becomes one borderless bold
			// row.
			var lista3 = _notaDettaglioIntervento.Skip(ultimaPosizione);
			foreach (var item in lista3) {
				t.AddCell(new Phrase(item, this.boldTableFont));
				i++;
				// Breaks once the notes table passes the page height minus the space used above it
				// and a 100 pt margin.
				if (t.TotalHeight > this.document.PageSize.Height - this._altezzaRigheArticoli - 100f) {
					page = true;
					break;
				}
			}
			if (page && i != _notaDettaglioIntervento.Count) {
				cell.AddElement(t);
				this.dettaglioIntervento.AddCell(cell);
				this.document.Add(this.dettaglioIntervento);
				document.NewPage();
				AddDocHeader();
				// Continues from the first piece not yet printed.
				addDettaglioIntervento(intervento_, ultimaPosizione: i);
			} else {
				cell.AddElement(t);
				this.dettaglioIntervento.AddCell(cell);
				this.document.Add(this.dettaglioIntervento);
			}
		}

		private void addFirma(ReportIntervento intervento) {
			// Looks up the signature by elaboration id and progressive; nothing is drawn when none
			// is stored.
			var firma = Ambiente.ambienteCorrente.AssistenzaTecnicaDAL.GetFirmaIntervento(intervento.InterventoTestata.IdElaborazione, intervento.InterventoTestata.ProgressivoElaborazione);
			if (firma != null) {
				this.tabellaFirma = new iTextSharp.text.pdf.PdfPTable(2) {
					HorizontalAlignment = 2,
					LockedWidth = true,
					TotalWidth = 560f
				};
				// A 450 pt label column and a 110 pt signature column; the facing borders are
				// removed so the two cells form one box.
				this.tabellaFirma.SetWidths(new float[] { 450f, 110f });
				this.tabellaFirma.DefaultCell.Border = 1;

				var cellaTestoFirmaCliente = new iTextSharp.text.pdf.PdfPCell() { BorderWidthRight = 0f, HorizontalAlignment = 0 };
				var phraseTestoFirmaCliente = new iTextSharp.text.Phrase() {
					new Chunk(" Unterschrift des Kunden:", this.boldTableFont)
				};
				cellaTestoFirmaCliente.AddElement(new Phrase(phraseTestoFirmaCliente));
				this.tabellaFirma.AddCell(cellaTestoFirmaCliente);

				var cellaFirmaCliente = new iTextSharp.text.pdf.PdfPCell() { BorderWidthLeft = 0f, HorizontalAlignment = 0 };
				var img = Image.GetInstance(firma);
				// The signature is forced to 100 x 60 pt, whatever its proportions.
				img.ScaleAbsolute(100f, 60f);
				cellaFirmaCliente.AddElement(img);
				this.tabellaFirma.AddCell(cellaFirmaCliente);

				this.document.Add(this.tabellaFirma);
			}
		}

		private void addPrintDate(ReportIntervento intervento) {
			// MinValue means no update date is set, and then the line is left out.
			if (intervento.InterventoTestata.DataUltimoAggiornamento != DateTime.MinValue) {
				this.tabellaDateCreazioneReport = new PdfPTable(1) {
					HorizontalAlignment = 1,
					SpacingBefore = 10f,
					SpacingAfter = 10f,
					LockedWidth = true,
					TotalWidth = 480f
				};
				tabellaDateCreazioneReport.SetWidths(new float[] { 480f });
				tabellaDateCreazioneReport.DefaultCell.Border = 0;
				// The date uses the current culture's default date-time format.
				var p = new PdfPCell(new Phrase($"Erstellungsdatum des Berichts: {intervento.InterventoTestata.DataUltimoAggiornamento}", this.boldTableFont)) {
					Border = 0,
					HorizontalAlignment = 0,
					VerticalAlignment = Element.ALIGN_BOTTOM,
				};
				tabellaDateCreazioneReport.AddCell(p);
				this.document.Add(tabellaDateCreazioneReport);
			}
		}
	}
}
