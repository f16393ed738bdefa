/*
 * Builds one Xamarin.Forms input control for a single FieldGUI, choosing the layout from
 * field.Tipo as soon as the view is constructed. Text, text-area and number fields write into
 * field.Value from TextChanged handlers that enforce MaxLength and roll back rejected edits by
 * restoring the previous text. Choice fields show a disabled Entry holding the chosen description,
 * and tapping the surrounding layout opens a ListaGenericaPopUpViewModel through PopUpManager.
 * Confirming the popup writes the item's code into field.Value and its description into the Entry.
 * Accepted changes are reported through DatiModificati. The customer and activity category pickers
 * share cvCatCliente and cvCatAttivita so that either one can filter or derive the other.
 */
namespace BraneLio.Forms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Login.BraneLio;
    using Login.BraneLio.Entity;
    using Login.BraneLio.BLL;
    using BraneLio.Forms.PopUpMvvm;
    using BraneLio.Forms.UtilityMvvm.PopUp;

    /// <summary>
    /// One instance wraps one field. The constructor stores the FieldGUI and builds Content at
    /// once, so later edits write back into that same FieldGUI object, which the caller still
    /// holds.
    /// </summary>
    public class FieldFormView : ContentView
    {
        /// <summary>
        /// The field being edited. The text handlers and popup confirms write user input into its
        /// Value, and both SetRiferimento methods also write to it directly.
        /// </summary>
        public FieldGUI field { get; set; }

        /// <summary>
        /// Invoked after a change is accepted, with the changed control (or null) as sender and
        /// null as the event arguments. It is a plain delegate field rather than an event, so a
        /// subscriber attached with = replaces any handler added before it.
        /// </summary>
        public EventHandler DatiModificati;

        /// <summary>
        /// Customer category pairs, filled when the customer category field is built and then
        /// handed to its popup as the item list.
        /// </summary>
        private List<CoppiaValori> listaCategorieCliente = new List<CoppiaValori>();
        /// <summary>
        /// Activity category pairs, filled when the activity field is built and replaced by
        /// SetRiferimentoCategoriaStatisticaSelezionata.
        /// </summary>
        private List<CoppiaValori> listaCategoriaAttivita = new List<CoppiaValori>();
        private CoppiaValori cvMarca;
        /// <summary>
        /// Current customer category selection. Its Codice filters the activity list on the
        /// installation tested in the builders, and the popup opens with it preselected.
        /// </summary>
        public CoppiaValori cvCatCliente;
        /// <summary>
        /// Current activity category selection. Its CodiceDiRiferimento filters the customer
        /// category list on that same installation.
        /// </summary>
        public CoppiaValori cvCatAttivita;
        /// <summary>
        /// These six selections are passed to the matching popups as their starting item.
        /// </summary>
        private CoppiaValori cvSplitPayment;
        private CoppiaValori cvClasseConfezione;
        private CoppiaValori cvCatPagamento;
        private CoppiaValori cvSiNo;
        private CoppiaValori cvPagamentoDaDataBase;
        private CoppiaValori cvGiornoDellaSettimana;
        /// <summary>
        /// Fixed choice lists, rebuilt each time their field is built. The popups for the first
        /// four receive copies of them, while the weekday popup receives the list itself.
        /// </summary>
        private List<CoppiaValori> listaSplitPayment;
        private List<CoppiaValori> listaClasseConfezione;
        private List<CoppiaValori> listaModalitaPagamento;
        private List<CoppiaValori> listaSceltaMultiplaSiNo;
        private List<CoppiaValori> listaGiorniDellaSettimana;

        /// <summary>
        /// Display entries for the choice fields. Each is assigned only in its own builder method
        /// and later updated by popup confirms or the SetRiferimento methods, so those callbacks
        /// need that builder to have run on this instance.
        /// </summary>
        private Entry buttonExtCatCli;
        private Entry buttonExtCatAttivita;
        private Entry buttonExtSplitPayment;
        private Entry buttonExtClasseConfezione;
        private Entry buttonExtPagamento;
        private Entry buttonExtSceltaMultiplaSiNo;
        private Entry buttonExtModalitaPagamento;
        private Entry buttonExtSceltaGiorniDellaSettimana;
        /// <summary>
        /// A new Guid is generated for each instance at construction and stays fixed for its
        /// lifetime.
        /// </summary>
        public readonly Guid ConversationId = Guid.NewGuid();
        /// <summary>
        /// Payment modes loaded from ListinoDAL. The same list object is used by the builder for
        /// the lookup and by the popup as its items.
        /// </summary>
        private List<CoppiaValori> listaPagamentoCoppiaValori = new List<CoppiaValori>();



        /// <summary>
        /// Content is built inside the constructor, so Tipo, Label, IdForm, Value and MaxLength
        /// must already be set on fg. The category lists and selections are still empty or null at
        /// that moment.
        /// </summary>
        public FieldFormView(FieldGUI fg)
        {
            field = fg;
            Content = CreaContentDaFieldGUI();
        }

        /// <summary>
        /// Picks the builder for field.Tipo and wraps its result in a new ContentView. A Tipo
        /// without a case falls through to FieldFormViewDefault. Calling this again rebuilds the
        /// controls and reassigns the shared Entry fields to the new instances, so later popup
        /// confirms update the newest controls.
        /// </summary>
        public ContentView CreaContentDaFieldGUI()
        {
            ContentView contentView = new ContentView();

            // Each case hands the same field to its builder, and the builders read and write that
            // object directly.
            switch (field.Tipo)
            {
                case TipoCampoGui.LabelTestoFisso:
                    contentView.Content = FieldFormViewLabel(field);
                    break;
                case TipoCampoGui.InputTestoBreve:
                    contentView.Content = FieldFormText(field);
                    break;
                case TipoCampoGui.InputTestoArea:
                    contentView.Content = FieldFormTextArea(field);
                    break;
                case TipoCampoGui.InputNumero:
                    contentView.Content = FieldFormInteger(field);
                    break;
                case TipoCampoGui.InputPartitaIVA:
                    // The partita IVA field passes field.MaxLength as the exact length the check
                    // requires. For MaxLength 11, only an 11-character value or an empty one
                    // counts as valid, and longer input is rolled back.
                    contentView.Content = FieldFormText_conControllo(field, field.MaxLength);
                    break;
                case TipoCampoGui.SceltaCategoriaCliente:
                    contentView.Content = FIeldFormText_CategoriaCliente(field);
                    break;
                case TipoCampoGui.SceltaCategoriaAttivita:
                    contentView.Content = FIeldFormText_CategoriaAttivita(field);
                    break;
                case TipoCampoGui.SceltaSplitPayment:
                    contentView.Content = FIeldFormText_SplitPayment(field);
                    break;
                case TipoCampoGui.SceltaClasseConfezione:
                    contentView.Content = FIeldFormText_ClasseConfezione(field);
                    break;
                case TipoCampoGui.SceltaListaPagamenti:
                    contentView.Content = FIeldFormText_ListaPagamenti(field);
                    break;
                case TipoCampoGui.SceltaMultiplaSiNo:
                    contentView.Content = FIeldFormText_SceltaMultiplaSiNo(field);
                    break;
                case TipoCampoGui.SceltaModalitaPagamento:
                    contentView.Content = FIeldFormText_SceltaModalitaPagamento(field);
                    break;
                case TipoCampoGui.SceltaGiorniSettimana:
                    contentView.Content = FIeldFormText_SceltaGiorniDellaSettimana(field);
                    break;
                default:
                    contentView.Content = FieldFormViewDefault(field);
                    break;
            }

            return contentView;
        }

        /// <summary>
        /// Read-only text. The returned StackLayout holds one LabelExt styled from the field's bold
        /// flag, alignment code and colour strings, and it writes nothing back to the field.
        /// </summary>
        public StackLayout FieldFormViewLabel(FieldGUI fieldGui)
        {
            StackLayout frame = new StackLayout();

            frame.VerticalOptions = LayoutOptions.FillAndExpand;
            frame.HorizontalOptions = LayoutOptions.FillAndExpand;

            LabelExt label = new LabelExt();
            if (!string.IsNullOrEmpty(fieldGui.DefaultValue))
            {
                label.Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label);
            }

            if (fieldGui.IsBold)
            {
                label.FontAttributes = FontAttributes.Bold;
            }

            // Each decoder falls back to a default when its input is missing, so a field with no
            // styling data still renders as centred black text on white.
            label.HorizontalTextAlignment = HorizontalAlignDecoder(fieldGui.HorizontalAlign);
            label.VerticalTextAlignment = TextAlignment.Center;
            label.BackgroundColor = BackgroundColorDecoder(fieldGui.BackgroundColorHex);
            label.TextColor = TextColorDecoder(fieldGui.FontColorHex);
            label.VerticalOptions = LayoutOptions.FillAndExpand;
            label.HorizontalOptions = LayoutOptions.FillAndExpand;

            frame.Children.Add(label);
            frame.BackgroundColor = Color.Yellow;

            return frame;
        }

        /// <summary>
        /// Maps a one-letter code to a text alignment. "L" gives Start and "R" gives End, while
        /// "C", null or any other string gives Center. The match is case-sensitive, so "l" also
        /// gives Center.
        /// </summary>
        public TextAlignment HorizontalAlignDecoder(string dec)
        {
            TextAlignment horizontalAlign = TextAlignment.Center;
            switch (dec)
            {
                case "C":
                    horizontalAlign = TextAlignment.Center;
                    break;
                case "L":
                    horizontalAlign = TextAlignment.Start;
                    break;
                case "R":
                    horizontalAlign = TextAlignment.End;
                    break;
            }

            return horizontalAlign;
        }

        /// <summary>
        /// Null or empty input gives white. Any other string goes through Color.FromHex, so
        /// "#FF0000" gives red.
        /// </summary>
        public Color BackgroundColorDecoder(string hex)
        {
            Color backgroundColor = Color.White;
            if (!string.IsNullOrEmpty(hex))
            {
                var transformHex = Color.FromHex(hex);
                backgroundColor = transformHex;
            }

            return backgroundColor;
        }

        /// <summary>
        /// Same pattern as BackgroundColorDecoder, but the default for missing input is black.
        /// </summary>
        public Color TextColorDecoder(string hex)
        {
            Color textColor = Color.Black;
            if (!string.IsNullOrEmpty(hex))
            {
                var transformHex = Color.FromHex(hex);
                textColor = transformHex;
            }

            return textColor;
        }

        /// <summary>
        /// Single-line text field: a bold caption above a MyEntry that is tied to fieldGui.Value by
        /// hand in the TextChanged handler.
        /// </summary>
        public StackLayout FieldFormText(FieldGUI fieldGui)
        {
            StackLayout wrapStackLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,

                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            // The caption is the text TranslateHelper returns for the field's form id and Label
            // key, in 10-point bold.
            LabelExt buttonExtCampo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // The entry starts with the stored value and is disabled when the field is not
            // writable, so read-only fields still show their value.
            MyEntry entry = new MyEntry
            {
                Text = fieldGui.Value,
                IsEnabled = fieldGui.IsWritable,

                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            // Mandatory fields show a translated placeholder while empty. Nothing here stops an
            // empty value from being stored.
            if (fieldGui.IsObbligatorio)
            {
                entry.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }

            // Edits longer than MaxLength are undone by restoring the previous text. With
            // MaxLength 5, typing a sixth character after "abcde" sets Text back to "abcde". That
            // raises TextChanged again, and the second pass is within the limit, so Value is
            // rewritten with the same text and DatiModificati fires once more.
            entry.TextChanged += (sender, e) =>
            {
                if (entry.Text.Length <= fieldGui.MaxLength)
                {
                    fieldGui.Value = entry.Text;

                    // Only text within the limit reaches the field and the listeners, with the
                    // entry itself as sender.
                    DatiModificati?.Invoke(entry, null);
                }
                else
                {
                    entry.Text = e.OldTextValue;
                }
            };

            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(entry);

            return wrapStackLayout;
        }

        /// <summary>
        /// Text field with a live length check shown next to the caption. numeroMinimo is the exact
        /// length treated as valid, and the result is kept in fieldGui.IsErrato for code that reads
        /// the field later.
        /// </summary>
        public StackLayout FieldFormText_conControllo(FieldGUI fieldGui, int numeroMinimo)
        {
            StackLayout wrapStackLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };


            // The caption and the status message sit side by side in this horizontal row above the
            // entry.
            StackLayout horizontalStackLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };
            // Same caption styling as the plain text field.
            LabelExt buttonExtCampo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // The status starts blank whatever the initial value is, until the first TextChanged
            // sets it.
            string message = "";

            LabelExt label_mess = new LabelExt
            {
                Text = message,
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // The entry is set up as in FieldFormText. Only the handler differs.
            MyEntry entry = new MyEntry
            {

                Text = fieldGui.Value,
                IsEnabled = fieldGui.IsWritable,

                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };

            if (fieldGui.IsObbligatorio)
            {
                entry.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }

            // The status check runs first and the length limit second, so both steps see the text
            // as typed.
            entry.TextChanged += (sender, e) =>
            {
                // Trace with numeroMinimo 11. "12345678901" shows a green "OK" and clears
                // IsErrato. "" blanks the message and also clears IsErrato. "123" shows an orange
                // "Minimo 11 caratteri" and sets IsErrato to true.
                if (entry.Text.Length == numeroMinimo)
                {
                    label_mess.Text = "OK";
                    label_mess.TextColor = Color.Green;
                    fieldGui.IsErrato = false;
                }

                else if (entry.Text == string.Empty)
                {
                    label_mess.Text = "";
                    label_mess.TextColor = Color.Green;
                    fieldGui.IsErrato = false;
                }
                else
                {
                    label_mess.Text = "Minimo " + numeroMinimo + " caratteri";
                    label_mess.TextColor = Color.Orange;
                    fieldGui.IsErrato = true;
                }

                // Over-long text is replaced with the previous value, as in FieldFormText. The
                // TextChanged that follows recomputes the status and IsErrato for the restored
                // text.
                if (entry.Text.Length <= fieldGui.MaxLength)
                {
                    fieldGui.Value = entry.Text;

                    DatiModificati?.Invoke(entry, null);
                }
                else
                {
                    entry.Text = e.OldTextValue;
                }
            };

            horizontalStackLayout.Children.Add(buttonExtCampo);
            horizontalStackLayout.Children.Add(label_mess);

            wrapStackLayout.Children.Add(horizontalStackLayout);
            wrapStackLayout.Children.Add(entry);

            return wrapStackLayout;
        }

        /// <summary>
        /// Multi-line variant built on an Editor. Storing, reporting and rollback work as in
        /// FieldFormText.
        /// </summary>
        public StackLayout FieldFormTextArea(FieldGUI fieldGui)
        {
            StackLayout wrapStackLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,

                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            LabelExt buttonExtCampo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // The Editor starts transparent and takes the stored value. IsWritable controls
            // whether it can be edited.
            Editor entry = new Editor
            {
                Text = fieldGui.Value,
                IsEnabled = fieldGui.IsWritable,

                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            // A mandatory field is shown by a yellow background here, where the entry builders use
            // a translated placeholder.
            if (fieldGui.IsObbligatorio)
            {
                entry.BackgroundColor = Color.Yellow;
            }

            // Text up to MaxLength is stored and reported. Longer text is replaced with
            // e.OldTextValue, which raises the handler once more with the restored text.
            entry.TextChanged += (sender, e) =>
            {
                if (entry.Text.Length <= fieldGui.MaxLength)
                {
                    fieldGui.Value = entry.Text;

                    DatiModificati?.Invoke(entry, null);
                }
                else
                {
                    entry.Text = e.OldTextValue;
                }
            };

            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(entry);

            return wrapStackLayout;
        }

        /// <summary>
        /// Numeric field: a numeric keyboard plus a check on each change that the newly typed last
        /// character parses as an integer.
        /// </summary>
        public StackLayout FieldFormInteger(FieldGUI fieldGui)
        {
            // This builder leaves 5 units of bottom padding under the entry, where the other text
            // builders leave none.
            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 5)
            };

            // Caption styled like the other text fields.
            LabelExt buttonExtCampo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // Keyboard.Numeric only selects the on-screen keyboard. The handler below decides what
            // text is kept.
            MyEntry entry = new MyEntry
            {
                Text = fieldGui.Value,
                IsEnabled = fieldGui.IsWritable,

                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                BackgroundColor = Color.White
            };
            if (fieldGui.IsObbligatorio)
            {
                entry.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }

            // The handler has these outcomes. Empty text clears Value. Text whose last character
            // parses as an int is kept and reported. Any other text, or text over MaxLength, is
            // replaced by the previous text, or by an empty string when there is no previous text.
            entry.TextChanged += (sender, e) =>
            {
                int res;
                if (entry.Text.Length <= fieldGui.MaxLength && entry.Text != null)
                {
                    // Clearing the entry is accepted and stored as an empty string, so the field
                    // reads as blank, and listeners are told.
                    if (entry.Text == string.Empty)
                    {
                        fieldGui.Value = string.Empty;
                        DatiModificati?.Invoke(entry, null);
                    }
                    else
                    {
                        // Only the final character is parsed, matching typing one character at a
                        // time. With "12" in place, typing "a" gives "12a". The parser tests "a",
                        // fails, and "12" is restored. A minus sign or decimal separator as the
                        // last character also fails the parse, so in practice only digits are
                        // kept.
                        if (int.TryParse(entry.Text.Substring(entry.Text.Length - 1), out res) == true)
                        {
                            fieldGui.Value = entry.Text;
                            DatiModificati?.Invoke(entry, null);
                        }
                        else if (e.OldTextValue != null)
                        {
                            // Restoring OldTextValue raises TextChanged again, and the handler
                            // runs on the restored text.
                            entry.Text = e.OldTextValue;
                        }
                        else
                        {
                            // With no previous text to return to, the entry is emptied. The rerun
                            // then takes the empty-text branch and stores an empty Value.
                            entry.Text = string.Empty;
                        }

                    }
                }
                else if (e.OldTextValue != null)
                {
                    entry.Text = e.OldTextValue;
                }
                else
                {
                    entry.Text = string.Empty;
                }
            };

            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(entry);

            return wrapStackLayout;
        }

        /// <summary>
        /// Fallback for Tipo values without a case. It returns a label with the fixed text "Vuota"
        /// and leaves the field untouched.
        /// </summary>
        public LabelExt FieldFormViewDefault(FieldGUI fieldGui)
        {
            StackLayout frame = new StackLayout();

            LabelExt lblTitolo = new LabelExt()
            {
                Text = "Vuota",
            };

            return lblTitolo;
        }

        //CATEGORIA CLIENTE

        public StackLayout FIeldFormText_CategoriaCliente(FieldGUI fieldGui)
        {
            // The installation code decides where customer categories come from. On the
            // installation tested, they are statistical categories converted to code/description
            // pairs. Elsewhere, SoggettoDAL supplies the pairs directly.
            if(Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione == "RI2011")
            {
                // The filter is the current activity's CodiceDiRiferimento. When the view is built
                // from the constructor, cvCatAttivita is still null, so null is passed. A later
                // rebuild through CreaContentDaFieldGUI uses the activity picked in the meantime.
                listaCategorieCliente = GestioneAmministrazioneEStatistiche.GetCategorieStatistiche(Ambiente.ambienteCorrente, cvCatAttivita?.CodiceDiRiferimento, true, true, null, null).Select(i => new CoppiaValori((i as CategoriaStatistica).Codice, (i as CategoriaStatistica).Descrizione)).ToList();
            }

            else
            {
                listaCategorieCliente = Ambiente.ambienteCorrente.SoggettoDAL.GetListaCategorieCliente(null);
            }
            

            string cvCatScelta = null; 
            // When the field already has a value, the list item with that code is taken as the
            // selection. A value with no matching item leaves the selection null and the
            // entry blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                 cvCatCliente = listaCategorieCliente.FirstOrDefault(c => c.Codice == fieldGui.Value);

                 cvCatScelta = cvCatCliente?.Descrizione;
            }

            
            // Caption and display entry are stacked with no spacing.
            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            LabelExt buttonExtCampo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // The entry is disabled, so it only shows the description. The value changes through
            // the popup opened by tapping the layout, or through
            // SetRiferimentoCategoriaAttivitaSelezionata.
            buttonExtCatCli = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };

            if (fieldGui.IsObbligatorio)
            {
                buttonExtCatCli.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtCatCli);

            // The recognizer is attached to the whole StackLayout, caption included, so a tap on
            // either row opens the popup.
            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneCategoriaCliente(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }


        //CATEGORIA ATTIVITA

        public StackLayout FIeldFormText_CategoriaAttivita(FieldGUI fieldGui)
        {
            if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione == "RI2011")
            {
                // Mirrors the customer branch. On that installation, the activity list is filtered
                // by the current customer category code. Otherwise SoggettoDAL returns the list
                // without a filter.
                listaCategoriaAttivita = GestioneSoggetto.GetListaCategorieAttivita(Ambiente.ambienteCorrente, cvCatCliente?.Codice, null).Select(i => new CoppiaValori(i.Codice, i.Descrizione)).ToList();
            }

            else
            {
                listaCategoriaAttivita = Ambiente.ambienteCorrente.SoggettoDAL.GetListaCategorieAttivita(null);
            }
            

            string cvCatScelta = null;
            // As for customer categories, an existing value selects the item of the list
            // matching that value.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                cvCatAttivita = listaCategoriaAttivita.FirstOrDefault(c => c.Codice == fieldGui.Value);

                cvCatScelta = cvCatAttivita?.Descrizione;
            }

            // Same layout as the customer category field.
            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            LabelExt buttonExtCampo = new LabelExt
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            buttonExtCatAttivita = new Entry
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false
            };
            if (fieldGui.IsObbligatorio)
            {
                buttonExtCatAttivita.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtCatAttivita);

            // Each tap builds a new popup from listaCategoriaAttivita as it is at that moment.
            // That list is either loaded when this layout was built or later replaced by
            // SetRiferimentoCategoriaStatisticaSelezionata.
            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneCategoriaAttivita(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }


        /// <summary>
        /// Opens the generic list popup over listaCategorieCliente with cvCatCliente preselected.
        /// Close only dismisses it. Confirm stores the item as the new cvCatCliente, writes its
        /// Codice into the field and its Descrizione into the display entry, and then notifies
        /// listeners.
        /// </summary>
        private void ApriPopUpSelezioneCategoriaCliente(FieldGUI fieldGui)
        {
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("Categoria cliente", listaCategorieCliente, cvCatCliente, 450, 500);
            
            // The commands are set on the view model right after it is opened. They run only when
            // the user later closes or confirms.
            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command( () =>
            {
                PopUpManager.ClosePopUp();

                // Keeping the item here makes the next popup open on this choice and feeds the
                // activity filter when that field is built again.
                cvCatCliente = listaGenericaPopUp.ItemSelezionato;

                fieldGui.Value = listaGenericaPopUp.ItemSelezionato.Codice;
                buttonExtCatCli.Text = listaGenericaPopUp.ItemSelezionato.Descrizione;

                DatiModificati?.Invoke(buttonExtCatCli, null);
            });
        }

        /// <summary>
        /// Same flow as the customer popup, over listaCategoriaAttivita with cvCatAttivita
        /// preselected.
        /// </summary>
        private void ApriPopUpSelezioneCategoriaAttivita(FieldGUI fieldGui)
        {
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("Categoria attività", listaCategoriaAttivita, cvCatAttivita, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // cvCatAttivita then filters the customer category list the next time that field
                // is built on the tested installation.
                cvCatAttivita = listaGenericaPopUp.ItemSelezionato;

                fieldGui.Value = listaGenericaPopUp.ItemSelezionato.Codice;
                buttonExtCatAttivita.Text = listaGenericaPopUp.ItemSelezionato.Descrizione;

                DatiModificati?.Invoke(buttonExtCatAttivita, null);
            });
        }

        /// <summary>
        /// Called with a chosen customer (statistical) category. It stores the category, reloads
        /// the activities for its code, and selects one automatically only when exactly one
        /// remains. It writes to this view's own field and to buttonExtCatAttivita, so it needs a
        /// view built as an activity category field.
        /// </summary>
        public void SetRiferimentoCategoriaStatisticaSelezionata(CoppiaValori categoriaStatistica)
        {
            cvCatCliente = categoriaStatistica;
            listaCategoriaAttivita = GestioneSoggetto.GetListaCategorieAttivita(Ambiente.ambienteCorrente, cvCatCliente?.Codice, null).Select(i => new CoppiaValori(i.Codice, i.Descrizione)).ToList();

            // With one match, its code and description fill the field and entry. With zero or
            // several matches, cvCatAttivita becomes null, so the field Value and the entry text
            // are both cleared.
            if(listaCategoriaAttivita.Count == 1)
            {
                cvCatAttivita = listaCategoriaAttivita.FirstOrDefault();
            }

            else
            {
                cvCatAttivita = null;
            }

            field.Value = cvCatAttivita?.Codice;
            buttonExtCatAttivita.Text = cvCatAttivita?.Descrizione;


            // The sender here is null, whereas the popup confirms pass the changed entry.
            DatiModificati?.Invoke(null, null);
        }

        /// <summary>
        /// The reverse direction. After an activity is chosen, the customer category linked to its
        /// code is fetched and written to this view's field and to buttonExtCatCli, which exists
        /// only in a view built as a customer category field.
        /// </summary>
        public void SetRiferimentoCategoriaAttivitaSelezionata(CoppiaValori categoriaAttivita)
        {
            cvCatAttivita = categoriaAttivita;
            // A null activity passes a null code to the lookup. A null result clears both the
            // field Value and the entry text through the ?. accesses below.
            cvCatCliente = GestioneAmministrazioneEStatistiche.GetCategoriaStatisticaFromCodiceAttivitaCliente(Ambiente.ambienteCorrente, cvCatAttivita?.Codice);
            field.Value = cvCatCliente?.Codice;
            buttonExtCatCli.Text = cvCatCliente?.Descrizione;



            DatiModificati?.Invoke(null, null);
        }



        //CATEGORIA SPLIT PAYMENT

        public StackLayout FIeldFormText_SplitPayment(FieldGUI fieldGui)
        {
            // Fixed two-item choice: code "1" shows "Si" and code "2" shows "No".
            listaSplitPayment = new List<CoppiaValori>();
            listaSplitPayment.Add(new CoppiaValori("1", "Si"));
            listaSplitPayment.Add(new CoppiaValori("2", "No"));

            string cvCatScelta = null;
            // Finds the description for the stored code. The loop has no break, so with duplicate
            // codes the last match would win. Value "2" gives "No". A value such as "S" matches
            // nothing, and the entry stays blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                foreach (CoppiaValori item in listaSplitPayment)
                {
                    if (item.Codice == fieldGui.Value)
                    {
                        cvCatScelta = item.Descrizione;
                    }
                }
            }

            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            // The fixed-list builders use a plain Label for the caption, while the text and
            // category builders use LabelExt.
            Label buttonExtCampo = new Label
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // Disabled display of the chosen description. Taps on the layout open the popup.
            buttonExtSplitPayment = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };

            if (fieldGui.IsObbligatorio)
            {
                buttonExtSplitPayment.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }

            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtSplitPayment);

            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneSplitPayment(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }


        /// <summary>
        /// Hands the popup a new list of new pairs copied from listaSplitPayment, so the popup
        /// works on its own objects, and the confirm reads the code from those.
        /// </summary>
        private void ApriPopUpSelezioneSplitPayment(FieldGUI fieldGui)
        {
            List<CoppiaValori> lista = new List<CoppiaValori>();

            foreach (var splitpayment in listaSplitPayment)
            {
                lista.Add(new CoppiaValori(splitpayment.Codice, splitpayment.Descrizione));
            }

            // cvSplitPayment is passed as the starting selection.
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("SPLIT PAYMENT", lista, cvSplitPayment, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The confirm step stores the code in field.Value, not the description. When the
                // form is built again, that value is compared against the codes.
                fieldGui.Value = listaGenericaPopUp.ItemSelezionato?.Codice;

                buttonExtSplitPayment.Text = listaGenericaPopUp.ItemSelezionato?.Descrizione;

                DatiModificati?.Invoke(buttonExtSplitPayment, null);
            });
        }



        //CATEGORIA CLASSE CONFEZIONE

        public StackLayout FIeldFormText_ClasseConfezione(FieldGUI fieldGui)
        {
            // Same pattern as split payment, with code "1" for "Industria" and "2" for
            // "Rivendita".
            listaClasseConfezione = new List<CoppiaValori>();
            listaClasseConfezione.Add(new CoppiaValori("1", "Industria"));
            listaClasseConfezione.Add(new CoppiaValori("2", "Rivendita"));

            string cvCatScelta = null; 
            // Value "1" shows "Industria". An empty or unmatched value leaves the entry blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                foreach(CoppiaValori item in listaClasseConfezione)
                {
                    if(item.Codice == fieldGui.Value)
                    {
                        cvCatScelta = item.Descrizione;
                    }
                }
                
            }
            
            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            Label buttonExtCampo = new Label
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            buttonExtClasseConfezione = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };
            if (fieldGui.IsObbligatorio)
            {
                buttonExtClasseConfezione.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtClasseConfezione);

            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneClasseConfezione(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }


        /// <summary>
        /// Copies listaClasseConfezione into fresh pairs and opens the popup with
        /// cvClasseConfezione as the starting selection.
        /// </summary>
        private void ApriPopUpSelezioneClasseConfezione(FieldGUI fieldGui)
        {
            List<CoppiaValori> lista = new List<CoppiaValori>();

            foreach (var classeConfezione in listaClasseConfezione)
            {
                lista.Add(new CoppiaValori(classeConfezione.Codice, classeConfezione.Descrizione));
            }

            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("Classe di confezione", lista, cvClasseConfezione, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // Here too the code is stored in field.Value, not the description.
                fieldGui.Value = listaGenericaPopUp.ItemSelezionato?.Codice;

                buttonExtClasseConfezione.Text = listaGenericaPopUp.ItemSelezionato?.Descrizione;

                DatiModificati?.Invoke(buttonExtClasseConfezione, null);
            });
        }

        //CATEGORIA LISTA PAGAMENTI

        public StackLayout FIeldFormText_ListaPagamenti(FieldGUI fieldGui)
        {
            // Fixed list of four payment terms with codes "1" to "4". Only the code goes into
            // field.Value.
            listaModalitaPagamento = new List<CoppiaValori>();
            listaModalitaPagamento.Add(new CoppiaValori("1", "Bonifico anticipato"));
            listaModalitaPagamento.Add(new CoppiaValori("2", "Contrassegno"));
            listaModalitaPagamento.Add(new CoppiaValori("3", "RB 30 GG FM"));
            listaModalitaPagamento.Add(new CoppiaValori("4", "RB 60 GG FM"));

            string cvCatScelta = null;
            // Value "3" shows "RB 30 GG FM". Anything outside "1" to "4" leaves the entry blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                foreach (CoppiaValori item in listaModalitaPagamento)
                {
                    if (item.Codice == fieldGui.Value)
                    {
                        cvCatScelta = item.Descrizione;
                    }
                }

            }

            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            Label buttonExtCampo = new Label
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            buttonExtPagamento = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };
            if (fieldGui.IsObbligatorio)
            {
                buttonExtPagamento.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtPagamento);

            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneModalitaPagamento(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }



        /// <summary>
        /// Opens the payment-terms popup over a copy of listaModalitaPagamento. Confirm writes the
        /// code to the field and the description to buttonExtPagamento.
        /// </summary>
        private void ApriPopUpSelezioneModalitaPagamento(FieldGUI fieldGui)
        {
            List<CoppiaValori> lista = new List<CoppiaValori>();

            foreach (var listaModalita in listaModalitaPagamento)
            {
                lista.Add(new CoppiaValori(listaModalita.Codice, listaModalita.Descrizione));
            }

            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("Lista tipi pagamento", lista, cvCatPagamento, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                fieldGui.Value = listaGenericaPopUp.ItemSelezionato.Codice;

                buttonExtPagamento.Text = listaGenericaPopUp.ItemSelezionato.Descrizione;

                DatiModificati?.Invoke(buttonExtSplitPayment, null);
            });
        }

        /// <summary>
        /// Yes/no choice coded "S" and "N", where split payment uses "1" and "2" for the same
        /// words. The two field types therefore store different values for the same answer.
        /// </summary>
        public StackLayout FIeldFormText_SceltaMultiplaSiNo(FieldGUI fieldGui)
        {
            listaSceltaMultiplaSiNo = new List<CoppiaValori>();
            listaSceltaMultiplaSiNo.Add(new CoppiaValori("S", "Si"));
            listaSceltaMultiplaSiNo.Add(new CoppiaValori("N", "No"));

            string cvCatScelta = null;
            // A stored "S" shows "Si". A stored "1" matches nothing here, and the entry stays
            // blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                foreach (CoppiaValori item in listaSceltaMultiplaSiNo)
                {
                    if (item.Codice == fieldGui.Value)
                    {
                        cvCatScelta = item.Descrizione;
                    }
                }
            }

            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            Label buttonExtCampo = new Label
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            buttonExtSceltaMultiplaSiNo = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };
            if (fieldGui.IsObbligatorio)
            {
                buttonExtSceltaMultiplaSiNo.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtSceltaMultiplaSiNo);

            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneSceltaMultiplaSiNo(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }

        /// <summary>
        /// Opens the yes/no popup with an empty title over a copy of the two pairs, with cvSiNo as
        /// the starting selection.
        /// </summary>
        private void ApriPopUpSelezioneSceltaMultiplaSiNo(FieldGUI fieldGui)
        {
            List<CoppiaValori> lista = new List<CoppiaValori>();

            foreach (var si_No in listaSceltaMultiplaSiNo)
            {
                lista.Add(new CoppiaValori(si_No.Codice, si_No.Descrizione));
            }

            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("", lista, cvSiNo, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The code ("S"/"N") is what gets stored, not "Si"/"No".
                fieldGui.Value = listaGenericaPopUp.ItemSelezionato?.Codice;

                buttonExtSceltaMultiplaSiNo.Text = listaGenericaPopUp.ItemSelezionato?.Descrizione;

                DatiModificati?.Invoke(buttonExtSceltaMultiplaSiNo, null);
            });
        }


        //LISTA DA DATABASE 
        public StackLayout FIeldFormText_SceltaModalitaPagamento(FieldGUI fieldGui)
        {

            // Each ModalitaPagamento from ListinoDAL is appended to listaPagamentoCoppiaValori as
            // a code/description pair. A null item yields a pair with a null code and description.
            foreach(ModalitaPagamento item in Ambiente.ambienteCorrente.ListinoDAL.GetListaModalitaPagamento())
            {
                listaPagamentoCoppiaValori.Add(new CoppiaValori(item?.Codice, item?.Descrizione));
            }

            string cvCatScelta = null;
            // Looks up the stored code among the loaded modes. With no match, the entry stays
            // blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {

                foreach (CoppiaValori item in listaPagamentoCoppiaValori)
                {
                    if (item.Codice == fieldGui.Value)
                    {
                        cvCatScelta = item.Descrizione;
                    }
                }
            }
            
            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            Label buttonExtCampo = new Label
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // Disabled display entry, updated only by the database-list popup confirm.
            buttonExtModalitaPagamento = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };
            if (fieldGui.IsObbligatorio)
            {
                buttonExtModalitaPagamento.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtModalitaPagamento);

            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneModalitaPagamentoDaDataBase(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }

        /// <summary>
        /// The shared list is passed to the popup directly rather than copied, with
        /// cvPagamentoDaDataBase as the starting selection.
        /// </summary>
        private void ApriPopUpSelezioneModalitaPagamentoDaDataBase(FieldGUI fieldGui)
        {
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("Modalità di pagamento", listaPagamentoCoppiaValori, cvPagamentoDaDataBase, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The code is stored in field.Value, as the initial lookup compares
                // field.Value against the codes.
                fieldGui.Value = listaGenericaPopUp.ItemSelezionato?.Codice;

                buttonExtModalitaPagamento.Text = listaGenericaPopUp.ItemSelezionato?.Descrizione;

                DatiModificati?.Invoke(buttonExtModalitaPagamento, null);
            });
        }


        /// <summary>
        /// Weekday choice coded "1" to "7". The descriptions come from TranslateHelper, so the
        /// entry and the popup show them in the current language.
        /// </summary>
        public StackLayout FIeldFormText_SceltaGiorniDellaSettimana(FieldGUI fieldGui)
        {
            // The list is rebuilt with fresh translations each time the field is built, so a
            // language change appears on the next build. Code "1" uses the Lunedi key and "7" the
            // Domenica key.
            listaGiorniDellaSettimana = new List<CoppiaValori>
            {
                new CoppiaValori("1", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Lunedi")),
                new CoppiaValori("2", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Martedi")),
                new CoppiaValori("3", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Mercoledi")),
                new CoppiaValori("4", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Giovedi")),
                new CoppiaValori("5", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Venerdi")),
                new CoppiaValori("6", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Sabato")),
                new CoppiaValori("7", TranslateHelper.GetLabel("SceltaGiorniDellaSettimana.Domenica"))
            };

            string cvCatScelta = null;
            // Value "7" shows the text for SceltaGiorniDellaSettimana.Domenica. Values outside "1"
            // to "7" leave the entry blank.
            if (!string.IsNullOrEmpty(fieldGui.Value))
            {
                foreach (CoppiaValori item in listaGiorniDellaSettimana)
                {
                    if (item.Codice == fieldGui.Value)
                    {
                        cvCatScelta = item.Descrizione;
                    }
                }
            }

            StackLayout wrapStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0, 0, 0, 0),
            };

            Label buttonExtCampo = new Label
            {
                Text = TranslateHelper.GetLabel(fieldGui.IdForm, fieldGui.Label),
                FontSize = 10,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            // Disabled display of the translated day name.
            buttonExtSceltaGiorniDellaSettimana = new Entry
            {
                TextColor = Color.Black,
                Text = cvCatScelta,

                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 30,
                IsEnabled = false,
                BackgroundColor = Color.White
            };
            if (fieldGui.IsObbligatorio)
            {
                buttonExtSceltaGiorniDellaSettimana.Placeholder = TranslateHelper.GetLabel(fieldGui.IdForm, "Obbligatorio");
            }


            wrapStackLayout.Children.Add(buttonExtCampo);
            wrapStackLayout.Children.Add(buttonExtSceltaGiorniDellaSettimana);

            var singleTap = new TapGestureRecognizer();
            singleTap.Tapped += (object sender, EventArgs e) =>
            {
                ApriPopUpSelezioneGiornoDellaSettimana(fieldGui);
            };

            wrapStackLayout.GestureRecognizers.Add(singleTap);
            return wrapStackLayout;
        }

        /// <summary>
        /// Passes listaGiorniDellaSettimana itself, with an empty title and cvGiornoDellaSettimana
        /// as the starting selection.
        /// </summary>
        private void ApriPopUpSelezioneGiornoDellaSettimana(FieldGUI fieldGui)
        {
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel("", listaGiorniDellaSettimana, cvGiornoDellaSettimana, 450, 500);

            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);

            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The day code is stored, not the translated description, so the stored value
                // does not depend on the language in use when it was picked.
                fieldGui.Value = listaGenericaPopUp.ItemSelezionato?.Codice;
                buttonExtSceltaGiorniDellaSettimana.Text = listaGenericaPopUp.ItemSelezionato?.Descrizione;

                DatiModificati?.Invoke(buttonExtSceltaGiorniDellaSettimana, null);
            });
        }
    }
}
