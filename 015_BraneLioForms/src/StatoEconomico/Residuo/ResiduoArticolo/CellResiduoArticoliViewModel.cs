/*
 * Turns one grouped order row (RigaOrdineRaggruppata) into what a list cell displays: labels, five
 * quantity values, one style per quantity button, and a status image. The constructor reads
 * everything once, taking index 0 of the row's five value arrays and choosing each button's style
 * by whether its value is zero. It also sets visibility flags from ambienteCorrente.ParametriDAL.
 * After that, each of the five button commands sets its own IsSelected flag, clears the other
 * four, records its index in TipoArticoloSelezionatoDaBottone and raises ItemSelezionatoDaBottone.
 * SetSelezione picks a default button without raising the event, ResetSelezione rebuilds the
 * constructed state, and IsDisponibileDettaglioDocumento checks whether the current choice points
 * at a non-zero document value.
 */
using GalaSoft.MvvmLight;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using System;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo
{
    /// <summary>
    /// Selection state is kept in three places that the handlers below update together: the five
    /// IsSelected flags, the five Stile properties, and TipoArticoloSelezionatoDaBottone, which
    /// holds -1 once SetSelezione or ResetSelezione finds no button chosen.
    /// </summary>
    public class CellResiduoArticoliViewModel : ViewModelBase
    {
        /// <summary>
        /// Copied from the constructor argument and, being readonly, never reassigned afterwards.
        /// </summary>
        public readonly Guid ConversationId;

        /// <summary>
        /// Public mutable field holding the source row; its Testata and Riga are copied into
        /// TestataOrdine and RigaOrdine during construction, so reassigning this field later does
        /// not change them.
        /// </summary>
        public RigaOrdineRaggruppata RigaOrdineRaggruppata;

        /// <summary>
        /// Initializers run before the constructor body, so the label choice near the end of the
        /// constructor already sees this setting; it is read once per instance and not refreshed.
        /// </summary>
        public bool IsNumeroDocumentoEsterno { get; } = ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno;

        /// <summary>
        /// Defaults to true; unlike most properties here, its setter raises no PropertyChanged.
        /// </summary>
        public bool IsVisible
        {
            get;
            set;
        } = true;

        /// <summary>
        /// The constructor dereferences Riga, Riga.art, Testata, ClienteDoc, IndirizzoDoc and
        /// PkDocDefinitivo without null checks, so all of them must be present;
        /// isVisibileSoloArticoli only feeds IsVisibileRigaSeparazione.
        /// </summary>
        public CellResiduoArticoliViewModel(RigaOrdineRaggruppata rigaOrdineRaggruppata, bool isVisibileSoloArticoli, Guid conversationId)
        {
            RigaOrdineRaggruppata = rigaOrdineRaggruppata;
            IsVisibileRigaSeparazione = isVisibileSoloArticoli;
            ConversationId = conversationId;

            // When IsEvadibileInvisibile is true, both saldato flags end false; otherwise exactly
            // one is true, following IsVisibileSaldato. Example: IsVisibileSaldato false and
            // IsEvadibileInvisibile false give IsSaldatoVisibile false and IsSaldatoInvisibile
            // true.
            IsEvadibileInvisibile = ambienteCorrente.ParametriDAL.IsEvadibileInvisibile;  

            IsSaldatoVisibile = ambienteCorrente.ParametriDAL.IsVisibileSaldato && !IsEvadibileInvisibile;
            IsSaldatoInvisibile = !ambienteCorrente.ParametriDAL.IsVisibileSaldato && !IsEvadibileInvisibile;

            if (IsEvadibileInvisibile)
            {
                IsSaldatoVisibile = false;
                IsSaldatoInvisibile = false;
            }

            // The two flags are complements: only TipoRecord equal to ArticoloRaggruppato puts the
            // row in article mode, and every other record type is handled as a document row.
            IsGestioneArticolo = rigaOrdineRaggruppata.TipoRecord == (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato;
            IsGestioneDocumento = !(rigaOrdineRaggruppata.TipoRecord == (int)TipoRecordXListaArticoliRaggruppati.ArticoloRaggruppato);

            TestataOrdine = rigaOrdineRaggruppata.Testata;
            RigaOrdine = rigaOrdineRaggruppata.Riga;
            // In article mode the reference code is the article's internal code; otherwise it is
            // the string form of the header's PkDocDefinitivo.
            CodiceRiferimento = IsGestioneArticolo ? RigaOrdine.art.CodiceInterno : TestataOrdine.PkDocDefinitivo.ToString();

            // A document row whose five index-0 values are all zero gets IsRigaOmaggio set on the
            // RigaOrdine instance it came with; article rows are never marked here.
            if (IsGestioneDocumento && RigaOrdine.Valore[0] == 0 && RigaOrdine.ValoreQuantitaSaldata[0] == 0 && RigaOrdine.ValoreQuantitaBollettata[0] == 0 && RigaOrdine.ValoreQuantitaResidua[0] == 0 && RigaOrdine.ValoreQuantitaEvadibile[0] == 0)
                RigaOrdine.IsRigaOmaggio = true;

            LabelArticolo = RigaOrdine.art.Codice + " - " + RigaOrdine.art.Descrizione;

            // Only index 0 of each value array is used. Each button starts with one of two style
            // codes: the first when its value is non-zero, the second when it is zero. The third,
            // selected style code appears only once a button is chosen. Example: Valore[0] = 12
            // gives Ordinato the non-zero style, while ValoreQuantitaSaldata[0] = 0 gives Saldato
            // the zero style.
            ValoreOrdinato = RigaOrdine.Valore[0];
            if (ValoreOrdinato != 0)
                StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreSaldato = RigaOrdine.ValoreQuantitaSaldata[0];
            if (ValoreSaldato != 0)
                StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreConsegnato = RigaOrdine.ValoreQuantitaBollettata[0];
            if (ValoreConsegnato != 0)
                StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreResiduo = RigaOrdine.ValoreQuantitaResidua[0];
            if (ValoreResiduo != 0)
                StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreEvadibile = RigaOrdine.ValoreQuantitaEvadibile[0];
            if (ValoreEvadibile != 0)
                StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            // Status image from evadibile against residuo: 5 and 5 pick ball_green_300, 3 and 5
            // pick ball_yellow_72, 0 and 5 pick ball_red_300, while 0 and 0, or any negative
            // evadibile, fall to ball_gray_64.
            if (ValoreEvadibile > 0)
            {
                if (ValoreEvadibile == ValoreResiduo)
                    ImageSemaforo = "ball_green_300.png";
                else if (ValoreEvadibile < ValoreResiduo && ValoreEvadibile != 0)
                    ImageSemaforo = "ball_yellow_72.png";
            }
            else if (ValoreEvadibile == 0 && ValoreResiduo > 0)
            {
                ImageSemaforo = "ball_red_300.png";
            }
            else
            {
                ImageSemaforo = "ball_gray_64.png";
            }

            // Causale and number joined by " - ", so causale OC with number 15 gives "OC - 15".
            ChiaveDocumento = $"{TestataOrdine.PkDocDefinitivo.CausaleDocumento} - {TestataOrdine.PkDocDefinitivo.NumeroDocumento}";

            // Customer code, description and full address joined by " - " into one line.
            LabelRiferimentoCliente = TestataOrdine.ClienteDoc.Codice + " - " + TestataOrdine.ClienteDoc.Descrizione + " - " + TestataOrdine.IndirizzoDoc.IndirizzoCompleto;

            // "Riga" is a literal inside the interpolation, so IdRiga 3 yields "Riga - 3".
            RiferimentoRiga = $"{"Riga"} - {RigaOrdine.IdRiga}";

            // When IsGestitoAColori or IsGestitoATaglie is set, the unit text is the description
            // of the size whose Codice matches the row's CodiceTaglia. The null-conditional
            // operators leave it null when the lookup returns null or nothing matches; other
            // articles use art.UM directly.
            if (RigaOrdine.art.IsGestitoAColori || RigaOrdine.art.IsGestitoATaglie)
                RiferimentoUnitaMisura = ambienteCorrente.ArticoloDAL.GetListaTaglieXArticolo(RigaOrdine.art.CodiceInterno, false)?.FirstOrDefault(i => i.Codice == RigaOrdine.CodiceTaglia)?.Descrizione;
            else
                RiferimentoUnitaMisura = RigaOrdine.art.UM;

            // Joined with two spaces around the dash, unlike the single-space joins above. With
            // IsNumeroDocumentoEsterno on, DocumentoEsterno replaces ChiaveDocumento, e.g. "OC -
            // 15  -  Riga - 3" becomes the external number followed by "  -  Riga - 3".
            LabelRiferimentoDocumento = IsNumeroDocumentoEsterno ? TestataOrdine.DocumentoEsterno + "  -  " + RiferimentoRiga : ChiaveDocumento + "  -  " + RiferimentoRiga;

            // DateTime.MinValue on the row means it has no date of its own, so the header's
            // delivery date is used.
            DataConsegna = RigaOrdine.DataConsegna != DateTime.MinValue ? RigaOrdine.DataConsegna : TestataOrdine.DataConsegna;

            // The commands are created last, after every value and style their handlers compare
            // against has been set.
            OrdinatoCommand = new Command(SetSelectedOrdinato);
            SaldatoCommand = new Command(SetSelectedSaldato);
            ConsegnatoCommand = new Command(SetSelectedConsegnato);
            ResiduoCommand = new Command(SetSelectedResiduo);
            EvadibileCommand = new Command(SetSelectedEvadibile);
        }

        public bool IsGestioneArticolo { get; private set; }

        public bool IsGestioneDocumento { get; private set; }

        /// <summary>
        /// Notifies with a string literal rather than nameof, so renaming this property means
        /// updating the literal too.
        /// </summary>
        public bool IsVisibileRigaSeparazione { get => _isVisibileRigaSeparazione; set { _isVisibileRigaSeparazione = value; RaisePropertyChanged("IsVisibileRigaSeparazione"); } }

        /// <summary>
        /// Set by SetSelezione and cleared by ResetSelezione, independently of which quantity
        /// button is chosen.
        /// </summary>
        public bool IsSelected { get => _isSelected; set { _isSelected = value; RaisePropertyChanged(nameof(IsSelected)); } }

        public Command ShowImgArticolo { get; set; }

        public RigaOrdine RigaOrdine { get; private set; }

        public string LabelArticolo { get; private set; }

        /// <summary>
        /// The five value properties are snapshots of index 0 of the row's arrays, taken in the
        /// constructor and refreshed only by ResetSelezione; their setters raise no change
        /// notification.
        /// </summary>
        public decimal ValoreOrdinato { get; private set; }

        public decimal ValoreSaldato { get; private set; }

        public decimal ValoreConsegnato { get; private set; }

        public decimal ValoreResiduo { get; private set; }

        public decimal ValoreEvadibile { get; private set; }

        /// <summary>
        /// Holds one of four image file names chosen once in the constructor.
        /// </summary>
        public string ImageSemaforo { get; private set; }

        public string RiferimentoRiga { get; private set; }

        public string RiferimentoUnitaMisura { get; private set; }

        public TestataOrdine TestataOrdine { get; private set; }

        public string ChiaveDocumento { get; private set; }

        public string LabelRiferimentoCliente { get; private set; }

        public string LabelRiferimentoDocumento { get; private set; }

        public DateTime DataConsegna { get; private set; }

        public Command OrdinatoCommand { get; private set; }

        public Command SaldatoCommand { get; private set; }

        public Command ConsegnatoCommand { get; private set; }

        public Command ResiduoCommand { get; private set; }

        public Command EvadibileCommand { get; private set; }

        /// <summary>
        /// Each flag setter notifies the view, so a handler switching the selection raises five
        /// PropertyChanged events, one per flag.
        /// </summary>
        public bool IsSelectedOrdinato { get => _isSelectedOrdinato; set { _isSelectedOrdinato = value; RaisePropertyChanged(nameof(IsSelectedOrdinato)); } }

        public bool IsSelectedSaldato { get => _isSelectedSaldato; set { _isSelectedSaldato = value; RaisePropertyChanged(nameof(IsSelectedSaldato)); } }

        public bool IsSelectedConsegnato { get => _isSelectedConsegnato; set { _isSelectedConsegnato = value; RaisePropertyChanged(nameof(IsSelectedConsegnato)); } }

        public bool IsSelectedResiduo { get => _isSelectedResiduo; set { _isSelectedResiduo = value; RaisePropertyChanged(nameof(IsSelectedResiduo)); } }

        public bool IsSelectedEvadibile { get => _isSelectedEvadibile; set { _isSelectedEvadibile = value; RaisePropertyChanged(nameof(IsSelectedEvadibile)); } }

        /// <summary>
        /// 0 = Ordinato
        /// 1 = Saldato
        /// 2 = Consegnato
        /// 3 = Residuo
        /// 4 = Evadibile
        /// </summary>
        public int TipoArticoloSelezionatoDaBottone = 0;

        /// <summary>
        /// Raised only by the five button handlers, after TipoArticoloSelezionatoDaBottone has been
        /// updated so subscribers read the new choice; SetSelezione and ResetSelezione change the
        /// selection silently.
        /// </summary>
        public event EventHandler<EventArgs> ItemSelezionatoDaBottone;

        /// <summary>
        /// Tapping Ordinato while it is already selected does nothing and raises no event.
        /// Otherwise Ordinato's flag is set and the other four are cleared, and Ordinato gets the
        /// selected style code. The other four buttons are restyled from their values, which clears
        /// the selected style from whichever button held it before.
        /// </summary>
        void SetSelectedOrdinato()
        {
            if (!IsSelectedOrdinato)
            {
                IsSelectedOrdinato = true;
                IsSelectedSaldato = false;
                IsSelectedConsegnato = false;
                IsSelectedResiduo = false;
                IsSelectedEvadibile = false;

                StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextBiancoBorderNero(12B)");
                if (ValoreSaldato != 0)
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreConsegnato != 0)
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreResiduo != 0)
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreEvadibile != 0)
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                TipoArticoloSelezionatoDaBottone = 0;

                ItemSelezionatoDaBottone?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same steps as SetSelectedOrdinato, applied to Saldato, recording 1 before the event is
        /// raised.
        /// </summary>
        void SetSelectedSaldato()
        {
            if (!IsSelectedSaldato)
            {
                IsSelectedOrdinato = false;
                IsSelectedSaldato = true;
                IsSelectedConsegnato = false;
                IsSelectedResiduo = false;
                IsSelectedEvadibile = false;

                StileSaldato = StyleHelper.GetStileFromCodice("buttonTextBiancoBorderNero(12B)");
                if (ValoreOrdinato != 0)
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreConsegnato != 0)
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreResiduo != 0)
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreEvadibile != 0)
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                TipoArticoloSelezionatoDaBottone = 1;

                ItemSelezionatoDaBottone?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same steps for Consegnato, recording 2 before raising the event.
        /// </summary>
        void SetSelectedConsegnato()
        {
            if (!IsSelectedConsegnato)
            {
                IsSelectedOrdinato = false;
                IsSelectedSaldato = false;
                IsSelectedConsegnato = true;
                IsSelectedResiduo = false;
                IsSelectedEvadibile = false;

                StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextBiancoBorderNero(12B)");
                if (ValoreOrdinato != 0)
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreSaldato != 0)
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreResiduo != 0)
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreEvadibile != 0)
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                TipoArticoloSelezionatoDaBottone = 2;

                ItemSelezionatoDaBottone?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same steps for Residuo, recording 3 before raising the event.
        /// </summary>
        void SetSelectedResiduo()
        {
            if (!IsSelectedResiduo)
            {
                IsSelectedOrdinato = false;
                IsSelectedSaldato = false;
                IsSelectedConsegnato = false;
                IsSelectedResiduo = true;
                IsSelectedEvadibile = false;

                StileResiduo = StyleHelper.GetStileFromCodice("buttonTextBiancoBorderNero(12B)");
                if (ValoreOrdinato != 0)
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreSaldato != 0)
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreConsegnato != 0)
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreEvadibile != 0)
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                TipoArticoloSelezionatoDaBottone = 3;

                ItemSelezionatoDaBottone?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same steps for Evadibile, recording 4 before raising the event.
        /// </summary>
        void SetSelectedEvadibile()
        {
            if (!IsSelectedEvadibile)
            {
                IsSelectedOrdinato = false;
                IsSelectedSaldato = false;
                IsSelectedConsegnato = false;
                IsSelectedResiduo = false;
                IsSelectedEvadibile = true;

                StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextBiancoBorderNero(12B)");
                if (ValoreOrdinato != 0)
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreSaldato != 0)
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreConsegnato != 0)
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                if (ValoreResiduo != 0)
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                else
                    StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                TipoArticoloSelezionatoDaBottone = 4;

                ItemSelezionatoDaBottone?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Marks the cell selected. For document rows with no button chosen yet, it also picks the
        /// first non-zero value in the order Ordinato, Saldato, Consegnato, Residuo, Evadibile.
        /// Example: values 0, 5, 0, 2, 0 select Saldato and record 1, while all-zero values leave
        /// every flag false and record -1. No event is raised.
        /// </summary>
        public void SetSelezione()
        {
            IsSelected = true;

            if (!IsGestioneArticolo)
            {
                // Because of this guard, calling again while a button is already chosen changes
                // neither flags, styles nor the recorded choice; article rows skip the whole
                // block.
                if (!IsSelectedOrdinato && !IsSelectedSaldato && !IsSelectedConsegnato && !IsSelectedResiduo && !IsSelectedEvadibile)
                {
                    if (!IsSelectedOrdinato && ValoreOrdinato != 0)
                    {
                        IsSelectedOrdinato = true;
                        TipoArticoloSelezionatoDaBottone = 0;
                    }
                    else if (!IsSelectedSaldato && ValoreSaldato != 0)
                    {
                        IsSelectedSaldato = true;
                        TipoArticoloSelezionatoDaBottone = 1;
                    }
                    else if (!IsSelectedConsegnato && ValoreConsegnato != 0)
                    {
                        IsSelectedConsegnato = true;
                        TipoArticoloSelezionatoDaBottone = 2;
                    }
                    else if (!IsSelectedResiduo && ValoreResiduo != 0)
                    {
                        IsSelectedResiduo = true;
                        TipoArticoloSelezionatoDaBottone = 3;
                    }
                    else if (!IsSelectedEvadibile && ValoreEvadibile != 0)
                    {
                        IsSelectedEvadibile = true;
                        TipoArticoloSelezionatoDaBottone = 4;
                    }
                    else
                    {
                        TipoArticoloSelezionatoDaBottone = -1;
                    }

                    if (ValoreOrdinato != 0)
                        StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextBiancoBorderNero(12B)");
                    else
                        StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                    if (ValoreEvadibile != 0)
                        StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                    else
                        StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                    if (ValoreSaldato != 0)
                        StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                    else
                        StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                    if (ValoreConsegnato != 0)
                        StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                    else
                        StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

                    if (ValoreResiduo != 0)
                        StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
                    else
                        StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");
                }
            }
        }

        /// <summary>
        /// Returns the cell to its constructed state. It re-reads index 0 of the RigaOrdine arrays,
        /// so edits made to that row since construction show up, and it recomputes each style from
        /// its value. It then clears all five flags and records -1. ImageSemaforo, the labels and
        /// IsRigaOmaggio are not recomputed.
        /// </summary>
        public void ResetSelezione()
        {
            IsSelected = false;

            ValoreOrdinato = RigaOrdine.Valore[0];
            if (ValoreOrdinato != 0)
                StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileOrdinato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreSaldato = RigaOrdine.ValoreQuantitaSaldata[0];
            if (ValoreSaldato != 0)
                StileSaldato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileSaldato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreConsegnato = RigaOrdine.ValoreQuantitaBollettata[0];
            if (ValoreConsegnato != 0)
                StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileConsegnato = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreResiduo = RigaOrdine.ValoreQuantitaResidua[0];
            if (ValoreResiduo != 0)
                StileResiduo = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileResiduo = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            ValoreEvadibile = RigaOrdine.ValoreQuantitaEvadibile[0];
            if (ValoreEvadibile != 0)
                StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextAzzBorderNero(12B)");
            else
                StileEvadibile = StyleHelper.GetStileFromCodice("buttonTextNeroBorderNero(12B)");

            IsSelectedOrdinato = false;
            IsSelectedSaldato = false;
            IsSelectedConsegnato = false;
            IsSelectedResiduo = false;
            IsSelectedEvadibile = false;

            TipoArticoloSelezionatoDaBottone = -1;
        }

        /// <summary>
        /// Each style setter notifies the view, so reassigning a Stile property is what restyles
        /// its bound button.
        /// </summary>
        public Style StileResiduo { get => _stileResiduo; set { _stileResiduo = value; RaisePropertyChanged(nameof(StileResiduo)); } }

        public Style StileOrdinato { get => _stileOrdinato; set { _stileOrdinato = value; RaisePropertyChanged(nameof(StileOrdinato)); } }

        public Style StileSaldato { get => _stileSaldato; set { _stileSaldato = value; RaisePropertyChanged(nameof(StileSaldato)); } }

        public Style StileEvadibile { get => _stileEvadibile; set { _stileEvadibile = value; RaisePropertyChanged(nameof(StileEvadibile)); } }

        public Style StileConsegnato { get => _stileConsegnato; set { _stileConsegnato = value; RaisePropertyChanged(nameof(StileConsegnato)); } }

        /// <summary>
        /// True only for a document row whose chosen button has a non-zero value. Example: choice 3
        /// with ValoreResiduo 4 gives true, while choice 3 with ValoreResiduo 0, choice -1, or any
        /// article row gives false. The choice starts at 0, so a new document row with a non-zero
        /// Valore[0] reports true before any button is tapped.
        /// </summary>
        public bool IsDisponibileDettaglioDocumento()
        {
            if (IsGestioneDocumento && TipoArticoloSelezionatoDaBottone != -1)
            {
                if ((TipoArticoloSelezionatoDaBottone == 0 && ValoreOrdinato != 0) ||
                    (TipoArticoloSelezionatoDaBottone == 1 && ValoreSaldato != 0) ||
                    (TipoArticoloSelezionatoDaBottone == 2 && ValoreConsegnato != 0) ||
                    (TipoArticoloSelezionatoDaBottone == 3 && ValoreResiduo != 0) ||
                    (TipoArticoloSelezionatoDaBottone == 4 && ValoreEvadibile != 0))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Assigned in this class only by the constructor, following the rules there; the notifying
        /// setters still let the view follow later assignments.
        /// </summary>
        public bool IsSaldatoVisibile { get => _isSaldatoVisibile; set { _isSaldatoVisibile = value; RaisePropertyChanged(nameof(IsSaldatoVisibile)); } }

        public bool IsSaldatoInvisibile { get => _isSaldatoInvisibile; set { _isSaldatoInvisibile = value; RaisePropertyChanged(nameof(IsSaldatoInvisibile)); } }

        public bool IsEvadibileInvisibile { get => _isEvadibileInvisibile; set { _isEvadibileInvisibile = value; RaisePropertyChanged(nameof(IsEvadibileInvisibile)); } }

        bool _isSaldatoVisibile;
        /// <summary>
        /// Set once in the constructor to the article's internal code or the header key's text,
        /// depending on IsGestioneArticolo.
        /// </summary>
        public string CodiceRiferimento;
        /// <summary>
        /// Backing fields for the notifying properties above; writing them directly would skip
        /// PropertyChanged and leave bound views stale.
        /// </summary>
        bool _isVisibileRigaSeparazione;
        bool _isSelected;
        bool _isSelectedOrdinato;
        bool _isSelectedSaldato;
        bool _isSelectedConsegnato;
        bool _isSelectedResiduo;
        bool _isSelectedEvadibile;
        Style _stileResiduo;
        Style _stileOrdinato;
        Style _stileSaldato;
        Style _stileEvadibile;
        Style _stileConsegnato;
        bool _isSaldatoInvisibile;
        bool _isEvadibileInvisibile;
    }
}
