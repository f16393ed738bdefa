/*
 * Builds a PDF schedule of a customer's payment due dates and saves it as a file in the
 * application's base directory. The constructor does all the work in a fixed order. It picks the
 * label dictionary and opens an A4 document with its writer on a new file stream. It then loads
 * the customer's due dates into objects, adds the logo, title and customer details, then the
 * due-date table. Last, it closes the document and the stream. addScadenziarioCliente builds the
 * table and sends each Scadenza, by TipoVisualizzazione, to a row method. Each row method appends
 * whole seven-cell rows to the shared scadenziarioTable field.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Font = iTextSharp.text.Font;
using Rectangle = iTextSharp.text.Rectangle;

namespace Login.PDFTextViewer.iOS
{
    /// <summary>
    /// Each instance is used once: constructing it writes and closes the file, so afterwards the
    /// public fields only reflect that finished run.
    /// </summary>
    public class PDFScadenziario{

        public Cliente cliente_;

        public Document document;
        public PdfPTable datiClienteTable;
        public PdfPTable scadenziarioTable;
        /// <summary>
        /// File stream the writer targets. FileMode.Create replaces any existing file with the same
        /// name, and the stream is closed straight after the document.
        /// </summary>
        public Stream output;
        public PdfWriter writer;
        public iTextSharp.text.Font titleFont;
        public iTextSharp.text.Font subTitleFont;
        public iTextSharp.text.Font boldTableFont;
        public iTextSharp.text.Font boldTableFontRED;
        public iTextSharp.text.Font endingMessageFont;
        public iTextSharp.text.Font bodyFont;
        public iTextSharp.text.Font redBoltFont;
        public iTextSharp.text.Font greenBoltFont;
        public iTextSharp.text.Font boldFont;
        public List<Scadenza> objects { get; set; }
        public Esposizione esposizione_;
        public String nomeFile;
        public Font font12Black;
        /// <summary>
        /// Labels for the chosen language. Every header and caption is looked up by key through
        /// Utility_PDF.GetLabel.
        /// </summary>
        private readonly System.Collections.IDictionary _labelDictionary;


        public PDFScadenziario(Cliente cliente,
          DateTime? DataDocDa,
          DateTime? DataDocA,
          DateTime? DataScaDa,
          DateTime? DataScaA,
          String codTipoScadenza,
          bool? scadutiODascadere,
          String codiceLingua)
        {
            cliente_ = cliente;

            // Labels are loaded for codiceLingua only when it differs from the current user's
            // culture; otherwise the cached dictionary is reused.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            // A4 page with 20-point left and right margins and 25-point top and bottom margins.
            document = new iTextSharp.text.Document(PageSize.A4, 20, 20, 25, 25);

            DateTime _dataPDF_ = DateTime.Today.ToLocalTime();

            // Day, month and year are joined with no padding or separators. For a customer with
            // Codice C01 on 5 March 2024, the name is Scadenziario_Cliente_C01_532024.
            nomeFile = "Scadenziario_Cliente_" + cliente_.Codice + "_"
                 + _dataPDF_.Day.ToString() + "" + _dataPDF_.Month.ToString() + "" + _dataPDF_.Year.ToString();

            output = new FileStream(System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"), FileMode.Create);

            // The writer is bound and its page-event handler attached before Open, so the handler
            // is in place from the first page.
            writer = PdfWriter.GetInstance(document, output);

            PageEventHelper pageEvent = new PageEventHelper();
            writer.PageEvent = pageEvent;

            document.Open();

            titleFont = iTextSharp.text.FontFactory.GetFont("Arial", 18, iTextSharp.text.Font.BOLD);

            subTitleFont = iTextSharp.text.FontFactory.GetFont("Arial", 14, iTextSharp.text.Font.BOLD);

            boldTableFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD);
            boldTableFontRED = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);

            endingMessageFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.ITALIC);

            bodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.NORMAL);
            boldFont = iTextSharp.text.FontFactory.GetFont("Arial", 14, iTextSharp.text.Font.BOLD);

            redBoltFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);
            greenBoltFont = iTextSharp.text.FontFactory.GetFont("Arial", 14, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.GREEN);
            font12Black = FontFactory.GetFont("Arial", 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.Color.BLACK);



            // Fills objects before any content is written, because addScadenziarioCliente below
            // reads that list.
            calcolaScadenzeCliente(cliente_, DataDocDa,
             DataDocA,
             DataScaDa,
             DataScaA,
             codTipoScadenza,
             scadutiODascadere

           );

            // Each Utility_PDF helper returns the document, which is stored back. The call order
            // is the order the blocks appear on the page: logo, title, customer details, then the
            // table.
            document = Utility_PDF.addLogoA4(document, BraneLio.Utility.GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente));

            document = Utility_PDF.addTitoloA4(document,Utility_PDF.GetLabel("PDFScadenziario.ScadenzarioCliente", _labelDictionary), titleFont, font12Black);

            document = Utility_PDF.addInfoCliente(document, cliente_, boldTableFont, subTitleFont,codiceLingua);

            addScadenziarioCliente(cliente_);

            // Closing the document flushes the remaining PDF content to output, so it has to come
            // before the stream itself is closed.
            document.Close();
            output.Close();

        }


        /// <summary>
        /// Stores the result in objects. The customer filter is an exact match on CodiceInterno;
        /// the other arguments are passed through unchanged, and null leaves that filter unset.
        /// </summary>
        public void calcolaScadenzeCliente(Cliente cliente,
           DateTime? DataDocDa,
           DateTime? DataDocA,
           DateTime? DataScaDa,
           DateTime? DataScaA,
           String codTipoScadenza,
         bool? scadutiODascadere
           )
        {
            objects = GestioneAmministrazioneEStatistiche.GetScadenze(
                Ambiente.ambienteCorrente,
                null,
                null,
                new ParametroRicercaStringa(cliente.CodiceInterno, TipoRicercaStringa.UgualeA),
                null,
                null,
                DataDocDa,
                DataDocA,
                DataScaDa,
                DataScaA,
                codTipoScadenza,
                scadutiODascadere
                );
        }

        /// <summary>
        /// Builds the seven-column table from objects and adds it to the document only when the
        /// list has entries. With an empty list, the PDF holds just the logo, title and customer
        /// details.
        /// </summary>
        public void addScadenziarioCliente(Cliente cliente)
        {
            if (objects.Count > 0)
            {
                scadenziarioTable = new PdfPTable(7);
                scadenziarioTable.HorizontalAlignment = Element.ALIGN_CENTER;
                scadenziarioTable.SpacingBefore = 10;
                scadenziarioTable.SpacingAfter = 10;
                // The relative widths below add up to 560, the same as TotalWidth, so each value
                // is that column's width in points; for example, the first column is 50 points
                // wide.
                scadenziarioTable.LockedWidth = true;
                scadenziarioTable.TotalWidth = 560;
                // DefaultCell settings (no border, right alignment) apply only to cells added as a
                // Phrase. Cells built as PdfPCell keep their own border and alignment.
                scadenziarioTable.DefaultCell.Border = 0;
                scadenziarioTable.DefaultCell.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                scadenziarioTable.SetWidths(new float[]{
                    50,
                    80,
                    80,
                    90,
                    100,
                    80,
                    80
                });

                // The header spans two rows. In the first row, Scadenza over four columns plus
                // Riferimento over three make seven. In the second row, Tipo over two columns plus
                // five single captions again make seven.
                PdfPCell cellaScadenza = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Scadenza", _labelDictionary)
                    , boldTableFont));

                cellaScadenza.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                cellaScadenza.Colspan = 4;

                scadenziarioTable.AddCell(cellaScadenza);

                PdfPCell cellaRiferimento = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Riferimento", _labelDictionary)
                   , boldTableFont));

                cellaRiferimento.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                cellaRiferimento.Colspan = 3;

                scadenziarioTable.AddCell(cellaRiferimento);

                PdfPCell cellaTipo = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Tipo", _labelDictionary)
                  , boldTableFont));

                cellaTipo.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                cellaTipo.Colspan = 2;

                scadenziarioTable.AddCell(cellaTipo);

                PdfPCell cellaDataScadenza = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.DataScadenza", _labelDictionary)
                  , boldTableFont));

                cellaDataScadenza.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                scadenziarioTable.AddCell(cellaDataScadenza);

                PdfPCell cellaScadenzaTot = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Totale", _labelDictionary)
                 , boldTableFont));

                cellaScadenzaTot.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                scadenziarioTable.AddCell(cellaScadenzaTot);

                PdfPCell cellaCodiceFattura = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Documento", _labelDictionary)
                  , boldTableFont));

                cellaCodiceFattura.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                scadenziarioTable.AddCell(cellaCodiceFattura);

                PdfPCell cellaDataRif = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.DataRiferimento", _labelDictionary)
                  , boldTableFont));

                cellaDataRif.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                scadenziarioTable.AddCell(cellaDataRif);


                PdfPCell cellaImporto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Importo", _labelDictionary)
                 , boldTableFont));

                cellaImporto.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                scadenziarioTable.AddCell(cellaImporto);

                // TipoVisualizzazione picks the row kind: -1 is a due-date row, 1 a document
                // reference, 3 the totals and 2 a separator; any other value adds nothing. Every
                // row method adds complete rows of seven cells, which keeps later cells under
                // their columns.
                foreach (Scadenza scadenza in objects)
                {
                    if (scadenza.TipoVisualizzazione == -1)
                    {
                        addRigaScadenza(scadenza);
                    }
                    else
                    {
                        if (scadenza.TipoVisualizzazione == 1)
                        {
                            addRigaRiferimento(scadenza);
                        }
                        else
                        {
                            if (scadenza.TipoVisualizzazione == 3)
                            {
                                addTotali(scadenza);
                            }
                            else
                            {
                                if (scadenza.TipoVisualizzazione == 2)
                                {
                                    addFineScadenza();
                                }
                            }
                        }
                    }
                }

                document.Add(scadenziarioTable);

            }
        }




        /// <summary>
        /// Fills one row in four parts. First the type code and an expired marker, which sit under
        /// the two-column Tipo header. Then the due date, then the formatted amount, then three
        /// empty cells under the reference columns. Because of the guard, a Scadenza of any other
        /// kind adds nothing.
        /// </summary>
        public void addRigaScadenza(Scadenza scadenza)
        {
            if (scadenza.TipoVisualizzazione == -1)
            {
                scadenziarioTable.AddCell(new Phrase(scadenza.CodiceTipoScadenza, bodyFont));

		        // When IsScadutaOdaScadere is true, the expired label is shown in red. Otherwise
		        // an empty cell keeps the column count at seven.
		        if (scadenza.IsScadutaOdaScadere)
		        {
			        scadenziarioTable.AddCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.Scaduto", _labelDictionary), redBoltFont));
		        }
                else
		        {
			        scadenziarioTable.AddCell(new Phrase("", bodyFont));
		        }

                scadenziarioTable.AddCell(new Phrase(scadenza.DataScadenza.ToShortDateString(), bodyFont));
		        scadenziarioTable.AddCell(new Phrase(BraneLio.Share.Format.FormatValuta(scadenza.ImportoScadenza), boldTableFont));

                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
            }
        }

        /// <summary>
        /// Leaves the four due-date columns empty and fills the three reference columns. The first
        /// shows the document as CodiceFattura/AnnoFattura/NumeroFattura (for example FT/2024/15),
        /// then come its date and the formatted movement amount. Other kinds of Scadenza add
        /// nothing.
        /// </summary>
        public void addRigaRiferimento(Scadenza scadenza)
        {
            if (scadenza.TipoVisualizzazione == 1)
            {
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));

                scadenziarioTable.AddCell(new Phrase(scadenza.CodiceFattura + "/" +
                    scadenza.AnnoFattura + "/" + scadenza.NumeroFattura, bodyFont));

                scadenziarioTable.AddCell(new Phrase(scadenza.DataFattura.ToShortDateString(), bodyFont));
                scadenziarioTable.AddCell(new Phrase(BraneLio.Share.Format.FormatValuta(scadenza.ImportoMovimentoContabile), boldTableFont));
            }
        }

        /// <summary>
        /// Adds three rows: the overdue total in red, the total still to fall due, and their sum.
        /// Each row is a right-aligned label spanning three columns, the value in the fourth
        /// column, and three empty cells. The amounts use the values' default ToString rather than
        /// FormatValuta.
        /// </summary>
        public void addTotali(Scadenza scadenza)
        {
            if (scadenza.TipoVisualizzazione == 3)
            {
                PdfPCell cellaScaduto = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.TotaleScaduti", _labelDictionary),
              boldTableFont));

                cellaScaduto.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                cellaScaduto.Colspan = 3;

                scadenziarioTable.AddCell(cellaScaduto);


                PdfPCell cellaTotaleScaduto = new PdfPCell(new Phrase(scadenza.AppoggioTotaleScaduto.ToString(),
              redBoltFont));

                cellaTotaleScaduto.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                scadenziarioTable.AddCell(cellaTotaleScaduto);


                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));

                PdfPCell cellaDaScadere = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.TotaleDaScadere", _labelDictionary),
               boldTableFont));

                cellaDaScadere.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                cellaDaScadere.Colspan = 3;

                scadenziarioTable.AddCell(cellaDaScadere);


                PdfPCell cellaTotaleDaScadere = new PdfPCell(new Phrase(scadenza.AppoggioTotaleDaScadere.ToString(),
               boldTableFont));

                cellaTotaleDaScadere.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                scadenziarioTable.AddCell(cellaTotaleDaScadere);

                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));

                PdfPCell cellaTotaleGenerale = new PdfPCell(new Phrase(Utility_PDF.GetLabel("PDFScadenziario.TotaleGenerale", _labelDictionary),
               boldTableFont));

                cellaTotaleGenerale.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                
                cellaTotaleGenerale.Colspan = 3;

                scadenziarioTable.AddCell(cellaTotaleGenerale);


                // The general total is computed here from the two values on the same Scadenza. For
                // example, 120.50 overdue and 300 still to fall due give 420.50 before formatting.
                PdfPCell cellaUltimoTotaleGenerale = new PdfPCell(new Phrase(
                    (scadenza.AppoggioTotaleDaScadere + scadenza.AppoggioTotaleScaduto).ToString(),
               boldTableFont));

                cellaUltimoTotaleGenerale.HorizontalAlignment = PdfPCell.ALIGN_RIGHT;
                scadenziarioTable.AddCell(cellaUltimoTotaleGenerale);

                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
                scadenziarioTable.AddCell(new Phrase("", bodyFont));
            }
        }

        /// <summary>
        /// Adds one empty cell spanning all seven columns. In iTextSharp, Border 1 is the top side,
        /// so the cell draws a line across the table between groups.
        /// </summary>
        public void addFineScadenza()
        {
            PdfPCell spaziatore = new PdfPCell();
            spaziatore.Colspan = 7;
            spaziatore.Border = 1;

            scadenziarioTable.AddCell(spaziatore);
        }
    }
}
