/*
 * Drives a launch panel that opens one of three "saldato" statistics: by agent, by client or by
 * article. The constructor builds the shared filter panel. It flags each variant already among the
 * menu's open functions as blocked. It then reads the cached preferred variant and picks an active
 * one, falling back when the preferred one is blocked. The three preference commands update the
 * preferred flags and persist the choice. The panel's search command routes to one open method,
 * which copies the current filter values into a new statistic view model, loads its data and hands
 * a bound view to the menu through MessagingCenter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.MenuMvvm;
using static BraneLio.Forms.MenuMvvm.MenuView;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoAgente;
using BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoArticolo;
using BraneLio.Forms.StatisticheUtente.Saldato.StatSaldatoCliente;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.PannelloDiLancio
{
    public class FunctionLancioStatisticaSaldatoViewModel : FunctionLancioStatisticaBaseViewModel
    {
        public FunctionLancioStatisticaSaldatoViewModel()
        {
            // The panel is created before anything else because the last statement of the
            // constructor attaches the search command to it.
            ParametriFiltroStatistica = new PannelloParametriFiltroViewModel(true, false, false, false, false, true);

            // A variant counts as blocked when a function of the same type is already in
            // MenuModel.FunzioniAperte. This is checked once here, so later changes to the open
            // list are not reflected in IsBloccoLancioXAgente.
            IsBloccoLancioXAgente = MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatistSaldatoAgente);
            // Only blocked variants get the translated secondary label; the others get an empty
            // string.
            SecondTextAgente = IsBloccoLancioXAgente ? TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.FunzioneAperta") : string.Empty;

            IsBloccoLancioXCliente = MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatistSaldatoCliente);
            SecondTextCliente = IsBloccoLancioXCliente ? TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.FunzioneAperta") : string.Empty;

            IsBloccoLancioXArticolo = MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatistSaldatoArticolo);
            SecondTextArticolo = IsBloccoLancioXArticolo ? TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.FunzioneAperta") : string.Empty;

            // The cached value follows the case labels below: 0 is agent, 1 is client, 2 is
            // article.
            var prefereitoXTipoStatistica = GestioneUtility.GetCache_TipoStatisticaSaldatoDefault(Ambiente.ambienteCorrente);
            // A cached 0 is rewritten to 1 for a user who is not multi-agent, both locally and in
            // the cache. For example, a cache holding 0 for a single-agent user ends in the client
            // branch and leaves 1 stored.
            if ((0 == prefereitoXTipoStatistica) && !GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente))
            {
                prefereitoXTipoStatistica = 1;
                GestioneUtility.SetCache_TipoStatisticaSaldatoDefault(Ambiente.ambienteCorrente, 1);
            }
            // A value outside 0–2 matches no case, so this constructor sets none of the preferred
            // or active flags. OpenStatisticaSaldato then falls through to the article statistic.
            switch (prefereitoXTipoStatistica)
            {
                case 0:  //Agente
                    IsPreferitoLancioXAgente = true;
                    IsPreferitoLancioXCliente = false;
                    IsPreferitoLancioXArticolo = false;
                    // Fallback order is agent, then client, then article. The agent variant also
                    // needs IsVisibleLancioXAgente. If all three are blocked, no variant becomes
                    // active here.
                    if (!IsBloccoLancioXAgente && IsVisibleLancioXAgente)
                        IsActiveLancioXAgente = true;
                    else if (!IsBloccoLancioXCliente)
                        IsActiveLancioXCliente = true;
                    else if (!IsBloccoLancioXArticolo)
                        IsActiveLancioXArticolo = true;
                    break;
                case 1:  //Cliente
                    IsPreferitoLancioXAgente = false;
                    IsPreferitoLancioXCliente = true;
                    IsPreferitoLancioXArticolo = false;
                    // With client preferred, client is tried first, then agent (not blocked and
                    // visible), then article.
                    if (!IsBloccoLancioXCliente)
                        IsActiveLancioXCliente = true;
                    else if (!IsBloccoLancioXAgente && IsVisibleLancioXAgente)
                        IsActiveLancioXAgente = true;
                    else if (!IsBloccoLancioXArticolo)
                        IsActiveLancioXArticolo = true;
                    break;
                case 2:  //Articolo
                    IsPreferitoLancioXAgente = false;
                    IsPreferitoLancioXCliente = false;
                    IsPreferitoLancioXArticolo = true;
                    // With article preferred, article is tried first, then agent (not blocked and
                    // visible), then client.
                    if (!IsBloccoLancioXArticolo)
                        IsActiveLancioXArticolo = true;
                    else if (!IsBloccoLancioXAgente && IsVisibleLancioXAgente)
                        IsActiveLancioXAgente = true;
                    else if (!IsBloccoLancioXCliente)
                        IsActiveLancioXCliente = true;
                    break;
            }

            SetPreferitoXAgenteCommand = new Command(SetPreferitoXAgente);
            SetPreferitoXClienteCommand = new Command(SetPreferitoXCliente);
            SetPreferitoXArticoloCommand = new Command(SetPreferitoXArticolo);
            // Searching from the filter panel launches whichever statistic is active when the
            // command runs.
            ParametriFiltroStatistica.CercaCommand = new Command(OpenStatisticaSaldato);
        }

        /// <summary>
        /// Marks agent as preferred and stores 0 in the cache, then calls the inherited
        /// SetLancioXAgente. For a user who is not multi-agent, the stored 0 is turned back into 1
        /// the next time this view model is constructed.
        /// </summary>
        private void SetPreferitoXAgente()
        {
            IsPreferitoLancioXAgente = true;
            IsPreferitoLancioXCliente = false;
            IsPreferitoLancioXArticolo = false;
            GestioneUtility.SetCache_TipoStatisticaSaldatoDefault(Ambiente.ambienteCorrente, 0);
            SetLancioXAgente();
        }

        /// <summary>
        /// Marks client as preferred, stores 1 in the cache and calls the inherited
        /// SetLancioXCliente.
        /// </summary>
        private void SetPreferitoXCliente()
        {
            IsPreferitoLancioXAgente = false;
            IsPreferitoLancioXCliente = true;
            IsPreferitoLancioXArticolo = false;
            GestioneUtility.SetCache_TipoStatisticaSaldatoDefault(Ambiente.ambienteCorrente, 1);
            SetLancioXCliente();
        }

        /// <summary>
        /// Marks article as preferred, stores 2 in the cache and calls the inherited
        /// SetLancioXArticolo.
        /// </summary>
        private void SetPreferitoXArticolo()
        {
            IsPreferitoLancioXAgente = false;
            IsPreferitoLancioXCliente = false;
            IsPreferitoLancioXArticolo = true;
            GestioneUtility.SetCache_TipoStatisticaSaldatoDefault(Ambiente.ambienteCorrente, 2);
            SetLancioXArticolo();
        }

        /// <summary>
        /// Agent is checked before client. The article statistic is opened whenever neither is
        /// active, even if IsActiveLancioXArticolo is also false.
        /// </summary>
        private void OpenStatisticaSaldato()
        {
            if (IsActiveLancioXAgente)
                OpenSaldatoAgente();
            else if (IsActiveLancioXCliente)
                OpenSaldatoCliente();
            else
                OpenSaldatoArticolo();
        }

        /// <summary>
        /// Shows the loading popup and waits 200 ms before building the agent statistic. The
        /// remaining steps run after the await.
        /// </summary>
        private async void OpenSaldatoAgente()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(200);
            // When an agent statistic was already open at construction time, CloseFunction is sent
            // with its model before the new one is created. FirstOrDefault yields null if that
            // function is no longer in the open list.
            if (IsBloccoLancioXAgente)
            {
                MessagingCenter.Send(
                    new CurrentModelMessage(
                        MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatistSaldatoAgente)
                    ),
                    "CloseFunction"
                );
            }

            // Group, Title and FunctionEnum are set in the initializer, so they are in place
            // before the filter parameters and data are loaded.
            var functionViewModelSaldatoAgente = new FunctionSaldatoAgenteViewModel {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoAgente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatistSaldatoAgente
            };
            //Parametri
            var codiceInternoCliente = ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            // Each ?. read yields null when the filter has no selection, so unselected client
            // criteria reach LoadParametriIniziali as null codes.
            var codiceNazione = ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            var codiceRegione = ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            var codiceProvincia = ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            var codiceZona = ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            var codiceCategoriaStatistica = ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            var categoriaAttivitaAtecoFatt = ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            bool isToggledVisualizzaIndirizzoFatt = ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            bool isToggledDataRegistrazione = ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            // The period type and both dates are read from the client sub-panel, together with the
            // two client toggles above.
            CoppiaValori tipoPeriodoData = ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInzioPeriodo = ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            // Article criteria come from the article sub-panel and also become null when nothing
            // is selected.
            string codiceInternoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            var codiceMarcaArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            var tipoTipologia = ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            var codiceTipologiaArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            var codiceGruppoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            var codiceStatoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            bool isToggledVisualizzaUMAlternativa = ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // Arguments are positional and their order differs from the order they were read. The
            // UM toggle goes ninth, before the period type, and the date-registration toggle goes
            // just before the constant 0, so any edit must follow the method's signature.
            functionViewModelSaldatoAgente.PannelloParametriFiltro.LoadParametriIniziali(
                codiceInternoCliente,
                codiceNazione,
                codiceRegione,
                codiceProvincia,
                codiceZona,
                codiceCategoriaStatistica,
                categoriaAttivitaAtecoFatt,
                isToggledVisualizzaIndirizzoFatt,
                isToggledVisualizzaUMAlternativa,
                tipoPeriodoData,
                dataInzioPeriodo,
                dataFinePeriodo,
                codiceInternoArticolo,
                codiceMarcaArticolo,
                tipoTipologia,
                codiceTipologiaArticolo,
                codiceGruppoArticolo,
                codiceStatoArticolo,
                isToggledDataRegistrazione,
                0
            );
            // LoadDatiFunzione is called after LoadParametriIniziali, so the new panel already
            // holds the copied filters when loading starts.
            functionViewModelSaldatoAgente.LoadDatiFunzione();

            // The view is looked up from the view model's runtime type name. Its BindingContext is
            // set before SwitchOpenedFunction is sent, so the receiver gets a view already bound
            // to the new statistic.
            var contentView = OldViewFactory.GetViewFormTypeModel(functionViewModelSaldatoAgente.GetType().ToString(), true);
            contentView.BindingContext = functionViewModelSaldatoAgente;
            MessagingCenter.Send(new CurrentViewMessage(contentView, this), "SwitchOpenedFunction");
        }

        /// <summary>
        /// Same sequence as the agent launch, with a 150 ms wait and the client statistic types.
        /// </summary>
        private async void OpenSaldatoCliente()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);
            // Closes an already open client statistic, found in FunzioniAperte by its
            // FunctionEnum, before the new one is built.
            if (IsBloccoLancioXCliente)
            {
                MessagingCenter.Send(
                    new CurrentModelMessage(
                        MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatistSaldatoCliente)
                    ),
                    "CloseFunction"
                );
            }

            // Uses the client title label and the StatistSaldatoCliente enum value, which matches
            // the value checked at 29.
            var functionViewModelSaldatoCliente = new FunctionSaldatoClienteViewModel {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoCliente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatistSaldatoCliente
            };
            //Parametri
            var codiceInternoCliente = ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            // The filter values are copied exactly as in the agent launch, with null codes for
            // unselected criteria.
            var codiceNazione = ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            var codiceRegione = ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            var codiceProvincia = ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            var codiceZona = ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            var codiceCategoriaStatistica = ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            var categoriaAttivitaAtecoFatt = ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            bool isToggledVisualizzaIndirizzoFatt = ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            bool isToggledDataRegistrazione = ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            CoppiaValori tipoPeriodoData = ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInzioPeriodo = ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            string codiceInternoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            var codiceMarcaArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            var tipoTipologia = ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            var codiceTipologiaArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            var codiceGruppoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            var codiceStatoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            bool isToggledVisualizzaUMAlternativa = ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // Same positional order as the agent call, including the UM toggle in ninth place and
            // the trailing 0.
            functionViewModelSaldatoCliente.PannelloParametriFiltro.LoadParametriIniziali(
                codiceInternoCliente,
                codiceNazione,
                codiceRegione,
                codiceProvincia,
                codiceZona,
                codiceCategoriaStatistica,
                categoriaAttivitaAtecoFatt,
                isToggledVisualizzaIndirizzoFatt,
                isToggledVisualizzaUMAlternativa,
                tipoPeriodoData,
                dataInzioPeriodo,
                dataFinePeriodo,
                codiceInternoArticolo,
                codiceMarcaArticolo,
                tipoTipologia,
                codiceTipologiaArticolo,
                codiceGruppoArticolo,
                codiceStatoArticolo,
                isToggledDataRegistrazione,
                0
            );
            // Data is loaded only once the copied filters are in the new panel.
            functionViewModelSaldatoCliente.LoadDatiFunzione();

            // The view is bound to the client view model and then handed over through
            // SwitchOpenedFunction.
            var contentView = OldViewFactory.GetViewFormTypeModel(functionViewModelSaldatoCliente.GetType().ToString(), true);
            contentView.BindingContext = functionViewModelSaldatoCliente;
            MessagingCenter.Send(new CurrentViewMessage(contentView, this), "SwitchOpenedFunction");
        }

        /// <summary>
        /// Same sequence again, with a 150 ms wait and the article statistic types. This is also
        /// the default path of OpenStatisticaSaldato.
        /// </summary>
        private async void OpenSaldatoArticolo()
        {
            PopUpManager.OpenPopUpCaricamento(string.Empty);
            await Task.Delay(150);
            // Closes an already open article statistic before the new one is built.
            if (IsBloccoLancioXArticolo)
            {
                MessagingCenter.Send(
                    new CurrentModelMessage(
                        MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatistSaldatoArticolo)
                    ),
                    "CloseFunction"
                );
            }

            // Uses the article title label and StatistSaldatoArticolo, which matches the value
            // checked at 32.
            var functionViewModelSaldatoArticolo = new FunctionSaldatoArticoloViewModel {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaSaldato.SaldatoArticolo"),
                FunctionEnum = IndicatoriFunzioniItemType.StatistSaldatoArticolo
            };
            //Parametri
            var codiceInternoCliente = ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            // The same client and article filter values are copied, so switching variants keeps
            // the filters entered in this panel.
            var codiceNazione = ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            var codiceRegione = ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            var codiceProvincia = ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            var codiceZona = ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            var codiceCategoriaStatistica = ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            var categoriaAttivitaAtecoFatt = ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            bool isToggledVisualizzaIndirizzoFatt = ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            bool isToggledDataRegistrazione = ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            CoppiaValori tipoPeriodoData = ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInzioPeriodo = ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            string codiceInternoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            var codiceMarcaArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            var tipoTipologia = ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            var codiceTipologiaArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            var codiceGruppoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            var codiceStatoArticolo = ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            bool isToggledVisualizzaUMAlternativa = ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // The argument order must stay identical to the other two launches.
            functionViewModelSaldatoArticolo.PannelloParametriFiltro.LoadParametriIniziali(
                codiceInternoCliente,
                codiceNazione,
                codiceRegione,
                codiceProvincia,
                codiceZona,
                codiceCategoriaStatistica,
                categoriaAttivitaAtecoFatt,
                isToggledVisualizzaIndirizzoFatt,
                isToggledVisualizzaUMAlternativa,
                tipoPeriodoData,
                dataInzioPeriodo,
                dataFinePeriodo,
                codiceInternoArticolo,
                codiceMarcaArticolo,
                tipoTipologia,
                codiceTipologiaArticolo,
                codiceGruppoArticolo,
                codiceStatoArticolo,
                isToggledDataRegistrazione,
                0
            );
            // Loading runs after the parameters are set, as in the other two launches.
            functionViewModelSaldatoArticolo.LoadDatiFunzione();

            // The view is resolved by type name and bound before SwitchOpenedFunction sends it to
            // the menu.
            var contentView = OldViewFactory.GetViewFormTypeModel(functionViewModelSaldatoArticolo.GetType().ToString(), true);
            contentView.BindingContext = functionViewModelSaldatoArticolo;
            MessagingCenter.Send(new CurrentViewMessage(contentView, this), "SwitchOpenedFunction");
        }
    }
}
