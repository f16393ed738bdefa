/*
 * Builds and writes an A4 PDF report for one recipe in a single pass inside the constructor. It
 * creates the output file, then adds a logo, a title, a summary table, and per-layer sections,
 * then closes the document. Every helper adds its table straight to the shared document field, so
 * the helpers only make sense between document.Open and document.Close. The order of the helper
 * calls is the order of content on the page. CreaTabellaElementiMescola sets the componenti field
 * for each layer before CellMateriale reads it, so CellMateriale depends on being called after
 * that assignment.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Login.BraneLio.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Login.PDFTextViewer.iOS
{
    public class PDFMescolaJolly
    {
        /// <summary>
        /// Reassigned from the return value of the Utility_PDF helpers in the constructor, so later
        /// helpers write to whatever document those helpers hand back.
        /// </summary>
        public Document document;
        public PdfPTable datiClienteTable = null;
        public PdfPTable estrattoContoTable = null;
        public Stream output;
        public PdfWriter writer;
        /// <summary>
        /// All fonts are created once in the constructor. titleFont and font12Black go to the
        /// title, subTitleFont to the summary table, and bodyFont to the per-layer header row.
        /// </summary>
        public Font titleFont, subTitleFont,boldTableFont, boldTableFontRED,endingMessageFont, bodyFont, redBoltFont, greenBoltFont, boldFont ;
        public Esposizione esposizione_ ;
        public string nomeFile;
        public DistintaBase db;
        public PdfPTable datiMescola;
        public PdfPTable gridDatiMateriale;
        public PdfPTable gridTotaliDatiMateriale;
        public PdfPTable gridIntestazioneMateriale;
        /// <summary>
        /// Overwritten for every component row, so after the loop it holds only the table of the
        /// last component written.
        /// </summary>
        public PdfPTable cellMateriale;
        private KeyValuePair<string, decimal> strato;
        /// <summary>
        /// Set once per layer in CreaTabellaElementiMescola and read by CellMateriale; before the
        /// first layer is processed it is null.
        /// </summary>
        private List<LegameFiglioPadreInDistintaBase> componenti;
        public Font font12Black;

        private readonly IDictionary _labelDictionary;

        public string nomeFile_{ get; set; }

        /// <summary>
        /// Pairs of layer key and layer percentage, loaded in CreaTabellaElementiMescola; each pair
        /// produces one header row in the report.
        /// </summary>
        private List<KeyValuePair<string, decimal>> listaStrati;

        /// <summary>
        /// The whole report is produced here, so constructing the object writes and closes the
        /// file. Because the path is the base directory plus the fixed name Mescola.pdf with
        /// FileMode.Create, each new instance overwrites the previous report.
        /// </summary>
        public PDFMescolaJolly(DistintaBase db, string codiceLingua)
        {
            nomeFile = "Mescola";
            this.nomeFile_ = nomeFile;

            // When the requested language differs from the current user's culture, labels are
            // fetched for that language; otherwise the already cached dictionary is reused.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
                this._labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            else
                this._labelDictionary = CacheUtility.LabelDictionary;
            
            // create a new document
            document = new Document(PageSize.A4, 20, 20, 25, 25);
           
            // create a new pdf file (use HomeFolder path)
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"), FileMode.Create);

            // create a PDF writer and handle page events
            writer = PdfWriter.GetInstance(document, output);
            // Page events raised by the writer while content is added are routed to this handler.
            var pageEventHandler = new PageEventHelper();
            writer.PageEvent = pageEventHandler;

            // Open the document to enable you to write to the document
            document.Open();

            // Set the fonts we need to use for formatting the text
            titleFont = FontFactory.GetFont("Arial", 18, Font.BOLD);
            subTitleFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
            boldTableFont = FontFactory.GetFont("Arial", 10, Font.BOLD);
            boldTableFontRED = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            endingMessageFont = FontFactory.GetFont("Arial", 10, Font.ITALIC);
            bodyFont = FontFactory.GetFont("Arial", 10, Font.NORMAL);
            boldFont = FontFactory.GetFont("Arial", 14, Font.BOLD);
            redBoltFont = FontFactory.GetFont("Arial", 10, Font.BOLD, Color.RED);
            greenBoltFont = FontFactory.GetFont("Arial", 14, Font.BOLD, Color.GREEN);
            font12Black = FontFactory.GetFont("Arial", 12, Font.NORMAL, Color.BLACK);
            this.db = db;

            // add logo
            document = Utility_PDF.addLogoA4(document, GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente));

            //Titolo
            document = Utility_PDF.addTitoloA4(document, "Mescola",titleFont,font12Black);

            //aggiungo dati mescola
            addDatiMescola(db);

            //Aggiunta Tabella
            CreaTabellaElementiMescola(db);

            // close the document
            document.Close();
            // The document is closed first so the writer can finish the PDF into the stream before
            // the stream itself is closed.
            output.Close();

        }

        /// <summary>
        /// Computes the recipe-wide cost per kg and total percentage through ref parameters, then
        /// writes them with the recipe and mix descriptions as a borderless one-column table
        /// aligned to the right.
        /// </summary>
        public void addDatiMescola(DistintaBase db)
        {
            //parametri
            decimal Costo;
            decimal percentualeTotaleMescola;

            //calcolo costo e percentuale mescola
            Costo = new decimal();
            percentualeTotaleMescola = new decimal();
            GestioneArticolo.CalcolaTotaliMescola(Ambiente.ambienteCorrente, db, ref Costo, ref percentualeTotaleMescola);

            datiMescola = new PdfPTable(1);
            datiMescola.DefaultCell.Border = Rectangle.NO_BORDER;
            datiMescola.HorizontalAlignment = Element.ALIGN_RIGHT;
            datiMescola.SpacingBefore = 15f;
            datiMescola.SpacingAfter= 15f;
            datiMescola.LockedWidth = true;
            // LockedWidth makes TotalWidth an absolute width in points instead of a percentage of
            // the page width.
            datiMescola.TotalWidth = 560;

            datiMescola.AddCell(new Phrase(String.Format("Ricetta : {0} ", db.DescrizioneArticoloPadre.ToString()), subTitleFont));
            datiMescola.AddCell(new Phrase(String.Format("Mescola : {0}", db.DescrizioneDistintaBase.ToString()), subTitleFont));
            // Printed with plain decimal ToString, so the number of decimals shown is whatever the
            // computed value carries, unlike the component rows, which go through Format3Cifre.
            datiMescola.AddCell(new Phrase(String.Format("Costo al kg : {0}", Costo.ToString()), subTitleFont));
            datiMescola.AddCell(new Phrase(String.Format("Numero di strati : {0}", db.NrRevisione2), subTitleFont));
            datiMescola.AddCell(new Phrase(String.Format("Percentuale generale : {0}", percentualeTotaleMescola.ToString()), subTitleFont));

            document.Add(datiMescola);
           
        }

        /// <summary>
        /// Writes the grey header row for one layer: its key, its percentage and the cost passed
        /// in, each in a bordered centered cell.
        /// </summary>
        public void GridDatiMateriale(KeyValuePair<string, decimal> strato, decimal CostoStrato)
        {
            gridDatiMateriale = new PdfPTable(3);
            gridDatiMateriale.DefaultCell.Border = Rectangle.NO_BORDER;
            gridDatiMateriale.DefaultCell.PaddingBottom = 5f;
            gridDatiMateriale.LockedWidth = true;
            gridDatiMateriale.TotalWidth = 560;
            gridDatiMateriale.SpacingBefore = 10f;
            gridDatiMateriale.HorizontalAlignment = 1;

            // Relative widths 100:50:50 over the locked 560 points give columns of 280, 140 and
            // 140 points. The three other grids use the same values, so their columns line up
            // vertically.
            float[] widths = new float[] { 100, 50, 50 };
            gridDatiMateriale.SetWidths(widths);
            Font boldFontHeaderCell = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

            PdfPCell cell1 = new PdfPCell(new Phrase(String.Format("Strato : {0} ", strato.Key), bodyFont))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY ,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,

            };
            PdfPCell cell2 = new PdfPCell(new Phrase(String.Format("% : {0} ", strato.Value.ToString()), bodyFont))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,
            };
            PdfPCell cell3 = new PdfPCell(new Phrase(String.Format("Costo : {0} ", CostoStrato.ToString()), bodyFont))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER,

            };

            gridDatiMateriale.AddCell(cell1);
            gridDatiMateriale.AddCell(cell2);
            gridDatiMateriale.AddCell(cell3);
            document.Add(gridDatiMateriale);
         

        }

        /// <summary>
        /// Writes the grey totals row under a layer's components: the material count, the
        /// percentage and the cost, in the same three-column layout.
        /// </summary>
        public void GridTotaliDatiMateriale(int numeroMateriali, decimal percentualeMateriali, decimal costoMateriali )
        {
            gridTotaliDatiMateriale = new PdfPTable(3);
            gridTotaliDatiMateriale.DefaultCell.Border = Rectangle.NO_BORDER;
            gridTotaliDatiMateriale.DefaultCell.PaddingBottom = 5f;
            gridTotaliDatiMateriale.LockedWidth = true;
            gridTotaliDatiMateriale.TotalWidth = 560;
            gridTotaliDatiMateriale.HorizontalAlignment = 1;

            float[] widths = new float[] { 100, 50, 50 };
            gridTotaliDatiMateriale.SetWidths(widths);
            Font boldFontHeaderCell = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);
            
            PdfPCell cell1 = new PdfPCell(new Phrase(numeroMateriali.ToString(),
                boldFontHeaderCell))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,

            };
            PdfPCell cell2 = new PdfPCell(new Phrase(percentualeMateriali.ToString(),
                boldFontHeaderCell))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,

            };
            PdfPCell cell3 = new PdfPCell(new Phrase(costoMateriali.ToString(),
                boldFontHeaderCell))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER,
            };

            gridTotaliDatiMateriale.AddCell(cell1);
            gridTotaliDatiMateriale.AddCell(cell2);
            gridTotaliDatiMateriale.AddCell(cell3);
            document.Add(gridTotaliDatiMateriale);

        }

        public void GridIntestazioneMateriale()
        {
            // Column headings shared by every layer; it is rebuilt and added again for each layer
            // rather than once for the report.
            gridIntestazioneMateriale = new PdfPTable(3);
            gridIntestazioneMateriale.DefaultCell.Border = Rectangle.NO_BORDER;
            gridIntestazioneMateriale.DefaultCell.PaddingBottom = 5f;
            gridIntestazioneMateriale.LockedWidth = true;
            gridIntestazioneMateriale.TotalWidth = 560;
            gridIntestazioneMateriale.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right

            float[] widths = new float[] { 100, 50, 50 };
            gridIntestazioneMateriale.SetWidths(widths);
            Font boldFontHeaderCell = new Font(Font.HELVETICA,8, Font.BOLD, Color.BLACK);


            PdfPCell cell1 = new PdfPCell(new Phrase("Materiale", boldFontHeaderCell))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,

            };
            PdfPCell cell2 = new PdfPCell(new Phrase("%", boldFontHeaderCell))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                HorizontalAlignment = Element.ALIGN_CENTER,
                PaddingBottom = 5,

            };
            // Heads the third column, which in each component row shows CostoUnitario.
            PdfPCell cell3 = new PdfPCell(new Phrase("€/kg", boldFontHeaderCell ))
            {
                BorderWidth = 2,
                BackgroundColor = Color.LIGHT_GRAY,
                PaddingBottom = 5,
                HorizontalAlignment = Element.ALIGN_CENTER,
            };

            gridIntestazioneMateriale.AddCell(cell1);
            gridIntestazioneMateriale.AddCell(cell2);
            gridIntestazioneMateriale.AddCell(cell3);
            document.Add(gridIntestazioneMateriale);

        }

        /// <summary>
        /// Writes one separate three-column table per component in the componenti field, so each
        /// row is its own document element. An empty list writes no rows, and the headings are
        /// followed directly by the totals row.
        /// </summary>
        public void CellMateriale(DistintaBase db, KeyValuePair<string , decimal> strato)
        {
            foreach(LegameFiglioPadreInDistintaBase componente in componenti)
            {
                 cellMateriale = new PdfPTable(3);
                 cellMateriale.DefaultCell.Border = Rectangle.NO_BORDER;
                 cellMateriale.DefaultCell.PaddingBottom = 5f;
                 cellMateriale.LockedWidth = true;
                 cellMateriale.TotalWidth = 560;
                 cellMateriale.HorizontalAlignment = 1;

                 float[] widths = new float[] { 100, 50, 50 };
                 cellMateriale.SetWidths(widths);
                 Font boldFontHeaderCell = new Font(Font.HELVETICA, 8, Font.BOLD, Color.BLACK);

                 PdfPCell cell1 = new PdfPCell(new Phrase(componente.DescrizioneArticoloFiglio, boldFontHeaderCell))
                 {
                     BorderWidth = 2,
                     BackgroundColor = Color.WHITE,
                     HorizontalAlignment = Element.ALIGN_CENTER,
                     PaddingBottom = 5,

                 };
                 // The percentage column shows NNotaLegame2 converted with ToString.
                 PdfPCell cell2 = new PdfPCell(new Phrase(componente.NNotaLegame2.ToString(),  boldFontHeaderCell ))
                 {
                     BorderWidth = 2,
                     BackgroundColor = Color.WHITE,
                     HorizontalAlignment = Element.ALIGN_CENTER,
                     PaddingBottom = 5,

                 };
                 // The unit cost is formatted through Format3Cifre rather than plain ToString.
                 PdfPCell cell3 = new PdfPCell(new Phrase(Format.Format3Cifre(componente.CostoUnitario) , boldFontHeaderCell))
                 {
                     BorderWidth = 2,
                     BackgroundColor = Color.WHITE,
                     PaddingBottom = 5,
                     HorizontalAlignment = Element.ALIGN_CENTER,
                 };

                cellMateriale.AddCell(cell1);
                cellMateriale.AddCell(cell2);
                cellMateriale.AddCell(cell3);
                 document.Add(cellMateriale);
            }

        }

        /// <summary>
        /// For each layer of the recipe, loads its components, computes the layer totals, and
        /// writes header, headings, component rows and totals in that order. The lookups use the db
        /// field set by the constructor.
        /// </summary>
        public void CreaTabellaElementiMescola(DistintaBase bd)
        {
            listaStrati = Ambiente.ambienteCorrente.ArticoloDAL.GetListaStratiFromCodiceInternoPadre(db.CodiceInternoArticoloPadre, db.Ndiba, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
            foreach (KeyValuePair<string, decimal> strato in listaStrati)
            {
                // Assigned to the field rather than a local because CellMateriale reads componenti
                // directly instead of taking it as a parameter.
                componenti = GestioneArticolo.GetListaComponentiFromStrato(Ambiente.ambienteCorrente, db.CodiceInternoArticoloPadre, db.Ndiba, strato.Key, db.IsArticoloDaAnagraficaProvvisori, db.IsDaAnagraficaProvvisori);
                // All five accumulators start at zero for each layer and are filled by
                // GetTotaliStrato through ref, so no value carries over between layers.
                decimal percetualeStratoEffettiva = 0;
                decimal percetualeStrato = 0;
                int totaleMateriali = 0;
                decimal costoStratoEffettivo = 0;
                decimal costoStrato = 0;
                GestioneArticolo.GetTotaliStrato(componenti, ref percetualeStratoEffettiva, ref percetualeStrato, ref totaleMateriali, ref costoStratoEffettivo, ref costoStrato);
                // The same costoStrato is shown both in the layer header and in its totals row.
                GridDatiMateriale(strato, costoStrato);
                GridIntestazioneMateriale();
                CellMateriale(db, strato);
                // The totals row uses totaleMateriali, percetualeStrato and costoStrato. With two
                // components it shows 2 in the first column.
                GridTotaliDatiMateriale(totaleMateriali, percetualeStrato, costoStrato);
            }
        }
    }
}
