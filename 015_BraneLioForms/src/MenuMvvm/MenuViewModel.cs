/*
 * Keeps track of which functions are open on the main screen. Each function kind owns one
 * ContentView slot property. Assigning a view to a slot registers its view model in
 * FunzioniAperte, and clearing the slot removes it. The list stays ordered so that the function
 * opened or shown most recently is last. Functions open through SetNewModel, which builds the view
 * model with SimpleIoc and the view with OldViewFactory, or through MessagingCenter messages
 * subscribed in the constructor; both routes end in OpenFunction, while ShowFunction reselects an
 * open function and CloseFunction clears and disposes one. Per-group and Carrello limits decide
 * whether a new function may open, and every change to FunzioniAperte refreshes the side-bar
 * groups, which SetNewStatoMenu collapses or expands.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BraneLio.Forms.CruscottoMvvm;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm;
using BraneLio.Forms.VideoMvvm.VideoAziendali;
using BraneLio.Forms.EstrattoContoMvvm;
using BraneLio.Forms.PopUpMvvm;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace BraneLio.Forms.MenuMvvm
{
    public partial class MenuViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        #region Collections
        /// <summary>
        /// One backing field per function slot. A non-null field means that function's view is
        /// open. The Carrello slot search in IsDisponibileSlotPerAperturaInserimentoOrdine reads
        /// these slots through their properties to pick a free CarrelloOrdine slot.
        /// </summary>
        ContentView _contentViewCruscotto, _contentViewCarrelloOrdine1, _contentViewCarrelloOrdine2,
                    _contentViewCarrelloOrdine3, _contentViewCarrelloOrdine4, _contentViewCarrelloOrdine5,
                    _contentViewAssitecInterventi, _contentViewAssitecChiamate, _contentViewAssitecInterventiInoltrati,
                    _contentViewAssitecInterventiNonInoltrati, _contentViewAssitecNuovaOrdine, _contentViewGestioneIntervento, _contentViewAnagraficaClienti, _contentViewAnagraficaArticoli,
                    _contentViewAnagraficaProspect, _contentViewAnagraficaMescole, _contentViewAnagraficaIngredienti,
                    _contentViewNuovoDocumento, _contentViewDocumentiUltimiGestiti, _contentViewDocumentiNonInoltrati,
                    _contentViewDocumentiInoltrati, _contentViewDocumentiDDT, _contentViewDocumentiFatture,
                    _contentViewDocumentiTutti, _contentViewDocumentiProvvigioni, _contentViewRichiestaResi,
                    _contentViewRichiestaResoInoltrate, _contentViewStatoEconimicoStatoClienti, _contentViewStatoEconimicoClientiBloccati,
                    _contentViewStatoEconimicoEsposizione, _contentViewStatoEconimicoScadenzario, _contentViewStatoEconimicoResiduoArticolo,
                    _contentViewStatoEconimicoIncassi, _contentViewStatoEconimicoResiduoDataConsegna, _contentViewStatoEconimicoConsegnato,
                    _contentViewStatoEconimicoEstrattoConto, _contentViewStatisticaLancioConsegnato, _contentViewStatisticaConsegnatoAgente,
                    _contentViewStatisticaConsegnatoCliente, _contentViewStatisticaConsegnatoArticolo, _contentViewStatisticaLancioMargine,
                    _contentViewStatisticaMargineAgente, _contentViewStatisticaMargineCliente, _contentViewStatisticaMargineArticolo,
                    _contentViewStatisticaLancioOrdinato, _contentViewStatisticaOrdinatoAgente, _contentViewStatisticaOrdinatoCliente,
                    _contentViewStatisticaOrdinatoArticolo, _contentViewStatisticaLancioResiduo, _contentViewStatisticaResiduoAgente,
                    _contentViewStatisticaResiduoCliente, _contentViewStatisticaResiduoArticolo, _contentViewStatisticaLancioOrdinatoEResiduo,
                    _contentViewStatisticaOrdinatoEResiduoAgente, _contentViewStatisticaOrdinatoEResiduoCliente, _contentViewStatisticaOrdinatoEResiduoArticolo,
                    _contentViewStatisticaLancioSaldato,
                    _contentViewStatisticaSaldatoAgente, _contentViewStatisticaSaldatoCliente, _contentViewStatisticaSaldatoArticolo,
                    _contentViewLibreriaCataloghi, _contentViewLibreriaVideo, _contentViewSegnalazioniCliente,
                    _contentViewLibreriaTutorial;

        /// <summary>
        /// Side-bar groups. Only ReloadMenuXCambioUtente fills this from GetMenuItems. The Carrello
        /// and Interventi groups are inserted at index 0 by their PropertyChanged handlers while
        /// they have open functions, and removed when the count falls to zero.
        /// GetFunzioniApertePerGruppo and CloseFunctionsOpenedByGroup search only this collection,
        /// so an enum that no group here lists is counted as having zero open group members.
        /// </summary>
        public ObservableCollection<MainFunctionViewModel> MainFunctions { get; set; } = new ObservableCollection<MainFunctionViewModel>();

        /// <summary>
        /// Open function view models, maintained by AddInOpenedCollections with at most one entry
        /// per FunctionEnum and ordered by recency. Opening or showing a function moves it to the
        /// end, so LastOrDefault after a close returns the function shown most recently before it.
        /// Once the dashboard is opened its entry stays here, because CloseFunction never clears
        /// the dashboard slot.
        /// </summary>
        public List<FunctionViewModelBase> FunzioniAperte = new List<FunctionViewModelBase>();

        public Dictionary<int, ContentView> OrdiniAperti = new Dictionary<int, ContentView>();
        #endregion
        /// <summary>
        /// Builds the side-bar groups lazily. Every enumeration creates new MenuItem objects and
        /// translates their title keys through TranslateHelper at that moment, so each call of
        /// ReloadMenuXCambioUtente gets labels in the current language. Each child stores a full
        /// type name in ViewModel and a FunctionEnum. The enum is what the slot switch in
        /// OpenFunction and the group lookups in GetFunzioniApertePerGruppo match on.
        /// </summary>
        static IEnumerable<MenuItem> GetMenuItems()
        {
            #region Interventi
            // Its three children are the AssitecChiamate, AssitecInterventiInoltrati and
            // AssitecInterventiNonInoltrati slots. The AssitecInterventi, Assitec_NuovaOrdine and
            // GestioneIntervento slots belong instead to the separate Interventi group built in
            // CreateMainFunctionInterventi, which uses the same GroupFunctionType with different
            // child enums.
            yield return Gruppo("LateralPanelView.AssistenzaTecnica", GroupFunctionType.Interventi, "doublefiles_white_128.png",
                Funzione("LateralPanelView.Chiamate", "BraneLio.Forms.Garmeza.AssitecTest.FunctionChiamateViewModel", IndicatoriFunzioniItemType.AssitecChiamate),
                Funzione("LateralPanelView.InterventiInoltrati", "BraneLio.Forms.Garmeza.AssitecTest.FunctionInterventiInoltratiViewModel", IndicatoriFunzioniItemType.AssitecInterventiInoltrati),
                Funzione("LateralPanelView.InterventiNonInoltrati", "BraneLio.Forms.Garmeza.AssitecTest.FunctionInterventiNonInoltratiViewModel", IndicatoriFunzioniItemType.AssitecInterventiNonInoltrati));
            #endregion

            // AnagraficaArticoli is checked against the Carrello limit rather than this group's
            // limit when it opens. While it is open, however, it still counts toward the
            // Anagrafiche limit that applies when Clienti, Prospect or Mescole open.
            yield return Gruppo("LateralPanelView.Anagrafiche", GroupFunctionType.Anagrafiche, "alignjustify_white_128.png",
                Funzione("LateralPanelView.Clienti", "BraneLio.Forms.RicercaClientiMvvm.RicercaClientiViewModel", IndicatoriFunzioniItemType.AnagraficaClienti),
                Funzione("LateralPanelView.Articoli", "BraneLio.Forms.OrdineMvvm.AnagraficaArticoliViewModel", IndicatoriFunzioniItemType.AnagraficaArticoli),
                Funzione("LateralPanelView.Prospect", "BraneLio.Forms.RicercaProspect.FunctionRicercaProspectViewModel", IndicatoriFunzioniItemType.AnagraficaProspect),
                Funzione("LateralPanelView.Mescole", "BraneLio.Forms.ConfiguratoreMescole.MescoleTest.FuctionMescoleViewModel", IndicatoriFunzioniItemType.AnagraficaMescole));

            // Ten children. NuovoDocumento is checked against the Carrello limit instead of this
            // group's limit when it opens. While it is open it still counts in this group's total
            // when any of the other nine is opened.
            yield return Gruppo("LateralPanelView.Documenti", GroupFunctionType.Documenti, "filepdf_white_128.png",
                Funzione("LateralPanelView.NuovoDocumento", "BraneLio.Forms.GestioneDocumenti.NuovoDocumento.NuovoDocumentoViewModel", IndicatoriFunzioniItemType.NuovoDocumento),
                Funzione("LateralPanelView.UltimiGestiti", "BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm.UltimiModificatiMvvm.GestioneDocumentiUltimiModificatiMvvmViewModel", IndicatoriFunzioniItemType.UltimiModificati),
                Funzione("LateralPanelView.NonInoltrati", "BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati.FunctionDocumentiNonInoltratiViewModel", IndicatoriFunzioniItemType.DocumentiNonInoltrati),
                Funzione("LateralPanelView.Inoltrati", "BraneLio.Forms.GestioneDocumenti.Documenti.Inoltrati.FunctionDocumentiInoltratiViewModel", IndicatoriFunzioniItemType.DocumentiInoltrati),
                Funzione("LateralPanelView.DDT", "BraneLio.Forms.GestioneDocumenti.Documenti.DDT.FunctionDocumentiDDTViewModel", IndicatoriFunzioniItemType.DocumentiDDT),
                Funzione("LateralPanelView.Fatture", "BraneLio.Forms.GestioneDocumenti.Documenti.Fatture.FunctionDocumentiFattureViewModel", IndicatoriFunzioniItemType.DocumentiFatture),
                Funzione("LateralPanelView.Tutti", "BraneLio.Forms.GestioneDocumenti.Documenti.Tutti.FunctionDocumentiTuttiViewModel", IndicatoriFunzioniItemType.DocumentiTutti),
                Funzione("LateralPanelView.Provvigioni", "BraneLio.Forms.StatoEconomico.Provvigioni.FunctionProvvigioniViewModel", IndicatoriFunzioniItemType.Provvigioni),
                Funzione("LateralPanelView.RichiestaResi", "BraneLio.Forms.DocumentiMvvm.Rischiesteresi.FunctionRichiestaResoViewModel", IndicatoriFunzioniItemType.RichiestaReso),
                Funzione("LateralPanelView.RichiesteResoInoltrate", "BraneLio.Forms.GestioneDocumenti.Documenti.ResiInoltrati.FunctionResiInoltratiViewModel", IndicatoriFunzioniItemType.RichiestaResoInoltrate));

            // Kept in a local instead of being yielded at once, so that its ChildFunctionEnum,
            // which Gruppo derives from the seven children, can be extended before the item is
            // handed out.
            var statoClienti = Gruppo("LateralPanelView.StatoClienti", GroupFunctionType.StatoClienti, "globe_white_128.png",
                Funzione("MenuView.StatoClienti", "BraneLio.Forms.StatoEconomico.StatoCliente.StatoCliente.FunctionStatoClienteViewModel", IndicatoriFunzioniItemType.StatoClienti),
                Funzione("LateralPanelView.Consegnato", "BraneLio.Forms.StatoEconomico.StatoCliente.Consegnato.FunctionConsegnatoViewModel", IndicatoriFunzioniItemType.Consegnato),
                Funzione("LateralPanelView.Scadenzario", "BraneLio.Forms.StatoEconomico.Scadenziario.Scadenziario.FunctionScadenziarioViewModel", IndicatoriFunzioniItemType.Scadenziario),
                Funzione("LateralPanelView.EstrattoConto", "BraneLio.Forms.Estratto_Conto.EstrattoContoTest.FunctionEstrattoContoViewModel", IndicatoriFunzioniItemType.EstrattoConto),
                Funzione("MenuView.Incassi", "BraneLio.Forms.StatoEconomico.Scadenziario.Incassi.FunctionIncassiViewModel", IndicatoriFunzioniItemType.Incassi),
                Funzione("LateralPanelView.Residuo", "BraneLio.Forms.StatoEconomico.Residuo.ResiduoArticolo.FunctionResiduoViewModel", IndicatoriFunzioniItemType.ResiduoTipoArticolo),
                Funzione("LateralPanelView.ResiduoDataConsegna", "BraneLio.Forms.StatoEconomico.Residuo.DataConsegna.FunctionResiduoDataViewModel", IndicatoriFunzioniItemType.ResiduoTipoConsegna));
            // The blocked-customers and exposure lists that the dashboard's cells and the agent links open in their slots belong to the group too.
            statoClienti.ChildFunctionEnum = statoClienti.ChildFunctionEnum.Concat(new[] { IndicatoriFunzioniItemType.ClientiBloccati, IndicatoriFunzioniItemType.Esposizione }).ToArray();
            yield return statoClienti;

            // Same pattern as statoClienti. After the extension below, the group's
            // ChildFunctionEnum holds 24 enums: six launch panels plus eighteen lists. All of them
            // count against the Statistiche per-group limit and close together with the group.
            var statistiche = Gruppo("LateralPanelView.Statistiche", GroupFunctionType.Statistiche, "refresh_white_128.png",
                Funzione("ParametriDiLancio.Venduto", "BraneLio.Forms.StatisticheUtente.PannelloDiLancio.FunctionLancioVendutoViewModel", IndicatoriFunzioniItemType.StatisticaVenduto),
                Funzione("ParametriDiLancio.Margine", "BraneLio.Forms.StatisticheUtente.PannelloDiLancio.FunctionLancioMargineViewModel", IndicatoriFunzioniItemType.StatisticaMargine),
                Funzione("ParametriDiLancio.Ordinato", "BraneLio.Forms.StatisticheUtente.PannelloDiLancio.FunctionLancioOrdinatoViewModel", IndicatoriFunzioniItemType.StatisticaOrdinato),
                Funzione("ParametriDiLancio.Residuo", "BraneLio.Forms.StatisticheUtente.PannelloDiLancio.FunctionLancioStatisticaResiduoViewModel", IndicatoriFunzioniItemType.StatisticaResiduo),
                Funzione("ParametriDiLancio.OrdinatoEResiduo", "BraneLio.Forms.StatisticheUtente.PannelloDiLancio.FunctionLancioStatisticaOrdinatoEResiduoViewModel", IndicatoriFunzioniItemType.StatisticaOrdinatoEResiduo),
                Funzione("ParametriDiLancio.Saldato", "BraneLio.Forms.StatisticheUtente.PannelloDiLancio.FunctionLancioStatisticaSaldatoViewModel", IndicatoriFunzioniItemType.StatisticaSaldato));
            // The lists that the launch panels open in their place belong to the group too: a slot shows only a group's function.
            statistiche.ChildFunctionEnum = statistiche.ChildFunctionEnum.Concat(new[]
            {
                IndicatoriFunzioniItemType.VendutoAgente, IndicatoriFunzioniItemType.VendutoCliente, IndicatoriFunzioniItemType.VendutoArticolo,
                IndicatoriFunzioniItemType.MargineAgente, IndicatoriFunzioniItemType.MargineCliente, IndicatoriFunzioniItemType.MargineArticolo,
                IndicatoriFunzioniItemType.OrdinatoAgente, IndicatoriFunzioniItemType.OrdinatoCliente, IndicatoriFunzioniItemType.OrdinatoArticolo,
                IndicatoriFunzioniItemType.ResiduoAgente, IndicatoriFunzioniItemType.ResiduoCliente, IndicatoriFunzioniItemType.ResiduoArticolo,
                IndicatoriFunzioniItemType.OrdinatoEResiduoAgente, IndicatoriFunzioniItemType.OrdinatoEResiduoCliente, IndicatoriFunzioniItemType.OrdinatoEResiduoArticolo,
                IndicatoriFunzioniItemType.SaldatoAgente, IndicatoriFunzioniItemType.SaldatoCliente, IndicatoriFunzioniItemType.SaldatoArticolo,
            }).ToArray();
            yield return statistiche;

            // LibreriaVideo is also opened outside the menu, by OpenVisualizzatoreVideo. That
            // method casts the function under this enum to FunctionVideoAziendaliViewModel, the
            // type named for it here.
            yield return Gruppo("LateralPanelView.Libreria", GroupFunctionType.Libreria, "menugrid_white_128.png",
                Funzione("LateralPanelView.Cataloghi", "BraneLio.Forms.CataloghiMvvm.FunctionCatalogoViewModel", IndicatoriFunzioniItemType.LibreriaCataloghi),
                Funzione("LateralPanelView.Video", "BraneLio.Forms.VideoMvvm.VideoAziendali.FunctionVideoAziendaliViewModel", IndicatoriFunzioniItemType.LibreriaVideo),
                Funzione("LateralPanelView.TutorialsMyMB", "BraneLio.Forms.VideoMvvm.VideoTutorials.FunctionVideoTutorialViewModel", IndicatoriFunzioniItemType.LibreriaTutorial));

            // A group with a single child: its per-group limit applies only to
            // SegnalazioniCliente.
            yield return Gruppo("LateralPanelView.Segnalazioni", GroupFunctionType.Segnalazioni, "doublefiles_white_128.png",
                Funzione("LateralPanelView.SegnalazioniCliente", "BraneLio.Forms.Segnalazioni.FunctionSegnalazioniViewModel", IndicatoriFunzioniItemType.SegnalazioniCliente));

            // None of these four enums has a case in OpenFunction or CloseFunction. If one of them
            // reached OpenFunction, its view would be assigned to no slot and would never enter
            // FunzioniAperte.
            yield return Gruppo("LateralPanelView.Impostazioni", GroupFunctionType.Sistema, "cogs_white_128.png",
                Funzione("LateralPanelView.Sincronizzazione", "BraneLio.Forms.Sincornizza", IndicatoriFunzioniItemType.Sincronizzazione),
                Funzione("LateralPanelView.Impostazioni", "BraneLio.Forms.Impostazioni", IndicatoriFunzioniItemType.Impostazioni),
                Funzione("LateralPanelView.Help", "BraneLio.Forms.SupportoBraneLio", IndicatoriFunzioniItemType.Supporto),
                Funzione("LateralPanelView.Uscita", "BraneLio.Forms.LogOut", IndicatoriFunzioniItemType.Logout));
        }

        /// <summary>
        /// Builds a group item whose ChildFunctionEnum holds the children's FunctionEnum values in
        /// order. Group membership in GetFunzioniApertePerGruppo and CloseFunctionsOpenedByGroup is
        /// decided by this array, not by Items, which is why the callers above can widen a group by
        /// extending the array alone.
        /// </summary>
        static MenuItem Gruppo(string title, GroupFunctionType group, string icon, params MenuItem[] items)
        {
            return new MenuItem()
            {
                Title = TranslateHelper.GetLabel(title),
                GroupFunctionEnum = group,
                IconKind = icon,
                ChildFunctionEnum = items.Select(i => i.FunctionEnum).ToArray(),
                Items = items.ToList()
            };
        }

        /// <summary>
        /// Builds a leaf item. Every menu function gets IsOld set to true, and its title key is
        /// translated immediately.
        /// </summary>
        static MenuItem Funzione(string title, string viewModel, IndicatoriFunzioniItemType functionEnum)
        {
            return new MenuItem() { Title = TranslateHelper.GetLabel(title), ViewModel = viewModel, FunctionEnum = functionEnum, IsOld = true };
        }

        /// <summary>
        /// Wires the commands and all MessagingCenter subscriptions. MainFunctions stays empty
        /// until ReloadMenuXCambioUtente runs. The subscriptions pass this instance as subscriber,
        /// so each instance built receives every message below.
        /// </summary>
        public MenuViewModel()
        {
            PopUpPresenterViewModel = new PopUpPresenterViewModel();

            // Both dedicated groups must exist before any slot is assigned. Every slot setter ends
            // in UpdateOpenedFunctions, which calls SetNewOpenedFunctions on Interventi or
            // Carrello, and SetNewStatoMenu writes Carrello's flags directly.
            CreateMainFunctionInterventi();
            CreateMainFunctionCarrello();

            // ExpandCollapseMenu toggles between ApertoTutto and ChiusoTutto based on IsOpenAll.
            ExpandCollapseMenuCommand = new Command(ExpandCollapseMenu);

            // ContentViewCruscotto is read each time the command runs, so it shows whichever
            // dashboard view is current. The lambda dereferences the slot's BindingContext, so the
            // dashboard slot must be filled first.
            ShowDashboardCommand = new Command(() => ShowFunctionMessage(new CurrentModelMessage(((ContentViewCruscotto.BindingContext) as FunctionViewModelBase))));
            // CloseAllFunction only asks for confirmation. The actual closing runs in
            // CloseFunctionsOpened or CloseFunctionsOpenedByGroup, depending on StateMenu.
            CloseAllFunctionCommand = new Command(CloseAllFunction);

            // METODI PER LA GESTIONE DELL'APERTURA DELLA NUOVA FUNZIONE (IN MODALITA' CLASSICA) (viene usato il sessaggio generico)
            MessagingCenter.Subscribe<string>(this, "GetTestateDocumentiAperti", (msg) => GetTestateDocumentiAperti());
            // The payload is compared with bool.TrueString using ordinal string equality, so only
            // the exact text "True" hides the menu. Any other string, including "true", makes it
            // visible. IsVisibleMenu in turn moves the function area between grid columns.
            MessagingCenter.Subscribe<string>(this, "SetMenuFullScreenMode", (isFullScreen) => IsVisibleMenu = !(isFullScreen == bool.TrueString));
            // Each message toggles the memory monitor; the first message turns it on and the next
            // turns it off.
            MessagingCenter.Subscribe<string>(this, "ShowUtilizzoMemoriaMessage", (msg) => ShowUtilizzoMemoria());

            // METODI VECCHIO SISTEMA (NON USARE METODI DI APERTURA A CASCATA)
            MessagingCenter.Subscribe<CurrentModelMessage>(this, "ShowFunction", ShowFunctionMessage);
            // A CloseFunction message with IsReopening set skips the Caricamento popup, the
            // reselection of another function and the menu reset.
            MessagingCenter.Subscribe<CurrentModelMessage>(this, "CloseFunction", CloseFunctionMessage);
            // Opens a view already built by the sender. Its BindingContext must be a
            // FunctionViewModelBase, because OpenFunction reads FunctionEnum from it.
            MessagingCenter.Subscribe<CurrentViewMessage>(this, "OpenFunctionFromCollegamenti", OpenFunctionFromCollegamenti);
            // Replaces OldModel with the sent view in one step. No slot limit is checked on this
            // path.
            MessagingCenter.Subscribe<CurrentViewMessage>(this, "SwitchOpenedFunction", SwitchOpenedFunction);

            // METODI PER LA CHIUSURA
            MessagingCenter.Subscribe<string>(this, "ShowDashboard", (msg) => ShowFunctionMessage(new CurrentModelMessage(((ContentViewCruscotto.BindingContext) as FunctionViewModelBase))));
            // Closes everything except the dashboard straight away. Unlike
            // CloseAllFunctionCommand, the sender gets no confirmation popup.
            MessagingCenter.Subscribe<string>(this, "CloseAllFunction", (msg) => CloseFunctionsOpened());
            // Sent on an agent change. It keeps the dashboard and the five CarrelloOrdine
            // functions and closes all others.
            MessagingCenter.Subscribe<string>(this, "CloseFunctionsXChangeAgenti", (msg) => CloseFunctionsXChangeAgenti());
            // Opens a model the sender already built. The view is chosen from the model's runtime
            // type name, and no limit check runs.
            MessagingCenter.Subscribe<CurrentModelMessage>(this, "OpenNewFunction", OpenNewFunctionMessage);

            // Opens the LibreriaVideo function on the attachment's file, or reuses the instance
            // already open.
            MessagingCenter.Subscribe<RigaStrutturaGenerica>(this, "OpenVisualizzatoreVideo", OpenVisualizzatoreVideo);
            // Like SwitchOpenedFunction, but the sender passes a model instead of a view, and the
            // view is built here.
            MessagingCenter.Subscribe<CurrentModelMessage>(this, "SwitchOpenedFunctionModel", SwitchOpenedFunctionModel);

            // METODI PER LA CHIUSURA XGRUPPO
            MessagingCenter.Subscribe<List<FunctionViewModelBase>>(this, "CloseFunctionsOpenedByList", CloseFunctionsOpenedByList);
        }

        #region Propertis funzioni view
        /// <summary>
        /// Dashboard slot. Like every slot property below, assigning a different view raises
        /// PropertyChanged and then passes the view's BindingContext to AddInOpenedCollections
        /// under the slot's fixed enum. A new view adds or replaces the entry and moves it to the
        /// end of FunzioniAperte, and null removes the entry. Assigning the same view again changes
        /// nothing except closing the Caricamento popup. CloseFunction never clears this slot.
        /// </summary>
        public ContentView ContentViewCruscotto
        {
            get => _contentViewCruscotto;
            set
            {
                // ContentView has no equality overload, so this compares references. A new view
                // instance counts as a change even when it carries the same model.
                if (_contentViewCruscotto != value)
                {
                    _contentViewCruscotto = value;
                    RaisePropertyChanged("ContentViewCruscotto");
                    // A BindingContext that is not a FunctionViewModelBase becomes null here,
                    // which AddInOpenedCollections treats as removing the Dashboard entry.
                    AddInOpenedCollections((_contentViewCruscotto?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Dashboard);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// CarrelloOrdine1 slot, the first one IsDisponibileSlotPerAperturaInserimentoOrdine offers
        /// when it is empty. It belongs to the Carrello group and survives
        /// CloseFunctionsXChangeAgenti.
        /// </summary>
        public ContentView ContentViewCarrelloOrdine1
        {
            get => _contentViewCarrelloOrdine1;
            set
            {
                if (_contentViewCarrelloOrdine1 != value)
                {
                    _contentViewCarrelloOrdine1 = value;
                    RaisePropertyChanged("ContentViewCarrelloOrdine1");
                    AddInOpenedCollections((_contentViewCarrelloOrdine1?.BindingContext as FunctionViewModelBase),IndicatoriFunzioniItemType.CarrelloOrdine1);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// CarrelloOrdine2 slot, offered when slot 1 is taken and this one is empty.
        /// </summary>
        public ContentView ContentViewCarrelloOrdine2
        {
            get => _contentViewCarrelloOrdine2;
            set
            {
                if (_contentViewCarrelloOrdine2 != value)
                {
                    _contentViewCarrelloOrdine2 = value;
                    RaisePropertyChanged("ContentViewCarrelloOrdine2");
                    AddInOpenedCollections((_contentViewCarrelloOrdine2?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.CarrelloOrdine2);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// CarrelloOrdine3 slot, offered when slots 1 and 2 are taken. It is the last slot chosen
        /// by emptiness alone.
        /// </summary>
        public ContentView ContentViewCarrelloOrdine3
        {
            get => _contentViewCarrelloOrdine3;
            set
            {
                if (_contentViewCarrelloOrdine3 != value)
                {
                    _contentViewCarrelloOrdine3 = value;
                    RaisePropertyChanged("ContentViewCarrelloOrdine3");
                    AddInOpenedCollections((_contentViewCarrelloOrdine3?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.CarrelloOrdine3);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// CarrelloOrdine4 slot. It is offered only while the AnagraficaArticoli and NuovoDocumento
        /// slots are also both empty.
        /// </summary>
        public ContentView ContentViewCarrelloOrdine4
        {
            get => _contentViewCarrelloOrdine4;
            set
            {
                if (_contentViewCarrelloOrdine4 != value)
                {
                    _contentViewCarrelloOrdine4 = value;
                    RaisePropertyChanged("ContentViewCarrelloOrdine4");
                    AddInOpenedCollections((_contentViewCarrelloOrdine4?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.CarrelloOrdine4);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// CarrelloOrdine5 slot, the last of the five. Math.Min in the Carrello check caps
        /// concurrent Carrello functions at five, matching slots 1 to 5.
        /// </summary>
        public ContentView ContentViewCarrelloOrdine5
        {
            get => _contentViewCarrelloOrdine5;
            set
            {
                if (_contentViewCarrelloOrdine5 != value)
                {
                    _contentViewCarrelloOrdine5 = value;
                    RaisePropertyChanged("ContentViewCarrelloOrdine5");
                    AddInOpenedCollections((_contentViewCarrelloOrdine5?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.CarrelloOrdine5);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AssitecInterventi slot. It is a child of the Interventi group built in
        /// CreateMainFunctionInterventi, not of the menu's Interventi group.
        /// </summary>
        public ContentView ContentViewAssitecInterventi
        {
            get => _contentViewAssitecInterventi;
            set
            {
                if (_contentViewAssitecInterventi != value)
                {
                    _contentViewAssitecInterventi = value;
                    RaisePropertyChanged("ContentViewAssitecInterventi");
                    AddInOpenedCollections((_contentViewAssitecInterventi?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AssitecInterventi);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AssitecChiamate slot, the first child of the menu's Interventi group.
        /// </summary>
        public ContentView ContentViewAssitecChiamate
        {
            get => _contentViewAssitecChiamate;
            set
            {
                if (_contentViewAssitecChiamate != value)
                {
                    _contentViewAssitecChiamate = value;
                    RaisePropertyChanged("ContentViewAssitecChiamate");
                    AddInOpenedCollections((_contentViewAssitecChiamate?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AssitecChiamate);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AssitecInterventiInoltrati slot, counted in the menu's Interventi group.
        /// </summary>
        public ContentView ContentViewAssitecInterventiInoltrati
        {
            get => _contentViewAssitecInterventiInoltrati;
            set
            {
                if (_contentViewAssitecInterventiInoltrati != value)
                {
                    _contentViewAssitecInterventiInoltrati = value;
                    RaisePropertyChanged("ContentViewAssitecInterventiInoltrati");
                    AddInOpenedCollections((_contentViewAssitecInterventiInoltrati?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AssitecInterventiInoltrati);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AssitecInterventiNonInoltrati slot, the last child of the menu's Interventi group.
        /// </summary>
        public ContentView ContentViewAssitecInterventiNonInoltrati
        {
            get => _contentViewAssitecInterventiNonInoltrati;
            set
            {
                if (_contentViewAssitecInterventiNonInoltrati != value)
                {
                    _contentViewAssitecInterventiNonInoltrati = value;
                    RaisePropertyChanged("ContentViewAssitecInterventiNonInoltrati");
                    AddInOpenedCollections((_contentViewAssitecInterventiNonInoltrati?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AssitecInterventiNonInoltrati);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under Assitec_NuovaOrdine (with the underscore). It is a child of the
        /// Interventi group from CreateMainFunctionInterventi and has no menu entry in
        /// GetMenuItems.
        /// </summary>
        public ContentView ContentViewAssitecNuovaOrdine
        {
            get => _contentViewAssitecNuovaOrdine;
            set
            {
                if (_contentViewAssitecNuovaOrdine != value)
                {
                    _contentViewAssitecNuovaOrdine = value;
                    RaisePropertyChanged("ContentViewAssitecNuovaOrdine");
                    AddInOpenedCollections((_contentViewAssitecNuovaOrdine?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Assitec_NuovaOrdine);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// GestioneIntervento slot, the third child of the Interventi group from
        /// CreateMainFunctionInterventi.
        /// </summary>
        public ContentView ContentViewGestioneIntervento
        {
            get => _contentViewGestioneIntervento;
            set
            {
                if (_contentViewGestioneIntervento != value)
                {
                    _contentViewGestioneIntervento = value;
                    RaisePropertyChanged("ContentViewGestioneIntervento");
                    AddInOpenedCollections((_contentViewGestioneIntervento?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.GestioneIntervento);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AnagraficaClienti slot, first child of Anagrafiche. Like every non-Carrello function
        /// except the dashboard, it is closed by CloseFunctionsXChangeAgenti.
        /// </summary>
        public ContentView ContentViewAnagraficaClienti
        {
            get => _contentViewAnagraficaClienti;
            set
            {
                if (_contentViewAnagraficaClienti != value)
                {
                    _contentViewAnagraficaClienti = value;
                    RaisePropertyChanged("ContentViewAnagraficaClienti");
                    AddInOpenedCollections((_contentViewAnagraficaClienti?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AnagraficaClienti);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AnagraficaArticoli slot. Opening it goes through the Carrello limit. While open it
        /// counts as a Carrello function and keeps CarrelloOrdine4 from being offered.
        /// </summary>
        public ContentView ContentViewAnagraficaArticoli
        {
            get => _contentViewAnagraficaArticoli;
            set
            {
                if (_contentViewAnagraficaArticoli != value)
                {
                    _contentViewAnagraficaArticoli = value;
                    RaisePropertyChanged("ContentViewAnagraficaArticoli");
                    AddInOpenedCollections((_contentViewAnagraficaArticoli?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AnagraficaArticoli);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AnagraficaProspect slot, counted in the Anagrafiche group.
        /// </summary>
        public ContentView ContentViewAnagraficaProspect
        {
            get => _contentViewAnagraficaProspect;
            set
            {
                if (_contentViewAnagraficaProspect != value)
                {
                    _contentViewAnagraficaProspect = value;
                    RaisePropertyChanged("ContentViewAnagraficaProspect");
                    AddInOpenedCollections((_contentViewAnagraficaProspect?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AnagraficaProspect);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AnagraficaMescole slot, the last child of the Anagrafiche group.
        /// </summary>
        public ContentView ContentViewAnagraficaMescole
        {
            get => _contentViewAnagraficaMescole;
            set
            {
                if (_contentViewAnagraficaMescole != value)
                {
                    _contentViewAnagraficaMescole = value;
                    RaisePropertyChanged("ContentViewAnagraficaMescole");
                    AddInOpenedCollections((_contentViewAnagraficaMescole?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AnagraficaMescole);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// AnagraficaIngredienti slot. No group lists its enum, so the per-group check counts zero
        /// open functions for it and CloseFunctionsOpenedByGroup never closes it.
        /// </summary>
        public ContentView ContentViewAnagraficaIngredienti
        {
            get => _contentViewAnagraficaIngredienti;
            set
            {
                if (_contentViewAnagraficaIngredienti != value)
                {
                    _contentViewAnagraficaIngredienti = value;
                    RaisePropertyChanged("ContentViewAnagraficaIngredienti");
                    AddInOpenedCollections((_contentViewAnagraficaIngredienti?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.AnagraficaIngredienti);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// NuovoDocumento slot. Like AnagraficaArticoli, it counts toward the Carrello limit unless
        /// the check runs with isNuovoDocumento set, and it keeps CarrelloOrdine4 from being
        /// offered while open.
        /// </summary>
        public ContentView ContentViewNuovoDocumento
        {
            get => _contentViewNuovoDocumento;
            set
            {
                if (_contentViewNuovoDocumento != value)
                {
                    _contentViewNuovoDocumento = value;
                    RaisePropertyChanged("ContentViewNuovoDocumento");
                    AddInOpenedCollections((_contentViewNuovoDocumento?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.NuovoDocumento);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under UltimiModificati, whose name differs from this property's.
        /// </summary>
        public ContentView ContentViewDocumentiUltimiGestiti
        {
            get => _contentViewDocumentiUltimiGestiti;
            set
            {
                if (_contentViewDocumentiUltimiGestiti != value)
                {
                    _contentViewDocumentiUltimiGestiti = value;
                    RaisePropertyChanged("ContentViewDocumentiUltimiGestiti");
                    AddInOpenedCollections((_contentViewDocumentiUltimiGestiti?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.UltimiModificati);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// DocumentiNonInoltrati slot. ShowFunction broadcasts ReloadDatiDocumentiNonInoltrati only
        /// on returning to the dashboard, not when this slot opens.
        /// </summary>
        public ContentView ContentViewDocumentiNonInoltrati
        {
            get => _contentViewDocumentiNonInoltrati;
            set
            {
                if (_contentViewDocumentiNonInoltrati != value)
                {
                    _contentViewDocumentiNonInoltrati = value;
                    RaisePropertyChanged("ContentViewDocumentiNonInoltrati");
                    AddInOpenedCollections((_contentViewDocumentiNonInoltrati?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.DocumentiNonInoltrati);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// DocumentiInoltrati slot, counted in the Documenti group.
        /// </summary>
        public ContentView ContentViewDocumentiInoltrati
        {
            get => _contentViewDocumentiInoltrati;
            set
            {
                if (_contentViewDocumentiInoltrati != value)
                {
                    _contentViewDocumentiInoltrati = value;
                    RaisePropertyChanged("ContentViewDocumentiInoltrati");
                    AddInOpenedCollections((_contentViewDocumentiInoltrati?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.DocumentiInoltrati);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// DocumentiDDT slot, counted in the Documenti group.
        /// </summary>
        public ContentView ContentViewDocumentiDDT
        {
            get => _contentViewDocumentiDDT;
            set
            {
                if (_contentViewDocumentiDDT != value)
                {
                    _contentViewDocumentiDDT = value;
                    RaisePropertyChanged("ContentViewDocumentiDDT");
                    AddInOpenedCollections((_contentViewDocumentiDDT?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.DocumentiDDT);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// DocumentiFatture slot, counted in the Documenti group.
        /// </summary>
        public ContentView ContentViewDocumentiFatture
        {
            get => _contentViewDocumentiFatture;
            set
            {
                if (_contentViewDocumentiFatture != value)
                {
                    _contentViewDocumentiFatture = value;
                    RaisePropertyChanged("ContentViewDocumentiFatture");
                    AddInOpenedCollections((_contentViewDocumentiFatture?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.DocumentiFatture);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// DocumentiTutti slot, counted in the Documenti group.
        /// </summary>
        public ContentView ContentViewDocumentiTutti
        {
            get => _contentViewDocumentiTutti;
            set
            {
                if (_contentViewDocumentiTutti != value)
                {
                    _contentViewDocumentiTutti = value;
                    RaisePropertyChanged("ContentViewDocumentiTutti");
                    AddInOpenedCollections((_contentViewDocumentiTutti?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.DocumentiTutti);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under Provvigioni. Its menu entry sits in the Documenti group even though its
        /// type name points elsewhere.
        /// </summary>
        public ContentView ContentViewDocumentiProvvigioni
        {
            get => _contentViewDocumentiProvvigioni;
            set
            {
                if (_contentViewDocumentiProvvigioni != value)
                {
                    _contentViewDocumentiProvvigioni = value;
                    RaisePropertyChanged("ContentViewDocumentiProvvigioni");
                    AddInOpenedCollections((_contentViewDocumentiProvvigioni?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Provvigioni);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under RichiestaReso (singular), not under a name matching the property.
        /// </summary>
        public ContentView ContentViewRichiestaResi
        {
            get => _contentViewRichiestaResi;
            set
            {
                if (_contentViewRichiestaResi != value)
                {
                    _contentViewRichiestaResi = value;
                    RaisePropertyChanged("ContentViewRichiestaResi");
                    AddInOpenedCollections((_contentViewRichiestaResi?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.RichiestaReso);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// RichiestaResoInoltrate slot, the last child of the Documenti group.
        /// </summary>
        public ContentView ContentViewRichiestaResoInoltrate
        {
            get => _contentViewRichiestaResoInoltrate;
            set
            {
                if (_contentViewRichiestaResoInoltrate != value)
                {
                    _contentViewRichiestaResoInoltrate = value;
                    RaisePropertyChanged("ContentViewRichiestaResoInoltrate");
                    AddInOpenedCollections((_contentViewRichiestaResoInoltrate?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.RichiestaResoInoltrate);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatoClienti, the first child of the StatoClienti group.
        /// </summary>
        public ContentView ContentViewStatoEconimicoStatoClienti
        {
            get => _contentViewStatoEconimicoStatoClienti;
            set
            {
                if (_contentViewStatoEconimicoStatoClienti != value)
                {
                    _contentViewStatoEconimicoStatoClienti = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoStatoClienti");
                    AddInOpenedCollections((_contentViewStatoEconimicoStatoClienti?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatoClienti);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// ClientiBloccati slot. It has no menu entry but is counted in the StatoClienti group
        /// through the ChildFunctionEnum extension in GetMenuItems.
        /// </summary>
        public ContentView ContentViewStatoEconimicoClientiBloccati
        {
            get => _contentViewStatoEconimicoClientiBloccati;
            set
            {
                if (_contentViewStatoEconimicoClientiBloccati != value)
                {
                    _contentViewStatoEconimicoClientiBloccati = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoClientiBloccati");
                    AddInOpenedCollections((_contentViewStatoEconimicoClientiBloccati?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.ClientiBloccati);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Esposizione slot. It joins the StatoClienti group the same way as ClientiBloccati.
        /// </summary>
        public ContentView ContentViewStatoEconimicoEsposizione
        {
            get => _contentViewStatoEconimicoEsposizione;
            set
            {
                if (_contentViewStatoEconimicoEsposizione != value)
                {
                    _contentViewStatoEconimicoEsposizione = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoEsposizione");
                    AddInOpenedCollections((_contentViewStatoEconimicoEsposizione?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Esposizione);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under Scadenziario, which is spelled differently from this property.
        /// </summary>
        public ContentView ContentViewStatoEconimicoScadenzario
        {
            get => _contentViewStatoEconimicoScadenzario;
            set
            {
                if (_contentViewStatoEconimicoScadenzario != value)
                {
                    _contentViewStatoEconimicoScadenzario = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoScadenzario");
                    AddInOpenedCollections((_contentViewStatoEconimicoScadenzario?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Scadenziario);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under ResiduoTipoArticolo. This is distinct from the ResiduoArticolo
        /// statistic slot further down.
        /// </summary>
        public ContentView ContentViewStatoEconimicoResiduoArticolo
        {
            get => _contentViewStatoEconimicoResiduoArticolo;
            set
            {
                if (_contentViewStatoEconimicoResiduoArticolo != value)
                {
                    _contentViewStatoEconimicoResiduoArticolo = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoResiduoArticolo");
                    AddInOpenedCollections((_contentViewStatoEconimicoResiduoArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.ResiduoTipoArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Incassi slot, counted in the StatoClienti group.
        /// </summary>
        public ContentView ContentViewStatoEconimicoIncassi
        {
            get => _contentViewStatoEconimicoIncassi;
            set
            {
                if (_contentViewStatoEconimicoIncassi != value)
                {
                    _contentViewStatoEconimicoIncassi = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoIncassi");
                    AddInOpenedCollections((_contentViewStatoEconimicoIncassi?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Incassi);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under ResiduoTipoConsegna.
        /// </summary>
        public ContentView ContentViewStatoEconimicoResiduoDataConsegna
        {
            get => _contentViewStatoEconimicoResiduoDataConsegna;
            set
            {
                if (_contentViewStatoEconimicoResiduoDataConsegna != value)
                {
                    _contentViewStatoEconimicoResiduoDataConsegna = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoResiduoDataConsegna");
                    AddInOpenedCollections((_contentViewStatoEconimicoResiduoDataConsegna?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.ResiduoTipoConsegna);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Consegnato slot, counted in the StatoClienti group.
        /// </summary>
        public ContentView ContentViewStatoEconimicoConsegnato
        {
            get => _contentViewStatoEconimicoConsegnato;
            set
            {
                if (_contentViewStatoEconimicoConsegnato != value)
                {
                    _contentViewStatoEconimicoConsegnato = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoConsegnato");
                    AddInOpenedCollections((_contentViewStatoEconimicoConsegnato?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.Consegnato);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// EstrattoConto slot, counted in the StatoClienti group.
        /// </summary>
        public ContentView ContentViewStatoEconimicoEstrattoConto
        {
            get => _contentViewStatoEconimicoEstrattoConto;
            set
            {
                if (_contentViewStatoEconimicoEstrattoConto != value)
                {
                    _contentViewStatoEconimicoEstrattoConto = value;
                    RaisePropertyChanged("ContentViewStatoEconimicoEstrattoConto");
                    AddInOpenedCollections((_contentViewStatoEconimicoEstrattoConto?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.EstrattoConto);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatisticaVenduto. The Consegnato properties in this block all map to
        /// the Venduto enums.
        /// </summary>
        public ContentView ContentViewStatisticaLancioConsegnato
        {
            get => _contentViewStatisticaLancioConsegnato;
            set
            {
                if (_contentViewStatisticaLancioConsegnato != value)
                {
                    _contentViewStatisticaLancioConsegnato = value;
                    RaisePropertyChanged("ContentViewStatisticaLancioConsegnato");
                    AddInOpenedCollections((_contentViewStatisticaLancioConsegnato?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatisticaVenduto);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under VendutoAgente, one of the Statistiche extension enums.
        /// </summary>
        public ContentView ContentViewStatisticaConsegnatoAgente
        {
            get => _contentViewStatisticaConsegnatoAgente;
            set
            {
                if (_contentViewStatisticaConsegnatoAgente != value)
                {
                    _contentViewStatisticaConsegnatoAgente = value;
                    RaisePropertyChanged("ContentViewStatisticaConsegnatoAgente");
                    AddInOpenedCollections((_contentViewStatisticaConsegnatoAgente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.VendutoAgente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under VendutoCliente.
        /// </summary>
        public ContentView ContentViewStatisticaConsegnatoCliente
        {
            get => _contentViewStatisticaConsegnatoCliente;
            set
            {
                if (_contentViewStatisticaConsegnatoCliente != value)
                {
                    _contentViewStatisticaConsegnatoCliente = value;
                    RaisePropertyChanged("ContentViewStatisticaConsegnatoCliente");
                    AddInOpenedCollections((_contentViewStatisticaConsegnatoCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.VendutoCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under VendutoArticolo.
        /// </summary>
        public ContentView ContentViewStatisticaConsegnatoArticolo
        {
            get => _contentViewStatisticaConsegnatoArticolo;
            set
            {
                if (_contentViewStatisticaConsegnatoArticolo != value)
                {
                    _contentViewStatisticaConsegnatoArticolo = value;
                    RaisePropertyChanged("ContentViewStatisticaConsegnatoArticolo");
                    AddInOpenedCollections((_contentViewStatisticaConsegnatoArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.VendutoArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatisticaMargine, the launch panel for the three Margine lists below.
        /// </summary>
        public ContentView ContentViewStatisticaLancioMargine
        {
            get => _contentViewStatisticaLancioMargine;
            set
            {
                if (_contentViewStatisticaLancioMargine != value)
                {
                    _contentViewStatisticaLancioMargine = value;
                    RaisePropertyChanged("ContentViewStatisticaLancioMargine");
                    AddInOpenedCollections((_contentViewStatisticaLancioMargine?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatisticaMargine);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// MargineAgente slot, counted in the Statistiche group through the extension.
        /// </summary>
        public ContentView ContentViewStatisticaMargineAgente
        {
            get => _contentViewStatisticaMargineAgente;
            set
            {
                if (_contentViewStatisticaMargineAgente != value)
                {
                    _contentViewStatisticaMargineAgente = value;
                    RaisePropertyChanged("ContentViewStatisticaMargineAgente");
                    AddInOpenedCollections((_contentViewStatisticaMargineAgente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.MargineAgente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// MargineCliente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaMargineCliente
        {
            get => _contentViewStatisticaMargineCliente;
            set
            {
                if (_contentViewStatisticaMargineCliente != value)
                {
                    _contentViewStatisticaMargineCliente = value;
                    RaisePropertyChanged("ContentViewStatisticaMargineCliente");
                    AddInOpenedCollections((_contentViewStatisticaMargineCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.MargineCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// MargineArticolo slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaMargineArticolo
        {
            get => _contentViewStatisticaMargineArticolo;
            set
            {
                if (_contentViewStatisticaMargineArticolo != value)
                {
                    _contentViewStatisticaMargineArticolo = value;
                    RaisePropertyChanged("ContentViewStatisticaMargineArticolo");
                    AddInOpenedCollections((_contentViewStatisticaMargineArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.MargineArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatisticaOrdinato, the launch panel for the Ordinato lists.
        /// </summary>
        public ContentView ContentViewStatisticaLancioOrdinato
        {
            get => _contentViewStatisticaLancioOrdinato;
            set
            {
                if (_contentViewStatisticaLancioOrdinato != value)
                {
                    _contentViewStatisticaLancioOrdinato = value;
                    RaisePropertyChanged("ContentViewStatisticaLancioOrdinato");
                    AddInOpenedCollections((_contentViewStatisticaLancioOrdinato?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatisticaOrdinato);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// OrdinatoAgente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaOrdinatoAgente
        {
            get => _contentViewStatisticaOrdinatoAgente;
            set
            {
                if (_contentViewStatisticaOrdinatoAgente != value)
                {
                    _contentViewStatisticaOrdinatoAgente = value;
                    RaisePropertyChanged("ContentViewStatisticaOrdinatoAgente");
                    AddInOpenedCollections((_contentViewStatisticaOrdinatoAgente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.OrdinatoAgente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// OrdinatoCliente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaOrdinatoCliente
        {
            get => _contentViewStatisticaOrdinatoCliente;
            set
            {
                if (_contentViewStatisticaOrdinatoCliente != value)
                {
                    _contentViewStatisticaOrdinatoCliente = value;
                    RaisePropertyChanged("ContentViewStatisticaOrdinatoCliente");
                    AddInOpenedCollections((_contentViewStatisticaOrdinatoCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.OrdinatoCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// OrdinatoArticolo slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaOrdinatoArticolo
        {
            get => _contentViewStatisticaOrdinatoArticolo;
            set
            {
                if (_contentViewStatisticaOrdinatoArticolo != value)
                {
                    _contentViewStatisticaOrdinatoArticolo = value;
                    RaisePropertyChanged("ContentViewStatisticaOrdinatoArticolo");
                    AddInOpenedCollections((_contentViewStatisticaOrdinatoArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.OrdinatoArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatisticaResiduo, the launch panel for the statistic Residuo lists.
        /// </summary>
        public ContentView ContentViewStatisticaLancioResiduo
        {
            get => _contentViewStatisticaLancioResiduo;
            set
            {
                if (_contentViewStatisticaLancioResiduo != value)
                {
                    _contentViewStatisticaLancioResiduo = value;
                    RaisePropertyChanged("ContentViewStatisticaLancioResiduo");
                    AddInOpenedCollections((_contentViewStatisticaLancioResiduo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatisticaResiduo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// ResiduoAgente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaResiduoAgente
        {
            get => _contentViewStatisticaResiduoAgente;
            set
            {
                if (_contentViewStatisticaResiduoAgente != value)
                {
                    _contentViewStatisticaResiduoAgente = value;
                    RaisePropertyChanged("ContentViewStatisticaResiduoAgente");
                    AddInOpenedCollections((_contentViewStatisticaResiduoAgente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.ResiduoAgente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// ResiduoCliente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaResiduoCliente
        {
            get => _contentViewStatisticaResiduoCliente;
            set
            {
                if (_contentViewStatisticaResiduoCliente != value)
                {
                    _contentViewStatisticaResiduoCliente = value;
                    RaisePropertyChanged("ContentViewStatisticaResiduoCliente");
                    AddInOpenedCollections((_contentViewStatisticaResiduoCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.ResiduoCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// ResiduoArticolo slot. This is a Statistiche list, separate from the ResiduoTipoArticolo
        /// slot of StatoClienti.
        /// </summary>
        public ContentView ContentViewStatisticaResiduoArticolo
        {
            get => _contentViewStatisticaResiduoArticolo;
            set
            {
                if (_contentViewStatisticaResiduoArticolo != value)
                {
                    _contentViewStatisticaResiduoArticolo = value;
                    RaisePropertyChanged("ContentViewStatisticaResiduoArticolo");
                    AddInOpenedCollections((_contentViewStatisticaResiduoArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.ResiduoArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatisticaOrdinatoEResiduo.
        /// </summary>
        public ContentView ContentViewStatisticaLancioOrdinatoEResiduo
        {
            get => _contentViewStatisticaLancioOrdinatoEResiduo;
            set
            {
                if (_contentViewStatisticaLancioOrdinatoEResiduo != value)
                {
                    _contentViewStatisticaLancioOrdinatoEResiduo = value;
                    RaisePropertyChanged("ContentViewStatisticaLancioOrdinatoEResiduo");
                    AddInOpenedCollections((_contentViewStatisticaLancioOrdinatoEResiduo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatisticaOrdinatoEResiduo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// OrdinatoEResiduoAgente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaOrdinatoEResiduoAgente
        {
            get => _contentViewStatisticaOrdinatoEResiduoAgente;
            set
            {
                if (_contentViewStatisticaOrdinatoEResiduoAgente != value)
                {
                    _contentViewStatisticaOrdinatoEResiduoAgente = value;
                    RaisePropertyChanged("ContentViewStatisticaOrdinatoEResiduoAgente");
                    AddInOpenedCollections((_contentViewStatisticaOrdinatoEResiduoAgente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.OrdinatoEResiduoAgente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// OrdinatoEResiduoCliente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaOrdinatoEResiduoCliente
        {
            get => _contentViewStatisticaOrdinatoEResiduoCliente;
            set
            {
                if (_contentViewStatisticaOrdinatoEResiduoCliente != value)
                {
                    _contentViewStatisticaOrdinatoEResiduoCliente = value;
                    RaisePropertyChanged("ContentViewStatisticaOrdinatoEResiduoCliente");
                    AddInOpenedCollections((_contentViewStatisticaOrdinatoEResiduoCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.OrdinatoEResiduoCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// OrdinatoEResiduoArticolo slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaOrdinatoEResiduoArticolo
        {
            get => _contentViewStatisticaOrdinatoEResiduoArticolo;
            set
            {
                if (_contentViewStatisticaOrdinatoEResiduoArticolo != value)
                {
                    _contentViewStatisticaOrdinatoEResiduoArticolo = value;
                    RaisePropertyChanged("ContentViewStatisticaOrdinatoEResiduoArticolo");
                    AddInOpenedCollections((_contentViewStatisticaOrdinatoEResiduoArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.OrdinatoEResiduoArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Registered under StatisticaSaldato, the last launch panel.
        /// </summary>
        public ContentView ContentViewStatisticaLancioSaldato
        {
            get => _contentViewStatisticaLancioSaldato;
            set
            {
                if (_contentViewStatisticaLancioSaldato != value)
                {
                    _contentViewStatisticaLancioSaldato = value;
                    RaisePropertyChanged("ContentViewStatisticaLancioSaldato");
                    AddInOpenedCollections((_contentViewStatisticaLancioSaldato?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.StatisticaSaldato);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// SaldatoAgente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaSaldatoAgente
        {
            get => _contentViewStatisticaSaldatoAgente;
            set
            {
                if (_contentViewStatisticaSaldatoAgente != value)
                {
                    _contentViewStatisticaSaldatoAgente = value;
                    RaisePropertyChanged("ContentViewStatisticaSaldatoAgente");
                    AddInOpenedCollections((_contentViewStatisticaSaldatoAgente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.SaldatoAgente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// SaldatoCliente slot, counted in Statistiche.
        /// </summary>
        public ContentView ContentViewStatisticaSaldatoCliente
        {
            get => _contentViewStatisticaSaldatoCliente;
            set
            {
                if (_contentViewStatisticaSaldatoCliente != value)
                {
                    _contentViewStatisticaSaldatoCliente = value;
                    RaisePropertyChanged("ContentViewStatisticaSaldatoCliente");
                    AddInOpenedCollections((_contentViewStatisticaSaldatoCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.SaldatoCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// SaldatoArticolo slot, the last of the eighteen Statistiche list enums.
        /// </summary>
        public ContentView ContentViewStatisticaSaldatoArticolo
        {
            get => _contentViewStatisticaSaldatoArticolo;
            set
            {
                if (_contentViewStatisticaSaldatoArticolo != value)
                {
                    _contentViewStatisticaSaldatoArticolo = value;
                    RaisePropertyChanged("ContentViewStatisticaSaldatoArticolo");
                    AddInOpenedCollections((_contentViewStatisticaSaldatoArticolo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.SaldatoArticolo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// LibreriaCataloghi slot, counted in the Libreria group.
        /// </summary>
        public ContentView ContentViewLibreriaCataloghi
        {
            get => _contentViewLibreriaCataloghi;
            set
            {
                if (_contentViewLibreriaCataloghi != value)
                {
                    _contentViewLibreriaCataloghi = value;
                    RaisePropertyChanged("ContentViewLibreriaCataloghi");
                    AddInOpenedCollections((_contentViewLibreriaCataloghi?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.LibreriaCataloghi);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// LibreriaVideo slot. OpenVisualizzatoreVideo fills it directly when the Libreria group
        /// has room, or reuses it when already open.
        /// </summary>
        public ContentView ContentViewLibreriaVideo
        {
            get => _contentViewLibreriaVideo;
            set
            {
                if (_contentViewLibreriaVideo != value)
                {
                    _contentViewLibreriaVideo = value;
                    RaisePropertyChanged("ContentViewLibreriaVideo");
                    AddInOpenedCollections((_contentViewLibreriaVideo?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.LibreriaVideo);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// SegnalazioniCliente slot, the only child of the Segnalazioni group.
        /// </summary>
        public ContentView ContentViewSegnalazioniCliente
        {
            get => _contentViewSegnalazioniCliente;
            set
            {
                if (_contentViewSegnalazioniCliente != value)
                {
                    _contentViewSegnalazioniCliente = value;
                    RaisePropertyChanged("ContentViewSegnalazioniCliente");
                    AddInOpenedCollections((_contentViewSegnalazioniCliente?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.SegnalazioniCliente);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// LibreriaTutorial slot, the third child of the Libreria group.
        /// </summary>
        public ContentView ContentViewLibreriaTutorial
        {
            get => _contentViewLibreriaTutorial;
            set
            {
                if (_contentViewLibreriaTutorial != value)
                {
                    _contentViewLibreriaTutorial = value;
                    RaisePropertyChanged("ContentViewLibreriaTutorial");
                    AddInOpenedCollections((_contentViewLibreriaTutorial?.BindingContext as FunctionViewModelBase), IndicatoriFunzioniItemType.LibreriaTutorial);
                }
                else
                    PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// Bound to the close-all control. See CloseAllFunction for what it closes in each
        /// StateMenu.
        /// </summary>
        public Command CloseAllFunctionCommand { get; set; }

        IndicatoriFunzioniItemType _currentFunzioneAperta;
        /// <summary>
        /// Imposta la funzione attiva (serve a gestire la visibilità del home button nell'header del tab menu simulato)
        /// </summary>
        public IndicatoriFunzioniItemType CurrentFunzioneAperta
        {
            get => _currentFunzioneAperta;
            set
            {
                if (_currentFunzioneAperta != value)
                {
                    _currentFunzioneAperta = value;
                    RaisePropertyChanged("CurrentFunzioneAperta");
                    // IsOpenDashboard follows this enum only when the value actually changes.
                    // SetNewStatoMenu reads IsOpenDashboard to keep groups collapsed while the
                    // dashboard is current.
                    IsOpenDashboard = _currentFunzioneAperta == IndicatoriFunzioniItemType.Dashboard;
                }
            }
        }
        #endregion

        #region Metodi generici view functions
        /// <summary>
        /// Imposta la nuova funzione usando la ViewFactory (Metodo richiamato in MenuView all'avvio dell'applicazione)
        /// </summary>
        public void SetNewModel(string model, bool isMultiple, string groupName, string title, IndicatoriFunzioniItemType functionEnum, bool isOld)
        {
            // An open function with the same enum is only brought forward, so each FunctionEnum
            // has at most one instance. Otherwise the Carrello and group limits are checked, the
            // view model comes from SimpleIoc and its view from OldViewFactory, and OpenFunction
            // places the view in its slot. Exceptions thrown on this synchronous path end in an
            // alert that lists the chain of inner messages.
            try
            {
                // The lookup uses the enum alone. Opening a menu entry a second time reuses the
                // first instance, whatever model name is passed.
                FunctionViewModelBase function = FunzioniAperte.FirstOrDefault((i) => i.FunctionEnum == functionEnum);

                if (function == null)
                {
                    // These two enums need a free Carrello place. The check shows its own alert
                    // and closes the Caricamento popup when none is left, so returning here is
                    // enough.
                    if(functionEnum == IndicatoriFunzioniItemType.NuovoDocumento || functionEnum == IndicatoriFunzioniItemType.AnagraficaArticoli)
                    {
                        if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine())
                            return;
                    }

                    // For NuovoDocumento and AnagraficaArticoli this repeats the Carrello check
                    // with the same result, so those two never reach the group popup below. For
                    // the Dashboard it is always true.
                    if (!MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(functionEnum))
                    {
                        #region Cerca e chiudi funzioni per gruppo
                        // The Caricamento popup is closed while the user picks functions to close.
                        PopUpManager.ClosePopUpCaricamento();

                        var functions = MenuView.MenuModel.GetFunzioniApertePerGruppo(functionEnum);
                        // The popup lists the group's open functions, so the user can tick the
                        // ones to close.
                        ChiusuraFunzioniXGruppoPopUpViewModel chiusuraFunzioniXGruppoPopUp = new ChiusuraFunzioniXGruppoPopUpViewModel(title, functions, 500, 450);

                        PopUpManager.OpenPopUp(chiusuraFunzioniXGruppoPopUp);

                        chiusuraFunzioniXGruppoPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        // Runs later, when the user confirms, after this method has returned. It
                        // closes the ticked functions through the CloseFunctionsOpenedByList
                        // message, then builds and opens the requested function. This path does
                        // not re-check the limit, so the function opens even if nothing was
                        // ticked.
                        chiusuraFunzioniXGruppoPopUp.ConfirmCommand = new Command(async () =>
                        {
                            PopUpManager.ClosePopUp();
                            PopUpManager.OpenPopUpCaricamento();
                            // Awaiting returns control to the UI loop for 200 ms, so the
                            // Caricamento popup can appear before the synchronous closing work.
                            await Task.Delay(200);

                            // Only entries with IsSelectedForClosing are sent.
                            // CloseFunctionsOpenedByList clears their slots, which drops them from
                            // FunzioniAperte, and disposes them.
                            MessagingCenter.Send<List<FunctionViewModelBase>>(chiusuraFunzioniXGruppoPopUp.FunctionList.Where(i => i.IsSelectedForClosing).Select(i => i.FunctionBase).ToList(), "CloseFunctionsOpenedByList");
                            await Task.Delay(200);

                            // Type.GetType with a namespace-qualified name and no assembly name
                            // only finds types in the calling assembly or the core library.
                            // GetInstanceWithoutCaching returns a new instance each call, so
                            // reopening never returns a model disposed by CloseFunction.
                            function = (FunctionViewModelBase)SimpleIoc.Default.GetInstanceWithoutCaching(Type.GetType(model));
                            // Group, Title and FunctionEnum are set before the view is bound.
                            // FunctionEnum is what OpenFunction switches on to choose the slot.
                            function.Group = groupName;
                            function.Title = title;
                            function.FunctionEnum = functionEnum;

                            // isOld is passed through to OldViewFactory along with the model name;
                            // the factory picks the view from them.
                            ContentView view = OldViewFactory.GetViewFormTypeModel(model, isOld);
                            view.BindingContext = function;

                            OpenFunction(view);
                        });
                        #endregion
                    }
                    else
                    {
                        // Same construction as in the confirm command, run at once because the
                        // group has room.
                        function = (FunctionViewModelBase)SimpleIoc.Default.GetInstanceWithoutCaching(Type.GetType(model));
                        function.Group = groupName;
                        function.Title = title;
                        function.FunctionEnum = functionEnum;

                        ContentView view = OldViewFactory.GetViewFormTypeModel(model, isOld);
                        view.BindingContext = function;

                        OpenFunction(view);

                        // Collapses the side-bar after opening. OpenFunction has already closed
                        // the Caricamento popup.
                        SetNewStatoMenu(StatoMenu.ChiusoTutto);
                    }
                }
                else
                {
                    // Already open: ShowFunction only makes the model current and moves it to the
                    // end of FunzioniAperte. Its view stays in the slot.
                    ShowFunction(function);
                    PopUpManager.ClosePopUpCaricamento();
                    SetNewStatoMenu(StatoMenu.ChiusoTutto);
                }
            }
            catch(Exception e)
            {
                // Closes the Caricamento popup and collapses the menu before the error is
                // reported.
                PopUpManager.ClosePopUpCaricamento();
                SetNewStatoMenu(StatoMenu.ChiusoTutto);

                try
                {
                    var message = string.Empty;
                    var stackTrace = string.Empty;
                    Exception ex = e;

                    // Ciclo while perchè l'eccezione iniziale spesso ha una InnerException che compara nello stesso momento
                    // Riempio una stringa con lo StackTrace di entrambe, perchè spesso l'errore lo fornisce solamente il primo
                    do
                    {
                        // Walks the InnerException chain. For an outer exception A wrapping B,
                        // message becomes "A -> B -> " and stackTrace holds A's trace followed by
                        // B's.
                        message = message + ex.Message + " -> ";
                        stackTrace += ex.StackTrace;
                        ex = ex.InnerException;
                    } while (ex != null);

                    // Messages first, then the joined stack traces after a newline, in one alert.
                    PopUpManager.OpenAlertPopUp("Exception throw", message + "\n" + stackTrace, "Ok", 800, 800);                
                }
                catch (Exception)
                {
                    // Fallback if building or showing the detailed alert throws.
                    // Exception.ToString also includes inner exceptions.
                    PopUpManager.OpenAlertPopUp("Exception throw", e.ToString(), "Ok", 800, 800);
                }
            }
        }

        /// <summary>
        /// Handler for ShowFunction messages. The model must already have its view in a slot,
        /// because ShowFunction assigns no view. It becomes current, moves to the end of
        /// FunzioniAperte, and the side-bar collapses.
        /// </summary>
        private async void ShowFunctionMessage(CurrentModelMessage currentModelMessage)
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(200);

            ShowFunction(currentModelMessage.CurrentModel);
            SetNewStatoMenu(StatoMenu.ChiusoTutto);

            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// With IsReopening set, the function is closed without the popup, the reselection or the
        /// menu reset. Otherwise the closed function is disposed, and the entry now last in
        /// FunzioniAperte (the one shown most recently before it) becomes current.
        /// </summary>
        private async void CloseFunctionMessage(CurrentModelMessage currentModelMessage)
        {
            if (currentModelMessage.IsReopening)
                CloseFunction(currentModelMessage.CurrentModel);
            else
            {
                PopUpManager.OpenPopUpCaricamento();
                await Task.Delay(200);

                CloseFunction(currentModelMessage.CurrentModel);

                // ShowFunction dereferences its argument, so this relies on FunzioniAperte not
                // being empty. The dashboard entry, which CloseFunction never removes, keeps the
                // list non-empty once the dashboard has opened.
                var newCurrentModel = FunzioniAperte.LastOrDefault();
                ShowFunction(newCurrentModel);

                SetNewStatoMenu(StatoMenu.ChiusoTutto);

                PopUpManager.ClosePopUpCaricamento();
            }
        }

        /// <summary>
        /// No Caricamento popup or wait here. OpenFunction closes any popup already showing.
        /// </summary>
        private void OpenFunctionFromCollegamenti(CurrentViewMessage currentViewMessage)
        {
            OpenFunction(currentViewMessage.ContentView);
            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }

        /// <summary>
        /// OldModel is cleared and disposed before the new view opens. When both share one
        /// FunctionEnum, the slot ends up holding the new view and FunzioniAperte keeps a single
        /// entry. OpenFunction closes the Caricamento popup opened here.
        /// </summary>
        private async void SwitchOpenedFunction(CurrentViewMessage currentViewMessage)
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(200);

            CloseFunction(currentViewMessage.OldModel);
            OpenFunction(currentViewMessage.ContentView);

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }

        /// <summary>
        /// Runs after the close-all confirmation and on the CloseAllFunction message. It returns
        /// without any popup when nothing is open.
        /// </summary>
        public async void CloseFunctionsOpened()
        {
            if (!FunzioniAperte.Any())
                return;

            // Carica popup chiusura funzioni
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(200);

            // Copied with ToList because each CloseFunction clears a slot, and the slot setter
            // removes the entry from FunzioniAperte; enumerating the live list would throw once it
            // changed. The dashboard is excluded, so its model is not disposed while its view
            // stays in place.
            var functions = FunzioniAperte.Where(i => i.FunctionEnum != IndicatoriFunzioniItemType.Dashboard).ToList();
            foreach (var function in functions)
                CloseFunction(function);

            // Ends on the dashboard, which needs ContentViewCruscotto to be set.
            ShowFunction((ContentViewCruscotto.BindingContext) as FunctionViewModelBase);
            SetNewStatoMenu(StatoMenu.ChiusoTutto);

            // Chiudi popup chiusura funzioni
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Handler of the CloseFunctionsOpenedByList message sent by SetNewModel's group popup. It
        /// neither shows another function nor closes the Caricamento popup; in that flow,
        /// OpenFunction on the new function does both.
        /// </summary>
        public void CloseFunctionsOpenedByList(List<FunctionViewModelBase> functions)
        {
            foreach (var f in functions)
                CloseFunction(f);
            functions = null;

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }

        /// <summary>
        /// Closes every open function of the group flagged IsGruppoAperto, which is the chosen
        /// group in the GruppoFunzioneAperto state. If no group is flagged, nothing closes, but the
        /// last entry is still reshown and the menu collapses.
        /// </summary>
        public async void CloseFunctionsOpenedByGroup()
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(200);
            var mainFunction = MainFunctions.FirstOrDefault(y => y.IsGruppoAperto);
            // Membership follows the group MenuItem's ChildFunctionEnum. For StatoClienti and
            // Statistiche, the extra list enums added in GetMenuItems close as well. For Carrello,
            // the five CarrelloOrdine functions close.
            var functions = FunzioniAperte.Where(i => mainFunction != null && mainFunction.MenuItem.ChildFunctionEnum.Any(y => y == i.FunctionEnum)).ToList();
            foreach (var function in functions)
                CloseFunction(function);

            var newCurrentModel = FunzioniAperte.LastOrDefault();
            ShowFunction(newCurrentModel);

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Keeps the dashboard and the five CarrelloOrdine functions, closes all others, and
        /// reshows the entry left last in FunzioniAperte. NuovoDocumento and AnagraficaArticoli
        /// count toward the Carrello limit but are still closed here.
        /// </summary>
        private async void CloseFunctionsXChangeAgenti()
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(200);

            var functions = FunzioniAperte.Where(i => i.FunctionEnum != IndicatoriFunzioniItemType.Dashboard &&
                                                      i.FunctionEnum != IndicatoriFunzioniItemType.CarrelloOrdine1 &&
                                                      i.FunctionEnum != IndicatoriFunzioniItemType.CarrelloOrdine2 &&
                                                      i.FunctionEnum != IndicatoriFunzioniItemType.CarrelloOrdine3 &&
                                                      i.FunctionEnum != IndicatoriFunzioniItemType.CarrelloOrdine4 &&
                                                      i.FunctionEnum != IndicatoriFunzioniItemType.CarrelloOrdine5).ToList();
            foreach (var function in functions)
                CloseFunction(function);

            var newCurrentModel = FunzioniAperte.LastOrDefault();
            ShowFunction(newCurrentModel);

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Manda in interfaccia il popup di conferma per la chiusura di tutte le funzioni
        /// </summary>
        private void CloseAllFunction()
        {
            // In ApertoTutto, the confirmation leads to closing every non-dashboard function. In
            // GruppoFunzioneAperto it closes only the open group's functions. In ChiusoTutto the
            // command does nothing.
            if (StateMenu == StatoMenu.ApertoTutto)
            {
                // The first argument is a label key for the popup. The confirm command closes the
                // popup before starting the async close.
                AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel("MsgChiudiFunzioni", true, true, 250, 400);
                PopUpManager.OpenPopUp(alertPopUpViewModel);
                alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                alertPopUpViewModel.ConfirmCommand = new Command(() => {
                    PopUpManager.ClosePopUp();
                    CloseFunctionsOpened();
                });
            }
            else if(StateMenu == StatoMenu.GruppoFunzioneAperto)
            {
                // Here the title, text and button captions are passed literally. The text warns
                // that every function of the group will be closed.
                AlertPopUpViewModel alertPopUpViewModel = new AlertPopUpViewModel("Attenzione", "Procedendo con l'operazione tutte le funzioni appartenenti al gruppo saranno chiuse", "Annulla", "Conferma", 250, 400);
                PopUpManager.OpenPopUp(alertPopUpViewModel);
                alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                alertPopUpViewModel.ConfirmCommand = new Command(() => {
                    PopUpManager.ClosePopUp();
                    CloseFunctionsOpenedByGroup();
                });
            }           
        }
        #endregion

        #region Metodi per view functions (Da assitec / carrello)
        /// <summary>
        /// Closes OldModel, then builds a view for CurrentModel from its runtime type's full name
        /// with isOld false and opens it. OpenFunction closes the Caricamento popup opened here.
        /// </summary>
        private async void SwitchOpenedFunctionModel(CurrentModelMessage currentModelMessage)
        {
            PopUpManager.OpenPopUpCaricamento();
            await Task.Delay(200);

            CloseFunction(currentModelMessage.OldModel);

            // RIAPERTURA NUOVA FUNZIONE
            ContentView view = OldViewFactory.GetViewFormTypeModel(currentModelMessage.CurrentModel.GetType().FullName, false);
            view.BindingContext = currentModelMessage.CurrentModel;

            OpenFunction(view);

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }

        /// <summary>
        /// Same as SwitchOpenedFunctionModel without closing anything or showing the Caricamento
        /// popup. No limit check runs. If the enum already has an open view, the slot and its
        /// FunzioniAperte entry are replaced.
        /// </summary>
        private void OpenNewFunctionMessage(CurrentModelMessage currentModelMessage)
        {
            // RIAPERTURA NUOVA FUNZIONE
            ContentView view = OldViewFactory.GetViewFormTypeModel(currentModelMessage.CurrentModel.GetType().FullName, false);
            view.BindingContext = currentModelMessage.CurrentModel;

            OpenFunction(view);

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }

        /// <summary>
        /// Plays the attachment at FilePathSuDispositivo in the LibreriaVideo function. An open
        /// instance is reused; otherwise one is created directly, not through SimpleIoc, when the
        /// Libreria group has room. When the group is full, nothing opens and no message is shown.
        /// The menu collapses either way.
        /// </summary>
        private void OpenVisualizzatoreVideo(RigaStrutturaGenerica allegato)
        {
            var function = FunzioniAperte.FirstOrDefault(i => i.FunctionEnum == IndicatoriFunzioniItemType.LibreriaVideo);

            if (function == null)
            {
                if (MenuView.MenuModel.IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType.LibreriaVideo))
                {
                    // Group and Title use MenuView label keys, not the LateralPanelView keys of
                    // the menu entry. SetVideo is called before the view exists.
                    function = new FunctionVideoAziendaliViewModel() { Group = TranslateHelper.GetLabel("MenuView.Libreria"), Title = TranslateHelper.GetLabel("MenuView.Video"), FunctionEnum = IndicatoriFunzioniItemType.LibreriaVideo };
                    ((FunctionVideoAziendaliViewModel)function).SetVideo(allegato.FilePathSuDispositivo);

                    // isOld is false here, while menu entries are built with IsOld true.
                    ContentView view = OldViewFactory.GetViewFormTypeModel(function.GetType().FullName, false);
                    view.BindingContext = function;

                    OpenFunction(view);
                }
            }
            else
            {
                ((FunctionVideoAziendaliViewModel)function).SetVideo(allegato.FilePathSuDispositivo);
                // The view already sits in ContentViewLibreriaVideo, so only the current function
                // changes.
                ShowFunction(function);
            }

            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }
        #endregion

        #region Visualizazioni Funzioni
        /// <summary>
        /// The BindingContext must be a FunctionViewModelBase. The view is assigned to the slot
        /// matching its FunctionEnum, and the slot setter registers the model in FunzioniAperte and
        /// refreshes the groups. An enum with no case here, such as those of the Impostazioni
        /// group, leaves the view unassigned and unregistered. The Caricamento popup is closed at
        /// the end.
        /// </summary>
        private void OpenFunction(ContentView contentView)
        {
            // Set before the slot is assigned, so the function is already current when the slot
            // setter refreshes the groups.
            CurrentFunzioneAperta = (contentView.BindingContext as FunctionViewModelBase).FunctionEnum;

            switch (CurrentFunzioneAperta)
            {
                // Ordinamento view functions
                #region Switch funzioni view aperte
                case IndicatoriFunzioniItemType.Dashboard:
                    ContentViewCruscotto = contentView;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine1:
                    ContentViewCarrelloOrdine1 = contentView;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine2:
                    ContentViewCarrelloOrdine2 = contentView;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine3:
                    ContentViewCarrelloOrdine3 = contentView;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine4:
                    ContentViewCarrelloOrdine4 = contentView;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine5:
                    ContentViewCarrelloOrdine5 = contentView;
                    break;
                case IndicatoriFunzioniItemType.AssitecInterventi:
                    ContentViewAssitecInterventi = contentView;
                    break;
                case IndicatoriFunzioniItemType.AssitecChiamate:
                    ContentViewAssitecChiamate = contentView;
                    break;
                case IndicatoriFunzioniItemType.AssitecInterventiInoltrati:
                    ContentViewAssitecInterventiInoltrati = contentView;
                    break;
                case IndicatoriFunzioniItemType.AssitecInterventiNonInoltrati:
                    ContentViewAssitecInterventiNonInoltrati = contentView;
                    break;
                case IndicatoriFunzioniItemType.Assitec_NuovaOrdine:
                    ContentViewAssitecNuovaOrdine = contentView;
                    break;
                case IndicatoriFunzioniItemType.GestioneIntervento:
                    ContentViewGestioneIntervento = contentView;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaClienti:
                    ContentViewAnagraficaClienti = contentView;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaArticoli:
                    ContentViewAnagraficaArticoli = contentView;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaProspect:
                    ContentViewAnagraficaProspect = contentView;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaMescole:
                    ContentViewAnagraficaMescole = contentView;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaIngredienti:
                    ContentViewAnagraficaIngredienti = contentView;
                    break;
                case IndicatoriFunzioniItemType.NuovoDocumento:
                    ContentViewNuovoDocumento = contentView;
                    break;
                case IndicatoriFunzioniItemType.UltimiModificati:
                    ContentViewDocumentiUltimiGestiti = contentView;
                    break;
                case IndicatoriFunzioniItemType.DocumentiNonInoltrati:
                    ContentViewDocumentiNonInoltrati = contentView;
                    break;
                case IndicatoriFunzioniItemType.DocumentiInoltrati:
                    ContentViewDocumentiInoltrati = contentView;
                    break;
                case IndicatoriFunzioniItemType.DocumentiDDT:
                    ContentViewDocumentiDDT = contentView;
                    break;
                case IndicatoriFunzioniItemType.DocumentiFatture:
                    ContentViewDocumentiFatture = contentView;
                    break;
                case IndicatoriFunzioniItemType.DocumentiTutti:
                    ContentViewDocumentiTutti = contentView;
                    break;
                case IndicatoriFunzioniItemType.Provvigioni:
                    ContentViewDocumentiProvvigioni = contentView;
                    break;
                case IndicatoriFunzioniItemType.RichiestaReso:
                    ContentViewRichiestaResi = contentView;
                    break;
                case IndicatoriFunzioniItemType.RichiestaResoInoltrate:
                    ContentViewRichiestaResoInoltrate = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatoClienti:
                    ContentViewStatoEconimicoStatoClienti = contentView;
                    break;
                case IndicatoriFunzioniItemType.ClientiBloccati:
                    ContentViewStatoEconimicoClientiBloccati = contentView;
                    break;
                case IndicatoriFunzioniItemType.Esposizione:
                    ContentViewStatoEconimicoEsposizione = contentView;
                    break;
                case IndicatoriFunzioniItemType.Scadenziario:
                    ContentViewStatoEconimicoScadenzario = contentView;
                    break;
                case IndicatoriFunzioniItemType.ResiduoTipoArticolo:
                    ContentViewStatoEconimicoResiduoArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.Incassi:
                    ContentViewStatoEconimicoIncassi = contentView;
                    break;
                case IndicatoriFunzioniItemType.ResiduoTipoConsegna:
                    ContentViewStatoEconimicoResiduoDataConsegna = contentView;
                    break;
                case IndicatoriFunzioniItemType.Consegnato:
                    ContentViewStatoEconimicoConsegnato = contentView;
                    break;
                case IndicatoriFunzioniItemType.EstrattoConto:
                    ContentViewStatoEconimicoEstrattoConto = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatisticaVenduto:
                    ContentViewStatisticaLancioConsegnato = contentView;
                    break;
                case IndicatoriFunzioniItemType.VendutoAgente:
                    ContentViewStatisticaConsegnatoAgente = contentView;
                    break;
                case IndicatoriFunzioniItemType.VendutoCliente:
                    ContentViewStatisticaConsegnatoCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.VendutoArticolo:
                    ContentViewStatisticaConsegnatoArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatisticaMargine:
                    ContentViewStatisticaLancioMargine = contentView;
                    break;
                case IndicatoriFunzioniItemType.MargineAgente:
                    ContentViewStatisticaMargineAgente = contentView;
                    break;
                case IndicatoriFunzioniItemType.MargineCliente:
                    ContentViewStatisticaMargineCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.MargineArticolo:
                    ContentViewStatisticaMargineArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatisticaOrdinato:
                    ContentViewStatisticaLancioOrdinato = contentView;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoAgente:
                    ContentViewStatisticaOrdinatoAgente = contentView;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoCliente:
                    ContentViewStatisticaOrdinatoCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoArticolo:
                    ContentViewStatisticaOrdinatoArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatisticaResiduo:
                    ContentViewStatisticaLancioResiduo = contentView;
                    break;
                case IndicatoriFunzioniItemType.ResiduoAgente:
                    ContentViewStatisticaResiduoAgente = contentView;
                    break;
                case IndicatoriFunzioniItemType.ResiduoCliente:
                    ContentViewStatisticaResiduoCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.ResiduoArticolo:
                    ContentViewStatisticaResiduoArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatisticaOrdinatoEResiduo:
                    ContentViewStatisticaLancioOrdinatoEResiduo = contentView;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoEResiduoAgente:
                    ContentViewStatisticaOrdinatoEResiduoAgente = contentView;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoEResiduoCliente:
                    ContentViewStatisticaOrdinatoEResiduoCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoEResiduoArticolo:
                    ContentViewStatisticaOrdinatoEResiduoArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.StatisticaSaldato:
                    ContentViewStatisticaLancioSaldato = contentView;
                    break;
                case IndicatoriFunzioniItemType.SaldatoAgente:
                    ContentViewStatisticaSaldatoAgente = contentView;
                    break;
                case IndicatoriFunzioniItemType.SaldatoCliente:
                    ContentViewStatisticaSaldatoCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.SaldatoArticolo:
                    ContentViewStatisticaSaldatoArticolo = contentView;
                    break;
                case IndicatoriFunzioniItemType.LibreriaCataloghi:
                    ContentViewLibreriaCataloghi = contentView;
                    break;
                case IndicatoriFunzioniItemType.LibreriaVideo:
                    ContentViewLibreriaVideo = contentView;
                    break;
                case IndicatoriFunzioniItemType.SegnalazioniCliente:
                    ContentViewSegnalazioniCliente = contentView;
                    break;
                case IndicatoriFunzioniItemType.LibreriaTutorial:
                    ContentViewLibreriaTutorial = contentView;
                    break;
                #endregion
            }

            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Makes an already open model current and moves it to the end of FunzioniAperte. The view
        /// is left alone because it already sits in its slot. Returning to the dashboard also
        /// broadcasts ReloadDatiDocumentiNonInoltrati. The model must not be null.
        /// </summary>
        private void ShowFunction(FunctionViewModelBase currentModel)
        {
            CurrentFunzioneAperta = currentModel.FunctionEnum;

            if (CurrentFunzioneAperta == IndicatoriFunzioniItemType.Dashboard)
            {
                AddInOpenedCollections(currentModel, CurrentFunzioneAperta);
                MessagingCenter.Send<string>(string.Empty, "ReloadDatiDocumentiNonInoltrati");
            }
            else
                AddInOpenedCollections(currentModel, CurrentFunzioneAperta);
        }

        /// <summary>
        /// Clears the slot chosen by the model's FunctionEnum. Through the setter, this removes the
        /// entry from FunzioniAperte and refreshes the groups; the model is then disposed. The
        /// Dashboard case clears nothing, so its view and entry remain. Because the slot is found
        /// by enum, whatever view currently occupies it is the one cleared.
        /// </summary>
        private void CloseFunction(FunctionViewModelBase currentModel)
        {
            switch (currentModel.FunctionEnum)
            {
                // Ordinamento View Model functions
                #region Switch funzioni view da chiudere
                case IndicatoriFunzioniItemType.CarrelloOrdine1:
                    ContentViewCarrelloOrdine1 = null;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine2:
                    ContentViewCarrelloOrdine2 = null;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine3:
                    ContentViewCarrelloOrdine3 = null;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine4:
                    ContentViewCarrelloOrdine4 = null;
                    break;
                case IndicatoriFunzioniItemType.CarrelloOrdine5:
                    ContentViewCarrelloOrdine5 = null;
                    break;
                case IndicatoriFunzioniItemType.AssitecInterventi:
                    ContentViewAssitecInterventi = null;
                    break;
                case IndicatoriFunzioniItemType.AssitecChiamate:
                    ContentViewAssitecChiamate = null;
                    break;
                case IndicatoriFunzioniItemType.AssitecInterventiInoltrati:
                    ContentViewAssitecInterventiInoltrati = null;
                    break;
                case IndicatoriFunzioniItemType.AssitecInterventiNonInoltrati:
                    ContentViewAssitecInterventiNonInoltrati = null;
                    break;
                case IndicatoriFunzioniItemType.Assitec_NuovaOrdine:
                    ContentViewAssitecNuovaOrdine = null;
                    break;
                case IndicatoriFunzioniItemType.GestioneIntervento:
                    ContentViewGestioneIntervento = null;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaClienti:
                    ContentViewAnagraficaClienti = null;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaArticoli:
                    ContentViewAnagraficaArticoli = null;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaProspect:
                    ContentViewAnagraficaProspect = null;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaMescole:
                    ContentViewAnagraficaMescole = null;
                    break;
                case IndicatoriFunzioniItemType.AnagraficaIngredienti:
                    ContentViewAnagraficaIngredienti = null;
                    break;
                case IndicatoriFunzioniItemType.NuovoDocumento:
                    ContentViewNuovoDocumento = null;
                    break;
                case IndicatoriFunzioniItemType.UltimiModificati:
                    ContentViewDocumentiUltimiGestiti = null;
                    break;
                case IndicatoriFunzioniItemType.DocumentiNonInoltrati:
                    ContentViewDocumentiNonInoltrati = null;
                    break;
                case IndicatoriFunzioniItemType.DocumentiInoltrati:
                    ContentViewDocumentiInoltrati = null;
                    break;
                case IndicatoriFunzioniItemType.DocumentiDDT:
                    ContentViewDocumentiDDT = null;
                    break;
                case IndicatoriFunzioniItemType.DocumentiFatture:
                    ContentViewDocumentiFatture = null;
                    break;
                case IndicatoriFunzioniItemType.DocumentiTutti:
                    ContentViewDocumentiTutti = null;
                    break;
                case IndicatoriFunzioniItemType.Provvigioni:
                    ContentViewDocumentiProvvigioni = null;
                    break;
                case IndicatoriFunzioniItemType.RichiestaReso:
                    ContentViewRichiestaResi = null;
                    break;
                case IndicatoriFunzioniItemType.RichiestaResoInoltrate:
                    ContentViewRichiestaResoInoltrate = null;
                    break;
                case IndicatoriFunzioniItemType.StatoClienti:
                    ContentViewStatoEconimicoStatoClienti = null;
                    break;
                case IndicatoriFunzioniItemType.ClientiBloccati:
                    ContentViewStatoEconimicoClientiBloccati = null;
                    break;
                case IndicatoriFunzioniItemType.Esposizione:
                    ContentViewStatoEconimicoEsposizione = null;
                    break;
                case IndicatoriFunzioniItemType.Scadenziario:
                    ContentViewStatoEconimicoScadenzario = null;
                    break;
                case IndicatoriFunzioniItemType.ResiduoTipoArticolo:
                    ContentViewStatoEconimicoResiduoArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.Incassi:
                    ContentViewStatoEconimicoIncassi = null;
                    break;
                case IndicatoriFunzioniItemType.ResiduoTipoConsegna:
                    ContentViewStatoEconimicoResiduoDataConsegna = null;
                    break;
                case IndicatoriFunzioniItemType.Consegnato:
                    ContentViewStatoEconimicoConsegnato = null;
                    break;
                case IndicatoriFunzioniItemType.EstrattoConto:
                    ContentViewStatoEconimicoEstrattoConto = null;
                    break;
                case IndicatoriFunzioniItemType.StatisticaVenduto:
                    ContentViewStatisticaLancioConsegnato = null;
                    break;
                case IndicatoriFunzioniItemType.VendutoAgente:
                    ContentViewStatisticaConsegnatoAgente = null;
                    break;
                case IndicatoriFunzioniItemType.VendutoCliente:
                    ContentViewStatisticaConsegnatoCliente = null;
                    break;
                case IndicatoriFunzioniItemType.VendutoArticolo:
                    ContentViewStatisticaConsegnatoArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.StatisticaMargine:
                    ContentViewStatisticaLancioMargine = null;
                    break;
                case IndicatoriFunzioniItemType.MargineAgente:
                    ContentViewStatisticaMargineAgente = null;
                    break;
                case IndicatoriFunzioniItemType.MargineCliente:
                    ContentViewStatisticaMargineCliente = null;
                    break;
                case IndicatoriFunzioniItemType.MargineArticolo:
                    ContentViewStatisticaMargineArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.StatisticaOrdinato:
                    ContentViewStatisticaLancioOrdinato = null;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoAgente:
                    ContentViewStatisticaOrdinatoAgente = null;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoCliente:
                    ContentViewStatisticaOrdinatoCliente = null;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoArticolo:
                    ContentViewStatisticaOrdinatoArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.StatisticaResiduo:
                    ContentViewStatisticaLancioResiduo = null;
                    break;
                case IndicatoriFunzioniItemType.ResiduoAgente:
                    ContentViewStatisticaResiduoAgente = null;
                    break;
                case IndicatoriFunzioniItemType.ResiduoCliente:
                    ContentViewStatisticaResiduoCliente = null;
                    break;
                case IndicatoriFunzioniItemType.ResiduoArticolo:
                    ContentViewStatisticaResiduoArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.StatisticaOrdinatoEResiduo:
                    ContentViewStatisticaLancioOrdinatoEResiduo = null;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoEResiduoAgente:
                    ContentViewStatisticaOrdinatoEResiduoAgente = null;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoEResiduoCliente:
                    ContentViewStatisticaOrdinatoEResiduoCliente = null;
                    break;
                case IndicatoriFunzioniItemType.OrdinatoEResiduoArticolo:
                    ContentViewStatisticaOrdinatoEResiduoArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.StatisticaSaldato:
                    ContentViewStatisticaLancioSaldato = null;
                    break;
                case IndicatoriFunzioniItemType.SaldatoAgente:
                    ContentViewStatisticaSaldatoAgente = null;
                    break;
                case IndicatoriFunzioniItemType.SaldatoCliente:
                    ContentViewStatisticaSaldatoCliente = null;
                    break;
                case IndicatoriFunzioniItemType.SaldatoArticolo:
                    ContentViewStatisticaSaldatoArticolo = null;
                    break;
                case IndicatoriFunzioniItemType.LibreriaCataloghi:
                    ContentViewLibreriaCataloghi = null;
                    break;
                case IndicatoriFunzioniItemType.LibreriaVideo:
                    ContentViewLibreriaVideo = null;
                    break;
                case IndicatoriFunzioniItemType.SegnalazioniCliente:
                    ContentViewSegnalazioniCliente = null;
                    break;
                case IndicatoriFunzioniItemType.LibreriaTutorial:
                    ContentViewLibreriaTutorial = null;
                    break;
                case IndicatoriFunzioniItemType.Dashboard:
                    break;
                    #endregion
            }

            if (currentModel != null)
                currentModel.Dispose();
            currentModel = null;
        }

        /// <summary>
        /// Aggiunge in collection (quelle all'interno della lista spesso sono variabili utilizzate con binding per le aperture)
        /// la view appena aperta e ne ritorna l'elemento
        /// </summary>
        private void AddInOpenedCollections(FunctionViewModelBase function, IndicatoriFunzioniItemType functionEnum)
        {
            // Non-null: any entry with this enum is replaced, the new one is appended, and the
            // groups refresh with false. A first entry for the enum refreshes with true. Example:
            // [Dashboard, A, B] with A shown again becomes [Dashboard, B, A].
            if (function != null)
            {
                if (FunzioniAperte.Any((i) => i.FunctionEnum == functionEnum))
                {
                    FunzioniAperte.Remove(FunzioniAperte.FirstOrDefault((i) => i.FunctionEnum == functionEnum));
                    FunzioniAperte.Add(function);
                    UpdateOpenedFunctions(false);
                }
                else
                {
                    FunzioniAperte.Add(function);
                    UpdateOpenedFunctions(true);
                }
            }
            else
            {
                // Null means the slot was cleared. FirstOrDefault yields null when no entry
                // exists, and removing null from this list just returns false. The groups refresh
                // with true, as for an addition.
                FunzioniAperte.Remove(FunzioniAperte.FirstOrDefault((i) => i.FunctionEnum == functionEnum));
                UpdateOpenedFunctions(true);
            }
        }

        /// <summary>
        /// Technicians refresh the Interventi group and other users refresh the Carrello group; every
        /// listed group is always refreshed.
        /// </summary>
        private void UpdateOpenedFunctions(bool isRealodOpenedFunctions)
        {
            // The flag passed on is true when an entry was added or removed and false when an
            // existing one was only replaced or moved.
            if (Ambiente.ambienteCorrente.UtenteCorrente.TipoUtente == TipoUtente.Tecnico)
                Interventi.SetNewOpenedFunctions(isRealodOpenedFunctions);
            else
                Carrello.SetNewOpenedFunctions(isRealodOpenedFunctions);

            // Every side-bar group refreshes, including Carrello or Interventi once they have been
            // inserted into MainFunctions.
            foreach (MainFunctionViewModel mainFunction in MainFunctions)
                mainFunction.SetNewOpenedFunctions(isRealodOpenedFunctions);
        }
        #endregion

        #region Funzioni sub menu
        /// <summary>
        /// Side-bar states: ChiusoTutto collapses every group, ApertoTutto opens them all, and
        /// GruppoFunzioneAperto opens a single group. StateMenu changes only through
        /// SetNewStatoMenu.
        /// </summary>
        public enum StatoMenu
        {
            ChiusoTutto,
            ApertoTutto,
            GruppoFunzioneAperto
        }
        /// <summary>
        /// Read by CloseAllFunction to choose between closing everything and closing the open
        /// group.
        /// </summary>
        public StatoMenu StateMenu { get; private set; } 
        /// <summary>
        /// Set only by SetNewStatoMenu. On a change, each group raises IsVisibleExpandedGroup so
        /// bindings re-read it.
        /// </summary>
        public bool IsOpenAll
        {
            get => _isOpenAll;
            set
            {
                if (_isOpenAll != value)
                {
                    _isOpenAll = value;
                    RaisePropertyChanged("IsOpenAll");
                    MainFunctions.ForEach(i => i.RaisePropertyChanged("IsVisibleExpandedGroup"));
                }
            }
        }

        /// <summary>
        /// Computed from the groups, so SetNewStatoMenu raises its change notification by hand at
        /// the end.
        /// </summary>
        public bool IsVisualizedAnySubMenu => MainFunctions.Any(mf => mf.IsVisibleSubMenu);

        /// <summary>
        /// Empty when ParametriDAL or its description is null. ReloadMenuXCambioUtente raises the
        /// change after a user switch.
        /// </summary>
        public string LabelSocieta
        {
            get
            {
                return Ambiente.ambienteCorrente.ParametriDAL?.DescrizioneCodiceInstallazione??string.Empty;
            }
        }

        /// <summary>
        /// Tapping an open group collapses everything. A closed group opens its sub menu when it
        /// holds the current function or has zero, two or more open functions. With exactly one
        /// open function that is not current, the tap jumps straight to it; for example, Documenti
        /// with only DocumentiDDT open while the dashboard is current runs that function's
        /// ShowFunction command.
        /// </summary>
        public void MainFunctionSelected(MainFunctionViewModel mainFunction)
        {
            if(mainFunction.IsGruppoAperto)
                SetNewStatoMenu(StatoMenu.ChiusoTutto);
            else if (mainFunction.IsContainedCurrentFunction || mainFunction.OpenedFunctionsCount != 1)
                SetNewStatoMenu(StatoMenu.GruppoFunzioneAperto, mainFunction);  
            else
                mainFunction.OpenedFunctions.First().ShowFunction?.Execute(null);
        }

        /// <summary>
        /// Stores the state, then sets the three flags on every group in MainFunctions and on
        /// Carrello. Carrello is handled on its own because it sits in MainFunctions only while it
        /// has open functions.
        /// </summary>
        private void SetNewStatoMenu(StatoMenu statoMenu, MainFunctionViewModel mainFunction = null)
        {
            StateMenu = statoMenu;
            switch (statoMenu)
            {
                case StatoMenu.ChiusoTutto:
                    IsOpenAll = false;
                    MainFunctions.ForEach(mf =>
                    {
                        mf.IsVisibleSubMenu = false;
                        mf.IsGruppoAperto = false;
                        // After ChiusoTutto, a group stays expanded only when it holds the current
                        // function and the dashboard is not current.
                        mf.IsExpandedMenu = mf.IsContainedCurrentFunction && !IsOpenDashboard ? true : false;
                    });
                    Carrello.IsVisibleSubMenu = false;
                    Carrello.IsGruppoAperto = false;
                    Carrello.IsExpandedMenu = Carrello.IsContainedCurrentFunction && !IsOpenDashboard ? true : false;
                    break;
                case StatoMenu.ApertoTutto:
                    IsOpenAll = true;
                    MainFunctions.ForEach(mf =>
                    {
                        mf.IsVisibleSubMenu = true;
                        mf.IsGruppoAperto = true;
                        mf.IsExpandedMenu = false;
                    });
                    Carrello.IsVisibleSubMenu = true;
                    Carrello.IsGruppoAperto = true;
                    Carrello.IsExpandedMenu = false;
                    break;
                case StatoMenu.GruppoFunzioneAperto:
                    IsOpenAll = false;
                    MainFunctions.ForEach(mf =>
                    {
                        mf.IsVisibleSubMenu = true;
                        // Reference equality picks out the one group passed in. With a null
                        // mainFunction, every sub menu is visible but no group is open.
                        mf.IsGruppoAperto = mf == mainFunction;
                        mf.IsExpandedMenu = mf == mainFunction;
                    });
                    Carrello.IsVisibleSubMenu = true;
                    Carrello.IsGruppoAperto = Carrello == mainFunction;
                    Carrello.IsExpandedMenu = Carrello == mainFunction;
                    break;
                default:
                    break;
            }
            RaisePropertyChanged("IsVisualizedAnySubMenu");
        }

        public Command ExpandCollapseMenuCommand { get; set; }
        /// <summary>
        /// From GruppoFunzioneAperto this goes to ApertoTutto, because IsOpenAll is false in that
        /// state.
        /// </summary>
        private void ExpandCollapseMenu()
        {
            if (IsOpenAll)
                SetNewStatoMenu(StatoMenu.ChiusoTutto);
            else
                SetNewStatoMenu(StatoMenu.ApertoTutto);
        }
        #endregion

        #region Funzioni back cruscotto
        public Command ShowDashboardCommand { get; set; }

        private bool _isOpenAll;
        private bool _isOpenDashboard;
        /// <summary>
        /// Raises on every assignment, even with the same value. CurrentFunzioneAperta assigns it
        /// only when the current enum changes.
        /// </summary>
        public bool IsOpenDashboard
        {
            get => _isOpenDashboard;
            set 
            { 
                _isOpenDashboard = value; 
                RaisePropertyChanged("IsOpenDashboard");
            }
        }
        #endregion

        #region Gruppi principali(interventi/carrello)
        /// <summary>
        /// Dedicated group for the five CarrelloOrdine slots, kept outside GetMenuItems. It appears
        /// in MainFunctions only while it has open functions.
        /// </summary>
        public MainFunctionViewModel Carrello { get; set; }

        /// <summary>
        /// When OpenedFunctions changes, Carrello is removed from MainFunctions if its count is
        /// zero, or inserted at the top if it is missing. The IndexOf checks keep it from being
        /// added twice or removed when absent. The work is posted to the main thread.
        /// </summary>
        private void Filtered_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "OpenedFunctions")
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    if (Carrello.OpenedFunctionsCount == 0)
                    {
                        if (MainFunctions.IndexOf(Carrello) > -1)
                            MainFunctions.Remove(Carrello);
                    }
                    else if(MainFunctions.IndexOf(Carrello) == -1)
                    {
                        MainFunctions.Insert(0, Carrello);
                    }
                });
            }
        }

        /// <summary>
        /// The five CarrelloOrdine enums form the group, and no Items are set.
        /// GetFunzioniApertePerGruppo finds this group only while it sits in MainFunctions.
        /// </summary>
        private void CreateMainFunctionCarrello()
        {
            var carrello = new MenuItem()
            {
                Title = TranslateHelper.GetLabel("MenuView.Carrello"),
                GroupFunctionEnum = GroupFunctionType.Carrello,
                IconKind = "cart_white_128.png",
                ChildFunctionEnum = new IndicatoriFunzioniItemType[]
                {
                    IndicatoriFunzioniItemType.CarrelloOrdine1,
                    IndicatoriFunzioniItemType.CarrelloOrdine2,
                    IndicatoriFunzioniItemType.CarrelloOrdine3,
                    IndicatoriFunzioniItemType.CarrelloOrdine4,
                    IndicatoriFunzioniItemType.CarrelloOrdine5,
                }
            };

            Carrello = new MainFunctionViewModel(carrello, this);
            Carrello.PropertyChanged += Filtered_PropertyChanged;
        }

        /// <summary>
        /// Dedicated group for AssitecInterventi, Assitec_NuovaOrdine and GestioneIntervento.
        /// UpdateOpenedFunctions refreshes it by name only for Tecnico users.
        /// </summary>
        public MainFunctionViewModel Interventi { get; set; }

        /// <summary>
        /// Metodo utilizzato all'avvio dell'applicazione per generare i vari gruppi (slide bar sx)
        /// </summary>
        private void CreateMainFunctionInterventi()
        {
            // Like Carrello, it carries only ChildFunctionEnum and no Items.
            var interventi = new MenuItem()
            {
                Title = TranslateHelper.GetLabel("MenuView.Interventi"),
                GroupFunctionEnum = GroupFunctionType.Interventi,
                IconKind = "doublefiles_white_128.png",
                ChildFunctionEnum = new IndicatoriFunzioniItemType[]
                {
                    IndicatoriFunzioniItemType.AssitecInterventi,
                    IndicatoriFunzioniItemType.Assitec_NuovaOrdine,
                    IndicatoriFunzioniItemType.GestioneIntervento,
                }
            };

            Interventi = new MainFunctionViewModel(interventi, this);

            // Same add-and-remove logic that Filtered_PropertyChanged applies to Carrello, written
            // inline for Interventi.
            Interventi.PropertyChanged += (s, e) =>
             {
                 if (e.PropertyName == "OpenedFunctions")
                 {
                     Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                     {
                         if (Interventi.OpenedFunctionsCount == 0)
                         {
                             if (MainFunctions.IndexOf(Interventi) > -1)
                                 MainFunctions.Remove(Interventi);
                         }
                         else if (MainFunctions.IndexOf(Interventi) == -1)
                         {
                             MainFunctions.Insert(0, Interventi);
                         }
                     });
                 }
             };
        }
        #endregion

        #region POPUP-PRESENTER
        PopUpPresenterViewModel _popUpPresenterViewModel;
        public PopUpPresenterViewModel PopUpPresenterViewModel
        {
            get => _popUpPresenterViewModel;
            set
            {
                _popUpPresenterViewModel = value;
                RaisePropertyChanged("PopUpPresenterViewModel");
            }
        }
        #endregion

        #region Menu visible & colonne gestione (gestione rimozione menu in tablet horizontal)
        /// <summary>
        /// Starts visible. SetMenuFullScreenMode messages change it.
        /// </summary>
        private bool _isVisibleMenu = true;
        /// <summary>
        /// Visibilità del menu (è true di default, viene resettata in modalità tablet su ogni cambio di funzione)
        /// </summary>
        public bool IsVisibleMenu 
        {
            get { return _isVisibleMenu; }
            set 
            { 
                // Also raises the two column properties, because both are computed from this flag.
                _isVisibleMenu = value;
                RaisePropertyChanged("IsVisibleMenu");
                RaisePropertyChanged("Column_Funzione");
                RaisePropertyChanged("ColumnSpan_Funzione");
            }
        }
        
        /// <summary>
        /// Colonna in cui indirizzare la funzione, nel caso di visualizzazione tablet orizzontale la colonna è la 0
        /// </summary>
        public int Column_Funzione
        {
            get 
            {
                // Example: with the menu hidden, the function goes in column 0 with span 2 and
                // covers both columns. With the menu visible, it goes in column 1 with span 1,
                // beside the menu.
                if (!IsVisibleMenu)
                    return 0;
                else
                    return 1;
            }
        }

        /// <summary>
        /// Occupazione colonne (window), nel caso di visualizzazione tablet orizzontale la colonna occupa entrambe le colonne
        /// </summary>
        public int ColumnSpan_Funzione
        {
            get
            {
                if (!IsVisibleMenu)
                    return 2;
                else
                    return 1;
            }
        }
        #endregion

        /// <summary>
        /// Only collapses the groups; IsVisibleMenu is left unchanged.
        /// </summary>
        public void HideMenu()
        {
            SetNewStatoMenu(StatoMenu.ChiusoTutto);
        }

        #region Reset menu per cambio utente (agente/cliente)
        /// <summary>
        /// On a user change this collapses the menu, opens or reshows the dashboard, asks it to
        /// reload for the new user, refreshes LabelSocieta, rebuilds MainFunctions from
        /// GetMenuItems, and broadcasts ReloadingDatabase. The dashboard step must succeed first,
        /// because the reload call reads ContentViewCruscotto right after it. Open functions are
        /// not closed here.
        /// </summary>
        public void ReloadMenuXCambioUtente()
        {
            SetNewStatoMenu(StatoMenu.ChiusoTutto);
            // The dashboard is built with isOld false, and SetNewModel skips every limit for this
            // enum.
            if (ContentViewCruscotto == null)
                SetNewModel("BraneLio.Forms.CruscottoMvvm.DashboardViewModel", false, "Dashboard", "Dashboard", IndicatoriFunzioniItemType.Dashboard, false);
            else
                ShowFunction(ContentViewCruscotto.BindingContext as FunctionViewModelBase);

            (ContentViewCruscotto.BindingContext as DashboardViewModel).ReloadDatiXCambioUtente(true);

            RaisePropertyChanged("LabelSocieta");

            // Clearing also drops Carrello and Interventi if they had been inserted. Their
            // handlers put them back on the next OpenedFunctions change.
            MainFunctions.Clear();
            // ForEach is the Xamarin.Forms.Internals extension over the lazy sequence. Each fresh
            // MenuItem gets a new MainFunctionViewModel tied to this view model.
            GetMenuItems().ForEach(item => MainFunctions.Add(new MainFunctionViewModel(item, this)));
            MessagingCenter.Send(string.Empty, "ReloadingDatabase");
        }
        #endregion

        /// <summary>
        /// Restituisce la lista delle funzioni dei carrelli aperti (settando anche i valori del carrello attuale)
        /// </summary>
        private void GetTestateDocumentiAperti()
        {
            // Answers the GetTestateDocumentiAperti message. It gathers the TestataOrdine of each
            // open CarrelloOrdine function that is a GestioneOrdineMvvmViewModel and replies with
            // ResultsGetTestateDocumentiAperti, in FunzioniAperte order. The list may be empty.
            List<TestataOrdine> testateDocumentiAperti = new List<TestataOrdine>();

            foreach (FunctionViewModelBase item in FunzioniAperte.Where(i => i.FunctionEnum == IndicatoriFunzioniItemType.CarrelloOrdine1 ||
                                                                             i.FunctionEnum == IndicatoriFunzioniItemType.CarrelloOrdine2 ||
                                                                             i.FunctionEnum == IndicatoriFunzioniItemType.CarrelloOrdine3 ||
                                                                             i.FunctionEnum == IndicatoriFunzioniItemType.CarrelloOrdine4 ||
                                                                             i.FunctionEnum == IndicatoriFunzioniItemType.CarrelloOrdine5))
            {
                // The type pattern skips functions of any other type and those whose TestataOrdine
                // is null.
                if ((item as GestioneOrdineMvvmViewModel)?.TestataOrdine is TestataOrdine testata)
                {
                    testateDocumentiAperti.Add(testata);
                }
            }

            MessagingCenter.Send(testateDocumentiAperti, "ResultsGetTestateDocumentiAperti");
        }

        /// <summary>
        /// Ritorna true / false in base a quale funzione si apre, gestisce logiche particolari di aperture e chiusure multiple
        /// </summary>
        public bool IsDisponibileSlotPerAperturaFunzione(IndicatoriFunzioniItemType functionType)
        {
            // DASHBOARD -> Non gestita nel menù
            if (functionType == IndicatoriFunzioniItemType.Dashboard)
                return true;

            // FUNZIONI CARRELLO -> Gestite singolarmente
            if (functionType == IndicatoriFunzioniItemType.NuovoDocumento ||
                functionType == IndicatoriFunzioniItemType.AnagraficaArticoli)
                return IsDisponibileSlotPerAperturaInserimentoOrdine();

            // CONTROLLI STANDARD (credo che eventuali altri controlli specifici/eccezioni che chiudano automaticamente il gruppo qualora sia pieno
            //                     vadano inseriti sopra questi controlli)
            var numeroMassimoFunzioniPerGruppo = GestioneParametri.NumeroMassimoFunzioniPerGruppo(Ambiente.ambienteCorrente);
            // General rule: a limit of -1 means no limit. Otherwise the group holding the enum
            // must have fewer open functions than the limit. Example: a limit of 3 with 3 open
            // gives false, and with 2 open gives true. An enum in no group counts 0, so only a
            // limit of 0 or a negative value other than -1 blocks it.
            bool retValue;

            if (numeroMassimoFunzioniPerGruppo != -1)
            {
                // The count covers every open function whose enum the group lists, including the
                // extra StatoClienti and Statistiche enums.
                int openedFunctionsCount = GetFunzioniApertePerGruppo(functionType)?.Count ?? 0;
                retValue = numeroMassimoFunzioniPerGruppo > openedFunctionsCount;
            }
            else
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Funzione che permette di eseguire solamente le logiche di carrelli con gestione binaria dello stato della funzione
        /// </summary>
        public bool IsDisponibileSlotPerAperturaInserimentoOrdine()
            => IsDisponibileSlotPerAperturaInserimentoOrdine(false, out _);

        /// <summary>
        /// Funzione che permette di eseguire solamente le logiche di carrelli con gestione binaria dello stato della funzione,
        /// il dato ritorna in IndicatoriFunzioniItemType "quale carrello è da aprire"
        /// </summary>
        public bool IsDisponibileSlotPerAperturaInserimentoOrdine(bool isNuovoDocumento, out IndicatoriFunzioniItemType functionEnum)
        {
            // The configured number of concurrent Carrello functions, capped at five, the number
            // of CarrelloOrdine slots. Example: a parameter of 8 gives 5, and 3 gives 3. A value
            // of zero or below leaves no place.
            int managedNuberOfCarrelli = Math.Min(GestioneParametri.NumeroMassimoCarrelliContemporanei(Ambiente.ambienteCorrente), 5);
            // Counted: functions flagged IsGestioneCarrello, any open AnagraficaArticoli, and an
            // open NuovoDocumento unless isNuovoDocumento is true. Example: a limit of 5 with
            // CarrelloOrdine1, CarrelloOrdine2 and AnagraficaArticoli open counts 3, so a place is
            // free.
            int openedCarrelli = FunzioniAperte.Count(i => i.IsGestioneCarrello ||
                                                           i.FunctionEnum == IndicatoriFunzioniItemType.AnagraficaArticoli ||
                                                           !isNuovoDocumento && i.FunctionEnum == IndicatoriFunzioniItemType.NuovoDocumento);

            //Controllo slot liberi
            bool isDisponibile;
            if (managedNuberOfCarrelli > openedCarrelli)
            {
                // The first empty slot among 1 to 3 is returned. CarrelloOrdine4 also requires the
                // AnagraficaArticoli and NuovoDocumento slots to be empty. CarrelloOrdine5 is
                // returned when slot 5 is empty and at least one of those two slots is empty, or
                // when both are empty. Otherwise the result is IndicatoreVuoto, while the method
                // still returns true. Example: slots 1 to 3 taken, NuovoDocumento open and slot 5
                // empty gives CarrelloOrdine5.
                isDisponibile = true;

                //  Va bene cosi per il momento nell'eventualità di più di 5 funzioni si può sempre aprire e non gestirne le view
                if (ContentViewCarrelloOrdine1 == null)
                    functionEnum = IndicatoriFunzioniItemType.CarrelloOrdine1;
                else if (ContentViewCarrelloOrdine2 == null)
                    functionEnum = IndicatoriFunzioniItemType.CarrelloOrdine2;
                else if (ContentViewCarrelloOrdine3 == null)
                    functionEnum = IndicatoriFunzioniItemType.CarrelloOrdine3;
                else if (ContentViewCarrelloOrdine4 == null && ContentViewAnagraficaArticoli == null && ContentViewNuovoDocumento == null)
                    functionEnum = IndicatoriFunzioniItemType.CarrelloOrdine4;
                else if (ContentViewCarrelloOrdine5 == null && ContentViewAnagraficaArticoli == null ||
                        (ContentViewCarrelloOrdine5 == null && ContentViewNuovoDocumento == null ||
                        (ContentViewAnagraficaArticoli == null && ContentViewNuovoDocumento == null)))
                    functionEnum = IndicatoriFunzioniItemType.CarrelloOrdine5;
                else
                    functionEnum = IndicatoriFunzioniItemType.IndicatoreVuoto;
            }
            else
            {
                // No place left: the method closes the Caricamento popup and shows the limit alert
                // itself, so callers such as SetNewModel can just stop.
                isDisponibile = false;
                functionEnum = IndicatoriFunzioniItemType.IndicatoreVuoto;
                PopUpManager.ClosePopUpCaricamento();
                PopUpManager.OpenAlertPopUp("Attenzione!", "Raggiunto il limite di ordini contemporanei.", "Ok", 400, 250);
            }

            return isDisponibile;
        }

        /// <summary>
        /// Funzione utilizzata per estrapolare dalle collection le funzioni aperte del gruppo
        /// </summary>
        public List<FunctionViewModelBase> GetFunzioniApertePerGruppo(IndicatoriFunzioniItemType functionType)
        {
            // Takes the first group in MainFunctions whose ChildFunctionEnum contains the enum and
            // returns that group's open functions in FunzioniAperte order. It returns null, not an
            // empty list, when no group matches, which IsDisponibileSlotPerAperturaFunzione turns
            // into a count of 0.
            var group = MainFunctions.Where(i => i.MenuItem.ChildFunctionEnum.Contains(functionType)).FirstOrDefault()?.MenuItem;
            List<FunctionViewModelBase> functions = null;
            if (group != null)
                functions = FunzioniAperte.Where(i => group.ChildFunctionEnum.Contains(i.FunctionEnum)).ToList();
            return functions;
        }

        /// <summary>
        /// Text written by the memory monitor's background loop.
        /// </summary>
        private string _totalMemory;
        public string TotalMemory
        {
            get => _totalMemory;
            set
            {
                _totalMemory = value;
                RaisePropertyChanged("TotalMemory");
            }
        }

        /// <summary>
        /// Shown while the monitor runs; ShowUtilizzoMemoria sets it together with the flag below.
        /// </summary>
        private bool _isVisibleTotalMemory;
        public bool IsVisibleTotalMemory
        {
            get => _isVisibleTotalMemory;
            set
            {
                _isVisibleTotalMemory = value;
                RaisePropertyChanged("IsVisibleTotalMemory");
            }
        }

        /// <summary>
        /// Toggle flag shared with the background loop. Clearing it ends the loop after its current
        /// wait.
        /// </summary>
        private bool _isAttivoControlloMemoria = false;
        /// <summary>
        /// Each call toggles the monitor. Turning it on starts one background task that, every 2.5
        /// s, forces a full collection through GC.GetTotalMemory(true) and writes the managed heap
        /// size in megabytes. Turning it off clears the flag and hides the text.
        /// </summary>
        public void ShowUtilizzoMemoria()
        {
            if (!_isAttivoControlloMemoria)
            {
                _isAttivoControlloMemoria = true;
                IsVisibleTotalMemory = true;
                Task.Factory.StartNew(() =>
                {
                    while (_isAttivoControlloMemoria)
                    {
                        // The wait blocks the task's own thread, not the UI thread.
                        Task.Delay(2500).Wait();
                        // Bytes are divided by 1024 twice and shown with two decimals plus the
                        // literal MB. For example, 52428800 bytes appears as 50.00 MB.
                        TotalMemory = $"{(GC.GetTotalMemory(true) / 1024.0 / 1024.0):0.00 MB}";
                    }
                });
            }
            else
            {
                _isAttivoControlloMemoria = false;
                IsVisibleTotalMemory = false;
            }
        }
    }
}
