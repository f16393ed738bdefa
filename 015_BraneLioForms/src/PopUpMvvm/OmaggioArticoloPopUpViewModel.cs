/*
 * A popup view model that lets the user turn an order line into a free gift, change its quantity
 * with plus and minus commands, and type an extra description for it. The constructor works on the
 * object returned by the line's Clone() rather than on the instance passed in, and every edit
 * lands on that copy. Quantity changes flow from the Piu and Meno commands into ModificaQuantita,
 * which asks GestioneDocumento to validate the new value and then either applies it with a price
 * recalculation or shows an alert. Toggling IsOmaggioApplicato rewrites the line's type, pricing
 * and quantity, and setting DescrizioneAggiuntive splits the text into fixed-length description
 * rows on the line.
 */
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using static Login.BraneLio.Ambiente;

namespace BraneLio.Forms.PopUpMvvm
{
    public class OmaggioArticoloPopUpViewModel : UtilityMvvm.PopUp.PopUpBaseViewModel
    {
        #region Members

        /// <summary>
        /// Order header given to the constructor and never reassigned; it feeds quantity
        /// validation, price recalculation, the row-type lookup by document causal and the price
        /// list lookup.
        /// </summary>
        private TestataOrdine _testataOrdine;

        /// <summary>
        /// Backing field for the cloned line; ModificaQuantita and ApplyOmaggioToggled change its
        /// members in place.
        /// </summary>
        private RigaOrdine _rigaOrdine;

        /// <summary>
        /// The constructor sets this directly from the line instead of going through the setter, so
        /// ApplyOmaggioToggled does not run when the popup opens.
        /// </summary>
        private bool _isOmaggioApplicato;

        /// <summary>
        /// Set directly in the constructor for the same reason, so opening the popup does not
        /// rebuild the description rows.
        /// </summary>
        private string _descrizioneAggiuntive;

        /// <summary>
        /// Read once per instance; when true a gift line keeps working plus and minus controls, and
        /// when false a gift line is locked at the quantity set by ApplyOmaggioToggled.
        /// </summary>
        private readonly bool _isOmaggioLibero = ambienteCorrente.ParametriDAL.IsOmaggioLibero;

        /// <summary>
        /// Only consulted when gifts are free: false makes the gift step 1, true makes it the
        /// minimum packaging.
        /// </summary>
        private readonly bool _isQtaPerOmaggioLibero = ambienteCorrente.ParametriDAL.IsQtaPerOmaggioLibero;

        #endregion

        #region Constructor

        /// <summary>
        /// rigaOrdine is dereferenced by Clone(), so it must not be null.
        /// </summary>
        public OmaggioArticoloPopUpViewModel(TestataOrdine testataOrdine, RigaOrdine rigaOrdine, bool isSoloDescrizioneAggiuntiva, int width = 650, int height = 450)
        {
            _testataOrdine = testataOrdine;
            // Assigning through the property rather than the field raises all the derived-property
            // notifications for the copy.
            RigaOrdine = rigaOrdine.Clone() as RigaOrdine;
            IsSoloDescrizioneAggiuntiva = isSoloDescrizioneAggiuntiva;

            WidthRequest = width;
            HeightRequest = height;

            _isOmaggioApplicato = this.RigaOrdine.IsRigaOmaggio;
            if (this.RigaOrdine.DescrizioniAggiuntive != null && this.RigaOrdine.DescrizioniAggiuntive.Any())
            {
                // Rows are joined with no separator, for example rows "ABC" and "DEF" give
                // "ABCDEF", which matches how AggiornaDescrizioniAggiuntive cuts the text back
                // into fixed-length rows.
                _descrizioneAggiuntive = String.Join("", this.RigaOrdine.DescrizioniAggiuntive.Select(i => i.Descrizione));
            }

            // Both commands take no parameter and call the handlers below.
            Piu = new Command(RigaOrdine_PiuPressed);
            Meno = new Command(RigaOrdine_MenoPressed);
        }

        #endregion

        #region Properties

        #region Data Properties

        public bool IsSoloDescrizioneAggiuntiva { get; set; }

        #endregion
        
        #region Settings Properties

        public string TitlePopUp
        {
            get
            {
                // The title key depends on whether the popup is in description-only mode.
                return TranslateHelper.GetLabel("OmaggioArticoloPopUp", IsSoloDescrizioneAggiuntiva ? "DesrcizioneAggiuntiva" : "GestioneOmaggio");
            }
        }

