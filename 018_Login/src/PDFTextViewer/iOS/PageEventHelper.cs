/*
 * Writes a "Page N of " footer at the end of each page, with the total filled in later through one
 * shared template. OnOpenDocument creates the template, and OnEndPage draws the text and places
 * the still-empty template right after it. OnCloseDocument writes the final count into the
 * template once, so every page shows that same number.
 */
using System;
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace Login.PDFTextViewer.iOS
{
	public class PageEventHelper : PdfPageEventHelper
	{
		PdfContentByte cb;
		PdfTemplate template;
		Font pageFont;

		public override void OnOpenDocument(iTextSharp.text.pdf.PdfWriter writer, iTextSharp.text.Document document)
		{
			cb = writer.DirectContent;
			template = cb.CreateTemplate(50, 50);
		}

		public override void OnEndPage(iTextSharp.text.pdf.PdfWriter writer, iTextSharp.text.Document document)
		{
			base.OnEndPage(writer, document);
			pageFont = FontFactory.GetFont("Arial", 10f, Font.ITALIC);


			BaseFont basefont = pageFont.GetCalculatedBaseFont(false);

			int pageN = writer.PageNumber;
			String text = "Page " + pageN.ToString() + " of ";
			float len = basefont.GetWidthPoint(text, pageFont.Size);

			Rectangle pageSize = document.PageSize;

			cb.SetRGBColorFill(100, 100, 100);

			cb.BeginText();
			cb.SetFontAndSize(basefont, pageFont.Size);
			cb.SetTextMatrix(document.LeftMargin + 260, pageSize.GetBottom(document.BottomMargin));
			cb.ShowText(text);
			cb.EndText();
			cb.AddTemplate(template, document.LeftMargin + 260 + len, pageSize.GetBottom(document.BottomMargin));
		}

		public override void OnCloseDocument(iTextSharp.text.pdf.PdfWriter writer, iTextSharp.text.Document document)
		{
			base.OnCloseDocument(writer, document);
			// pageFont is only assigned in OnEndPage, so this relies on at least one page having
			// ended.
			BaseFont basefont = pageFont.GetCalculatedBaseFont(false);

			Rectangle pageSize = document.PageSize;

			template.BeginText();
			template.SetFontAndSize(basefont, pageFont.Size);
			template.SetTextMatrix(0, 0);
			// At close, PageNumber is one past the last page written, so subtracting one gives the
			// page count.
			template.ShowText((writer.PageNumber - 1).ToString());
			template.EndText();

		}
	}
}
