/*
 * Lets the user choose one of three margin statistics (by agent, by client or by article), set
 * shared filters, and open the chosen statistic as a new function in the menu. The constructor
 * checks which of the three are already in the menu's list of open functions and reads the cached
 * preferred type. It then marks one statistic as active, falling back to the others when the
 * preferred one is already open. The filter panel's search command runs OpenStatisticaMargine,
 * which picks one of three open methods from the active flags. Each open method asks the menu to
 * close an open instance of the same statistic, builds the matching view model, copies every
 * filter value into it, loads its data and sends the new view to the menu.
 */
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Lucene.Utility;
using BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro;
using BraneLio.Forms.StatisticheUtente.Venduto;
using BraneLio.Forms.StatisticheUtente.Venduto.StatAgente;
using BraneLio.Forms.StatisticheUtente.Venduto.StatArticolo;
using BraneLio.Forms.StatisticheUtente.Venduto.StatCliente;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheUtente.PannelloDiLancio
{
    /// <summary>
    /// The IsBlocco*, IsPreferito*, IsActive*, IsVisible* and SecondText* members used here are not
    /// declared in this class, so they come from FunctionLancioStatisticaBaseViewModel.
    /// </summary>
    public class FunctionLancioMargineViewModel : FunctionLancioStatisticaBaseViewModel
    {
        /// <summary>
        /// The steps run in a fixed order. The filter panel is created first because the search
        /// command is attached to it at the end. The blocked flags are computed next because the
        /// fallback choice of the active statistic reads them.
        /// </summary>
        public FunctionLancioMargineViewModel() : base() 
        {
            // The six flags are passed as they stand. Every open method reads this same panel
            // instance at launch time, so the values the user has set when pressing search are
            // what the new statistic starts with.
            this.ParametriFiltroStatistica = new PannelloParametriFiltroViewModel(true, false, true, false, false, false);
            
            // A statistic counts as blocked when an entry with its enum value is already in the
            // menu's open functions. This check runs only here, when the launcher is built.
            this.IsBloccoLancioXAgente = MenuMvvm.MenuView.MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineAgente);
            // A blocked choice gets the translated label as its second text, and a free one gets
            // an empty string.
            this.SecondTextAgente = this.IsBloccoLancioXAgente ? TranslateHelper.GetLabel("FunctionLancioMargine.FunzioneAperta") : string.Empty;

            this.IsBloccoLancioXCliente = MenuMvvm.MenuView.MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineCliente);
            this.SecondTextCliente = this.IsBloccoLancioXCliente ? TranslateHelper.GetLabel("FunctionLancioMargine.FunzioneAperta") : string.Empty;

            this.IsBloccoLancioXArticolo = MenuMvvm.MenuView.MenuModel.FunzioniAperte.Any(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineArticolo);
            this.SecondTextArticolo = this.IsBloccoLancioXArticolo ? TranslateHelper.GetLabel("FunctionLancioMargine.FunzioneAperta") : string.Empty;

            // The cached default maps 0 to agent, 1 to client and 2 to article, the same mapping
            // the switch below and the three SetPreferito methods use.
            int tipoStatisticaPredefinito =  GestioneUtility.GetCache_TipoStatisticaMargineDefault(Ambiente.ambienteCorrente);
            // An agent default (0) for a user who is not multi-agent is moved to client, and the
            // cache is overwritten so the next construction reads 1 directly. For example, with
            // cache 0 and a single-agent user, tipoStatisticaPredefinito becomes 1 and case 1
            // runs.
            if (tipoStatisticaPredefinito == 0 && !GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente))
            {
                //Se il falg del TipoStatisticaDefault è impostato orrettamente il codice non entrerà in questa condizione.
                tipoStatisticaPredefinito = 1;
                GestioneUtility.SetCache_TipoStatisticaMargineDefault(Ambiente.ambienteCorrente, 1);
            }
            // Each case marks exactly one statistic as preferred, then makes the first non-blocked
            // statistic active, trying the preferred one first. A value outside 0 to 2 matches no
            // case, so no preferred or active flag is set here.
            switch (tipoStatisticaPredefinito)
            {
                // Agent default.
                case 0:
                    this.IsPreferitoLancioXAgente = true;
                    this.IsPreferitoLancioXCliente = false;
                    this.IsPreferitoLancioXArticolo = false;
                    // The agent needs both a free slot and IsVisibleLancioXAgente. The fallback
                    // order is agent, then client, then article. If all three are blocked, no
                    // statistic becomes active.
                    if (!this.IsBloccoLancioXAgente && this.IsVisibleLancioXAgente)
                        this.IsActiveLancioXAgente = true;
                    else if (!this.IsBloccoLancioXCliente)
                        this.IsActiveLancioXCliente = true;
                    else if (!this.IsBloccoLancioXArticolo)
                        this.IsActiveLancioXArticolo = true;
                    break;

                // Client default.
                case 1:
                    this.IsPreferitoLancioXAgente = false;
                    this.IsPreferitoLancioXCliente = true;
                    this.IsPreferitoLancioXArticolo = false;
                    // The fallback order is client, then agent (only when visible), then article.
                    // For example, with client blocked and agent hidden, article becomes active if
                    // it is free.
                    if (!this.IsBloccoLancioXCliente)
                        this.IsActiveLancioXCliente = true;
                    else if (!this.IsBloccoLancioXAgente && this.IsVisibleLancioXAgente)
                        this.IsActiveLancioXAgente = true;
                    else if (!this.IsBloccoLancioXArticolo)
                        this.IsActiveLancioXArticolo = true;
                    break;

                // Article default.
                case 2:
                    this.IsPreferitoLancioXAgente = false;
                    this.IsPreferitoLancioXCliente = false;
                    this.IsPreferitoLancioXArticolo = true;
                    // The fallback order is article, then agent (only when visible), then client.
                    if (!this.IsBloccoLancioXArticolo)
                        this.IsActiveLancioXArticolo = true;
                    else if (!this.IsBloccoLancioXAgente && this.IsVisibleLancioXAgente)
                        this.IsActiveLancioXAgente = true;
                    else if (!this.IsBloccoLancioXCliente)
                        this.IsActiveLancioXCliente = true;
                    break;
            }

            // Each command marks its statistic as preferred, stores the matching number as the
            // cached default, then calls the base method that selects that statistic.
            this.SetPreferitoXAgenteCommand = new Command(SetPreferitoXAgente);
            this.SetPreferitoXClienteCommand = new Command(SetPreferitoXCliente);
            this.SetPreferitoXArticoloCommand = new Command(SetPreferitoXArticolo);

            // The search button of the filter panel starts the launch, so the launch always uses
            // the panel's current filter values.
            this.ParametriFiltroStatistica.CercaCommand = new Command(OpenStatisticaMargine);
        }

        #region METODI

        /// <summary>
        /// Persists 0 for the current environment. The next constructor will try the agent first,
        /// unless the single-agent rule there moves the default back to client.
        /// </summary>
        private void SetPreferitoXAgente()
        {
            this.IsPreferitoLancioXAgente = true;
            this.IsPreferitoLancioXCliente = false;
            this.IsPreferitoLancioXArticolo = false;

            // Written before SetLancioXAgente runs, so the saved default is updated whatever that
            // call does afterwards.
            GestioneUtility.SetCache_TipoStatisticaMargineDefault(Ambiente.ambienteCorrente, 0);
            this.SetLancioXAgente();
        }

        /// <summary>
        /// Same steps as SetPreferitoXAgente for the client statistic; it persists 1.
        /// </summary>
        private void SetPreferitoXCliente()
        {
            this.IsPreferitoLancioXAgente = false;
            this.IsPreferitoLancioXCliente = true;
            this.IsPreferitoLancioXArticolo = false;

            // The value 1 matches case 1 of the constructor's switch.
            GestioneUtility.SetCache_TipoStatisticaMargineDefault(Ambiente.ambienteCorrente, 1);
            this.SetLancioXCliente();
        }

        /// <summary>
        /// Same steps for the article statistic; it persists 2.
        /// </summary>
        private void SetPreferitoXArticolo()
        {
            this.IsPreferitoLancioXAgente = false;
            this.IsPreferitoLancioXCliente = false;
            this.IsPreferitoLancioXArticolo = true;

            // The value 2 matches case 2 of the constructor's switch.
            GestioneUtility.SetCache_TipoStatisticaMargineDefault(Ambiente.ambienteCorrente, 2);
            this.SetLancioXArticolo();
        }

        /// <summary>
        /// The dispatch tries agent, then client. Article is opened whenever neither of the other
        /// two is active, including when no active flag is set at all.
        /// </summary>
        private void OpenStatisticaMargine()
        {
            // Only the first true flag counts, so if several are active the agent wins over the
            // client.
            if (this.IsActiveLancioXAgente)
                this.OpenMargineAgente();
            else if (this.IsActiveLancioXCliente)
                this.OpenMargineCliente();
            else
                this.OpenMargineArticolo();
        }

        /// <summary>
        /// Because the method is async void, the caller does not wait for it, and an exception
        /// thrown after the await is not returned to OpenStatisticaMargine.
        /// </summary>
        private async void OpenMargineAgente()
        {
            // A loading popup with an empty message opens before any other work.
            PopUpManager.OpenPopUpCaricamento("");
            // Awaiting 150 ms hands control back to the UI thread before the work below, giving
            // the popup time to appear.
            await Task.Delay(150);

            //Qui chiuderò la function precedentemente aperta.
            if (this.IsBloccoLancioXAgente)
            {
                // The method runs only when the agent statistic was found open at construction. It
                // takes the first open entry with the agent margin enum, so the new instance
                // replaces that one rather than running beside it.
                var f = MenuMvvm.MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineAgente);
                // The CloseFunction message carries the found model and null. It is sent before
                // the new function is built, so the close request comes first.
                Xamarin.Forms.MessagingCenter.Send<MenuMvvm.CurrentModelMessage>(new MenuMvvm.CurrentModelMessage(f, null), "CloseFunction");
            }

            // The constructor arguments are passed as they stand. FunctionEnum is set to
            // LancioMargineAgente, the same value the blocked check in this launcher's constructor
            // searches for, so a later launcher will see this function as open.
            var function = new FunctionVendutoAgenteViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioMargine.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioMargine.MargineAgente"),
                FunctionEnum = IndicatoriFunzioniItemType.LancioMargineAgente
            };

            //Parametri filtro cliente
            string codInternoCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            // As with the client code just above, each null-conditional read turns an unset
            // selection into a null code instead of throwing. All values are read once, at launch.
            string codNazioneCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            string codRegioneCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            string codProvinciaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            string codZonaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            string codCategoriaStatisticaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            string codCategoriaAttivitaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            bool isVisualizzaIndirizzo = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            bool isDataRegistrazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            // The period type and both dates come from the client filter section. The article
            // section supplies only codes and the alternative unit toggle.
            CoppiaValori tipoPeriodoData = this.ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInizioPeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            //Parametri filtro articolo
            string codArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            string codMarca = this.ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            string codTipoTipologia = this.ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            string codTipologia = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            string codGruppoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            string codStatoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            bool isVisualizzaUMAlternativa = this.ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // The arguments are positional. The alternative unit toggle from the article section
            // sits between the address toggle and the period type, and the registration date
            // toggle comes just before the final 0. Swapping two locals of the same type here
            // would compile and silently pass the wrong filter.
            function.PannelloParametriFiltro.LoadParametriIniziali(
                    codInternoCliente,
                    codNazioneCliente,
                    codRegioneCliente,
                    codProvinciaCliente,
                    codZonaCliente,
                    codCategoriaStatisticaCliente,
                    codCategoriaAttivitaCliente,
                    isVisualizzaIndirizzo,
                    isVisualizzaUMAlternativa,
                    tipoPeriodoData,
                    dataInizioPeriodo,
                    dataFinePeriodo,
                    codArticolo,
                    codMarca,
                    codTipoTipologia,
                    codTipologia,
                    codGruppoArticolo,
                    codStatoArticolo,
                    isDataRegistrazione,
                    0);

            // The data is loaded after the initial filters are set, so the first load already
            // applies them.
            function.LoadDatiFunzione();

            // The view is resolved from the full type name of the new view model and then bound to
            // it, so the view type must match the view model's type name.
            var newView = MenuMvvm.OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            newView.BindingContext = function;

            // Sends the new view under SwitchOpenedFunction, with this launcher as the second
            // argument of the message.
            Xamarin.Forms.MessagingCenter.Send<MenuMvvm.CurrentViewMessage>(new MenuMvvm.CurrentViewMessage(newView, this), "SwitchOpenedFunction");
        }

        /// <summary>
        /// Same flow as OpenMargineAgente, for the client statistic and the LancioMargineCliente
        /// entry.
        /// </summary>
        private async void OpenMargineCliente()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            //Qui chiuderò la function precedentemente aperta.
            if (this.IsBloccoLancioXCliente)
            {
                // Runs only when the client margin statistic was already open at construction; the
                // first matching entry is asked to close.
                var f = MenuMvvm.MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineCliente);
                Xamarin.Forms.MessagingCenter.Send<MenuMvvm.CurrentModelMessage>(new MenuMvvm.CurrentModelMessage(f, null), "CloseFunction");
            }

            // FunctionEnum LancioMargineCliente makes this instance the one a later launcher will
            // treat as blocked.
            var function = new FunctionVendutoClienteViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioMargine.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioMargine.MargineCliente"),
                FunctionEnum = IndicatoriFunzioniItemType.LancioMargineCliente
            };

            //Parametri filtro cliente
            string codInternoCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            string codNazioneCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            string codRegioneCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            string codProvinciaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            string codZonaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            string codCategoriaStatisticaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            string codCategoriaAttivitaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            bool isVisualizzaIndirizzo = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            bool isDataRegistrazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            CoppiaValori tipoPeriodoData = this.ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInizioPeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            //Parametri filtro articolo
            string codArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            string codMarca = this.ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            string codTipoTipologia = this.ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            string codTipologia = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            string codGruppoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            string codStatoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            bool isVisualizzaUMAlternativa = this.ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // The argument order is the same as in OpenMargineAgente, so any change to the
            // parameter order must be made in all three methods.
            function.PannelloParametriFiltro.LoadParametriIniziali(
                    codInternoCliente,
                    codNazioneCliente,
                    codRegioneCliente,
                    codProvinciaCliente,
                    codZonaCliente,
                    codCategoriaStatisticaCliente,
                    codCategoriaAttivitaCliente,
                    isVisualizzaIndirizzo,
                    isVisualizzaUMAlternativa,
                    tipoPeriodoData,
                    dataInizioPeriodo,
                    dataFinePeriodo,
                    codArticolo,
                    codMarca,
                    codTipoTipologia,
                    codTipologia,
                    codGruppoArticolo,
                    codStatoArticolo,
                    isDataRegistrazione,
                    0);

            // Loads the data with the filters that were just copied in.
            function.LoadDatiFunzione();

            var newView = MenuMvvm.OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            newView.BindingContext = function;

            // Hands the bound client view to the menu the same way as the agent case.
            Xamarin.Forms.MessagingCenter.Send<MenuMvvm.CurrentViewMessage>(new MenuMvvm.CurrentViewMessage(newView, this), "SwitchOpenedFunction");
        }

        /// <summary>
        /// Same flow for the article statistic; this is also the method OpenStatisticaMargine calls
        /// when no active flag is set.
        /// </summary>
        private async void OpenMargineArticolo()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);

            //Qui chiuderò la function precedentemente aperta.
            if (this.IsBloccoLancioXArticolo)
            {
                // Runs only when the article margin statistic was found open at construction.
                var f = MenuMvvm.MenuView.MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.LancioMargineArticolo);
                Xamarin.Forms.MessagingCenter.Send<MenuMvvm.CurrentModelMessage>(new MenuMvvm.CurrentModelMessage(f, null), "CloseFunction");
            }

            // FunctionEnum LancioMargineArticolo ties this instance to the article blocked check.
            var function = new FunctionVendutoArticoloViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioMargine.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioMargine.MargineArticolo"),
                FunctionEnum = IndicatoriFunzioniItemType.LancioMargineArticolo
            };

            //Parametri filtro cliente
            string codInternoCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            string codNazioneCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            string codRegioneCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            string codProvinciaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            string codZonaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            string codCategoriaStatisticaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            string codCategoriaAttivitaCliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            bool isVisualizzaIndirizzo = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            bool isDataRegistrazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            CoppiaValori tipoPeriodoData = this.ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInizioPeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            //Parametri filtro articolo
            string codArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            string codMarca = this.ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            string codTipoTipologia = this.ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            string codTipologia = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            string codGruppoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            string codStatoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            bool isVisualizzaUMAlternativa = this.ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            function.PannelloParametriFiltro.LoadParametriIniziali(
                    codInternoCliente,
                    codNazioneCliente,
                    codRegioneCliente,
                    codProvinciaCliente,
                    codZonaCliente,
                    codCategoriaStatisticaCliente,
                    codCategoriaAttivitaCliente,
                    isVisualizzaIndirizzo,
                    isVisualizzaUMAlternativa,
                    tipoPeriodoData,
                    dataInizioPeriodo,
                    dataFinePeriodo,
                    codArticolo,
                    codMarca,
                    codTipoTipologia,
                    codTipologia,
                    codGruppoArticolo,
                    codStatoArticolo,
                    isDataRegistrazione,
                    0);

            // Data loads after the filters are set, as in the other two methods.
            function.LoadDatiFunzione();

            var newView = MenuMvvm.OldViewFactory.GetViewFormTypeModel(function.GetType().ToString(), true);
            newView.BindingContext = function;

            // Sends the bound article view to the menu under the same message name as the other
            // two methods.
            Xamarin.Forms.MessagingCenter.Send<MenuMvvm.CurrentViewMessage>(new MenuMvvm.CurrentViewMessage(newView, this), "SwitchOpenedFunction");
        }

        #endregion
    }
}