        /// <summary>
        /// Reassigning the line, even with the same instance as ModificaQuantita does, refreshes
        /// each derived property named in the setter.
        /// </summary>
        public RigaOrdine RigaOrdine
        {
            get
            {
                return _rigaOrdine;
            }
            set
            {
                _rigaOrdine = value;

                RaisePropertyChanged(nameof(RigaOrdine));
                RaisePropertyChanged(nameof(ImmagineDisponibilita));
                RaisePropertyChanged(nameof(IsSemaforoDisponibilitaVisible));
                RaisePropertyChanged(nameof(IsDisponibilitaVisible));
                RaisePropertyChanged(nameof(IsScontoAttivo));
                RaisePropertyChanged(nameof(ValoreRiga));
                RaisePropertyChanged(nameof(IsMenoVisible));
                RaisePropertyChanged(nameof(IsPiuVisible));
                RaisePropertyChanged(nameof(LabelQuantita));
                RaisePropertyChanged(nameof(IsRigaOrdineGestioneTagliaColore));
                RaisePropertyChanged(nameof(IsConfermaVisible));
            }
        }

        public string ImmagineDisponibilita
        {
            get
            {
                return GestioneDocumento.GetPathImageSemaforoDisponibilita(ambienteCorrente, RigaOrdine);
            }
        }


        public bool IsSemaforoDisponibilitaVisible
        {
            get
            {
                return GestioneDocumento.IsVisibileSemaforoDisponibilita(ambienteCorrente, RigaOrdine);
            }
        }

        public bool IsDisponibilitaVisible
        {
            get
            {
                return GestioneDocumento.IsVisibileDisponibilitaRigaOrdine(ambienteCorrente, RigaOrdine);
            }
        }

        public bool IsScontoAttivo
        {
            get
            {
                // Always false, so any discount display bound to it stays off.
                return false;
            }
        }

        public decimal ValoreRiga
        {
            get
            {
                // Example: quantity 3 times a net display price of 2.50 gives 7.50.
                return RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
            }
        }

        public bool IsMenoVisible
        {
            get
            {
                // The same gift condition guards RigaOrdine_MenoPressed, so hiding the button and
                // ignoring the command agree.
                return GestioneDocumento.IsVisibileMeno_CambioQuantita(ambienteCorrente, RigaOrdine, true, false) && ((RigaOrdine.IsRigaOmaggio && _isOmaggioLibero) || !RigaOrdine.IsRigaOmaggio);
            }
        }

        public bool IsPiuVisible
        {
            get
            {
                return GestioneDocumento.IsVisibilePiu_CambioQuantita(ambienteCorrente, RigaOrdine, true) && ((RigaOrdine.IsRigaOmaggio && _isOmaggioLibero) || !RigaOrdine.IsRigaOmaggio);
            }
        }

        public string LabelQuantita
        {
            get
            {
                return GetLabelQuantitaByStato();
            }
        }

        /// <summary>
        /// Written only as a side effect of GetLabelQuantitaByStato, so it is current only after
        /// LabelQuantita has been read, and it raises no change notification of its own.
        /// </summary>
        public bool IsStatoArticoloEccezione { get; private set; }

        public bool IsRigaOrdineGestioneTagliaColore
        {
            get
            {
                return GestioneDocumento.IsVisibileTagliaColore_CambioQuantita(ambienteCorrente, RigaOrdine);
            }
        }

        public bool IsPrezzaturaMancante
        {
            get
            {
                // True only when a line exists, its net price is zero, it is not a gift, and the
                // parameters forbid adding lines with missing pricing.
                return RigaOrdine != null && (RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione == 0 && RigaOrdine.IsRigaOmaggio == false && ambienteCorrente.ParametriDAL.IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante == false);
            }
        }

        #region labels

        /// <summary>
        /// An article in an exception state with a non-empty state name gets the key
        /// "OmaggioArticoloPopUp." followed by that name; every other case falls back to the
        /// Quantita key.
        /// </summary>
        private string GetLabelQuantitaByStato()
        {
            if (RigaOrdine == null)
                return string.Empty;

            IsStatoArticoloEccezione = RigaOrdine.art.IsStatoArticoloEccezione;
            string label;
            if (IsStatoArticoloEccezione)
            {
                var statoEccezioneArticolo = RigaOrdine.art.GetStatoEccezioneArticolo();
                if (!string.IsNullOrEmpty(statoEccezioneArticolo))
                    label = TranslateHelper.GetLabel($"OmaggioArticoloPopUp.{statoEccezioneArticolo}");
                else
                    label = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Quantita");
            }
            else
                label = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Quantita");

            return label;
        }



