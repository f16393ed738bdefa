/*
 * Builds pieces of A4 PDF pages with iTextSharp: a logo and title header, customer information
 * tables, and grid tables that lay out lists of FieldGUI records as label rows over value rows.
 * Each add method takes an open Document, appends elements to it and returns the same instance, so
 * the caller decides the order of the sections. The grid methods sort fields by row and then
 * column, pad each row with filler fields to a fixed column count, and then decode per-field font,
 * colour and alignment strings through the small decoder helpers. Label text is resolved through
 * GetLabel against a label dictionary; the two customer-info methods first store the dictionary
 * for the requested language in the static _labelDictionary and then read it while building their
 * table.
 */
using System;
using System.Linq;
using Android.Content;
using iTextSharp.text;
using Login.BraneLio.Entity;
using System.Collections.Generic;
using iTextSharp.text.pdf;
using System.IO;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.BLL;
using System.Collections;

namespace Login.PDFTextViewer.iOS
{
	/// <summary>
	/// Almost every member is static and called on the type itself; the instance field
	/// boldTableFontRed is the only non-static member besides the nested event class.
	/// </summary>
	public class Utility_PDF
    {
        public Font boldTableFontRed;

		/// <summary>
		/// Shared static state: addInfoCliente and addInfoClienteSegnalazioni overwrite it on every
		/// call and then read it through GetLabel in the same call. The grid methods take their
		/// dictionary as a parameter and do not touch this field.
		/// </summary>
		static IDictionary _labelDictionary;

        /// <summary>
        /// Places the image at pathLogo at a fixed absolute spot and then adds a magenta cell to
        /// the document. An empty or null path skips the image but still adds the cell, and the
        /// same document object is returned.
        /// </summary>
        public static Document addLogoA4(Document document, string pathLogo)
        {
			string imageURL = pathLogo;
			// Image.GetInstance is only reached with a non-empty path, so a missing logo setting
			// gives a page without an image rather than a load attempt on an empty string.
			if (!String.IsNullOrEmpty(imageURL))
			{
				//jpg
				// Creiamo il nostro Image, prendendo il logo
				Image gif = Image.GetInstance(imageURL);
				// Indichiamo a quale distanza scrivere il logo, partendo dal bordo sinistro e dal basso
				gif.SetAbsolutePosition(20f, 760f);
				// Indichiamo la grandezza del logo
				gif.ScaleToFit(230f, 60f);
                // Aggiungiamo al documento
				document.Add(gif);
			}

            //LINEA ORIZZONTALE LOGO
            var linea = new PdfPCell
            {
                BackgroundColor = iTextSharp.text.Color.MAGENTA,
                BorderColorBottom = iTextSharp.text.Color.GRAY
            };
            // The same PdfPCell object is passed to Document.Add twice in a row.
            document.Add(linea);

            document.Add(linea);
            return document;

        }

        /// <summary>
        /// Adds two right-aligned paragraphs: the caller's title in titoloFont, then the creation
        /// timestamp taken from DateTime.Now at the moment of the call, in fontData.
        /// </summary>
        public static Document addTitoloA4(Document document, string titolo, iTextSharp.text.Font titoloFont, iTextSharp.text.Font fontData)
        {
            // Aggiungiamo la prima frase
            Paragraph accettorTitle = new Paragraph(titolo, titoloFont);
            accettorTitle.SetAlignment("Right");
            document.Add(accettorTitle);

            // Mettiamo la data di oggi
            Paragraph oggi = new Paragraph("Data creazione pdf: " + DateTime.Now.ToString("dd/MM/yyyy, hh:mm"), fontData);
            oggi.SetAlignment("Right");
            document.Add(oggi);

            return document;
        }

