/*
 * Builds two PDF reports with iTextSharp, a new-customer form and a customer account statement,
 * and exposes a facade that resolves a language and delegates to report generators. Both generator
 * classes do all their work in the constructor. Each one picks a label dictionary, creates the
 * output file under the environment's base directory and attaches a page event helper before
 * opening the document. It then adds the logo, title and content, and closes the document before
 * the stream. GeneraPDF's methods default the language to the current user's culture, construct
 * the matching generator and hand back only its file name, so callers locate the finished file on
 * disk themselves.
 */
namespace Login.BraneLio.PdfViewer.iOSu
{
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;

    using iTextSharp.text;
    using iTextSharp.text.pdf;

    using Login.BraneLio.BLL;
    using Login.BraneLio.Share;
    using Login.BraneLio.Entity;
    using Login.BraneLio.Utility;
    using PDFTextViewer.iOS;

    /// <summary>
    /// Writes the new-customer form PDF entirely inside its constructor. Once construction returns,
    /// the file is complete and closed, and the public fields only expose the objects that were
    /// used.
    /// </summary>
    public class PdfSchedaNuovoCliente
    {
        /// <summary>
        /// The document, writer and output stream are created together in the constructor. The
        /// writer binds the document to the stream, so all three must stay paired until both closes
        /// run.
        /// </summary>
        public Document document = default(Document);
        public PdfPTable table = default(PdfPTable);
        public Stream output = default(Stream);

        public PdfWriter writer;

        public Font titleFont = default(Font);
        public Font subTitleFont = default(Font);
        public Font boldTableFont = default(Font);
        public Font boldTableFontRED = default(Font);
        public Font endingMessageFont = default(Font);
        public Font bodyFont = default(Font);

        public Font redBoltFont = default(Font);
        public Font greenBoltFont = default(Font);
        public Font boldFont = default(Font);

        public List<FieldGUI> listFieldGUI { get; set; }

        public string nomeFile = default(string);
        public Font font12Black;
        /// <summary>
        /// Labels in the requested language, used only for the field table. The title and agent
        /// line go through the static GetLabel, which reads the cached dictionary instead.
        /// </summary>
        private readonly IDictionary _labelDictionary;
        /// <summary>
        /// Order matters: labels and file name come first, then the stream and writer, then the
        /// page event, then Open. Fonts are assigned after Open but before any content that uses
        /// them. Any exception thrown here leaves the stream unclosed and the file partly written.
        /// </summary>
        public PdfSchedaNuovoCliente(List<FieldGUI> listFieldGUI, string codiceLingua)
        {
            this.listFieldGUI = listFieldGUI;
            // A language other than the user's culture triggers a fresh label load for that
            // language. The user's own culture reuses the cached dictionary without loading again.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            else
                _labelDictionary = CacheUtility.LabelDictionary;

            // istanzio oggetto e imposto reolore pagina a A4
            document = new Document(PageSize.A4, 20, 20, 25, 25);
            DateTime now = DateTime.Today.ToLocalTime();
            // Day, month and year are joined with no separators or zero padding. The returned name
            // has no ".pdf" extension, although the file on disk does.
            nomeFile = "SchedaNuovoCliente_" + now.Day.ToString() + now.Month.ToString() + now.Year.ToString();

            // FileMode.Create truncates any existing file of the same name; the stream is handed
            // to the writer and closed after the document.
            output = new System.IO.FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, this.nomeFile + ".pdf"), System.IO.FileMode.Create);

            // assegno a padre classe cntorollo del layout
            writer = PdfWriter.GetInstance(this.document, this.output);

            // assegno la classe per cotnrollo del plan di foglio
            PageEventHelper pageEventHelper = new PageEventHelper();
            // The page event is attached before document.Open so that it also applies to the first
            // page.
            writer.PageEvent = pageEventHelper; 

            // apro document per la stampa
            document.Open();

            #region Assegnazione attributi font