        #endregion

        #endregion

        #region Command Properties

        public Command Piu { get; set; }

        public Command Meno { get; set; }

        #endregion

        #endregion

        #region Event Handlers

        private void RigaOrdine_PiuPressed()
        {
            if ((RigaOrdine.IsRigaOmaggio && _isOmaggioLibero) || !RigaOrdine.IsRigaOmaggio)
            {
                // Example: a free gift with IsQtaPerOmaggioLibero off steps by 1; any other line
                // steps by the minimum packaging, so with a packaging of 6 the quantity goes from
                // 0 to 6.
                decimal passo = RigaOrdine.IsRigaOmaggio && _isOmaggioLibero && !_isQtaPerOmaggioLibero ? 1 : GestioneDocumento.GetImballoMinimo(ambienteCorrente, RigaOrdine);
                // UnNonAbilitato and OkAbilitato both attempt the increase; an article running out
                // shows an alert and leaves the quantity unchanged; any other value does nothing.
                IsAbilitatoPiuReturnValues isAbilitatoPiu = GestioneDocumento.IsErrorePiu_CambioQuantitaRicerca(ambienteCorrente, RigaOrdine);
                switch (isAbilitatoPiu)
                {
                    case IsAbilitatoPiuReturnValues.UnNonAbilitato:
                        ModificaQuantita(RigaOrdine, RigaOrdine.QuantitaImputata + passo);
                        // Raised after the call whether or not ModificaQuantita accepted the
                        // quantity.
                        RaisePropertyChanged(nameof(IsMenoVisible));
                        break;
                    case IsAbilitatoPiuReturnValues.OkAbilitato:
                        ModificaQuantita(RigaOrdine, RigaOrdine.QuantitaImputata + passo);
                        RaisePropertyChanged(nameof(IsMenoVisible));
                        break;
                    case IsAbilitatoPiuReturnValues.OkAbilitatoArticoloInEsaurimento:
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("OmaggioArticoloPopUp.AttenzioneImpossibileInserireNelCarrello"),
                                                    TranslateHelper.GetLabel("OmaggioArticoloPopUp.ArticoloInEsaurimentoGiaInseritoNelCarrello"),
                                                    TranslateHelper.GetLabel("OmaggioArticoloPopUp.Ok"), 400, 250);
                        break;
                    default:
                        break;
                }

            }
        }

        /// <summary>
        /// Uses the same step as plus but skips the availability check; a result below zero is
        /// dropped by ModificaQuantita, for example quantity 4 with step 6 gives -2 and nothing
        /// changes.
        /// </summary>
        private void RigaOrdine_MenoPressed()
        {
            if ((RigaOrdine.IsRigaOmaggio && _isOmaggioLibero) || !RigaOrdine.IsRigaOmaggio)
            {
                decimal passo = RigaOrdine.IsRigaOmaggio && _isOmaggioLibero && !_isQtaPerOmaggioLibero ? 1 : GestioneDocumento.GetImballoMinimo(ambienteCorrente, RigaOrdine);
                ModificaQuantita(RigaOrdine, RigaOrdine.QuantitaImputata - passo);
                RaisePropertyChanged(nameof(IsMenoVisible));
            }
        }

