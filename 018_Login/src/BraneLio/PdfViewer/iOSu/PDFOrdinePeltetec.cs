/*
 * Builds an order PDF with iTextSharp entirely inside the constructor, writing it to a file in the
 * application's base directory named from the title and a new GUID. The constructor opens the
 * document and draws the letterhead, the client and destination box, the title line and the
 * document-data grid in that order. It then hands the order lines to CreaListTable and closes the
 * document and the stream. Lines accumulate in the shared HeaderTable field, and after each
 * printed line ControllaAltezza compares the table height with 460 points. It then either pads the
 * table and closes it with the totals block, or closes it, starts a new page and redraws every
 * heading section before a fresh line table. Every section table is locked to a width of 560
 * points on an A4 page with no side margins.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Login.BraneLio.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Login.BraneLio.PdfViewer.iOSu
{
    /// <summary>
    /// All work is done while the object is constructed, so by the time the constructor returns the
    /// file is complete and closed. Its path is the base directory joined with nomeFile_ plus
    /// ".pdf".
    /// </summary>
    public class PDFOrdinePeltetec
    {
        /// <summary>
        /// The iTextSharp document all sections are added to; it is opened and closed inside the
        /// constructor.
        /// </summary>
        public Document document;
        /// <summary>
        /// File stream the writer targets; the constructor closes it right after the document.
        /// </summary>
        public Stream output;
        public iTextSharp.text.Font titleFont;
        public iTextSharp.text.Font boldTableFont;
        public iTextSharp.text.Font intestazioneFont;
        public iTextSharp.text.Font font8Bold;
        public iTextSharp.text.Font font8;
        public iTextSharp.text.Font font7;   
        public iTextSharp.text.Font titleFontRed;
        /// <summary>
        /// Section tables are kept in fields and rebuilt on every page, because ControllaAltezza
        /// calls the Add* methods again after a page break.
        /// </summary>
        public PdfPTable Intestazione;
        public PdfPTable ClienteEIndirizzoConsegna;
        public PdfPTable Titolo;
        public PdfPTable DatiDocumento;
        /// <summary>
        /// The order-line table. It starts with the column headings, collects item, separator and
        /// padding rows, and is written to the document only by CloseItemTable.
        /// </summary>
        public PdfPTable HeaderTable;
        public PdfPTable TotaliDoc;
        public string titolo_;
        public TestataOrdine testata_;
        public List<RigaOrdine> righeOrdine_;
        public TestataOrdine t;
        public PdfWriter writer;
        public bool isPreventivo_;
        public bool isInoltrato_;
        public bool isMostraLordoEScontiOSoloNetto;
        public bool isStampaConFoto;
        public bool isVisualizzaBarcode;
        /// <summary>
        /// Client record loaded in the constructor. The client column of the address box, the
        /// phone, fax and e-mail cells, and the bank cell all read its legal-seat address.
        /// </summary>
        public Cliente ClienteDocumento;
        public string nomeFile_ { get; set; }
        /// <summary>
        /// When true, line prices use the currency's decimals and the discount column reads
        /// "NETTO"; otherwise prices use two decimals and the discounts are listed.
        /// </summary>
        public bool IsStampaPrezzoNettoInBolla;
        /// <summary>
        /// These six values are filled by reference in AddTotali; only the total weight is printed.
        /// </summary>
        private string unitaDiMisuraVolume;
        private decimal volumeTotale;
        private decimal volumeStimato;
        private string unitaDiMisuraPeso;
        private decimal pesoTotale;
        private decimal pesoStimato;
        /// <summary>
        /// Text form of pesoTotale, shown in the totals block.
        /// </summary>
        private string PesoTotale;
        /// <summary>
        /// Labels for the requested language, chosen in the constructor.
        /// </summary>
        private readonly IDictionary _labelDictionary;

        /// <summary>
        /// Order matters here: ClienteDocumento must be loaded and the fonts created before the
        /// section methods run, because those methods read both. The document must be open before
        /// anything is added. The sections are drawn top to bottom in call order, and CreaListTable
        /// ends with the totals.
        /// </summary>
        public PDFOrdinePeltetec(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, string codiceLingua)
        {
            titolo_ = titolo;
            testata_ = testata;
            righeOrdine_ = righeOrdine;
            isPreventivo_ = isPreventivo;
            isInoltrato_ = isInoltrato;
            // Loaded before any drawing, since the address, contact and bank cells all come from
            // this record.
            ClienteDocumento = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(testata.ClienteDoc.CodiceInterno, false);
            // Only the exact value "S" turns on net pricing; any other value, including null,
            // leaves it off.
            if (ClienteDocumento.IndirizzoSedeLegale.FlagPrezziNettiInBolla == "S")
            {
                IsStampaPrezzoNettoInBolla = true;
            }
            else
            {
                IsStampaPrezzoNettoInBolla = false;
            }

            // When the requested language differs from the current user's culture, labels are
            // fetched for that language; otherwise the cached dictionary for the user's own
            // culture is reused.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            // A4 with zero left and right margins and 25-point top and bottom margins; tables
            // position themselves through their own alignment and locked width.
            document = new Document(PageSize.A4, 0f, 0f, 25, 25);
            // The GUID keeps each print unique. For example, title "Ordine" gives "Ordine-"
            // followed by a new GUID, so FileMode.Create never truncates an earlier print.
            nomeFile_ = string.Format("{0}-{1}", titolo_, Guid.NewGuid());
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile_ + ".pdf"), FileMode.Create);
            writer = PdfWriter.GetInstance(document, output);
            // The page event helper is attached before document.Open so it is in place from the
            // first page on.
            var pageEvenetInstance = new Login.PDFTextViewer.iOS.PageEventHelper();
            writer.PageEvent = pageEvenetInstance;
            document.Open();
            titleFont = FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 11, iTextSharp.text.Font.BOLD);
            intestazioneFont = FontFactory.GetFont("Arial", 9, iTextSharp.text.Font.BOLD);
            titleFontRed = FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);
            font8Bold = FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.BOLD);
            font8 = FontFactory.GetFont("Arial", 8, iTextSharp.text.Font.NORMAL);
            font7 = FontFactory.GetFont("Arial", 7, iTextSharp.text.Font.NORMAL);
            AddLogoEDatiAziendali();
            AddInfoClienteEDestinazione(testata_);
            AddTitle(testata_);
            AddDatiDocumento(testata_);
            CreaListTable(testata_, righeOrdine_);
            // The document is closed first so the writer can finish the PDF; the underlying stream
            // is closed afterwards.
            document.Close();
            output.Close();
        }

        /// <summary>
        /// Draws a single full-width cell holding the letterhead logo, or an empty cell when there
        /// is no logo path. The boxed cell is drawn either way.
        /// </summary>
        public void AddLogoEDatiAziendali()
        {
            Intestazione = new PdfPTable(1);
            Intestazione.HorizontalAlignment = 1;
            Intestazione.DefaultCell.Border = 1;
            Intestazione.DefaultCell.BorderWidthTop = 1;
            Intestazione.DefaultCell.BorderWidthLeft = 1;
            Intestazione.DefaultCell.BorderWidthRight = 1;
            Intestazione.DefaultCell.BorderWidthBottom = 1;
            Intestazione.DefaultCell.Padding = 5;
            Intestazione.LockedWidth = true;
            Intestazione.TotalWidth = 560;
            var logoIntestazione = GestioneLoghi.GetLogoIntestazionePDF(Ambiente.ambienteCorrente);
            // A null or empty logo path gives an empty phrase, so the header keeps the same layout
            // without an image.
            if (string.IsNullOrEmpty(logoIntestazione))
            {
                Intestazione.AddCell(new iTextSharp.text.Phrase(""));
            }
            else
            {
                iTextSharp.text.Image logo = iTextSharp.text.Image.GetInstance(logoIntestazione);
                // ScaleToFit keeps the aspect ratio inside 555 by 100 points. For example, a 1110
                // by 100 image becomes 555 by 50, leaving room for the 5-point padding in the
                // 560-point table.
                logo.ScaleToFit(555, 100);
                Intestazione.AddCell(logo);
            }
            document.Add(Intestazione);
        }

        /// <summary>
        /// Draws a two-column box with the client on the left and the delivery destination on the
        /// right. Each column has five rows: heading, name, street, postcode line and country. With
        /// no SetWidths call, the two columns share the 560 points equally.
        /// </summary>
        public void AddInfoClienteEDestinazione(TestataOrdine testataOrdine)
        {
            ClienteEIndirizzoConsegna = new PdfPTable(2);
            ClienteEIndirizzoConsegna.DefaultCell.Border = 0;
            ClienteEIndirizzoConsegna.HorizontalAlignment = 1;
            ClienteEIndirizzoConsegna.LockedWidth = true;
            ClienteEIndirizzoConsegna.DefaultCell.PaddingBottom = 5;
            ClienteEIndirizzoConsegna.TotalWidth = 560;
            // The left border appears only on the client column and the right border on both
            // columns, so each row draws the outer sides and the middle divider. The bottom border
            // is set only on the last row, which closes the box.
            PdfPCell clienteCell = new PdfPCell(new iTextSharp.text.Phrase("Cliente", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(clienteCell);

            PdfPCell destinazioneCell = new PdfPCell(new iTextSharp.text.Phrase("Destinazione", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(destinazioneCell);

            // The client name comes from the order header, but the address lines below come from
            // ClienteDocumento's legal-seat address.
            PdfPCell clienteCell2 = new PdfPCell(new iTextSharp.text.Phrase(testataOrdine.ClienteDoc.Descrizione, font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(clienteCell2);

            // The destination cells all read the order's delivery address, IndirizzoDoc.
            PdfPCell destinazioneCell2 = new PdfPCell(new iTextSharp.text.Phrase(testataOrdine.IndirizzoDoc.Descrizione, font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(destinazioneCell2);

            PdfPCell clienteCell3 = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0}", ClienteDocumento.IndirizzoSedeLegale.IndirizzoEsteso), font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(clienteCell3);

            PdfPCell destinazioneCell3 = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0}", testataOrdine.IndirizzoDoc.IndirizzoEsteso), font8)) { BorderWidthTop = 0, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(destinazioneCell3);

            // Postcode, city and province in brackets. For example, CAP "20100", Citta "Milano"
            // and Provincia "MI" give "20100 Milano (MI)".
            PdfPCell clienteCell4 = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0} {1} ({2})", ClienteDocumento.IndirizzoSedeLegale.CAP, ClienteDocumento.IndirizzoSedeLegale.Citta, ClienteDocumento.IndirizzoSedeLegale.Provincia), font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(clienteCell4);

            PdfPCell destinazioneCell4 = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0} {1} ({2})", testataOrdine.IndirizzoDoc.CAP, testataOrdine.IndirizzoDoc.Citta, testataOrdine.IndirizzoDoc.Provincia), font8)) { BorderWidthTop = 0, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(destinazioneCell4);

            PdfPCell clienteCell5 = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0}", ClienteDocumento.IndirizzoSedeLegale.Nazione), font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(clienteCell5);

            PdfPCell destinazioneCell5 = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0}", testataOrdine.IndirizzoDoc.Nazione), font8)) { BorderWidthTop = 0, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_LEFT };
            ClienteEIndirizzoConsegna.AddCell(destinazioneCell5);

            document.Add(ClienteEIndirizzoConsegna);

        }

        /// <summary>
        /// Draws one centred title cell with side borders only, continuing the frame between the
        /// address box and the data grid.
        /// </summary>
        public void AddTitle(TestataOrdine testataOrdine)
        {
            Titolo = new PdfPTable(1) { TotalWidth = 560, LockedWidth = true, };

            // For example, title "Ordine" with DocumentoEsterno "123" gives "Ordine  n.123 del "
            // followed by the registration date as dd/MM/yyyy, then two trailing spaces.
            PdfPCell infoTitolo = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0}  n.{1} del {2}  ", titolo_, testataOrdine.DocumentoEsterno, testataOrdine.DataRegistrazione.ToString("dd/MM/yyyy")), titleFont)) { BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthTop = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_CENTER };
            Titolo.AddCell(infoTitolo);

            document.Add(Titolo);

        }

        /// <summary>
        /// Draws a five-column grid of headings and values: zone and agent, customer request,
        /// reference, phone and fax, e-mail, then internal reference, payment terms and bank.
        /// </summary>
        public void AddDatiDocumento(TestataOrdine testataOrdine)
        {
            DatiDocumento = new PdfPTable(5);
            DatiDocumento.HorizontalAlignment = 1;
            DatiDocumento.DefaultCell.PaddingBottom = 5;
            DatiDocumento.LockedWidth = true;
            DatiDocumento.TotalWidth = 560;
            DatiDocumento.DefaultCell.BackgroundColor = iTextSharp.text.Color.PINK;
            // The widths add up to 560, the locked total width, so each relative width equals its
            // size in points.
            float[] infoDocumentoWidth = new float[]
            {
                  100, 140, 100,  100, 120
            };
            DatiDocumento.SetWidths(infoDocumentoWidth);


            //HEADER
            PdfPCell rifZonaHCell = new PdfPCell(new iTextSharp.text.Phrase("NS. RIF. ZONA", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(rifZonaHCell);

            PdfPCell richiestaModelloHCell2 = new PdfPCell(new iTextSharp.text.Phrase("RIF. VS. RICHIESTA", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(richiestaModelloHCell2);

            PdfPCell rifermentoUfficioHCell2 = new PdfPCell(new iTextSharp.text.Phrase("VS. RIFERIMENTO", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(rifermentoUfficioHCell2);

            PdfPCell telFaxHBodyCell = new PdfPCell(new iTextSharp.text.Phrase("VS. TEL/FAX", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(telFaxHBodyCell);

            PdfPCell emailHCell = new PdfPCell(new iTextSharp.text.Phrase("VS. EMAIL", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(emailHCell);
            //BODY
            PdfPCell rifZonaBCell = new PdfPCell(new iTextSharp.text.Phrase(testataOrdine.AgenteDoc.Descrizione, font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(rifZonaBCell);

            // The order suffix is followed by the same registration date used in the title.
            PdfPCell richiestaModelloBCell = new PdfPCell(new iTextSharp.text.Phrase(testataOrdine.SuffissoOrdineXcliente + " del " + testataOrdine.DataRegistrazione.ToString("dd/MM/yyyy"), font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(richiestaModelloBCell);

            // An empty cell keeps the grid aligned where no value is printed.
            PdfPCell rifermentoUfficioBCell = new PdfPCell(new iTextSharp.text.Phrase("", font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(rifermentoUfficioBCell);

            PdfPCell telFaxBCell = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0} - {1} ", ClienteDocumento.IndirizzoSedeLegale.NrTelefono, ClienteDocumento.IndirizzoSedeLegale.NrFax), font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(telFaxBCell);

            PdfPCell emailBCell = new PdfPCell(new iTextSharp.text.Phrase(ClienteDocumento.IndirizzoSedeLegale.EMailAddress, font7)) { BorderWidthTop = 0, BorderWidthLeft = 0, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(emailBCell);

            //SECONDA RIGA
            PdfPCell rifInternoHCell = new PdfPCell(new iTextSharp.text.Phrase("NS. RIF. INTERNO", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(rifInternoHCell);

            PdfPCell pagamentoHCell = new PdfPCell(new iTextSharp.text.Phrase("PAGAMENTO", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(pagamentoHCell);

            // Colspan 3 fills the last three columns, so this heading row still totals five
            // columns.
            PdfPCell abiCabHCell = new PdfPCell(new iTextSharp.text.Phrase("ABI / CAB BANCA", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 3 };
            DatiDocumento.AddCell(abiCabHCell);

            PdfPCell rifInternoBCell = new PdfPCell(new iTextSharp.text.Phrase("", font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(rifInternoBCell);
            // The payment-method description is looked up from the code on the order's payment
            // data.
            var modalitaPagamento = Ambiente.ambienteCorrente.ListinoDAL.GetModalitaPagamentoFromCodice(testataOrdine.PagamentoDoc.InfoModalitaPagamento.Codice);
            // The null-conditional gives null when no payment method is found, and string.Format
            // prints null as an empty string.
            PdfPCell pagamentoBCell = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0}", modalitaPagamento?.Descrizione), font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            DatiDocumento.AddCell(pagamentoBCell);

            // ABI, CAB and bank name joined by single spaces; this cell also spans three columns,
            // completing the row.
            PdfPCell abiCabBCell = new PdfPCell(new iTextSharp.text.Phrase(string.Format("{0} {1} {2}", ClienteDocumento.IndirizzoSedeLegale.ABIBancaCliente, ClienteDocumento.IndirizzoSedeLegale.CABBancaCliente, ClienteDocumento.IndirizzoSedeLegale.DescrizioneBancaCliente), font7)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 3 };
            DatiDocumento.AddCell(abiCabBCell);
            document.Add(DatiDocumento);
        }

        /// <summary>
        /// Starts a new line table in the HeaderTable field and adds the nine heading cells as its
        /// first row, but does not add the table to the document. AddItemTable, AddSeparatore and
        /// ControllaAltezza keep filling it until CloseItemTable writes it out.
        /// </summary>
        public void AddHeaderTable()
        {
            HeaderTable = new PdfPTable(9);
            HeaderTable.HorizontalAlignment = 1;
            // A default border of 0 matters for the padding loop in ControllaAltezza: the filler
            // cells it adds with AddCell("") use these defaults, so they draw no lines.
            HeaderTable.DefaultCell.Border = 0;
            HeaderTable.DefaultCell.PaddingBottom = 5;
            HeaderTable.LockedWidth = true;
            HeaderTable.TotalWidth = 560;
            // The widths are relative and add up to 580, so iTextSharp scales them to the locked
            // 560 points. For example, the description column gets 140 × 560 / 580 ≈ 135 points.
            float[] widths = new float[] { 30f, 80f, 140, 30f, 60, 60, 60f, 60f, 60 };
            HeaderTable.SetWidths(widths);

            iTextSharp.text.Font fontTavola = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.BLACK);

            // Every heading cell has top, bottom and left borders, and only the last one adds a
            // right border, so together they form one boxed row.
            PdfPCell headerTavolaRiga = new PdfPCell(new iTextSharp.text.Phrase("Riga", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
            PdfPCell headerTavolaCodice = new PdfPCell(new iTextSharp.text.Phrase("Codice", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
            PdfPCell headerTavolaDescrizione = new PdfPCell(new iTextSharp.text.Phrase("Descrizione", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };
            PdfPCell headerTavolaUM = new PdfPCell(new iTextSharp.text.Phrase("U.M.", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };
            PdfPCell headerTavolaQta = new PdfPCell(new iTextSharp.text.Phrase("Qtà", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };
            PdfPCell headerTavolaUnitarioCell = new PdfPCell(new iTextSharp.text.Phrase("Prezzo unitario", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };
            PdfPCell headerTavolaScontiCell = new PdfPCell(new iTextSharp.text.Phrase("Sconto %", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };
            PdfPCell headerTavolaImporto = new PdfPCell(new iTextSharp.text.Phrase("Importo", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };
            PdfPCell headerWSCell = new PdfPCell(new iTextSharp.text.Phrase("Settimana Spediz.", fontTavola)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 1, BackgroundColor = iTextSharp.text.Color.LIGHT_GRAY, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_CENTER };

            // The order of these cells sets the column order that AddItemTable must follow.
            HeaderTable.AddCell(headerTavolaRiga);
            HeaderTable.AddCell(headerTavolaCodice);
            HeaderTable.AddCell(headerTavolaDescrizione);
            HeaderTable.AddCell(headerTavolaUM);
            HeaderTable.AddCell(headerTavolaQta);
            HeaderTable.AddCell(headerTavolaUnitarioCell);
            HeaderTable.AddCell(headerTavolaScontiCell);
            HeaderTable.AddCell(headerTavolaImporto);
            HeaderTable.AddCell(headerWSCell);
        }

        /// <summary>
        /// Appends exactly nine cells to HeaderTable, one full row, in the same order as the
        /// headings. Any change to the number of cells here must match the nine columns, or later
        /// rows shift.
        /// </summary>
        public void AddItemTable(RigaOrdine riga, TestataOrdine testataOrdine, int i)
        {

            iTextSharp.text.Font fontBodyTavolaLeft = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.Color.BLACK);
            iTextSharp.text.Font fontBodyTavolaRight = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.Color.BLACK);

            // Body cells have no border, so lines appear only on the heading row.
            PdfPCell riga2TavolaRiga = new PdfPCell(new iTextSharp.text.Phrase(riga.IdRiga.ToString(), fontBodyTavolaLeft)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
            HeaderTable.AddCell(riga2TavolaRiga);

            PdfPCell riga2TavolaCodice = new PdfPCell(new iTextSharp.text.Phrase(riga.art.Codice, fontBodyTavolaLeft)) { Border = 0 };
            riga2TavolaRiga.HorizontalAlignment = Element.ALIGN_CENTER;
            riga2TavolaCodice.PaddingBottom = 5;
            HeaderTable.AddCell(riga2TavolaCodice);

            PdfPCell riga2TavolaDescrizio = new PdfPCell(new iTextSharp.text.Phrase(riga.art.Descrizione, fontBodyTavolaLeft)) { Border = 0, PaddingBottom = 5 };
            HeaderTable.AddCell(riga2TavolaDescrizio);

            // Builds a fixed-point format from the listing currency's decimal count. For example,
            // 3 decimals gives "F3", and 12.5 prints as 12.500, with the current culture's decimal
            // separator.
            string formattazioneDecimaliPrezzo = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore;

            PdfPCell riga2TavolaUm = new PdfPCell(new iTextSharp.text.Phrase(riga.art.UM, fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
            HeaderTable.AddCell(riga2TavolaUm);

            PdfPCell riga2TavolaQta = new PdfPCell(new iTextSharp.text.Phrase(riga.QuantitaImputata.ToString(), fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
            HeaderTable.AddCell(riga2TavolaQta);

            if (IsStampaPrezzoNettoInBolla)
            {
                // Net-price mode: unit price in the currency's decimals, then "NETTO" in the
                // discount column.
                PdfPCell riga2TavolaUnitarioCell = new PdfPCell(new iTextSharp.text.Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formattazioneDecimaliPrezzo, System.Globalization.CultureInfo.CurrentCulture), fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
                HeaderTable.AddCell(riga2TavolaUnitarioCell);

                PdfPCell riga2TavolaScontiCell = new PdfPCell(new iTextSharp.text.Phrase("NETTO", fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
                HeaderTable.AddCell(riga2TavolaScontiCell);

                // The amount is quantity times the displayed net unit price, rounded only by
                // formatting. For example, 3 × 12.346 = 37.038 prints as 37.04 with "F2".
                PdfPCell riga2TavolaImporto = new PdfPCell(new iTextSharp.text.Phrase((riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString(formattazioneDecimaliPrezzo, CultureInfo.CurrentCulture), fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
                HeaderTable.AddCell(riga2TavolaImporto);
            }
            else
            {
                // Without net-price mode the unit price is always shown with two decimals and
                // group separators (N2), whatever the currency's decimal count.
                PdfPCell riga2TavolaUnitarioCell = new PdfPCell(new iTextSharp.text.Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString("N2", System.Globalization.CultureInfo.CurrentCulture), fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
                HeaderTable.AddCell(riga2TavolaUnitarioCell);

                // Zero discounts are dropped and the rest are joined with spaces. For example, 10,
                // 0, 5, 0, 0, 0 gives "10 5". Only the first value has no leading space, so 0, 5,
                // 0, 0, 0, 0 gives " 5".
                var sconto1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                var sconto2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                var sconto3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                var sconto4 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                var sconto5 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                var sconto6 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
                var sconti = sconto1 + sconto2 + sconto3 + sconto4 + sconto5 + sconto6;
                PdfPCell riga2TavolaScontiCell = new PdfPCell(new iTextSharp.text.Phrase(sconti, fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
                HeaderTable.AddCell(riga2TavolaScontiCell);

                PdfPCell riga2TavolaImporto = new PdfPCell(new iTextSharp.text.Phrase((riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString("N2", CultureInfo.CurrentCulture), fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
                HeaderTable.AddCell(riga2TavolaImporto);
            }

            // The week number always uses the Italian culture's calendar rules, while prices use
            // the current culture.
            var culture = new CultureInfo("it-IT");
            var dfi = culture.DateTimeFormat;

            // Week of the year of the line's delivery date, shown in the shipping-week column.
            int w = culture.Calendar.GetWeekOfYear(riga.DataConsegna, dfi.CalendarWeekRule, dfi.FirstDayOfWeek);
            PdfPCell riga2WSCell = new PdfPCell(new iTextSharp.text.Phrase(w.ToString(), fontBodyTavolaRight)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5 };
            HeaderTable.AddCell(riga2WSCell);
        }

        /// <summary>
        /// Starts the line table and feeds it the order lines in list order. After each printed
        /// line, ControllaAltezza decides whether to close the table, add the totals and break the
        /// page. If no line is Normale or Separatore, ControllaAltezza never runs, so neither the
        /// line table nor the totals reach the document.
        /// </summary>
        public void CreaListTable(TestataOrdine testataOrdine, List<RigaOrdine> righeOrdine)
        {
            AddHeaderTable();

            int i = 0;
            // Only Normale and Separatore lines raise i. Lines of any other display type are
            // skipped and never counted, so ControllaAltezza is given only the printed lines.
            var righeStampate = righeOrdine.Where(x => x.TipoVisualizzazione == TipoVisualizzazioneRiga.Normale || x.TipoVisualizzazione == TipoVisualizzazioneRiga.Separatore).ToList();
            foreach (var riga in righeOrdine)
            {
                if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.Normale)
                {
                    // i is a 1-based count of the lines already handed to the table.
                    // ControllaAltezza compares it with the printed-line count to spot the last line.
                    i++;
                    AddItemTable(riga, testataOrdine, i);
                    ControllaAltezza(i, righeStampate);
                }

                // A separator counts toward i exactly like an item line, so it can be the line
                // that triggers totals or a page break.
                if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.Separatore)
                {
                    i++;
                    AddSeparatore();
                    ControllaAltezza(i, righeStampate);
                }
            }
        }

        /// <summary>
        /// Adds one empty, borderless cell spanning all nine columns, which makes a blank
        /// full-width row in the line table.
        /// </summary>
        public void AddSeparatore()
        {
            PdfPCell separatore = new PdfPCell() { Border = 0, BorderColorBottom = iTextSharp.text.Color.WHITE, BorderWidthBottom = 0, Colspan = 9 };
            HeaderTable.AddCell(separatore);
        }

        /// <summary>
        /// Writes the totals block: carrier, freight terms and gross weight, then taxable amount,
        /// VAT and document total. It is called once per closed line table, so every page shows the
        /// same whole-document totals.
        /// </summary>
        public void AddTotali(TestataOrdine testataOrdine)
        {
            // For a non-definitive order the totals are recomputed from its processing ID and
            // progressive number and stored back on the order header. For a definitive order, the
            // totals already on the header are used.
            if (!testataOrdine.IsDefinitivoOProvvisorio)
            {
                testataOrdine.TotaliDocumento = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, null);
            }
            // The six reference arguments overwrite the weight and volume fields on every call.
            GestioneDocumento.GetTotaliPesoEVolumeOrdine(Ambiente.ambienteCorrente, testataOrdine,
                ref unitaDiMisuraVolume, ref volumeTotale, ref volumeStimato, ref unitaDiMisuraPeso, ref pesoTotale, ref pesoStimato);
            // Default ToString in the current culture, with no fixed number of decimals.
            PesoTotale = pesoTotale.ToString();
            TotaliDoc = new PdfPTable(5);
            TotaliDoc.SpacingBefore = 0;
            TotaliDoc.HorizontalAlignment = 1;
            TotaliDoc.DefaultCell.Border = 0;
            TotaliDoc.LockedWidth = true;
            TotaliDoc.TotalWidth = 560;
            // Five columns that add up to 560, so the widths are in points. The first, 160-point
            // column is an empty spacer in every row.
            float[] widthTotaliDoc = new float[] { 160, 100, 100, 100, 100 };
            TotaliDoc.SetWidths(widthTotaliDoc);

            PdfPCell totaliDoc1 = new PdfPCell(new iTextSharp.text.Phrase("", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, };
            TotaliDoc.AddCell(totaliDoc1);

            // Row layout: spacer, carrier (spanning 2), freight terms, weight; each row fills all
            // five columns.
            PdfPCell totaliDoc2 = new PdfPCell(new iTextSharp.text.Phrase("Spedizioniere", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2 };
            TotaliDoc.AddCell(totaliDoc2);

            PdfPCell totaliDoc3 = new PdfPCell(new iTextSharp.text.Phrase("Porto", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, };
            TotaliDoc.AddCell(totaliDoc3);

            PdfPCell totaliDoc4 = new PdfPCell(new iTextSharp.text.Phrase("Peso lordo totale Kg", font8Bold)) { BorderWidthTop = 1, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, };
            TotaliDoc.AddCell(totaliDoc4);

            PdfPCell totaliDoc1_2 = new PdfPCell(new iTextSharp.text.Phrase("", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0 };
            TotaliDoc.AddCell(totaliDoc1_2);

            // The carrier is found by the order's carrier code among all carriers; if none
            // matches, the cell is left empty.
            string vettore = Ambiente.ambienteCorrente.LogisticaDAL.GetVettori(null).Where(x => x.Codice.Equals(testataOrdine.VettoreDoc.Codice)).SingleOrDefault()?.Descrizione;
            PdfPCell totaliDoc2_2 = new PdfPCell(new iTextSharp.text.Phrase(vettore, font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_RIGHT, Colspan = 2 };
            TotaliDoc.AddCell(totaliDoc2_2);

            // SingleOrDefault gives null when no freight-terms entry matches the order's code, and
            // the cell is then empty. More than one match throws.
            string porto = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti().Where(x => x.Codice == testataOrdine?.CodicePorto).SingleOrDefault()?.Descrizione;
            PdfPCell totaliDoc3_2 = new PdfPCell(new iTextSharp.text.Phrase(porto, font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_RIGHT };
            TotaliDoc.AddCell(totaliDoc3_2);

            PdfPCell totaliDoc4_2 = new PdfPCell(new iTextSharp.text.Phrase(PesoTotale, font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_RIGHT };
            TotaliDoc.AddCell(totaliDoc4_2);

            PdfPCell totaliDoc1_3 = new PdfPCell(new iTextSharp.text.Phrase("", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            TotaliDoc.AddCell(totaliDoc1_3);

            PdfPCell totaliDoc2_3 = new PdfPCell(new iTextSharp.text.Phrase("Imponibile (a lordo omaggi)", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, };
            TotaliDoc.AddCell(totaliDoc2_3);

            PdfPCell totaliDoc3_3 = new PdfPCell(new iTextSharp.text.Phrase("IVA", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, };
            TotaliDoc.AddCell(totaliDoc3_3);

            // Colspan 2 here, and on the value below, covers the fourth and fifth columns,
            // mirroring the carrier cell two rows up.
            PdfPCell totaliDoc4_3 = new PdfPCell(new iTextSharp.text.Phrase("Totale documento", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 0, HorizontalAlignment = Element.ALIGN_LEFT, Colspan = 2 };
            TotaliDoc.AddCell(totaliDoc4_3);

            PdfPCell totaliDoc1_4 = new PdfPCell(new iTextSharp.text.Phrase("", font8Bold)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_LEFT };
            TotaliDoc.AddCell(totaliDoc1_4);

            // TotaliDocumento is read at indexes 0, 1 and 2, under the Imponibile, IVA and Totale
            // documento headings, so it must hold at least three values.
            PdfPCell totaliDoc2_4 = new PdfPCell(new iTextSharp.text.Phrase(Format.FormatValuta(testataOrdine.TotaliDocumento[0]), font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_RIGHT };
            TotaliDoc.AddCell(totaliDoc2_4);

            PdfPCell totaliDoc3_4 = new PdfPCell(new iTextSharp.text.Phrase(Format.FormatValuta(testataOrdine.TotaliDocumento[1]), font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 0, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_RIGHT, };
            TotaliDoc.AddCell(totaliDoc3_4);

            PdfPCell totaliDoc4_4 = new PdfPCell(new iTextSharp.text.Phrase(Format.FormatValuta(testataOrdine.TotaliDocumento[2]), font8)) { BorderWidthTop = 0, BorderWidthLeft = 1, BorderWidthRight = 1, BorderWidthBottom = 1, HorizontalAlignment = Element.ALIGN_RIGHT, Colspan = 2 };
            TotaliDoc.AddCell(totaliDoc4_4);

            document.Add(TotaliDoc);
        }

        public void ControllaAltezza(int i, List<RigaOrdine> righeOrdine)
        {
            // The last line on a short table: the table is padded so the totals block always sits
            // at the same height below it.
            if ((i == righeOrdine.Count) && (HeaderTable.TotalHeight < 460))
            {
                // Each AddCell("") adds one of the nine cells of a row; once enough completed rows
                // are added, the height reaches 460 and the loop stops.
                while (HeaderTable.TotalHeight < 460)
                {
                    HeaderTable.AddCell("");
                }
                CloseItemTable();
                AddTotali(testata_);
            }
            else if ((i < righeOrdine.Count - 1) && (HeaderTable.TotalHeight > 460))
            {
                System.Console.WriteLine("Cambio pagina");
                CloseItemTable();
                // Totals are written before the page break, so every page ends with the totals
                // block.
                AddTotali(testata_);
                this.document.NewPage();
                // The new page gets all the heading sections again, in the same order as in the
                // constructor.
                AddLogoEDatiAziendali();
                AddInfoClienteEDestinazione(testata_);
                AddTitle(testata_);
                AddDatiDocumento(testata_);
                // A new HeaderTable replaces the written one, so the following lines go into a
                // fresh table on the new page.
                AddHeaderTable();
            }
            else if ((i == righeOrdine.Count) && (HeaderTable.TotalHeight >= 460))
            {
                CloseItemTable();
                AddTotali(testata_);
            }
        }

        /// <summary>
        /// Writes the accumulated line table to the document. ControllaAltezza follows it with
        /// AddTotali, and with AddHeaderTable whenever more lines remain.
        /// </summary>
        public void CloseItemTable()
        {
            document.Add(HeaderTable);
        }
    }
}
