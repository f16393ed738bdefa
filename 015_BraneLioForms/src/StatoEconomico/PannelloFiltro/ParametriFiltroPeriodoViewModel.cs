using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.StatoEconomico.PannelloFiltro {
    /// <summary>
    /// Classe per la gestione dell'interfaccia grafica del pannello dei Parametri Fitlro Periodo dello Stato Economico
    /// </summary>
    public class ParametriFiltroPeriodoViewModel : ViewModelBase, IDisposable {

        #region Costructor

        /// <summary>
        /// Costructor
        /// </summary>
        public ParametriFiltroPeriodoViewModel () {

            PreparePeriodi();

            SelectPeriodoDocumentiCommand = new Command(SelectPeriodoDocumenti);
            SelectInizioDocumentoCommand = new Command(SelectInizioDocumento);
            SelectFineDocumentoCommand = new Command(SelectFineDocumento);

            SelectPeriodoScadenzaCommand = new Command(SelectPeriodoScadenza);
            SelectInizioScadenzaCommand = new Command(SelectInizioScadenza);
            SelectFineScadenzaCommand = new Command(SelectFineScadenza);

            SelectPeriodoMaturazioneCommand = new Command(SelectPeriodoMaturazione);
            SelectInizioMaturazioneCommand = new Command(SelectInizioMaturazione);
            SelectFineMaturazioneCommand = new Command(SelectFineMaturazione);

            SelectPeriodoLiquidazioneCommand = new Command(SelectPeriodoLiquidazione);
            SelectInizioLiquidazioneCommand = new Command(SelectInizioLiquidazione);
            SelectFineLiquidazioneCommand = new Command(SelectFineLiquidazione);
        }

        #endregion

        #region Periodo Data Documento

        #region Command

        /// <summary>
        /// Comando per la selezione del <see cref="TipoPeriodoDocumento"/>
        /// </summary>
        public Command SelectPeriodoDocumentiCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataInzioPeriodoDocumenti"/>
        /// </summary>
        public Command SelectInizioDocumentoCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataFinePeriodoDocumenti"/>
        /// </summary>
        public Command SelectFineDocumentoCommand { get; private set; }

        #endregion

        #region Property

        /// <summary>
        /// Proprietà che rappresenta il tipo di periodo da filtrare nel parametro della data documento
        /// </summary>
        public CoppiaValori TipoPeriodoDocumento {
            get {
                return _tipoPeriodoDocumento;
            }
            set {
                // Dates are recalculated only when a different value is assigned. Reassigning the
                // current value leaves any dates the user has edited unchanged.
                if (_tipoPeriodoDocumento != value) {
                    _tipoPeriodoDocumento = value;
                    RaisePropertyChanged(nameof(TipoPeriodoDocumento));

                    // The day of the month minus one: going back that many days lands on the first
                    // of the current month. On 15 March this is 14, giving a start of 1 March.
                    int giornoOggi = DateTime.Now.Day - 1;
                    // Null skips the date calculation, which is what Dispose relies on. An unknown
                    // code also leaves the dates unchanged.
                    if (_tipoPeriodoDocumento != null) {

                        switch (_tipoPeriodoDocumento.Codice) {
                            case "0":
                                //DA DATA A DATA
                                DataInzioPeriodoDocumenti = new DateTime(DateTime.Now.Year, 1, 1);
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            case "1":
                                //PLAFOND ULTIMO MESE
                                DataInzioPeriodoDocumenti = DateTime.Now.AddDays(-giornoOggi).Date;
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            case "2":
                                //PLAFOND ULTIMI DUE MESI
                                DataInzioPeriodoDocumenti = DateTime.Now.AddDays(-giornoOggi).AddMonths(-1).Date;
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            case "3":
                                //PLAFOND ULTIMI TRE MESI
                                DataInzioPeriodoDocumenti = DateTime.Now.AddDays(-giornoOggi).AddMonths(-2).Date;
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            case "4":
                                //PLAFOND ULTIMI SEI MESI
                                DataInzioPeriodoDocumenti = DateTime.Now.AddDays(-giornoOggi).AddMonths(-5).Date;
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            case "5":
                                //PLAFOND ULTIMO ANNO
                                DataInzioPeriodoDocumenti = DateTime.Now.AddDays(-giornoOggi).AddMonths(-11).Date;
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            case "6":
                                //OGGI
                                DataInzioPeriodoDocumenti = DateTime.Now.AddDays(-1).Date;
                                DataFinePeriodoDocumenti = DateTime.Now.Date;
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Raised even when the value did not change, so a change of the toggle that is
                // routed through this setter still refreshes the editability of the date fields.
                RaisePropertyChanged(nameof(IsEnabledPeriodoDocumento));
            }
        }

        /// <summary>
        /// Data inizio del periodo da selezionare per la data del documento
        /// </summary>
        public DateTime DataInzioPeriodoDocumenti {
            get {
                return _dataInzioPeriodoDocumenti;
            }
            set {
                _dataInzioPeriodoDocumenti = value;
                RaisePropertyChanged(nameof(DataInzioPeriodoDocumenti));
            }
        }

        /// <summary>
        /// Data fine del periodo da selezionare per la data del documento
        /// </summary>
        public DateTime DataFinePeriodoDocumenti {
            get {
                return _dataFinePeriodoDocumenti;
            }
            set {
                _dataFinePeriodoDocumenti = value;
                RaisePropertyChanged(nameof(DataFinePeriodoDocumenti));
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data documento
        /// </summary>
        public bool IsToggledPeriodoDocumento {
            get {
                return _isToggledPeriodoDocumento;
            }
            set {
                if (_isToggledPeriodoDocumento != value) {
                    _isToggledPeriodoDocumento = value;
                    RaisePropertyChanged(nameof(IsToggledPeriodoDocumento));

                    // Turning the filter off puts the preset back to its default, which also
                    // recomputes the dates. Turning it on only has to refresh IsEnabled, because
                    // the preset is already set.
                    if(!_isToggledPeriodoDocumento) {
                        TipoPeriodoDocumento = _defaultTipoPeriodoDocumento;
                    } else {
                        RaisePropertyChanged(nameof(IsEnabledPeriodoDocumento));
                    }
                }
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data documento e il tipo di periodo proprio
        /// </summary>
        public bool IsEnabledPeriodoDocumento {
            // The start and end dates can be edited only with the filter on and the custom "0"
            // preset selected. The other presets compute their own dates.
            get {

                if(TipoPeriodoDocumento != null) {
                    return TipoPeriodoDocumento.Codice == "0" && IsToggledPeriodoDocumento;
                } else {
                    return false;
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Metodo per la selezione del <see cref="TipoPeriodoDocumento"/>
        /// </summary>
        private void SelectPeriodoDocumenti () {
            // The item to highlight is found by Codice because the default preset objects are
            // created separately from the list entries. If no entry has that code, nothing is
            // highlighted.
            var listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.TipoPeriodoDocumento"), periodiStandard, periodiStandard.FirstOrDefault(x => x.Codice == TipoPeriodoDocumento.Codice), width: 450, height: 500);
            PopUpManager.OpenPopUp(listaGenerica);
            listaGenerica.CloseCommand = new Command(PopUpManager.ClosePopUp);
            // The popup is closed before the new preset is applied, so the date recalculation
            // happens after the popup is gone.
            listaGenerica.ConfirmCommand = new Command(() => {
                PopUpManager.ClosePopUp();
                TipoPeriodoDocumento = listaGenerica.ItemSelezionato;
            });
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataInzioPeriodoDocumenti"/>
        /// </summary>
        private void SelectInizioDocumento () {
            // The calendar opens on the current start date.
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.InizioDocumento"), DataInzioPeriodoDocumenti, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                // The popup passes the chosen date as the sender.
                DateTime dt = (DateTime)s;
                // A start later than the end is rejected, so the start is never after the end. The
                // popup is closed first so that the alert is the only popup showing.
                if (dt > DataFinePeriodoDocumenti) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    // Only the date part is kept, matching the midnight values that the presets
                    // produce.
                    DataInzioPeriodoDocumenti = dt.Date;
                }
            };
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataFinePeriodoDocumenti"/>
        /// </summary>
        private void SelectFineDocumento () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.FineDocumento"), DataFinePeriodoDocumenti, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // The same rule from the other side: an end earlier than the start is rejected and
                // the alert is shown instead.
                if (dt < DataInzioPeriodoDocumenti) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                }
                else {
                    PopUpManager.CloseOldPopUp();
                    DataFinePeriodoDocumenti = dt.Date;
                }
            };
        }

        #endregion

        #region Variable

        /// <summary>
        /// Lista dei periodi standard da far visualizzare all'utente
        /// </summary>
        private List<CoppiaValori> periodiStandard;
        /// <summary>
        /// Il tipo di periodo di default
        /// </summary>
        private CoppiaValori _defaultTipoPeriodoDocumento;
        /// <summary>
        /// Il tipo di periodo da filtrare nel parametro della data documento
        /// </summary>
        private CoppiaValori _tipoPeriodoDocumento;
        /// <summary>
        /// Data di inizio da filtrare per il periodo della data documento
        /// </summary>
        private DateTime _dataInzioPeriodoDocumenti;
        /// <summary>
        /// Data di fine da filtrare per il periodo della data documento
        /// </summary>
        private DateTime _dataFinePeriodoDocumenti;
        /// <summary>
        /// Indica se è attivo il filtro per il periodo di data documento
        /// </summary>
        private bool _isToggledPeriodoDocumento = true;

        #endregion

        #endregion

        #region Periodo Data Scadenza

        #region Command

        /// <summary>
        /// Comando per la selezione del <see cref="TipoPeriodoScadenza"/>
        /// </summary>
        public Command SelectPeriodoScadenzaCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataInzioPeriodoScadenza"/>
        /// </summary>
        public Command SelectInizioScadenzaCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataFinePeriodoScadenza"/>
        /// </summary>
        public Command SelectFineScadenzaCommand { get; private set; }

        #endregion

        #region Property

        /// <summary>
        /// Proprietà che rappresenta il tipo di periodo da filtrare nel parametro della data scadenza
        /// </summary>
        public CoppiaValori TipoPeriodoScadenza {
            get {
                return _tipoPeriodoScadenza;
            }
            set {
                if (_tipoPeriodoScadenza != value) {
                    _tipoPeriodoScadenza = value;
                    RaisePropertyChanged(nameof(TipoPeriodoScadenza));

                    // Same calculation as for the document date: on 15 March this is 14, and the
                    // presets count back from 1 March.
                    int giornoOggi = DateTime.Now.Day - 1;
                    if (_tipoPeriodoScadenza != null) {

                        switch (_tipoPeriodoScadenza.Codice) {
                            case "0":
                                //DA DATA A DATA
                                DataInzioPeriodoScadenza = new DateTime(DateTime.Now.Year, 1, 1);
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            case "1":
                                //PLAFOND ULTIMO MESE
                                DataInzioPeriodoScadenza = DateTime.Now.AddDays(-giornoOggi).Date;
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            case "2":
                                //PLAFOND ULTIMI DUE MESI
                                DataInzioPeriodoScadenza = DateTime.Now.AddDays(-giornoOggi).AddMonths(-1).Date;
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            case "3":
                                //PLAFOND ULTIMI TRE MESI
                                DataInzioPeriodoScadenza = DateTime.Now.AddDays(-giornoOggi).AddMonths(-2).Date;
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            case "4":
                                //PLAFOND ULTIMI SEI MESI
                                DataInzioPeriodoScadenza = DateTime.Now.AddDays(-giornoOggi).AddMonths(-5).Date;
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            case "5":
                                //PLAFOND ULTIMO ANNO
                                DataInzioPeriodoScadenza = DateTime.Now.AddDays(-giornoOggi).AddMonths(-11).Date;
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            case "6":
                                //OGGI
                                DataInzioPeriodoScadenza = DateTime.Now.AddDays(-1).Date;
                                DataFinePeriodoScadenza = DateTime.Now.Date;
                                break;
                            default:
                                break;
                        }
                    }
                }
                RaisePropertyChanged(nameof(IsEnabledPeriodoScadenza));
            }
        }

        /// <summary>
        /// Data inizio del periodo da selezionare per la data di scadenza
        /// </summary>
        public DateTime DataInzioPeriodoScadenza {
            get {
                return _dataInzioPeriodoScadenza;
            }
            set {
                _dataInzioPeriodoScadenza = value;
                RaisePropertyChanged(nameof(DataInzioPeriodoScadenza));
            }
        }

        /// <summary>
        /// Data fine del periodo da selezionare per la data di scadenza
        /// </summary>
        public DateTime DataFinePeriodoScadenza {
            get {
                return _dataFinePeriodoScadenza;
            }
            set {
                _dataFinePeriodoScadenza = value;
                RaisePropertyChanged(nameof(DataFinePeriodoScadenza));
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data scandenza
        /// </summary>
        public bool IsToggledPeriodoScadenza {
            get {
                return _isToggledPeriodoScadenza;
            }
            set {
                if (_isToggledPeriodoScadenza != value) {
                    _isToggledPeriodoScadenza = value;
                    RaisePropertyChanged(nameof(IsToggledPeriodoScadenza));

                    // Turning the filter off restores this filter's own default, which is the
                    // two-month preset or "from date to date" depending on the day count.
                    if (!_isToggledPeriodoScadenza) {
                        TipoPeriodoScadenza = _defaultTipoPeriodoScadenza;
                    } else {
                        RaisePropertyChanged(nameof(IsEnabledPeriodoScadenza));
                    }
                }
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data scadenza e il tipo di periodo proprio
        /// </summary>
        public bool IsEnabledPeriodoScadenza {
            get {

                if (TipoPeriodoScadenza != null) {
                    // With the filter on, the due dates can be edited only under the custom "0"
                    // preset.
                    return TipoPeriodoScadenza.Codice == "0" && IsToggledPeriodoScadenza;
                } else {
                    return false;
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Metodo per la selezione del <see cref="TipoPeriodoScadenza"/>
        /// </summary>
        private void SelectPeriodoScadenza () {
            var listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.TipoPeriodoScadenza"), periodiStandard, periodiStandard.FirstOrDefault(x => x.Codice == TipoPeriodoScadenza.Codice), width: 450, height: 500);
            PopUpManager.OpenPopUp(listaGenerica);
            listaGenerica.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenerica.ConfirmCommand = new Command(() => {
                PopUpManager.ClosePopUp();
                TipoPeriodoScadenza = listaGenerica.ItemSelezionato;
            });
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataInzioPeriodoScadenza"/>
        /// </summary>
        private void SelectInizioScadenza () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.InizioScadenza"), DataInzioPeriodoScadenza, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // A start later than the current end is rejected. The alert uses the same message
                // key as the document date filter.
                if (dt > DataFinePeriodoScadenza) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    DataInzioPeriodoScadenza = dt.Date;
                }
            };
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataFinePeriodoScadenza"/>
        /// </summary>
        private void SelectFineScadenza () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.FineScadenza"), DataFinePeriodoScadenza, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // An end earlier than the start is rejected, so the range always stays ordered.
                if (dt < DataInzioPeriodoScadenza) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    DataFinePeriodoScadenza = dt.Date;
                }
            };
        }

        #endregion

        #region Variable

        /// <summary>
        /// Il tipo di periodo di default
        /// </summary>
        private CoppiaValori _defaultTipoPeriodoScadenza;
        /// <summary>
        /// Il tipo di periodo da filtrare nel parametro della data scadenza
        /// </summary>
        private CoppiaValori _tipoPeriodoScadenza;
        /// <summary>
        /// Data di inizio da filtrare per il periodo della data scandenza
        /// </summary>
        private DateTime _dataInzioPeriodoScadenza;
        /// <summary>
        /// Data di fine da filtrare per il periodo della data scandenza
        /// </summary>
        private DateTime _dataFinePeriodoScadenza;
        /// <summary>
        /// Indica se è attivo il filtro per il periodo di data scandenza
        /// </summary>
        private bool _isToggledPeriodoScadenza;

        #endregion

        #endregion

        #region Periodo Data Maturazione

        #region Command

        /// <summary>
        /// Comando per la selezione del <see cref="TipoPeriodoMaturazione"/>
        /// </summary>
        public Command SelectPeriodoMaturazioneCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataInzioPeriodoMaturazione"/>
        /// </summary>
        public Command SelectInizioMaturazioneCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataFinePeriodoMaturazione"/>
        /// </summary>
        public Command SelectFineMaturazioneCommand { get; private set; }

        #endregion

        #region Property

        /// <summary>
        /// Proprietà che rappresenta il tipo di periodo da filtrare nel parametro della data maturazione
        /// </summary>
        public CoppiaValori TipoPeriodoMaturazione {
            get {
                return _tipoPeriodoMaturazione;
            }
            set {
                if (_tipoPeriodoMaturazione != value) {
                    _tipoPeriodoMaturazione = value;
                    RaisePropertyChanged(nameof(TipoPeriodoMaturazione));

                    // On 15 March this is 14; the presets count back from 1 March.
                    int giornoOggi = DateTime.Now.Day - 1;
                    if (_tipoPeriodoMaturazione != null) {

                        switch (_tipoPeriodoMaturazione.Codice) {
                            case "0":
                                //DA DATA A DATA
                                DataInzioPeriodoMaturazione = new DateTime(DateTime.Now.Year, 1, 1);
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            case "1":
                                //PLAFOND ULTIMO MESE
                                DataInzioPeriodoMaturazione = DateTime.Now.AddDays(-giornoOggi).Date;
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            case "2":
                                //PLAFOND ULTIMI DUE MESI
                                DataInzioPeriodoMaturazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-1).Date;
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            case "3":
                                //PLAFOND ULTIMI TRE MESI
                                DataInzioPeriodoMaturazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-2).Date;
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            case "4":
                                //PLAFOND ULTIMI SEI MESI
                                DataInzioPeriodoMaturazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-5).Date;
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            case "5":
                                //PLAFOND ULTIMO ANNO
                                DataInzioPeriodoMaturazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-11).Date;
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            case "6":
                                //OGGI
                                DataInzioPeriodoMaturazione = DateTime.Now.AddDays(-1).Date;
                                DataFinePeriodoMaturazione = DateTime.Now.Date;
                                break;
                            default:
                                break;
                        }
                    }
                }
                RaisePropertyChanged(nameof(IsEnabledPeriodoMaturazione));
            }
        }

        /// <summary>
        /// Data inizio del periodo da selezionare per la data di maturazione
        /// </summary>
        public DateTime DataInzioPeriodoMaturazione {
            get {
                return _dataInzioPeriodoMaturazione;
            }
            set {
                _dataInzioPeriodoMaturazione = value;
                RaisePropertyChanged(nameof(DataInzioPeriodoMaturazione));
            }
        }

        /// <summary>
        /// Data fine del periodo da selezionare per la data di maturazione
        /// </summary>
        public DateTime DataFinePeriodoMaturazione {
            get {
                return _dataFinePeriodoMaturazione;
            }
            set {
                _dataFinePeriodoMaturazione = value;
                RaisePropertyChanged(nameof(DataFinePeriodoMaturazione));
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data maturazione
        /// </summary>
        public bool IsToggledPeriodoMaturazione {
            get {
                return _isToggledPeriodoMaturazione;
            }
            set {
                if (_isToggledPeriodoMaturazione != value) {
                    _isToggledPeriodoMaturazione = value;
                    RaisePropertyChanged(nameof(IsToggledPeriodoMaturazione));
                    if (!_isToggledPeriodoMaturazione) {
                        TipoPeriodoMaturazione = _defaultTipoPeriodoMaturazione;
                    } else {
                        RaisePropertyChanged(nameof(IsEnabledPeriodoMaturazione));
                    }
                }
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data maturazione e il tipo di periodo proprio
        /// </summary>
        public bool IsEnabledPeriodoMaturazione {
            get {

                if (TipoPeriodoMaturazione != null) {
                    return TipoPeriodoMaturazione.Codice == "0" && IsToggledPeriodoMaturazione;
                } else {
                    return false;
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Metodo per la selezione del <see cref="TipoPeriodoMaturazione"/>
        /// </summary>
        private void SelectPeriodoMaturazione () {
            var listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.TipoPeriodoMaturazione"), periodiStandard, periodiStandard.FirstOrDefault(x => x.Codice == TipoPeriodoMaturazione.Codice), width: 450, height: 500);
            PopUpManager.OpenPopUp(listaGenerica);
            listaGenerica.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenerica.ConfirmCommand = new Command(() => {
                PopUpManager.ClosePopUp();
                TipoPeriodoMaturazione = listaGenerica.ItemSelezionato;
            });
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataInzioPeriodoMaturazione"/>
        /// </summary>
        private void SelectInizioMaturazione () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.InizioMaturazione"), DataInzioPeriodoMaturazione, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // A start later than the end is rejected, with the same alert as the other
                // filters.
                if (dt > DataFinePeriodoMaturazione) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    DataInzioPeriodoMaturazione = dt.Date;
                }
            };
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataFinePeriodoMaturazione"/>
        /// </summary>
        private void SelectFineMaturazione () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.FineMaturazione"), DataFinePeriodoMaturazione, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // An end earlier than the start is rejected.
                if (dt < DataInzioPeriodoMaturazione) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    DataFinePeriodoMaturazione = dt.Date;
                }
            };
        }
        #endregion

        #region Variable

        /// <summary>
        /// Il tipo di periodo di default
        /// </summary>
        private CoppiaValori _defaultTipoPeriodoMaturazione;
        /// <summary>
        /// Il tipo di periodo da filtrare nel parametro della data maturazione
        /// </summary>
        private CoppiaValori _tipoPeriodoMaturazione;
        /// <summary>
        /// Data di inizio da filtrare per il periodo della data maturazione
        /// </summary>
        private DateTime _dataInzioPeriodoMaturazione;
        /// <summary>
        /// Data di fine da filtrare per il periodo della data maturazione
        /// </summary>
        private DateTime _dataFinePeriodoMaturazione;
        /// <summary>
        /// Indica se è attivo il filtro per il periodo di data maturazione
        /// </summary>
        private bool _isToggledPeriodoMaturazione;

        #endregion

        #endregion
        #region Periodo Data Liquidazione

        #region Command

        /// <summary>
        /// Comando per la selezione del <see cref="TipoPeriodoLiquidazione"/>
        /// </summary>
        public Command SelectPeriodoLiquidazioneCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataInzioPeriodoLiquidazione"/>
        /// </summary>
        public Command SelectInizioLiquidazioneCommand { get; private set; }
        /// <summary>
        /// Comando per la selezione del <see cref="DataFinePeriodoLiquidazione"/>
        /// </summary>
        public Command SelectFineLiquidazioneCommand { get; private set; }

        #endregion

        #region Property

        /// <summary>
        /// Proprietà che rappresenta il tipo di periodo da filtrare nel parametro della data liquidazione
        /// </summary>
        public CoppiaValori TipoPeriodoLiquidazione {
            get {
                return _tipoPeriodoLiquidazione;
            }
            set {
                if (_tipoPeriodoLiquidazione != value) {
                    _tipoPeriodoLiquidazione = value;
                    RaisePropertyChanged(nameof(TipoPeriodoLiquidazione));

                    // On 15 March this is 14; the presets count back from 1 March.
                    int giornoOggi = DateTime.Now.Day - 1;
                    if (_tipoPeriodoLiquidazione != null) {

                        switch (_tipoPeriodoLiquidazione.Codice) {
                            case "0":
                                //DA DATA A DATA
                                DataInzioPeriodoLiquidazione = new DateTime(DateTime.Now.Year, 1, 1);
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            case "1":
                                //PLAFOND ULTIMO MESE
                                DataInzioPeriodoLiquidazione = DateTime.Now.AddDays(-giornoOggi).Date;
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            case "2":
                                //PLAFOND ULTIMI DUE MESI
                                DataInzioPeriodoLiquidazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-1).Date;
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            case "3":
                                //PLAFOND ULTIMI TRE MESI
                                DataInzioPeriodoLiquidazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-2).Date;
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            case "4":
                                //PLAFOND ULTIMI SEI MESI
                                DataInzioPeriodoLiquidazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-5).Date;
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            case "5":
                                //PLAFOND ULTIMO ANNO
                                DataInzioPeriodoLiquidazione = DateTime.Now.AddDays(-giornoOggi).AddMonths(-11).Date;
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            case "6":
                                //OGGI
                                DataInzioPeriodoLiquidazione = DateTime.Now.AddDays(-1).Date;
                                DataFinePeriodoLiquidazione = DateTime.Now.Date;
                                break;
                            default:
                                break;
                        }
                    }
                }
                RaisePropertyChanged(nameof(IsEnabledPeriodoLiquidazione));
            }
        }

        /// <summary>
        /// Data inizio del periodo da selezionare per la data di liquidazione
        /// </summary>
        public DateTime DataInzioPeriodoLiquidazione {
            get {
                return _dataInzioPeriodoLiquidazione;
            }
            set {
                _dataInzioPeriodoLiquidazione = value;
                RaisePropertyChanged(nameof(DataInzioPeriodoLiquidazione));
            }
        }

        /// <summary>
        /// Data fine del periodo da selezionare per la data di liquidazione
        /// </summary>
        public DateTime DataFinePeriodoLiquidazione {
            get {
                return _dataFinePeriodoLiquidazione;
            }
            set {
                _dataFinePeriodoLiquidazione = value;
                RaisePropertyChanged(nameof(DataFinePeriodoLiquidazione));
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data liquidazione
        /// </summary>
        public bool IsToggledPeriodoLiquidazione {
            get {
                return _isToggledPeriodoLiquidazione;
            }
            set {
                if (_isToggledPeriodoLiquidazione != value) {
                    _isToggledPeriodoLiquidazione = value;
                    RaisePropertyChanged(nameof(IsToggledPeriodoLiquidazione));
                    if (!_isToggledPeriodoLiquidazione) {
                        TipoPeriodoLiquidazione = _defaultTipoPeriodoLiquidazione;
                    } else {
                        RaisePropertyChanged(nameof(IsEnabledPeriodoLiquidazione));
                    }
                }
            }
        }

        /// <summary>
        /// Indica se è attivo il filtro con il periodo della data liquidazione e il tipo di periodo proprio
        /// </summary>
        public bool IsEnabledPeriodoLiquidazione {
            get {

                if (TipoPeriodoLiquidazione != null) {
                    return TipoPeriodoLiquidazione.Codice == "0" && IsToggledPeriodoLiquidazione;
                } else {
                    return false;
                }
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Metodo per la selezione del <see cref="TipoPeriodoLiquidazione"/>
        /// </summary>
        private void SelectPeriodoLiquidazione () {
            var listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.TipoPeriodoLiquidazione"), periodiStandard, periodiStandard.FirstOrDefault(x => x.Codice == TipoPeriodoLiquidazione.Codice), width: 450, height: 500);
            PopUpManager.OpenPopUp(listaGenerica);
            listaGenerica.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenerica.ConfirmCommand = new Command(() => {
                PopUpManager.ClosePopUp();
                TipoPeriodoLiquidazione = listaGenerica.ItemSelezionato;
            });
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataInzioPeriodoLiquidazione"/>
        /// </summary>
        private void SelectInizioLiquidazione () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.InizioLiquidazione"), DataInzioPeriodoLiquidazione, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // A start later than the end is rejected, with the same alert as the other
                // filters.
                if (dt > DataFinePeriodoLiquidazione) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    DataInzioPeriodoLiquidazione = dt.Date;
                }
            };
        }

        /// <summary>
        /// Metodo per la selezione del <see cref="DataFinePeriodoLiquidazione"/>
        /// </summary>
        private void SelectFineLiquidazione () {
            var cal = new PopUpCalendario(TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.FineLiquidazione"), DataFinePeriodoLiquidazione, false) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(cal);
            cal.ClickedChiudi += (s, e) => {
                PopUpManager.CloseOldPopUp();
            };
            cal.ClickedOk += (s, e) => {
                DateTime dt = (DateTime)s;
                // An end earlier than the start is rejected.
                if (dt < DataInzioPeriodoLiquidazione) {
                    PopUpManager.CloseOldPopUp();
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, WidthRequest: 400, HeightRequest: 250);
                } else {
                    PopUpManager.CloseOldPopUp();
                    DataFinePeriodoLiquidazione = dt.Date;
                }
            };
        }
        #endregion

        #region Variable

        /// <summary>
        /// Il tipo di periodo di default
        /// </summary>
        private CoppiaValori _defaultTipoPeriodoLiquidazione;
        /// <summary>
        /// Il tipo di periodo da filtrare nel parametro della data liquidazione
        /// </summary>
        private CoppiaValori _tipoPeriodoLiquidazione;
        /// <summary>
        /// Data di inizio da filtrare per il periodo della data liquidazione
        /// </summary>
        private DateTime _dataInzioPeriodoLiquidazione;
        /// <summary>
        /// Data di fine da filtrare per il periodo della data liquidazione
        /// </summary>
        private DateTime _dataFinePeriodoLiquidazione;
        /// <summary>
        /// Indica se è attivo il filtro per il periodo di data liquidazione
        /// </summary>
        private bool _isToggledPeriodoLiquidazione;

        #endregion

        #endregion
        /// <summary>
        /// Metodo per preparare la lista dei periodi standard
        /// </summary>
        private void PreparePeriodi () {
            // The configured day count decides which presets are offered and which preset each
            // date filter starts on, so it is read once here at construction.
            var numeroGiorni = Ambiente.ambienteCorrente.ParametriDAL.NrGiorniXDocCliente;
            
            // "From date to date" and "Today" are offered whatever the day count; the presets
            // below are added only when the day count covers their span.
            periodiStandard = new List<CoppiaValori>{ new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.DaDataAData")),
                                                                    new CoppiaValori("6", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.Oggi"))
                                                                  };

            if (numeroGiorni >= 30) { periodiStandard.Add(new CoppiaValori("1", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.Mese"))); }
            if (numeroGiorni >= 60) { periodiStandard.Add(new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.2Mesi"))); }
            if (numeroGiorni >= 90) { periodiStandard.Add(new CoppiaValori("3", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.3Mesi"))); }
            if (numeroGiorni >= 180) { periodiStandard.Add(new CoppiaValori("4", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.6Mesi"))); }
            if (numeroGiorni >= 365) { periodiStandard.Add(new CoppiaValori("5", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.12Mesi"))); }

            // The list of presets must exist before the preset properties are set, because the
            // selection popups look up the current preset in it. Each assignment also runs the
            // property setter, which fills in the start and end dates for that preset.
            TipoPeriodoDocumento = _defaultTipoPeriodoDocumento = new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.DaDataAData"));

            // Due, accrual and settlement dates start on the two-month preset only when the day
            // count is at least 60, the same threshold that adds that preset to the list.
            // Otherwise they start on "from date to date", so the default is always an entry the
            // user could pick.
            if (numeroGiorni >= 60) { TipoPeriodoScadenza = _defaultTipoPeriodoScadenza = new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.2Mesi")); }
            else { TipoPeriodoScadenza = _defaultTipoPeriodoScadenza = new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.DaDataAData")); }

            if (numeroGiorni >= 60) { TipoPeriodoMaturazione = _defaultTipoPeriodoMaturazione = new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.2Mesi")); }
            else { TipoPeriodoMaturazione = _defaultTipoPeriodoMaturazione = new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.DaDataAData")); }

            if (numeroGiorni >= 60) { TipoPeriodoLiquidazione = _defaultTipoPeriodoLiquidazione = new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.2Mesi")); }
            else { TipoPeriodoLiquidazione = _defaultTipoPeriodoLiquidazione = new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroPeriodoStatoEconomico.DaDataAData")); }
        }

        #region Method Filtro

        /// <summary>
        /// Metodo per resettare di default i valori dei periodi
        /// </summary>
        public void ClearParametri () {
            // The document-date filter is reset to on with the default preset. The other three are
            // turned off, which resets their presets through the toggle setters.
            IsToggledPeriodoDocumento = true;
            // Needed because the toggle setter resets the preset only when the filter goes from on
            // to off. If the document filter was already on, this is the line that restores the
            // default.
            _tipoPeriodoDocumento = null;
            TipoPeriodoDocumento = _defaultTipoPeriodoDocumento;

            // Has an effect only if the filter is on. When it was already off, the preset and
            // dates stay as they are.
            IsToggledPeriodoScadenza = false;

            IsToggledPeriodoMaturazione = false;

            IsToggledPeriodoLiquidazione = false;
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Method for dispose the object
        /// </summary>
        public void Dispose () {
            // The list is emptied and then released, so a second Dispose call finds it null and
            // does nothing.
            if (periodiStandard != null) {
                ClearperiodiStandard();
                periodiStandard = null;
            }

            SelectPeriodoDocumentiCommand = null;

            SelectInizioDocumentoCommand = null;

            SelectFineDocumentoCommand = null;

            // Setting the preset to null skips the date calculation and turns IsEnabled to false,
            // which disables the date fields of any view still bound to this object.
            TipoPeriodoDocumento = null;

            SelectPeriodoScadenzaCommand = null;

            SelectInizioScadenzaCommand = null;

            SelectFineScadenzaCommand = null;

            TipoPeriodoScadenza = null;

            SelectPeriodoMaturazioneCommand = null;

            SelectInizioMaturazioneCommand = null;

            SelectFineMaturazioneCommand = null;

            TipoPeriodoMaturazione = null;

            SelectPeriodoLiquidazioneCommand = null;

            SelectInizioLiquidazioneCommand = null;

            SelectFineLiquidazioneCommand = null;

            TipoPeriodoLiquidazione = null;
        }

        /// <summary>
        /// Method for dispose <see cref="periodiStandard"/> manually
        /// </summary>
        private void ClearperiodiStandard () {
            // Dispose calls this only after checking for null, but it checks again so that it can
            // be called on its own.
            if (periodiStandard != null) {
                periodiStandard.Clear();
            }
        }

        #endregion
    }
}
