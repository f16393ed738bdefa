/*
 * Builds an A4 order-copy PDF with iTextSharp, entirely inside the constructor. It opens a
 * uniquely named file under the environment's base directory and writes the logo, the company
 * block, the order header and the customer note. It then renders the order rows into a nine-column
 * item table and closes the file. Row helpers append cells to the shared itemsListTable field;
 * after each row, controllaAltezza either pads and closes the table and adds totals, or closes it,
 * starts a new page and repeats the header blocks. Labels come from a dictionary chosen by
 * language code, and optional print modes narrow the rows to those with a nonzero delivered,
 * residual, settled or shippable quantity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Login.BraneLio.Utility;

namespace Login.PDFTextViewer.iOS
{
    /// <summary>
    /// Holds all rendering state in public fields shared by its methods, so the helpers depend on
    /// the constructor having set the document, the fonts, the label dictionary and the current
    /// item table first. The finished file exists as soon as the constructor returns; its name
    /// without extension is left in nomeFile_.
    /// </summary>
    public class CopiaCommisionePDF
    {
        /// <summary>
        /// iTextSharp document that every add method writes to. The constructor opens it and closes
        /// it before returning, so all content has to be added during construction.
        /// </summary>
        public Document document;

        /// <summary>
        /// File stream behind the PdfWriter, created with FileMode.Create in the constructor and
        /// closed right after the document.
        /// </summary>
        public Stream output;
        /// <summary>
        /// Fonts assigned in the constructor before any block is written. addDatiAziendali reads
        /// intestazioneFont and addOrderInfoTable reads boldEtichettaFontRED, so moving these
        /// assignments after those calls would leave null fonts in the first page's cells.
        /// </summary>
        public Font titleFont;
        public Font boldTableFont;
        public Font boldTableFontL;
        public Font boldTableFontRED;
        public Font endingMessageFont;
        public Font bodyFont;
        public Font intestazioneFont;
        public Font boldEtichettaFontRED;
        /// <summary>
        /// Five-column header table with the order number, agent, dates, customer, payment and
        /// port. It is rebuilt by every call to addOrderInfoTable, which happens once per page.
        /// </summary>
        public PdfPTable orderInfoTable;
        public PdfPTable orderInfoTable2;

        public PdfPTable datiAziendali;
        /// <summary>
        /// Current nine-column table of order rows. A page break in controllaAltezza adds it to the
        /// document and replaces it with a fresh one, and every row helper appends to whichever
        /// instance is current at that moment.
        /// </summary>
        public PdfPTable itemsListTable;
        public PdfPTable totaliDoc;
        public PdfPTable notaClienteTable;
        public PdfPTable fineCorpo;

        /// <summary>
        /// Title used as the prefix of the output file name; testata_ is the order header that most
        /// methods read directly instead of taking it as a parameter.
        /// </summary>
        public string titolo_;
        public TestataOrdine testata_;
        public List<RigaOrdine> righeOrdine_;
        public TestataOrdine t;

        public PdfWriter writer;

        /// <summary>
        /// Flags fixed at construction. isPreventivo_ and isInoltrato_ pick the document label and
        /// the watermark image, isMostraLordoEScontiOSoloNetto collapses the price columns into one
        /// net price, and isOrdineDiReso switches every table to the reduced layout of a return
        /// request without prices or totals.
        /// </summary>
        public bool isPreventivo_;
        public bool isInoltrato_;
        public bool isMostraLordoEScontiOSoloNetto;
        public bool isVisualizzaBarcode;
        public bool isOrdineDiReso;


        /// <summary>
        /// Per-mode row subsets filled by the constructor only for the print modes that are
        /// enabled; modes left off keep these lists null, and the merge in the constructor relies
        /// on that null to skip them.
        /// </summary>
        public List<RigaOrdine> listaRigheOrdineAppoggioConsegnato;
        public List<RigaOrdine> listaRigheOrdineAppoggioResiduo;
        public List<RigaOrdine> listaRigheOrdineAppoggioEvadibile;
        public List<RigaOrdine> listaRigheOrdineAppoggioSaldato;
        public List<RigaOrdine> listaRigheOrdineTotale;
        public bool isStampaConsegnato;
        public bool isStampaResiduo;
        public bool isStampaEvadibile;
        public bool isStampaSaldato;

        /// <summary>
        /// Label dictionary passed to every Utility_PDF.GetLabel call, so all printed captions
        /// follow the language code given to the constructor.
        /// </summary>
        private readonly IDictionary _labelDictionary;

        /// <summary>
        /// Set once a closing branch of controllaAltezza has added the item table and the totals.
        /// Later calls return immediately, so the totals block is added at most once per instance.
        /// </summary>
        private bool isTabellaChiusa;

        /// <summary>
        /// Output file name without the .pdf extension, set in the constructor as the title, a dash
        /// and a new GUID.
        /// </summary>
        public string nomeFile_
        {
            get;
            set;
        }

        /// <summary>
        /// Renders the whole PDF: it stores the inputs, loads labels, opens the writer, writes the
        /// logo, the company data and the order header, selects the rows for the requested print
        /// modes and renders them. The order of these steps is also the order of the blocks on the
        /// first page.
        /// </summary>
        public CopiaCommisionePDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, bool isMostraLordoEScontiOSoloNetto, bool isVisualizzaBarcode, bool isOrdineDiReso, bool isStampaConsegnato, bool isStampaSaldato, bool isStampaResiduo, bool isStampaEvadibile, string codiceLingua)
        {

            titolo_ = titolo;
            testata_ = testata;
            righeOrdine_ = righeOrdine;

            isPreventivo_ = isPreventivo;
            isInoltrato_ = isInoltrato;

            this.isMostraLordoEScontiOSoloNetto = isMostraLordoEScontiOSoloNetto;
            this.isVisualizzaBarcode = isVisualizzaBarcode;
            this.isOrdineDiReso = isOrdineDiReso;
            this.isStampaConsegnato = isStampaConsegnato;
            this.isStampaEvadibile = isStampaEvadibile;
            this.isStampaResiduo = isStampaResiduo;
            this.isStampaSaldato = isStampaSaldato;

            // When the requested language differs from the current user's culture, labels are
            // loaded for that language; otherwise the cached dictionary of the current user is
            // reused, avoiding a reload.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            else
                _labelDictionary = CacheUtility.LabelDictionary;

            // A4 page with 20-point left and right margins and 25-point top and bottom margins.
            // addBackgroundImage reads these margins as absolute coordinates for the watermark.
            document = new Document(PageSize.A4, 20f, 20f, 25f, 25f);
            // The GUID keeps repeated prints with the same title from overwriting each other; a
            // title of "Ordine" gives a name like "Ordine-" followed by a fresh GUID.
            nomeFile_ = titolo_ + "-" + Guid.NewGuid();
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile_ + ".pdf"), FileMode.Create);

            // The writer has to be bound to the document before Open, and the page event helper
            // has to be attached before the first page starts so it sees every page.
            writer = PdfWriter.GetInstance(document, output);
            PageEventHelper PageEvent = new PageEventHelper();
            writer.PageEvent = PageEvent;
            // Opening the document is required before any Add call, so it comes before the fonts
            // and blocks below.
            document.Open();

            titleFont = FontFactory.GetFont("Arial", 18, Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 9, Font.BOLD);
            bodyFont = FontFactory.GetFont("Arial", 9, Font.NORMAL);
            boldTableFontRED = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            intestazioneFont = FontFactory.GetFont("Arial", 9, Font.BOLD);
            boldEtichettaFontRED = FontFactory.GetFont("Arial", 16, Font.BOLD, Color.RED);

            // The first-page blocks in order: the logo at an absolute position, the right-aligned
            // company data, then the order header, which also adds the customer note.
            addLogo();

            addDatiAziendali();
            addOrderInfoTable(testata_);

            #region STAMPA MODALITA' CONSEGNATO/SALDATO/RESIDUO/EVADIBILE

            // With no print mode requested, every row is rendered unfiltered.
            if (!isStampaConsegnato && !isStampaResiduo && !isStampaSaldato && !isStampaEvadibile)
                listaRigheOrdineTotale = righeOrdine_;
            else
            {
                // Each enabled mode keeps only the rows whose matching quantity is nonzero;
                // negative quantities are kept too, since only zero is excluded.
                if (isStampaConsegnato)
                    listaRigheOrdineAppoggioConsegnato = righeOrdine_.Where(x => x.QuantitaBollettata != (decimal)0).ToList();

                if (isStampaResiduo)
                    listaRigheOrdineAppoggioResiduo = righeOrdine_.Where(x => x.QuantitaResidua != (decimal)0).ToList();

                if (isStampaSaldato)
                    listaRigheOrdineAppoggioSaldato = righeOrdine_.Where(x => x.QuantitaSaldata != (decimal)0).ToList();

                if (isStampaEvadibile)
                    listaRigheOrdineAppoggioEvadibile = righeOrdine_.Where(x => x.QuantitaEvadibile != (decimal)0).ToList();

                // Merges the subsets by prepending each enabled one, so the final order is
                // shippable, settled, residual and then delivered rows. For example, with
                // delivered and residual on, rows A (delivered 2, residual 0) and B (delivered 1,
                // residual 3) give [B] + [A, B] = [B, A, B].
                listaRigheOrdineTotale = listaRigheOrdineAppoggioConsegnato ?? new List<RigaOrdine>();
                listaRigheOrdineTotale = listaRigheOrdineAppoggioResiduo?.Concat(listaRigheOrdineTotale).ToList() ?? listaRigheOrdineTotale;
                listaRigheOrdineTotale = listaRigheOrdineAppoggioSaldato?.Concat(listaRigheOrdineTotale).ToList() ?? listaRigheOrdineTotale;
                listaRigheOrdineTotale = listaRigheOrdineAppoggioEvadibile?.Concat(listaRigheOrdineTotale).ToList() ?? listaRigheOrdineTotale;

                // Where passes the same RigaOrdine instances through, so a row picked by two modes
                // appears twice; Distinct drops the repeat and keeps the first occurrence, turning
                // [B, A, B] into [B, A].
                listaRigheOrdineTotale = listaRigheOrdineTotale.Distinct().ToList();
            }

            #endregion

            // Renders the selected rows. If the list is empty, no row calls controllaAltezza, so
            // the item table, the closing rule and the totals are never added.
            creaItemsListTable(testata_, listaRigheOrdineTotale);

            // The document is closed before the stream so the PDF can be finished and written out;
            // the stream is released afterwards.
            document.Close();
            output.Close();
        }

        /// <summary>
        /// Adds the watermark image chosen from the two quote flags. The three branches cover every
        /// combination: forwarded quote, quote not forwarded, and non-quote, which uses the
        /// facsimile image. Nothing is drawn when the path is empty or null. It is called from
        /// closeItemTable, so every page whose item table is closed gets its own watermark.
        /// </summary>
        public void addBackgroundImage()
        {
            string strPathLogo = null;

            //Logo
            if (isPreventivo_ && isInoltrato_)
            {
                // Forwarded quote: uses the image returned by GestioneLoghi for forwarded
                // documents.
                strPathLogo = GestioneLoghi.GetDocInoltratoLogo(Ambiente.ambienteCorrente);
            }
            else if (isPreventivo_ && !isInoltrato_)
            {
                strPathLogo = GestioneLoghi.GetDocNonInoltratoLogo(Ambiente.ambienteCorrente);
            }
            else if (!isPreventivo_)
            {
                strPathLogo = GestioneLoghi.GetFacSimileLogo(Ambiente.ambienteCorrente);
            }

            // A null or empty path from GestioneLoghi means no image is configured, so nothing is
            // added.
            if (!string.IsNullOrEmpty(strPathLogo))
            {

                var img = iTextSharp.text.Image.GetInstance(strPathLogo);
                // The margins are reused as absolute coordinates from the bottom-left corner,
                // placing the image at x 20, y 25 for the margins set in the constructor.
                img.SetAbsolutePosition(document.LeftMargin, document.TopMargin);
                iTextSharp.text.Rectangle PageSize = document.PageSize;
                // Rotates the image 45 degrees across the page before it is scaled.
                img.InitialRotation = (float)45.0;
                // Scales the image to fit, keeping its aspect ratio, inside the page's right edge
                // minus the left margin and top edge minus the top margin; on A4 (595 × 842
                // points) that is 575 × 817.
                img.ScaleToFit(PageSize.GetRight(document.LeftMargin), PageSize.GetTop(document.TopMargin));
                document.Add(img);
            }

        }

        /// <summary>
        /// Adds the right-aligned company block, 230 points wide, with one line each for the name,
        /// the location fields, the VAT number, the phone number, and the email with the website.
        /// When no company is found for the environment's company code, nothing is added and the
        /// field keeps its previous table.
        /// </summary>
        public void addDatiAziendali()
        {
            Societa s = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.ambienteCorrente.CodiceSocietario);
            // No company record means no company block; the rest of the page still renders.
            if (s == null) return;
            datiAziendali = new PdfPTable(1);
            datiAziendali.HorizontalAlignment = Element.ALIGN_RIGHT;
            datiAziendali.SpacingBefore = 10;
            datiAziendali.SpacingAfter = 10;
            datiAziendali.LockedWidth = true;
            // TotalWidth takes effect only because LockedWidth is true; the single relative width
            // of 230 then matches it exactly.
            datiAziendali.TotalWidth = 230;
            float[] widthsDatiAziendali = new float[] { 230f };
            datiAziendali.SetWidths(widthsDatiAziendali);
            datiAziendali.DefaultCell.Border = 0;

            datiAziendali.AddCell(new Phrase(s.RagioneSociale, intestazioneFont));
            // Postal code, city, province and municipality are joined with commas in that fixed
            // order.
            datiAziendali.AddCell(new Phrase(string.Format("{0}, {1}, {2}, {3}", s.CAP, s.Citta, s.Provincia, s.Comune), intestazioneFont));
            datiAziendali.AddCell(new Phrase(string.Format(Utility_PDF.GetLabel("CopiaCommissionePDF.PIva:", _labelDictionary) + " {0} ", s.PartitaIVA), intestazioneFont));
            datiAziendali.AddCell(new Phrase(string.Format(Utility_PDF.GetLabel("CopiaCommissionePDF.Tel:", _labelDictionary) + " {0}", s.NrTelefono), intestazioneFont));
            // The label is concatenated in front of the format string, so the placeholders after
            // it are still filled: email first, then website, separated by a comma.
            datiAziendali.AddCell(new Phrase(string.Format(Utility_PDF.GetLabel("CopiaCommissionePDF.Email:", _labelDictionary) + "  {0},  {1} ", s.EMailAddress, s.URLWeb), intestazioneFont));

            document.Add(datiAziendali);
        }

        /// <summary>
        /// Builds the order header as a five-column grid where each row reads label, value, spacer,
        /// label, value; cells that span four columns fill the rest of a row. It adds the table to
        /// the document and then calls addNotaCliente, so every page that repeats the header also
        /// repeats the customer note.
        /// </summary>
        public void addOrderInfoTable(TestataOrdine ordine)
        {
            // These locals shadow the fields of the same names for the rest of the method; the
            // agent cell explicitly uses this.bodyFont, the field.
            var boldTableFont = FontFactory.GetFont("Arial", 9, Font.BOLD);
            var bodyFont = FontFactory.GetFont("Arial", 9, Font.NORMAL);
            orderInfoTable = new PdfPTable(5);
            orderInfoTable.HorizontalAlignment = Element.ALIGN_RIGHT;
            orderInfoTable.SpacingBefore = 5;
            orderInfoTable.SpacingAfter = 10;
            orderInfoTable.LockedWidth = true;
            orderInfoTable.TotalWidth = 560;
            orderInfoTable.DefaultCell.Border = 0;
            // The column widths add up to 560, the locked total width, so they map one to one onto
            // points.
            float[] widthsOrderInfo = new float[] { 70f, 200f, 20f, 70f, 200f };
            orderInfoTable.SetWidths(widthsOrderInfo);

            // A return request shows a red caption spanning the first two columns instead of the
            // document label and number, keeping the five-cell row intact.
            if (isOrdineDiReso)
            {
                string etichetta = "Richiesta reso";
                PdfPCell cellaRigaReso = new PdfPCell(new Phrase(etichetta, boldEtichettaFontRED)) { Colspan = 2, Border = 0 };
                orderInfoTable.AddCell(cellaRigaReso);
            }
            else
            {
                string numeroDocumento;
                string etichetta;
                // Quotes and orders still awaiting acceptance show the processing id with the
                // proposal label; other orders show the definitive document key with the order
                // label.
                if (this.isPreventivo_ || testata_.IsInAccettazione)
                {
                    numeroDocumento = ordine.IDElaborazione.ToString();
                    etichetta = Utility_PDF.GetLabel("CopiaCommissionePDF.Proposta:", _labelDictionary);
                }
                else
                {
                    numeroDocumento = ordine.PkDocDefinitivo.ToString();
                    etichetta = Utility_PDF.GetLabel("CopiaCommissionePDF.Ordine:", _labelDictionary);
                }

                orderInfoTable.AddCell(new Phrase(etichetta, boldTableFont));
                // Number and registration date are joined with a spaced dash, the date in the
                // current culture's short format.
                orderInfoTable.AddCell(new Phrase(numeroDocumento + "  -  " + ordine.DataRegistrazione.ToShortDateString(), boldTableFont));
            }

            // Empty spacer in the narrow third column, then the agent label and value complete the
            // first row.
            orderInfoTable.AddCell(new Phrase("", bodyFont));
            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Agente:", _labelDictionary), boldTableFont));

            // Natural persons print as code, first name and surname; legal entities print as code
            // and company name.
            if (ordine.AgenteDoc.isPersonaFisicaOGiuridica)
            {
                orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + " " + ordine.AgenteDoc.Nome + " " + ordine.AgenteDoc.Cognome, this.bodyFont));
            }
            else
            {
                orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + " " + ordine.AgenteDoc.RagioneSociale, this.bodyFont));
            }

            DateTime dataDaStampare = ordine.DataConsegna;

            string dataConsegnaHeader = null;
            // A delivery date equal to DateTime.MinValue means no date is set, so the label for
            // "to be confirmed" is printed instead.
            if (dataDaStampare.Date == DateTime.MinValue.Date)
            {
                dataConsegnaHeader = Utility_PDF.GetLabel("CopiaCommissionePDF.DaConfermare", _labelDictionary);
            }
            else
            {
                dataConsegnaHeader = dataDaStampare.ToShortDateString();
            }
            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.DataConsegna:", _labelDictionary), boldTableFont));
            PdfPCell cellaDataConsegnaOrdineValue = new PdfPCell(new Phrase(dataConsegnaHeader, bodyFont)) { Border = 0 };
            orderInfoTable.AddCell(cellaDataConsegnaOrdineValue);

            orderInfoTable.AddCell(new Phrase("", bodyFont));

            string partitaIvaPrint = null;
            string partitaIvaPrintBase;
            // The same two-level customer test decides the VAT number, the description and the
            // address. The outer test passes when new-customer handling is enabled, the customer's
            // internal code matches the configured new-customer code, or the customer is a default
            // customer. Inside, && binds tighter than ||, so it reads (default customer exists and
            // codes match) or internal code match or default customer.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente
                || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
                || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                //Caso di nuovo cliente.
                Cliente clienteDiDefault = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                // For these customers the printed data can come from the ticket linked to the
                // document. Each of the three blocks looks the ticket up again through
                // GestioneTicket.
                if (clienteDiDefault != null
                    && ordine.ClienteDoc.Codice == clienteDiDefault.Codice
                    || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
                    || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
                {
                    TestataTicket ticketDelDocumento = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (ticketDelDocumento != null)
                    {
                        // The ticket's second alphanumeric note replaces the VAT number for
                        // customers recognized through the ticket.
                        partitaIvaPrintBase = ticketDelDocumento.NoteAlfaNumeriche[1];
                    }
                    else
                    {
                        // Without a ticket, the VAT number is printed, followed by " - " and the
                        // EEC VAT number when that is not empty; "X" and "Y" print as "X - Y", and
                        // "X" alone when the EEC number is empty.
                        if (!string.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                        {
                            partitaIvaPrintBase = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                        }
                        else
                        {
                            partitaIvaPrintBase = ordine.ClienteDoc.PartitaIVA;
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                    {
                        partitaIvaPrintBase = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                    }
                    else
                    {
                        partitaIvaPrintBase = ordine.ClienteDoc.PartitaIVA;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                {
                    partitaIvaPrintBase = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                }
                else
                {
                    partitaIvaPrintBase = ordine.ClienteDoc.PartitaIVA;
                }
            }

            // Fills the second row after the delivery date: the VAT label and value in the last
            // two columns.
            partitaIvaPrint = partitaIvaPrintBase;
            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.PIva:", _labelDictionary), boldTableFont));
            PdfPCell partitaIvaTotalePrint = new PdfPCell(new Phrase(partitaIvaPrint, bodyFont)) { Border = 0 };
            orderInfoTable.AddCell(partitaIvaTotalePrint);

            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Cliente:", _labelDictionary), boldTableFont));

            string clienteDescrizione = null;
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente
                || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
                || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteDiDefault = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                if (clienteDiDefault != null
                    && ordine.ClienteDoc.Codice == clienteDiDefault.Codice
                    || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
                    || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
                {
                    TestataTicket ticketDelDocumento = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (ticketDelDocumento != null)
                    {
                        // For ticket-based customers, the ticket's first alphanumeric note is
                        // appended after code and description, each part separated by " - ".
                        clienteDescrizione = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione + " - " + ticketDelDocumento.NoteAlfaNumeriche[0];
                    }
                    else
                    {
                        clienteDescrizione = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
                    }
                }
                else
                {
                    clienteDescrizione = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
                }
            }
            else
            {
                clienteDescrizione = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
            }
            // The customer description spans the four remaining columns, so the label plus this
            // cell fill one whole row.
            PdfPCell clienteDescrizionePRint = new PdfPCell(new Phrase(clienteDescrizione, bodyFont)) { Border = 0, Colspan = 4 };
            orderInfoTable.AddCell(clienteDescrizionePRint);

            string indirizzo = null;
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente
                || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
                || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteDiDefault = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                if (clienteDiDefault != null
                    && ordine.ClienteDoc.Codice == clienteDiDefault.Codice
                    || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico
                    || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
                {
                    TestataTicket ticketDelDocumentoIndirizzo = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (ticketDelDocumentoIndirizzo != null)
                    {
                        // Ticket-based customers take their address from the third and fourth
                        // ticket notes joined by a space; everyone else uses the document
                        // address's full text.
                        indirizzo = ticketDelDocumentoIndirizzo.NoteAlfaNumeriche[2] + " " + ticketDelDocumentoIndirizzo.NoteAlfaNumeriche[3];
                    }
                    else
                    {
                        indirizzo = ordine.IndirizzoDoc.IndirizzoCompleto;
                    }
                }
                else
                {
                    indirizzo = ordine.IndirizzoDoc.IndirizzoCompleto;
                }
            }
            else
            {
                indirizzo = ordine.IndirizzoDoc.IndirizzoCompleto;
            }
            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Indirizzo:", _labelDictionary), boldTableFont));
            PdfPCell indirizzoPrint = new PdfPCell(new Phrase(indirizzo, bodyFont)) { Border = 0, Colspan = 4 };
            orderInfoTable.AddCell(indirizzoPrint);

            string pagamentoNotaStampa = null;
            // The payment text stays empty when the header has no payment mode, when the list of
            // modes is null, or when no mode has the header's code.
            if (testata_.PagamentoDoc.InfoModalitaPagamento != null)
            {
                List<ModalitaPagamento> listaModPag = Ambiente.ambienteCorrente.ListinoDAL.GetListaModalitaPagamento();
                if (listaModPag != null)
                {
                    // SingleOrDefault returns null when nothing matches but throws if more than
                    // one mode shares the code, so codes in this list must be unique.
                    var itemModalitaPagamento = listaModPag.Where(x => x.Codice.Equals(testata_.PagamentoDoc.InfoModalitaPagamento.Codice)).SingleOrDefault();
                    if (itemModalitaPagamento != null)
                    {
                        // For one specific company code, a fixed "as agreed" label replaces the
                        // payment mode's code and description.
                        if (Ambiente.ambienteCorrente.CodiceSocietario == "SYDENIX")
                        {
                            pagamentoNotaStampa = Utility_PDF.GetLabel("CopiaCommissionePDF.PagamentoComeDaAccordi", _labelDictionary);
                        }
                        else
                            pagamentoNotaStampa = itemModalitaPagamento.Codice + " " + itemModalitaPagamento.Descrizione;
                    }
                    else
                    {
                        pagamentoNotaStampa = "";
                    }
                }
                else
                {
                    pagamentoNotaStampa = "";
                }
            }
            else
            {
                pagamentoNotaStampa = "";
            }

            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Pagamento:", _labelDictionary), boldTableFont));
            PdfPCell pagamentoNota = new PdfPCell(new Phrase(pagamentoNotaStampa, bodyFont)) { Border = 0 };
            orderInfoTable.AddCell(pagamentoNota);

            orderInfoTable.AddCell(new Phrase("", bodyFont));

            string portoNotaStampa = null;
            List<Porto> listaP = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti();
            if (listaP != null)
            {
                // The port list is matched against the header's port code the same way: no list or
                // no match leaves the text empty, and duplicate codes make SingleOrDefault throw.
                var itemPorto = listaP.Where(x => x.Codice.Equals(testata_.CodicePorto)).SingleOrDefault();
                if (itemPorto != null)
                {
                    // Only the combination of that company code with the port code "FRAN" prints
                    // the "as agreed" port label; any other port prints its code and description.
                    if (Ambiente.ambienteCorrente.CodiceSocietario == "SYDENIX" && itemPorto.Codice == "FRAN")
                        portoNotaStampa = Utility_PDF.GetLabel("CopiaCommissionePDF.PortoComeDaAccordi", _labelDictionary);
                    else
                        portoNotaStampa = itemPorto.Codice + " " + itemPorto.Descrizione;
                }
                else
                {
                    portoNotaStampa = "";
                }
            }
            else
            {
                portoNotaStampa = "";
            }

            orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Porto:", _labelDictionary), boldTableFont));
            PdfPCell porto = new PdfPCell(new Phrase(portoNotaStampa, bodyFont)) { Border = 0 };
            orderInfoTable.AddCell(porto);

            // The order header is complete after the payment and port row; the customer note table
            // follows directly below it.
            document.Add(orderInfoTable);

            // The customer note is added here rather than by the caller, so each page break in
            // controllaAltezza repeats it together with the header.
            addNotaCliente();

        }

        /// <summary>
        /// Places the configured logo at the absolute point (20, 760) from the bottom-left corner
        /// and scales it to fit 230 × 60 points, keeping its aspect ratio. Nothing is drawn when no
        /// logo path is configured. It runs on the first page and again after each page break.
        /// </summary>
        public void addLogo()
        {
            string strPathLogo = GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);
            if (!string.IsNullOrEmpty(strPathLogo))
            {
                var logo = iTextSharp.text.Image.GetInstance(strPathLogo);
                // Absolute placement keeps the logo out of the text flow, so the company block
                // that follows starts at the top margin regardless of the logo's size.
                logo.SetAbsolutePosition(20, 760);
                logo.ScaleToFit(230, 60);
                document.Add(logo);
            }
        }

        /// <summary>
        /// Adds the closing block: a red reservation notice on the left and a 200-point table on
        /// the right with taxable amount, tax and document total. It is called only from
        /// controllaAltezza when the item table closes, and not at all for return requests.
        /// </summary>
        public void addTotaliDoc(TestataOrdine ordine)
        {
            totaliDoc = new PdfPTable(2);
            totaliDoc.HorizontalAlignment = Element.ALIGN_RIGHT;
            totaliDoc.SpacingBefore = 0;
            totaliDoc.SpacingAfter = 10;
            totaliDoc.LockedWidth = true;
            totaliDoc.DefaultCell.Border = 0;
            totaliDoc.TotalWidth = 560;

            // 360 + 200 matches the 560-point width, and the right column matches the inner totals
            // table's own 200-point width.
            float[] widthsTotali = new float[] { 360f, 200f };
            totaliDoc.SetWidths(widthsTotali);

            // Totals are recomputed and stored back on the header whenever the flag is false. With
            // the flag true, the TotaliDocumento already on the header is used as it is.
            if (!ordine.IsDefinitivoOProvvisorio)
            {
                ordine.TotaliDocumento = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente,
                                                                                         ordine.IsDefinitivoOProvvisorio,
                                                                                         ordine.IDElaborazione,
                                                                                         ordine.ProgressivoElaborazione,
                                                                                         null);
            }

            Societa s = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente,
                                                               Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario);
            // The notice is built from three labels and the company name, separated by two spaces,
            // in the red bold font set by the constructor.
            totaliDoc.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.NB", _labelDictionary)
                                        + Utility_PDF.GetLabel("CopiaCommissionePDF.IlPresenteDocumentoVieneRilasciatoConRiservaDiAccettazione", _labelDictionary) + Utility_PDF.GetLabel("CopiaCommissionePDF.DaParteDellaSocieta", _labelDictionary) + "  "
                                        + s.RagioneSociale, boldTableFontRED));

            // The inner table holds three label-value rows. Index 0 of TotaliDocumento is printed
            // as the taxable amount, index 1 as the tax and index 2 as the document total, so the
            // array needs at least three entries.
            PdfPTable innerTableTotali = new PdfPTable(2);
            innerTableTotali.LockedWidth = true;
            innerTableTotali.TotalWidth = 200;
            innerTableTotali.DefaultCell.Border = 0;
            innerTableTotali.DefaultCell.BorderWidthBottom = (float)1.0;
            innerTableTotali.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
            innerTableTotali.DefaultCell.PaddingBottom = (float)5.0;


            PdfPCell cellaTotImponibile = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.TotImponibile", _labelDictionary), boldTableFont));
            cellaTotImponibile.BorderWidth = 0;
            cellaTotImponibile.BorderWidthBottom = 1;
            cellaTotImponibile.HorizontalAlignment = Element.ALIGN_LEFT;
            innerTableTotali.AddCell(cellaTotImponibile);
            // The taxable value uses the default right-aligned cell in bold, while the tax value
            // uses the normal body font.
            innerTableTotali.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumento[0]), boldTableFont));

            PdfPCell cellaTotImposta = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.TotImposta", _labelDictionary), boldTableFont));
            cellaTotImposta.BorderWidth = 0;
            cellaTotImposta.BorderWidthBottom = 1;
            cellaTotImposta.HorizontalAlignment = Element.ALIGN_LEFT;
            innerTableTotali.AddCell(cellaTotImposta);
            innerTableTotali.AddCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumento[1]), bodyFont));

            PdfPCell cellaTotDocumento = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.TotDocumento", _labelDictionary), boldTableFont));
            cellaTotDocumento.BorderWidth = 0;
            cellaTotDocumento.BorderWidthBottom = 1;
            cellaTotDocumento.HorizontalAlignment = Element.ALIGN_LEFT;
            cellaTotDocumento.BackgroundColor = Color.LIGHT_GRAY;
            // The total row's label and value both get a light gray background, setting the grand
            // total apart from the two rows above.
            PdfPCell cellaTotDocumentoValore = new PdfPCell(new Phrase(Format.FormatValuta(ordine.TotaliDocumento[2]), boldTableFont));
            cellaTotDocumentoValore.BorderWidth = 0;
            cellaTotDocumentoValore.BorderWidthBottom = 1;
            cellaTotDocumentoValore.HorizontalAlignment = Element.ALIGN_RIGHT;
            cellaTotDocumentoValore.BackgroundColor = Color.LIGHT_GRAY;

            innerTableTotali.AddCell(cellaTotDocumento);
            innerTableTotali.AddCell(cellaTotDocumentoValore);

            // Wrapping the inner table in a cell with zero padding lets it fill the right column
            // flush with the notice cell.
            PdfPCell cellaAppoggio = new PdfPCell(innerTableTotali);
            cellaAppoggio.Padding = 0;
            totaliDoc.AddCell(cellaAppoggio);

            document.Add(totaliDoc);
        }

        /// <summary>
        /// Adds a 560-point two-column row with the customer's own order reference: number, suffix,
        /// date and carrier note. When none of the four tests passes, the table is still added
        /// without any rows.
        /// </summary>
        public void addNotaCliente()
        {
            notaClienteTable = new PdfPTable(2);
            notaClienteTable.HorizontalAlignment = Element.ALIGN_RIGHT;
            notaClienteTable.LockedWidth = true;
            notaClienteTable.TotalWidth = 560;
            notaClienteTable.DefaultCell.BorderWidth = 0;
            notaClienteTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_LEFT;
            notaClienteTable.SpacingAfter = 5;


            // Any one of a nonzero customer order number, a suffix, a customer document date or a
            // document note is enough to print the row.
            if (testata_.IdOrdineXCliente != 0 || !string.IsNullOrEmpty(testata_.SuffissoOrdineXcliente) || testata_.DataDocumentoXCliente != null || !string.IsNullOrEmpty(testata_.NotaDoc))
            {
                float[] widthsNotaList;
                widthsNotaList = new float[] { 115f, 445f };
                notaClienteTable.SetWidths(widthsNotaList);


                notaClienteTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.NotaRifCliente:", _labelDictionary), boldTableFont));

                string nrOrdineCliente = testata_.IdOrdineXCliente.ToString();
                string suffissoOrdineCliente = "";
                if (!string.IsNullOrEmpty(testata_.SuffissoOrdineXcliente))
                    suffissoOrdineCliente = testata_.SuffissoOrdineXcliente;

                string dataOrdineCliente = "";
                if (testata_.DataDocumentoXCliente != null)
                    dataOrdineCliente = testata_.DataDocumentoXCliente.ToString();

                string notaVettore = testata_.NotaDoc;

                // The parts are joined with three spaces each, and empty parts are kept, so number
                // 42 with no suffix or date and note "N" prints as "42         N". A zero number
                // still prints as "0".
                string notaRiferimentoCliente = nrOrdineCliente + "   " + suffissoOrdineCliente + "   " + dataOrdineCliente + "   " + notaVettore;


                notaClienteTable.AddCell(new Phrase(notaRiferimentoCliente, bodyFont));
            }

            // Added with or without content, so the item table always starts after this block.
            document.Add(notaClienteTable);
        }

        /// <summary>
        /// Renders only the rows with a nonzero residual quantity, using the same per-type steps as
        /// creaItemsListTable.
        /// </summary>
        public void creaItemsListTableResiduo(TestataOrdine t, List<RigaOrdine> righeOrdine)
        {
            addItemsListTable();
            addNotaEsterna();
            int i = 0;

            // The counter i counts only filtered rows, while controllaAltezza compares it with the
            // count of the unfiltered list passed in. The closing branches are therefore reached
            // only when no row is filtered out.
            IEnumerable<RigaOrdine> righeOrdineWhere = righeOrdine.Where(x => x.QuantitaResidua != (decimal)0);

            foreach (RigaOrdine riga in righeOrdineWhere)
            {
                // Each display type adds its cells and then calls controllaAltezza with the
                // running counter; rows of any other type add nothing and do not advance it.
                switch (riga.TipoVisualizzazione)
                {
                    case TipoVisualizzazioneRiga.Articolo:
                        i++;
                        addItem2Table(riga, i); //normale
                        addGridDescrizione(riga);

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna
                            || (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode))
                        {
                            addGridCartiSesteECodiceABarre(riga);
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsAttivaGestioneDataConsegnaSuSingolaRiga)
                            AddDataConsegnaSuRiga(riga);

                        if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
                            addGridTaglie(riga);

                        addGridNotaRiga(riga);
                        controllaAltezza(i, righeOrdine);
                        break;
                    case TipoVisualizzazioneRiga.DescrizioneAggiuntiva:
                        i++;
                        addDescrizineAggiuntive(this.testata_, riga, i);
                        controllaAltezza(i, righeOrdine);
                        break;
                    case TipoVisualizzazioneRiga.Separatore:
                        i++;
                        addSeparatore();
                        controllaAltezza(i, righeOrdine);
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the item table header and the external note, then renders each row by its display
        /// type. After every handled row it calls controllaAltezza, which closes the table with
        /// totals after the last row or breaks the page when the table grows too tall.
        /// </summary>
        public void creaItemsListTable(TestataOrdine t, List<RigaOrdine> righeOrdine)
        {
            addItemsListTable();
            addNotaEsterna();
            int i = 0;


            // i keeps counting across page breaks, so comparing it with righeOrdine.Count in
            // controllaAltezza always refers to the position in the whole list.
            foreach (RigaOrdine riga in righeOrdine)
            {
                // An article row is built from stacked table rows: the main price row, the
                // description, the optional external code and barcode, the optional delivery date,
                // the optional size grid and the row note.
                switch (riga.TipoVisualizzazione)
                {
                    case TipoVisualizzazioneRiga.Articolo:
                        i++;
                            addItem2Table(riga, i); //normale
                            addGridDescrizione(riga);
                        // The code and barcode strip is added when external codes are enabled, or
                        // when barcodes are enabled for PDFs and this print asked for them.
                        if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna
                            || (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode))
                        {
                            addGridCartiSesteECodiceABarre(riga);
                        }

                        if (Ambiente.ambienteCorrente.ParametriDAL.IsAttivaGestioneDataConsegnaSuSingolaRiga)
                            AddDataConsegnaSuRiga(riga);

                        // Only articles managed by size or colour get the size grid, which queries
                        // the detail rows from the data layer.
                        if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
                            addGridTaglie(riga);

                        addGridNotaRiga(riga);
                        controllaAltezza(i, righeOrdine);
                        break;
                    // Additional descriptions are loaded by addDescrizineAggiuntive, which may
                    // itself call controllaAltezza before and after adding its cell.
                    case TipoVisualizzazioneRiga.DescrizioneAggiuntiva:
                        i++;
                        addDescrizineAggiuntive(this.testata_, riga, i);
                        controllaAltezza(i, righeOrdine);
                        break;
                    // A separator is a single bottom-bordered cell drawn as a horizontal rule
                    // between rows.
                    case TipoVisualizzazioneRiga.Separatore:
                        i++;
                        addSeparatore();
                        controllaAltezza(i, righeOrdine);
                        break;
                }
            }
        }

        /// <summary>
        /// Decides after each row whether to finish the table, keep filling it, or break the page,
        /// using a 510-point height threshold. It requires the fixed 560-point width set by
        /// addItemsListTable so that TotalHeight can be measured. Once isTabellaChiusa is set,
        /// every later call returns immediately.
        /// </summary>
        public void controllaAltezza(int i, List<RigaOrdine> righeOrdine)
        {
            // Without this guard, later calls from addDescrizineAggiuntive or the loop could add
            // the totals a second time.
            if (isTabellaChiusa)
                return;
            // On the last row, a table shorter than 510 points is padded before closing. For
            // example, 4 rows reaching 380 points get empty cells appended until the table reaches
            // 510, then the table, rule, watermark and totals are added.
            if (i == righeOrdine.Count && itemsListTable.TotalHeight < 510)
            {
                //aggiungo righe in bianco per colmare lo spazio che divide la tabella dagli ultimi dati
                while (itemsListTable.TotalHeight < 510)
                {
                    // Each iteration adds one empty default cell with no border and 5 points of
                    // bottom padding, which fills the page with blank rows instead of leaving the
                    // totals directly under the last line.
                    itemsListTable.AddCell("");
                }

                // Closing adds the table, the black rule and the watermark; isTabellaChiusa must
                // be set right after so no later call reopens this path.
                closeItemTable();
                isTabellaChiusa = true;
                // Return requests end without a totals block.
                if (this.isOrdineDiReso == false)
                    addTotaliDoc(testata_);

            }
            else if (i < righeOrdine.Count - 1 && itemsListTable.TotalHeight > 510)
            {
                // Page break while at least two more rows remain: the current table is added with
                // its rule and watermark, then a new page repeats the logo, company data, order
                // header and customer note. The external note added by addNotaEsterna is not
                // repeated. If the threshold is crossed on the second-to-last row, no branch fires
                // and the last row joins the same table.
                Console.WriteLine("Cambio pagina");
                closeItemTable();
                // The header blocks must be re-added after NewPage so they land on the new page
                // before the fresh item table.
                document.NewPage();
                addLogo();
                addDatiAziendali();
                addOrderInfoTable(testata_);
                // Replaces itemsListTable with a new table that has only the column headers; rows
                // after the break go into it.
                addItemsListTable();

            }
            else if (i == righeOrdine.Count && itemsListTable.TotalHeight >= 510)
            {
                // Last row on a table already at or above 510 points: it closes without padding
                // and adds totals unless this is a return request.
                closeItemTable();
                isTabellaChiusa = true;
                if (this.isOrdineDiReso == false)
                    addTotaliDoc(testata_);
            }
        }

        /// <summary>
        /// Creates the item table with nine relative column widths scaled to 560 points and writes
        /// the gray header row. Return requests merge columns into row, article, unit and quantity
        /// with spans 1 + 4 + 2 + 2. Other orders show either a single net price spanning three
        /// columns or gross price, discounts and net price, followed by value and VAT.
        /// </summary>
        public void addItemsListTable()
        {
            //creo la tabella che conterrà le righe
            itemsListTable = new PdfPTable(9);
            itemsListTable.HorizontalAlignment = Element.ALIGN_CENTER;
            itemsListTable.DefaultCell.Border = 0;
            itemsListTable.DefaultCell.PaddingBottom = 5;
            itemsListTable.LockedWidth = true;
            itemsListTable.TotalWidth = 560;

            //creo la griglia della tabella delle righe
            float[] widthsItemsLista = new float[] { 40f, 220f, 30f, 60f, 60f, 60f, 60f, 60f, 30f };
            // The relative widths sum to 620, so each is scaled by 560/620; the article column's
            // 220 becomes about 198.7 points and each 60 about 54.2.
            itemsListTable.SetWidths(widthsItemsLista);


            //creo le intestazioni della tabella delle righe
            Font boldTableFontItemsLista = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            // Every header cell shares the same style: a 2-point border, a light gray background,
            // centred text and 5 points of bottom padding.
            var etichettaRiga = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Riga", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5
            };

            var etichettaArticolo = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Articolo", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5
            };

            var etichettaPrezzoLordo = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.PrezzoLordo", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER
            };

            var etichettaSconti = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Sconti", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER

            };

            var etichettaPrezzoNetto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.PrezzoNetto", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER
            };

            var etichettaQuantità = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Quantita", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER
            };

            var etichettaUM = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.UM", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER
            };

            var etichettaValoreRiga = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.ValoreRiga", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER
            };

            var etichettaIVA = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.IVA", _labelDictionary), boldTableFontItemsLista))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER
            };


            // The header spans here must match the row cells: addItem2Table uses the same 1, 4, 2,
            // 2 spans for return requests, so each row fills all nine columns.
            if (isOrdineDiReso == true)
            {
                itemsListTable.AddCell(etichettaRiga);
                etichettaArticolo.Colspan = 4;
                itemsListTable.AddCell(etichettaArticolo);
                etichettaUM.Colspan = 2;
                itemsListTable.AddCell(etichettaUM);
                etichettaQuantità.Colspan = 2;
                itemsListTable.AddCell(etichettaQuantità);
            }
            else
            {
                itemsListTable.AddCell(etichettaRiga);
                itemsListTable.AddCell(etichettaArticolo);
                itemsListTable.AddCell(etichettaUM);
                itemsListTable.AddCell(etichettaQuantità);
                // In net-only mode the net price header spans the three price columns so that
                // value and VAT stay in the last two columns.
                if (isMostraLordoEScontiOSoloNetto == true)
                {
                    etichettaPrezzoNetto.Colspan = 3;
                    itemsListTable.AddCell(etichettaPrezzoNetto);
                }
                else
                {
                    itemsListTable.AddCell(etichettaPrezzoLordo);
                    itemsListTable.AddCell(etichettaSconti);
                    itemsListTable.AddCell(etichettaPrezzoNetto);


                }
                itemsListTable.AddCell(etichettaValoreRiga);
                itemsListTable.AddCell(etichettaIVA);

            }



        }

        /// <summary>
        /// Writes one order row in normal-weight fonts, in the same column order as addItem2Table.
        /// For a return request it writes row, code, unit and quantity with spans 1, 4, 2, 2;
        /// otherwise it writes row, code, unit, quantity, the price cells, the line value and the
        /// VAT percentage. In net-only mode the price part is a single net price cell without a
        /// span.
        /// </summary>
        public void addItem2TableConFoto(RigaOrdine riga, int i)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);
            Font bodyFontSconti = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);

            if (isOrdineDiReso == true)
            {

                // Return rows print the row id, the article code across four columns, the unit
                // across two and the entered quantity across two.
                PdfPCell etichettaRiga = new PdfPCell(new Phrase(riga.IdRiga.ToString(), bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaRiga);

                PdfPCell etichettaArticolo = new PdfPCell(new Phrase(riga.art.Codice, bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5, Colspan = 4 };
                itemsListTable.AddCell(etichettaArticolo);

                PdfPCell etichettaUM = new PdfPCell(new Phrase(riga.art.UM, bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5, Colspan = 2 };
                itemsListTable.AddCell(etichettaUM);

                PdfPCell etichettaQuantita = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5, BorderColorBottom = Color.LIGHT_GRAY, Colspan = 2 };
                itemsListTable.AddCell(etichettaQuantita);



            }
            else
            {


                //nr riga
                PdfPCell etichettaRiga = new PdfPCell(new Phrase(riga.IdRiga.ToString(), bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaRiga);

                //codice articolo     
                PdfPCell etichettaArticolo = new PdfPCell(new Phrase(riga.art.Codice, bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaArticolo);

                // The format string comes from the price list currency's value decimals: 2
                // decimals give "F2", so 12.5 prints as "12.50" with the current culture's decimal
                // separator.
                string formatoValore = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();
                bool isRigaOmaggio = riga.IsRigaOmaggio;
                bool isRigaComodato = riga.IsRigaComodato;

                PdfPCell etichettaUM = new PdfPCell(new Phrase(riga.art.UM, bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaUM);

                //QUANTITÀ
                PdfPCell etichettaQuantita = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5, BorderColorBottom = Color.LIGHT_GRAY };
                itemsListTable.AddCell(etichettaQuantita);

                // A row marked both gift and loan prints as a loan, because the gift branch
                // requires the loan flag to be false. Either label spans the three price columns.
                if (isRigaOmaggio == true && isRigaComodato == false)
                {
                    Font bodyFontOmaggio2 = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);

                    PdfPCell omaggio = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Omaggio", _labelDictionary), bodyFontOmaggio2));

                    omaggio.HorizontalAlignment = Element.ALIGN_CENTER;
                    omaggio.Colspan = 3;
                    omaggio.Border = 0;

                    itemsListTable.AddCell(omaggio);
                }
                else if (isRigaComodato == true)
                {
                    Font bodyFontOmaggio2 = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);

                    PdfPCell comodato = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Comodato", _labelDictionary), bodyFontOmaggio2));

                    comodato.HorizontalAlignment = Element.ALIGN_CENTER;
                    comodato.Colspan = 3;
                    comodato.Border = 0;

                    itemsListTable.AddCell(comodato);
                }
                else if (isMostraLordoEScontiOSoloNetto == false)
                {
                    // && binds tighter than ||, so gross price and discounts are left blank when a
                    // net price was forced and forcing is allowed, or when the standard price is a
                    // net price and discounts are blocked for net-priced rows.
                    bool IsPrezzoNettoModificabileOBloccoScontiConNetto = Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile && riga.PrezzaturaImputata.IsPrezzoNettoForzato
                        || (Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine && riga.PrezzaturaStandard.IsPrezzoNetto);

                    if (IsPrezzoNettoModificabileOBloccoScontiConNetto || isOrdineDiReso)
                    {
                        PdfPCell etichettaPrzzoLordo = new PdfPCell()
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrzzoLordo);
                    }
                    else
                    {
                        PdfPCell etichettaPrzzoLordo = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                               bodyFontSconti))
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrzzoLordo);
                    }

                    if (IsPrezzoNettoModificabileOBloccoScontiConNetto || isOrdineDiReso)
                    {
                        PdfPCell etichettaSconto = new PdfPCell()
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaSconto);
                    }
                    else
                    {
                        // Each of the six discount or markup values is printed only if nonzero,
                        // separated by single spaces. Values 10, 0, 5 give "10 5", while 0, 5 give
                        // " 5" with a leading space.
                        string sconto1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                        string sconto2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                        string sconto3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                        string sconto4 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                        string sconto5 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                        string sconto6 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
                        PdfPCell etichettaSconto = new PdfPCell(new Phrase(sconto1 + sconto2 + sconto3 + sconto4 + sconto5 + sconto6, bodyFontSconti))
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaSconto);
                    }

                    if (isOrdineDiReso == true)
                    {
                        PdfPCell etichettaPrezzo = new PdfPCell()
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrezzo);
                    }
                    else
                    {
                        PdfPCell etichettaPrezzo = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                           bodyFontSconti))
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrezzo);
                    }

                }
                else if (isOrdineDiReso == true)
                {
                    PdfPCell etichettaPrezzo = new PdfPCell()
                    {
                        Border = 0,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5
                    };
                    itemsListTable.AddCell(etichettaPrezzo);
                }
                else
                {
                    PdfPCell etichettaPrezzo = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                       bodyFontSconti))
                    {
                        Border = 0,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5
                    };
                    itemsListTable.AddCell(etichettaPrezzo);
                }

                // Line value is quantity times the displayed net price in the same format;
                // quantity 3 at 12.50 with "F2" gives "37.50". Gift and loan rows print an empty
                // value.
                string valoreRiga = (riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString(formatoValore, CultureInfo.CurrentCulture);
                if (isRigaOmaggio || isRigaComodato)
                {
                    valoreRiga = "";
                }

                if (isOrdineDiReso == true)
                {
                    PdfPCell etichettaValRiga = new PdfPCell()
                    {
                        Border = 0,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5
                    };
                    itemsListTable.AddCell(etichettaValRiga);
                }
                else
                {
                    PdfPCell etichettaValRiga = new PdfPCell(new Phrase(valoreRiga, bodyFontSconti))
                    {
                        Border = 0,
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        PaddingBottom = 5,
                        BorderColorBottom = Color.LIGHT_GRAY
                    };
                    itemsListTable.AddCell(etichettaValRiga);
                }

                // Gift and loan rows look up the row types for the definitive document's causale.
                // When the first match has FlagTipoMerce "S" or "N", the VAT percentage is
                // replaced by a single space.
                bool rigaEsente = false;
                if (isRigaOmaggio || isRigaComodato)
                {
                    List<TipoRiga> trl = Ambiente.ambienteCorrente
                                                 .DocumentoDAL
                                                 .GetTipiRigaXCausaleDocumento(this.testata_.PkDocDefinitivo.CausaleDocumento,
                                                                               false,
                                                                               riga.TipoRiga);
                    if ((trl != null && trl.Count() > 0))
                    {
                        // Only the first returned row type decides; with no row types found, the
                        // percentage is printed as usual.
                        rigaEsente = trl.FirstOrDefault().FlagTipoMerce == "S" || trl.FirstOrDefault().FlagTipoMerce == "N";
                    }
                }

                string perc = riga.PrezzaturaImputata.IVAdiRiga.Percentuale.ToString();
                if (rigaEsente)
                    perc = " ";

                PdfPCell etichettaIVA = new PdfPCell(new Phrase(perc, bodyFontSconti))
                {
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    PaddingBottom = 5,
                    BorderColorBottom = Color.LIGHT_GRAY
                };
                itemsListTable.AddCell(etichettaIVA);
            }
        }


        /// <summary>
        /// Writes the main cells of one article row in bold, matching the header built by
        /// addItemsListTable cell for cell so that every row fills exactly nine columns. Return
        /// requests print row, article, unit and quantity with spans 1, 4, 2, 2. Other rows print
        /// row, article, unit, quantity, a three-column price block, the line value and the VAT
        /// percentage.
        /// </summary>
        public void addItem2Table(RigaOrdine riga, int i)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
            Font bodyFontSconti = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);




            // Return rows omit every price, value and VAT cell, and so do the header and the
            // totals for the same flag.
            if (isOrdineDiReso == true)
            {

                PdfPCell etichettaRiga = new PdfPCell(new Phrase(riga.IdRiga.ToString(), bodyFontRosso)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaRiga);

                PdfPCell etichettaArticolo = new PdfPCell(new Phrase(riga.art.Codice, bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5, Colspan = 4 };
                itemsListTable.AddCell(etichettaArticolo);

                PdfPCell etichettaUM = new PdfPCell(new Phrase(riga.art.UM, bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5, Colspan = 2 };
                itemsListTable.AddCell(etichettaUM);

                PdfPCell etichettaQuantita = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5, BorderColorBottom = Color.LIGHT_GRAY, Colspan = 2 };
                itemsListTable.AddCell(etichettaQuantita);



            }
            else
            {
                //NUMERO RIGA
                PdfPCell etichettaRiga = new PdfPCell(new Phrase(riga.IdRiga.ToString(), bodyFontRosso)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaRiga);

                // The number of decimals comes from the row's price list currency, so rows in
                // different currencies can print with different precision.
                string formatoValore = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();
                //CODICE ARTICOLO        
                PdfPCell etichettaArticolo = new PdfPCell(new Phrase(riga.art.Codice, bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaArticolo);

                bool isRigaOmaggio = riga.IsRigaOmaggio;
                bool isRigaComodato = riga.IsRigaComodato;

                //UN. MIS.
                PdfPCell etichettaUM = new PdfPCell(new Phrase(riga.art.UM, bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
                itemsListTable.AddCell(etichettaUM);

                //QUANTITÀ
                PdfPCell etichettaQuantita = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5, BorderColorBottom = Color.LIGHT_GRAY };
                itemsListTable.AddCell(etichettaQuantita);

                // Gift wins only when the row is not also a loan; a row marked both prints the
                // loan label. Either label spans the three price columns, so the value and VAT
                // cells still line up.
                if (isRigaOmaggio == true && isRigaComodato == false)
                {
                    Font bodyFontOmaggio2 = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);

                    PdfPCell omaggio = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Omaggio", _labelDictionary), bodyFontOmaggio2));

                    omaggio.HorizontalAlignment = Element.ALIGN_CENTER;
                    omaggio.Colspan = 3;
                    omaggio.Border = 0;

                    itemsListTable.AddCell(omaggio);
                }
                else if (isRigaComodato == true)
                {
                    Font bodyFontOmaggio2 = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);

                    PdfPCell comodato = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Comodato", _labelDictionary), bodyFontOmaggio2));

                    comodato.HorizontalAlignment = Element.ALIGN_CENTER;
                    comodato.Colspan = 3;
                    comodato.Border = 0;

                    itemsListTable.AddCell(comodato);
                }
                else if (isMostraLordoEScontiOSoloNetto == true)
                {
                    // Net-only mode prints the net price once across the three price columns,
                    // matching the header's three-column net price cell.
                    if (isOrdineDiReso == true)
                    {
                        PdfPCell etichettaPrezzoNetto = new PdfPCell()
                        {
                            Border = 0,
                            Colspan = 3,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrezzoNetto);
                    }
                    else
                    {
                        PdfPCell etichettaPrzzoNetto = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                               bodyFontSconti))
                        {
                            Border = 0,
                            Colspan = 3,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrzzoNetto);
                    }
                }
                else
                {
                    // The gross and discount cells are blank when a forced net price is allowed
                    // and present, or when discounts are blocked for a standard net price; &&
                    // groups before ||, so each pair must hold together.
                    bool IsPrezzoNettoModificabileOBloccoScontiConNetto = Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile && riga.PrezzaturaImputata.IsPrezzoNettoForzato
                        || (Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine && riga.PrezzaturaStandard.IsPrezzoNetto);

                    if (IsPrezzoNettoModificabileOBloccoScontiConNetto || isOrdineDiReso)
                    {
                        PdfPCell etichettaPrzzoLordo = new PdfPCell()
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrzzoLordo);
                    }
                    else
                    {
                        PdfPCell etichettaPrzzoLordo = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                               bodyFontSconti))
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrzzoLordo);
                    }

                    if (IsPrezzoNettoModificabileOBloccoScontiConNetto || isOrdineDiReso)
                    {
                        PdfPCell etichettaSconto = new PdfPCell()
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaSconto);
                    }
                    else
                    {
                        // Zero discounts are skipped and every later one gets a leading space;
                        // discounts 0, 0, 7.5 print as " 7.5".
                        string sconto1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ?
                            "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                        string sconto2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ?
                            "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                        string sconto3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ?
                            "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                        string sconto4 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ?
                            "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                        string sconto5 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ?
                            "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                        string sconto6 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ?
                            "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
                        PdfPCell etichettaSconto = new PdfPCell(new Phrase(sconto1 + sconto2 +
                                                                           sconto3 + sconto4 +
                                                                           sconto5 + sconto6,
                                                                           bodyFontSconti))
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaSconto);
                    }

                    if (isOrdineDiReso == true)
                    {
                        PdfPCell etichettaPrezzoNetto = new PdfPCell()
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrezzoNetto);
                    }
                    else
                    {
                        PdfPCell etichettaPrezzoNetto = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                                bodyFontSconti))
                        {
                            Border = 0,
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5
                        };
                        itemsListTable.AddCell(etichettaPrezzoNetto);
                    }
                }

                // Value = entered quantity × displayed net price, formatted like the prices: 4 ×
                // 2.25 with "F2" prints "9.00". Gift and loan rows print an empty value but still
                // get the cell, which keeps the row at nine columns.
                string valoreRiga = (riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString(formatoValore, CultureInfo.CurrentCulture);
                if (isRigaOmaggio || isRigaComodato)
                {
                    valoreRiga = "";
                }

                PdfPCell etichettaValRiga = new PdfPCell(new Phrase(valoreRiga, bodyFontSconti))
                {
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    PaddingBottom = 5,
                    BorderColorBottom = Color.LIGHT_GRAY
                };
                itemsListTable.AddCell(etichettaValRiga);

                // Only gift and loan rows query the row types of the definitive document's
                // causale; for other rows the VAT percentage always prints.
                bool rigaEsente = false;
                if (isRigaOmaggio || isRigaComodato)
                {
                    List<TipoRiga> trl = Ambiente.ambienteCorrente.DocumentoDAL
                                                 .GetTipiRigaXCausaleDocumento(this.testata_.PkDocDefinitivo.CausaleDocumento,
                                                                    false,
                                                                    riga.TipoRiga);
                    if ((trl != null && trl.Count() > 0))
                    {
                        // The first row type returned decides: FlagTipoMerce "S" or "N" marks the
                        // row as exempt for this purpose, so its VAT cell is a single space.
                        rigaEsente = trl.FirstOrDefault().FlagTipoMerce == "S" || trl.FirstOrDefault().FlagTipoMerce == "N";
                    }
                }

                // The VAT percentage prints with the default ToString of its type, not with the
                // currency format used for prices.
                string perc = riga.PrezzaturaImputata.IVAdiRiga.Percentuale.ToString();
                if (rigaEsente)
                    perc = " ";

                PdfPCell etichettaIVA = new PdfPCell(new Phrase(perc, bodyFontSconti))
                {
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    PaddingBottom = 5,
                    BorderColorBottom = Color.LIGHT_GRAY
                };
                itemsListTable.AddCell(etichettaIVA);
            }

        }

        /// <summary>
        /// Adds the article description as a second table row: an empty cell under the row-number
        /// column, then the description spanning the other eight columns.
        /// </summary>
        public void addGridDescrizione(RigaOrdine riga)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            PdfPCell etichettaDescrizione = new PdfPCell(new Phrase(riga.art.Descrizione, bodyFontRosso))
            {
                Border = 0,
                BorderColorBottom = Color.LIGHT_GRAY,
                PaddingBottom = 5
            };

            // This empty default cell keeps the description aligned under the article column
            // instead of under the row number.
            itemsListTable.AddCell("");
            etichettaDescrizione.Colspan = 8;
            itemsListTable.AddCell(etichettaDescrizione);
        }

        /// <summary>
        /// Adds the row note as a full-width row spanning all nine columns. It is added after every
        /// article row, even when the note text is empty.
        /// </summary>
        public void addGridNotaRiga(RigaOrdine riga)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            // The note is printed through ToString, so it must not be null.
            PdfPCell etichettaNotaRiga = new PdfPCell(new Phrase(riga.Nota.ToString(), bodyFontRosso))
            {
                Border = 0,
                HorizontalAlignment = Element.ALIGN_LEFT,
                PaddingBottom = 5,
                BorderColorBottom = Color.LIGHT_GRAY,
                Colspan = 9
            };


            itemsListTable.AddCell(etichettaNotaRiga);
        }

        /// <summary>
        /// Adds a full-width row with the per-row delivery date label and the date, laid out by an
        /// inner two-column table with widths 100 and 460.
        /// </summary>
        public void AddDataConsegnaSuRiga(RigaOrdine riga)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            PdfPTable tabellaInterna = new PdfPTable(2);
            tabellaInterna.TotalWidth = 560;
            float[] widths = new float[] { 100f, 460f };
            tabellaInterna.SetWidths(widths);


            PdfPCell etichetta = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.DataConsegnaRiga", _labelDictionary), bodyFontRosso)) { Border = 0, PaddingBottom = 5 };
            tabellaInterna.AddCell(etichetta);

            // The custom "dd/MM/yyyy" pattern gives two-digit day and month and a four-digit year;
            // in .NET custom formats the slash becomes the current culture's date separator.
            PdfPCell codeBarText = new PdfPCell(new Phrase(riga.DataConsegna.ToString("dd/MM/yyyy"), bodyFontRosso)) { Border = 0, PaddingBottom = 5 };
            tabellaInterna.AddCell(codeBarText);

            // Placing the inner table in a nine-column cell lets the label and date use their own
            // widths without changing the item table's columns.
            PdfPCell datiInterni = new PdfPCell(tabellaInterna) { Colspan = 9, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            itemsListTable.AddCell(datiInterni);

        }

        /// <summary>
        /// Adds a full-width strip built as an inner four-column table (40, 240, 240, 40): blank,
        /// the article's external code, the barcode, blank.
        /// </summary>
        public void addGridCartiSesteECodiceABarre(RigaOrdine riga)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            PdfPTable tabellaCarta = new PdfPTable(4);
            tabellaCarta.TotalWidth = 560;
            float[] widths = new float[] { 40f, 240f, 240f, 40f };
            tabellaCarta.SetWidths(widths);


            PdfPCell sextInfo = new PdfPCell(new Phrase(riga.art.CodiceEsterno, bodyFontRosso)) { Border = 0, PaddingBottom = 5, HorizontalAlignment = Element.ALIGN_LEFT };

            string codeBar = "";
            // The barcode is fetched only when PDF barcodes are enabled and this print requested
            // them; otherwise the cell prints empty while the external code still appears.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode)
            {
                codeBar = Ambiente.ambienteCorrente.ArticoloDAL.GetBarcode(riga.art.CodiceInterno, false);
            }

            PdfPCell codeBarText = new PdfPCell(new Phrase(codeBar, bodyFontRosso)) { Border = 0, HorizontalAlignment = Element.ALIGN_LEFT, PaddingBottom = 5 };
            PdfPCell vuota = new PdfPCell(new Phrase("", bodyFontRosso)) { Border = 0 };

            // The same empty cell instance is added at both ends as padding around the two content
            // cells.
            tabellaCarta.AddCell(vuota);
            tabellaCarta.AddCell(sextInfo);
            tabellaCarta.AddCell(codeBarText);
            tabellaCarta.AddCell(vuota);

            PdfPCell cartaGridCell = new PdfPCell(tabellaCarta) { Colspan = 9, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            itemsListTable.AddCell(cartaGridCell);


        }

        /// <summary>
        /// Adds a size and colour grid under an article row. It loads the related detail rows, then
        /// builds a table with one 37-point column per detail row: the first row holds size
        /// descriptions and the second the entered quantities.
        /// </summary>
        public void addGridTaglie(RigaOrdine riga)
        {
            List<RigaOrdine> righeOrdineCompleto;
            // When grouping by size and colour is enabled and the document flag is set, the detail
            // rows are requested by article internal code and displayed net price; otherwise they
            // are requested by this row's id.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && this.testata_.IsDefinitivoOProvvisorio)
            {
                righeOrdineCompleto = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente,
                                                                testata_.IsDefinitivoOProvvisorio,
                                                                testata_.IDElaborazione,
                                                                testata_.ProgressivoElaborazione,
                                                                testata_.PkDocDefinitivo,
                                                                0,
                                                                false,
                                                                null,
                                                                false,
                                                                0,
                                                                true,
                                                                riga.art.CodiceInterno,
                                                                riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione,
                                                                true);
            }
            else
            {
                righeOrdineCompleto = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente,
                                                                testata_.IsDefinitivoOProvvisorio,
                                                                testata_.IDElaborazione,
                                                                testata_.ProgressivoElaborazione,
                                                                testata_.PkDocDefinitivo,
                                                                0,
                                                                false,
                                                                null,
                                                                true,
                                                                riga.IdRiga,
                                                                true
                                                                );
            }

            // The number of detail rows sets both the column count and the width of the grid.
            var int_totItems = righeOrdineCompleto.Count();
            float colWidth = 37;

            Font numberFont = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);
            Font titleFont = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            PdfPTable rigaCollapsable = new PdfPTable(int_totItems);
            rigaCollapsable.HorizontalAlignment = Element.ALIGN_LEFT;
            rigaCollapsable.DefaultCell.Border = 0;
            rigaCollapsable.DefaultCell.BorderColor = Color.LIGHT_GRAY;
            rigaCollapsable.DefaultCell.BorderWidth = 1;
            rigaCollapsable.DefaultCell.PaddingBottom = 5;
            rigaCollapsable.LockedWidth = true;
            // With a locked width of 37 points per column, 6 sizes give a 222-point table, and
            // every column is exactly 37 points wide.
            rigaCollapsable.TotalWidth = colWidth * int_totItems;

            float[] widths = new float[int_totItems];
            int idx = 0;
            foreach (RigaOrdine currentRigaOrdineTaglia in righeOrdineCompleto)
            {
                widths[idx] = colWidth;
                idx++;
            }
            rigaCollapsable.SetWidths(widths);

            // Two passes over the same list keep each size label directly above its quantity in
            // the same column.
            foreach (RigaOrdine currentRigaOrdineTaglia in righeOrdineCompleto)
            {
                PdfPCell curItmtaglia = new PdfPCell(new Phrase(currentRigaOrdineTaglia.DescrizioneTaglia.ToString(), titleFont)) { BorderWidth = 1, BorderColorBottom = Color.LIGHT_GRAY, BackgroundColor = Color.WHITE, PaddingBottom = 5 };
                curItmtaglia.HorizontalAlignment = Element.ALIGN_CENTER;
                rigaCollapsable.AddCell(curItmtaglia);
            }

            // Quantities print with their default ToString, centred in white cells with light gray
            // borders.
            foreach (RigaOrdine currentRigaOrdineTaglia in righeOrdineCompleto)
            {
                PdfPCell curItm = new PdfPCell(new Phrase(currentRigaOrdineTaglia.QuantitaImputata.ToString(), numberFont)) { BorderColorBottom = Color.LIGHT_GRAY, BorderWidth = 1, PaddingBottom = 5, BackgroundColor = Color.WHITE };
                curItm.HorizontalAlignment = Element.ALIGN_CENTER;
                rigaCollapsable.AddCell(curItm);
            }

            // An empty cell precedes the grid, then the grid goes into a cell spanning nine
            // columns.
            PdfPCell rigaEsterna = new PdfPCell(new Phrase("", numberFont)) { Border = 0 };
            itemsListTable.AddCell(rigaEsterna);


            PdfPCell rigaTagliaCell = new PdfPCell(rigaCollapsable) { Colspan = 9, Border = 0, HorizontalAlignment = Element.ALIGN_LEFT };
            itemsListTable.AddCell(rigaTagliaCell);
        }

        /// <summary>
        /// Writes one size or colour detail row in normal fonts: blank row and article cells, the
        /// size description, the unit, the quantity, then the same price, value and VAT cells as a
        /// main article row.
        /// </summary>
        public void addItemTgColoreTable(RigaOrdine riga, int i)
        {
            Font bodyFontRosso = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);
            Font bodyFontSconti = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);

            //NUMERO RIGA

            PdfPCell etichettaRiga = new PdfPCell(new Phrase(string.Empty, bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
            itemsListTable.AddCell(etichettaRiga);

            //CODICE ARTICOLO        
            PdfPCell etichettaArticolo = new PdfPCell(new Phrase(string.Empty, bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
            itemsListTable.AddCell(etichettaArticolo);

            // The size description takes the place the article description would otherwise occupy
            // in this row.
            PdfPCell etichettaDescrizione = new PdfPCell(new Phrase(riga.DescrizioneTaglia.ToString(), bodyFontRosso)) { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
            itemsListTable.AddCell(etichettaDescrizione);

            string formatoValore = "F" + riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore.ToString();
            bool isRigaOmaggio = riga.IsRigaOmaggio;
            bool isRigaComodato = riga.IsRigaComodato;

            //UN. MIS.
            PdfPCell etichettaUM = new PdfPCell(new Phrase(riga.art.UM, bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5 };
            itemsListTable.AddCell(etichettaUM);

            //QUANTITÀ

            PdfPCell etichettaQuantita = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), bodyFontSconti)) { Border = 0, HorizontalAlignment = Element.ALIGN_CENTER, PaddingBottom = 5, BorderColorBottom = Color.LIGHT_GRAY };
            itemsListTable.AddCell(etichettaQuantita);

            // The gift, loan, net-only and full price branches follow the same rules as
            // addItem2Table; there is no return-request variant here.
            if (isRigaOmaggio == true && isRigaComodato == false)
            {
                Font bodyFontOmaggio2 = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);

                PdfPCell omaggio = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Omaggio", _labelDictionary), bodyFontOmaggio2));

                omaggio.HorizontalAlignment = Element.ALIGN_CENTER;
                omaggio.Colspan = 3;
                omaggio.Border = 0;

                itemsListTable.AddCell(omaggio);
            }
            else if (isRigaComodato == true)
            {
                Font bodyFontOmaggio2 = new Font(Font.HELVETICA, 8, Font.BOLDITALIC, Color.GRAY);

                PdfPCell comodato = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.Comodato", _labelDictionary), bodyFontOmaggio2));

                comodato.HorizontalAlignment = Element.ALIGN_CENTER;
                comodato.Colspan = 3;
                comodato.Border = 0;

                itemsListTable.AddCell(comodato);
            }
            else if (isMostraLordoEScontiOSoloNetto == true)
            {
                PdfPCell etichettaPrezzoNetto = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                        bodyFontSconti))
                {
                    Border = 0,
                    Colspan = 3,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5
                };
                itemsListTable.AddCell(etichettaPrezzoNetto);
            }
            else
            {
                PdfPCell etichettaPrezzo = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                   bodyFontSconti))
                {
                    Border = 0,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    PaddingBottom = 5
                };
                itemsListTable.AddCell(etichettaPrezzo);

                string sconto1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ?
                    "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                string sconto2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ?
                    "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                string sconto3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ?
                    "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                string sconto4 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ?
                    "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                string sconto5 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ?
                    "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                string sconto6 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ?
                    "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
                PdfPCell etichettaSconto = new PdfPCell(new Phrase(sconto1 + sconto2 +
                                                                   sconto3 + sconto4 +
                                                                   sconto5 + sconto6,
                                                                   bodyFontSconti))
                {
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5
                };

                itemsListTable.AddCell(etichettaSconto);

                PdfPCell etichettaPrezzoNetto = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(formatoValore, CultureInfo.CurrentCulture),
                                                                        bodyFontSconti))
                {
                    Border = 0,
                    HorizontalAlignment = Element.ALIGN_CENTER,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5
                };
                itemsListTable.AddCell(etichettaPrezzoNetto);
            }

            string valoreRiga = (riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString(formatoValore, CultureInfo.CurrentCulture);
            if (isRigaOmaggio || isRigaComodato)
            {
                valoreRiga = "";
            }

            PdfPCell etichettaValRiga = new PdfPCell(new Phrase(valoreRiga, bodyFontSconti))
            {
                Border = 0,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,
                BorderColorBottom = Color.LIGHT_GRAY
            };
            itemsListTable.AddCell(etichettaValRiga);

            bool rigaEsente = false;
            if (isRigaOmaggio || isRigaComodato)
            {
                List<TipoRiga> trl = Ambiente.ambienteCorrente.DocumentoDAL
                                             .GetTipiRigaXCausaleDocumento(this.testata_.PkDocDefinitivo.CausaleDocumento,
                                                                          false,
                                                                          riga.TipoRiga);
                if ((trl != null && trl.Count() > 0))
                {
                    rigaEsente = trl.FirstOrDefault().FlagTipoMerce == "S" || trl.FirstOrDefault().FlagTipoMerce == "N";
                }
            }

            string perc = riga.PrezzaturaImputata.IVAdiRiga.Percentuale.ToString();
            if (rigaEsente)
                perc = " ";

            PdfPCell etichettaIVA = new PdfPCell(new Phrase(perc, bodyFontSconti))
            {
                Border = 0,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,
                BorderColorBottom = Color.LIGHT_GRAY
            };
            itemsListTable.AddCell(etichettaIVA);
        }

        /// <summary>
        /// Appends the row's additional descriptions as one cell. It loads them from the data layer
        /// with -1 as the last argument, stores them on the row and joins their texts with spaces.
        /// It calls controllaAltezza itself, once early when nothing was loaded and once after
        /// adding the cell, measuring against righeOrdine_, the full list given to the constructor.
        /// It returns 1.
        /// </summary>
        public int addDescrizineAggiuntive(TestataOrdine t, RigaOrdine riga, int y)
        {
            Font bodyFontNormal = new Font(Font.HELVETICA, 8, Font.NORMAL, Color.BLACK);

            int idOrdine = 0;
            // Post-increment assigns 0 to the row's display order and leaves idOrdine at 1, which
            // is the value returned.
            riga.idOrdPerVisualizzazione = idOrdine++;
            // The loaded descriptions are stored back on the row, so the RigaOrdine passed in is
            // changed by this call.
            riga.DescrizioniAggiuntive = Ambiente
                                            .ambienteCorrente
                                            .DocumentoDAL
                                            .GetRigheDescrizioneAggiuntiva(t.IsDefinitivoOProvvisorio,
                                                                         t.IDElaborazione,
                                                                         t.ProgressivoElaborazione,
                                                                         t.PkDocDefinitivo,
                                                                         riga.IdRiga,
                                                                         -1);

            // With no descriptions, the height check runs before the cell is added; the loop below
            // then leaves the text null and an empty cell is still appended.
            if (riga.DescrizioniAggiuntive.Count == 0)
                controllaAltezza(y, this.righeOrdine_);

            string totalDescrizioneAggiuntiva = null;
            // The text starts as null and each description is added after a space, so descriptions
            // "A" and "B" give " A B" with a leading space.
            foreach (RigaDescrizioneAggiuntiva rd in riga.DescrizioniAggiuntive)
            {
                totalDescrizioneAggiuntiva = totalDescrizioneAggiuntiva + " " + rd.Descrizione;
            }
            PdfPCell descrizione = new PdfPCell(new Phrase(totalDescrizioneAggiuntiva, bodyFontNormal))
            {
                Border = 0,
                BorderWidthBottom = 0,
                BorderColorBottom = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                Colspan = 10
            };

            itemsListTable.AddCell(descrizione);
            controllaAltezza(y, this.righeOrdine_);
            // The caller calls controllaAltezza again after this method returns; once one of these
            // calls has closed the table, isTabellaChiusa makes the later ones return immediately.
            return idOrdine;
        }

        /// <summary>
        /// Adds a single empty cell with a 1-point light gray bottom border, drawn as a horizontal
        /// rule between groups of rows.
        /// </summary>
        public void addSeparatore()
        {
            PdfPCell separatore = new PdfPCell()
            {
                Border = 0,
                BorderColorBottom = Color.LIGHT_GRAY,
                BorderWidthBottom = 1,
                Colspan = 10
            };
            itemsListTable.AddCell(separatore);
        }

        /// <summary>
        /// Adds a one-cell, 560-point table whose cell has a 1-point black bottom border, drawing a
        /// closing rule under the item table on the current page.
        /// </summary>
        public void addFineCorpo()
        {

            fineCorpo = new PdfPTable(1);
            fineCorpo.HorizontalAlignment = Element.ALIGN_RIGHT;
            fineCorpo.DefaultCell.Border = 2;
            fineCorpo.LockedWidth = true;
            fineCorpo.TotalWidth = 560;


            // The explicit cell carries its own border settings; the default cell settings above
            // apply only to cells added as text.
            PdfPCell rigaChiusura = new PdfPCell()
            {
                BorderColorBottom = Color.BLACK,
                BorderWidthBottom = (float)1.0
            };
            fineCorpo.AddCell(rigaChiusura);
            document.Add(fineCorpo);
        }

        /// <summary>
        /// Ends the current item table: it adds the table to the document, the black closing rule
        /// and the watermark. It is used both at the end of the rows and before every page break,
        /// so each page gets its rule and watermark in that order.
        /// </summary>
        public void closeItemTable()
        {
            document.Add(itemsListTable);
            addFineCorpo();
            // The watermark is added after the table, so each call draws a new image on the page
            // being finished.
            addBackgroundImage();
        }

        /// <summary>
        /// Writes the header note for the rows at the top of the first item table, between two
        /// black rules, split into pieces of at most 100 characters. A null or empty note adds
        /// nothing, not even the rules.
        /// </summary>
        public void addNotaEsterna()
        {
            // Both null and zero length skip the note, so no empty labelled block appears.
            if (testata_.NotaDiTestataXRighe == null || testata_.NotaDiTestataXRighe.Length == 0)
            {
                return;
            }

            string notaTestata = testata_.NotaDiTestataXRighe.ToString();
            int lunghezza = notaTestata.Length;
            int start = 0;

            // The opening rule and the label cell each span the full width of the table, so the
            // note starts on a new row.
            PdfPCell rigaChiusura = new PdfPCell()
            {
                BorderColorBottom = Color.BLACK,
                BorderWidthBottom = (float)1.0,
                Colspan = 10
            };
            itemsListTable.AddCell(rigaChiusura);
            PdfPCell notaTestataLabel = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissionePDF.NotaEsterna", _labelDictionary), boldTableFont))
            {
                Colspan = 10,
                Border = 0
            };


            itemsListTable.AddCell(notaTestataLabel);


            // Each pass takes up to 100 characters from start; a 250-character note gives pieces
            // of 100, 100 and 50 characters, and the loop ends when start reaches the length.
            while (start < lunghezza)
            {
                int chunckLen = 100;

                // The last piece is shortened to the characters left, so Substring never reads
                // past the end.
                if ((lunghezza - start) < chunckLen)
                {
                    chunckLen = lunghezza - start;
                }
                string chunck = notaTestata.Substring(start, chunckLen);

                start += chunck.Length;
                PdfPCell notaTestataValue = new PdfPCell(new Phrase(chunck, bodyFont))
                {
                    Colspan = 8,
                    Border = 0
                };
                // Two empty default cells indent each piece, which then spans eight columns.
                itemsListTable.AddCell("");
                itemsListTable.AddCell("");
                itemsListTable.AddCell(notaTestataValue);

            }

            // A closing black rule spanning the nine columns ends the note block before the first
            // order row.
            PdfPCell rigaChiusuraFinale = new PdfPCell()
            {
                BorderColorBottom = Color.BLACK,
                BorderWidthBottom = (float)1.0,
                Colspan = 9
            };
            itemsListTable.AddCell(rigaChiusuraFinale);

        }
    }
}
