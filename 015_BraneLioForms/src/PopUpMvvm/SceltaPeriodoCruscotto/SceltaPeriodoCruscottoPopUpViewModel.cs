/*
 * Drives a popup for launching one of three sales statistics, "Agente", "Cliente" or "Articolo",
 * over a period type chosen from a list of cells. The constructor first works out, from the open
 * functions in MenuModel and the cached default, which launch option is favourite and which is
 * active. It then builds the period list and the month list used by the range pickers. The launch
 * option state (IsActive*, IsPreferito*) and the period state (TipoPeriodoSelezionato,
 * DataInzioPeriodo, DataFinePeriodo) are read together by OpenStatisticaVenduto and the Create*
 * methods. Those methods close this popup and hand a ready view to the menu through
 * MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using static BraneLio.Forms.MenuMvvm.MenuView;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.SceltaPeriodoImpostazioni;
using BraneLio.Forms.StatisticheUtente.Venduto.StatAgente;
using BraneLio.Forms.StatisticheUtente.Venduto.StatArticolo;
using BraneLio.Forms.StatisticheUtente.Venduto.StatCliente;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraneLio.Forms.PopUpMvvm.SceltaPeriodoCruscotto
{
    /// <summary>
    /// Holds two independent selections: which statistic to launch (three mutually exclusive
    /// IsActive flags) and which period type to apply (one selected cell in ListaTipiPeriodo, plus
    /// dates when its code is "2").
    /// </summary>
    public class SceltaPeriodoCruscottoPopUpViewModel : PopUpBaseViewModel
    {
        #region --- Gestione della lista dei tipi periodo ---

        /// <summary>
        /// Filled once by PrepareListaPeriodi with one cell per period code, in the order "1", "0",
        /// "2". Each cell's commands call back into SetPreferito and SetSelezionato on this
        /// instance.
        /// </summary>
        public ObservableCollection<CellaSceltaPeriodoPopUpViewModel> ListaTipiPeriodo { get; set; } =
           new ObservableCollection<CellaSceltaPeriodoPopUpViewModel>();
        /// <summary>
        /// The size defaults apply unless a caller passes its own width and height.
        /// </summary>
        public SceltaPeriodoCruscottoPopUpViewModel(int width = 650, int height = 550)
        {
            HeightRequest = height;
            WidthRequest = width;
            // PrepareTipiStatistica runs before PrepareListaPeriodi, but the two share no state.
            // The launch flags and the period list can be set up in either order.
            PrepareTipiStatistica();
            PrepareListaPeriodi();
            // OpenStatisticaVenduto is also reached from the confirm action of the "open function"
            // alert in the SetLancioX* methods.
            OpenStatisticaVendutoCommand = new Command(OpenStatisticaVenduto);
            SelectInizioCommand = new Command(SelectDataInizioPeriodo);
            SelectFineCommand = new Command(SelectDataFinePeriodo);
        }

        /// <summary>
        /// Assigned only in the constructor. The view binds to these to launch the statistic and to
        /// pick the start or end month of a custom range.
        /// </summary>
        public Command OpenStatisticaVendutoCommand { private set; get; }
        public Command SelectInizioCommand { private set; get; }
        public Command SelectFineCommand { private set; get; }
        #endregion
        #region --- Gestione della lancio venduto ---
        /// <summary>
        /// Created at the end of PrepareTipiStatistica, after the flags they toggle have their
        /// first values.
        /// </summary>
        public Command SetLancioXAgenteCommand { private set; get; }
        public Command SetLancioXClienteCommand { private set; get; }
        public Command SetLancioXArticoloCommand { private set; get; }
        public Command SetPreferitoXAgenteCommand { private set; get; }
        public Command SetPreferitoXClienteCommand { private set; get; }
        public Command SetPreferitoXArticoloCommand { private set; get; }
        /// <summary>
        /// Set once from GestioneSoggetto.IsMultiAgenteXUtente. When false, the Agente option is
        /// never made active by PrepareTipiStatistica.
        /// </summary>
        public bool IsVisibleLancioXAgente { private set; get; }
        /// <summary>
        /// True when MenuModel already lists an open function of type STATISTICA_VENDUTO_AGENTE.
        /// Launching then shows that function instead of creating a new one.
        /// </summary>
        public bool IsBloccoLancioXAgente { protected set; get; }
        /// <summary>
        /// Empty unless the matching IsBlocco flag is true, in which case it holds the
        /// "PannelloDiLancioView.FunzioneAperta" label. The same pattern applies to
        /// SecondTextCliente and SecondTextArticolo.
        /// </summary>
        public string SecondTextAgente { protected set; get; }
        public bool IsBloccoLancioXCliente { protected set; get; }
        public string SecondTextCliente { protected set; get; }
        public bool IsBloccoLancioXArticolo { protected set; get; }
        public string SecondTextArticolo { protected set; get; }
        private bool _isActiveLancioXAgente;
        /// <summary>
        /// One of three flags that SetLancioX* keep mutually exclusive. OpenStatisticaVenduto
        /// checks Agente first, then Cliente, and otherwise opens Articolo.
        /// </summary>
        public bool IsActiveLancioXAgente
        {
            get { return _isActiveLancioXAgente; }
            set
            {
                _isActiveLancioXAgente = value;
                RaisePropertyChanged(() => IsActiveLancioXAgente);
            }
        }
        private bool _isActiveLancioXCliente;
        public bool IsActiveLancioXCliente
        {
            get { return _isActiveLancioXCliente; }
            set
            {
                _isActiveLancioXCliente = value;
                RaisePropertyChanged(() => IsActiveLancioXCliente);
            }
        }
        private bool _isActiveLancioXArticolo;
        public bool IsActiveLancioXArticolo
        {
            get { return _isActiveLancioXArticolo; }
            set
            {
                _isActiveLancioXArticolo = value;
                RaisePropertyChanged(() => IsActiveLancioXArticolo);
            }
        }

        /// <summary>
        /// The IsPreferito flags mirror the cached default type: 0 for Agente, 1 for Cliente, 2 for
        /// Articolo. SetPreferitoX* sets exactly one of them and writes its number to the cache.
        /// </summary>
        private bool _isPreferitoLancioXAgente;
        public bool IsPreferitoLancioXAgente
        {
            get { return _isPreferitoLancioXAgente; }
            set
            {
                _isPreferitoLancioXAgente = value;
                RaisePropertyChanged(() => IsPreferitoLancioXAgente);
            }
        }
        private bool _isPreferitoLancioXCliente;
        public bool IsPreferitoLancioXCliente
        {
            get { return _isPreferitoLancioXCliente; }
            set
            {
                _isPreferitoLancioXCliente = value;
                RaisePropertyChanged(() => IsPreferitoLancioXCliente);
            }
        }
        private bool _isPreferitoLancioXArticolo;
        public bool IsPreferitoLancioXArticolo
        {
            get { return _isPreferitoLancioXArticolo; }
            set
            {
                _isPreferitoLancioXArticolo = value;
                RaisePropertyChanged(() => IsPreferitoLancioXArticolo);
            }
        }
        /// <summary>
        /// Reads the open functions and the cached default, picks the favourite and then the first
        /// launch option that can be made active, and creates the six launch and favourite
        /// commands.
        /// </summary>
        private void PrepareTipiStatistica()
        {
            //inizilizzo  i campi per l'esame slot aperti
            IsVisibleLancioXAgente = GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente);
            // Each IsBlocco check scans MenuModel.FunzioniAperte for a function of the matching
            // type. Any match is enough.
            IsBloccoLancioXAgente = MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.STATISTICA_VENDUTO_AGENTE);
            SecondTextAgente = IsBloccoLancioXAgente
                ? TranslateHelper.GetLabel("PannelloDiLancioView.FunzioneAperta")
                : string.Empty;
            IsBloccoLancioXCliente = MenuModel.FunzioniAperte.Any(i =>
                i.FunctionEnum == IndicatoriFunzioniItemType.STATISTICA_VENDUTO_CLIENTE);
            SecondTextCliente = IsBloccoLancioXCliente
                ? TranslateHelper.GetLabel("PannelloDiLancioView.FunzioneAperta")
                : string.Empty;
            IsBloccoLancioXArticolo = MenuModel.FunzioniAperte.Any(i =>
                i.FunctionEnum == IndicatoriFunzioniItemType.STATISTICA_VENDUTO_ARTICOLO);
            SecondTextArticolo = IsBloccoLancioXArticolo
                ? TranslateHelper.GetLabel("PannelloDiLancioView.FunzioneAperta")
                : string.Empty;

            //imposto i campi per il lancio
            var tipoStatVendDefault = GestioneUtility.GetCache_TipoStatisticaVendutoDefault(Ambiente.ambienteCorrente);
            // A cached default of 0 (Agente) is not usable when the Agente option is hidden. It is
            // moved to 1 (Cliente) both locally and in the cache, so later runs start from Cliente
            // directly.
            if (tipoStatVendDefault == 0)
            {
                if (IsVisibleLancioXAgente == false)
                {
                    tipoStatVendDefault = 1;
                    GestioneUtility.SetCache_TipoStatisticaVendutoDefault(Ambiente.ambienteCorrente, 1);
                }
            }
            // Each case marks its own option as favourite, then activates the first free option in
            // a fixed fallback order. If all candidates are blocked, no flag is active, and
            // OpenStatisticaVenduto falls through to OpenVendutoArticolo. A cached value other
            // than 0, 1 or 2 matches no case, so no favourite and no active flag are set.
            switch (tipoStatVendDefault)
            {
                // Order is Agente, then Cliente, then Articolo. Agente counts as free only when it
                // is also visible.
                case 0:
                    IsPreferitoLancioXAgente = true;
                    IsPreferitoLancioXCliente = false;
                    IsPreferitoLancioXArticolo = false;
                    // Example: with Agente visible but blocked and Cliente free, the Cliente flag
                    // becomes active while the favourite stays Agente.
                    if (IsBloccoLancioXAgente == false && IsVisibleLancioXAgente == true)
                        IsActiveLancioXAgente = true;
                    else
                    {
                        if (IsBloccoLancioXCliente == false)
                            IsActiveLancioXCliente = true;
                        else
                        {
                            if (IsBloccoLancioXArticolo == false)
                                IsActiveLancioXArticolo = true;
                        }
                    }
                    break;
                // Order is Cliente, then Agente (if visible and not blocked), then Articolo.
                // Example: cached value 1 with Cliente blocked and Agente visible and free gives
                // favourite Cliente and active Agente.
                case 1:
                    IsPreferitoLancioXAgente = false;
                    IsPreferitoLancioXCliente = true;
                    IsPreferitoLancioXArticolo = false;
                    if (IsBloccoLancioXCliente == false)
                        IsActiveLancioXCliente = true;
                    else
                    {
                        if (IsBloccoLancioXAgente == false && IsVisibleLancioXAgente == true)
                            IsActiveLancioXAgente = true;
                        else
                        {
                            if (IsBloccoLancioXArticolo == false)
                                IsActiveLancioXArticolo = true;
                        }
                    }
                    break;
                // Order is Articolo, then Agente (if visible and not blocked), then Cliente.
                case 2:
                    IsPreferitoLancioXAgente = false;
                    IsPreferitoLancioXCliente = false;
                    IsPreferitoLancioXArticolo = true;
                    if (IsBloccoLancioXArticolo == false)
                        IsActiveLancioXArticolo = true;
                    else
                    {
                        if (IsBloccoLancioXAgente == false && IsVisibleLancioXAgente == true)
                            IsActiveLancioXAgente = true;
                        else
                        {
                            if (IsBloccoLancioXCliente == false)
                                IsActiveLancioXCliente = true;
                        }
                    }
                    break;
            }


            //imposto le funzioni
            SetLancioXAgenteCommand = new Command(SetLancioXAgente);
            // These commands are bound from the view. Each one calls the private method of the
            // same suffix below.
            SetLancioXClienteCommand = new Command(SetLancioXCliente);
            SetLancioXArticoloCommand = new Command(SetLancioXArticolo);

            SetPreferitoXAgenteCommand = new Command(SetPreferitoXAgente);
            SetPreferitoXClienteCommand = new Command(SetPreferitoXCliente);
            SetPreferitoXArticoloCommand = new Command(SetPreferitoXArticolo);
        }
        /// <summary>
        /// Does nothing if Agente is already active. A free option is just switched on. For a
        /// blocked option the switch is made at once, an alert is shown, and the choice is either
        /// launched immediately on confirm or reverted on cancel.
        /// </summary>
        private void SetLancioXAgente()
        {
            if (IsActiveLancioXAgente == false)
            {
                // A blocked option means a function of this type is already open. Selecting it
                // therefore leads straight to the launch step instead of waiting for the launch
                // command.
                if (IsBloccoLancioXAgente)
                {
                    //salvo la vecchia selezione ed imposto la nuova
                    var isOldLancioXAgente = IsActiveLancioXAgente;
                    // The previous flags are captured before they change so the cancel action can
                    // restore them. At this point the Agente flag is always false, because of the
                    // outer check.
                    var isOldLancioXCliente = IsActiveLancioXCliente;
                    var isOldLancioxArticolo = IsActiveLancioXArticolo;

                    //imposta la nuova selezione
                    IsActiveLancioXAgente = true;
                    // The selection switches before the alert opens, so the view shows the new
                    // choice while the user decides.
                    IsActiveLancioXCliente = false;
                    IsActiveLancioXArticolo = false;

                    //generico avviso di funzioni aperte
                    var alertPopUp =
                        new AlertPopUpViewModel(
                            TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                            TranslateHelper.GetLabel(
                                "SceltaPeriodoCruscottoPopUp.MessaggioFunzioneAperta"),
                            TranslateHelper.GetLabel("PopUpAlert.Annulla"),
                            TranslateHelper.GetLabel("PopUpAlert.Conferma"),
                            250, 400);
                    // The alert is opened first and its commands are assigned afterwards. The user
                    // cannot press a button before this method returns, so the assignment order
                    // has no visible effect.
                    PopUpManager.OpenPopUp(alertPopUp);
                    // The alert is closed here, and OpenStatisticaVenduto then calls ClosePopUp
                    // again for this popup. It launches Agente, since that flag is now the active
                    // one.
                    alertPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        OpenStatisticaVenduto();
                    });

                    // Cancelling restores the three flags saved above, so the view returns to the
                    // option that was active before.
                    alertPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        IsActiveLancioXAgente = isOldLancioXAgente;
                        IsActiveLancioXCliente = isOldLancioXCliente;
                        IsActiveLancioXArticolo = isOldLancioxArticolo;
                    });
                }
                else
                {
                    // Plain switch for a free option: exactly one flag is true afterwards.
                    IsActiveLancioXAgente = true;
                    IsActiveLancioXCliente = false;
                    IsActiveLancioXArticolo = false;
                }
            }
        }
        /// <summary>
        /// Same flow as SetLancioXAgente, applied to the Cliente flag and its IsBlocco state.
        /// </summary>
        private void SetLancioXCliente()
        {
            if (IsActiveLancioXCliente == false)
            {
                if (IsBloccoLancioXCliente)
                {
                    //salvo la vecchia selezione ed imposto la nuova
                    var isOldLancioXAgente = IsActiveLancioXAgente;
                    var isOldLancioXCliente = IsActiveLancioXCliente;
                    var isOldLancioxArticolo = IsActiveLancioXArticolo;

                    //imposta la nuova selezione
                    IsActiveLancioXAgente = false;
                    IsActiveLancioXCliente = true;
                    IsActiveLancioXArticolo = false;

                    //generico avviso di funzioni aperte
                    var alertPopUp =
                        new AlertPopUpViewModel(
                            TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                            TranslateHelper.GetLabel(
                                "SceltaPeriodoCruscottoPopUp.MessaggioFunzioneAperta"),
                            TranslateHelper.GetLabel("PopUpAlert.Annulla"),
                            TranslateHelper.GetLabel("PopUpAlert.Conferma"),
                            250, 400);

                    PopUpManager.OpenPopUp(alertPopUp);
                    alertPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        OpenStatisticaVenduto();
                    });

                    alertPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        IsActiveLancioXAgente = isOldLancioXAgente;
                        IsActiveLancioXCliente = isOldLancioXCliente;
                        IsActiveLancioXArticolo = isOldLancioxArticolo;
                    });
                }
                else
                {
                    IsActiveLancioXAgente = false;
                    IsActiveLancioXCliente = true;
                    IsActiveLancioXArticolo = false;
                }
            }
        }
        /// <summary>
        /// Same flow as SetLancioXAgente, applied to the Articolo flag and its IsBlocco state.
        /// </summary>
        private void SetLancioXArticolo()
        {
            if (IsActiveLancioXArticolo == false)
            {
                if (IsBloccoLancioXArticolo)
                {
                    //salvo la vecchia selezione ed imposto la nuova
                    var isOldLancioXAgente = IsActiveLancioXAgente;
                    var isOldLancioXCliente = IsActiveLancioXCliente;
                    var isOldLancioxArticolo = IsActiveLancioXArticolo;

                    //imposta la nuova selezione
                    IsActiveLancioXAgente = false;
                    IsActiveLancioXCliente = false;
                    IsActiveLancioXArticolo = true;

                    //generico avviso di funzioni aperte
                    var alertPopUp =
                        new AlertPopUpViewModel(
                            TranslateHelper.GetLabel("PopUpAlert.Attenzione"),
                            TranslateHelper.GetLabel(
                                "SceltaPeriodoCruscottoPopUp.MessaggioFunzioneAperta"),
                            TranslateHelper.GetLabel("PopUpAlert.Annulla"),
                            TranslateHelper.GetLabel("PopUpAlert.Conferma"),
                            250, 400);
                    PopUpManager.OpenPopUp(alertPopUp);
                    alertPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        OpenStatisticaVenduto();
                    });

                    alertPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        IsActiveLancioXAgente = isOldLancioXAgente;
                        IsActiveLancioXCliente = isOldLancioXCliente;
                        IsActiveLancioXArticolo = isOldLancioxArticolo;
                    });
                }
                else
                {
                    IsActiveLancioXAgente = false;
                    IsActiveLancioXCliente = false;
                    IsActiveLancioXArticolo = true;
                }
            }
        }
        /// <summary>
        /// Changes the favourite, persists it as 0 in the cache, then also selects Agente for
        /// launch. That step goes through the same blocked-function alert when Agente is open.
        /// </summary>
        private void SetPreferitoXAgente()
        {
            IsPreferitoLancioXAgente = true;
            IsPreferitoLancioXCliente = false;
            IsPreferitoLancioXArticolo = false;
            // This value is what PrepareTipiStatistica reads the next time the popup is built.
            GestioneUtility.SetCache_TipoStatisticaVendutoDefault(Ambiente.ambienteCorrente, 0);
            // The cache is written before SetLancioXAgente runs, so cancelling its alert restores
            // the active flags but keeps the new favourite.
            SetLancioXAgente();
        }
        private void SetPreferitoXCliente()
        {
            IsPreferitoLancioXAgente = false;
            IsPreferitoLancioXCliente = true;
            IsPreferitoLancioXArticolo = false;
            // Cliente is stored as 1. This is the same number PrepareTipiStatistica uses as its
            // fallback when Agente is hidden.
            GestioneUtility.SetCache_TipoStatisticaVendutoDefault(Ambiente.ambienteCorrente, 1);
            SetLancioXCliente();
        }
        private void SetPreferitoXArticolo()
        {
            IsPreferitoLancioXAgente = false;
            IsPreferitoLancioXCliente = false;
            IsPreferitoLancioXArticolo = true;
            // Articolo is stored as 2, matching the last case of the switch in
            // PrepareTipiStatistica.
            GestioneUtility.SetCache_TipoStatisticaVendutoDefault(Ambiente.ambienteCorrente, 2);
            SetLancioXArticolo();
        }
        #endregion
        #region --- Gestione periodo ---   
        /// <summary>
        /// The CoppiaValori of the selected period cell. Its Codice decides whether the Create*
        /// methods use the chosen range ("2") or start of year to now.
        /// </summary>
        private CoppiaValori _tipoPeriodoSelezionato;
        public CoppiaValori TipoPeriodoSelezionato
        {
            get { return _tipoPeriodoSelezionato; }
            set
            {
                // The reference check means reassigning the same object raises no notification and
                // leaves IsVisibleSceltaPeriodo unchanged.
                if (_tipoPeriodoSelezionato != value)
                {
                    _tipoPeriodoSelezionato = value;
                    RaisePropertyChanged(() => TipoPeriodoSelezionato);
                    // The month-range pickers are shown only for code "2". Assigning null here
                    // would throw, because Codice is read without a null check.
                    IsVisibleSceltaPeriodo = _tipoPeriodoSelezionato.Codice == "2";
                }
            }
        }
        /// <summary>
        /// Updated only through the TipoPeriodoSelezionato setter in this code. It is true exactly
        /// when the selected period code is "2".
        /// </summary>
        private bool _isVisibleSceltaPeriodo;
        public bool IsVisibleSceltaPeriodo
        {
            get { return _isVisibleSceltaPeriodo; }
            set
            {
                _isVisibleSceltaPeriodo = value;
                RaisePropertyChanged(() => IsVisibleSceltaPeriodo);
            }
        }
        public string _labelInizioPeriodo;
        /// <summary>
        /// Display text for the chosen start month. It is always changed together with
        /// DataInzioPeriodo.
        /// </summary>
        public string LabelInizioPeriodo
        {
            get { return _labelInizioPeriodo; }
            set
            {
                _labelInizioPeriodo = value;
                RaisePropertyChanged(() => LabelInizioPeriodo);
            }
        }
        private string _labelFinePeriodo;
        /// <summary>
        /// Display text for the end. It starts as the "Oggi" label and becomes a month label once
        /// an end month is picked.
        /// </summary>
        public string LabelFinePeriodo
        {
            get { return _labelFinePeriodo; }
            set
            {
                _labelFinePeriodo = value;
                RaisePropertyChanged(() => LabelFinePeriodo);
            }
        }
        /// <summary>
        /// Twelve pairs with codes "1" to "12", each paired with the label key "Mese_" plus code
        /// minus one. The pickers below map these codes back to dates.
        /// </summary>
        private List<CoppiaValori> _mesiCollection;

        /// <summary>
        /// Start of the custom range. It is always the first day of a month in the current year,
        /// set by PrepareListaPeriodi, SetPreferito, SetSelezionato or SelectDataInizioPeriodo.
        /// </summary>
        private DateTime _dataInzioPeriodo;
        public DateTime DataInzioPeriodo
        {
            get { return _dataInzioPeriodo; }
            set
            {
                _dataInzioPeriodo = value;
                RaisePropertyChanged(() => DataInzioPeriodo);
            }
        }
        /// <summary>
        /// End of the custom range. It is either today's date at midnight or the last day of a
        /// chosen month in the current year.
        /// </summary>
        private DateTime _dataFinePeriodo;
        public DateTime DataFinePeriodo
        {
            get { return _dataFinePeriodo; }
            set
            {
                _dataFinePeriodo = value;
                RaisePropertyChanged(() => DataFinePeriodo);
            }
        }
        /// <summary>
        /// Builds the month list and the period cells, selects the cell that matches the cached
        /// default period, and fills in the default range when that default is code "2".
        /// </summary>
        private void PrepareListaPeriodi()
        {
            _mesiCollection = new List<CoppiaValori>()
            {
                new CoppiaValori("1",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0")),
                new CoppiaValori("2",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1")),
                new CoppiaValori("3",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2")),
                new CoppiaValori("4",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3")),
                new CoppiaValori("5",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4")),
                new CoppiaValori("6",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5")),
                new CoppiaValori("7",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6")),
                new CoppiaValori("8",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7")),
                new CoppiaValori("9",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8")),
                new CoppiaValori("10",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9")),
                new CoppiaValori("11",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10")),
                new CoppiaValori("12",TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11")),
            };

            #region --- Periodo ---
            // Codes are the strings "1", "0" and "2". Only "2" has special handling here and in
            // the Create* methods.
            var listaPeriodi = new List<CoppiaValori>();
            listaPeriodi.Add(new CoppiaValori("1", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CalcoloADataOdierna")));
            listaPeriodi.Add(new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Annointero")));
            listaPeriodi.Add(new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CalcoloAPeriodo")));
            // The cached default is cast to int and turned into a string to compare with the cell
            // codes. A value of 2, for example, matches the third cell.
            var tipoPeriodoDefault = GestioneUtility.GetCache_TipoPeriodoImpostazioniStatisticaVendutoDefault(Ambiente.ambienteCorrente);
            foreach (var item in listaPeriodi)
            {
                // At startup the favourite cell and the selected cell are the same one, so a
                // single boolean feeds both constructor arguments.
                var isPreferito = item.Codice == ((int)tipoPeriodoDefault).ToString();
                bool isTipoSel = isPreferito;
                var cella = new CellaSceltaPeriodoPopUpViewModel(item, isPreferito, isTipoSel);
                // Each lambda captures its own cella, because foreach gives a fresh variable per
                // iteration. Every cell therefore reports itself to SetPreferito and
                // SetSelezionato.
                cella.SetPreferitoCommand = new Command(() => { SetPreferito(cella); });
                cella.SetSelezionatoCommand = new Command(() => { SetSelezionato(cella); });
                ListaTipiPeriodo.Add(cella);
            }
            // Takes the first selected cell. If the cached value matched no code, FirstOrDefault
            // returns null, and the following Codice read needs a non-null selection.
            TipoPeriodoSelezionato = ListaTipiPeriodo.FirstOrDefault(i => i.IsTipoSelezionato)?.Periodo;
            // The default range runs from 1 January of the current year to today. It is labelled
            // with the first month label and the "Oggi" label.
            if (TipoPeriodoSelezionato.Codice == "2")
            {
                DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                DataFinePeriodo = DateTime.Now.Date;
                LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
            }
            #endregion
        }
        /// <summary>
        /// Saves the cell's code as the new default period, makes that cell the selection, and
        /// marks it as both favourite and selected in the list.
        /// </summary>
        private void SetPreferito(CellaSceltaPeriodoPopUpViewModel cellaSceltaPeriodo)
        {
            // The string Codice is passed to the save call directly, while PrepareListaPeriodi
            // reads the cached default back as a number before comparing.
            var codicePreferito = cellaSceltaPeriodo.Periodo.Codice;
            GestioneUtility.SaveTipoPeriodoImpostazioniStaticaPreferitoStatisticaVenduto(Ambiente.ambienteCorrente, codicePreferito);
            // This goes through the property setter, so the month-range visibility follows the new
            // favourite. Unlike SetSelezionato, this path keeps dates already chosen for a range.
            var isGiaSceltaPeriodo = TipoPeriodoSelezionato?.Codice == "2";
            TipoPeriodoSelezionato = cellaSceltaPeriodo.Periodo;
            // Example: moving the favourite from "1" to "2" resets the range to 1 January through
            // today. Moving it from "2" to "2" again keeps the range already picked.
            if (TipoPeriodoSelezionato.Codice == "2" && isGiaSceltaPeriodo == false)
            {
                DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                DataFinePeriodo = DateTime.Now.Date;
                LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
            }
            // Every cell is rewritten, so exactly one cell ends up favourite and selected, and any
            // earlier selection that differed from the favourite is cleared.
            foreach (var item in ListaTipiPeriodo)
            {
                item.IsTipoPreferito = item.Periodo.Codice == TipoPeriodoSelezionato.Codice;
                item.IsTipoSelezionato = item.IsTipoPreferito;
            }
        }
        /// <summary>
        /// Changes only the selection, not the favourite or the cache. Unlike SetPreferito,
        /// choosing code "2" always resets the range, even if "2" was already selected.
        /// </summary>
        private void SetSelezionato(CellaSceltaPeriodoPopUpViewModel cellaSceltaPeriodo)
        {
            TipoPeriodoSelezionato = cellaSceltaPeriodo.Periodo;
            // Clears the selected mark on every other cell, so the list always shows a single
            // selected period.
            ListaTipiPeriodo.ForEach(i => i.IsTipoSelezionato = i.Periodo.Codice == TipoPeriodoSelezionato.Codice);

            // The reset restores 1 January of the current year through today and the matching
            // labels, discarding any months chosen before.
            if (TipoPeriodoSelezionato.Codice == "2")
            {
                DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                DataFinePeriodo = DateTime.Now.Date;
                LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
            }
        }
        /// <summary>
        /// Opens the month list and, on confirm, moves the range start to the first day of the
        /// chosen month in the current year. The new start must not be later than the current end.
        /// </summary>
        private void SelectDataInizioPeriodo()
        {
            // The shared _mesiCollection is passed in, so this picker and the end-month picker
            // offer the same twelve entries.
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel(
                 TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TipoPeriodo"), _mesiCollection, null, 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);
            listaGenericaPopUp.CloseCommand = new Command(() => { PopUpManager.ClosePopUp(); });
            // The popup is opened before its commands are assigned, the same pattern used
            // elsewhere in this class.
            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                DateTime tmpDataInizioPeriodo;
                string tmpLabelInizioPeriodo;
                // Reads ItemSelezionato.Codice without a null check, so confirming requires an
                // item to be selected. Each code "n" maps to day 1 of month n.
                switch (listaGenericaPopUp.ItemSelezionato.Codice)
                {
                    case "1":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                        break;
                    case "2":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 2, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1");
                        break;
                    case "3":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 3, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2");
                        break;
                    case "4":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 4, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3");
                        break;
                    case "5":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 5, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4");
                        break;
                    case "6":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 6, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                        break;
                    case "7":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 7, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                        break;
                    case "8":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 8, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7");
                        break;
                    case "9":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 9, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8");
                        break;
                    case "10":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 10, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9");
                        break;
                    case "11":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 11, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10");
                        break;
                    case "12":
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 12, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                        break;
                    // Any code outside "1" to "12" falls back to January, the same as code "1".
                    default:
                        tmpDataInizioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                        tmpLabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                        break;
                }

                // Example: with the end left at today and today in March, picking "4" gives 1
                // April, which is later, so the alert is shown and the start stays unchanged.
                // Picking "3" gives 1 March, which is accepted.
                if (tmpDataInizioPeriodo > DataFinePeriodo)
                {
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, 400, 250);
                }
                else
                {
                    // Date is a no-op here because the built value already has no time part. The
                    // date and label are updated together only when the check passes.
                    DataInzioPeriodo = tmpDataInizioPeriodo.Date;
                    LabelInizioPeriodo = tmpLabelInizioPeriodo;
                }
            });
        }
        /// <summary>
        /// Mirror of SelectDataInizioPeriodo for the end of the range. It maps each month code to
        /// that month's last day in the current year and rejects ends earlier than the start.
        /// </summary>
        private void SelectDataFinePeriodo()
        {
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel(
                 TranslateHelper.GetLabel("ParametriFiltroClienti.TipoPeriodo"), _mesiCollection, null, 450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);
            listaGenericaPopUp.CloseCommand = new Command(() => { PopUpManager.ClosePopUp(); });
            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                DateTime tmpDataFinePeriodo;
                string tmpLabelFinePeriodo;
                switch (listaGenericaPopUp.ItemSelezionato.Codice)
                {
                    case "1":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 1, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                        break;
                    case "2":
                        // February is the only month whose last day is computed: 29 in a leap year
                        // and 28 otherwise. The other months use fixed day counts.
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 2, DateTime.DaysInMonth(DateTime.Now.Year, 2));
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1");
                        break;
                    case "3":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 3, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2");
                        break;
                    case "4":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 4, 30);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3");
                        break;
                    case "5":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 5, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4");
                        break;
                    case "6":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 6, 30);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                        break;
                    case "7":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 7, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                        break;
                    case "8":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 8, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7");
                        break;
                    case "9":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 9, 30);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8");
                        break;
                    case "10":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 10, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9");
                        break;
                    case "11":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 11, 30);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10");
                        break;
                    case "12":
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 12, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                        break;
                    // Any code outside "1" to "12" falls back to 31 December, the same as code
                    // "12".
                    default:
                        tmpDataFinePeriodo = new DateTime(DateTime.Now.Year, 12, 31);
                        tmpLabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                        break;
                }

                // Example: with the start at 1 May, picking "3" gives 31 March, which is earlier,
                // so the alert is shown. An end in the same month as the start is always accepted,
                // because the start is day 1 and the end is the last day.
                if (tmpDataFinePeriodo < DataInzioPeriodo)
                {
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, 400, 250);
                }
                else
                {
                    DataFinePeriodo = tmpDataFinePeriodo.Date;
                    LabelFinePeriodo = tmpLabelFinePeriodo;
                }
            });
        }
        #endregion
        #region --- Selezione statistica confermata ---
        /// <summary>
        /// Entry point for the launch command and for the confirm action of the blocked-function
        /// alert. It closes the popup and opens exactly one statistic based on the active flag.
        /// </summary>
        private void OpenStatisticaVenduto()
        {
            // This popup is closed before the statistic is prepared, so any popup opened later
            // (loading or group closing) replaces it.
            PopUpManager.ClosePopUp();
            // If no flag is active, for example when PrepareTipiStatistica found every option
            // blocked, the else branch opens Articolo.
            if (IsActiveLancioXAgente)
                OpenVendutoAgente();
            else if (IsActiveLancioXCliente)
                OpenVendutoCliente();
            else
                OpenVendutoArticolo();
        }
        /// <summary>
        /// Either brings the already open Agente function forward, asks the user which open
        /// functions of its group to close when there is no free slot, or creates a new function
        /// directly.
        /// </summary>
        private async void OpenVendutoAgente()
        {
            // A loading popup is shown and the method yields briefly before the slower work, since
            // this async void method runs on the caller's thread.
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(200);
            // For a blocked option the first open STATISTICA_VENDUTO_AGENTE function is sent with
            // "ShowFunction" instead of creating a second one.
            if (IsBloccoLancioXAgente)
            {
                MessagingCenter.Send(new CurrentModelMessage(
                    MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum ==
                    IndicatoriFunzioniItemType.STATISTICA_VENDUTO_AGENTE)),
                    "ShowFunction");
            }
            else
            {
                // When MenuModel reports no free slot for this type, the user has to pick
                // functions to close before a new one can open.
                if (MenuModel.IsDisponibileSlotPerAperturaFunzione(
                    IndicatoriFunzioniItemType.STATISTICA_VENDUTO_AGENTE) == false)
                {
                    // The loading popup is closed first so the group closing popup is the one on
                    // screen. FunzioniApertePerGruppo supplies the list it shows.
                    PopUpManager.ClosePopUpCaricamento();
                    var functionAperteXGruppo = MenuModel.GetFunzioniApertePerGruppo(
                        IndicatoriFunzioniItemType.STATISTICA_VENDUTO_AGENTE);

                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(
                            TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoAgente"),
                            functionAperteXGruppo, 500, 450);

                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                    });
                    // On confirm, only the entries marked IsSelectedForClosing are sent as
                    // FunctionBase objects under "CloseFunctionsOpenedByList". The delays space
                    // out closing the popup, closing the functions and creating the new one.
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(200);
                        MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.
                            Where(i => i.IsSelectedForClosing == true).Select(i => i.FunctionBase).ToList(),
                            "CloseFunctionsOpenedByList");
                        await Task.Delay(200);
                        // The new function is created whatever the user selected for closing,
                        // including an empty selection.
                        CreateVendutoAgente();
                    });
                }
                else
                    CreateVendutoAgente();
            }
        }
        /// <summary>
        /// Builds the Agente function view model with the menu group, title and type, loads it with
        /// the chosen period, and sends a view bound to it to the menu.
        /// </summary>
        private void CreateVendutoAgente()
        {
            var funzione = new FunctionVendutoAgenteViewModel(true, false)
            {
                //setto il menu
                Group = TranslateHelper.GetLabel("FunctionLancioVenduto.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoAgente"),
                FunctionEnum = IndicatoriFunzioniItemType.STATISTICA_VENDUTO_AGENTE
            };
            // Without a custom range, the period is 1 January of the current year up to now,
            // including the current time. With code "2", the picked range dates replace both ends.
            var periodoDal = new DateTime(DateTime.Now.Year, 1, 1);
            var periodoAl = DateTime.Now;
            if (TipoPeriodoSelezionato.Codice == "2")
            {
                periodoDal = DataInzioPeriodo;
                periodoAl = DataFinePeriodo;
            }
            // Besides the period type and the two dates, every other filter argument is passed as
            // null, false or 0.
            funzione.PannelloParametriFiltro.LoadParametriIniziali(
                null, null, null, null, null, null, null, false, false, TipoPeriodoSelezionato, periodoDal, periodoAl, null, null, null, null, null, null, false, 0);
            //carico i dati elenco
            funzione.LoadDatiFunzione();
            //creo la vista e la apro
            var contentView = OldViewFactory.GetViewFormTypeModel(funzione.GetType().ToString(), true);
            // The binding context is set before the view is sent, so the receiver of
            // "OpenFunctionFromCollegamenti" gets a view already wired to the loaded function.
            contentView.BindingContext = funzione;
            MessagingCenter.Send(new CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");
        }
        /// <summary>
        /// Same flow as OpenVendutoAgente for the Cliente type. The only difference is a 150 ms
        /// first delay instead of 200 ms.
        /// </summary>
        private async void OpenVendutoCliente()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            if (IsBloccoLancioXCliente)
                MessagingCenter.Send(new CurrentModelMessage(
                    MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum ==
                    IndicatoriFunzioniItemType.STATISTICA_VENDUTO_CLIENTE)),
                    "ShowFunction");
            else
            {
                if (MenuModel.IsDisponibileSlotPerAperturaFunzione(
                    IndicatoriFunzioniItemType.STATISTICA_VENDUTO_CLIENTE) == false)
                {
                    PopUpManager.ClosePopUpCaricamento();
                    var functionAperteXGruppo = MenuModel.GetFunzioniApertePerGruppo(
                        IndicatoriFunzioniItemType.STATISTICA_VENDUTO_CLIENTE);
                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(
                            TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoCliente"),
                            functionAperteXGruppo, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                        {
                            PopUpManager.ClosePopUp();
                            PopUpManager.OpenPopUpCaricamento("");
                            await Task.Delay(200);
                            MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.
                               Where(i => i.IsSelectedForClosing == true).Select(i => i.FunctionBase).ToList(),
                               "CloseFunctionsOpenedByList");
                            await Task.Delay(200);
                            CreateVendutoCliente();
                        });
                }
                else
                    CreateVendutoCliente();
            }
        }
        /// <summary>
        /// Same as CreateVendutoAgente, applied to FunctionVendutoClienteViewModel, with the
        /// Cliente title and type.
        /// </summary>
        private void CreateVendutoCliente()
        {
            var funzione = new FunctionVendutoClienteViewModel(true, false)
            {
                //setto il menu
                Group = TranslateHelper.GetLabel("FunctionLancioVenduto.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoCliente"),
                FunctionEnum = IndicatoriFunzioniItemType.STATISTICA_VENDUTO_CLIENTE
            };
            var periodoDal = new DateTime(DateTime.Now.Year, 1, 1);
            var periodoAl = DateTime.Now;
            if (TipoPeriodoSelezionato.Codice == "2")
            {
                periodoDal = DataInzioPeriodo;
                periodoAl = DataFinePeriodo;
            }
            funzione.PannelloParametriFiltro.LoadParametriIniziali(
                null, null, null, null, null, null, null, false, false, TipoPeriodoSelezionato, periodoDal, periodoAl, null, null, null, null, null, null, false, 0);
            //carico i dati elenco
            funzione.LoadDatiFunzione();
            //creo la vista e la apro
            var contentView = OldViewFactory.GetViewFormTypeModel(funzione.GetType().ToString(), true);
            contentView.BindingContext = funzione;
            MessagingCenter.Send(new CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");
        }
        /// <summary>
        /// Same flow as OpenVendutoAgente for the Articolo type, also with a 150 ms first delay.
        /// </summary>
        private async void OpenVendutoArticolo()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            if (IsBloccoLancioXArticolo)
                MessagingCenter.Send(new CurrentModelMessage(
                    MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum ==
                    IndicatoriFunzioniItemType.STATISTICA_VENDUTO_ARTICOLO)),
                    "ShowFunction");
            else
            {
                if (MenuModel.IsDisponibileSlotPerAperturaFunzione(
                    IndicatoriFunzioniItemType.STATISTICA_VENDUTO_ARTICOLO) == false)
                {
                    PopUpManager.ClosePopUpCaricamento();
                    var functionAperteXGruppo = MenuModel.GetFunzioniApertePerGruppo(
                        IndicatoriFunzioniItemType.STATISTICA_VENDUTO_ARTICOLO);
                    var chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(
                            TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoArticolo"),
                            functionAperteXGruppo, 500, 450);
                    PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);
                    chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                        });
                    chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                        {
                            PopUpManager.ClosePopUp();
                            PopUpManager.OpenPopUpCaricamento("");
                            await Task.Delay(200);
                            MessagingCenter.Send(chiusuraFunzioniXGruppoPopUp.FunctionList.
                               Where(i => i.IsSelectedForClosing == true).Select(i => i.FunctionBase).ToList(),
                               "CloseFunctionsOpenedByList");
                            await Task.Delay(200);
                            CreateVendutoArticolo();
                        });
                }
                else
                    CreateVendutoArticolo();
            }
        }
        /// <summary>
        /// Same as CreateVendutoAgente, applied to FunctionVendutoArticoloViewModel, with the
        /// Articolo title and type.
        /// </summary>
        private void CreateVendutoArticolo()
        {
            var funzione = new FunctionVendutoArticoloViewModel(true, false)
            {
                //setto il menu
                Group = TranslateHelper.GetLabel("FunctionLancioVenduto.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioVenduto.ConsegnatoArticolo"),
                FunctionEnum = IndicatoriFunzioniItemType.STATISTICA_VENDUTO_ARTICOLO
            };
            var periodoDal = new DateTime(DateTime.Now.Year, 1, 1);
            var periodoAl = DateTime.Now;
            if (TipoPeriodoSelezionato.Codice == "2")
            {
                periodoDal = DataInzioPeriodo;
                periodoAl = DataFinePeriodo;
            }
            funzione.PannelloParametriFiltro.LoadParametriIniziali(
                null, null, null, null, null, null, null, false, false, TipoPeriodoSelezionato, periodoDal, periodoAl, null, null, null, null, null, null, false, 0);
            //carico i dati elenco
            funzione.LoadDatiFunzione();
            //creo la vista e la apro
            var contentView = OldViewFactory.GetViewFormTypeModel(funzione.GetType().ToString(), true);
            contentView.BindingContext = funzione;
            MessagingCenter.Send(new CurrentViewMessage(contentView), "OpenFunctionFromCollegamenti");
        }
        #endregion
    }
}