        /// <summary>
        /// Builds a two-column, borderless table of customer data (date, code, description and tax
        /// identifier) and adds it to the document. Labels come from the dictionary for
        /// codiceLingua, which this call stores in the shared _labelDictionary first.
        /// </summary>
        public static Document addInfoCliente(Document document, Cliente cliente, Font boldTableFont, Font bodyFont, string codiceLingua)
        {
            // When the requested language differs from the current user's culture, the labels for
            // that language are loaded. Otherwise the already cached dictionary is reused, so a
            // PDF in the user's own language needs no new lookup.
            if (codiceLingua != ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            // LockedWidth makes TotalWidth binding, and the SetWidths values 100 + 460 add up
            // exactly to the 560-point total, giving a narrow label column and a wide value
            // column.
            PdfPTable tableInfoAg = new PdfPTable(2);
            tableInfoAg.HorizontalAlignment = Element.ALIGN_RIGHT;
            tableInfoAg.SpacingBefore = 10;
            tableInfoAg.SpacingAfter = 10;
            tableInfoAg.LockedWidth = true;
            tableInfoAg.TotalWidth = 560f;
            tableInfoAg.DefaultCell.Border = 0;
            tableInfoAg.SetWidths(new float[] { 100, 460 });

            // Cells fill the two columns left to right, so each pair of AddCell calls forms one
            // row: label in boldTableFont, value in bodyFont.
            tableInfoAg.AddCell(new Phrase(GetLabel("Utility_PDF.Data:", _labelDictionary), boldTableFont));
            tableInfoAg.AddCell(new Phrase(DateTime.Today.ToLocalTime().ToLongDateString(), bodyFont));

            tableInfoAg.AddCell(new Phrase(GetLabel("Utility_PDF.Cliente:", _labelDictionary), boldTableFont));
            tableInfoAg.AddCell(new Phrase(cliente.Codice, bodyFont));
            
            // An empty label cell keeps the customer description in the value column, directly
            // under the customer code.
            tableInfoAg.AddCell(new Phrase("", boldTableFont));
            tableInfoAg.AddCell(new Phrase(cliente.Descrizione, bodyFont));
            
            string descrizione = "";
            string valore = "";
            // True selects the codice fiscale, whose label "C.F. :" is fixed text. False selects
            // the partita IVA, whose label is looked up. If the chosen identifier is null or
            // empty, valore stays "" and the row is still printed with a blank value.
            if (cliente.isPersonaFisicaOGiuridica)
            {
                if (!String.IsNullOrEmpty(cliente.CodiceFiscale))
                {
                    valore = "" + cliente.CodiceFiscale;
                }
                descrizione = "C.F. :";
            }
            else
            {
                if (!String.IsNullOrEmpty(cliente.PartitaIVA))
                {
                    valore = "" + cliente.PartitaIVA;
                }
                descrizione = GetLabel("Utility_PDF.PIva:", _labelDictionary);
            }
            tableInfoAg.AddCell(new Phrase(descrizione, boldTableFont));
            tableInfoAg.AddCell(new Phrase(valore, bodyFont));

            document.Add(tableInfoAg);
            return document;
        }

        /// <summary>
        /// Renders the fields in l as a 12-column grid. Each logical row becomes one table row of
        /// labels followed by one row of values, and the two rows share the same colspans. An empty
        /// list adds nothing and the document is returned unchanged.
        /// </summary>
        public static Document addTableFieldGUI(List<FieldGUI> l, Document document, Font boldTableFont, IDictionary labelDictionary)
        {
            if (l.Count > 0)
            {
				// Distinct row ids are taken in ascending IdRiga order. For each one, the fields
				// of that row are collected in ascending IdColonna order, so every inner list is
				// one visual row sorted left to right.
				List<List<FieldGUI>> lineeOrdinate = new List<List<FieldGUI>>(100);
				//prendo le righe in ordine
				foreach (var n in (from x in l orderby x.IdRiga select x.IdRiga).Distinct().ToList())
				{
					//prendo quelli per ogni riga in ordine di colonna
					var rigap = (from x in l where x.IdRiga == n orderby x.IdColonna select x).ToList();
					lineeOrdinate.Add(rigap);
				}

				List<List<FieldGUI>> lineeOrdinateComplete = new List<List<FieldGUI>>(100);
				//Andiamo a completare ogni riga col numero di celle nulle che occorrono per portare a 12 colonne
				foreach (var fieldRiga in lineeOrdinate)
				{
					// Rebuilds the row so its spans cover exactly 12 columns, filling gaps with
					// filler fields of Tipo None. Example: fields at column 3 (length 4) and
					// column 9 (length 2). A filler starts at column 1 and closes with length 2,
					// the field covers columns 3 to 6, a filler covers columns 7 and 8, the field
					// covers 9 and 10, and a last filler starts at column 11. The statement after
					// the loop sets that last filler's length to 12 - 11 + 1 = 2, so the spans
					// total 12.
					var fieldRigaNuovo = new List<FieldGUI>(12);
					FieldGUI campoComodo = null;
					var j = 0;
					// i is the zero-based column. A field matches only when its IdColonna equals i
					// + 1 exactly. If a field's column is skipped, for example because it falls
					// inside the span of the previous field, j stops advancing, and neither that
					// field nor any later field of the row is added.
					for (int i = 0; i < 12; i++)
					{
						//se dobbiamo mettere il campo
						if (j < fieldRiga.Count && fieldRiga[j].IdColonna == i + 1)
						{
							//chiudo il campo comodo
							if (campoComodo != null) campoComodo.Lunghezza = i - campoComodo.IdColonna + 1;
							campoComodo = null;

							// Moves i to the last column covered by the field, so the loop's own
							// i++ resumes just after the span. Example: IdColonna 3 and Lunghezza
							// 4 give i = 2 + 4 - 1 = 5, and the next pass is i = 6 (column 7).
							i = (fieldRiga[j].IdColonna - 1) + fieldRiga[j].Lunghezza - 1;
							fieldRigaNuovo.Add(fieldRiga[j]);
							j++;
							continue;
						}

						// Only one filler is open at a time, so consecutive empty columns widen a
						// single filler instead of producing one filler per column.
						if (campoComodo == null)
						{
							// The filler takes its row id from the row's first field; an empty row
							// falls back to 0.
							var idriga = fieldRiga.Count > 0 ? fieldRiga[0].IdRiga : 0;
							campoComodo = new FieldGUI { Tipo = TipoCampoGui.None, IdColonna = i + 1, IdRiga = idriga, Lunghezza = 1 };
							fieldRigaNuovo.Add(campoComodo);
						}

					}
					//chiudo l'ultimo campo comodo
					fieldRigaNuovo.Last().Lunghezza = 12 - fieldRigaNuovo.Last().IdColonna + 1;

					// The statement just above also applies when the last element is a real field:
					// its Lunghezza is set to reach column 12, which stretches or trims its span
					// to the table edge.
					lineeOrdinateComplete.Add(fieldRigaNuovo);
				}

				// Twelve equal columns of 560 / 12 points each, with LockedWidth making the
				// 560-point total width fixed.
				PdfPTable tablePDF = new PdfPTable(12);
				tablePDF.HorizontalAlignment = Element.ALIGN_CENTER;
				tablePDF.SpacingBefore = 5;
				tablePDF.SpacingAfter = 5;
				tablePDF.LockedWidth = true;
				tablePDF.TotalWidth = 560f;
				tablePDF.DefaultCell.BorderWidth = 0;
				tablePDF.DefaultCell.Border = 0;
				tablePDF.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
				//we set the width for each cell (column)
				tablePDF.SetWidths((from f in Enumerable.Repeat(tablePDF.TotalWidth / 12, 12) select f).ToArray());

				//leviamo le righe
				tablePDF.DefaultCell.Border = 0;
				// The cell event draws a rectangle inset by 2 points inside each cell that is
				// built from DefaultCell, which is what AddCell(Phrase) uses. Cells passed in as
				// their own PdfPCell objects carry their own settings instead.
				tablePDF.DefaultCell.CellEvent = new CellSpacingEvent(2);
				tablePDF.DefaultCell.Padding = 4;
				//creiamo le label con piccolo alert per font vuoti
				var boldTableFontAlertRed = iTextSharp.text.FontFactory.GetFont("Arial", 10f, Font.BOLD, iTextSharp.text.Color.RED);
				// Three label fonts are chosen from: red bold flags an editor field with no value,
				// white bold is for display-only fields with a default, and the caller's
				// boldTableFont is used for everything else.
				var boldTableFontTotalWhite = iTextSharp.text.FontFactory.GetFont("Arial", 10f, Font.BOLD, iTextSharp.text.Color.WHITE);

				//ora andiamo a iterare a creare la tabella
				//la tabella ha 12 colonne, ognuna di esse può contenere un fieldGUI con lunghezze da 1 a 12
				//andiamo a impostare le label , parti in grigio e un po' rientrate
				foreach (var l2 in lineeOrdinateComplete)
				{
					//facciamo le label di ogni fieldGUI
					foreach (var field in l2)
					{
						//se non si sta considerando un campo mettiamo celle bianche
						if (String.IsNullOrEmpty(field.Label))
						{
							// Fields with no Label, which include every filler created above, get
							// an empty, borderless cell with the same colspan, so the label row
							// keeps the same column layout as the value row.
							tablePDF.AddCell(new PdfPCell(
						  new Phrase("", boldTableFont)
						  )
							{
								MinimumHeight = 10,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0
							});
						}
						else
						{
							// Applies when BackgroundColorHex is empty or not a 3- or 6-digit hex
							// value: labels then get a light blue (230, 240, 255) background,
							// while value cells below fall back to white.
							var defaultColor = new iTextSharp.text.Color(230, 240, 255);
							var backgroundcolor = iTextSharp.text.Color.WHITE;
							backgroundcolor = ColorDecoder(field.BackgroundColorHex, defaultColor);
							//se il valore è vuoto, ossia non c'è risultato dalla ricerca, e non è un campo sola visualizzazione UI ma editor (Tipo = 6), lo metto in rosso
							Font fontUsed;
							// The order of the checks matters. A field with an empty value that is
							// not EditorNoDecoration is shown in red first. Only an
							// EditorNoDecoration field with a DefaultValue gets white text, and
							// every other field keeps the normal bold font.
							if (String.IsNullOrEmpty(field.Value) && field.Tipo != TipoCampoGui.EditorNoDecoration)
								fontUsed = boldTableFontAlertRed;
							//se si tratta di un campo editor sola visualizzazione dove deve valere un default
							else if (!String.IsNullOrEmpty(field.DefaultValue) && field.Tipo == TipoCampoGui.EditorNoDecoration)
								fontUsed = boldTableFontTotalWhite;
							else
								fontUsed = boldTableFont;

							// The lookup key is IdForm + "." + Label. GetLabel keeps only the last
							// two dot-separated parts, and when no text is found the label is
							// printed as the key in upper case.
							tablePDF.AddCell(new PdfPCell(
							  new Phrase(GetLabel(field.IdForm + "." + field.Label, labelDictionary), fontUsed)
							  )
							{
								MinimumHeight = 10,
								Colspan = field.Lunghezza,
								BackgroundColor = backgroundcolor
							});
						}
					}

					// The second pass over the same row emits the value cells. Each uses the
					// field's Lunghezza as its colspan, so every value sits under its label.
					foreach (FieldGUI field in l2)
					{
						// Only the Tipo values listed below add a cell. Any other Tipo, including
						// the None of the filler fields, adds nothing to the value row.
						switch (field.Tipo)
						{
							// Maps the codes "0" and "1" to "No" and "Si". Any other value,
							// including null, leaves valueBool null, which becomes the phrase
							// text.
							case TipoCampoGui.EditorBoolean:
								String valueBool = null;
								switch (field.Value)
								{
									case "0":
										valueBool = "No";
										break;

									case "1":
										valueBool = "Si";
										break;
								}
								tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueBool, CustomFont(field))
								  )
								{
									MinimumHeight = 15,
									Colspan = field.Lunghezza,
									BorderWidth = 0,
									Border = 0,
									HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
									BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
								});
								break;
							// String, int, float, date-time, double and decimal fields print
							// field.Value as stored, with no parsing or reformatting; only the
							// style comes from the field.
							case TipoCampoGui.EditorString:
								tablePDF.AddCell(new PdfPCell(
								  new Phrase(field.Value, CustomFont(field))
								  )
								{
									MinimumHeight = 15,
									Colspan = field.Lunghezza,
									BorderWidth = 0,
									Border = 0,
									HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
									BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
								});
								break;
							case TipoCampoGui.EditorInt:
								tablePDF.AddCell(new PdfPCell(
								  new Phrase(field.Value, CustomFont(field))
								  )
								{
									MinimumHeight = 15,
									Colspan = field.Lunghezza,
									BorderWidth = 0,
									Border = 0,
									HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
									BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
								});
								break;
							case TipoCampoGui.EditorFloat:
								tablePDF.AddCell(new PdfPCell(
								  new Phrase(field.Value, CustomFont(field))
								  )
								{
									MinimumHeight = 15,
									Colspan = field.Lunghezza,
									BorderWidth = 0,
									Border = 0,
									HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
									BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
								});
								break;
                        case TipoCampoGui.EditorDateTime:
                            tablePDF.AddCell(new PdfPCell(
                                new Phrase(field.Value, CustomFont(field))
                                )
                            {
                                MinimumHeight = 15,
                                Colspan = field.Lunghezza,
                                BorderWidth = 0,
                                Border = 0,
                                HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
                                BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
                            });
                            break;
                        case TipoCampoGui.EditorDouble:
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(field.Value, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						case TipoCampoGui.EditorDecimal:
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(field.Value, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						// Unlike the other lookups, this case starts from field.Value, so any
						// value other than "0" or "1" is printed unchanged, while those two codes
						// become "No" and "Si".
						case TipoCampoGui.EditorDate:
							String valueDate = field.Value;
							switch (field.Value)
							{
								case "0":
									valueDate = "No";
									break;

								case "1":
									valueDate = "Si";
									break;
							}
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueDate, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						// Channel code lookup: "1" and "2" have text, and any other code prints
						// with a null phrase.
						case TipoCampoGui.EditorStringCanale:
							String valueString = null;
							switch (field.Value)
							{
								case "1":
									valueString = "Industria";
									break;

								case "2":
									valueString = "Rivendita";
									break;
							}
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueString, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						// Payment-term code lookup for the codes "1" to "4". An unknown code
						// leaves valueTermini null.
						case TipoCampoGui.EditorStringPagamento:
							//leviamo il testo e rimettiamo i codici come prima per il pagamento
							String valueTermini = null;
							switch (field.Value)
							{
								case "1":
									valueTermini = "Bonifico anticipato";
									break;

								case "2":
									valueTermini = "Contrassegno";
									break;

								case "3":
									valueTermini = "Rimessa 30gg";
									break;

								case "4":
									valueTermini = "Rimessa 60gg";
									break;
							}
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueTermini, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
                        	case TipoCampoGui.EditorDateOnly:
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(field.Value, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						// Day code lookup: "1" to "7" map to Lunedì through Domenica, so the week
						// starts on Monday. Other values leave valueDay null.
						case TipoCampoGui.EditorStringDay:
							String valueDay = null;
							switch (field.Value)
							{
								case "1":
									valueDay = "Lunedì";
									break;

								case "2":
									valueDay = "Martedì";
									break;

								case "3":
									valueDay = "Mercoledì";
									break;

								case "4":
									valueDay = "Giovedì";
									break;

								case "5":
									valueDay = "Venerdì";
									break;

								case "6":
									valueDay = "Sabato";
									break;

								case "7":
									valueDay = "Domenica";
									break;
							}
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueDay, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						// Codes run 0, 1, 2 in the order persona fisica, persona giuridica, non
						// specificato.
						case TipoCampoGui.EditorStringSoggettoTipo:
							String valueSoggettoGiuridico = null;
							switch (field.Value)
							{
								case "0":
									valueSoggettoGiuridico = "Persona fisica";
									break;

								case "1":
									valueSoggettoGiuridico = "Persona giuridica";
									break;

								case "2":
									valueSoggettoGiuridico = "Non specificato";
									break;
							}
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueSoggettoGiuridico, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
						// This lookup uses different codes from the previous one: here "0" means
						// non specificato and "1" and "2" are the two kinds of person.
						case TipoCampoGui.EditorStringLogisticaTipoDestinatario:
							String valueTipoDestinatario = null;
							switch (field.Value)
							{
								case "1":
									valueTipoDestinatario = "Persona fisica";
									break;

								case "2":
									valueTipoDestinatario = "Persona giuridica";
									break;

								case "0":
									valueTipoDestinatario = "Non specificato";
									break;
							}
							tablePDF.AddCell(new PdfPCell(
								  new Phrase(valueTipoDestinatario, CustomFont(field))
								  )
							{
								MinimumHeight = 15,
								Colspan = field.Lunghezza,
								BorderWidth = 0,
								Border = 0,
								HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
								BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
							});
							break;
					}
				}
				}


                // The table is added only once every row has been emitted.
                document.Add(tablePDF);
            }
            return document;
        }

		/// <summary>
		/// Builds an Arial font from the field's style strings. FontSize goes through
		/// FontSizeDecoder (default 10), IsBold selects bold or normal style, and FontColorHex goes
		/// through ColorDecoder with black as the fallback.
		/// </summary>
		public static Font CustomFont(FieldGUI f)
		{
			return iTextSharp.text.FontFactory.GetFont("Arial", FontSizeDecoder(f.FontSize), f.IsBold ? iTextSharp.text.Font.BOLD : 0, ColorDecoder(f.FontColorHex, Color.BLACK));
		}

		/// <summary>
		/// Returns the parsed integer, or 10 when f is null, empty or not an integer. Example: "12"
		/// gives 12 and "12pt" gives 10. Negative or zero values are passed through as parsed.
		/// </summary>
		public static int FontSizeDecoder(string f)
		{
			int size;
			if (Int32.TryParse(f, out size))
			{
				return size;
			}
			return 10;
		}

		/// <summary>
		/// Comparison ignores case, so "c" and "C" both centre. Null, empty and any value other
		/// than L, C or R fall back to left alignment.
		/// </summary>
		public static int HorizontalAlignDecoder(string s)
		{
			if (String.IsNullOrEmpty(s)) return Element.ALIGN_LEFT;
			else if (s.ToUpper() == "L") return Element.ALIGN_LEFT;
			else if (s.ToUpper() == "C") return Element.ALIGN_CENTER;
			else if (s.ToUpper() == "R") return Element.ALIGN_RIGHT;
			else return Element.ALIGN_LEFT;
		}

		/// <summary>
		/// Turns "#RRGGBB", "RRGGBB" or the short "#RGB" form into a Color, and returns Default for
		/// null, empty or any other length. Characters that are not hex digits in a string of valid
		/// length make int.Parse throw a FormatException rather than return Default.
		/// </summary>
		public static Color ColorDecoder(string hexString, Color Default)
		{
			if (String.IsNullOrEmpty(hexString))
			{
				return Default;
			}
			// Every '#' is removed, not only a leading one, before the length check.
			hexString = hexString.Replace("#", "");
			if (hexString.Length == 3)
			{
				// Each digit of the short form is doubled. Example: "0AF" becomes "00AAFF", which
				// gives red 0, green 170, blue 255.
				hexString = String.Concat(hexString[0], hexString[0], hexString[1], hexString[1], hexString[2], hexString[2]);
			}
			if (hexString.Length != 6)
			{
				return Default;
			}

			int rosso = int.Parse(hexString.Substring(0, 2),
				System.Globalization.NumberStyles.HexNumber);
			int verde = int.Parse(hexString.Substring(2, 2),
				System.Globalization.NumberStyles.HexNumber);
			int blu = int.Parse(hexString.Substring(4, 2),
				System.Globalization.NumberStyles.HexNumber);
			return new Color(rosso, verde, blu);
		}

		/// <summary>
		/// Resolves display text for a dotted code through GestioneUtility.GetLabel. If the code
		/// has no dot, or the lookup returns null or empty, the code itself is returned in upper
		/// case.
		/// </summary>
		public static string GetLabel(string code, IDictionary labelDictionary)
		{
			var split = code.Split('.');
			if (split.Length > 1)
			{
				// Only the last two segments form the key. Example: "Form.Sub.Campo" is looked up
				// as "Sub.Campo", while "Utility_PDF.Data:" is looked up unchanged.
				var cercalabel = split[split.Length - 2] + "." + split[split.Length - 1];
				var s = GestioneUtility.GetLabel(ambienteCorrente, cercalabel, labelDictionary, false);
				if (!String.IsNullOrEmpty(s)) return s;
			}
			return code.ToUpper();
		}

        /// <summary>
        /// Adds four right-aligned paragraphs. The title is the object class name, then come the
        /// instance's InsertDate as the creation date, the current time as the modification date,
        /// and the send date.
        /// </summary>
        public static Document addTitoloA4Segnalazioni(Document document, ObjClassInstance classInstance, Font titoloFont, Font fontData)
        {
            // Aggiungiamo la prima frase
            Paragraph accettorTitle = new Paragraph(classInstance.ObjClass.Name, titoloFont);
            accettorTitle.SetAlignment("Right");
            document.Add(accettorTitle);

            // Mettiamo la data di creazione
            Paragraph oggi = new Paragraph("Data creazione: " + classInstance.InsertDate.ToString("dd/MM/yyyy, hh:mm"), fontData);
            oggi.SetAlignment("Right");
            document.Add(oggi);

            // Mettiamo la data di oggi
            Paragraph oggi2 = new Paragraph("Data modifica: " + DateTime.Now.ToString("dd/MM/yyyy, hh:mm"), fontData);
            oggi2.SetAlignment("Right");
            document.Add(oggi2);

            // Mettiamo la data di invio
            Paragraph oggi3 = new Paragraph("Data invio:" + (classInstance.InfoSendObjClass.Fine == null ? "Da inviare" : " " + classInstance.InfoSendObjClass.Fine), fontData);
            // When InfoSendObjClass.Fine is null the text reads "Da inviare". Otherwise a space
            // and the value's own string form follow the label.
            oggi3.SetAlignment("Right");
            document.Add(oggi3);

            return document;
        }

        /// <summary>
        /// Builds a four-column boxed table with code, description, agent, address and tax
        /// identifier, using the same language selection as addInfoCliente. It then adds the table
        /// to the document.
        /// </summary>
        public static Document addInfoClienteSegnalazioni(Document document, Cliente cliente, string agente, Font boldTableFont, Font bodyFont, string codiceLingua)
        {
            if (codiceLingua != ambienteCorrente.UtenteCorrente.userCulture)
            {
                _labelDictionary = GestioneUtility.GetLabels(ambienteCorrente, codiceLingua);
            }
            else
            {
                _labelDictionary = CacheUtility.LabelDictionary;
            }

            PdfPTable tableInfo = new PdfPTable(4);
            tableInfo.HorizontalAlignment = Element.ALIGN_RIGHT;
            tableInfo.SpacingBefore = 15;
            tableInfo.SpacingAfter = 10;
            tableInfo.LockedWidth = true;
            tableInfo.TotalWidth = 560f;
            tableInfo.DefaultCell.Border = 0;
            // The widths 50 + 300 + 80 + 130 add up to the 560-point locked width.
            tableInfo.SetWidths(new float[] { 50, 300, 80, 130 });

            // The three table rows each add up to four columns. Row one is code (1) + description
            // (colspan 2) + agent (1); row two is an empty cell (1) + address (colspan 3); row
            // three is tax label (1) + tax value (1) + empty (colspan 2). Because of this, the
            // per-cell border widths draw one closed frame.
            PdfPCell cell1 = new PdfPCell(new Phrase(cliente.Codice, boldTableFont))
            {
                BorderWidthLeft = 1,
                BorderWidthTop = 1,
                BorderWidthRight = 0,
                BorderWidthBottom = 0,
                BorderColor = iTextSharp.text.Color.BLACK
            };
            // Top-left corner: only the left and top borders are drawn.
            tableInfo.AddCell(cell1);

            PdfPCell cell2 = new PdfPCell(new Phrase(cliente.Descrizione, bodyFont))
            {
                BorderWidthTop = 1,
                BorderWidthRight = 0,
                BorderWidthLeft = 0,
                BorderWidthBottom = 0,
                BorderColor = iTextSharp.text.Color.BLACK,
                Colspan = 2
            };
            tableInfo.AddCell(cell2);

            PdfPCell cell3 = new PdfPCell(new Phrase(agente, boldTableFont))
            {
                BorderWidthBottom = 0,
                BorderWidthLeft = 0,
                BorderWidthRight = 1,
                BorderWidthTop = 1,
                BorderColor = iTextSharp.text.Color.BLACK
            };
            // Top-right corner: only the right and top borders are drawn.
            tableInfo.AddCell(cell3);

            //Linea lunga

            PdfPCell cell4 = new PdfPCell(new Phrase("", bodyFont))
            {
                BorderWidthLeft = 1,
                BorderWidthTop = 0,
                BorderWidthRight = 0,
                BorderWidthBottom = 0,
                BorderColor = iTextSharp.text.Color.BLACK
            };
            // This cell and cell5 carry only the outer left and right borders, so the frame
            // continues down the sides of the address row.
            tableInfo.AddCell(cell4);

            PdfPCell cell5 = new PdfPCell(new Phrase(string.Format("{0}", cliente.IndirizzoSedeLegale), bodyFont))
            {
                BorderWidthRight = 1,
                BorderWidthLeft = 0,
                BorderWidthTop = 0,
                BorderWidthBottom = 0,
                BorderColor = iTextSharp.text.Color.BLACK,
                Colspan = 3
            };
            tableInfo.AddCell(cell5);

            // Linea corta
            string descrizione = "";
            string valore = "";
            // Same choice as in addInfoCliente: codice fiscale with a fixed label, or partita IVA
            // with a looked-up label. The value stays blank when the identifier is missing.
            if (cliente.isPersonaFisicaOGiuridica)
            {
                if (!String.IsNullOrEmpty(cliente.CodiceFiscale))
                {
                    valore = "" + cliente.CodiceFiscale;
                }
                descrizione = "C.F. :";
            }
            else
            {
                if (!String.IsNullOrEmpty(cliente.PartitaIVA))
                {
                    valore = "" + cliente.PartitaIVA;
                }
                descrizione = GetLabel("Utility_PDF.PIva:", _labelDictionary);
            }
            // The bottom row closes the frame: bottom borders on all its cells, plus the left
            // border here and the right border on cell8.
            PdfPCell cell6 = new PdfPCell(new Phrase(descrizione, boldTableFont))
            {
                BorderWidthBottom = 1,
                BorderWidthLeft = 1,
                BorderWidthRight = 0,
                BorderWidthTop = 0,
                BorderColor = iTextSharp.text.Color.BLACK
            };
            tableInfo.AddCell(cell6);

            PdfPCell cell7 = new PdfPCell(new Phrase(valore, bodyFont))
            {
                BorderWidthBottom = 1,
                BorderWidthLeft = 0,
                BorderWidthRight = 0,
                BorderWidthTop = 0,
                BorderColor = iTextSharp.text.Color.BLACK
            };
            tableInfo.AddCell(cell7);

            PdfPCell cell8 = new PdfPCell(new Phrase("", boldTableFont))
            {
                BorderWidthBottom = 1,
                BorderWidthLeft = 0,
                BorderWidthRight = 1,
                BorderWidthTop = 0,
                BorderColor = iTextSharp.text.Color.BLACK,
                Colspan = 2
            };
            tableInfo.AddCell(cell8);

            document.Add(tableInfo);
            return document;
        }

        /// <summary>
        /// Same grouping and padding scheme as addTableFieldGUI, but on 10 columns. It also prints
        /// article photos and the instance's attachments, and it sets no red alert on fields whose
        /// Descrizione is "CodiceAllegato".
        /// </summary>
        public static Document addTableFieldGUISegnalazioni(List<FieldGUI> l, ObjClassInstance classInstance, Document document, Font boldTableFont, IDictionary labelDictionary)
        {
            List<List<FieldGUI>> lineeOrdinate = new List<List<FieldGUI>>(100);
            // An empty list adds nothing and returns the document unchanged.
            if (l.Count > 0)
            {
                //prendo le righe in ordine
                foreach (var n in (from x in l orderby x.IdRiga select x.IdRiga).Distinct().ToList())
                {
                    //prendo quelli per ogni riga in ordine di colonna
                    var rigap = (from x in l where x.IdRiga == n orderby x.IdColonna select x).ToList();
                    lineeOrdinate.Add(rigap);
                }

                List<List<FieldGUI>> lineeOrdinateComplete = new List<List<FieldGUI>>(100);
                //Andiamo a completare ogni riga col numero di celle nulle che occorrono per portare a 10 colonne
                foreach (var fieldRiga in lineeOrdinate)
                {
                    // The padding works as in the 12-column method with 10 in place of 12.
                    // Example: a single field at column 4 with length 3 gives a filler of length
                    // 3, the field, and a last filler from column 7 whose length becomes 10 - 7 +
                    // 1 = 4.
                    var fieldRigaNuovo = new List<FieldGUI>(10);
                    FieldGUI campoComodo = null;
                    var j = 0;
                    for (int i = 0; i < 10; i++)
                    {
                        //se dobbiamo mettere il campo
                        if (j < fieldRiga.Count && fieldRiga[j].IdColonna == i + 1)
                        {
                            //chiudo il campo comodo
                            if (campoComodo != null) campoComodo.Lunghezza = i - campoComodo.IdColonna + 1;
                            campoComodo = null;

                            i = (fieldRiga[j].IdColonna - 1) + fieldRiga[j].Lunghezza - 1;
                            fieldRigaNuovo.Add(fieldRiga[j]);
                            j++;
                            continue;
                        }

                        if (campoComodo == null)
                        {
                            var idriga = fieldRiga.Count > 0 ? fieldRiga[0].IdRiga : 0;
                            campoComodo = new FieldGUI { Tipo = TipoCampoGui.None, IdColonna = i + 1, IdRiga = idriga, Lunghezza = 1 };
                            fieldRigaNuovo.Add(campoComodo);
                        }

                    }
                    //chiudo l'ultimo campo comodo
                    fieldRigaNuovo.Last().Lunghezza = 10 - fieldRigaNuovo.Last().IdColonna + 1;

                    lineeOrdinateComplete.Add(fieldRigaNuovo);
                }



                // Ten equal columns of 56 points each inside the locked 560-point width.
                PdfPTable tablePDF = new PdfPTable(10);
                tablePDF.HorizontalAlignment = Element.ALIGN_CENTER;
                tablePDF.SpacingBefore = 5;
                tablePDF.SpacingAfter = 10;
                tablePDF.LockedWidth = true;
                tablePDF.TotalWidth = 560f;
                tablePDF.DefaultCell.BorderWidth = 0;
                tablePDF.DefaultCell.Border = 0;
                tablePDF.DefaultCell.HorizontalAlignment = Element.ALIGN_RIGHT;
                //we set the width for each cell (column)
                tablePDF.SetWidths((from f in Enumerable.Repeat(tablePDF.TotalWidth / 10, 10) select f).ToArray());

                //leviamo le righe
                tablePDF.DefaultCell.Border = 0;
                tablePDF.DefaultCell.CellEvent = new CellSpacingEvent(2);
                tablePDF.DefaultCell.Padding = 4;
                //creiamo le label con piccolo alert per font vuoti
                var boldTableFontAlertRed = iTextSharp.text.FontFactory.GetFont("Arial", 10f, Font.BOLD, iTextSharp.text.Color.RED);
                var boldTableFontTotalWhite = iTextSharp.text.FontFactory.GetFont("Arial", 10f, Font.BOLD, iTextSharp.text.Color.WHITE);

                //ora andiamo a iterare a creare la tabella
                //la tabella ha 10 colonne, ognuna di esse può contenere un fieldGUI con lunghezze da 1 a 10
                //andiamo a impostare le label , parti in grigio e un po' rientrate
                foreach (var l2 in lineeOrdinateComplete)
                {
                    //facciamo le label di ogni fieldGUI
                    foreach (var field in l2)
                    {
                        //se non si sta considerando un campo mettiamo celle bianche
                        if (String.IsNullOrEmpty(field.Label))
                        {
                            tablePDF.AddCell(new PdfPCell(
                              new Phrase("", boldTableFont)
                              )
                            {
                                MinimumHeight = 10,
                                Colspan = field.Lunghezza,
                                BorderWidth = 0,
                                Border = 0
                            });
                        }
                        else
                        {
                            var defaultColor = new iTextSharp.text.Color(230, 240, 255);
                            var backgroundcolor = iTextSharp.text.Color.WHITE;
                            backgroundcolor = ColorDecoder(field.BackgroundColorHex, defaultColor);
                            //se il valore è vuoto, ossia non c'è risultato dalla ricerca, e non è un campo sola visualizzazione UI ma editor (Tipo = 6), lo metto in rosso
                            Font fontUsed;
                            // Compared with the 12-column method, a field whose Descrizione is
                            // "CodiceAllegato" is also kept out of the red empty-value style.
                            if (String.IsNullOrEmpty(field.Value) && field.Tipo != TipoCampoGui.EditorNoDecoration && field.Descrizione != "CodiceAllegato")//do il rosso
                                fontUsed = boldTableFontAlertRed;
                            //se si tratta di un campo editor sola visualizzazione dove deve valere un default
                            else if (!String.IsNullOrEmpty(field.DefaultValue) && field.Tipo == TipoCampoGui.EditorNoDecoration)
                                fontUsed = boldTableFontTotalWhite;
                            else
                                fontUsed = boldTableFont;

                            tablePDF.AddCell(new PdfPCell(
                              new Phrase(GetLabel(field.IdForm + "." + field.Label, labelDictionary), fontUsed)
                              )
                            {
                                MinimumHeight = 10,
                                Colspan = field.Lunghezza,
                                BackgroundColor = backgroundcolor
                            });
                        }
                    }

                    // Value row: as in the 12-column method, only the Tipo values listed below add
                    // cells, and fillers add none.
                    foreach (FieldGUI field in l2)
                    {
                        switch (field.Tipo)
                        {
                            // These five field kinds share one layout: field.Value printed as is,
                            // with the field's font, alignment and background.
                            case TipoCampoGui.Editor:
                            case TipoCampoGui.Selector:
                            case TipoCampoGui.SelectorEntry:
                            case TipoCampoGui.DoubleEntry:
                            case TipoCampoGui.EditorSegnalazioneString:
                                tablePDF.AddCell(new PdfPCell(
                                  new Phrase(field.Value, CustomFont(field))
                                  )
                                {
                                    MinimumHeight = 15,
                                    Colspan = field.Lunghezza,
                                    BorderWidth = 0,
                                    Border = 0,
                                    HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
                                    BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
                                });
                                break;
                            case TipoCampoGui.EditorSegnalazioneBool:
                                tablePDF.AddCell(new PdfPCell(
                                  new Phrase(field.Value, CustomFont(field))
                                  )
                                {
                                    MinimumHeight = 15,
                                    Colspan = field.Lunghezza,
                                    BorderWidth = 0,
                                    Border = 0,
                                    HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
                                    BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
                                });
                                break;
                            case TipoCampoGui.EditorSegnalazioneDate:
                                tablePDF.AddCell(new PdfPCell(
                                  new Phrase(field.Value, CustomFont(field))
                                  )
                                {
                                    MinimumHeight = 15,
                                    Colspan = field.Lunghezza,
                                    BorderWidth = 0,
                                    Border = 0,
                                    HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
                                    BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
                                });
                                break;
                            // Looks up the article by the field value, used as the internal code.
                            // It adds a borderless photo cell with the default colspan of one, and
                            // then a cell with code and description that spans the field's
                            // Lunghezza.
                            case TipoCampoGui.SelectorArticolo:
                            case TipoCampoGui.EditorArticolo:
                                PdfPCell photoCell = null;
                                //Stampa immagine
                                var articolo = ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(field.Value);
                                Photo foto = null;
                                iTextSharp.text.Image image = null;
                                photoCell = new PdfPCell { Border = 0 };

                                var key = articolo.CodiceInterno;
                                List<string> path = null;
                                if (!String.IsNullOrEmpty(key))
                                {
                                    // The photo source depends on a parameter. When supervisor
                                    // photo management is enabled, all IMG media for the article
                                    // are collected as paths under baseDirectory. Otherwise the
                                    // single photo from GetFoto is used, but only if its image
                                    // bytes are present, with the path built from baseDirectory
                                    // and the configured article images folder.
                                    if (ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor)
                                    {
                                        var idxmedia = ambienteCorrente.Platform.GetFotoArticolo(key, MediaFormat.IMG);
                                        if (idxmedia != null && idxmedia.Count > 0)
                                        {
                                            path = idxmedia.Select(a => Path.Combine(ambienteCorrente.baseDirectory, a.PathLocale)).ToList();
                                        }
                                    }
                                    else
                                    {
                                        foto = ambienteCorrente.Platform.GetFoto(key, -1);
                                        if (foto != null && foto.img != null && foto.img.Length > 0)
                                        {
                                            path = new List<string>();
                                            path.Add(Path.Combine(ambienteCorrente.baseDirectory, ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli, foto.pathRelativoLocale));
                                        }
                                    }
                                }

                                //Foto articolo
                                if (path?.Count == 0 || path == null)
                                {
                                    photoCell.AddElement(new Phrase(""));
                                }
                                else
                                {
                                    // Only the first collected path is used, scaled to fit within
                                    // 80 × 60 points while keeping its aspect ratio.
                                    image = iTextSharp.text.Image.GetInstance(path.FirstOrDefault());
                                    image.ScaleToFit(80, 60);
                                    photoCell.AddElement(new Chunk(image, 0, 0));

                                }

                                if (photoCell != null)
                                {
                                    tablePDF.AddCell(photoCell);
                                }
                                else
                                {
                                    tablePDF.AddCell(new Phrase("No foto", CustomFont(field)));
                                }


                                // Shows the article as "Codice - Descrizione", for example "A123 -
                                // Vite". The background comes from the field with white as the
                                // fallback.
                                var idArticolo = new PdfPCell(new Phrase(String.Format("{0} - {1}", articolo.Codice, articolo.Descrizione), CustomFont(field)))
                                {
                                    Border = 0,
                                    MinimumHeight = 15,
                                    Colspan = field.Lunghezza,
                                    BorderWidth = 0
                                };
                                idArticolo.Border = 0;
                                idArticolo.BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE);
                                tablePDF.AddCell(idArticolo);
                                break;
                            case TipoCampoGui.EditorSegnalazioneInt:
                                tablePDF.AddCell(new PdfPCell(
                                  new Phrase(field.Value, CustomFont(field))
                                  )
                                {
                                    MinimumHeight = 15,
                                    Colspan = field.Lunghezza,
                                    BorderWidth = 0,
                                    Border = 0,
                                    HorizontalAlignment = HorizontalAlignDecoder(field.HorizontalAlign),
                                    BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE)
                                });
                                break;
                            // Every field of these two kinds emits one cell per attachment
                            // returned by classInstance.GetAttachments(), regardless of the
                            // field's own value. No attachments means no cells.
                            case TipoCampoGui.Allegato:
                            case TipoCampoGui.EditorPhotos:

                                foreach (var allegato in classInstance.GetAttachments())
                                {
                                    var imagesCell = new PdfPCell
                                    {
                                        Border = 0,
                                        BackgroundColor = iTextSharp.text.Color.RED,
                                        MinimumHeight = 15,
                                        Colspan = field.Lunghezza,
                                        BorderWidth = 0
                                    };
                                    imagesCell.Border = 0;
                                    // This replaces the red background set in the initializer, so
                                    // the cell ends up with the field's colour or white.
                                    imagesCell.BackgroundColor = ColorDecoder(field.BackgroundColorHex, iTextSharp.text.Color.WHITE);
                                    iTextSharp.text.Image imageAllegato = null;
                                    // The image is built from the attachment's bytes in BlobValue,
                                    // and ScaleAbsolute forces it to exactly 500 × 280 points,
                                    // without keeping its aspect ratio.
                                    imageAllegato = iTextSharp.text.Image.GetInstance(allegato.BlobValue);
                                    imageAllegato.ScaleAbsolute(500, 280);
                                    imagesCell.AddElement(new Chunk(imageAllegato, 0, 0));
                                    // The cell handed to the table is a copy made with the
                                    // PdfPCell copy constructor, taking its content and settings
                                    // from imagesCell.
                                    tablePDF.AddCell(new PdfPCell(imagesCell));
                                }


                                break;

                        }
                    }
                }


                document.Add(tablePDF);
            }
            return document;
        }


