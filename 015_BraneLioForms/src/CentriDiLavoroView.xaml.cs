/*
 * Code-behind for a view that edits five numeric hour slots and an internal note for one
 * technical-assistance intervention, saving each change as soon as it is confirmed. The
 * constructor wraps the intervention in a CentriDiLavoroModel, makes it the binding context, adds
 * a save button and sets each slot's clear-button flag from its current text. Each slot handler
 * opens a numeric keypad popup. On a confirmed decimal it writes the text into the model and the
 * value into the matching ValoreTotale index, stamps the intervention keys onto model.CL, and
 * calls InsertOrUpdateCentriDiLavoro. Clear handlers reset a slot to zero and save the same way,
 * and every slot and clear handler does nothing when the intervention is not editable.
 */
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CentriDiLavoroView : ContentView, IIdentity
    {
        /// <summary>
        /// Fixed identifier for the IIdentity contract; it is a constant string and does not depend
        /// on any state.
        /// </summary>
        public string MyMBId
        {
            get
            {
                return "CentriDiLavoroView";
            }
        }
        /// <summary>
        /// Binding context of the view: it holds the displayed strings, the clear-button flags and
        /// CL, the record passed to every save call.
        /// </summary>
        public CentriDiLavoroModel model { get; set; }

        /// <summary>
        /// Intervention being edited; its IsEditabile flag gates every slot and clear handler, and
        /// its keys are copied onto CL before keypad and note saves.
        /// </summary>
        Login.BraneLio.Entity.InterventoAssTec intervento;

        /// <summary>
        /// Built in code rather than XAML and placed into the bottoneSalva container; its
        /// visibility follows the model's IsSalvaVisibile property through a binding.
        /// </summary>
        public SuperButton sbSalva;
        bool isLeftPanelClosed = false;
        bool isRightPanelClosed = false;
        public CentriDiLavoroView(Login.BraneLio.Entity.InterventoAssTec intervento)
        {
            InitializeComponent();
            this.intervento = intervento;
            // The model must exist before BindingContext is set and before the SetPulisci calls
            // below, which read its OreMacchina strings.
            model = new CentriDiLavoroModel(this, intervento);
            this.BindingContext = model;
            #region FORMAT NORMAL
            sbSalva = new SuperButton(1) { CornerRadius = 15, StrokeThickness = 1, Stroke = Color.Black, Margin = 0, WidthRequest = 190, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.CenterAndExpand, FillColor = Color.FromHex("FFFFFF"), FillColorAlert = Color.FromHex("00A9E4"), Text1 = "Salva" };
            sbSalva.SetBinding(VisualElement.IsVisibleProperty, "IsSalvaVisibile");
            sbSalva.style1 = StyleHelper.GetStileFromCodice("labelBluSuperB");
            bottoneSalva.Content = sbSalva;
            sbSalva.Clicked += Salva_Clicked;
            #endregion
            // Sets the initial clear-button state; each call parses a slot string, so a slot text
            // that is not a decimal makes the constructor throw.
            SetPulisci0Enabled();
            SetPulisci1Enabled();
            SetPulisci2Enabled();
            SetPulisci3Enabled();
            SetPulisci4Enabled();
        }
        /// <summary>
        /// Opens a keypad seeded with the current slot text; the confirm handler is attached after
        /// the popup opens, and only a valid confirmation closes it.
        /// </summary>
        public void OreMacchina0_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            PopUpTastierinoNumericoView pnev = new PopUpTastierinoNumericoView(model.OreMacchina0, true, false) { HeightRequest = 400, WidthRequest = 400 };
            PopUpManager.OpenOldPopUp(pnev);
            pnev.Conferma += (sender1, e1) =>
            {

                // The keypad passes its text as the sender; for input such as "abc" TryParse
                // fails, and the handler returns with the popup still open and nothing saved.
                if (!decimal.TryParse(sender1 as string, out decimal value)) return;
                // Keys are stamped onto CL on every confirm so that the insert-or-update call
                // targets this intervention and elaboration.
                model.CL.IdIntervento = this.intervento.PKRecord.Id;
                model.CL.ProgressivoElaborazione = this.intervento.ProgressivoElaborazione;
                model.CL.IdElaborazione = this.intervento.IdElaborazione;
                // Text and value are kept in step, and the shown text is the parsed value's
                // ToString: entering "007" stores 7 in ValoreTotale[0] and shows "7".
                model.OreMacchina0 = value.ToString();
                model.CL.ValoreTotale[0] = value;
                PopUpManager.CloseOldPopUp();
                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
                // Recomputed after saving so the clear button reflects the new value.
                SetPulisci0Enabled();
                return;
            };
        }
        /// <summary>
        /// Same flow as OreMacchina0_Clicked, for slot index 1.
        /// </summary>
        public void OreMacchina1_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            PopUpTastierinoNumericoView pnev = new PopUpTastierinoNumericoView(model.OreMacchina1, true, false) { WidthRequest = 400, HeightRequest = 400 };
            PopUpManager.OpenOldPopUp(pnev);
            pnev.Conferma += (sender1, e1) =>
            {
                if (!decimal.TryParse(sender1 as string, out decimal value)) return;
                model.CL.IdIntervento = this.intervento.PKRecord.Id;
                model.CL.ProgressivoElaborazione = this.intervento.ProgressivoElaborazione;
                model.CL.IdElaborazione = this.intervento.IdElaborazione;
                model.OreMacchina1 = value.ToString();
                model.CL.ValoreTotale[1] = value;
                PopUpManager.CloseOldPopUp();
                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
                SetPulisci1Enabled();
                return;
            };
        }
        /// <summary>
        /// Same flow as OreMacchina0_Clicked, for slot index 2.
        /// </summary>
        public void OreMacchina2_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            PopUpTastierinoNumericoView pnev = new PopUpTastierinoNumericoView(model.OreMacchina2, true, false) { WidthRequest = 400, HeightRequest = 400 };
            PopUpManager.OpenOldPopUp(pnev);
            pnev.Conferma += (sender1, e1) =>
            {
                if (!decimal.TryParse(sender1 as string, out decimal value)) return;
                model.CL.IdIntervento = this.intervento.PKRecord.Id;
                model.CL.ProgressivoElaborazione = this.intervento.ProgressivoElaborazione;
                model.CL.IdElaborazione = this.intervento.IdElaborazione;
                model.OreMacchina2 = value.ToString();
                model.CL.ValoreTotale[2] = value;
                PopUpManager.CloseOldPopUp();
                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
                SetPulisci2Enabled();
                return;

            };
        }
        /// <summary>
        /// Same flow as OreMacchina0_Clicked, for slot index 3.
        /// </summary>
        public void OreMacchina3_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            PopUpTastierinoNumericoView pnev = new PopUpTastierinoNumericoView(model.OreMacchina3, true, false) { WidthRequest = 400, HeightRequest = 400 };
            PopUpManager.OpenOldPopUp(pnev);
            pnev.Conferma += (sender1, e1) =>
            {
                if (!decimal.TryParse(sender1 as string, out decimal value)) return;
                model.CL.IdIntervento = this.intervento.PKRecord.Id;
                model.CL.ProgressivoElaborazione = this.intervento.ProgressivoElaborazione;
                model.CL.IdElaborazione = this.intervento.IdElaborazione;
                model.OreMacchina3 = value.ToString();
                model.CL.ValoreTotale[3] = value;
                PopUpManager.CloseOldPopUp();
                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
                SetPulisci3Enabled();
                return;
            };
        }
        /// <summary>
        /// Same flow for slot index 4; the display string is set before the keys, which has no
        /// effect because every step runs before the save.
        /// </summary>
        public void OreMacchina4_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            PopUpTastierinoNumericoView pnev = new PopUpTastierinoNumericoView(model.OreMacchina4, true, false) { WidthRequest = 400, HeightRequest = 400 };
            PopUpManager.OpenOldPopUp(pnev);
            pnev.Conferma += (sender1, e1) =>
            {
                if (!decimal.TryParse(sender1 as string, out decimal value)) return;
                model.OreMacchina4 = value.ToString();
                model.CL.IdIntervento = this.intervento.PKRecord.Id;
                model.CL.ProgressivoElaborazione = this.intervento.ProgressivoElaborazione;
                model.CL.IdElaborazione = this.intervento.IdElaborazione;
                model.CL.ValoreTotale[4] = value;
                PopUpManager.CloseOldPopUp();
                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
                SetPulisci4Enabled();
                return;
            };
        }

        /// <summary>
        /// Enables the clear button unless the slot reads exactly "0". Because the test ORs a text
        /// check with a numeric check, "5" gives true, "0" gives false, and "0.00" gives true,
        /// since its text differs from "0" even though its value is zero.
        /// </summary>
        public void SetPulisci0Enabled()
        {
            // Decimal.Parse throws on null or non-numeric text, so the slot strings must always
            // hold a decimal.
            decimal myValue = Decimal.Parse(model.OreMacchina0);
            if (model.OreMacchina0 != "0" || myValue != 0.0M)
            {
                model.IsBottonePulisci0Enabled = true;
            }
            else
            {
                model.IsBottonePulisci0Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as SetPulisci0Enabled, for slot 1.
        /// </summary>
        public void SetPulisci1Enabled()
        {
            decimal myValue = Decimal.Parse(model.OreMacchina1);
            if (model.OreMacchina1 != "0" || myValue != 0.0M)
            {
                model.IsBottonePulisci1Enabled = true;
            }
            else
            {
                model.IsBottonePulisci1Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as SetPulisci0Enabled, for slot 2.
        /// </summary>
        public void SetPulisci2Enabled()
        {
            decimal myValue = Decimal.Parse(model.OreMacchina2);
            if (model.OreMacchina2 != "0" || myValue != 0.0M)
            {
                model.IsBottonePulisci2Enabled = true;
            }
            else
            {
                model.IsBottonePulisci2Enabled = false;
            }
        }

        /// <summary>
        /// Same rule as SetPulisci0Enabled, for slot 3.
        /// </summary>
        public void SetPulisci3Enabled()
        {
            decimal myValue = Decimal.Parse(model.OreMacchina3);
            if (model.OreMacchina3 != "0" || myValue != 0.0M)
            {
                model.IsBottonePulisci3Enabled = true;
            }
            else
            {
                model.IsBottonePulisci3Enabled = false;
            }
        }

        /// <summary>
        /// Same rule for slot 4; the operands of the OR are swapped, which gives the same result.
        /// </summary>
        public void SetPulisci4Enabled()
        {
            decimal myValue = Decimal.Parse(model.OreMacchina4);
            if (myValue != 0.0M || model.OreMacchina4 != "0")
            {
                model.IsBottonePulisci4Enabled = true;
            }
            else
            {
                model.IsBottonePulisci4Enabled = false;
            }
        }

        /// <summary>
        /// Resets slot 0 to the text "0" and the value zero. It disables the button directly
        /// instead of calling SetPulisci0Enabled, and then saves CL as it stands.
        /// </summary>
        public void Pulisci0_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            model.OreMacchina0 = "0";
            decimal valore = 0.0M;
            model.CL.ValoreTotale[0] = valore;
            model.IsBottonePulisci0Enabled = false;
            Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
        }

        /// <summary>
        /// Same reset and immediate save as Pulisci0_Clicked, for slot 1.
        /// </summary>
        public void Pulisci1_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            model.OreMacchina1 = "0";
            decimal valore = 0.0M;
            model.CL.ValoreTotale[1] = valore;
            model.IsBottonePulisci1Enabled = false;
            Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
        }

        /// <summary>
        /// Same reset and immediate save as Pulisci0_Clicked, for slot 2.
        /// </summary>
        public void Pulisci2_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            model.OreMacchina2 = "0";
            decimal valore = 0.0M;
            // Setting the flag before the array entry changes nothing, because both steps finish
            // before the save.
            model.IsBottonePulisci2Enabled = false;
            model.CL.ValoreTotale[2] = valore;
            Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
        }

        /// <summary>
        /// Same reset and immediate save as Pulisci0_Clicked, for slot 3.
        /// </summary>
        public void Pulisci3_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            model.OreMacchina3 = "0";
            decimal valore = 0.0M;
            model.CL.ValoreTotale[3] = valore;
            model.IsBottonePulisci3Enabled = false;
            Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
        }

        /// <summary>
        /// Same reset and immediate save as Pulisci0_Clicked, for slot 4.
        /// </summary>
        public void Pulisci4_Clicked(object sender, EventArgs e)
        {
            if (!this.intervento.IsEditabile) return;
            model.OreMacchina4 = "0";
            decimal valore = 0.0M;
            model.CL.ValoreTotale[4] = valore;
            model.IsBottonePulisci4Enabled = false;
            Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
        }

        /// <summary>
        /// Edits the internal note in a popup; this gate reads IsEditabile through model.intervento
        /// rather than the view's own field.
        /// </summary>
        public void NotaInternaClicked(object sender, EventArgs e)
        {
            if (!model.intervento.IsEditabile) return;
            // The popup is built without a note argument; its title and text are filled in through
            // its model after it opens.
            PopUpNotaXInterventoView pnev = new PopUpNotaXInterventoView(null, false, false, true, false) { WidthRequest = 500, HeightRequest = 200 };
            PopUpManager.OpenOldPopUp(pnev);
            pnev.model.lbTitoloNota = "Nota";
            pnev.model.NotaIntervento = model.NotaInterna;
            // Cancel only closes the popup, so the model and CL keep their previous note.
            pnev.Annulla += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };

            pnev.Conferma += (sender1, e1) =>
            {
                // On confirm the edited text goes to both the displayed NotaInterna and CL.Nota,
                // with the same key stamping as the slot handlers. Here CL is saved before the
                // popup closes, the reverse of the keypad handlers.
                model.NotaInterna = pnev.model.NotaIntervento;
                model.CL.IdIntervento = this.intervento.PKRecord.Id;
                model.CL.ProgressivoElaborazione = this.intervento.ProgressivoElaborazione;
                model.CL.IdElaborazione = this.intervento.IdElaborazione;

                model.CL.Nota = model.NotaInterna;
                Login.BraneLio.BLL.GestioneAssistenzaTecnica.InsertOrUpdateCentriDiLavoro(Login.BraneLio.Ambiente.ambienteCorrente, model.CL);
                PopUpManager.CloseOldPopUp();
                return;
            };
        }

        /// <summary>
        /// Only shows a success message; the values were already written by the slot, clear and
        /// note handlers as they changed, so nothing is saved here.
        /// </summary>
        public void Salva_Clicked(object sender, EventArgs e)
        {
            PopUpMessaggioErroreView pmedv = new PopUpMessaggioErroreView() { WidthRequest = 300, HeightRequest = 300 };
            PopUpManager.OpenOldPopUp(pmedv);
            pmedv.model.lbMessaggio = "Salvataggio riuscito con successo";
            // Closing the message popup is the only action taken on dismissal.
            pmedv.eventoChiudi += (sender1, e1) =>
            {
                PopUpManager.CloseOldPopUp();
                return;
            };
        }
    }
}
