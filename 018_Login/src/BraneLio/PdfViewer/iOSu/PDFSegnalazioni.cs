/*
 * Generates a PDF report file in the application's base directory, and all of the work happens
 * inside the constructor. The constructor picks a label dictionary for the requested language and
 * creates an A4 document and its writer. It opens the document, prepares the fonts, hands the
 * document in turn to the Utility_PDF helpers for the logo, title, client block and field table,
 * then closes the document and the file stream. After construction the object only holds the
 * fonts, path name and input data that were used. The static GetLabel method resolves a display
 * label from a dotted field path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Android.Graphics;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.PDFTextViewer.iOS;
using Path = System.IO.Path;

namespace Login.BraneLio.PdfViewer.iOSu
{
    /// <summary>
    /// Classe per generazione PDF con lista moduli
    /// </summary>
    public class PDFSegnalazioni
    {
        //DOCUMENTO
        public Document document;
        public PdfPTable table;
        public Stream output;
        public PdfWriter writer;

        //FONT
        public iTextSharp.text.Font titleFont;
        public iTextSharp.text.Font subTitleFont;
        public iTextSharp.text.Font boldTableFont;
        public iTextSharp.text.Font boldTableFontRED;
        public iTextSharp.text.Font endingMessageFont;
        public iTextSharp.text.Font bodyFont;
        public iTextSharp.text.Font redBoltFont;
        public iTextSharp.text.Font greenBoltFont;
        public iTextSharp.text.Font boldFont;

        public string nomeFile;
        public iTextSharp.text.Font font10Black;
        private readonly IDictionary _labelDictionary;
        public List<FieldGUI> listFieldGUI { get; set; }

        public ObjClassInstance classInstance { get; set; }
        public Cliente cliente { get; set; }
        public String agente { get; set; }

        public PDFSegnalazioni(List<FieldGUI> listFieldGUI, ObjClassInstance classInstance,
                                ClienteRidotto clienteRidotto, string agenteDiRiferimento,
                                String codiceLingua)
        {
            this.listFieldGUI = listFieldGUI;
            this.classInstance = classInstance;
            // The full client record is reloaded from its internal code, because the client-info
            // helper below takes a Cliente, not the reduced ClienteRidotto that was passed in.
            this.cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(clienteRidotto.CodiceInterno, false);
            this.agente = agenteDiRiferimento;
            // A language other than the current user's culture needs its own label set loaded,
            // while the user's own language reuses the cached dictionary without another lookup.
            if (codiceLingua != Ambiente.ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(Ambiente.ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            // The margins are left 20, right 20, top 25 and bottom 25 points on an A4 page.
            document = new Document(iTextSharp.text.PageSize.A4, 20f, 20f, 25f, 25f);
            nomeFile = "Segnalazione";

            // step 2: we create a writer
            output = new FileStream(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, nomeFile + ".pdf"), FileMode.Create);
            writer = PdfWriter.GetInstance(document, output);

            PageEventHelper pageEventHelper = new PageEventHelper();

            // The page-event handler has to be attached before Open so that it also receives the
            // events of the first page.
            writer.PageEvent = pageEventHelper;

            // step 3: we open the document 
            document.Open();

            this.titleFont = iTextSharp.text.FontFactory.GetFont("Arial", 16f, iTextSharp.text.Font.BOLD);
            this.subTitleFont = iTextSharp.text.FontFactory.GetFont("Arial", 14f, iTextSharp.text.Font.BOLD);
            iTextSharp.text.Font tableFont = iTextSharp.text.FontFactory.GetFont("Arial", 10f, iTextSharp.text.Font.NORMAL);

            this.boldTableFont = iTextSharp.text.FontFactory.GetFont("Arial", 8f, iTextSharp.text.Font.BOLD);
            this.boldTableFontRED = iTextSharp.text.FontFactory.GetFont("Arial", 10f, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);
            this.endingMessageFont = iTextSharp.text.FontFactory.GetFont("Arial", 10, iTextSharp.text.Font.ITALIC);
            this.bodyFont = iTextSharp.text.FontFactory.GetFont("Arial", 10f, iTextSharp.text.Font.NORMAL);
            this.boldFont = iTextSharp.text.FontFactory.GetFont("Arial", 14f, iTextSharp.text.Font.BOLD);

            this.redBoltFont = iTextSharp.text.FontFactory.GetFont("Arial", 10f, iTextSharp.text.Font.BOLD, iTextSharp.text.Color.RED);
            this.font10Black = iTextSharp.text.FontFactory.GetFont("Arial", 10f, iTextSharp.text.Font.NORMAL, iTextSharp.text.Color.BLACK);

            // Each helper returns the document it was given and the result is reassigned; the
            // order of these four calls is the top-to-bottom order of the blocks on the page.
            document = Utility_PDF.addLogoA4(document, GestioneLoghi.GetLogo2(Ambiente.ambienteCorrente));
            document = Utility_PDF.addTitoloA4Segnalazioni(document, classInstance, titleFont, font10Black);
            document = Utility_PDF.addInfoClienteSegnalazioni(document, cliente, agente, boldTableFont, bodyFont, codiceLingua);
            // The field table uses the 10-point normal font and the language-specific label
            // dictionary chosen above.
            document = Utility_PDF.addTableFieldGUISegnalazioni(listFieldGUI, classInstance, document, tableFont, this._labelDictionary);

            //close the document
            document.Close();
            // Closing the document finishes writing the PDF, and closing the stream releases the
            // file so it can be opened once the constructor returns.
            output.Close();
        }

        /// <summary>
        /// The label key is the last two segments of p joined with code. For example, p
        /// "Modulo.Sezione" and code "Campo" give the key "Sezione.Campo". The lookup goes to the
        /// current user's cached dictionary, not the per-instance one chosen by language. If no
        /// label is found, "CAMPO" (code in upper case) is returned.
        /// </summary>
        public static String GetLabel(String p, String code)
        {
            var codes = (p + "." + code).Split('.');
            //per i nomi campo MOLTO lunghi, prendo gli ultimi 2
            if (codes.Length > 1)
            {
                var key = codes[codes.Length - 2] + "." + codes[codes.Length - 1];
                var strLabel = GestioneUtility.GetLabel(Ambiente.ambienteCorrente, key, CacheUtility.LabelDictionary, false);

                if (!string.IsNullOrEmpty(strLabel))
                {
                    return strLabel;
                }
            }
            return code.ToUpper();
        }
    }
}