        /// <summary>
        /// Negative quantities return silently. Ok applies the quantity, recalculates the price,
        /// reassigns the line and returns without an alert. Every other outcome reaches the alert
        /// at the end: OkArticoloInEsaurimento applies the quantity and still warns, the remaining
        /// cases leave the quantity unchanged, and an unlisted value shows an alert with an empty
        /// title and message.
        /// </summary>
        private void ModificaQuantita(RigaOrdine rigaOrdine, decimal quantita)
        {
            if (quantita < 0)
            {
                return;
            }

            string title = string.Empty;
            string message = string.Empty;

            ControlloQuantitaInseritaReturnValues controlloInserimentoQtaRigaOrdine = GestioneDocumento.ControlloQuantitaInserita(ambienteCorrente, _testataOrdine, rigaOrdine, quantita, null);
            switch (controlloInserimentoQtaRigaOrdine)
            {
                case ControlloQuantitaInseritaReturnValues.Ok:
                    rigaOrdine.QuantitaImputata = quantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(ambienteCorrente, _testataOrdine, rigaOrdine);
                    // Reassigning the line is what makes the view pick up the new quantity and
                    // price.
                    RigaOrdine = rigaOrdine;

                    return;
                case ControlloQuantitaInseritaReturnValues.OkArticoloInEsaurimento:
                    rigaOrdine.QuantitaImputata = quantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(ambienteCorrente, _testataOrdine, rigaOrdine);
                    RigaOrdine = rigaOrdine;

                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Attenzione");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.Abbinamento:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Attenzione");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.LaQuantitaInseritaNonECompatibileConLaPromoSel");
                    break;
                case ControlloQuantitaInseritaReturnValues.PromoConAnomalie:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Attenzione");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Lapromozionepresentaanomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloInEsaurimentoScorta:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Articoloinesaurimentoscorta");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloNuovo:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.ArticoloNuovo");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloStagionale:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.ArticoloStagionale");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.BloccoPerArticoloSuPrenotazione:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.ArticoloSuPrenotazione");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.ArticoloQuantitaMassima:
                    title = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Attenzione");
                    message = TranslateHelper.GetLabel("OmaggioArticoloPopUp.Laquantitainseritaemaggioredelladisponibilita");
                    break;
                case ControlloQuantitaInseritaReturnValues.KoIvaMancante:
                    title = "Attenzione! Impossibile Inserire Nel Carrello";
                    message = "L'IVA associata all'articolo non è presente in anagrafica";
                    break;
                default:
                    break;
            }

            // errore o avviso
            PopUpManager.OpenAlertPopUp(title, message, TranslateHelper.GetLabel("OmaggioArticoloPopUp.Ok"), 400, 250);
        }

        #endregion

        #region ViewModel Properties

        /// <summary>
        /// No equality check, so assigning the current value still reruns ApplyOmaggioToggled and
        /// its side effects on price and quantity.
        /// </summary>
        public bool IsOmaggioApplicato
        {
            get { return _isOmaggioApplicato; }
            set
            {
                _isOmaggioApplicato = value;
                RaisePropertyChanged(nameof(IsOmaggioApplicato));
                RaisePropertyChanged(nameof(LabelOmaggioApplicato));
                ApplyOmaggioToggled();
            }
        }

        public string DescrizioneAggiuntive
        {
            get { return _descrizioneAggiuntive; }
            set
            {
                // This check also stops the recursion from AggiornaDescrizioniAggiuntive:
                // whitespace "  " becomes "", the nested call sets "" again, and that assignment
                // is a no-op.
                if (_descrizioneAggiuntive != value)
                {
                    _descrizioneAggiuntive = value;
                    RaisePropertyChanged(nameof(DescrizioneAggiuntive));
                    AggiornaDescrizioniAggiuntive();
                }
            }
        }

        public string LabelOmaggioApplicato
        {
            get
            {
                return TranslateHelper.GetLabel("OmaggioArticoloPopUp", IsOmaggioApplicato ? "OmaggioApplicato" : "OmaggioNonApplicato");
            }
        }

        /// <summary>
        /// A line with IdRiga 0 shows the add-to-cart label, any other shows the confirm label.
        /// </summary>
        public string LabelConferma
        {
            get
            {
                return TranslateHelper.GetLabel(RigaOrdine.IdRiga == 0 ? "OmaggioArticoloPopUp.AggiungiAlCarrello" : "OmaggioArticoloPopUp.Conferma");
            }
        }

        public bool IsConfermaVisible
        {
            get
            {
                // An existing line needs at least the minimum packaging, a new line only more than
                // zero; with a packaging of 6 and quantity 3, an existing line hides the button
                // and a new line shows it.
                return (RigaOrdine.IdRiga != 0 && RigaOrdine.QuantitaImputata >= GestioneDocumento.GetImballoMinimo(ambienteCorrente, RigaOrdine)) || (RigaOrdine.IdRiga == 0 && RigaOrdine.QuantitaImputata > 0);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gift on sets the gift row type for the causal, zeroes discounts and price, and then
        /// either adds one step when quantity is 0 (free gifts) or forces quantity 1 without
        /// validation. Gift off restores the default row type, re-reads pricing from the price list
        /// for the header's customer at the current time, clears the description, and for non-free
        /// gifts resets quantity to 0 and adds one step back on existing lines.
        /// </summary>
        private void ApplyOmaggioToggled()
        {
            RigaOrdine.IsRigaOmaggio = this.IsOmaggioApplicato;
            if (this.IsOmaggioApplicato)
            {
                RigaOrdine.TipoRiga = GestioneDocumento.GetTipoRigaOmaggio(ambienteCorrente, _testataOrdine.PkDocDefinitivo.CausaleDocumento);
                RigaOrdine.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
                RigaOrdine.PrezzaturaImputata.PrezzoInValuta = 0;
                if (_isOmaggioLibero)
                {
                    if (RigaOrdine.QuantitaImputata == 0)
                        RigaOrdine_PiuPressed();
                }
                else
                {
                    RigaOrdine.QuantitaImputata = 1;
                }
            }
            else
            {
                RigaOrdine.TipoRiga = GestioneDocumento.GetTipoRigaDefaultXCausaleDocumento(ambienteCorrente, _testataOrdine.PkDocDefinitivo.CausaleDocumento);
                // Price is recomputed from QtaTotale and DateTime.Now, so the restored price can
                // differ from the one the line had before becoming a gift.
                RigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(ambienteCorrente, RigaOrdine.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, RigaOrdine.QtaTotale, true, _testataOrdine.IVATestata, null, null, _testataOrdine.GrigliaScontiTestata);
                // Going through the property clears the description rows on the line when any text
                // was present.
                DescrizioneAggiuntive = String.Empty;
                if (!_isOmaggioLibero)
                {
                    RigaOrdine.QuantitaImputata = 0;
                    if (RigaOrdine.IdRiga != 0)
                        RigaOrdine_PiuPressed();
                }
            }

            // These notifications are needed because the line's members were changed in place
            // without reassigning RigaOrdine.
            RaisePropertyChanged(nameof(IsScontoAttivo));
            RaisePropertyChanged(nameof(ValoreRiga));
            RaisePropertyChanged(nameof(IsMenoVisible));
            RaisePropertyChanged(nameof(IsPiuVisible));
            RaisePropertyChanged(nameof(LabelQuantita));
            RaisePropertyChanged(nameof(IsRigaOrdineGestioneTagliaColore));
            RaisePropertyChanged(nameof(IsConfermaVisible));
        }

        private void AggiornaDescrizioniAggiuntive()
        {
            // quantità massima da inserire per riga
            if (!String.IsNullOrWhiteSpace(DescrizioneAggiuntive))
            {
                // The row length must be greater than zero, since the text length is divided by it
                // below.
                int RigaMaxQuantity = RigaDescrizioneAggiuntiva.GetMaxLengthDescrizioneAggiuntiva(ambienteCorrente);

                List<RigaDescrizioneAggiuntiva> descrizioniAggiuntive = new List<RigaDescrizioneAggiuntiva>();
                // Example: text of 25 characters with a row length of 10 gives two full rows with
                // IdRiga 10 and 20, and the remainder of 5 becomes a row with IdRiga 30.
                int numeroRigheIntere = DescrizioneAggiuntive.Length / RigaMaxQuantity; // prelevo le righe complete
                for (int i = 0; i < numeroRigheIntere; i++)
                {
                    RigaDescrizioneAggiuntiva desc = new RigaDescrizioneAggiuntiva()
                    {
                        IdRiga = (i + 1) * 10,
                        Descrizione = DescrizioneAggiuntive.Substring(RigaMaxQuantity * i, RigaMaxQuantity),
                        TipoDescrizioneAggiuntiva = "O"
                    };

                    descrizioniAggiuntive.Add(desc);
                }

                // caso riga incompleta
                int charsRimasti = DescrizioneAggiuntive.Length % RigaMaxQuantity; // controllo se ci sono altri chars rimasti
                if (charsRimasti != 0)
                {
                    RigaDescrizioneAggiuntiva desc = new RigaDescrizioneAggiuntiva()
                    {
                        IdRiga = descrizioniAggiuntive.LastOrDefault()?.IdRiga + 10 ?? 10,
                        Descrizione = DescrizioneAggiuntive.Substring(DescrizioneAggiuntive.Length - charsRimasti, charsRimasti), // mi prendo quelli rimasti dalla fine della stringa
                        TipoDescrizioneAggiuntiva = "O"
                    };

                    descrizioniAggiuntive.Add(desc);
                }

                // The new list replaces any rows the line had before rather than appending to
                // them.
                RigaOrdine.IsRigaConDescrizioniAggiuntive = true;
                RigaOrdine.DescrizioniAggiuntive = descrizioniAggiuntive;
            }
            else
            {
                // Whitespace-only text is normalised to empty through the setter, and the line is
                // marked as having no description rows.
                DescrizioneAggiuntive = String.Empty;
                RigaOrdine.IsRigaConDescrizioniAggiuntive = false;
                RigaOrdine.DescrizioniAggiuntive = null;
            }
        }

        #endregion
    }
}
