/*
 * Builds the launch panel for the Residuo statistics, which can be opened by agent, by client or
 * by article. The constructor checks which kinds already have an open function in
 * MenuModel.FunzioniAperte, reads the preferred kind from a per-environment cache, and picks an
 * active kind by a fallback order that skips blocked kinds. The SetPreferito commands rewrite that
 * cached preference, and the filter panel's search command goes through OpenStatisticaResiduo to
 * one of three Open methods. Each of those closes an open function of its kind, builds a new
 * statistics view model, copies this panel's filters into it, loads its data and sends its view
 * through MessagingCenter.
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
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoAgente;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoArticolo;
using BraneLio.Forms.StatisticheNuoveMvvm.StatisticaOrdinato.StatisticaOrdinatoCliente;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;

namespace BraneLio.Forms.StatisticheUtente.PannelloDiLancio
{
    /// <summary>
    /// Each of the three kinds is tracked by three inherited flags: Preferito is the saved default,
    /// Blocco means a function of that kind is already open, and Active marks the kind the search
    /// will launch.
    /// </summary>
    public class FunctionLancioStatisticaResiduoViewModel : FunctionLancioStatisticaBaseViewModel
    {
        public FunctionLancioStatisticaResiduoViewModel()
        {
            // The filter panel is created first because its CercaCommand is replaced at the end of
            // the constructor and every Open method reads its client and article filters. The six
            // flags are passed as they stand.
            this.ParametriFiltroStatistica = new PannelloParametriFiltroViewModel(true, false, false, false, true, false);
            // Blocco flags are computed once, here, so they describe the open functions at
            // construction time. This class does not refresh them later, and the Open methods act
            // on this snapshot.
            this.IsBloccoLancioXAgente = MenuModel.FunzioniAperte.Any((FunctionViewModelBase i) => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoAgente);
            // A blocked kind gets a translated second line of text and an unblocked one gets an
            // empty string. The client and article lines below follow the same pattern.
            this.SecondTextAgente = this.IsBloccoLancioXAgente ? TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.FunzioneAperta") : string.Empty;
            this.IsBloccoLancioXCliente = MenuModel.FunzioniAperte.Any((FunctionViewModelBase i) => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoCliente);
            this.SecondTextCliente = this.IsBloccoLancioXCliente ? TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.FunzioneAperta") : string.Empty;
            this.IsBloccoLancioXArticolo = MenuModel.FunzioniAperte.Any((FunctionViewModelBase i) => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoXArticolo);
            this.SecondTextArticolo = this.IsBloccoLancioXArticolo ? TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.FunzioneAperta") : string.Empty;

            // Cached default kind for the current environment: 0 is agent, 1 is client and 2 is
            // article, the same values the SetPreferito methods write.
            int preferitoXResiduo = GestioneUtility.GetCache_TipoStatisticaResiduoDefault(Ambiente.ambienteCorrente);
            // A user who is not multi-agent cannot keep agent as the default. For example, a
            // cached 0 with IsMultiAgenteXUtente false becomes 1 and is written back, so the next
            // construction reads 1 directly.
            if (preferitoXResiduo == 0 && !GestioneSoggetto.IsMultiAgenteXUtente(Ambiente.ambienteCorrente))
            {
                preferitoXResiduo = 1;
                GestioneUtility.SetCache_TipoStatisticaResiduoDefault(Ambiente.ambienteCorrente, 1);
            }
            // Each case marks one kind as preferred and activates the first unblocked kind in its
            // own fallback order, and agent also needs IsVisibleLancioXAgente. If all candidates
            // are blocked, or the cached value is not 0, 1 or 2, no Active flag is set here.
            switch (preferitoXResiduo)
            {
                case 0:
                    this.IsPreferitoLancioXAgente = true;
                    this.IsPreferitoLancioXCliente = false;
                    this.IsPreferitoLancioXArticolo = false;
                    // The agent order is agent, then client, then article. For example, with an
                    // agent statistic already open, IsBloccoLancioXAgente is true and client
                    // becomes active instead.
                    if (!this.IsBloccoLancioXAgente && this.IsVisibleLancioXAgente)
                    {
                        this.IsActiveLancioXAgente = true;
                    }
                    else if (!this.IsBloccoLancioXCliente)
                    {
                        this.IsActiveLancioXCliente = true;
                    }
                    else if (!this.IsBloccoLancioXArticolo)
                    {
                        this.IsActiveLancioXArticolo = true;
                    }
                    break;
                case 1:
                    this.IsPreferitoLancioXAgente = false;
                    this.IsPreferitoLancioXCliente = true;
                    this.IsPreferitoLancioXArticolo = false;
                    // The client order is client, then agent if visible and unblocked, then
                    // article.
                    if (!this.IsBloccoLancioXCliente)
                    {
                        this.IsActiveLancioXCliente = true;
                    }
                    else if (!this.IsBloccoLancioXAgente && this.IsVisibleLancioXAgente)
                    {
                        this.IsActiveLancioXAgente = true;
                    }
                    else if (!this.IsBloccoLancioXArticolo)
                    {
                        this.IsActiveLancioXArticolo = true;
                    }
                    break;
                case 2:
                    this.IsPreferitoLancioXAgente = false;
                    this.IsPreferitoLancioXCliente = false;
                    this.IsPreferitoLancioXArticolo = true;
                    // The article order is article, then agent if visible and unblocked, then
                    // client.
                    if (!this.IsBloccoLancioXArticolo)
                    {
                        this.IsActiveLancioXArticolo = true;
                    }
                    else if (!this.IsBloccoLancioXAgente && this.IsVisibleLancioXAgente)
                    {
                        this.IsActiveLancioXAgente = true;
                    }
                    else if (!this.IsBloccoLancioXCliente)
                    {
                        this.IsActiveLancioXCliente = true;
                    }
                    break;
            }
            
            this.SetPreferitoXAgenteCommand = new Xamarin.Forms.Command(this.SetPreferitoXAgente);
            this.SetPreferitoXClienteCommand = new Xamarin.Forms.Command(this.SetPreferitoXCliente);
            this.SetPreferitoXArticoloCommand = new Xamarin.Forms.Command(this.SetPreferitoXArticolo);

            // The filter panel's search button is the single entry point for launching, and this
            // replaces whatever CercaCommand the panel had.
            this.ParametriFiltroStatistica.CercaCommand = new Xamarin.Forms.Command(this.OpenStatisticaResiduo);
        }

        /// <summary>
        /// Makes agent the saved default. The flags are updated, 0 is written to the cache so a
        /// later construction starts from it, and then SetLancioXAgente runs.
        /// </summary>
        private void SetPreferitoXAgente()
        {
            this.IsPreferitoLancioXAgente = true;
            this.IsPreferitoLancioXCliente = false;
            this.IsPreferitoLancioXArticolo = false;
            GestioneUtility.SetCache_TipoStatisticaResiduoDefault(Ambiente.ambienteCorrente, 0);

            this.SetLancioXAgente();
        }
        
        /// <summary>
        /// Client counterpart of SetPreferitoXAgente, writing 1 to the cache. This method does not
        /// check IsBloccoLancioXCliente itself, unlike the constructor's fallback.
        /// </summary>
        private void SetPreferitoXCliente()
        {
            this.IsPreferitoLancioXAgente = false;
            this.IsPreferitoLancioXCliente = true;
            this.IsPreferitoLancioXArticolo = false;
            GestioneUtility.SetCache_TipoStatisticaResiduoDefault(Ambiente.ambienteCorrente, 1);

            this.SetLancioXCliente();
        }

        /// <summary>
        /// Article counterpart of SetPreferitoXAgente, writing 2 to the cache.
        /// </summary>
        private void SetPreferitoXArticolo()
        {
            this.IsPreferitoLancioXAgente = false;
            this.IsPreferitoLancioXCliente = false;
            this.IsPreferitoLancioXArticolo = true;
            GestioneUtility.SetCache_TipoStatisticaResiduoDefault(Ambiente.ambienteCorrente, 2);

            this.SetLancioXArticolo();
        }

        /// <summary>
        /// Dispatches on the Active flags, checking agent first and then client. Any other state,
        /// including one where no Active flag is set, falls through to the article launch.
        /// </summary>
        private void OpenStatisticaResiduo()
        {
            if (this.IsActiveLancioXAgente)
            {
                this.OpenResiduoAgente();
            }
            else if (this.IsActiveLancioXCliente)
            {
                this.OpenResiduoCliente();
            }
            else
            {
                this.OpenResiduoArticolo();
            }
        }
        
        /// <summary>
        /// Because this is async void, OpenStatisticaResiduo cannot await it and gets control back
        /// at the first await below.
        /// </summary>
        private async void OpenResiduoAgente()
        {
            // The loading popup opens before any work starts, and this method never closes it
            // itself.
            PopUpManager.OpenPopUpCaricamento("");
            // The await yields to the UI loop for 200 ms before the synchronous work below, so the
            // popup can be drawn first. The client and article launches wait 150 ms.
            await Task.Delay(200);
            // When a view of this kind is already open, a close message is sent for a matching
            // open function before the new one is created.
            if (this.IsBloccoLancioXAgente)
            {
                // The close step relies on the Blocco flag captured by the constructor.
                // FirstOrDefault picks the first open agent function, and that function is sent
                // wrapped in CurrentModelMessage under "CloseFunction".
                var f = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoAgente);
                Xamarin.Forms.MessagingCenter.Send(new CurrentModelMessage(f), "CloseFunction");
            }

            // The new view model gets its own Group, Title and FunctionEnum. That FunctionEnum is
            // the value the Any and FirstOrDefault checks on FunzioniAperte match against. The
            // constructor flags are passed as they stand.
            var functionStatisticaResiduoAgente = new FunctionStatisticaOrdinatoAgenteViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoAgente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaResiduoAgente
            };

            // Each code is read with ?. so an unselected filter yields null instead of throwing,
            // and LoadParametriIniziali receives that null.
            var codiceInterno_Cliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            var codice_Nazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            var codice_Regione = this.ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            var codice_Provincia = this.ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            var codice_Zona = this.ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            var codice_CategoriaStatistica = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            var codice_CategoriaAttivita = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            var visualizzazioneIndirizzo = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            // This registration-date toggle is passed below as isDataConsegna.
            var intervalloDataRegistrazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            var tipoPeriodoData = this.ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInizioPeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            // The article filters are copied as well, so even an agent statistic opens with both
            // the client and the article filters from this panel.
            var codiceInterno_Articolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            var codice_MarcaComm = this.ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            var codice_TipoTipo_Merc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            var codice_Tipo_Merc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            var codice_GruppoMerc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            var codice_StatoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            var visualizzazioneUMAlternativa = this.ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;
            
            // The arguments are positional up to the two named ones. Reordering the locals above
            // is harmless, but reordering these arguments is not, and visualizzazioneUMAlternativa
            // sits between the address toggle and the period type. positionTabVendutoMargine is
            // always 0 here.
            functionStatisticaResiduoAgente.PannelloParametriFiltro.LoadParametriIniziali
            (
                codiceInterno_Cliente,
                codice_Nazione,
                codice_Regione,
                codice_Provincia,
                codice_Zona,
                codice_CategoriaStatistica,
                codice_CategoriaAttivita,
                visualizzazioneIndirizzo,
                visualizzazioneUMAlternativa,
                tipoPeriodoData,
                dataInizioPeriodo,
                dataFinePeriodo,
                codiceInterno_Articolo,
                codice_MarcaComm,
                codice_TipoTipo_Merc,
                codice_Tipo_Merc,
                codice_GruppoMerc,
                codice_StatoArticolo,
                isDataConsegna: intervalloDataRegistrazione,
                positionTabVendutoMargine: 0
            );

            // The filters are loaded into the new panel before LoadDatiFunzione runs, so the data
            // load sees them.
            functionStatisticaResiduoAgente.LoadDatiFunzione();
            // The view is looked up by the view model's full type name string, so renaming or
            // moving that class changes the lookup key.
            var newPageType = OldViewFactory.GetViewFormTypeModel(functionStatisticaResiduoAgente.GetType().ToString(), true);
            newPageType.BindingContext = functionStatisticaResiduoAgente;
            // The new page goes out as a "SwitchOpenedFunction" message with this launch view
            // model as the second argument. The subscriber to that message puts it on screen.
            Xamarin.Forms.MessagingCenter.Send(new CurrentViewMessage(newPageType, this), "SwitchOpenedFunction");
        }
        
        /// <summary>
        /// Client version of OpenResiduoAgente. It runs the same steps with a 150 ms delay, the
        /// client view model type and StatisticaResiduoCliente as FunctionEnum.
        /// </summary>
        private async void OpenResiduoCliente()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            // The close uses the Blocco flag from the constructor and sends the first open client
            // function found under "CloseFunction".
            if (this.IsBloccoLancioXCliente)
            {
                var f = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoCliente);
                Xamarin.Forms.MessagingCenter.Send(new CurrentModelMessage(f), "CloseFunction");
            }

            var functionStatisticaResiduoCliente = new FunctionStatisticaOrdinatoClienteViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoCliente"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaResiduoCliente
            };

            // This is the same filter copy as the agent launch. Each Open method reads the filters
            // separately, so when a filter field is added, all three copies need it.
            var codiceInterno_Cliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            var codice_Nazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            var codice_Regione = this.ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            var codice_Provincia = this.ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            var codice_Zona = this.ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            var codice_CategoriaStatistica = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            var codice_CategoriaAttivita = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            var visualizzazioneIndirizzo = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            var intervalloDataRegistrazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            var tipoPeriodoData = this.ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInizioPeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            var codiceInterno_Articolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            var codice_MarcaComm = this.ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            var codice_TipoTipo_Merc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            var codice_Tipo_Merc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            var codice_GruppoMerc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            var codice_StatoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            var visualizzazioneUMAlternativa = this.ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // The argument list matches the agent launch, including isDataConsegna from the
            // registration-date toggle and tab position 0.
            functionStatisticaResiduoCliente.PannelloParametriFiltro.LoadParametriIniziali
            (
                codiceInterno_Cliente,
                codice_Nazione,
                codice_Regione,
                codice_Provincia,
                codice_Zona,
                codice_CategoriaStatistica,
                codice_CategoriaAttivita,
                visualizzazioneIndirizzo,
                visualizzazioneUMAlternativa,
                tipoPeriodoData,
                dataInizioPeriodo,
                dataFinePeriodo,
                codiceInterno_Articolo,
                codice_MarcaComm,
                codice_TipoTipo_Merc,
                codice_Tipo_Merc,
                codice_GruppoMerc,
                codice_StatoArticolo,
                isDataConsegna: intervalloDataRegistrazione,
                positionTabVendutoMargine: 0
            );

            // The data load comes after the filters, as in the agent launch.
            functionStatisticaResiduoCliente.LoadDatiFunzione();
            // The view is found by type name, as in the agent launch.
            var newPageType = OldViewFactory.GetViewFormTypeModel(functionStatisticaResiduoCliente.GetType().ToString(), true);
            newPageType.BindingContext = functionStatisticaResiduoCliente;
            // Same SwitchOpenedFunction handoff, with this as the source.
            Xamarin.Forms.MessagingCenter.Send(new CurrentViewMessage(newPageType, this), "SwitchOpenedFunction");
        }

        /// <summary>
        /// Article version of OpenResiduoAgente. It uses a 150 ms delay, the article view model
        /// type and StatisticaResiduoXArticolo, which is also the value the constructor and the
        /// close step match on.
        /// </summary>
        private async void OpenResiduoArticolo()
        {
            PopUpManager.OpenPopUpCaricamento("");
            await Task.Delay(150);
            // The close uses the article Blocco flag captured at construction.
            if (this.IsBloccoLancioXArticolo)
            {
                var f = MenuModel.FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.StatisticaResiduoXArticolo);
                Xamarin.Forms.MessagingCenter.Send(new CurrentModelMessage(f), "CloseFunction");
            }

            // The article view model takes the same constructor flags as the other two launches.
            var functionStatisticaResiduoArticolo = new FunctionStatisticaOrdinatoArticoloViewModel(false, true)
            {
                Group = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.Statistiche"),
                Title = TranslateHelper.GetLabel("FunctionLancioStatisticaResiduo.StatisticaResiduoArticolo"),
                FunctionEnum = IndicatoriFunzioniItemType.StatisticaResiduoXArticolo
            };

            // Client filters are copied even for the article statistic, so all three statistics
            // start from identical filter values.
            var codiceInterno_Cliente = this.ParametriFiltroStatistica.ParametriFiltroCliente.Cliente?.CodiceInterno;
            var codice_Nazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.Nazione?.Codice;
            var codice_Regione = this.ParametriFiltroStatistica.ParametriFiltroCliente.Regione?.Codice;
            var codice_Provincia = this.ParametriFiltroStatistica.ParametriFiltroCliente.Provincia?.Codice;
            var codice_Zona = this.ParametriFiltroStatistica.ParametriFiltroCliente.Zona?.Codice;
            var codice_CategoriaStatistica = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaStatistica?.Codice;
            var codice_CategoriaAttivita = this.ParametriFiltroStatistica.ParametriFiltroCliente.CategoriaAttivita?.Codice;
            var visualizzazioneIndirizzo = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledVisualizzaIndirizzo;
            var intervalloDataRegistrazione = this.ParametriFiltroStatistica.ParametriFiltroCliente.IsToggledDataRegistrazione;
            var tipoPeriodoData = this.ParametriFiltroStatistica.ParametriFiltroCliente.TipoPeriodoData;
            DateTime dataInizioPeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataInzioPeriodo;
            DateTime dataFinePeriodo = this.ParametriFiltroStatistica.ParametriFiltroCliente.DataFinePeriodo;
            var codiceInterno_Articolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Articolo?.CodiceInterno;
            var codice_MarcaComm = this.ParametriFiltroStatistica.ParametriFiltroArticolo.MarcaArticolo?.Codice;
            var codice_TipoTipo_Merc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.TipoTipologia?.Codice;
            var codice_Tipo_Merc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.Tipologia?.Codice;
            var codice_GruppoMerc = this.ParametriFiltroStatistica.ParametriFiltroArticolo.GruppoArticolo?.Codice;
            var codice_StatoArticolo = this.ParametriFiltroStatistica.ParametriFiltroArticolo.StatoArticolo?.Codice;
            var visualizzazioneUMAlternativa = this.ParametriFiltroStatistica.ParametriFiltroArticolo.IsToggledVisualizzaUMAlternativa;

            // The argument list matches the other two launches, with isDataConsegna and tab
            // position 0.
            functionStatisticaResiduoArticolo.PannelloParametriFiltro.LoadParametriIniziali
            (
                codiceInterno_Cliente,
                codice_Nazione,
                codice_Regione,
                codice_Provincia,
                codice_Zona,
                codice_CategoriaStatistica,
                codice_CategoriaAttivita,
                visualizzazioneIndirizzo,
                visualizzazioneUMAlternativa,
                tipoPeriodoData,
                dataInizioPeriodo,
                dataFinePeriodo,
                codiceInterno_Articolo,
                codice_MarcaComm,
                codice_TipoTipo_Merc,
                codice_Tipo_Merc,
                codice_GruppoMerc,
                codice_StatoArticolo,
                isDataConsegna: intervalloDataRegistrazione,
                positionTabVendutoMargine: 0
            );

            // The data load runs after LoadParametriIniziali, as in the other launches.
            functionStatisticaResiduoArticolo.LoadDatiFunzione();
            var newPageType = OldViewFactory.GetViewFormTypeModel(functionStatisticaResiduoArticolo.GetType().ToString(), true);
            newPageType.BindingContext = functionStatisticaResiduoArticolo;
            // The handoff is the same as in the other launches, and the loading popup opened at
            // the start is still showing when this message is sent.
            Xamarin.Forms.MessagingCenter.Send(new CurrentViewMessage(newPageType, this), "SwitchOpenedFunction");
        }
    }
}