            // Every font uses the Arial family with sizes fixed here. Only titleFont, font12Black
            // and bodyFont are passed on in this class.
            titleFont = FontFactory.GetFont("Arial", 16, Font.BOLD);
            subTitleFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 8, Font.BOLD);
            boldTableFontRED = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            endingMessageFont = FontFactory.GetFont("Arial", 10, Font.ITALIC);
            bodyFont = FontFactory.GetFont("Arial", 10, Font.NORMAL);
            boldFont = FontFactory.GetFont("Arial", 14, Font.BOLD);

            redBoltFont = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);

            font12Black = FontFactory.GetFont("Arial", 12, Font.NORMAL, Color.BLACK);
            #endregion
            // The helper methods return the document, and the field is reassigned each time so
            // later additions go to whatever they return.
            document = PDFTextViewer.iOS.Utility_PDF.addLogoA4(document, GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente));
            // Title text comes from the static GetLabel with section "SchedaCliente". If no label
            // is found, the upper-cased code is printed instead.
            document = PDFTextViewer.iOS.Utility_PDF.addTitoloA4(document, GetLabel("SchedaCliente","SchedaNuovoCliente"), titleFont, font12Black);
            // The agent line is added only when the current user has an agent, and it is
            // right-aligned below the title.
            if (Ambiente.ambienteCorrente.UtenteCorrente.Agente != null)
            {
                iTextSharp.text.Paragraph paragrafo2 = new iTextSharp.text.Paragraph(GetLabel("SchedaCliente","Agente") + " " + Ambiente.ambienteCorrente.UtenteCorrente.Agente +  "", bodyFont);
                paragrafo2.SetAlignment("Right");
                document.Add(paragrafo2);
            }
            // Field rows are rendered with _labelDictionary, so they follow the requested language
            // even when the title does not.
            document = PDFTextViewer.iOS.Utility_PDF.addTableFieldGUI(listFieldGUI, document, bodyFont, this._labelDictionary);

            // Closing the document ends the PDF and closing output releases the file; the caller only
            // receives nomeFile, so nothing may be added after this point.
            document.Close();
            output.Close();

        }
        /// <summary>
        /// Looks up a label under the key built from the last two dot-separated parts of p and
        /// code. The lookup always uses the cached dictionary, whatever the requested language.
        /// </summary>
        public static string GetLabel(string p, string code)
        {
            // Joining p and code with a dot guarantees at least two parts, so the branch below
            // always runs. For example, ("SchedaCliente","Agente") splits into two parts and gives
            // the key "SchedaCliente.Agente".
            string[] p_splitted = $"{p}.{code}".Split('.');
            if (p_splitted.Length > 1)
            {
                // With a dotted section such as p = "A.B" and code "C", the split gives three
                // parts and the key becomes "B.C". Any earlier prefix is dropped.
                string fullKeyCode = $"{p_splitted[p_splitted.Length - 2]}.{p_splitted[p_splitted.Length - 1]}";
                string _l = GestioneUtility.GetLabel(Ambiente.ambienteCorrente, fullKeyCode, CacheUtility.LabelDictionary, false);
                if (!string.IsNullOrEmpty(_l))
                    return _l;
            }
            // A missing or empty label falls back to the code in upper case, so
            // ("SchedaCliente","Agente") prints "AGENTE" when no label exists.
            return code.ToUpper();
        }
    }
    /// <summary>
    /// Writes the customer account statement PDF in its constructor: logo, title, customer details,
    /// then a six-column table of movement rows, per-item balances and a grand total.
    /// </summary>
    public class PDFEstrattoConto
    {
        public Cliente cliente_;
        public List<RigaEstrattoConto> objects { get; set; }

        public Document document = default(Document);
        public PdfPTable datiClienteTable = default(PdfPTable);
        public PdfPTable estrattoContoTable = default(PdfPTable);

        public Stream output = default(Stream);

        public PdfWriter writer;

        public Font titleFont = default(Font);
        public Font subTitleFont = default(Font);
        public Font boldTableFont = default(Font);
        public Font boldTableFontRED = default(Font);
        public Font endingMessageFont = default(Font);
        public Font bodyFont = default(Font);

        public Font redBoltFont = default(Font);
        public Font greenBoltFont = default(Font);
        public Font boldFont = default(Font);

        /// <summary>
        /// Never assigned in this class, so it stays null.
        /// </summary>
        public Esposizione esposizione_;

        public string nomeFile = default(string);
        public Font font12Black;

        private readonly IDictionary _labelDictionary;
        /// <summary>
        /// Order matters here too: the stream, writer and page event are set up before Open, and
        /// the fonts are assigned before the table code reads boldTableFont and bodyFont.
        /// </summary>
        public PDFEstrattoConto(Cliente cliente, List<RigaEstrattoConto> righeEstrattoconto, string codiceLingua)
        {


            objects = righeEstrattoconto;
            cliente_ = cliente;

            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            else
                _labelDictionary = CacheUtility.LabelDictionary;

            // istanzio oggetto e imposto reolore pagina a A4
            document = new Document(PageSize.A4, 20, 20, 25, 25);
            DateTime now = DateTime.Today.ToLocalTime();
            // The file name embeds the customer code, so cliente must not be null. A null customer
            // throws here, before any file is created.
            nomeFile = "EstrattoConto_Cliente_" + cliente_.Codice + "_" + now.Day.ToString() + now.Month.ToString() + now.Year.ToString();

            output = new System.IO.FileStream(System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, this.nomeFile + ".pdf"), System.IO.FileMode.Create);

            // assegno a padre classe cntorollo del layout
            writer = PdfWriter.GetInstance(this.document, this.output);

            // assegno la classe per cotnrollo del plan di foglio
            PageEventHelper pageEventHelper = new PageEventHelper();
            writer.PageEvent = pageEventHelper;


            // apro document per la stampa
            document.Open();

            #region Assegnazione attributi font

            titleFont =  FontFactory.GetFont("Arial", 18, Font.BOLD);
            subTitleFont =   FontFactory.GetFont("Arial", 14, Font.BOLD);
            boldTableFont =  FontFactory.GetFont("Arial", 10, Font.BOLD);
            boldTableFontRED =   FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            endingMessageFont =  FontFactory.GetFont("Arial", 10, Font.ITALIC);
            bodyFont =  FontFactory.GetFont("Arial", 10, Font.NORMAL);
            boldFont =  FontFactory.GetFont("Arial", 14, Font.BOLD);

            redBoltFont =  FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            greenBoltFont =  FontFactory.GetFont("Arial", 14, Font.BOLD, Color.GREEN);

            font12Black = FontFactory.GetFont("Arial", 12, Font.NORMAL, Color.BLACK);
            #endregion
            document = PDFTextViewer.iOS.Utility_PDF.addLogoA4(document, GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente));
            // This title uses the instance label dictionary, so unlike the new-customer form it
            // follows the requested language.
            document = PDFTextViewer.iOS.Utility_PDF.addTitoloA4(document, PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.EstrattoContoCliente", _labelDictionary), titleFont, font12Black);
            document = PDFTextViewer.iOS.Utility_PDF.addInfoCliente(document, cliente_, boldTableFont, subTitleFont, codiceLingua);
            // Reads the objects property set above, not the cliente argument, to fill the table.
            addEstrattoContoCliente(cliente_);
            document.Close();
            output.Close();
        }

        /// <summary>
        /// Builds the statement table and adds it to the document. The cliente parameter is not
        /// read here.
        /// </summary>
        public void addEstrattoContoCliente(Cliente cliente)
        {
            // An empty list adds no table at all, so the PDF holds only the logo, title and
            // customer details. A null list throws.
            if (objects.Count > 0)
            {
                #region Colonne dinamiche, in base ai campi disponibili
                // prevedo la possibilità che il dettaglio varie da stampa a stampa
                estrattoContoTable = new PdfPTable(6);
                estrattoContoTable.HorizontalAlignment = Element.ALIGN_CENTER;
                estrattoContoTable.SpacingBefore = 10f;
                estrattoContoTable.SpacingAfter = 10f;
                estrattoContoTable.LockedWidth = true;
                // With LockedWidth, TotalWidth sets the table width in points. The relative widths
                // below sum to 70+60+195+70+70+95 = 560, so each value maps directly to points.
                estrattoContoTable.TotalWidth = 560f;
                // DefaultCell settings apply only to cells added as a Phrase, so data rows get no
                // border and right alignment. The header cells below are built as PdfPCell and
                // keep iTextSharp's default border.
                estrattoContoTable.DefaultCell.Border = 0;
                estrattoContoTable.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                estrattoContoTable.SetWidths(new float[] { 70f ,60f,195f,70f,70f,95f});
                // Six header cells fill exactly one row of the six-column table. Every later row
                // must also add cells or colspans summing to six to stay aligned.
                var Data = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.Data", _labelDictionary), boldTableFont)) { HorizontalAlignment = Element.ALIGN_CENTER };
                estrattoContoTable.AddCell(Data);
                var Causale = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.CausaleAnno", _labelDictionary), boldTableFont)) { HorizontalAlignment = Element.ALIGN_CENTER };
                estrattoContoTable.AddCell(Causale);
                var Documento = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.Dcoumento", _labelDictionary), boldTableFont)){ HorizontalAlignment = Element.ALIGN_CENTER };
                estrattoContoTable.AddCell(Documento);
                var Numero = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.Numero", _labelDictionary), boldTableFont)){ HorizontalAlignment = Element.ALIGN_CENTER };
                estrattoContoTable.AddCell(Numero);
                var Scadenza = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.Scadenza", _labelDictionary), boldTableFont)){ HorizontalAlignment = Element.ALIGN_CENTER };
                estrattoContoTable.AddCell(Scadenza);
                var Importo = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.Importo", _labelDictionary), boldTableFont)){ HorizontalAlignment = Element.ALIGN_CENTER };
                estrattoContoTable.AddCell(Importo);
                // Only balance rows add to the grand total. With two balance rows of 100 and -40,
                // totale becomes 60, while plain movement rows add nothing.
                decimal totale = 0;
                foreach (RigaEstrattoConto rigaEstrattoConto in objects)
                {
                    // A row whose display type matches neither enum value is skipped entirely.
                    if (rigaEstrattoConto.TipoVisualizzazione == Convert.ToInt16(EnumTipoVisualizzazioneEC.Riga))
                    {
                        addRiga(rigaEstrattoConto);
                    }
                    else if (rigaEstrattoConto.TipoVisualizzazione == Convert.ToInt16(EnumTipoVisualizzazioneEC.Saldo))
                    {
                        addSaldoPartita(rigaEstrattoConto);
                        totale += rigaEstrattoConto.Ammontare;
                    }
                }
                // The totals row is appended before the table is added, because an iTextSharp
                // table is rendered from the cells it holds at the moment of Add.
                addTotali(totale);
                document.Add(estrattoContoTable);
                #endregion
            }
        }
        /// <summary>
        /// Adds one movement row of six Phrase cells. The repeated type check makes the method add
        /// nothing when it is called with a balance row.
        /// </summary>
        public void addRiga(RigaEstrattoConto rigaEstrattoConto)
        {

            if (rigaEstrattoConto.TipoVisualizzazione == Convert.ToInt16(EnumTipoVisualizzazioneEC.Riga))
            {

                // Both dates are read through .Value, so a movement row with no registration or
                // due date throws InvalidOperationException and the document is left unfinished.
                estrattoContoTable.AddCell(new Phrase(rigaEstrattoConto.DataRegistrazioneMovimentoContabile.Value.ToShortDateString(), bodyFont));
                // The second column combines the item suffix and year separated by a space.
                estrattoContoTable.AddCell(new Phrase(rigaEstrattoConto.SuffissoPartita + " " + rigaEstrattoConto.AnnoPartita.ToString(), bodyFont));
                estrattoContoTable.AddCell(new Phrase(rigaEstrattoConto.DescrizioneMovimentoContabile, bodyFont));
                estrattoContoTable.AddCell(new Phrase(rigaEstrattoConto.NumeroPartita.ToString(), bodyFont));
                estrattoContoTable.AddCell(new Phrase(rigaEstrattoConto.DataScadenza.Value.ToShortDateString(), bodyFont));
                estrattoContoTable.AddCell(new Phrase(Format.FormatValuta(rigaEstrattoConto.Ammontare), bodyFont));
            }
        }
        /// <summary>
        /// Adds a balance block for one item: a row of 3 + 2 + 1 columns, then a full-width spacer
        /// row. Both rows total six columns, so the next row starts in column one.
        /// </summary>
        public void addSaldoPartita(RigaEstrattoConto rigaEstrattoConto)
        {

            if (rigaEstrattoConto.TipoVisualizzazione == Convert.ToInt16(EnumTipoVisualizzazioneEC.Saldo))
            {
                // Border value 1 is iTextSharp's top border, which draws a line above the balance
                // row across all three cells.
                PdfPCell emptyCell = new PdfPCell()
                {
                    Colspan = 3,
                    Border = 1
                };
                estrattoContoTable.AddCell(emptyCell);
                // The label is concatenated directly with the item number and year. Any separator
                // before the number must come from the label text itself.
                PdfPCell totale = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.TotaleSaldo", _labelDictionary)+ rigaEstrattoConto.NumeroPartita.ToString()+" - "+ rigaEstrattoConto.AnnoPartita.ToString() , boldTableFont))
                {
                    Colspan = 2,
                    Border = 1
                };
                estrattoContoTable.AddCell(totale);

                PdfPCell saldo = new PdfPCell(new Phrase(Format.FormatValuta(rigaEstrattoConto.Ammontare), boldTableFont))
                {
                    Colspan = 1,
                    Border = 1
                };
                estrattoContoTable.AddCell(saldo);
                // The spacer holds a single space so the row gets a text line's height and does
                // not collapse.
                PdfPCell emptyCell2 = new PdfPCell(new Phrase(" ", boldTableFont))
                {
                    HorizontalAlignment = Element.ALIGN_RIGHT,
                    Colspan = 6
                };
                estrattoContoTable.AddCell(emptyCell2);
            }
        }
        /// <summary>
        /// Closes the table with a full-width spacer, then a five-column label row and the amount
        /// in the sixth column. totale is formatted as currency.
        /// </summary>
        public void addTotali(decimal totale)
        {

            PdfPCell emptyCell = new PdfPCell(new Phrase(" ", boldTableFont))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                Colspan = 6
            };
            estrattoContoTable.AddCell(emptyCell);
            // A five-column span pushes the label up against the amount cell, and right alignment
            // keeps the two adjacent.
            PdfPCell textC = new PdfPCell(new Phrase(PDFTextViewer.iOS.Utility_PDF.GetLabel("PDFEstrattoConto.TotaleGenerale", _labelDictionary), boldTableFont))
            {
                HorizontalAlignment = Element.ALIGN_RIGHT,
                Colspan = 5
            };
            estrattoContoTable.AddCell(textC);

            PdfPCell totaleC = new PdfPCell(new Phrase(Format.FormatValuta(totale), boldTableFont)) { HorizontalAlignment = Element.ALIGN_RIGHT };
            estrattoContoTable.AddCell(totaleC);

        }
    }
    /// <summary>
    /// Each method resolves the language, constructs a generator whose constructor writes the file,
    /// and returns the name that generator exposes.
    /// </summary>
    public class GeneraPDF : IGeneraPDF
    {
        public string CopiaCommisionePDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, bool isMostraLordoEScontiOSoloNetto, bool isVisualizzaBarcode, bool isOrdineDiReso, bool isStampaConsegnato, bool isStampaSaldato, bool isStampaResiduo, bool isStampaEvadibile,string codiceLingua=null)
        {
            // A null or empty language code falls back to the current user's culture. The same
            // rule is repeated in every method of this class.
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            Login.PDFTextViewer.iOS.CopiaCommisionePDF copiaCommisionePDF = new PDFTextViewer.iOS.CopiaCommisionePDF(titolo, testata, righeOrdine, isPreventivo, isInoltrato, isMostraLordoEScontiOSoloNetto, isVisualizzaBarcode, isOrdineDiReso, isStampaConsegnato, isStampaSaldato, isStampaResiduo, isStampaEvadibile, _l);
            return copiaCommisionePDF.nomeFile_;
        }

        public string CopiaCommissioneConFotoPDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, bool isMostraLordoEScontiOSoloNetto, bool isVisualizzaBarcode, bool isOrdineDiReso, bool isStampaConsegnato, bool isStampaSaldato, bool isStampaResiduo, bool isStampaEvadibile,string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            Login.PDFTextViewer.iOS.CopiaCommissioneConFotoPDF copiaCommisionePDF = new PDFTextViewer.iOS.CopiaCommissioneConFotoPDF(titolo, testata, righeOrdine, isPreventivo, isInoltrato, isMostraLordoEScontiOSoloNetto, isVisualizzaBarcode, isOrdineDiReso, isStampaConsegnato, isStampaSaldato, isStampaResiduo, isStampaEvadibile, _l);
            return copiaCommisionePDF.nomeFile_;
        }

        public string Offerta_ListinoPDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isStampaConFoto, bool isVisualizzaSoloNetto, bool isVisualizzaBarcode,string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            Offerta_ListinoPDF copiaCommisionePDF = new Offerta_ListinoPDF(titolo, testata, righeOrdine, isStampaConFoto, isVisualizzaSoloNetto, isVisualizzaBarcode, _l);
            return copiaCommisionePDF.nomeFile_;
        }

        public string ReportPDFSyravia(string titolo, ReportIntervento intervento, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            Login.PDFTextViewer.iOS.ReportPDFSyravia copiaCommisionePDF = new PDFTextViewer.iOS.ReportPDFSyravia(titolo, intervento,_l);
            return copiaCommisionePDF.nomeFile_;
        }
        public string PDFEsposizione(Cliente cliente, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            return new PDFTextViewer.iOS.PDFEsposizione(cliente,_l).nomeFile;
        }
        public string PDFEstrattoConto(Cliente cliente, List<RigaEstrattoConto> righeEstrattoconto, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;

            // Returns the name without ".pdf", even though the file was written with that
            // extension under the base directory.
            return new PDFEstrattoConto(cliente, righeEstrattoconto, _l).nomeFile;
        }
        public string PDFScadenziario(Cliente cliente, DateTime? DataDocDa, DateTime? DataDocA, DateTime? DataScaDa, DateTime? DataScaA, string codTipoScadenza, bool? scadutiODascadere, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            return new Login.PDFTextViewer.iOS.PDFScadenziario(cliente, DataDocDa, DataDocA, DataScaDa, DataScaA, codTipoScadenza, scadutiODascadere,_l).nomeFile;
        }
        public string PdfSchedaNuovoCliente(List<FieldGUI> listFieldGUI, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            // Returns the name without ".pdf", in the same way as the account statement.
            return new PdfSchedaNuovoCliente(listFieldGUI, _l).nomeFile;
        }
        public string StampaSaldoOrdinePDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, string filtroSelezionato,  string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            // The generator receives a fixed title and fixed flags, false and true, so titolo,
            // isPreventivo and isInoltrato have no effect on this output.
            Login.PDFTextViewer.iOS.StampaSaldoOrdinePDF copiaCommisionePDF = new PDFTextViewer.iOS.StampaSaldoOrdinePDF("Tracking Ordine", testata, righeOrdine, false, true, filtroSelezionato,_l);
            return copiaCommisionePDF.nomeFile_;
        }
        public string PDFMescolaJolly(DistintaBase db, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            var pdfGenerator = new Login.PDFTextViewer.iOS.PDFMescolaJolly(db,_l);
            return pdfGenerator.nomeFile_;
        }

        public string PDFSyravia(string titolo, ReportIntervento intervento, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            var copiaCommisionePDF = new PDFTextViewer.iOS.ReportPDFSyravia(titolo, intervento, _l);
            return copiaCommisionePDF.nomeFile_;
        }


        public string PDFSyravia2(string titolo, ReportIntervento intervento, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            ReportPDFSyravia2 copiaCommisionePDF = new ReportPDFSyravia2(titolo, intervento, _l);
            return copiaCommisionePDF.nomeFile_;
        }
        public string PDFSyravia3(string titolo, ReportIntervento intervento, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            // Generators are chosen by exact match on the installation code. Any other code,
            // including null, falls through to the last branch.
            if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione == "MF2006")
            {
                var reportPDFSyraviaFrancia = new ReportPDFSyraviaFrancia(titolo, intervento, _l);
                return reportPDFSyraviaFrancia.nomeFile_;
            }
            else if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione == "MG0603")
            {
                var reportPDFSyraviaGermania = new ReportPDFSyraviaGermania(titolo, intervento, _l);
                return reportPDFSyraviaGermania.nomeFile_;
            }
            else if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione == "MU2402")
            {
                var reportPDFSyraviaUSA = new ReportPDFSyraviaUSA(titolo, intervento, _l);
                return reportPDFSyraviaUSA.nomeFile_;
            }
            else
            {
                var copiaCommisionePDF = new ReportPDFSyravia3(titolo, intervento, _l);
                return copiaCommisionePDF.nomeFile_;
            }
        }



        public string PDFOrdinePeltetec(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, bool isMostraLordoEScontiOSoloNetto, bool isVisualizzaBarcode, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            // Only the title, header, rows, estimate and forwarded flags are passed on. The
            // net-only and barcode arguments do not reach the generator.
            PDFOrdinePeltetec copiaCommisionePDF = new PDFOrdinePeltetec(titolo, testata, righeOrdine, isPreventivo, isInoltrato, _l);
            return copiaCommisionePDF.nomeFile_;
        }

        public string PDFListaIncassi(string titolo, Agente agente, string codiceInternoCliente, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            ListaIncassiPDF2 copiaCommisionePDF = new ListaIncassiPDF2(titolo, agente, codiceInternoCliente, _l);
            // This generator exposes its name through NomeFile rather than nomeFile_ or nomeFile.
            return copiaCommisionePDF.NomeFile;
        }

        public string PDFSegnalazioni(List<FieldGUI> listFieldGUI, ObjClassInstance classInstance, ClienteRidotto cliente, string agente, string codiceLingua = null)
        {
            string _l = string.IsNullOrEmpty(codiceLingua) ? Ambiente.ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            return new PDFSegnalazioni(listFieldGUI, classInstance, cliente, agente, _l).nomeFile;
        }
    }
}
