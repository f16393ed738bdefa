/*
 * Lets the user fill in one RigaCosto for an intervention, in hours mode when isListaOre is set
 * and in expense mode otherwise, and saves it through GestioneAssistenzaTecnica. Each field
 * handler opens a popup through PopUpManager, subscribes to its confirm and close events, writes
 * the choice into the shared model as text, closes the popup and calls SetConfermaVisibile.
 * ConfermaClicked reads the model back, parses numbers and dates, looks the chosen tariff up
 * again, saves the line and raises eventoOk. Every handler dereferences model, so the host must
 * set it, together with isListaOre, isModifica and idRigaSelezionata, before any button is
 * pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpInserimentoCostiView : ContentView, IIdentity
    {
        public InterventoAssTec intervento;
        /// <summary>
        /// Fixed identifier required by IIdentity; the view passes itself to
        /// TranslateHelper.GetLabel when it fetches popup titles.
        /// </summary>
        public string MyMBId => "PopUpInserimentoCostiView";
        public PopUpInserimentoCostiModel model { get; set; }
        /// <summary>
        /// Switches every handler between hours mode and expense mode: it decides which cost types
        /// are offered, which tariff list is read, and whether dates or an amount are required.
        /// </summary>
        public bool isListaOre;
        /// <summary>
        /// When set, TipoSpesaClicked and TariffaClicked return at once, so type and tariff stay
        /// fixed, and ConfermaClicked copies idRigaSelezionata into IdRiga.
        /// </summary>
        public bool isModifica;
        public int idRigaSelezionata;

        /// <summary>
        /// Rebuilt on each confirm and passed by ref to InsertOrUpdateRigaCosto, so the call may
        /// replace the instance held here.
        /// </summary>
        private RigaCosto rigaCosto;

        /// <summary>
        /// Both events are raised with a null sender and null arguments, so handlers cannot read
        /// data from them.
        /// </summary>
        public event EventHandler eventoChiudi;
        public event EventHandler eventoOk;

        public PopUpInserimentoCostiView()
        {
            InitializeComponent();

        }
        void ChiudiClicked(object sender, EventArgs e)
        {
            if (eventoChiudi != null)
                eventoChiudi(null, null);
        }

        /// <summary>
        /// The tariff is found again by code with First(), which throws if no tariff matches;
        /// SetConfermaVisibile requires Tariffa, and Tariffa is always set together with
        /// codiceTipoTariffa. In hours mode ImportoSpesa is left unset; in expense mode the dates
        /// are.
        /// </summary>
        public void ConfermaClicked(object sender, EventArgs e)
        {
            TariffaDiSpesa tdsSelected = new TariffaDiSpesa();
            rigaCosto = new RigaCosto();

            if (isListaOre)
            {
                // Hours lines always use the configured hours cost type code; only the description
                // comes from the model.
                rigaCosto.TipoSpesa = new CoppiaValori(Ambiente.ambienteCorrente.ParametriDAL.CodiceTipoSpesaXInserimentoOreAssTec, model.VoceDiSpesa);
                // DataInizio and DataFine hold text made with ToString("d"), so Parse reads them
                // back only under the same culture. Parse throws on an empty string, so
                // SetConfermaVisibile requires both dates in hours mode.
                rigaCosto.DataInizio = DateTime.Parse(model.DataInizio);
                rigaCosto.DataFine = DateTime.Parse(model.DataFine);
                tdsSelected = GestioneAssistenzaTecnica.GetListaTariffeDettagliata(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.ParametriDAL.CodiceTipoSpesaXInserimentoOreAssTec).Where(x => x.CodiceTariffaDiSpesa == model.codiceTipoTariffa).First();
                rigaCosto.TariffaDiSpesa = tdsSelected;
            }
            else
            {
                rigaCosto.TipoSpesa = new CoppiaValori(model.CodiceTipoSpesa, model.VoceDiSpesa);
                // Importo is written only as decimal.ToString() text from the keypad or from a
                // tariff default, so Parse reads it under the same culture.
                rigaCosto.ImportoSpesa = decimal.Parse(model.Importo);
                tdsSelected = GestioneAssistenzaTecnica.GetListaTariffeDettagliata(Ambiente.ambienteCorrente, model.CodiceTipoSpesa).Where(x => x.CodiceTariffaDiSpesa == model.codiceTipoTariffa).First();
                rigaCosto.TariffaDiSpesa = tdsSelected;
            }


            rigaCosto.Qta = decimal.Parse(model.Quantita);

            rigaCosto.Nota = model.Note;
            rigaCosto.IdElaborazione = model.intervento.IdElaborazione;
            rigaCosto.ProgressivoElaborazione = model.intervento.ProgressivoElaborazione;
            rigaCosto.IsEscluso = model.isEsclusioneSpesaChecked;
            // In new-line mode IdRiga keeps the default of a fresh RigaCosto.
            if (isModifica)
            {
                rigaCosto.IdRiga = idRigaSelezionata;
            }

            GestioneAssistenzaTecnica.InsertOrUpdateRigaCosto(Ambiente.ambienteCorrente, ref rigaCosto);

            // eventoOk is raised only after the save call returns; an exception from a parse or
            // from the lookup stops it.
            if (eventoOk != null)
            {
                eventoOk(null, null);
            }
        }

        public void TipoSpesaClicked(object sender, EventArgs e)
        {

            if (isModifica) return;


            List<CoppiaValori> lstOrigine;
            if (isListaOre)
            {
                // Hours mode keeps only the hours cost type, so the list offers a single entry;
                // expense mode below drops that same code.
                lstOrigine = GestioneAssistenzaTecnica.GetListaTipiCosto(Ambiente.ambienteCorrente, true, true);
                lstOrigine = lstOrigine.Where(x => x.Codice == Ambiente.ambienteCorrente.ParametriDAL.CodiceTipoSpesaXInserimentoOreAssTec).ToList();
            }
            else
            {
                lstOrigine = GestioneAssistenzaTecnica.GetListaTipiCosto(Ambiente.ambienteCorrente, false, true);
                lstOrigine = lstOrigine.Where(x => x.Codice != Ambiente.ambienteCorrente.ParametriDAL.CodiceTipoSpesaXInserimentoOreAssTec).ToList();
            }

            PopUpGenericoView popUpGenerico = new PopUpGenericoView(TranslateHelper.GetLabel(this, "SelezionaTipiSpesa"), new CoppiaValori(), lstOrigine) { WidthRequest = 400, HeightRequest = 400 };


            PopUpManager.OpenOldPopUp(popUpGenerico);
            // The handlers are attached after the popup opens and run only when the user picks or
            // closes, so the order does not matter.
            popUpGenerico.eventoOk += (object sender1, EventArgs e1) =>
            {
                // In expense mode tariffs depend on the cost type, so picking a different type
                // clears the tariff; the confirm button then stays hidden until a new tariff is
                // chosen. Hours mode always reads tariffs for the hours code, so nothing is
                // cleared.
                if (!isListaOre && model.CodiceTipoSpesa != (sender1 as CoppiaValori).Codice)
                {
                    model.codiceTipoTariffa = null;
                    model.Tariffa = null;
                }
                model.VoceDiSpesa = (sender1 as CoppiaValori).Descrizione;
                model.CodiceTipoSpesa = (sender1 as CoppiaValori).Codice;



                SetConfermaVisibile();

                PopUpManager.CloseOldPopUp();
            };
            popUpGenerico.eventoChiudi += (object sender1, EventArgs e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        public void TariffaClicked(object sender, EventArgs e)
        {



            // In expense mode the tariff list is read for model.CodiceTipoSpesa, so a cost type
            // should be chosen before this popup is opened.
            if (isModifica) return;


            List<TariffaDiSpesa> listaTipiTariffe = new List<TariffaDiSpesa>();
            List<CoppiaValori> lstCoppiaValori = new List<CoppiaValori>();
            if (isListaOre)
            {
                listaTipiTariffe = GestioneAssistenzaTecnica.GetListaTariffeDettagliata(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.ParametriDAL.CodiceTipoSpesaXInserimentoOreAssTec);
            }
            else
            {

                listaTipiTariffe = GestioneAssistenzaTecnica.GetListaTariffeDettagliata(Ambiente.ambienteCorrente, model.CodiceTipoSpesa);

            }

            // Tariffs are turned into code and description pairs, the only shape that
            // PopUpGenericoView displays.
            foreach (var item in listaTipiTariffe)
            {
                CoppiaValori cp = new CoppiaValori();
                cp.Codice = item.CodiceTariffaDiSpesa;
                cp.Descrizione = item.Descrizione;
                lstCoppiaValori.Add(cp);
            }
            PopUpGenericoView popUpGenerico = new PopUpGenericoView(TranslateHelper.GetLabel(this, "SelezionaTariffa"), new CoppiaValori(), lstCoppiaValori) { WidthRequest = 400, HeightRequest = 400 };
            PopUpManager.OpenOldPopUp(popUpGenerico);
            popUpGenerico.eventoOk += (object sender1, EventArgs e1) =>
            {
                model.codiceTipoTariffa = (sender1 as CoppiaValori).Codice;
                model.Tariffa = (sender1 as CoppiaValori).Descrizione;

                // Called once after the tariff is stored and again after the defaults are copied,
                // so the final state includes the defaulted quantity and amount.
                SetConfermaVisibile();

                TariffaDiSpesa tdsSelected;

                // Looks the tariff up in the list shown in the popup, so the chosen code is always
                // present there.
                tdsSelected = listaTipiTariffe.Where(x => x.CodiceTariffaDiSpesa == model.codiceTipoTariffa).First();

                // A default overwrites the current quantity only when its text form is not empty.
                // The same rule holds for the amount below.
                if (!string.IsNullOrEmpty(tdsSelected.QtaDiDefault.ToString()))
                {
                    model.Quantita = tdsSelected.QtaDiDefault.ToString();
                }



                if (!string.IsNullOrEmpty(tdsSelected.ImportoDiDefault.ToString()))
                {

                    model.Importo = tdsSelected.ImportoDiDefault.ToString();
                }
                SetConfermaVisibile();



                PopUpManager.CloseOldPopUp();
            };
            popUpGenerico.eventoChiudi += (object sender1, EventArgs e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        public void EsclusioneSpesa_Clicked(object sender, EventArgs e)
        {

            // The flag is written back with the value it already holds in either branch;
            // ConfermaClicked copies it into IsEscluso.
            if (model.isEsclusioneSpesaChecked)
            {
                model.isEsclusioneSpesaChecked = true;
                return;

            }
            model.isEsclusioneSpesaChecked = false;


        }
        public void DataInizio_Clicked(object sender, EventArgs e)
        {
            // The calendar opens at the planning start date of the intervention. The DateTime is
            // kept for the order check in DataFine_Clicked, and the short date text is kept for
            // display and for the parse on confirm.
            PopUpCalendario popUpDtInizio = new PopUpCalendario("Data inizio", model.intervento.DataInzizioPianificazione, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(popUpDtInizio);
            popUpDtInizio.ClickedOk += (object senderP, EventArgs eP) =>
            {
                model.DaDataSelected = (DateTime)senderP;
                model.DataInizio = model.DaDataSelected.ToString("d");
                PopUpManager.CloseOldPopUp();
                SetConfermaVisibile();
            };

            popUpDtInizio.ClickedChiudi += (object senderP, EventArgs eP) =>
            {
                PopUpManager.CloseOldPopUp();
            };
        }

        public void DataFine_Clicked(object sender, EventArgs e)
        {

            // This calendar also opens at the planning start date.
            PopUpCalendario popUpDtFine = new PopUpCalendario(TranslateHelper.GetLabel(this, "DataFine"), model.intervento.DataInzizioPianificazione, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(popUpDtFine);
            popUpDtFine.ClickedOk += (object senderP, EventArgs eP) =>
                {
                    model.ADataSelected = (DateTime)senderP;
                    model.DataFine = model.ADataSelected.ToString("d");

                    // The end date is stored even when it is earlier than the start. Only an error
                    // popup is shown, and SetConfermaVisibile does not compare the two dates, so
                    // such a line can still be confirmed.
                    if (model.DaDataSelected > model.ADataSelected)
                    {
                        PopUpMessaggioErroreView popUpMessageError = new PopUpMessaggioErroreView() { WidthRequest = 400, HeightRequest = 200 };
                        PopUpManager.OpenOldPopUp(popUpMessageError);
                        popUpMessageError.eventoChiudi += (object sender1, EventArgs e1) =>
                       {
                           PopUpManager.CloseOldPopUp();
                       };


                    }
                    PopUpManager.CloseOldPopUp();

                    SetConfermaVisibile();


                };
            popUpDtFine.ClickedChiudi += (object senderP, EventArgs eP) =>
            {
                PopUpManager.CloseOldPopUp();
            };

        }

        private void EntryNota_TextChanged(object sender, EventArgs e)
        {
            // A null text is ignored, so Note keeps its last non-null value.
            if ((sender as Editor).Text != null)
            {
                model.Note = (sender as Editor).Text;
            }
        }

        public void ValoreClicked(object sender, EventArgs e)
        {

            PopUpTastierinoNumericoView popUpTast = new PopUpTastierinoNumericoView(model.Importo, true, false) { WidthRequest = 400, HeightRequest = 400 };

            PopUpManager.OpenOldPopUp(popUpTast);

            // The sender is the typed text. Input that is not a decimal leaves the model unchanged
            // and the keypad open. Valid input is stored in normalised form, e.g. "007" is parsed
            // to 7 and stored as "7".
            popUpTast.Conferma += (s, e2) =>
            {
                decimal res;
                if (!decimal.TryParse(s as string, out res))
                    return;

                model.Importo = res.ToString();
                SetConfermaVisibile();
                PopUpManager.CloseOldPopUp();
            };
        }
        public void QuantitaClicked(object sender, EventArgs e)
        {



            // The same keypad flow as ValoreClicked. It ensures that Quantita always holds text
            // that decimal.Parse in ConfermaClicked accepts.
            PopUpTastierinoNumericoView popUpTast = new PopUpTastierinoNumericoView(model.Quantita, true, false) { WidthRequest = 400, HeightRequest = 400 };

            PopUpManager.OpenOldPopUp(popUpTast);

            popUpTast.Conferma += (s, e2) =>
            {
                decimal res;
                if (!decimal.TryParse(s as string, out res))
                    return;

                model.Quantita = res.ToString();
                SetConfermaVisibile();
                PopUpManager.CloseOldPopUp();
            };
        }

        #region Utilities
        /// <summary>
        /// Hours lines need quantity, type, tariff and both dates. Expense lines need quantity,
        /// type, tariff and an amount. Dates are not checked in expense mode.
        /// </summary>
        public void SetConfermaVisibile()
        {

            // For example, in hours mode with quantity "2", a type, a tariff and a start date but
            // no end date, the button stays hidden. It appears once the end date is picked.
            if (isListaOre)
            {
                if (!String.IsNullOrEmpty(model.Quantita) && !String.IsNullOrEmpty(model.VoceDiSpesa) && !String.IsNullOrEmpty(model.Tariffa) && !String.IsNullOrEmpty(model.DataInizio) && !String.IsNullOrEmpty(model.DataFine))
                {
                    model.IsButtonConfermaVisibile = true;
                }
                else
                {
                    model.IsButtonConfermaVisibile = false;
                }

            }
            else if (!isListaOre)
            {
                if (!String.IsNullOrEmpty(model.Quantita) && !String.IsNullOrEmpty(model.VoceDiSpesa) && !String.IsNullOrEmpty(model.Tariffa) && !String.IsNullOrEmpty(model.Importo))
                {
                    model.IsButtonConfermaVisibile = true;
                }
                else
                {
                    model.IsButtonConfermaVisibile = false;
                }
            }

        }
        #endregion


    }
}
