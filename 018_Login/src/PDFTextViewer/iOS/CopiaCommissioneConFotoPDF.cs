/*
 * Builds an A4 PDF copy of an order or quote, with one product photo per row, and writes it to a
 * new file under the environment's base directory. The constructor does all the work. It opens the
 * document, adds the logo, company block and order header, filters the rows by the requested
 * quantity kinds, renders them, and closes the file. Rows go into a shared 10-column table that
 * controllaAltezza measures after each row. When that table passes 510 points, it is flushed and
 * the whole header is repeated on a new page. Totals are added once, after the last counted row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio.Utility;

namespace Login.PDFTextViewer.iOS
{
    /// <summary>
    /// Each instance produces exactly one PDF during construction. Afterwards the public fields
    /// keep references to the document, writer, stream and tables, which are already closed by
    /// then.
    /// </summary>
    public class CopiaCommissioneConFotoPDF
    {
        /// <summary>
        /// The A4 document every section is added to. It is opened in the constructor before any
        /// content is written and closed at the end of the constructor.
        /// </summary>
        public Document document;

        /// <summary>
        /// The file stream behind the writer. It is created with FileMode.Create under a GUID-based
        /// name and closed right after the document is closed.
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

        public Font boldEtichettaFontRED;

        /// <summary>
        /// The 5-column header table holding document number, agent, delivery date, VAT number,
        /// customer, address, payment and port. It is rebuilt on every page break.
        /// </summary>
        public PdfPTable orderInfoTable;

        public PdfPTable orderInfoTable2;

        public PdfPTable datiAziendali;

        /// <summary>
        /// The 10-column body table that receives all row cells. It is replaced by a fresh one with
        /// headers after each page break, so it only ever holds the current page's rows.
        /// </summary>
        public PdfPTable itemsListTable;

        public PdfPTable totaliDoc;

        public PdfPTable notaClienteTable;

        public PdfPTable fineCorpo;

        /// <summary>
        /// Title text, used as the prefix of the generated file name.
        /// </summary>
        public string titolo_;

        public TestataOrdine testata_;

        public List<RigaOrdine> righeOrdine_;

        /// <summary>
        /// File name without the ".pdf" extension, in the form "title-guid". Callers can use it to
        /// locate the written file in the base directory.
        /// </summary>
        public string nomeFile_ { get; set; }

        public TestataOrdine t;

        public PdfWriter writer;

        public bool isPreventivo_;

        public bool isInoltrato_;

        /// <summary>
        /// Label lookup used for every translated caption. It is loaded for the requested language,
        /// or taken from the shared cache when that language equals the current user's culture.
        /// </summary>
        private readonly IDictionary _labelDictionary;

        /// <summary>
        /// When true, the price area shows only the net price, in one cell spanning three columns.
        /// When false, it shows separate gross price, discounts and net price cells.
        /// </summary>
        public bool isMostraLordoEScontiOSoloNetto;

        public bool isStampaConFoto;

        public bool isVisualizzaBarcode;

        public bool isOrdineDiReso;

        /// <summary>
        /// Rows with a non-zero billed quantity. This list is filled only when isStampaConsegnato
        /// is set; it stays null otherwise.
        /// </summary>
        public List<RigaOrdine> listaRigheOrdineAppoggioConsegnato;

        public List<RigaOrdine> listaRigheOrdineAppoggioResiduo;

        public List<RigaOrdine> listaRigheOrdineAppoggioEvadibile;

        public List<RigaOrdine> listaRigheOrdineAppoggioSaldato;

        /// <summary>
        /// The final list of rows to render. It is the full row list when no quantity filter is
        /// requested, otherwise the de-duplicated union of the filtered lists.
        /// </summary>
        public List<RigaOrdine> listaRigheOrdineTotale;

        public bool isStampaConsegnato;

        public bool isStampaResiduo;

        public bool isStampaEvadibile;

        public bool isStampaSaldato;

        /// <summary>
        /// Internal article code of the row currently being rendered, used to look up its photo.
        /// </summary>
        private string codiceRicerca;

        /// <summary>
        /// Set once the body table has been closed on the last row. controllaAltezza uses it so the
        /// table is not closed and the totals are not added a second time.
        /// </summary>
        private bool isTabellaChiusa;

        /// <summary>
        /// Photo paths for the row being rendered. It is reset to null at the start of each row, so
        /// a row without photos never reuses the previous row's image.
        /// </summary>
        private List<string> sourcePaths;

        /// <summary>
        /// Generates the whole PDF synchronously. When this constructor returns, the file named by
        /// nomeFile_ is complete and its stream is closed.
        /// </summary>
        public CopiaCommissioneConFotoPDF(string titolo, TestataOrdine testata, List<RigaOrdine> righeOrdine, bool isPreventivo, bool isInoltrato, bool isMostraLordoEScontiOSoloNetto, bool isVisualizzaBarcode, bool isOrdineDiReso, bool isStampaConsegnato, bool isStampaSaldato, bool isStampaResiduo, bool isStampaEvadibile, string codiceLingua)
        {
            this.titolo_ = titolo;
            this.testata_ = testata;
            this.righeOrdine_ = righeOrdine;
            this.isPreventivo_ = isPreventivo;
            this.isInoltrato_ = isInoltrato;
            this.isMostraLordoEScontiOSoloNetto = isMostraLordoEScontiOSoloNetto;
            this.isVisualizzaBarcode = isVisualizzaBarcode;
            this.isOrdineDiReso = isOrdineDiReso;
            this.isStampaConsegnato = isStampaConsegnato;
            this.isStampaEvadibile = isStampaEvadibile;
            this.isStampaResiduo = isStampaResiduo;
            this.isStampaSaldato = isStampaSaldato;
            // A different language code triggers a fresh label load for that language. Otherwise
            // the cached dictionary for the user's own culture is reused.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }
            // A4 page with 20-point left and right margins and 25-point top and bottom margins.
            // The 560-point table widths used throughout match the 555-point content width only
            // approximately.
            this.document = new Document(PageSize.A4, 20f, 20f, 25f, 25f);
            // A GUID is appended so repeated prints with the same title create distinct files
            // instead of overwriting each other.
            nomeFile_=String.Format("{0}-{1}",titolo_,Guid.NewGuid());
            this.output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory,nomeFile_+ ".pdf"), FileMode.Create);
            // The writer must be bound to the document before Open. Content added before this
            // binding would not reach the stream.
            this.writer = PdfWriter.GetInstance(document, output);
            PageEventHelper pageevent = new PageEventHelper();
            // A page event helper is attached so every page goes through it as pages are started
            // and ended.
            writer.PageEvent = pageevent;
            this.document.Open();
            // In FontFactory.GetFont the third argument is the iTextSharp style flag: 1 is bold, 2
            // is italic and 0 is normal.
            this.titleFont = FontFactory.GetFont("Arial", 18f, 1);
            this.subTitleFont = FontFactory.GetFont("Arial", 14f, 1);
            this.boldTableFont = FontFactory.GetFont("Arial", 9f, 1);
            this.boldTableFontL = FontFactory.GetFont("Arial", 13f, 1);
            this.boldTableFontRED = FontFactory.GetFont("Arial", 10f, 1, Color.RED);
            this.endingMessageFont = FontFactory.GetFont("Arial", 10f, 2);
            this.bodyFont = FontFactory.GetFont("Arial", 9f, 0);
            this.intestazioneFont = FontFactory.GetFont("Arial", 9f, 1);
            this.boldEtichettaFontRED = FontFactory.GetFont("Arial", 16f, 1, Color.RED);
            // The first page gets logo, company data and order header before any rows.
            // controllaAltezza repeats this same sequence after each page break.
            this.addLogo();
            this.addDatiAziendali();
            this.addOrderInfoTable(this.testata_);
            // With no quantity filter requested, every row is printed as given, including rows of
            // every display type.
            if (!(isStampaConsegnato || isStampaResiduo || isStampaSaldato || isStampaEvadibile))
            {
                this.listaRigheOrdineTotale = righeOrdine_;
            }
            else
            {
                if (isStampaConsegnato)
                {
                    // Each enabled filter keeps only rows whose corresponding quantity is
                    // non-zero. Filters that are not enabled leave their list null.
                    this.listaRigheOrdineAppoggioConsegnato = righeOrdine_.Where(x => x.QuantitaBollettata != 0).ToList();
                }

                if (isStampaResiduo)
                {
                    this.listaRigheOrdineAppoggioResiduo = righeOrdine_.Where(x => x.QuantitaResidua != 0).ToList();
                }

                if (isStampaSaldato)
                {
                    this.listaRigheOrdineAppoggioSaldato = righeOrdine_.Where(x => x.QuantitaSaldata != 0).ToList();
                }

                if (isStampaEvadibile)
                {
                    this.listaRigheOrdineAppoggioEvadibile = righeOrdine_.Where(x => x.QuantitaEvadibile != 0).ToList();
                }

                // The filtered lists are merged by prepending each one in turn, giving the order
                // evadibile, saldato, residuo, consegnato. For example, with row A billed and row
                // B both residual and ready: consegnato [A], residuo [B], evadibile [B]. The
                // merged list is [B, B, A], which Distinct reduces to [B, A].
                this.listaRigheOrdineTotale = this.listaRigheOrdineAppoggioConsegnato ?? new List<RigaOrdine>();
                this.listaRigheOrdineTotale = (this.listaRigheOrdineAppoggioResiduo?.Concat(this.listaRigheOrdineTotale) ?? this.listaRigheOrdineTotale).ToList();
                this.listaRigheOrdineTotale = (this.listaRigheOrdineAppoggioSaldato?.Concat(this.listaRigheOrdineTotale) ?? this.listaRigheOrdineTotale).ToList();
                this.listaRigheOrdineTotale = (this.listaRigheOrdineAppoggioEvadibile?.Concat(this.listaRigheOrdineTotale) ?? this.listaRigheOrdineTotale).ToList();
                // Distinct uses RigaOrdine's default equality, so a row picked by several filters
                // appears once when the lists share the same row instances.
                this.listaRigheOrdineTotale = this.listaRigheOrdineTotale.Distinct().ToList();
            }

            // Renders the rows and, via controllaAltezza, the totals. It must run before Close,
            // because nothing can be added to a closed document.
            this.creaItemsListTable(this.testata_, this.listaRigheOrdineTotale);
            document.Close();
            output.Close();
        }

        /// <summary>
        /// Adds a rotated watermark image for the current page. A quote that was forwarded, a quote
        /// not forwarded and a confirmed order each get a different image. When the chosen image
        /// path is empty, nothing is added.
        /// </summary>
        public void addBackgroundImage()
        {
            string immagine = null;
            if (isPreventivo_ && isInoltrato_) immagine = GestioneLoghi.GetDocInoltratoLogo(Ambiente.ambienteCorrente);
            else if (isPreventivo_ && !isInoltrato_) immagine = GestioneLoghi.GetDocNonInoltratoLogo(Ambiente.ambienteCorrente);
            else if (!isPreventivo_) immagine = GestioneLoghi.GetFacSimileLogo(Ambiente.ambienteCorrente);

            if (!String.IsNullOrEmpty(immagine))
            {
                Image img = Image.GetInstance(immagine);
                // The image is placed at absolute coordinates equal to the left and top margins.
                // It is rotated 45 degrees, then scaled to fit a box no larger than the page's
                // right and top limits minus those margins.
                img.SetAbsolutePosition(this.document.LeftMargin, this.document.TopMargin);

                Rectangle parentrect = this.document.PageSize;
                img.InitialRotation = 45f;
                img.ScaleToFit(parentrect.GetRight(this.document.LeftMargin), parentrect.GetTop(this.document.TopMargin));
                this.document.Add(img);
            }
        }

        /// <summary>
        /// Adds the right-aligned, 230-point company block: name, postal line, VAT number, phone
        /// and email/web. If the company record cannot be found, the method returns without adding
        /// anything.
        /// </summary>
        public void addDatiAziendali()
        {
            Societa datiAzienda = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetSocieta(Ambiente.ambienteCorrente.CodiceSocietario);
            if (datiAzienda == null)
            {
                return;
            }
            this.datiAziendali = new PdfPTable(1)
            {
                HorizontalAlignment = 2,
                SpacingBefore = 10f,
                SpacingAfter = 10f,
                LockedWidth = true,
                TotalWidth = 230f
            };
            this.datiAziendali.SetWidths(new float[]
            {
                230f
            });
            this.datiAziendali.DefaultCell.Border = 0;
            this.datiAziendali.AddCell(new Phrase(datiAzienda.RagioneSociale, intestazioneFont));
            // The postal line joins postcode, city, province and municipality, separated by
            // commas, in that fixed order.
            this.datiAziendali.AddCell(new Phrase(string.Format("{0}, {1}, {2}, {3}", new object[]{
                datiAzienda.CAP,
                datiAzienda.Citta,
                datiAzienda.Provincia,
                datiAzienda.Comune
            }), intestazioneFont));
            // Each contact line is a translated caption followed by the value. The label text is
            // used as part of the format string, so its content ends up in the format pattern.
            this.datiAziendali.AddCell(new Phrase(string.Format(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.PIva:", _labelDictionary) + " {0} ", datiAzienda.PartitaIVA), intestazioneFont));
            this.datiAziendali.AddCell(new Phrase(string.Format(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Tel:", _labelDictionary) + " {0}", datiAzienda.NrTelefono), intestazioneFont));
            this.datiAziendali.AddCell(new Phrase(string.Format(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Email:", _labelDictionary) + " {0},  {1} ", datiAzienda.EMailAddress, datiAzienda.URLWeb), intestazioneFont));
            this.document.Add(this.datiAziendali);
        }

        /// <summary>
        /// Builds the header table in rows of five cells: label, value, a 20-point spacer, label,
        /// value. Widths 70+200+20+70+200 total 560. Customer and address rows instead use a label
        /// plus one value cell spanning four columns. The customer note table is appended right
        /// after it.
        /// </summary>
        public void addOrderInfoTable(TestataOrdine ordine)
        {
            this.orderInfoTable = new PdfPTable(5)
            {
                HorizontalAlignment = 2,
                SpacingBefore = 5f,
                SpacingAfter = 10f,
                LockedWidth = true,
                TotalWidth = 560f
            };
            this.orderInfoTable.DefaultCell.Border = 0;
            this.orderInfoTable.SetWidths(new float[]
            {
                70f,
                200f,
                20f,
                70f,
                200f
            });
            string numeroDocumento;
            string etichetta;
            // Normal documents show a "Proposta" or "Ordine" label with the matching identifier
            // and registration date. Return requests replace both cells with a single red title
            // spanning two columns, so the row still totals five cells.
            if (!isOrdineDiReso)
            {
                if (this.isPreventivo_)
                {
                    // Quotes are identified by their processing id; confirmed orders by their
                    // definitive document key.
                    numeroDocumento = ordine.IDElaborazione.ToString();
                    etichetta = Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Proposta:", _labelDictionary);
                }
                else
                {
                    numeroDocumento = ordine.PkDocDefinitivo.ToString();
                    etichetta = Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Ordine:", _labelDictionary);
                }
                this.orderInfoTable.AddCell(new Phrase(etichetta, this.boldTableFont));
                this.orderInfoTable.AddCell(new Phrase(numeroDocumento + "  -  " + ordine.DataRegistrazione.ToShortDateString(), boldTableFont));
            }
            else {
                etichetta = "Richiesta reso";
                PdfPCell rogo = new PdfPCell(new Phrase(etichetta, this.boldEtichettaFontRED)) { Border = 0, Colspan=2 };
                this.orderInfoTable.AddCell(rogo);
            }
            this.orderInfoTable.AddCell(new Phrase("", this.bodyFont));
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Agente:", _labelDictionary), this.boldTableFont));
            if (ordine.AgenteDoc.isPersonaFisicaOGiuridica)
            {
                this.orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + " " + ordine.AgenteDoc.Nome + " " + ordine.AgenteDoc.Cognome, bodyFont));
            }
            else
            {
                this.orderInfoTable.AddCell(new Phrase(ordine.AgenteDoc.Codice + " " + ordine.AgenteDoc.RagioneSociale, bodyFont));
            }
            string dataConsegna = null;
            // The comparison is on formatted text. The placeholder label is shown only when the
            // current culture formats the stored date exactly as "01/01/0001", which is the
            // default date in a day/month/year pattern.
            if (ordine.DataConsegna.ToShortDateString() == "01/01/0001")
            {

                dataConsegna = Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.DaConfermare", _labelDictionary);
            }
            else
            {
                dataConsegna = ordine.DataConsegna.ToShortDateString();
            }
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.DataConsegna:", _labelDictionary), this.boldTableFont));
            PdfPCell cell = new PdfPCell(new Phrase(dataConsegna, this.bodyFont))
            {
                Border = 0
            };
            this.orderInfoTable.AddCell(cell);
            this.orderInfoTable.AddCell(new Phrase("", this.bodyFont));
            string partitaIva = null;
            // The ticket-based customer data applies only when the new-customer feature is on, or
            // when the customer is the configured new-customer code or the default customer. The
            // same three-level test is repeated for the VAT number, description and address.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteDefault = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                // The inner test narrows the outer one. With the feature enabled but an ordinary
                // customer, it fails and the customer's own data is used.
                if ((clienteDefault != null && ordine.ClienteDoc.Codice == clienteDefault.Codice) || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
                {
                    // If a ticket header exists for this document, its free-text notes carry the
                    // one-off customer data. Index 1 holds the VAT number, index 0 the name
                    // suffix, and indexes 2 and 3 the address parts.
                    TestataTicket testTicket = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (testTicket != null)
                    {
                        partitaIva = testTicket.NoteAlfaNumeriche[1];
                    }
                    else if (!String.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                    {
                        // When an EU VAT number is present it is appended after the national one:
                        // national "A", EU "B" gives "A - B".
                        partitaIva = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                    }
                    else
                    {
                        partitaIva = ordine.ClienteDoc.PartitaIVA;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                    {
                        partitaIva = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                    }
                    else
                    {
                        partitaIva = ordine.ClienteDoc.PartitaIVA;
                    }
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(ordine.ClienteDoc.PartitaIVACee))
                {
                    partitaIva = ordine.ClienteDoc.PartitaIVA + " - " + ordine.ClienteDoc.PartitaIVACee;
                }
                else
                {
                    partitaIva = ordine.ClienteDoc.PartitaIVA;
                }
            }
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.PIva:", _labelDictionary), this.boldTableFont));
            PdfPCell cell2 = new PdfPCell(new Phrase(partitaIva, this.bodyFont))
            {
                Border = 0
            };
            this.orderInfoTable.AddCell(cell2);
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Cliente:", _labelDictionary), this.boldTableFont));
            string descrizioneCliente = null;
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteDefault2 = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                if ((clienteDefault2 != null && ordine.ClienteDoc.Codice == clienteDefault2.Codice) || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
                {
                    TestataTicket testTicket2 = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (testTicket2 != null)
                    {
                        // The ticket's first note is appended to code and description as a third
                        // dash-separated part.
                        descrizioneCliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione + " - " + testTicket2.NoteAlfaNumeriche[0];
                    }
                    else
                    {
                        descrizioneCliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
                    }
                }
                else
                {
                    descrizioneCliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
                }
            }
            else
            {
                descrizioneCliente = ordine.ClienteDoc.Codice + " - " + ordine.ClienteDoc.Descrizione;
            }
            PdfPCell cell3 = new PdfPCell(new Phrase(descrizioneCliente, this.bodyFont))
            {
                Border = 0,
                Colspan = 4
            };
            this.orderInfoTable.AddCell(cell3);
            string indirizzo = null;
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
            {
                Cliente clienteDefault3 = GestioneSoggetto.GetClienteDiDefault(Ambiente.ambienteCorrente);
                if ((clienteDefault3 != null && ordine.ClienteDoc.Codice == clienteDefault3.Codice) || ordine.ClienteDoc.CodiceInterno == Ambiente.ambienteCorrente.ParametriDAL.CodiceInternoNuovoClienteSpecifico || GestioneSoggetto.IsClienteDiDefault(ordine.ClienteDoc.Codice))
                {
                    TestataTicket testTicket3 = GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, ordine);
                    if (testTicket3 != null)
                    {
                        // The address is built from two ticket note fields joined by a space,
                        // replacing the stored full address.
                        indirizzo = testTicket3.NoteAlfaNumeriche[2] + " " + testTicket3.NoteAlfaNumeriche[3];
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
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Indirizzo:", _labelDictionary), this.boldTableFont));
            PdfPCell cell4 = new PdfPCell(new Phrase(indirizzo, this.bodyFont))
            {
                Border = 0,
                Colspan = 4
            };
            this.orderInfoTable.AddCell(cell4);
            string descrizionePagamento = null;
            // Payment text stays empty when the order has no payment mode, the mode list cannot be
            // loaded, or no code matches. SingleOrDefault throws if the list holds the same code
            // more than once.
            if (testata_.PagamentoDoc.InfoModalitaPagamento != null)
            {
                List<ModalitaPagamento> listaModalitaPagamentoPadre = Ambiente.ambienteCorrente.ListinoDAL.GetListaModalitaPagamento();
                if (listaModalitaPagamentoPadre != null)
                {
                    ModalitaPagamento modalitaPag = listaModalitaPagamentoPadre.Where(x => x.Codice.Equals(testata_.PagamentoDoc.InfoModalitaPagamento.Codice)).SingleOrDefault();
                    if (modalitaPag != null)
                    {
                        // For one specific company code, a generic "as agreed" label replaces the
                        // payment code and description.
                        if (Ambiente.ambienteCorrente.CodiceSocietario == "SYDENIX")
                        {
                            descrizionePagamento = Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.PagamentoComeDaAccordi", _labelDictionary);
                        }
                        else
                        {
                            descrizionePagamento = modalitaPag.Codice + " " + modalitaPag.Descrizione;
                        }
                    }
                    else
                    {
                        descrizionePagamento = "";
                    }
                }
                else
                {
                    descrizionePagamento = "";
                }
            }
            else
            {
                descrizionePagamento = "";
            }
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Pagamento:", _labelDictionary), this.boldTableFont));
            PdfPCell cell5 = new PdfPCell(new Phrase(descrizionePagamento, this.bodyFont))
            {
                Border = 0
            };
            this.orderInfoTable.AddCell(cell5);
            this.orderInfoTable.AddCell(new Phrase("", this.bodyFont));
            string descrizionePorto = null;
            List<Porto> portiList = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti();
            if (portiList != null)
            {
                // Port lookup follows the same pattern as payment. For the same company code, a
                // specific port code is shown with an "as agreed" label instead of its
                // description.
                Porto porto = portiList.Where(x => x.Codice.Equals(testata_.CodicePorto)).SingleOrDefault();
                if (porto != null)
                {
                    if (Ambiente.ambienteCorrente.CodiceSocietario == "SYDENIX" && porto.Codice == "FRAN")
                    {
                        descrizionePorto = Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.PortoComeDaAccordi", _labelDictionary);
                    }
                    else
                    {
                        descrizionePorto = porto.Codice + " " + porto.Descrizione;
                    }
                }
                else
                {
                    descrizionePorto = "";
                }
            }
            else
            {
                descrizionePorto = "";
            }
            this.orderInfoTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Porto:", _labelDictionary), this.boldTableFont));
            PdfPCell cell6 = new PdfPCell(new Phrase(descrizionePorto, this.bodyFont))
            {
                Border = 0
            };
            this.orderInfoTable.AddCell(cell6);
            this.document.Add(this.orderInfoTable);
            // The customer note is added here, so every repeated header on later pages is followed
            // by it too.
            this.addNotaCliente();
        }

        /// <summary>
        /// Adds a full-width row with the row's own delivery date, using a nested two-column table
        /// sized 100 and 460. The date always uses dd/MM/yyyy, unlike the header, which follows the
        /// culture's short date format.
        /// </summary>
        public void AddDataConsegnaSuRiga(RigaOrdine riga)
        {
            Font boldFontMio = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
            var gg=new PdfPTable(2);
            gg.TotalWidth = 560f;
            float[] colWidths = new float[2] { 100f, 460f };
            gg.SetWidths(colWidths);
            PdfPCell cellDataConsegna = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.DataConsegnaRiga:", _labelDictionary), boldFontMio))
            {
                Border = 0,
                PaddingBottom = 5f
            };
            gg.AddCell(cellDataConsegna);
            PdfPCell cellDataConsegna2 = new PdfPCell(new Phrase(riga.DataConsegna.ToString("dd/MM/yyyy"), boldFontMio))
            {
                Border = 0,
                PaddingBottom = 5f
            };
            gg.AddCell(cellDataConsegna2);
            
            // The nested table goes into one borderless cell spanning all 10 body columns, so it
            // fills a whole row.
            PdfPCell dieci = new PdfPCell(gg)
            {

                Colspan = 10,
                Border = 0, 
                HorizontalAlignment = 0
            };
            this.itemsListTable.AddCell(dieci);
        }

        /// <summary>
        /// Places the logo at a fixed absolute position near the top-left of the page, scaled to
        /// fit 230 by 60 points. It is skipped when no logo path is configured.
        /// </summary>
        public void addLogo()
        {
            string path = GestioneLoghi.GetLogoPDF(Ambiente.ambienteCorrente);
            if (!String.IsNullOrEmpty(path))
            {
                Image logo = Image.GetInstance(path);
                logo.SetAbsolutePosition(20f, 760f);
                logo.ScaleToFit(230f, 60f);
                this.document.Add(logo);
            }
        }

        /// <summary>
        /// Adds the closing block as two columns (360 and 200). The left column holds a red
        /// acceptance-reservation notice with the company name. The right column holds a nested
        /// table with taxable amount, tax and document total.
        /// </summary>
        public void addTotaliDoc(TestataOrdine ordine)
        {
            this.totaliDoc = new PdfPTable(2)
            {
                HorizontalAlignment = 2,
                SpacingBefore = 0f,
                SpacingAfter = 10f,
                LockedWidth = true
            };
            this.totaliDoc.DefaultCell.Border = 0;
            this.totaliDoc.TotalWidth = 560f;
            this.totaliDoc.SetWidths(new float[]
            {
                360f,
                200f
            });
            // Provisional documents have their totals recalculated and stored on the order before
            // printing. Definitive documents use the totals already loaded.
            if (!ordine.IsDefinitivoOProvvisorio)
            {
                ordine.TotaliDocumento = GestioneDocumento.GetTotaliDocumento(Ambiente.ambienteCorrente, ordine.IsDefinitivoOProvvisorio, ordine.IDElaborazione, ordine.ProgressivoElaborazione, null);
            }
            Societa societa = GestioneAmministrazioneEStatistiche.GetSocieta(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario);
            // The notice concatenates three translated fragments and the company name taken from
            // the current user's company code.
            this.totaliDoc.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.NB", _labelDictionary) + Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.IlPresenteDocumentoVieneRilasciatoConRiservaDiAccettazione", _labelDictionary) + Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.DaParteDellaSocieta", _labelDictionary) + "  " + societa.RagioneSociale, this.boldTableFontRED));
            PdfPTable tabellaTotali = new PdfPTable(2)
            {
                LockedWidth = true,
                TotalWidth = 200f,
                DefaultCell =
                {
                    Border = 0,
                    BorderWidthBottom = 1f,
                    HorizontalAlignment = 1,
                    PaddingBottom = 5f
                }
            };
            PdfPCell cell = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.TotImponibile", _labelDictionary), this.boldTableFont))
            {
                BorderWidth = 0f,
                BorderWidthBottom = 1f,
                HorizontalAlignment = 0
            };
            tabellaTotali.AddCell(cell);
            // TotaliDocumento is read by position: index 0 is the taxable amount, 1 the tax and 2
            // the document total. Each is formatted as currency by the shared formatter.
            tabellaTotali.AddCell(new Phrase(Login.BraneLio.Share.Format.FormatValuta(ordine.TotaliDocumento[0]), this.boldTableFont));
            PdfPCell cell2 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.TotImposta", _labelDictionary), this.boldTableFont))
            {
                BorderWidth = 0f,
                BorderWidthBottom = 1f,
                HorizontalAlignment = 0
            };
            tabellaTotali.AddCell(cell2);
            tabellaTotali.AddCell(new Phrase(Login.BraneLio.Share.Format.FormatValuta(ordine.TotaliDocumento[1]), this.bodyFont));
            PdfPCell cell3 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.TotDocumento", _labelDictionary), this.boldTableFont))
            {
                BorderWidth = 0f,
                BorderWidthBottom = 1f,
                HorizontalAlignment = 0,
                BackgroundColor = Color.LIGHT_GRAY
            };
            // The grand total row is the only one with a light gray background and a right-aligned
            // amount.
            PdfPCell cell4 = new PdfPCell(new Phrase(Login.BraneLio.Share.Format.FormatValuta(ordine.TotaliDocumento[2]), this.boldTableFont))
            {
                BorderWidth = 0f,
                BorderWidthBottom = 1f,
                HorizontalAlignment = 2,
                BackgroundColor = Color.LIGHT_GRAY
            };
            tabellaTotali.AddCell(cell3);
            tabellaTotali.AddCell(cell4);
            // Zero padding lets the nested 200-point totals table fill the right column of the
            // outer table.
            PdfPCell cell5 = new PdfPCell(tabellaTotali)
            {
                Padding = 0f
            };
            this.totaliDoc.AddCell(cell5);
            this.document.Add(this.totaliDoc);
        }

        /// <summary>
        /// Adds the customer-reference row: the label plus the customer's order id, suffix,
        /// document date and header note, separated by three spaces. When none of these is set, an
        /// empty table is still added.
        /// </summary>
        public void addNotaCliente()
        {
            this.notaClienteTable = new PdfPTable(2)
            {
                HorizontalAlignment = 2,
                LockedWidth = true,
                TotalWidth = 560f
            };
            this.notaClienteTable.DefaultCell.BorderWidth = 0f;
            this.notaClienteTable.DefaultCell.HorizontalAlignment = 0;
            this.notaClienteTable.SpacingAfter = 5f;
            Font font = FontFactory.GetFont("Arial", 8f, 1);
            PdfPCell cell = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.NotaRifCliente:", _labelDictionary), boldTableFont));
            // The row is written when at least one reference field is set. An id of 0 with
            // everything else empty counts as no reference.
            if (this.testata_.IdOrdineXCliente != 0L || !string.IsNullOrEmpty(this.testata_.SuffissoOrdineXcliente) || this.testata_.DataDocumentoXCliente != null || !string.IsNullOrEmpty(this.testata_.NotaDoc))
            {
                this.notaClienteTable.SetWidths(new float[]
                {
                    115f,
                    445f
                });
                this.notaClienteTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.NotaRifCliente:", _labelDictionary), boldTableFont));
                string idOrdine = this.testata_.IdOrdineXCliente.ToString();
                string suffisso;
                if (!string.IsNullOrEmpty(this.testata_.SuffissoOrdineXcliente))
                {
                    suffisso = this.testata_.SuffissoOrdineXcliente;
                }
                else
                {
                    suffisso = "";
                }
                string dataDocumento;
                if (this.testata_.DataDocumentoXCliente != null)
                {
                    dataDocumento = this.testata_.DataDocumentoXCliente.ToString();
                }
                else
                {
                    dataDocumento = "";
                }
                // Empty parts keep their separators, so id 15 with only a note "X" prints as "15"
                // followed by six spaces and a further three spaces before "X".
                string phrase = idOrdine + "   " + suffisso + "   " + dataDocumento + "   " + this.testata_.NotaDoc;
                this.notaClienteTable.AddCell(new Phrase(phrase, this.bodyFont));
            }
            this.document.Add(this.notaClienteTable);
        }

        /// <summary>
        /// Opens the first body table and adds the header note, then renders rows by display type.
        /// The running counter numeroRiga increases only for normal, description-block and divider
        /// rows. controllaAltezza closes the table and adds the totals only when that counter
        /// reaches the list's Count.
        /// </summary>
        public void creaItemsListTable(TestataOrdine t, List<RigaOrdine> righeOrdine)
        {
            this.addItemsListTable();
            this.addNotaEsterna();
            int numeroRiga = 0;
            foreach (RigaOrdine riga in righeOrdine)
            {
                if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.Normale)
                {
                    numeroRiga++;
                    this.addItem2Table(riga, numeroRiga);
                    // The per-row delivery date is printed only when the per-row delivery date
                    // feature is enabled in the parameters.
                    if (Ambiente.ambienteCorrente.ParametriDAL.IsAttivaGestioneDataConsegnaSuSingolaRiga)
                    {
                        AddDataConsegnaSuRiga(riga);
                    }

                    // Articles managed by size or colour get a grid of their variant quantities
                    // below the main row.
                    if (riga.art.IsGestitoATaglie || riga.art.IsGestitoAColori)
                    {
                        this.addGridTaglie(riga);
                    }

                    // The height check follows every counted row. Page breaks therefore happen
                    // between whole rows, after any date and size grid belonging to that row.
                    this.controllaAltezza(numeroRiga, righeOrdine);
                }
                else if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.DataBlocco)
                {
                    numeroRiga++;
                    this.addDescrizineAggiuntive(testata_, riga, numeroRiga);
                   
                    this.controllaAltezza(numeroRiga, righeOrdine);
                }
                else if (riga.TipoVisualizzazione == TipoVisualizzazioneRiga.Divisiore)
                {
                    numeroRiga++;
                    this.addSeparatore();
                    this.controllaAltezza(numeroRiga, righeOrdine);
                }
            }
        }

        /// <summary>
        /// Decides after each counted row whether to pad and close the body with totals, break to a
        /// new page, or just continue. The three cases depend on whether i is the last index and
        /// whether the table's measured height has reached 510 points. For 20 rows, a break can
        /// happen only while i is at most 18.
        /// </summary>
        public void controllaAltezza(int i, List<RigaOrdine> righeOrdine)
        {
            // The table height is read from the row layout for the locked 560-point width. Cells
            // in an unfinished row do not add to it until the row is complete.
            float totalHeight = this.itemsListTable.TotalHeight;
            if (isTabellaChiusa)
            {
                return;
            }
            // Last row on a short table: blank cells are appended until the body measures at least
            // 510 points. The table is then closed and, except for return requests, the totals are
            // added.
            if (i == righeOrdine.Count && this.itemsListTable.TotalHeight < 510f)
            {
                while (this.itemsListTable.TotalHeight < 510f)
                {
                    this.itemsListTable.AddCell("");
                }
                this.closeItemTable();
                isTabellaChiusa = true;
                if (!isOrdineDiReso) {
                    this.addTotaliDoc(testata_);
                }
            }
            else if (i < righeOrdine.Count - 1 && this.itemsListTable.TotalHeight > 510f)
            {
                // Page break mid-list: the current table is flushed with its closing line and
                // watermark. A new page starts with the full header repeated and a fresh body
                // table with column headings.
                Console.WriteLine("Cambio pagina");
                this.closeItemTable();
                this.document.NewPage();
                this.addLogo();
                this.addDatiAziendali();
                this.addOrderInfoTable(this.testata_);
                this.addItemsListTable();
            }
            else if (i == righeOrdine.Count && this.itemsListTable.TotalHeight >= 510f)
            {
                this.closeItemTable();
                isTabellaChiusa = true;
                if (!isOrdineDiReso)
                {
                    this.addTotaliDoc(this.testata_);
                }
            }
        }

        /// <summary>
        /// Creates a new 10-column, 560-point body table and writes its heading row. Widths
        /// 80+30+190+20+40+40+60+40+40+20 total 560. Every heading cell has a 2-point border and
        /// gray background.
        /// </summary>
        public void addItemsListTable()
        {
            this.itemsListTable = new PdfPTable(10)
            {
                HorizontalAlignment = 1
            };
            this.itemsListTable.DefaultCell.Border = 0;
            this.itemsListTable.DefaultCell.PaddingBottom = 5f;
            this.itemsListTable.LockedWidth = true;
            this.itemsListTable.TotalWidth = 560f;
            float[] widths = new float[]
            {
                80f,
                30f,
                190f,
                20f,
                40f,
                40f,
                60f,
                40f,
                40f,
                20f
            };
            this.itemsListTable.SetWidths(widths);
            Font f = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
            PdfPCell cell = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Foto", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell2 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Riga", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell3 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Articolo", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell4 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.PrezzoLordo", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell5 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Sconti", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell6 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.PrezzoNetto", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell7 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Quantita", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell8 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.UM", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell9 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.ValoreRiga", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            PdfPCell cell10 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Iva", _labelDictionary), f))
            {
                BorderWidth = 2f,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = 1,
                PaddingBottom = 5f
            };
            // Return requests have no price columns. The heading becomes photo, row, article
            // spanning 5, unit and quantity spanning 2, still 10 columns in total.
            if (isOrdineDiReso)
            {
                this.itemsListTable.AddCell(cell);
                this.itemsListTable.AddCell(cell2);

                cell3.Colspan = 5;
                this.itemsListTable.AddCell(cell3);
                this.itemsListTable.AddCell(cell8);

                cell7.Colspan = 2;
                this.itemsListTable.AddCell(cell7);
            }
            else {
                this.itemsListTable.AddCell(cell);
                this.itemsListTable.AddCell(cell2);
                this.itemsListTable.AddCell(cell3);
                this.itemsListTable.AddCell(cell8);
                this.itemsListTable.AddCell(cell7);
                // With net-only pricing, the net price heading spans the three price columns.
                // Otherwise gross, discounts and net each get their own column. Both choices keep
                // 10 heading cells.
                if (this.isMostraLordoEScontiOSoloNetto)
                {
                    cell6.Colspan = 3;
                    this.itemsListTable.AddCell(cell6);
                }
                else
                {
                    this.itemsListTable.AddCell(cell4);
                    this.itemsListTable.AddCell(cell5);
                    this.itemsListTable.AddCell(cell6);
                }
                this.itemsListTable.AddCell(cell9);
                this.itemsListTable.AddCell(cell10);
            }
        }

        /// <summary>
        /// Adds one row as a photo cell (80 points) plus a nested 9-column table spanning the other
        /// 9 columns. The nested widths 30+190+20+40+40+60+40+40+20 total 480, matching the body
        /// columns after the photo. The nested table has three lines: figures, description, then
        /// external code and barcode.
        /// </summary>
        public void addItem2Table(RigaOrdine riga, int i)
        {
            Font boldFontMio = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
            Font fontMio = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);


            if (isOrdineDiReso)
            {
                Image img = null;
                PdfPCell cellFoto = new PdfPCell
                {
                    Border = 0
                };

                // The photo is found by the article's internal code. With supervisor photo
                // management, every media file is listed; otherwise a single stored photo is used,
                // but only if it has image bytes.
                codiceRicerca = riga.art.CodiceInterno;
                sourcePaths = null;
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor)
                {
                    var listaFoto = Ambiente.ambienteCorrente.Platform.GetFotoArticolo(codiceRicerca, MediaFormat.Media);
                    if (listaFoto != null && listaFoto.Count > 0)
                    {
                        sourcePaths = listaFoto.Select(a => Path.Combine(Ambiente.ambienteCorrente.baseDirectory, a.PathLocale)).ToList();
                    }
                }
                else {
                    var foto = Ambiente.ambienteCorrente.Platform.GetFoto(codiceRicerca, -1);
                    if (foto != null && foto.img != null && foto.img.Length > 0)
                    {
                        sourcePaths = new List<string> { Path.Combine(Ambiente.ambienteCorrente.baseDirectory, Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli, foto.pathRelativoLocale) };
                    }
                }
                if (sourcePaths?.Count == 0 || sourcePaths == null)
                {
                    cellFoto.AddElement(new Phrase(""));
                }
                else
                {
                    // Only the first path is used. The image is scaled to fit 80 by 60 points,
                    // matching the photo column, and added as an inline chunk.
                    img = Image.GetInstance(sourcePaths.FirstOrDefault());
                    img.ScaleToFit(80, 60);
                    cellFoto.AddElement(new Chunk(img, 0, 0));
                }

                // The return layout fills 9 columns as row id, code spanning 5, unit, and quantity
                // spanning 2.
                PdfPTable tabellaDettagli = new PdfPTable(9);
                tabellaDettagli.TotalWidth = 480f;
                float[] colWidthsDettagli = new float[9] { 30f, 190f, 20f, 40f, 40f, 60f, 40f, 40f, 20f };
                tabellaDettagli.SetWidths(colWidthsDettagli);

                PdfPCell cellIdRiga = new PdfPCell(new Phrase(riga.IdRiga.ToString(), boldFontMio))
                {
                    Border = 0,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f,
                    HorizontalAlignment = 1,
                    VerticalAlignment = 5
                };

                tabellaDettagli.AddCell(cellIdRiga);

                PdfPCell cellCodice;
                if (riga.art.Codice != null)
                {
                    cellCodice = new PdfPCell(new Phrase(riga.art.Codice, boldFontMio))
                    {
                        Border = 0,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5f,
                        VerticalAlignment = 5
                    };
                    cellCodice.Colspan = 5;
                    tabellaDettagli.AddCell(cellCodice);
                }
                else
                {
                    cellCodice = new PdfPCell
                    {
                        Colspan = 5
                    };
                    // When the code is null, a single empty phrase is added in place of the
                    // 5-column code cell.
                    tabellaDettagli.AddCell(new Phrase("", boldFontMio));
                }

                PdfPCell cellUm;
                if (riga.art.UM != null)
                {
                    cellUm = new PdfPCell(new Phrase(riga.art.UM, fontMio))
                    {
                        Border = 0,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5f,
                        HorizontalAlignment = 1,
                        VerticalAlignment = 5
                    };
                    tabellaDettagli.AddCell(cellUm);
                }
                else
                {
                    tabellaDettagli.AddCell(new Phrase("", boldFontMio));
                }
                decimal dec = riga.QuantitaImputata;


                PdfPCell cellQta = new PdfPCell(new Phrase(dec.ToString(), fontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    HorizontalAlignment = 1,
                    VerticalAlignment = 5
                };
                cellQta.Colspan = 2;
                tabellaDettagli.AddCell(cellQta);
                PdfPCell emptyCell4 = new PdfPCell(new Phrase("", boldFontMio))
                {
                    Border = 0,
                };
                // Second nested line: an empty cell under the row id, then the description
                // spanning the remaining 8 columns.
                PdfPCell cellDescrizione;
                if (riga.art.Descrizione != null)
                {
                    cellDescrizione = new PdfPCell(new Phrase(riga.art.Descrizione, boldFontMio))
                    {
                        Border = 0,
                        PaddingBottom = 5f,
                        Colspan = 8
                    };
                }
                else
                {
                    cellDescrizione = new PdfPCell(new Phrase("", boldFontMio))
                    {
                        Border = 0,
                        PaddingBottom = 5f,
                        Colspan = 8
                    };
                }
                tabellaDettagli.AddCell(emptyCell4);
                tabellaDettagli.AddCell(cellDescrizione);
                PdfPTable secondLine = new PdfPTable(2);
                secondLine.TotalWidth = 480f;
                float[] widthscC = new float[2] { 240f, 240f };
                secondLine.SetWidths(widthscC);
                PdfPCell cellCodiceEst = new PdfPCell(new Phrase(riga.art.CodiceEsterno, boldFontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f
                };
                // The barcode is fetched only when barcode printing is enabled in the parameters
                // and requested for this print. Otherwise the barcode cell holds an empty string.
                string barcode = "";
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode)
                {

                    barcode = Ambiente.ambienteCorrente.ArticoloDAL.GetBarcode(riga.art.CodiceInterno, false);
                }

                PdfPCell cellBarcode;
                cellBarcode = new PdfPCell(new Phrase(barcode, boldFontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f
                };
                // The external code and barcode sit in a two-column inner table. When a value is
                // not enabled, an empty cell takes its place.
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna)
                {
                    cellCodiceEst.Colspan = 2;
                    secondLine.AddCell(cellCodiceEst);
                }
                else
                {
                    cellCodiceEst.Colspan = 2;
                    secondLine.AddCell(emptyCell4);
                }

                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode)
                {
                    cellBarcode.Colspan = 2;
                    secondLine.AddCell(cellBarcode);
                }
                else
                {
                    cellBarcode.Colspan = 2;
                    secondLine.AddCell(emptyCell4);
                }
                // Third nested line: an empty cell, then the code/barcode table spanning 8
                // columns.
                PdfPCell cellDettagli = new PdfPCell(secondLine)
                {
                    Border = 0,
                    BorderWidth = 0f,
                    HorizontalAlignment = 0,
                    Colspan = 8
                };
                tabellaDettagli.AddCell(emptyCell4);
                tabellaDettagli.AddCell(cellDettagli);
                PdfPCell dieci = new PdfPCell(tabellaDettagli)
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                if (cellFoto != null)
                {
                    this.itemsListTable.AddCell(cellFoto);
                }
                else
                {
                    this.itemsListTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.NoFoto", _labelDictionary), boldFontMio));
                }
                dieci.Colspan = 9;
                this.itemsListTable.AddCell(dieci);

                // Return requests add a further full-width line with the row's note.
                PdfPCell dieci2 = new PdfPCell(new Phrase(riga.Nota.ToString(), boldFontMio))
                {
                    Border = 0,
                    HorizontalAlignment = 0,
                    PaddingBottom = 5f,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    Colspan = 10
                };
                this.itemsListTable.AddCell(dieci2);
            }
            else{
                Image img = null;
                PdfPCell cellFoto = new PdfPCell
                {
                    Border = 0
                };
 
                // Same photo lookup as for return requests: paths are rebuilt for every row from
                // the shared fields.
                codiceRicerca = riga.art.CodiceInterno;
                sourcePaths = null;
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor)
                {
                    var listaFoto = Ambiente.ambienteCorrente.Platform.GetFotoArticolo(codiceRicerca, MediaFormat.Media);
                    if (listaFoto != null && listaFoto.Count > 0)
                    {
                        sourcePaths=listaFoto.Select(a => Path.Combine(Ambiente.ambienteCorrente.baseDirectory, a.PathLocale)).ToList();
                    }
                }
                else{
                    var foto = Ambiente.ambienteCorrente.Platform.GetFoto(codiceRicerca, -1);
                    if (foto != null && foto.img != null && foto.img.Length>0)
                    {
                        sourcePaths = new List<string> { Path.Combine(Ambiente.ambienteCorrente.baseDirectory, Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli, foto.pathRelativoLocale) };
                    }
                }
                if (sourcePaths?.Count==0 || sourcePaths == null)
                {
                    cellFoto.AddElement(new Phrase(""));
                }
                else{
                    img = Image.GetInstance(sourcePaths.FirstOrDefault()); 
                    img.ScaleToFit(80, 60);
                    cellFoto.AddElement(new Chunk(img, 0, 0));
                }

                PdfPTable tabellaDettagli = new PdfPTable(9);
                tabellaDettagli.TotalWidth = 480f;
                float[] colWidthsDettagli = new float[9] { 30f, 190f, 20f, 40f, 40f, 60f, 40f, 40f, 20f };
                tabellaDettagli.SetWidths(colWidthsDettagli);

                PdfPCell cellIdRiga = new PdfPCell(new Phrase(riga.IdRiga.ToString(), boldFontMio))
                {
                    Border = 0,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f,
                    HorizontalAlignment = 1,
                    VerticalAlignment = 5
                };

                tabellaDettagli.AddCell(cellIdRiga);

                PdfPCell cellCodice;
                if (riga.art.Codice != null)
                {
                    cellCodice = new PdfPCell(new Phrase(riga.art.Codice, boldFontMio))
                    {
                        Border = 0,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5f,
                        VerticalAlignment = 5
                    };
                    tabellaDettagli.AddCell(cellCodice);
                }
                else{
                    tabellaDettagli.AddCell(new Phrase("", boldFontMio));
                }

                // Prices use a fixed-point format with the listing currency's number of decimals.
                // For example, 2 decimals gives "F2", so 12.5 prints as "12.50" with the current
                // culture's decimal separator.
                string valuta = "F";
                int numeroDecimaliPrezzo = riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore;
                valuta = valuta + numeroDecimaliPrezzo.ToString();

                bool isRigaOmaggio = riga.IsRigaOmaggio;
                bool isRigaComodato = riga.IsRigaComodato;


                PdfPCell cellUm;
                if (riga.art.UM != null)
                {
                    cellUm = new PdfPCell(new Phrase(riga.art.UM, fontMio))
                    {
                        Border = 0,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        PaddingBottom = 5f,
                        HorizontalAlignment = 1,
                        VerticalAlignment = 5
                    };
                    tabellaDettagli.AddCell(cellUm);
                }
                else{
                    tabellaDettagli.AddCell(new Phrase("", boldFontMio));
                }
                decimal dec= riga.QuantitaImputata;

                
                PdfPCell cellQta = new PdfPCell(new Phrase(dec.ToString(), fontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    HorizontalAlignment = 1,
                    VerticalAlignment = 5
                };
                tabellaDettagli.AddCell(cellQta);
                // Gift rows that are not on loan show a gray "free" label across the three price
                // columns. Loan rows show a loan label instead, so loan wins when a row is both.
                if (isRigaOmaggio && !isRigaComodato)
                {
                    Font boldFontMioGrida = new Font(Font.HELVETICA, 8f, Font.BOLDITALIC, Color.GRAY);
                    PdfPCell emptyCell1b = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Omaggio", _labelDictionary), boldFontMioGrida))
                    {
                        HorizontalAlignment = 1,
                        VerticalAlignment = 5,
                         Colspan=3,
                        Border = 0,
                    };
                    tabellaDettagli.AddCell(emptyCell1b);
                    
                }
                else if (isRigaComodato)
                {
                    Font boldFontMioGrida = new Font(Font.HELVETICA, 8f, Font.BOLDITALIC, Color.GRAY);
                    PdfPCell emptyCell1b = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Comodato", _labelDictionary), boldFontMioGrida))
                    {
                        HorizontalAlignment = 1,
                        VerticalAlignment = 5,
                         Colspan=3,
                        Border = 0
                    };
                    tabellaDettagli.AddCell(emptyCell1b);
                }
                else if (isMostraLordoEScontiOSoloNetto)
                {
                    if (isOrdineDiReso)
                    {
                        PdfPCell cellPrezzoLordoCell2 = new PdfPCell
                        {
                            Border = 0,
                            Colspan = 3,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5f
                        };
                        tabellaDettagli.AddCell(cellPrezzoLordoCell2);
                    }
                    else {
                        var prezzoNetto = riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                        PdfPCell cellPrezzoLordoCell2 = new PdfPCell(new Phrase(prezzoNetto.ToString(valuta, CultureInfo.CurrentCulture), fontMio))
                        {
                            Border = 0,
                            Colspan = 3,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5f
                        };
                        tabellaDettagli.AddCell(cellPrezzoLordoCell2);
                    }
                }
                else
                {
                    // Gross price and discounts are left blank when the net price was forced while
                    // net prices are editable. They are also blank when discounts are blocked and
                    // the standard pricing is a net price.
                    bool flagBlocco = (Ambiente.ambienteCorrente.ParametriDAL.IsPrezzoNettoModificabile && riga.PrezzaturaImputata.IsPrezzoNettoForzato) || (Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine && riga.PrezzaturaStandard.IsPrezzoNetto);
                    if (flagBlocco || isOrdineDiReso)
                    {
                        PdfPCell emptyCell1 = new PdfPCell();
                        emptyCell1.Border = 0;
                        emptyCell1.BorderColorBottom = Color.LIGHT_GRAY;
                        emptyCell1.HorizontalAlignment = 1;
                        emptyCell1.VerticalAlignment = 5;
                        emptyCell1.PaddingBottom = 5f;
                        tabellaDettagli.AddCell(emptyCell1);
                    }
                    else
                    {
                        var prezzoLordo = riga.PrezzaturaImputata.PrezzoInValuta;
                        PdfPCell cellPrezzoLordoCell2 = new PdfPCell(new Phrase(prezzoLordo.ToString(valuta, CultureInfo.CurrentCulture), fontMio))
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5,
                            PaddingBottom = 5f
                        };
                        var prezzo = riga.PrezzaturaImputata.PrezzoInValuta;
                        tabellaDettagli.AddCell(cellPrezzoLordoCell2);
                    }
                    if (flagBlocco || isOrdineDiReso)
                    {
                        PdfPCell cellSconti = new PdfPCell
                        {
                            Border = 0,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5f
                        };
                        tabellaDettagli.AddCell(cellSconti);
                    }
                    else
                    {
                        // Only non-zero discounts or markups are printed, separated by single
                        // spaces. Values 10, 5 and then zeros give "10 5". If the first is zero
                        // and the second is 5, the text is " 5".
                        var scontoRicStri1 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0 ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                        var scontoRicStri2 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString();
                        var scontoRicStri3 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString();
                        var scontoRicStri4 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString();
                        var scontoRicStri5 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString();
                        var scontoRicStri6 = riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0 ? "" : " " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString();
                        var scontoRicFinale = scontoRicStri1 + scontoRicStri2 + scontoRicStri3 + scontoRicStri4 + scontoRicStri5 + scontoRicStri6;
                        PdfPCell cellSconti = new PdfPCell(new Phrase(scontoRicFinale, fontMio))
                        {
                            Border = 0,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5f
                        };
                        if (scontoRicFinale != null)
                        {
                            tabellaDettagli.AddCell(cellSconti);
                        }
                        else
                        {
                            tabellaDettagli.AddCell(new Phrase("", boldFontMio));
                        }
                    }
                    if (isOrdineDiReso)
                    {
                        PdfPCell cellPrezzoNettoIva = new PdfPCell
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5f,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5
                        };
                        tabellaDettagli.AddCell(cellPrezzoNettoIva);
                    }
                    else
                    {
                        var prezzoNetto = riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                        PdfPCell cellPrezzoNettoIva = new PdfPCell(new Phrase(prezzoNetto.ToString(valuta, CultureInfo.CurrentCulture), fontMio))
                        {
                            Border = 0,
                            BorderColorBottom = Color.LIGHT_GRAY,
                            PaddingBottom = 5f,
                            HorizontalAlignment = 1,
                            VerticalAlignment = 5
                        };
                        var costo = riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                        tabellaDettagli.AddCell(cellPrezzoNettoIva);
                    }
                }
                string qtaValoreFinale;
                // Row value is quantity times the displayed net price in the same format: 3 ×
                // 12.50 gives "37.50". It is blanked for gift and loan rows.
                var qtaxPrezzo = riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                qtaValoreFinale = qtaxPrezzo.ToString(valuta, CultureInfo.CurrentCulture);
                if (isRigaOmaggio || isRigaComodato)
                {
                    qtaValoreFinale = "";
                }
                
                PdfPCell cellQtaValoreFinale = new PdfPCell(new Phrase(qtaValoreFinale, fontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    HorizontalAlignment = 1,
                    VerticalAlignment = 5
                };
                tabellaDettagli.AddCell(cellQtaValoreFinale);
                

                // For gift or loan rows, the VAT rate is hidden when the row type configured for
                // the document's causale has goods-type flag "S" or "N".
                bool flagEseingibleIva = false;
                if (isRigaOmaggio || isRigaComodato)
                {
                    var inputType = Ambiente.ambienteCorrente.DocumentoDAL.GetTipiRigaXCausaleDocumento(testata_.PkDocDefinitivo.CausaleDocumento, false, riga.TipoRiga);
                    if (inputType != null && inputType.Count() > 0)
                    {
                        flagEseingibleIva = inputType.FirstOrDefault().FlagTipoMerce == "S" || inputType.FirstOrDefault().FlagTipoMerce == "N";
                    }
                }
                
                // Otherwise the VAT column shows the row's VAT percentage as plain text.
                var ivaRiga = riga.PrezzaturaImputata.IVAdiRiga.Percentuale;
                string ivaPercentuale = ivaRiga.ToString();
                if (flagEseingibleIva)
                {
                    ivaPercentuale = " ";
                }


                PdfPCell cellIva;
                if (ivaPercentuale != null)
                {
                    cellIva = new PdfPCell(new Phrase(ivaPercentuale, fontMio))
                    {
                        Border = 0,
                        PaddingBottom = 5f,
                        BorderColorBottom = Color.LIGHT_GRAY,
                        HorizontalAlignment = 1,
                        VerticalAlignment = 5
                    };
                    tabellaDettagli.AddCell(cellIva);
                }
                else{
                    tabellaDettagli.AddCell(new Phrase("", boldFontMio));
                }
       
                PdfPCell emptyCell4 = new PdfPCell(new Phrase("", boldFontMio))
                {
                    Border = 0,
                };
                PdfPCell cellDescrizione;
                if (riga.art.Descrizione != null)
                {
                    cellDescrizione = new PdfPCell(new Phrase(riga.art.Descrizione, boldFontMio))
                    {
                        Border = 0,
                        PaddingBottom = 5f,
                        Colspan = 8
                    };
                }
                else{
                    cellDescrizione = new PdfPCell(new Phrase("", boldFontMio))
                    {
                        Border = 0,
                        PaddingBottom = 5f,
                        Colspan = 8
                    };
                }
                tabellaDettagli.AddCell(emptyCell4);
                tabellaDettagli.AddCell(cellDescrizione);
                PdfPTable secondLine = new PdfPTable(2);
                secondLine.TotalWidth = 480f;
                float[] widthscC = new float[2] { 240f, 240f };
                secondLine.SetWidths(widthscC);
                PdfPCell cellCodiceEst = new PdfPCell(new Phrase(riga.art.CodiceEsterno, boldFontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f
                };
                string barcode= "";
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode)
                {

                    barcode = Ambiente.ambienteCorrente.ArticoloDAL.GetBarcode(riga.art.CodiceInterno, false); 
                }

                PdfPCell cellBarcode;
                cellBarcode = new PdfPCell(new Phrase(barcode, boldFontMio))
                {
                    Border = 0,
                    PaddingBottom = 5f
                };
                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoCodiceDescrizioneEsterna)
                {
                    cellCodiceEst.Colspan = 2;
                    secondLine.AddCell(cellCodiceEst);
                }
                else
                {
                    cellCodiceEst.Colspan = 2;
                    secondLine.AddCell(emptyCell4);
                }

                if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneCodiceABarreSuPdf && isVisualizzaBarcode)
                {
                    cellBarcode.Colspan = 2;
                    secondLine.AddCell(cellBarcode);
                }
                else
                {
                    cellBarcode.Colspan = 2;
                    secondLine.AddCell(emptyCell4);
                }
                PdfPCell cellDettagli = new PdfPCell(secondLine)
                {
                    Border = 0,
                    BorderWidth = 0f,
                    HorizontalAlignment = 0,
                    Colspan = 8
                };
                tabellaDettagli.AddCell(emptyCell4);
                tabellaDettagli.AddCell(cellDettagli);
                PdfPCell dieci = new PdfPCell(tabellaDettagli)
                {
                    Border = 0,
                    HorizontalAlignment = 0
                };
                // The photo cell and the 9-column nested cell together fill one full 10-column
                // body row.
                if (cellFoto != null)
                {
                    this.itemsListTable.AddCell(cellFoto);
                }
                else{
                    this.itemsListTable.AddCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.NoFoto", _labelDictionary), boldFontMio));
                }
                dieci.Colspan = 9;
                this.itemsListTable.AddCell(dieci);
                
            }
        }


        /// <summary>
        /// Builds a full-width line with a barcode caption and a reference caption, in a 4-column
        /// table sized 100, 180, 100 and 180. Both value cells show the article's external code.
        /// </summary>
        public void addGridCartiSesteECodiceABarre(RigaOrdine riga)
        {
            Font boldFontMio = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
            PdfPTable secondLine = new PdfPTable(4);
            secondLine.TotalWidth = 560f;
            float[] widthscC = new float[4] { 100f, 180f, 100f, 180f };
            secondLine.SetWidths(widthscC);
            PdfPCell emptyCell4 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Referenza", _labelDictionary), boldFontMio))
            {
                Border = 0,
                BackgroundColor = Color.WHITE,
                PaddingBottom = 5f
            };
            PdfPCell cellCodiceEst = new PdfPCell(new Phrase(riga.art.CodiceEsterno, boldFontMio))
            {
                Border = 0,
                PaddingBottom = 5f
            };

            PdfPCell emptyCell5 = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.CodiceABarre", _labelDictionary), boldFontMio))
            {
                Border = 0,
                BackgroundColor = Color.WHITE,
                PaddingBottom = 5f
            };
            PdfPCell cellBarcode = new PdfPCell(new Phrase(riga.art.CodiceEsterno, boldFontMio))
            {
                Border = 0,
                PaddingBottom = 5f
            };
            secondLine.AddCell(emptyCell5);
            secondLine.AddCell(cellBarcode);
            secondLine.AddCell(emptyCell4);
            secondLine.AddCell(cellCodiceEst);

            PdfPCell cellDettagli = new PdfPCell(secondLine)
            {
                Border = 0,
                HorizontalAlignment = 0,
                Colspan = 10
            };
            this.itemsListTable.AddCell(cellDettagli);
        }

        /// <summary>
        /// Adds a grid of the article's size/colour variants below the row: one 37-point column per
        /// variant, a row of variant descriptions, then a row of quantities. For example, 4
        /// variants give a 148-point-wide grid.
        /// </summary>
        public void addGridTaglie(RigaOrdine riga)
        {
            List<RigaOrdine> rigaOverloaded;

            // Definitive documents with grouping of size/colour rows enabled fetch variants by
            // article code and net price. Otherwise variants are fetched by this row's id.
            if(Ambiente.ambienteCorrente.ParametriDAL.IsRaggruppamentoRigheDocTagliaEColoreNoBMS && testata_.IsDefinitivoOProvvisorio)
            {
                rigaOverloaded = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, testata_.IsDefinitivoOProvvisorio, testata_.IDElaborazione, testata_.ProgressivoElaborazione, testata_.PkDocDefinitivo, 0, false, null, false, 0, true, riga.art.CodiceInterno, riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione, true);
            }
            else
            {
                rigaOverloaded = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, testata_.IsDefinitivoOProvvisorio, testata_.IDElaborazione, testata_.ProgressivoElaborazione, testata_.PkDocDefinitivo, 0, false, null, true, riga.IdRiga, true);
            }
            
            int numeroTaglie = rigaOverloaded.Count<RigaOrdine>();
            float larghezzaColonna = 37f;
            Font boldFont = new Font(Font.HELVETICA, 8f, Font.NORMAL, Color.BLACK);
            Font font = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
            PdfPTable table = new PdfPTable(numeroTaglie);
            table.HorizontalAlignment = 0;
            table.DefaultCell.Border = 0;
            table.DefaultCell.BorderColor = Color.LIGHT_GRAY;
            table.DefaultCell.BorderWidth = 1f;
            table.DefaultCell.PaddingBottom = 5f;
            table.LockedWidth = true;
            table.TotalWidth = larghezzaColonna * numeroTaglie;
            float[] colWidths = new float[numeroTaglie];
            int indice = 0;
            foreach (RigaOrdine taglia in rigaOverloaded)
            {
                colWidths[indice] = larghezzaColonna;
                indice++;
            }
            table.SetWidths(colWidths);
            PdfPCell cellEmpty = new PdfPCell(new Phrase("", boldFont))
            {
                Border = 0
            };
            foreach (RigaOrdine taglia in rigaOverloaded)
            {
                PdfPCell cell = new PdfPCell(new Phrase(taglia.DescrizioneTaglia.ToString(), font))
                {
                    BorderWidth = 1f,
                    HorizontalAlignment = 1,
                    BackgroundColor = Color.WHITE,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f
                };
                table.AddCell(cell);
            }
            foreach (RigaOrdine taglia in rigaOverloaded)
            {
                PdfPCell cell2 = new PdfPCell(new Phrase(taglia.QuantitaImputata.ToString(), boldFont))
                {
                    BorderWidth = 1f,
                    HorizontalAlignment = 1,
                    BackgroundColor = Color.WHITE,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f
                };
                table.AddCell(cell2);
            }
            // An empty cell spanning two columns is placed before the grid, and the grid goes into
            // a cell spanning nine columns.
            cellEmpty.Colspan = 2;
            this.itemsListTable.AddCell(cellEmpty);
            PdfPCell cell3 = new PdfPCell(table)
            {
                Colspan = 9,
                Border = 0,
                HorizontalAlignment = 0
            };
            this.itemsListTable.AddCell(cell3);
        }

        /// <summary>
        /// Writes one size/colour variant as a flat row of 10 body cells: two blanks, size
        /// description, unit, quantity, the three price columns, value and VAT. The price, value
        /// and VAT cells follow the same gift, loan, net-only and VAT-exemption rules as the main
        /// row.
        /// </summary>
        public void addItemTgColoreTable(RigaOrdine riga, int i)
        {
            Font boldTgClTableFont = new Font(Font.HELVETICA, 8f, Font.NORMAL, Color.BLACK);
            Font fontMio = new Font(Font.HELVETICA, 8f, Font.NORMAL, Color.BLACK);
            PdfPCell cellTBlank1 = new PdfPCell(new Phrase(string.Empty, boldTgClTableFont))
            {
                Border = 0,
                BorderColorBottom = Color.LIGHT_GRAY,
                PaddingBottom = 5f
            };
            this.itemsListTable.AddCell(cellTBlank1);
            PdfPCell cellTBlank2 = new PdfPCell(new Phrase(string.Empty, boldTgClTableFont))
            {
                Border = 0,
                BorderColorBottom = Color.LIGHT_GRAY,
                PaddingBottom = 5f
            };
            this.itemsListTable.AddCell(cellTBlank2);
            PdfPCell cellTaglia = new PdfPCell(new Phrase(riga.DescrizioneTaglia.ToString(), boldTgClTableFont))
            {
                Border = 0,
                BorderColorBottom = Color.LIGHT_GRAY,
                PaddingBottom = 5f
            };
            this.itemsListTable.AddCell(cellTaglia);
            string valuta = "F";
            int numeroDecimaliPrezzo = riga.PrezzaturaImputata.ValutaListino.NumeroDecimaliXValore;
            valuta += numeroDecimaliPrezzo.ToString();
            bool isRigaOmaggio = riga.IsRigaOmaggio;
            bool isRigaComodato = riga.IsRigaComodato;
            PdfPCell cellUM = new PdfPCell(new Phrase(riga.art.UM, fontMio))
            {
                Border = 0,
                HorizontalAlignment = 1,
                BorderColorBottom = Color.LIGHT_GRAY,
                PaddingBottom = 5f
            };
            this.itemsListTable.AddCell(cellUM);
            PdfPCell cellQuantita = new PdfPCell(new Phrase(riga.QuantitaImputata.ToString(), fontMio))
            {
                Border = 0,
                HorizontalAlignment = 1,
                PaddingBottom = 5f,
                BorderColorBottom = Color.LIGHT_GRAY
            };
            this.itemsListTable.AddCell(cellQuantita);
            if (isRigaOmaggio && !isRigaComodato)
            {
                Font boldFontMioGrida = new Font(Font.HELVETICA, 8f, Font.BOLDITALIC, Color.GRAY);
                PdfPCell cellOmaggio = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Omaggio", _labelDictionary), boldFontMioGrida));
                Font boldFontMio = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
                cellOmaggio.HorizontalAlignment = 1;
                cellOmaggio.Colspan = 3;
                cellOmaggio.Border = 0;
                this.itemsListTable.AddCell(cellOmaggio);
            }
            else if (isRigaComodato)
            {
                Font boldFontMioGrida = new Font(Font.HELVETICA, 8f, Font.BOLDITALIC, Color.GRAY);
                PdfPCell cellComodato = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.Comodato", _labelDictionary), boldFontMioGrida));
                Font boldFontMio = new Font(Font.HELVETICA, 8f, Font.BOLD, Color.BLACK);
                cellComodato.HorizontalAlignment = 1;
                cellComodato.Colspan = 3;
                cellComodato.Border = 0;
                this.itemsListTable.AddCell(cellComodato);
            }
            else if (this.isMostraLordoEScontiOSoloNetto)
            {
                // In net-only mode the net price spans the three price columns and is
                // right-aligned here, unlike the centred prices elsewhere.
                PdfPCell cellPrezzoBlankCell2 = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(valuta, CultureInfo.CurrentCulture), fontMio))
                {
                    Border = 0,
                    Colspan = 3,
                    HorizontalAlignment = 2,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f
                };
                this.itemsListTable.AddCell(cellPrezzoBlankCell2);
            }
            else
            {
                PdfPCell cellPrezzoBlankCell3 = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoInValuta.ToString(valuta, CultureInfo.CurrentCulture), fontMio))
                {
                    Border = 0,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    HorizontalAlignment = 1,
                    PaddingBottom = 5f
                };
                this.itemsListTable.AddCell(cellPrezzoBlankCell3);
                // Discounts are joined exactly as in the main row: zero values are dropped and the
                // rest are space-separated.
                string sconto1 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 == 0) ? "" : riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1.ToString();
                string sconto2 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 == 0) ? "" : (" " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2.ToString());
                string sconto3 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 == 0) ? "" : (" " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3.ToString());
                string sconto4 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 == 0) ? "" : (" " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4.ToString());
                string sconto5 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 == 0) ? "" : (" " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5.ToString());
                string sconto6 = (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 == 0) ? "" : (" " + riga.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6.ToString());
                string sconti = sconto1 + sconto2 + sconto3 + sconto4 + sconto5 + sconto6;
                PdfPCell cellScontiBlankCell = new PdfPCell(new Phrase(sconti, fontMio))
                {
                    Border = 0,
                    HorizontalAlignment = 1,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f
                };
                this.itemsListTable.AddCell(cellScontiBlankCell);
                PdfPCell cellPrezzoBlankCell4 = new PdfPCell(new Phrase(riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString(valuta, CultureInfo.CurrentCulture), fontMio))
                {
                    Border = 0,
                    HorizontalAlignment = 1,
                    BorderColorBottom = Color.LIGHT_GRAY,
                    PaddingBottom = 5f
                };
                this.itemsListTable.AddCell(cellPrezzoBlankCell4);
            }
            string qtaValore = (riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione).ToString(valuta, CultureInfo.CurrentCulture);
            if (isRigaOmaggio || isRigaComodato)
            {
                qtaValore = "";
            }
            PdfPCell cellQtaValoreFinale = new PdfPCell(new Phrase(qtaValore, fontMio))
            {
                Border = 0,
                HorizontalAlignment = 1,
                PaddingBottom = 5f,
                BorderColorBottom = Color.LIGHT_GRAY
            };
            this.itemsListTable.AddCell(cellQtaValoreFinale);
            bool flagEseingibleIva = false;
            if (isRigaOmaggio || isRigaComodato)
            {
                var inputType = Ambiente.ambienteCorrente.DocumentoDAL.GetTipiRigaXCausaleDocumento(testata_.PkDocDefinitivo.CausaleDocumento, false, riga.TipoRiga);
                if (inputType != null && inputType.Count()>0)
                {
                    flagEseingibleIva = inputType.FirstOrDefault().FlagTipoMerce == "S" || inputType.FirstOrDefault().FlagTipoMerce == "N";
                }
            }
            string percentualeIva = riga.PrezzaturaImputata.IVAdiRiga.Percentuale.ToString();
            if (flagEseingibleIva)
            {
                percentualeIva = " ";
            }
            PdfPCell cellIva = new PdfPCell(new Phrase(percentualeIva, fontMio))
            {
                Border = 0,
                HorizontalAlignment = 1,
                PaddingBottom = 5f,
                BorderColorBottom = Color.LIGHT_GRAY
            };
            this.itemsListTable.AddCell(cellIva);
        }

        /// <summary>
        /// Prints a description-block row: its additional descriptions joined into one cell
        /// spanning all 10 columns, followed by a height check. It stores 0 on the row's display
        /// index field and returns 1.
        /// </summary>
        public int addDescrizineAggiuntive(TestataOrdine t, RigaOrdine riga, int y)
        {
            Font descrizioneRigaFont2 = new Font(Font.HELVETICA, 8.0f, Font.NORMAL, Color.BLACK);
            int idOrdPerVisualizzazione = 0;
            riga.idOrdPerVisualizzazione = idOrdPerVisualizzazione++;
            // The additional descriptions are loaded from the document data using the row id and
            // stored on the row itself.
            riga.DescrizioniAggiuntive = Ambiente.ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(t.IsDefinitivoOProvvisorio, t.IDElaborazione, t.ProgressivoElaborazione, t.PkDocDefinitivo, riga.IdRiga, -1);
            // With no descriptions, an extra height check runs before the (empty) cell is added.
            // isTabellaChiusa keeps a second closing from repeating the totals.
            if (riga.DescrizioniAggiuntive.Count == 0)
            {
                this.controllaAltezza(y, righeOrdine_);
            }
            string desc = null;
            // Each description is prefixed with a space, starting from null: ["a", "b"] becomes "
            // a b".
            foreach (RigaDescrizioneAggiuntiva descrAgg in riga.DescrizioniAggiuntive)
            {
                desc = desc + " " + descrAgg.Descrizione;
            }
            PdfPCell cellDescrizAgg = new PdfPCell(new Phrase(desc, descrizioneRigaFont2)) { Border = 0, BorderWidthBottom = 0f, BorderColorBottom = Color.LIGHT_GRAY, PaddingBottom = 5f, Colspan = 10 };
            this.itemsListTable.AddCell(cellDescrizAgg);

            controllaAltezza(y, righeOrdine_);
            return idOrdPerVisualizzazione;
        }

        /// <summary>
        /// Adds a blank row spanning all 10 columns with a thin light gray bottom line, used for
        /// divider rows.
        /// </summary>
        public void addSeparatore()
        {
            PdfPCell cellBlank = new PdfPCell() { Border = 0, BorderColorBottom = Color.LIGHT_GRAY, BorderWidthBottom = 1f, Colspan = 10 };
            this.itemsListTable.AddCell(cellBlank);
        }

        /// <summary>
        /// Adds a 560-point single-cell table whose gray bottom border draws a closing line under
        /// the body.
        /// </summary>
        public void addFineCorpo()
        {
            this.fineCorpo = new PdfPTable(1)
            {
                HorizontalAlignment = 6
            };
            this.fineCorpo.DefaultCell.Border = 2;
            this.fineCorpo.LockedWidth = true;
            this.fineCorpo.TotalWidth = 560f;
            PdfPCell cell = new PdfPCell
            {
                BorderColorBottom = Color.GRAY,
                BorderWidthBottom = 1f
            };
            this.fineCorpo.AddCell(cell);
            this.document.Add(this.fineCorpo);
        }

        /// <summary>
        /// Flushes the body table, then adds the closing line and the watermark, in that order.
        /// Both the page-break and final-close branches of controllaAltezza use it.
        /// </summary>
        public void closeItemTable()
        {
            this.document.Add(this.itemsListTable);
            this.addFineCorpo();
            this.addBackgroundImage();
        }

        /// <summary>
        /// Writes the header's note for rows at the top of the body, framed by two full-width
        /// rules. It does nothing when the note is null or empty.
        /// </summary>
        public void addNotaEsterna()
        {
            if (testata_.NotaDiTestataXRighe == null || testata_.NotaDiTestataXRighe.Length == 0)
            {
                return;
            }
            else
            {
                string nota = testata_.NotaDiTestataXRighe.ToString();
                int length = nota.Length;
                int index = 0;

                PdfPCell cell1 = new PdfPCell() { BorderColorBottom = Color.BLACK, BorderWidthBottom = 1f, Colspan = 10 };
                this.itemsListTable.AddCell(cell1);

                PdfPCell cellDescrizioneAggiuntiva = new PdfPCell(new Phrase(Utility_PDF.GetLabel("CopiaCommissioneConFotoPDF.NotaEsterna:", _labelDictionary), boldTableFont)) { Colspan = 10, Border = 0 };
                this.itemsListTable.AddCell(cellDescrizioneAggiuntiva);

                // The note is cut into fixed 100-character pieces, without regard to word
                // boundaries. A 250-character note gives pieces of 100, 100 and 50.
                while (index < length)
                {
                    int rowLength = 100;

                    if ((length - index) < rowLength)
                    {
                        rowLength = length - index;
                    }
                    string toWrap = nota.Substring(index, rowLength);
                    index += toWrap.Length;

                    PdfPCell cellDescrizAgg = new PdfPCell(new Phrase(toWrap, bodyFont)) { Colspan = 8, Border = 0 };

                    // Each piece fills a body row as two empty default cells (photo and row
                    // columns) plus the text spanning 8 columns.
                    this.itemsListTable.AddCell("");
                    this.itemsListTable.AddCell("");
                    this.itemsListTable.AddCell(cellDescrizAgg);

                }

                PdfPCell cell2 = new PdfPCell() { BorderColorBottom = Color.BLACK, BorderWidthBottom = 1f, Colspan = 10 };
                this.itemsListTable.AddCell(cell2);
            }
        }
    }
}