        /// <summary>
        /// Cell event used by the grid tables: for each cell laid out, it strokes a rectangle inset
        /// from the cell's edges by cellSpacing points.
        /// </summary>
        public class CellSpacingEvent : IPdfPCellEvent
        {
            private readonly int cellSpacing;

            public CellSpacingEvent(int cellSpacing)
            {
                this.cellSpacing = cellSpacing;
            }

            /// <summary>
            /// Each side moves inward by cellSpacing, so the width and height each shrink by twice
            /// that amount. Example: with spacing 2, a 46.67 × 20 cell gets a 42.67 × 16 rectangle
            /// starting 2 points in from its lower-left corner.
            /// </summary>
            void IPdfPCellEvent.CellLayout(PdfPCell cell, iTextSharp.text.Rectangle position, PdfContentByte[] canvases)
            {
                // Drawing on the LINECANVAS layer puts the rectangle on the table's border layer,
                // above the cell backgrounds.
                PdfContentByte cb = canvases[PdfPTable.LINECANVAS];
                // Set its x and y position, width and height with spacing of the cell
                cb.Rectangle(position.Left + cellSpacing, position.Bottom + cellSpacing, position.Right - cellSpacing - (position.Left + cellSpacing), position.Top - cellSpacing - (position.Bottom + cellSpacing));
                //Draw the rectangle
                cb.Stroke();
            }
        }
    }
}
