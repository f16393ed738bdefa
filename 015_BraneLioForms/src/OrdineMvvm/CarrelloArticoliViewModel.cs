/*
 * Keeps the lines of one order's cart in step with the database. It reads the lines, wraps each
 * one in a row view model that carries its commands, and shows them as three lists: the full list,
 * a filtered list bound to the screen, and a short list of the most recent lines. Other screens
 * talk to it through MessagingCenter messages, and each message name ends with the conversation
 * id. Edits to quantities, discounts, gifts, dates and deletions are written back through
 * GestioneDocumento. After an edit the code either reloads the list or sends
 * "UpdateTotaliDocumento". Rows are filtered by setting IsVisible on each one and then rebuilding
 * the filtered list. On iOS the bound collections are replaced with new instances, while on other
 * platforms items are added to the existing instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.CataloghiMvvm.LateralPanels;
using BraneLio.Forms.OrdineMvvm.LateralPanels;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.Promozioni;
using BraneLio.Forms.OrdineMvvm.ScontiAndImballi;
using BraneLio.Forms.OrdineMvvm.TagliaColore;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;

namespace BraneLio.Forms.OrdineMvvm
{
    public class CarrelloArticoliViewModel : GalaSoft.MvvmLight.ViewModelBase, IDisposable
    {
        public EventHandler<EventArgs> UpdateTabCarrello;
        /// <summary>
        /// Suffix added to every message name this view model sends or subscribes to. It is set
        /// once in the constructor, so handlers only react to messages for the same document
        /// conversation.
        /// </summary>
        public readonly Guid ConversationId;
        /// <summary>
        /// Holds null when the brand-label parameter is off. CreaRigaOrdine looks brands up through
        /// ?. so in that case each row's brand label stays null.
        /// </summary>
        private readonly List<MarcaArticolo> _listaMarcheArticolo;
        /// <summary>
        /// Lock object for the debounce state shared by the plus and minus handlers. It guards
        /// _isFirstCall and the check that decides whether the previous tap's wait must be
        /// cancelled.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// True when no quantity wait is pending. False while a plus or minus tap is inside its
        /// delay, so the next tap knows it must cancel _tokenSource before it starts its own wait.
        /// </summary>
        private bool _isFirstCall = true;
        private readonly List<TestataPromozioneRidotta> _promozioniDisponibili;
        private readonly List<String> _articoliInPromozioneDisponibili;
        /// <summary>
        /// How many of the newest lines (highest IdRiga first) go into CarrellinoItems.
        /// SetParemetriImpostazioniOrdine reads it from the order settings and falls back to 10
        /// when the setting does not parse as an integer.
        /// </summary>
        private int _parametroNumeroRigheCarrellino;
        #region - - - Static - - -
        /// <summary>
        /// Code of the extra filter chosen in OpenSelettoreTipoFiltro. "0" means no extra filter.
        /// Other codes are applied by the switch in SetFiltroListaGrafica after the text filter.
        /// </summary>
        private string _typeFilterSpecific = "0";
        private string _labelFilterSpecificValues = "Visualizza tutti gli articoli";
        #endregion - - - Static - - -
        private TestataOrdine _testataOrdine;
        private RigaOrdineCarrelloViewModel _selectedItem;
        /// <summary>
        /// Page size used by SetRigaCarrelloSelezionataDaFuori to round a row's position up to a
        /// whole page before it fills the filtered list.
        /// </summary>
        private readonly Int32 _pageSize = 30;
        /// <summary>
        /// Set by CaricaDatiDatabase and ChangeVisualizzazioneDataConsegna when
        /// DatabaseRowCollection or a display flag has changed but the row view models have not
        /// been rebuilt yet. LoadDatiGraficiCarrello rebuilds only while this is true and then
        /// clears it.
        /// </summary>
        private Boolean _isLoadDatiGrafici;
        /// <summary>
        /// The raw order lines from the most recent database read, before any row view model is
        /// built. It stays null until one of the loaders has run. The GetListaRigheCarrelloByCodice
        /// handler searches this list, not the filtered one.
        /// </summary>
        public List<RigaOrdine> DatabaseRowCollection;
        /// <summary>
        /// Replaced on each plus or minus tap that passes the quantity check. The next tap cancels
        /// it, so a pending delay stops early.
        /// </summary>
        private CancellationTokenSource _tokenSource;

        /// <summary>
        /// Sets the order data, builds the links panel and the lateral cart, reads the recent-lines
        /// setting, creates the commands and subscribes every message handler. It does not read any
        /// rows, so DatabaseCartItems stays null until CaricaListaCompletaCarrello or
        /// LoadDatiGraficiCarrello runs. Handlers and commands that scan DatabaseCartItems need one
        /// of those loads first.
        /// </summary>
        public CarrelloArticoliViewModel(TestataOrdine testataOrdine, List<TestataPromozioneRidotta> promozioniDisponibili, List<String> articoliInPromozioneDisponibili, Boolean isOrdineDiReso, Guid conversationId)
        {
            this.TestataOrdine = testataOrdine;
            this._promozioniDisponibili = promozioniDisponibili;
            this._articoliInPromozioneDisponibili = articoliInPromozioneDisponibili;
            this.ConversationId = conversationId;
            IsOrdineDiReso = isOrdineDiReso;
            // The brand list is read once here and reused for every row built later, instead of
            // being looked up per row.
            _listaMarcheArticolo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataLabelMarcaPerArticolo ? Ambiente.ambienteCorrente.ArticoloDAL.GetListaMarcheArticolo() : null;

            #region Collegamenti
            // The two branches differ only in the category passed to the links panel: order
            // warehouse links for normal orders, return links for return orders.
            if (IsOrdineDiReso == false)
            {
                this.CollegamentiModel = new PannelloCollegamentiArticoloViewModel(testataOrdine.AgenteDoc, testataOrdine.ClienteDoc, null, null, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCollegamenti.CollegamentoEsterno, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCategoria.GenericoOrdine_NM_Magazzino, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCategoriaDocumenti.Default, isPreferitiAttivo: true, conversationId: ConversationId);
            }
            else
            {
                this.CollegamentiModel = new PannelloCollegamentiArticoloViewModel(testataOrdine.AgenteDoc, testataOrdine.ClienteDoc, null, null, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCollegamenti.CollegamentoEsterno, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCategoria.GenericoResi, Login.BraneLio.Entity.NodoListaFieldGUI.TipoCategoriaDocumenti.Default , isPreferitiAttivo: true, conversationId: ConversationId);
            }
            #endregion

            // The lateral cart gets the same CollegamentiModel instance, so article changes pushed
            // by SelectedItem reach both panels.
            this.CarrelloLateralViewModel = new CarrelloLateralViewModel(this.CollegamentiModel, this.TestataOrdine, conversationId);

            SetParemetriImpostazioniOrdine();

            this.CloseDocument = new Command(() => Xamarin.Forms.MessagingCenter.Send(String.Empty, string.Format("CloseDocument_{0}", conversationId)));
            // The payload is an IdRiga as a string. SetRigaCarrelloSelezionataDaFuori compares it
            // with IdRiga.ToString().
            MessagingCenter.Subscribe<String>(this, string.Format("SetRigaSelezionataDaRicerca_{0}", conversationId), (idRiga) => SetRigaCarrelloSelezionataDaFuori(idRiga));
            // Answers a query with every raw line whose article internal code equals the payload.
            // The reply goes out on "ResultGetListaRigheCarrelloByCodice" with the same
            // conversation suffix, and it includes lines hidden by the current filter.
            MessagingCenter.Subscribe<String>(this, string.Format("GetListaRigheCarrelloByCodice_{0}", conversationId), (codiceArticolo) => MessagingCenter.Send(DatabaseRowCollection.Where(i => i.art.CodiceInterno == codiceArticolo).ToList(), string.Format("ResultGetListaRigheCarrelloByCodice_{0}", conversationId)));
            // Adding to the cart starts the background read. The full row list is rebuilt only
            // later, when LoadDatiGraficiCarrello runs with _isLoadDatiGrafici set.
            MessagingCenter.Subscribe<String>(this, string.Format("AddCarrello_{0}", conversationId), (msg) => CaricaDatiDatabase());
            // The last-sold popup works on SelectedItem, so a row must already be selected. On
            // confirm the row's RigaOrdine is replaced by the popup's copied line and saved, and
            // other panels are closed first.
            MessagingCenter.Subscribe<String>(this, string.Format("OpenPopUpUltimoVendutoCarrello_{0}", conversationId), (msg) =>
            {
                MessagingCenter.Send(String.Empty, string.Format("CloseAllPannels_{0}", conversationId));

                UltimoVendutoPopUpViewModel popUltimoVenduto = new UltimoVendutoPopUpViewModel(SelectedItem.RigaOrdine, this.TestataOrdine);
                PopUpManager.OpenPopUp(popUltimoVenduto);
                popUltimoVenduto.CloseCommand = new Command(() => { PopUpManager.ClosePopUp(); });
                popUltimoVenduto.ConfirmPressed += (object s, EventArgs e) =>
                {
                    PopUpManager.ClosePopUp();
                    SelectedItem.RigaOrdine = popUltimoVenduto.RigaOrdineCopiata;
                    SalvaRigaOrdineSuDatabase(SelectedItem.RigaOrdine, null);
                };
            });
            MessagingCenter.Subscribe<String>(this, String.Format("OpenPopUpOmaggioCarrello_{0}", conversationId), msg =>
            {
                // A row with an applied promotion cannot become a gift, so the user gets an alert
                // and no popup opens.
                if (SelectedItem.PromoApplicata != null)
                {
                    PopUpManager.OpenAlertPopUp("Attenzione", "Omaggio non applicabile ad una riga con promozione associata", "Ok", 400, 250);
                }
                else
                {
                    // The same popup class serves both gifts (third argument false) and additional
                    // descriptions (third argument true). A row that already has descriptions but
                    // is not a gift is left to the descriptions handler and ignored here.
                    if (SelectedItem.RigaOrdine.IsRigaConDescrizioniAggiuntive && !SelectedItem.RigaOrdine.IsRigaOmaggio)
                    {
                        return;
                    }

                    MessagingCenter.Send(String.Empty, string.Format("CloseAllPannels_{0}", conversationId));
                    OmaggioArticoloPopUpViewModel omaggioArticoloPopUp = new OmaggioArticoloPopUpViewModel(TestataOrdine, SelectedItem.RigaOrdine, false, 650, 450);
                    PopUpManager.OpenPopUp(omaggioArticoloPopUp);
                    omaggioArticoloPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    omaggioArticoloPopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        this.SelectedItem.RigaOrdine = omaggioArticoloPopUp.RigaOrdine;
                        SalvaRigaOrdineSuDatabase(SelectedItem.RigaOrdine, null);
                        // After saving, the cart is reloaded from the database and totals are
                        // refreshed, because a gift change can alter promotions on other rows.
                        RicaricaListaPerCambioPromozione();
                    });
                }
            });
            MessagingCenter.Subscribe<String>(this, String.Format("OpenPopUpDescrAggiuntiveCarrello_{0}", conversationId), msg =>
            {
                // A row that is both a gift and has additional descriptions is skipped. For such
                // rows the gift popup is the one that edits them.
                if (SelectedItem.RigaOrdine.IsRigaConDescrizioniAggiuntive && SelectedItem.RigaOrdine.IsRigaOmaggio)
                {
                    return;
                }

                MessagingCenter.Send(String.Empty, string.Format("CloseAllPannels_{0}", conversationId));
                OmaggioArticoloPopUpViewModel omaggioArticoloPopUp = new OmaggioArticoloPopUpViewModel(TestataOrdine, SelectedItem.RigaOrdine, true, 650, 450);
                PopUpManager.OpenPopUp(omaggioArticoloPopUp);
                omaggioArticoloPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                omaggioArticoloPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    this.SelectedItem.RigaOrdine = omaggioArticoloPopUp.RigaOrdine;
                    SalvaRigaOrdineSuDatabase(SelectedItem.RigaOrdine, null);
                    RicaricaListaPerCambioPromozione();
                });
            });
            // The payload is a string. It counts as true only when it equals Boolean.TrueString
            // ("True"), and that picks the popup's default tab.
            MessagingCenter.Subscribe<String>(this, String.Format("OpenPopUpArrivoMerciCarrello_{0}", conversationId), (isDefaultTabSaldi) =>
            {
                MessagingCenter.Send(String.Empty, string.Format("CloseAllPannels_{0}", conversationId));
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, isDefaultTabSaldi == Boolean.TrueString, SelectedItem);
            });

            // Toggling goes through the IsGestioneMultipla setter, which also unchecks every row
            // and switches their multi-edit mode.
            this.SetModificaMultipla = new Command(() => IsGestioneMultipla = !this.IsGestioneMultipla);
            this.SelezionaTutti = new Command(() => IsSelezionaTutti = !this.IsSelezionaTutti);
            // Does nothing when no row is checked. The popup is told whether more than one row is
            // checked. It is also told whether any row in the whole cart, checked or not, carries
            // a promotion code.
            this.ShowGestione = new Command(() =>
            {
                if (!DatabaseCartItems.Any(r => r.IsRowChecked))
                {
                    return;
                }

                ModificaMultiplaRigheCarrelloPopUpViewModel modificaMultiplaView = new ModificaMultiplaRigheCarrelloPopUpViewModel(DatabaseCartItems.Count(r => r.IsRowChecked) > 1, DatabaseCartItems.Any(r => !string.IsNullOrWhiteSpace(r.RigaOrdine.CodicePromozione)), 400, 400);
                PopUpManager.OpenPopUp(modificaMultiplaView);
                modificaMultiplaView.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                modificaMultiplaView.EliminaPressed += delegate
                {
                    PopUpManager.ClosePopUp();

                    // Each checked row first has its promotion detached from the document and then
                    // its line deleted by elaboration id, progressive and IdRiga.
                    foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.IsRowChecked))
                    {
                        GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, cell.RigaOrdine), cell.RigaOrdine);
                        GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, cell.RigaOrdine.IDElaborazione, cell.RigaOrdine.ProgressivoElaborazione, cell.RigaOrdine.IdRiga);
                    }

                    // DatabaseCartItems still holds the rows from before the deletion here. If
                    // some rows were unchecked, only select-all is turned off. If all rows were
                    // checked, multi-edit mode ends. Either setter unchecks every row before the
                    // reload.
                    if (DatabaseCartItems.Any(r => r.IsRowChecked == false))
                    {
                        this.IsSelezionaTutti = false;
                    }
                    else
                    {
                        this.IsGestioneMultipla = false;
                    }
                    this.SelectedItem = null;
                    CaricaListaCompletaCarrello(false);
                    Xamarin.Forms.MessagingCenter.Send(String.Empty, string.Format("UpdateTotaliDocumento_{0}", conversationId));
                    Xamarin.Forms.MessagingCenter.Send(String.Empty, string.Format("AzzeraRisultatiRicercaArticolo_{0}", conversationId));
                };
                // There are four exclusive branches: replace all six discounts, replace only the
                // sixth discount, remove promotions, or reset to standard pricing. Gift rows are
                // never touched. All branches except promotion removal also skip rows that carry a
                // promotion code.
                modificaMultiplaView.ModificaScontiPressed += (s, e) =>
                {
                    PopUpManager.ClosePopUp();

                    if (modificaMultiplaView.IsToggledModificaSconti && modificaMultiplaView.IsSostituisciSconto)
                    {
                        foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio && String.IsNullOrEmpty(r.RigaOrdine.CodicePromozione)))
                        {
                            // Decimal.Parse uses the current culture and throws a FormatException
                            // when a field is empty or not numeric, before any row is saved.
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1 = Decimal.Parse(modificaMultiplaView.PrimoSconto);
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2 = Decimal.Parse(modificaMultiplaView.SecondoSconto);
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3 = Decimal.Parse(modificaMultiplaView.TerzoSconto);
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4 = Decimal.Parse(modificaMultiplaView.QuartoSconto);
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5 = Decimal.Parse(modificaMultiplaView.QuintoSconto);
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = Decimal.Parse(modificaMultiplaView.SestoSconto);
                        }
                    }
                    else if (modificaMultiplaView.IsToggledModificaSconti && !modificaMultiplaView.IsSostituisciSconto)
                    {
                        // With the toggle on but replacement off, only the sixth discount is
                        // overwritten and the first five keep their values.
                        foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio && String.IsNullOrEmpty(r.RigaOrdine.CodicePromozione)))
                        {
                            cell.RigaOrdine.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6 = Decimal.Parse(modificaMultiplaView.SestoSconto);
                        }
                    }
                    else if (!modificaMultiplaView.IsToggledModificaSconti && modificaMultiplaView.IsDeletePromo)
                    {
                        // Promotion removal works on checked non-gift rows. Rows with a promotion
                        // are detached, repriced from the price list at today's date for their
                        // current quantity, and get a recalculated commission tier.
                        foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio))
                        {
                            if (!String.IsNullOrEmpty(cell.RigaOrdine.CodicePromozione))
                            {
                                GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, cell.RigaOrdine), cell.RigaOrdine);
                                cell.RigaOrdine.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, cell.RigaOrdine.art, this.TestataOrdine.ClienteDoc, this.TestataOrdine.IndirizzoDoc, this.TestataOrdine.PagamentoDoc, DateTime.Now, cell.RigaOrdine.QuantitaImputata, true, this.TestataOrdine.IVATestata, this.TestataOrdine.ContrattoApplicato, null, TestataOrdine.GrigliaScontiTestata);
                                cell.RigaOrdine.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, this.TestataOrdine, cell.RigaOrdine, Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                            }

                            cell.RigaOrdine.PrezzaturaImputata = cell.RigaOrdine.PrezzaturaStandard;
                        }
                    }
                    else
                    {
                        // Fallback branch with nothing toggled: checked non-gift rows without a
                        // promotion go back to their standard pricing.
                        foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.IsRowChecked && !r.RigaOrdine.IsRigaOmaggio && String.IsNullOrEmpty(r.RigaOrdine.CodicePromozione)))
                        {
                            cell.RigaOrdine.PrezzaturaImputata = cell.RigaOrdine.PrezzaturaStandard;
                        }
                    }

                    // This scans the whole cart, not only the checked rows, for non-gift lines
                    // priced below the allowed minimum. Those lines are not saved by the next
                    // loop.
                    if (DatabaseCartItems.Any(r => r.RigaOrdine.IsPrezzoInferioreAMinimoConsentito(Ambiente.ambienteCorrente) && !r.RigaOrdine.IsRigaOmaggio))
                    {
                        PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("CarrelloArticoli.Attenzione"), TranslateHelper.GetLabel("CarrelloArticoli.AlcuneRigheNonRispettanoLoScontoMinimoATaliRigheNonVerrannoApplicateLeModifiche"), TranslateHelper.GetLabel("CarrelloArticoli.Ok"), 400, 250);
                    }

                    // Saves every non-gift row at or above the minimum price, checked or not. When
                    // the discount-reset group search is enabled, articles in those groups are
                    // left out. Rows that are not saved keep their in-memory edits only until the
                    // reload below replaces them with the database values.
                    foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.RigaOrdine.IsPrezzoInferioreAMinimoConsentito(Ambiente.ambienteCorrente) == false && !r.RigaOrdine.IsRigaOmaggio))
                    {
                        if (!(Ambiente.ambienteCorrente.ParametriDAL.IsRicercaGruppiArticoloXAzzeramentoSconti && Ambiente.ambienteCorrente.ArticoloDAL.IsArticoloInGruppiXAzzeramentoSconti(cell.RigaOrdine.art.CodiceInterno)))
                        {
                            Int32 idRiga = cell.RigaOrdine.IdRiga;
                            GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, cell.RigaOrdine, this.TestataOrdine, ref idRiga);
                        }
                    }

                    this.IsSelezionaTutti = false;
                    this.SelectedItem = null;
                    CaricaListaCompletaCarrello(false);
                    Xamarin.Forms.MessagingCenter.Send(String.Empty, string.Format("UpdateTotaliDocumento_{0}", conversationId));
                };
            });

            // Opens a confirmation only when at least one row is checked. Without checked rows the
            // command does nothing.
            this.EliminaRigaCommand = new Command(() =>
            {
                if (DatabaseCartItems.Any(r => r.IsRowChecked))
                {
                    AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("CarrelloArticoli.Attenzione"), TranslateHelper.GetLabel("CarrelloArticoli.ConfermiLaCancellazioneDelleRigheSel"), TranslateHelper.GetLabel("CarrelloArticoli.Annulla"), TranslateHelper.GetLabel("CarrelloArticoli.Conferma"), 250, 400);
                    PopUpManager.OpenPopUp(pop);
                    pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    pop.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems.Where(r => r.IsRowChecked))
                        {
                            RigaPromozioneXVisualizzazione RigaPromoCella = GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, cell.RigaOrdine);
                            // Lines whose promotion is of type PromozioneGratisX1 are deleted
                            // directly. All other lines first detach their promotion (the
                            // looked-up value may be null) and are then deleted.
                            if (RigaPromoCella != null && RigaPromoCella.testata.TipoPromozione == TipoTestataPromozione.PromozioneGratisX1)
                            {
                                GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, cell.RigaOrdine.IDElaborazione, cell.RigaOrdine.ProgressivoElaborazione, cell.RigaOrdine.IdRiga);
                            }
                            else
                            {
                                GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdine, RigaPromoCella, cell.RigaOrdine);
                                GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, cell.RigaOrdine.IDElaborazione, cell.RigaOrdine.ProgressivoElaborazione, cell.RigaOrdine.IdRiga);
                            }
                        }

                        // The same rule as in the multi-edit delete: the check is done on the rows
                        // from before the reload, so select-all is cleared when some rows survive
                        // and multi-edit mode ends when all were checked.
                        if (DatabaseCartItems.Any(r => r.IsRowChecked == false))
                        {
                            this.IsSelezionaTutti = false;
                        }
                        else
                        {
                            this.IsGestioneMultipla = false;
                        }
                        this.SelectedItem = null;
                        CaricaListaCompletaCarrello(false);
                        Xamarin.Forms.MessagingCenter.Send(String.Empty, string.Format("UpdateTotaliDocumento_{0}", conversationId));
                        Xamarin.Forms.MessagingCenter.Send(String.Empty, string.Format("AzzeraRisultatiRicercaArticolo_{0}", conversationId));
                    });
                }
            });

            // The message name here has no underscore before the conversation id, so senders must
            // build it exactly the same way. The handler clears the note and the additional
            // descriptions, saves the line, reloads the cart and closes the current popup.
            MessagingCenter.Subscribe<RigaOrdine>(this, String.Format("PulisciNotaRigaReso{0}", ConversationId), (rigaOrdine) =>
            {
                rigaOrdine.Nota = String.Empty;
                rigaOrdine.IsRigaConDescrizioniAggiuntive = false;
                rigaOrdine.DescrizioniAggiuntive = null;
                Int32 idRiga = rigaOrdine.IdRiga;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, this.TestataOrdine, ref idRiga);
                CaricaListaCompletaCarrello(false);
                PopUpManager.ClosePopUp();
            });

            // This message name also has no underscore before the id. It triggers a full reload
            // with the loading popup shown.
            MessagingCenter.Subscribe<String>(this, String.Format("RicaticaListaArticoliCarrello{0}", ConversationId), _ => CaricaListaCompletaCarrello(false));
        }

        #region Properties
        public Command CloseDocument { get; set; }
        public Command EliminaRigaCommand { get; private set; }
        /// <summary>
        /// Every row view model of the order, newest first by IdRiga, including rows hidden by the
        /// filter. It is null until the first load, and many members below assume it is not null.
        /// </summary>
        public List<RigaOrdineCarrelloViewModel> DatabaseCartItems { get; set; }

        private ObservableCollection<RigaOrdineCarrelloViewModel> _filtered = new ObservableCollection<RigaOrdineCarrelloViewModel>();
        /// <summary>
        /// The rows currently shown, meaning those with IsVisible set. On iOS the setter replaces
        /// the instance and raises the change. Elsewhere the same instance is cleared and filled in
        /// place.
        /// </summary>
        public ObservableCollection<RigaOrdineCarrelloViewModel> FilteredCartItems
        {
            get { return this._filtered; }
            set
            {
                this._filtered = value;
                this.RaisePropertyChanged("FilteredCartItems");
            }
        }

        private ObservableCollection<CellCarrellinoViewModel> _carrellino = new ObservableCollection<CellCarrellinoViewModel>();
        /// <summary>
        /// Short list of the newest lines, holding at most _parametroNumeroRigheCarrellino items,
        /// built from raw lines rather than from the full row view models.
        /// </summary>
        public ObservableCollection<CellCarrellinoViewModel> CarrellinoItems
        {
            get { return this._carrellino; }
            set
            {
                this._carrellino = value;
                this.RaisePropertyChanged("CarrellinoItems");
            }
        }

        public TestataOrdine TestataOrdine
        {
            get { return this._testataOrdine; }
            set
            {
                this._testataOrdine = value;
                this.RaisePropertyChanged("TestataOrdine");
            }
        }

        private bool _topheaderVisible;
        public bool TopheaderVisible
        {
            get { return this._topheaderVisible; }
            set { this._topheaderVisible = value; RaisePropertyChanged("TopheaderVisible"); }
        }

        private bool _isTopPanelContattoClienteVisible;
        public bool IsTopPanelContattoClienteVisible
        {
            get { return this._isTopPanelContattoClienteVisible; }
            set { this._isTopPanelContattoClienteVisible = value; RaisePropertyChanged("IsTopPanelContattoClienteVisible"); }
        }

        private bool _isOpenCampiVisualizzabili;
        public bool IsOpenCampiVisualizzabili
        {
            get { return this._isOpenCampiVisualizzabili; }
            set { this._isOpenCampiVisualizzabili = value; RaisePropertyChanged("IsOpenCampiVisualizzabili"); }
        }

        public bool AbilitaPromozioni { get; set; }

        public RigaOrdineCarrelloViewModel PreferitiSelected { get; set; }

        public void ResetSelezioneCarrello()
        {
            this.SelectedItem = null;
        }

        /// <summary>
        /// Acts only when the value changes. It clears IsSelected on the previous row and sets it
        /// on the new one, then points the links panel at the new row's article (null when the
        /// selection is cleared). It also hides the delete button on every other row when rows are
        /// loaded. CollegamentiModel must not be null whenever the selection changes.
        /// </summary>
        public RigaOrdineCarrelloViewModel SelectedItem
        {
            get { return this._selectedItem; }
            set
            {
                if (this._selectedItem != value)
                {
                    if (this._selectedItem != null)
                    {
                        this._selectedItem.IsSelected = false;
                    }

                    this._selectedItem = value;
                    RaisePropertyChanged("SelectedItem");
                    this.CollegamentiModel.Articolo = this._selectedItem?.RigaOrdine.art;
                    if (this._selectedItem != null)
                    {
                        this._selectedItem.IsSelected = true;
                    }

                    if (DatabaseCartItems != null)
                    {
                        DatabaseCartItems.Where(i => i != this._selectedItem).ForEach(i => i.IsEliminaVisible = false);
                    }
                }
            }
        }
        public String LabelUltimiInseriti
        {
            // Example: with the setting at 10 the label reads the translated "UltimiInseriti" text
            // followed by " 10".
            get { return String.Format("{0} {1}", TranslateHelper.GetLabel("CarrelloArticoli.UltimiInseriti"), this._parametroNumeroRigheCarrellino); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Rebuilds everything synchronously on the calling thread. It resets the page counters,
        /// clears both lists, reads the lines, builds the row view models, updates the counters and
        /// sends the row count to other panels. Then it refills the recent and filtered lists and
        /// sets the panel state. Passing true skips the loading popup for the first load.
        /// </summary>
        public void CaricaListaCompletaCarrello(Boolean isFirstTime)
        {
            if (isFirstTime == false)
            {
                PopUpManager.OpenPopUpCaricamento(String.Empty);
            }

            this._pageCarrellino = 0;
            this._pageFilteredCart = 0;
            ClearCarrellinoItems();
            ClearFilteredCartItems();

            // The codes of the points of sale visible to this user are passed to GetRighe as
            // codiciPuntoVendita.
            var listaCodiceStatoArticoloFiltro = GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente).Select(i => i.Codice).ToList();

            DatabaseRowCollection = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, TestataOrdine.IsDefinitivoOProvvisorio, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo, NumeroRiga: 0, IsEvitaPopolamentoSottoEntita: false, codiciPuntoVendita: listaCodiceStatoArticoloFiltro, false, IdRigaDiRiferimento: 0, isActiveSostituzioneDescrizione: true);
            // Rows are ordered by IdRiga descending so the newest line comes first. CreaRigaOrdine
            // can make extra database reads per row for size/colour sublines and new-article
            // lines.
            DatabaseCartItems = (from i in (from i in DatabaseRowCollection orderby i.IdRiga descending select i) 
                                 select CreaRigaOrdine(i)).ToList();

            TotalCartCount = DatabaseRowCollection.Count;
            // With the "#,0" format and group separators, 1234 becomes "1,234" in an English
            // culture and "1.234" in an Italian one.
            FilteredCartCount = TotalCartCount.ToString("#,0");
            MessagingCenter.Send(TotalCartCount.ToString(), string.Format("UpdateRiferimentoNumeroRigheCarrello_{0}", ConversationId));
            // The iOS branch assigns new collections through the setters. The other branch adds
            // into the existing bound collections, so their setters and change events are not
            // raised.
            if (Device.RuntimePlatform == "iOS")
            {
                CarrellinoItems = new ObservableCollection<CellCarrellinoViewModel>((
                    from i in (from i in DatabaseRowCollection orderby i.IdRiga descending select i).Take(_parametroNumeroRigheCarrellino)
                    select CreaRigaOrdineCarrellino(i)));

                // The rows are not filtered here by SearchCriteria or by _typeFilterSpecific. Only
                // each new row's own IsVisible decides what is shown.
                FilteredCartItems = new ObservableCollection<RigaOrdineCarrelloViewModel>(
                    from i in DatabaseCartItems
                    where i.IsVisible
                    select i);
            }
            else
            {
                (from i in (from i in DatabaseRowCollection orderby i.IdRiga descending select i).Take(_parametroNumeroRigheCarrellino)
                 select i).ForEach(i => CarrellinoItems.Add(CreaRigaOrdineCarrellino(i)));

                (from i in DatabaseCartItems
                 where i.IsVisible
                 select i).ForEach(i => FilteredCartItems.Add(i));
            }

            // The full row list is sent only when it is not empty. MessagingCenter matches
            // subscribers on sender type as well as name, so this
            // List<RigaOrdineCarrelloViewModel> send and the List<CellCarrellinoViewModel> send in
            // CaricaDatiDatabase reach different subscribers.
            if (DatabaseCartItems?.Any() ?? false)
            {
                MessagingCenter.Send(DatabaseCartItems, string.Format("CaricamentoCarrellino_{0}", ConversationId));
            }

            // The state is based on the total number of lines, not on how many rows are visible.
            StatoPannello = TotalCartCount == 0 ? StatePanel.NessunElemento : StatePanel.Visualizzazione;
            if (isFirstTime == false)
            {
                PopUpManager.ClosePopUpCaricamento();
            }
        }
        /// <summary>
        /// Reads the lines on a thread-pool thread and then updates the counters and the
        /// recent-lines list on the main thread. The filtered list is only cleared, and
        /// DatabaseCartItems keeps its old rows until LoadDatiGraficiCarrello sees
        /// _isLoadDatiGrafici and rebuilds them.
        /// </summary>
        public void CaricaDatiDatabase()
        {
            Task.Run(() =>
            {
                var listaCodiceStatoArticoloFiltro = GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente).Select(i => i.Codice).ToList();
                DatabaseRowCollection = GestioneDocumento.GetRighe(Ambiente.ambienteCorrente, TestataOrdine.IsDefinitivoOProvvisorio, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo, NumeroRiga: 0, IsEvitaPopolamentoSottoEntita: false, codiciPuntoVendita: listaCodiceStatoArticoloFiltro, false, IdRigaDiRiferimento: 0, isActiveSostituzioneDescrizione: true);

                // The bound collections and properties are changed on the main thread, because
                // bindings raised from the background task would touch the UI from another thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    this._pageCarrellino = 0;
                    this._pageFilteredCart = 0;
                    ClearCarrellinoItems();
                    ClearFilteredCartItems();
                    this.SelectedItem = null;

                    // This marks that the raw lines are newer than the row view models, so the
                    // next LoadDatiGraficiCarrello call rebuilds the rows.
                    this._isLoadDatiGrafici = true;

                    TotalCartCount = DatabaseRowCollection.Count;
                    FilteredCartCount = TotalCartCount.ToString("#,0");
                    MessagingCenter.Send(TotalCartCount.ToString(), string.Format("UpdateRiferimentoNumeroRigheCarrello_{0}", ConversationId));
                    if (Device.RuntimePlatform == "iOS")
                    {
                        CarrellinoItems = new ObservableCollection<CellCarrellinoViewModel>((
                            from i in (from i in DatabaseRowCollection orderby i.IdRiga descending select i).Take(_parametroNumeroRigheCarrellino)
                            select CreaRigaOrdineCarrellino(i)));
                    }
                    else
                    {
                        (from i in (from i in DatabaseRowCollection orderby i.IdRiga descending select i).Take(_parametroNumeroRigheCarrellino)
                         select i).ForEach(i => CarrellinoItems.Add(CreaRigaOrdineCarrellino(i)));
                    }

                    if (CarrellinoItems?.Any() ?? false)
                    {
                        MessagingCenter.Send(CarrellinoItems.ToList(), string.Format("CaricamentoCarrellino_{0}", ConversationId));
                    }
                });
            });
        }

        /// <summary>
        /// Declared async void, so callers cannot await it, and exceptions after the await are not
        /// returned to them. When a rebuild is pending it shows the loading popup, rebuilds the
        /// rows from DatabaseRowCollection and refills the filtered list. Then it selects the
        /// requested row, if one is given. With no rebuild pending it only selects the row.
        /// </summary>
        public async void LoadDatiGraficiCarrello(String idRigaDaSelezionare)
        {
            if (this._isLoadDatiGrafici)
            {
                PopUpManager.OpenPopUpCaricamento(String.Empty);
                // Control goes back to the UI thread for 250 ms after the popup is opened, before
                // the synchronous rebuild starts.
                await Task.Delay(250);
                this._pageFilteredCart = 0;
                this._isLoadDatiGrafici = false;
                ClearFilteredCartItems();
                this.SelectedItem = null;
                // With no rows the full list is emptied and the loading popup opened above is closed.
                if (DatabaseRowCollection.Count == 0)
                {
                    DatabaseCartItems = new List<RigaOrdineCarrelloViewModel>();
                    StatoPannello = StatePanel.NessunElemento;
                    PopUpManager.ClosePopUpCaricamento();
                }
                else
                {
                    DatabaseCartItems = (from i in (from i in DatabaseRowCollection orderby i.IdRiga descending select i)
                                         select CreaRigaOrdine(i)).ToList();

                    if (Device.RuntimePlatform == "iOS")
                    {
                        FilteredCartItems = new ObservableCollection<RigaOrdineCarrelloViewModel>(
                            from i in DatabaseCartItems where i.IsVisible select i);
                    }
                    else
                    {
                        (from i in DatabaseCartItems where i.IsVisible select i).ForEach(i => FilteredCartItems.Add(i));
                    }

                    // TotalCartCount was set by the loader that filled DatabaseRowCollection. This
                    // method does not recompute it.
                    StatoPannello = TotalCartCount == 0 ? StatePanel.NessunElemento : StatePanel.Visualizzazione;
                    if (!String.IsNullOrEmpty(idRigaDaSelezionare))
                    {
                        SetRigaCarrelloSelezionataDaFuori(idRigaDaSelezionare);
                    }

                    PopUpManager.ClosePopUpCaricamento();
                }
            }
            else if (!string.IsNullOrEmpty(idRigaDaSelezionare))
            {
                SetRigaCarrelloSelezionataDaFuori(idRigaDaSelezionare);
            }
        }

        /// <summary>
        /// Finds the row by comparing IdRiga.ToString() with the given string. When the row is not
        /// in the filtered list it makes sure the row is visible, then fills the filtered list up
        /// to the page that holds it. Finally it selects the row and sends "GoToRiga" so the view
        /// can scroll to it.
        /// </summary>
        private void SetRigaCarrelloSelezionataDaFuori(String idRiga)
        {
            RigaOrdineCarrelloViewModel rigaCarrello = DatabaseCartItems.FirstOrDefault(c => c.RigaOrdine.IdRiga.ToString() == idRiga);
            if (FilteredCartItems.Contains(rigaCarrello) == false)
            {
                // A hidden row forces a full reset of visibility and of the search text.
                // _typeFilterSpecific and its label are left unchanged.
                if (rigaCarrello.IsVisible == false)
                {
                    this._pageFilteredCart = 0;
                    SearchCriteria = string.Empty;
                    ClearFilteredCartItems();
                    this.SelectedItem = null;
                    DatabaseCartItems.ForEach(i => i.IsVisible = true);
                    FilteredCartCount = DatabaseCartItems.Count(i => i.IsVisible).ToString("#,0");
                }

                // countIndex is the 1-based position among visible rows. It is rounded up to a
                // multiple of _pageSize. Example: position 42 gives 42 % 30 = 12, plus 18, so 60,
                // and the first 60 visible rows are taken. Position 30 stays 30.
                Int32 countIndex = DatabaseCartItems.Where(i => i.IsVisible).IndexOf(rigaCarrello) + 1;
                Int32 numeroAssociatoAPaginazione = (countIndex += (countIndex % _pageSize != 0) ? (_pageSize - countIndex % _pageSize) : 0);

                (from i in (from i in DatabaseCartItems where i.IsVisible select i).Take(numeroAssociatoAPaginazione).Skip(this._pageFilteredCart * _pageSize) select i).ForEach(i => FilteredCartItems.Add(i));
            }

            this.SelectedItem = rigaCarrello;
            Xamarin.Forms.MessagingCenter.Send(string.Empty, string.Format("GoToRiga_{0}", ConversationId));
        }

        /// <summary>
        /// Used after promotion changes. It reloads the cart with the loading popup and then
        /// refreshes the document totals.
        /// </summary>
        public void RicaricaListaPerCambioPromozione()
        {
            CaricaListaCompletaCarrello(false);
            Xamarin.Forms.MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", ConversationId));
        }

        /// <summary>
        /// With IsORorAND true, a row becomes or stays visible when any term matches any of five
        /// article fields. With false, a row stays visible only if each term matches at least one
        /// field. The regex from GetSplitFilterStandard removes characters from each field before
        /// it is uppercased, and the ordinal Contains check is case-sensitive against the term as
        /// returned.
        /// </summary>
        private void SetFiltroSuListaRighe(List<RigaOrdineCarrelloViewModel> listaDaFiltrare, String filtro, Boolean IsORorAND)
        {
            var arrayMacroFiltri = GestioneUtility.GetSplitFilterStandard(filtro, out Regex rex);
            if (IsORorAND)
            {
                foreach (String macroFiltro in arrayMacroFiltri)
                {
                    foreach (RigaOrdineCarrelloViewModel cell in listaDaFiltrare)
                    {
                        // In OR mode a row that is already visible stays visible, so callers reset
                        // IsVisible first to get a pure OR result. Codice is not checked for null
                        // or empty here, unlike the other fields.
                        cell.IsVisible = cell.IsVisible || rex.Replace(cell.RigaOrdine.art.Codice, "").ToUpper().Contains(macroFiltro) ||
                                                           (!String.IsNullOrEmpty(cell.RigaOrdine.art.Descrizione) && rex.Replace(cell.RigaOrdine.art.Descrizione, "").ToUpper().Contains(macroFiltro)) ||
                                                           (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceArticoloCliente) && rex.Replace(cell.RigaOrdine.art.CodiceArticoloCliente, "").ToUpper().Contains(macroFiltro)) ||
                                                           (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceEsterno) && rex.Replace(cell.RigaOrdine.art.CodiceEsterno, "").ToUpper().Contains(macroFiltro)) ||
                                                           (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceBarcode) && rex.Replace(cell.RigaOrdine.art.CodiceBarcode, "").ToUpper().Contains(macroFiltro));
                    }
                }
            }
            else
            {
                foreach (String macroFiltro in arrayMacroFiltri)
                {
                    foreach (RigaOrdineCarrelloViewModel cell in listaDaFiltrare)
                    {
                        cell.IsVisible = cell.IsVisible && (rex.Replace(cell.RigaOrdine.art.Codice, "").ToUpper().Contains(macroFiltro) ||
                                                                        (!String.IsNullOrEmpty(cell.RigaOrdine.art.Descrizione) && rex.Replace(cell.RigaOrdine.art.Descrizione, "").ToUpper().Contains(macroFiltro)) ||
                                                                        (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceArticoloCliente) && rex.Replace(cell.RigaOrdine.art.CodiceArticoloCliente, "").ToUpper().Contains(macroFiltro)) ||
                                                                        (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceEsterno) && rex.Replace(cell.RigaOrdine.art.CodiceEsterno, "").ToUpper().Contains(macroFiltro)) ||
                                                                        (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceBarcode) && rex.Replace(cell.RigaOrdine.art.CodiceBarcode, "").ToUpper().Contains(macroFiltro)));
                    }
                }
            }
        }

        /// <summary>
        /// Fills in the line's size/colour sublines and new-article reference, builds the row view
        /// model with the brand label and the display flags, and loads its promotion and additional
        /// descriptions. It then wires its commands and forwards its check changes to this view
        /// model. It changes the RigaOrdine passed in.
        /// </summary>
        private RigaOrdineCarrelloViewModel CreaRigaOrdine(RigaOrdine rigaOrdine)
        {
            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
            {
                // For size- or colour-managed articles, the child lines tied to this IdRiga are
                // read and stored on the line before the row is built.
                rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
            }

            if (rigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                // Only the first new-article record for this line is kept as its reference. If
                // none exists the reference becomes null.
                RigaNuovoArticolo rigaNuovoArticolo = GestioneDocumento.GetRigheNuovoArticolo(Ambiente.ambienteCorrente, TestataOrdine.IsDefinitivoOProvvisorio, TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, TestataOrdine.PkDocDefinitivo, rigaOrdine.IdRiga).FirstOrDefault();
                rigaOrdine.RigaNuovoArticoloRiferimento = rigaNuovoArticolo;
            }

            // Example: an article with brand code "X" gets the description of the brand whose
            // Codice is "X". When no brand matches, or the list is null, the label is null.
            String labelMarcaArticolo = _listaMarcheArticolo?.Find(m => m.Codice == rigaOrdine.art.CodiceMarca)?.Descrizione;
            RigaOrdineCarrelloViewModel res = new RigaOrdineCarrelloViewModel(rigaOrdine, labelMarcaArticolo, IsGestioneMultipla, this._isVisualizzaDataConsegnaSingolaRiga, this.IsOrdineDiReso, ConversationId);
            res.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, this._articoliInPromozioneDisponibili);
            res.LoadDescrizioneAggiuntiva(TestataOrdine);

            #region Gestione comandi
            // Each command captures this row's own view model, so the handlers receive the row
            // that was tapped, not the current selection.
            res.PiuCommand = new Command(() => RigaOrdine_PiuClicked(res));
            res.MenoCommand = new Command(() => RigaOrdine_MenoClicked(res));
            res.EliminaCommand = new Command(() => RigaOrdine_EliminaClicked(res));
            res.ScontiCommand = new Command(() =>
            {
                RigaOrdine_ScontiImballiPressed(res, false);
            });
            res.ImballiCommand = new Command(() =>
            {
                RigaOrdine_ScontiImballiPressed(res, true);
            });

            res.ChangeDataConsegnaRigaCommand = new Command(() =>
            {
                ChangeDataConsegnaRiga(res);
            });
            res.ShowNuovoArticoloCommand = new Command(() =>
            {
                SetNuovoArticolo(res);
            });

            res.OpenVariantiCommand = new Command(() =>
            {
                OpenVariantiPanel(res);
            });

            res.ShowArrivoMerceCommand = new Command(() =>
            {
                ShowArrivoMerce(res);
            });

            // The tap-to-select command is set only on Android. On other platforms selection comes
            // from elsewhere.
            if (Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                res.TapCellaRigaOrdine = new Command(() =>
                {
                    SelectedItem = res;
                });
            }
            #endregion

            // The row's check state feeds IsCheckedAnyRow and IsVisibleGestioneMultipla, which are
            // computed properties, so their change must be raised by hand whenever any row's
            // IsRowChecked changes.
            res.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(RigaOrdineCarrelloViewModel.IsRowChecked))
                {
                    this.RaisePropertyChanged("IsCheckedAnyRow");
                    this.RaisePropertyChanged("IsVisibleGestioneMultipla");
                }
            };

            return res;
        }

        private CellCarrellinoViewModel CreaRigaOrdineCarrellino(RigaOrdine rigaOrdine)
        {
            return new CellCarrellinoViewModel(rigaOrdine, this._promozioniDisponibili);
        }
        private void OpenVariantiPanel(RigaOrdineCarrelloViewModel rigaOrdineCarrello)
        {
            SelectedItem = rigaOrdineCarrello;
            // Selects the row first so that SelectedItem and the links panel match the line sent
            // to the variants panel.
            MessagingCenter.Send(SelectedItem.RigaOrdine, string.Format("OpenPannelloVariantiCarrello_{0}", ConversationId));
        }
        private void ShowArrivoMerce(RigaOrdineCarrelloViewModel rigaOrdineRicerca)
        {
            SelectedItem = rigaOrdineRicerca;
            // The availability service is called only when the row shows availability. true is
            // passed for the same default-tab flag the ArrivoMerci handler takes from its message.
            if (SelectedItem.IsDisponibilitaVisible)
            {
                Utility_view.CallServiceAggiornamentoDisponibilita(SelectedItem.RigaOrdine, true, SelectedItem);
            }
        }
        /// <summary>
        /// Adds the article's minimum package quantity. Example: 6 ordered with a minimum package
        /// of 6 gives 12. If the check fails, ModificaQuantita runs with the new value and shows
        /// the matching alert. If it passes, the quantity is set in memory at once and the save is
        /// delayed by 500 ms so that quick repeated taps can cancel each other's wait.
        /// </summary>
        async void RigaOrdine_PiuClicked(RigaOrdineCarrelloViewModel sender)
        {
            SelectedItem = sender;
            if (GestioneDocumento.IsAbilitatoPiu_CambioQuantita(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine) && !SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                Decimal QuantitaCalcolata = SelectedItem.RigaOrdine.QuantitaImputata + GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);

                if (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine, QuantitaCalcolata, null) == ControlloQuantitaInseritaReturnValues.NessunProblema)
                {
                    SelectedItem.RigaOrdine.QuantitaImputata = QuantitaCalcolata;
                    // Under the lock: if an earlier tap's delay is still pending, its token source
                    // is cancelled, and the pending state is marked for this tap.
                    lock (_sync)
                    {
                        if (!_isFirstCall)
                        {
                            _tokenSource.Cancel();
                        }

                        _isFirstCall = false;
                    }
                    _tokenSource = new CancellationTokenSource();
                    try
                    {
                        await Task.Run(async () =>
                        {
                            // A cancelled wait ends early with TaskCanceledException, which is
                            // caught below. So the earlier tap's ModificaQuantita also runs, using
                            // the row's quantity at that moment.
                            await Task.Delay(500, _tokenSource.Token);
                        }, _tokenSource.Token);
                    }
                    catch (TaskCanceledException) { }

                    // It uses the quantity already on the line, not QuantitaCalcolata, so it saves
                    // the value left by the most recent tap.
                    ModificaQuantita(sender.RigaOrdine, sender.RigaOrdine.QuantitaImputata);

                    lock (_sync)
                    {
                        // Marks that no wait is pending, so the next tap does not cancel a token
                        // source that has already finished.
                        _isFirstCall = true;
                    }
                }
                else
                {
                    ModificaQuantita(SelectedItem.RigaOrdine, QuantitaCalcolata);
                }
            }
        }
        /// <summary>
        /// Works like the plus handler but subtracts the minimum package and waits 300 ms. Example:
        /// 12 with a package of 6 gives 6. The plus and minus handlers share _sync, _isFirstCall
        /// and _tokenSource, so a minus tap cancels a pending plus wait and the reverse.
        /// </summary>
        async void RigaOrdine_MenoClicked(RigaOrdineCarrelloViewModel sender)
        {
            SelectedItem = sender;
            if (GestioneDocumento.IsAbilitatoMeno_CambioQuantita(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine) && !SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli)
            {
                Decimal QuantitaCalcolata = SelectedItem.RigaOrdine.QuantitaImputata - GestioneDocumento.GetImballoMinimo(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine);
                if (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine, QuantitaCalcolata, null) == ControlloQuantitaInseritaReturnValues.NessunProblema)
                {
                    SelectedItem.RigaOrdine.QuantitaImputata = QuantitaCalcolata;
                    lock (_sync)
                    {
                        if (!_isFirstCall)
                        {
                            _tokenSource.Cancel();
                        }

                        _isFirstCall = false;
                    }
                    _tokenSource = new CancellationTokenSource();
                    try
                    {
                        await Task.Run(async () =>
                        {
                            await Task.Delay(300, _tokenSource.Token);
                        }, _tokenSource.Token);
                    }
                    catch (TaskCanceledException) { }

                    ModificaQuantita(sender.RigaOrdine, sender.RigaOrdine.QuantitaImputata);

                    lock (_sync)
                    {
                        _isFirstCall = true;
                    }
                }
                else
                {
                    ModificaQuantita(SelectedItem.RigaOrdine, QuantitaCalcolata);
                }
            }
        }
        /// <summary>
        /// Deletes one line after a confirmation. The confirm action reads SelectedItem when it
        /// runs, not when the popup opens. It shows the loading popup for the delete and reload and
        /// refreshes totals and search results.
        /// </summary>
        void RigaOrdine_EliminaClicked(RigaOrdineCarrelloViewModel sender)
        {
            SelectedItem = sender;
            AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("CarrelloArticoli.Attenzione"), TranslateHelper.GetLabel("CarrelloArticoli.ConfermiLaCancellazioneDelleRigheSel"), TranslateHelper.GetLabel("CarrelloArticoli.Annulla"), TranslateHelper.GetLabel("CarrelloArticoli.Conferma"), 250, 400);
            PopUpManager.OpenPopUp(pop);
            pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            pop.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();
                RigaOrdine rigaOrdine = this.SelectedItem.RigaOrdine;
                PopUpManager.OpenPopUpCaricamento(String.Empty);
                await Task.Delay(250);
                RigaPromozioneXVisualizzazione RigaPromoCella = GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, rigaOrdine);
                // As in the multi-delete, PromozioneGratisX1 lines are deleted without first
                // detaching the promotion.
                if (RigaPromoCella != null && RigaPromoCella.testata.TipoPromozione == TipoTestataPromozione.PromozioneGratisX1)
                {
                    GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);
                }
                else
                {
                    GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this.TestataOrdine, RigaPromoCella, rigaOrdine);
                    GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);
                }

                this.SelectedItem = null;
                CaricaListaCompletaCarrello(false);
                Xamarin.Forms.MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", ConversationId));
                Xamarin.Forms.MessagingCenter.Send(string.Empty, string.Format("AzzeraRisultatiRicercaArticolo_{0}", ConversationId));
                PopUpManager.ClosePopUpCaricamento();
            });
        }
        /// <summary>
        /// Runs a series of guards and then opens one of three popups. Articles in the exception
        /// state do nothing. The packaging tab does nothing for size, colour or new-article lines.
        /// The discount tab does nothing for a blocked net price or a new-article line, and only
        /// alerts when the line has a promotion.
        /// </summary>
        void RigaOrdine_ScontiImballiPressed(RigaOrdineCarrelloViewModel sender, Boolean isApertoTabImballi)
        {
            SelectedItem = sender;
            if (SelectedItem.RigaOrdine.art.CodiceStatoArticolo == GestioneParametri.CodiceArticoloInStatoEccezione(Ambiente.ambienteCorrente))
            {
                return;
            }

            if (isApertoTabImballi && (SelectedItem.RigaOrdine.art.IsGestitoAColori || SelectedItem.RigaOrdine.art.IsGestitoATaglie || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli))
            {
                return;
            }

            if (!isApertoTabImballi && ((SelectedItem.RigaOrdine.PrezzaturaImputata.IsPrezzoNetto && Ambiente.ambienteCorrente.ParametriDAL.IsBloccoScontiConPrezzoNettoRigaOrdine) || SelectedItem.RigaOrdine.art.IsUsatoXCodificaNuoviArticoli))
            {
                return;
            }

            if (!isApertoTabImballi && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(SelectedItem.RigaOrdine.CodicePromozione) == true)
            {
                PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("CarrelloArticoli.Attenzione"), TranslateHelper.GetLabel("CarrelloArticoli.MessaggioScontiBloccatiPerPromoInserita"), TranslateHelper.GetLabel("CarrelloArticoli.Ok"), 400, 250);
                return;
            }

            // Lines without packaging that allow decimal quantities get a number keypad on the
            // packaging tab. A gift line gets it only when the free-gift parameter allows it.
            // Otherwise it falls through to the checks below.
            if (GestioneDocumento.IsRigaOrdineSenzaImballiConQuantitaDecimali(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine) && isApertoTabImballi)
            {
                if (SelectedItem.RigaOrdine.IsRigaOmaggio == false || (SelectedItem.RigaOrdine.IsRigaOmaggio && Ambiente.ambienteCorrente.ParametriDAL.IsOmaggioLibero))
                {
                    TastierinoPopUpViewModel popQuantita = new TastierinoPopUpViewModel(SelectedItem.RigaOrdine.QuantitaImputata, true, 400, 400);
                    PopUpManager.OpenPopUp(popQuantita);
                    popQuantita.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    popQuantita.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        Decimal nuovaQuantita = popQuantita.NumberResult;
                        ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
                    });
                    return;
                }
            }

            // null means free access (Libero), true means discounts and packaging, and false means
            // discounts only.
            Boolean? boolScontOImball = GestioneDocumento.GetApplicabilitaScontiImballi(Ambiente.ambienteCorrente, TestataOrdine, SelectedItem.RigaOrdine);
            var tipoAccessoPanel = boolScontOImball.HasValue ? (boolScontOImball.Value ? ScontiAndImballiViewModel.TypeScontiImballi.ScontiImballi : ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti) : ScontiAndImballiViewModel.TypeScontiImballi.Libero;

            // On the packaging tab, when access is not discounts-only and the packaging keypad is
            // enabled, a package-aware keypad replaces the full panel. Its result goes through
            // ModificaQuantita.
            if (isApertoTabImballi && tipoAccessoPanel != ScontiAndImballiViewModel.TypeScontiImballi.SoloSconti && GestioneParametri.IsAbilitatoUtilizzoTastierinoXImballi(Ambiente.ambienteCorrente))
            {
                TastierinoXImballiPopUpViewModel popQuantita = new TastierinoXImballiPopUpViewModel(SelectedItem.RigaOrdine, 450, 450);
                PopUpManager.OpenPopUp(popQuantita);
                popQuantita.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                popQuantita.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();

                    Decimal nuovaQuantita = popQuantita.InputNumber;
                    ModificaQuantita(SelectedItem.RigaOrdine, nuovaQuantita);
                    RaisePropertyChanged("IsMenoVisible");
                });
                return;
            }

            {
                // The panel edits a clone, so closing it leaves the row unchanged. The clone also
                // gets the minimum-price list info for the order's pricing date and payment
                // currency.
                RigaOrdine rigaOrdine = SelectedItem.RigaOrdine.Clone() as RigaOrdine;
                rigaOrdine.InfoListinoXPrezzoMinimo = GestioneListino.GetListinoXPrezzoMinimo(Ambiente.ambienteCorrente, rigaOrdine.art, this.TestataOrdine.DataPrezzatura, this.TestataOrdine.PagamentoDoc.ValutaModalitaDiPagamento);
                ScontiAndImballiViewModel pop = new ScontiAndImballiViewModel(TestataOrdine, rigaOrdine, tipoAccessoPanel, isApertoTabImballi, 750, 600);
                PopUpManager.OpenPopUp(pop);
                pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                pop.ConfirmCommand = new Command(() =>
                {
                    // Confirming swaps the edited clone in as the row's line, reloads its
                    // promotion display and saves it. It then asks the cell to resize before
                    // closing the popup.
                    SelectedItem.RigaOrdine = pop.RigaOrdine;
                    SelectedItem.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, this._articoliInPromozioneDisponibili);

                    this.SalvaRigaOrdineSuDatabase(pop.RigaOrdine, null);
                    MessagingCenter.Send<RigaOrdineViewModelBase>(this.SelectedItem, string.Format("ForceUpdateCellSize_{0}", ConversationId));
                    PopUpManager.ClosePopUp();
                });
            }
        }

        /// <summary>
        /// Checks the quantity again. For NessunProblema it sets the quantity, recalculates
        /// pricing, refreshes the selected row's price, graphics and promotion, saves, and returns
        /// without an alert. QuantitaNonDisponibile does the same save and then alerts. Other
        /// results leave the line unchanged and show an alert whose title matches the article
        /// state. The refresh works on SelectedItem, so callers select the line's row before
        /// calling.
        /// </summary>
        void ModificaQuantita(RigaOrdine rigaOrdine, Decimal nuovaQuantita)
        {
            String titolo = String.Empty;
            String messaggio = String.Empty;
            switch (GestioneDocumento.ControlloQuantitaInserita(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine, nuovaQuantita, null))
            {
                case ControlloQuantitaInseritaReturnValues.NessunProblema:
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, rigaOrdine);
                    SelectedItem.LoadPrezzaturaRigaOrdine();
                    SelectedItem.LoadVisibilitaDisegnoGrafico();
                    SelectedItem.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, this._articoliInPromozioneDisponibili);
                    SalvaRigaOrdineSuDatabase(rigaOrdine, null);
                    return;
                case ControlloQuantitaInseritaReturnValues.QuantitaNonDisponibile:
                    rigaOrdine.QuantitaImputata = nuovaQuantita;
                    GestioneDocumento.RicalcolaPrezzaturaDaRigaOrdine(Ambiente.ambienteCorrente, this.TestataOrdine, rigaOrdine);
                    SelectedItem.LoadPrezzaturaRigaOrdine();
                    SelectedItem.LoadVisibilitaDisegnoGrafico();
                    SelectedItem.LoadPromozioneRigaOrdine(TestataOrdine, _promozioniDisponibili, this._articoliInPromozioneDisponibili);
                    SalvaRigaOrdineSuDatabase(rigaOrdine, null);

                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.Attenzione");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.QuantitaIncompatibileConLaPromo:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.Attenzione");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.LaQuantitaInseritaNonECOmpatibileConLaPromoSelDIsattPromPerInserireNuovaQuant");
                    break;
                case ControlloQuantitaInseritaReturnValues.RigaPromoConAnomalie:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.Attenzione");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.LaPromoPresentaAnomalie");
                    break;
                case ControlloQuantitaInseritaReturnValues.StatoArticoloInEsaurimentoScorta:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.ArticoloInEsaurimentoScorta");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.StatoArticoloNuovo:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.ArticoloNuovo");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.StatoArticoloStagionale:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.ArticoloStagionale");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.QuantitaInseritaMaggioreDellaDisp");
                    break;
                case ControlloQuantitaInseritaReturnValues.StatoArticoloPrenotazione:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.ArticoloSuPrenotazione");
                    messaggio = TranslateHelper.GetLabel("v.QuantitaInseritaMaggioreDellaDisp");
                    break;
                default:
                    titolo = TranslateHelper.GetLabel("CarrelloArticoli.Attenzione");
                    messaggio = TranslateHelper.GetLabel("CarrelloArticoli.QuantitaInseritaMaggioreDellaDisp");
                    break;
            }

            PopUpManager.OpenAlertPopUp(titolo, messaggio, TranslateHelper.GetLabel("CarrelloArticoli.Ok"), 400, 250);
        }
        /// <summary>
        /// When no promotion is passed but the line has a promotion code, the applied promotion is
        /// taken from the row with the same IdRiga. That needs DatabaseCartItems loaded, and the
        /// lookup yields null when no row matches. Size/colour sublines are read if missing and the
        /// quantity is not zero. A promotion that totals quantity per single colour and size sends
        /// the line to the split method. Every path ends by refreshing totals.
        /// </summary>
        public void SalvaRigaOrdineSuDatabase(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione promoApplicata = null)
        {
            if (promoApplicata == null && !String.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione))
            {
                promoApplicata = DatabaseCartItems.FirstOrDefault(r => r.RigaOrdine.IdRiga == rigaOrdine.IdRiga)?.PromoApplicata;
            }

            if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
            {
                // Sublines are fetched only when the list is missing or empty and the quantity is
                // not zero, so a zeroed line is saved without them.
                if ((rigaOrdine.listaRigheTagliaColore == null || !rigaOrdine.listaRigheTagliaColore.Any()) && rigaOrdine.QuantitaImputata != 0)
                {
                    rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                }
            }

            if (rigaOrdine.listaRigheTagliaColore != null && promoApplicata != null && promoApplicata.testata.IsTotaleQtaSuSingoloColoreETaglia)
            {
                InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(rigaOrdine, promoApplicata);
            }
            else
            {
                Int32 idRiga = rigaOrdine.IdRiga;
                // insert is false here, unlike the list variants below, which
                // pass true only for new lines (id 0).
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, this.TestataOrdine, ref idRiga, promoApplicata, insert: false);
                // The id coming back from the save is written onto the line so later saves update
                // the same record.
                rigaOrdine.IdRiga = idRiga;
            }

            MessagingCenter.Send(String.Empty, string.Format("UpdateTotaliDocumento_{0}", ConversationId));
        }

        /// <summary>
        /// Saves a batch without promotions. Any promotion code and promotion row id are cleared
        /// first. Lines with IdRiga 0 are inserted and the new id is written back. Totals are
        /// refreshed once at the end, not per line.
        /// </summary>
        public void SaveListaRigaOrdineSuDatabaseNoPromo(List<RigaOrdine> listaRighe)
        {
            foreach (RigaOrdine rigaOrdine in listaRighe)
            {
                if (!String.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione))
                {
                    rigaOrdine.CodicePromozione = null;
                    rigaOrdine.IdRigaPromozione = null;
                }

                if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                {
                    if ((rigaOrdine.listaRigheTagliaColore == null || !rigaOrdine.listaRigheTagliaColore.Any()) && rigaOrdine.QuantitaImputata != 0)
                    {
                        rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                    }
                }

                Int32 idRiga = rigaOrdine.IdRiga;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, this.TestataOrdine, ref idRiga, null, insert: idRiga == 0);
                rigaOrdine.IdRiga = idRiga;
            }

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", ConversationId));
        }

        /// <summary>
        /// Batch version of SalvaRigaOrdineSuDatabase. Each tuple pairs a line with its promotion.
        /// A missing promotion is looked up from the rows, lines with IdRiga 0 are inserted, and
        /// totals are refreshed once after the loop.
        /// </summary>
        public void SaveListaRigaOrdineSuDatabase(List<Tuple<RigaOrdine, RigaPromozioneXVisualizzazione>> listaRighe)
        {
            foreach (Tuple<RigaOrdine, RigaPromozioneXVisualizzazione> tuple in listaRighe)
            {
                RigaOrdine rigaOrdine = tuple.Item1;
                RigaPromozioneXVisualizzazione promoApplicata = tuple.Item2;
                if (promoApplicata == null && !String.IsNullOrWhiteSpace(rigaOrdine.CodicePromozione))
                {
                    promoApplicata = DatabaseCartItems.FirstOrDefault(r => r.RigaOrdine.IdRiga == rigaOrdine.IdRiga)?.PromoApplicata;
                }

                if (rigaOrdine.art.IsGestitoATaglie || rigaOrdine.art.IsGestitoAColori)
                {
                    if ((rigaOrdine.listaRigheTagliaColore == null || !rigaOrdine.listaRigheTagliaColore.Any()) && rigaOrdine.QuantitaImputata != 0)
                    {
                        rigaOrdine.listaRigheTagliaColore = Ambiente.ambienteCorrente.DocumentoDAL.GetRighe(false, TestataOrdine.IDElaborazione, 1, null, 0, false, null, true, rigaOrdine.IdRiga);
                    }
                }

                if (rigaOrdine.listaRigheTagliaColore != null && promoApplicata != null && promoApplicata.testata.IsTotaleQtaSuSingoloColoreETaglia)
                {
                    InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(rigaOrdine, promoApplicata);
                }
                else
                {
                    Int32 idRiga = rigaOrdine.IdRiga;
                    GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdine, this.TestataOrdine, ref idRiga, promoApplicata, insert: idRiga == 0);
                    rigaOrdine.IdRiga = idRiga;
                }
            }

            MessagingCenter.Send(string.Empty, string.Format("UpdateTotaliDocumento_{0}", ConversationId));
        }

        /// <summary>
        /// Splits a size/colour line under a promotion that counts quantity per single size and
        /// colour. Whole default packages of each child go to a new promotional line. The remainder
        /// of each child goes to a new line without the promotion at list price. The original line
        /// is then removed and the two new lines inserted. Example: default package 6 and a child
        /// of 14 gives 12 under the promotion and 2 at standard price. A child of 5 goes entirely
        /// to the standard line.
        /// </summary>
        private void InsertRigaOrdineConTotaleQtaSuSingoloColoreETaglia(RigaOrdine rigaOrdine, RigaPromozioneXVisualizzazione promoApplicata)
        {
            RigaOrdine rigaOrdineCommercialePerPromo = rigaOrdine.Clone() as RigaOrdine;
            rigaOrdineCommercialePerPromo.listaRigheTagliaColore = new List<RigaOrdine>();
            RigaOrdine rigaOrdineStandard = rigaOrdine.Clone() as RigaOrdine;
            rigaOrdineStandard.listaRigheTagliaColore = new List<RigaOrdine>();
            // The standard-side clone loses its promotion, is repriced from the list at today's
            // date and gets a new commission tier. Its children are rebuilt below from the
            // remainders only.
            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this._testataOrdine, promoApplicata, rigaOrdineStandard);
            rigaOrdineStandard.CodicePromozione = null;
            rigaOrdineStandard.IdRigaPromozione = null;
            rigaOrdineStandard.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaOrdineStandard.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, rigaOrdineStandard.QuantitaImputata, true, _testataOrdine.IVATestata, _testataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
            rigaOrdineStandard.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, _testataOrdine, rigaOrdineStandard, Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);

            // Without a default package the divisor is 1, so the whole part of each integer child
            // quantity goes to the promotional line and nothing is left over.
            Decimal qtaXImballoDefault = GestioneArticolo.GetImballoDiDefault(Ambiente.ambienteCorrente, rigaOrdine.art)?.QtaXImballo ?? 1;
            foreach (RigaOrdine rigaTC in rigaOrdine.listaRigheTagliaColore)
            {
                Decimal qtaInteraDaIsolare = Math.Floor(rigaTC.QuantitaImputata / qtaXImballoDefault);
                Decimal qtaResiduaDaIsolare = Math.Floor(rigaTC.QuantitaImputata % qtaXImballoDefault);
                if (qtaInteraDaIsolare > 0)
                {
                    RigaOrdine rigaCommercialeInteraTC = rigaTC.Clone() as RigaOrdine;
                    // IdRiga 0 makes each child clone a new record, separate from the original
                    // child it was copied from.
                    rigaCommercialeInteraTC.IdRiga = 0;
                    rigaCommercialeInteraTC.QuantitaImputata = qtaInteraDaIsolare * qtaXImballoDefault;
                    rigaOrdineCommercialePerPromo.listaRigheTagliaColore.Add(rigaCommercialeInteraTC);
                }

                if (qtaResiduaDaIsolare > 0)
                {
                    RigaOrdine rigaStandardResiduaTC = rigaTC.Clone() as RigaOrdine;
                    rigaStandardResiduaTC.IdRiga = 0;
                    GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, this._testataOrdine, promoApplicata, rigaStandardResiduaTC);
                    rigaStandardResiduaTC.CodicePromozione = null;
                    rigaStandardResiduaTC.IdRigaPromozione = null;
                    rigaStandardResiduaTC.PrezzaturaImputata = GestioneListino.GetPrezzatura(Ambiente.ambienteCorrente, rigaStandardResiduaTC.art, _testataOrdine.ClienteDoc, _testataOrdine.IndirizzoDoc, _testataOrdine.PagamentoDoc, DateTime.Now, rigaStandardResiduaTC.QuantitaImputata, true, _testataOrdine.IVATestata, _testataOrdine.ContrattoApplicato, null, _testataOrdine.GrigliaScontiTestata);
                    rigaStandardResiduaTC.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente.ambienteCorrente, this._testataOrdine, rigaStandardResiduaTC, Ambiente.ambienteCorrente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione);
                    rigaStandardResiduaTC.QuantitaImputata = qtaResiduaDaIsolare;
                    rigaOrdineStandard.listaRigheTagliaColore.Add(rigaStandardResiduaTC);
                }
            }

            // The original line's promotion is detached and the line deleted before the
            // replacements are written, so only the split lines remain.
            GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine), rigaOrdine);
            GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);

            // Each parent's quantity is the sum of its children. A side whose sum is 0 is not
            // inserted, so a cart where every child fits whole packages gets no standard line.
            rigaOrdineCommercialePerPromo.QuantitaImputata = rigaOrdineCommercialePerPromo.listaRigheTagliaColore.Sum(i => i.QuantitaImputata);
            if (rigaOrdineCommercialePerPromo.QuantitaImputata > 0)
            {
                int idRigaReturnDA = 0;
                // The id starts at 0 and insert is true, so each side is written
                // as a brand-new line.
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineCommercialePerPromo, this.TestataOrdine, ref idRigaReturnDA, promoApplicata, insert: true);
            }

            rigaOrdineStandard.QuantitaImputata = rigaOrdineStandard.listaRigheTagliaColore.Sum(i => i.QuantitaImputata);
            if (rigaOrdineStandard.QuantitaImputata > 0)
            {
                int idRigaReturnDA = 0;
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, rigaOrdineStandard, this.TestataOrdine, ref idRigaReturnDA, null, insert: true);
            }
        }

        /// <summary>
        /// Detaches the promotion and deletes each line. It neither reloads the cart nor refreshes
        /// totals, so callers must do both.
        /// </summary>
        public void DeleteListaRigaOrdineSuDatabase(List<RigaOrdine> listaRighe)
        {
            foreach (RigaOrdine rigaOrdine in listaRighe)
            {
                RigaPromozioneXVisualizzazione RigaPromoCella = GestioneDocumento.GetRigaPromozioneDaRigaOrdine(Ambiente.ambienteCorrente, TestataOrdine, rigaOrdine);
                GestioneDocumento.EliminaPromozioneDiRiga(Ambiente.ambienteCorrente, TestataOrdine, RigaPromoCella, rigaOrdine);
                GestioneDocumento.DeleteRighe(Ambiente.ambienteCorrente, rigaOrdine.IDElaborazione, rigaOrdine.ProgressivoElaborazione, rigaOrdine.IdRiga);
            }
        }
        #endregion

        #region Filter Managment
        private Boolean _isVisibileFiltro;
        private String _searchCriteria;

        /// <summary>
        /// Each read creates a new Command around the same private method, so bindings get a fresh
        /// instance on every get.
        /// </summary>
        public Command SearchCommand
        {
            get
            {
                return new Command(SearchFilter);
            }
        }
        public Command ClearManualFilterCommand
        {
            get
            {
                return new Command(ClearManualFilter);
            }
        }
        public Command OpenSelettoreTipoFiltroCommand
        {
            get
            {
                return new Command(OpenSelettoreTipoFiltro);
            }
        }
        public Boolean IsVisibileFiltro
        {
            get { return this._isVisibileFiltro; }
            set
            {
                this._isVisibileFiltro = value;
                this.RaisePropertyChanged("IsVisibileFiltro");
            }
        }
        public String SearchCriteria
        {
            get { return this._searchCriteria; }
            set
            {
                this._searchCriteria = value;
                this.RaisePropertyChanged("SearchCriteria");
            }
        }
        public String LabelFilterSpecificValues
        {
            get { return this._labelFilterSpecificValues; }
            set
            {
                this._labelFilterSpecificValues = value;
                this.RaisePropertyChanged("LabelFilterSpecificValues");
            }
        }

        /// <summary>
        /// Makes every row visible, applies the text filter and the type filter, and rebuilds the
        /// filtered list. It then writes the count as "visible / total" when they differ, for
        /// example 12 of 40 gives "12 / 40", and just "40" when all rows are visible.
        /// </summary>
        private void SearchFilter()
        {
            this.SelectedItem = null;
            this._pageFilteredCart = 0;
            ClearFilteredCartItems();
            StatoPannello = StatePanel.Caricamento;

            // Visibility is reset before filtering, because SetFiltroListaGrafica only ever turns
            // rows off.
            DatabaseCartItems.ForEach(i => i.IsVisible = true);
            SetFiltroListaGrafica();

            if (Device.RuntimePlatform == "iOS")
            {
                FilteredCartItems = new ObservableCollection<RigaOrdineCarrelloViewModel>(
                    from i in DatabaseCartItems
                    where i.IsVisible
                    select i);
            }
            else
            {
                (from i in DatabaseCartItems where i.IsVisible select i).ForEach(i => FilteredCartItems.Add(i));
            }

            Int32 count = DatabaseCartItems.Count(i => i.IsVisible);
            Int32 countTotale = DatabaseCartItems.Count;
            FilteredCartCount = count != countTotale ? count.ToString("#,0") + " / " + countTotale.ToString("#,0") : countTotale.ToString("#,0");
            StatoPannello = count != 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }
        /// <summary>
        /// Clearing the text keeps the chosen filter type, so the type filter still applies after
        /// the search runs again.
        /// </summary>
        private void ClearManualFilter()
        {
            this.SearchCriteria = String.Empty;
            SearchFilter();
        }
        /// <summary>
        /// Resets the search text, the filter type and its label, and shows every row. Unlike
        /// SearchFilter it does not call SetFiltroListaGrafica.
        /// </summary>
        private void ClearFilter()
        {
            this.SelectedItem = null;
            ResetFilterReferences();
            this._pageFilteredCart = 0;
            ClearFilteredCartItems();
            StatoPannello = StatePanel.Caricamento;

            DatabaseCartItems.ForEach(i => i.IsVisible = true);

            if (Device.RuntimePlatform == "iOS")
            {
                FilteredCartItems = new ObservableCollection<RigaOrdineCarrelloViewModel>(this.DatabaseCartItems);
            }
            else
            {
                DatabaseCartItems.ForEach(i => FilteredCartItems.Add(i));
            }

            Int32 count = DatabaseCartItems.Count(i => i.IsVisible);
            Int32 countTotale = DatabaseCartItems.Count;
            FilteredCartCount = count != countTotale ? count.ToString("#,0") + " / " + countTotale.ToString("#,0") : countTotale.ToString("#,0");
            StatoPannello = count != 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;
        }

        private void OpenSelettoreTipoFiltro()
        {
            // Code "1" (promotions) is added only when promotion management is enabled. Sorting by
            // code puts it second, after "0".
            List<CoppiaValori> listaValoriFiltrati = new List<CoppiaValori>() {
                new CoppiaValori("0", "Visualizza tutti") ,
                new CoppiaValori("2", "Disponibilità < Ordinato"),
                new CoppiaValori("3", "Disponibilità => Ordinato")
                };

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePromozioni)
            {
                listaValoriFiltrati.Add(new CoppiaValori("1", "Articoli con promo"));
            }

            listaValoriFiltrati = listaValoriFiltrati.OrderBy(i => i.Codice).ToList();

            // The option matching the current filter type is pre-selected. FirstOrDefault gives
            // null when that type is not in the list.
            CoppiaValori valoreDefault = listaValoriFiltrati.FirstOrDefault(i => i.Codice == this._typeFilterSpecific);
            ListaGenericaPopUpViewModel pop = new ListaGenericaPopUpViewModel("Filtro Valori", listaValoriFiltrati, valoreDefault, 450, 500);
            PopUpManager.OpenPopUp(pop);
            pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            pop.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                CoppiaValori coppiaValoriSelezionati = pop.ItemSelezionato;
                this._typeFilterSpecific = coppiaValoriSelezionati.Codice;
                this.LabelFilterSpecificValues = coppiaValoriSelezionati.Descrizione;
                SearchFilter();
            });
        }

        /// <summary>
        /// Each search term must match at least one of six article fields, and all terms must match
        /// for the row to stay visible. Example: "abc 12" keeps a row only if some field contains
        /// "ABC" and some field contains "12" after the regex clean-up. The type filter then
        /// narrows the rows further and never shows a hidden row again.
        /// </summary>
        private void SetFiltroListaGrafica()
        {
            if (!String.IsNullOrEmpty(SearchCriteria))
            {
                var arrayMacroFiltri = GestioneUtility.GetSplitFilterStandard(SearchCriteria, out Regex rex);
                foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems)
                {
                    arrayMacroFiltri.ForEach(i => cell.IsVisible = cell.IsVisible && ((!String.IsNullOrEmpty(cell.RigaOrdine.art.Codice) && rex.Replace(cell.RigaOrdine.art.Codice, "").ToUpper().Contains(i)) ||
                                                                                                                                 (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceRiferimentoXVarianti) && rex.Replace(cell.RigaOrdine.art.CodiceRiferimentoXVarianti, "").ToUpper().Contains(i)) ||
                                                                                                                                 (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceArticoloCliente) && rex.Replace(cell.RigaOrdine.art.CodiceArticoloCliente, "").ToUpper().Contains(i)) ||
                                                                                                                                 (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceEsterno) && rex.Replace(cell.RigaOrdine.art.CodiceEsterno, "").ToUpper().Contains(i)) ||
                                                                                                                                 (!String.IsNullOrEmpty(cell.RigaOrdine.art.CodiceBarcode) && rex.Replace(cell.RigaOrdine.art.CodiceBarcode, "").ToUpper().Contains(i)) ||
                                                                                                                                 (!String.IsNullOrEmpty(cell.RigaOrdine.art.Descrizione) && rex.Replace(cell.RigaOrdine.art.Descrizione, "").ToUpper().Contains(i))));
                }
            }

            if (this._typeFilterSpecific != "0")
            {
                switch (this._typeFilterSpecific)
                {
                    case "1": //articoli in promo
                        DatabaseCartItems.ForEach(i =>
                        {
                            // Keeps only rows that have a promotion applied.
                            i.IsVisible = i.IsVisible && (i.IsPromoApplicataSuRiga);
                        });
                        break;
                    case "2": //disponibilita sotto ordinato
                        DatabaseCartItems.ForEach(i =>
                        {
                            // Example: availability 4 and 10 ordered keeps the row under "2" and
                            // hides it under "3". With 10 available and 10 ordered the row is kept
                            // under "3".
                            i.IsVisible = i.IsVisible && (i.RigaOrdine.Disponibilita < i.RigaOrdine.QuantitaImputata);
                        });
                        break;
                    case "3": //disponibilita sopra ordinato
                        DatabaseCartItems.ForEach(i =>
                        {
                            i.IsVisible = i.IsVisible && (i.RigaOrdine.Disponibilita >= i.RigaOrdine.QuantitaImputata);
                        });
                        break;
                    case "5": //disponibiltia sotto ordinato con promo
                        DatabaseCartItems.ForEach(i =>
                        {
                            i.IsVisible = i.IsVisible && (i.IsPromoApplicataSuRiga && i.RigaOrdine.Disponibilita < i.RigaOrdine.QuantitaImputata);
                        });
                        break;
                    case "6":
                        DatabaseCartItems.ForEach(i =>
                        {
                            i.IsVisible = i.IsVisible && (i.IsPromoApplicataSuRiga && i.RigaOrdine.Disponibilita == i.RigaOrdine.QuantitaImputata);
                        });
                        break;
                    case "7":
                        DatabaseCartItems.ForEach(i =>
                        {
                            i.IsVisible = i.IsVisible && (i.IsPromoApplicataSuRiga && i.RigaOrdine.Disponibilita < i.RigaOrdine.QuantitaImputata);
                        });
                        break;
                }
            }
        }

        /// <summary>
        /// Restores the defaults used at construction: empty text, type "0" and the "show all"
        /// label.
        /// </summary>
        private void ResetFilterReferences()
        {
            this.SearchCriteria = String.Empty;

            this._typeFilterSpecific = "0";
            this.LabelFilterSpecificValues = "Visualizza tutti gli articoli";
        }

        public void SetVisibilityFilterBar()
        {
            // When a filter is active (search text while the bar is open, or any type other than
            // "0"), closing asks for confirmation, then hides the bar and clears the filter. With
            // no active filter the bar is simply toggled.
            if ((IsVisibileFiltro && !String.IsNullOrWhiteSpace(SearchCriteria)) || this._typeFilterSpecific != "0")
            {
                AlertPopUpViewModel pop = new AlertPopUpViewModel(TranslateHelper.GetLabel("ListaStatisticaClienti.Attenzione"), TranslateHelper.GetLabel("ListaStatisticaClienti.MessaggioChiusuraFiltro"), TranslateHelper.GetLabel("ListaStatisticaClienti.Annulla"), TranslateHelper.GetLabel("ListaStatisticaClienti.Conferma"), 250, 400);
                PopUpManager.OpenPopUp(pop);
                pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                pop.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    IsVisibileFiltro = false;
                    ClearFilter();
                });
            }
            else
            {
                IsVisibileFiltro = !IsVisibileFiltro;
            }
        }

        #endregion
        #region Collegamenti
        private PannelloCollegamentiArticoloViewModel _collegamentiModel;
        public PannelloCollegamentiArticoloViewModel CollegamentiModel
        {
            get
            {
                return this._collegamentiModel;
            }
            set
            {
                this._collegamentiModel = value;
                this.RaisePropertyChanged("CollegamentiModel");
            }
        }
        #endregion
        #region Gestione Multipla Righe
        public Command SetModificaMultipla { get; set; }
        public Command SelezionaTutti { get; set; }
        public Command ShowGestione { get; set; }
        private bool _isGestioneMultipla;
        /// <summary>
        /// Setting this unchecks every row and switches its multi-edit mode, even when the value is
        /// unchanged. It needs DatabaseCartItems loaded.
        /// </summary>
        public bool IsGestioneMultipla
        {
            get
            {
                return _isGestioneMultipla;
            }
            set
            {
                this._isGestioneMultipla = value;
                RaisePropertyChanged("IsGestioneMultipla");

                foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems)
                {
                    cell.IsActiveModificaMultipla = value;
                    cell.IsRowChecked = false;
                }
            }
        }
        private bool _isSelezionaTutti;
        public bool IsSelezionaTutti
        {
            get { return this._isSelezionaTutti; }
            set
            {
                this._isSelezionaTutti = value;
                this.RaisePropertyChanged("IsSelezionaTutti");
                this.RaisePropertyChanged("LabelSelezionaTutti");
                // Checks or unchecks every row, including rows hidden by the filter. Each row's
                // change then raises IsCheckedAnyRow and IsVisibleGestioneMultipla through the
                // handler set up in CreaRigaOrdine.
                DatabaseCartItems.ForEach(r => r.IsRowChecked = value);
            }
        }
        public String LabelSelezionaTutti
        {
            get
            {
                return !this.IsSelezionaTutti ? TranslateHelper.GetLabel("CarrelloArticoli.SelezionaTutti") : TranslateHelper.GetLabel("CarrelloArticoli.DeselezionaTutti");
            }
        }
        public Boolean IsCheckedAnyRow
        {
            get
            {
                // Computed on each read. It is refreshed through the PropertyChanged raised from
                // the row handler.
                return DatabaseCartItems.Any(r => r.IsRowChecked);
            }
        }
        public bool IsVisibleGestioneMultipla
        {
            get
            {
                // Shown only when bulk discount editing is enabled and more than one row is
                // checked. With one checked row it stays hidden.
                return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataModificaScontiMassiva ? DatabaseCartItems.Count(r => r.IsRowChecked) > 1 : false;
            }
        }
        #endregion

        #region Pagination
        public Command<RigaOrdineCarrelloViewModel> NextPage { get; set; }
        public Command<RigaOrdineCarrelloViewModel> NextPageFilter { get; set; }

        private StatePanel _statoPannello;
        public StatePanel StatoPannello
        {
            get { return this._statoPannello; }
            set
            {
                this._statoPannello = value;
                this.RaisePropertyChanged("StatoPannello");
            }
        }

        private Int32 _pageCarrellino;
        /// <summary>
        /// Page counter used as the skip offset when SetRigaCarrelloSelezionataDaFuori fills the
        /// filtered list. Every reload and filter resets it to 0.
        /// </summary>
        private Int32 _pageFilteredCart;
        private Int32 _totalCartCount;
        public Int32 TotalCartCount
        {
            get
            {
                return this._totalCartCount;
            }
            set
            {
                this._totalCartCount = value;
                this.RaisePropertyChanged("TotalCartCount");
            }
        }
        private String _filteredCartCount;
        public String FilteredCartCount
        {
            get
            {
                return this._filteredCartCount;
            }
            set
            {
                this._filteredCartCount = value;
                this.RaisePropertyChanged("FilteredCartCount");
            }
        }
        #endregion

        /// <summary>
        /// Reads the recent-lines count from the order settings. When the value does not parse, the
        /// count becomes 10 and the label change is raised.
        /// </summary>
        public void SetParemetriImpostazioniOrdine()
        {
            if (!Int32.TryParse(GestioneUtility.GetTipoFromCodice_ImpostazioniOrdine(Ambiente.ambienteCorrente, "NumeroRigheXCarrellino"), out _parametroNumeroRigheCarrellino))
            {
                _parametroNumeroRigheCarrellino = 10;
                RaisePropertyChanged("LabelUltimiInseriti");
            }
        }

        #region Gestione TagliaColore e Promo
        public NuovoGestioneTagliaColoreEPromozioniViewModel TagliaColoreViewModel
        {
            get { return this._tagliaColoreCarrelloModel; }
            set
            {
                this._tagliaColoreCarrelloModel = value;
                this.RaisePropertyChanged("TagliaColoreViewModel");
            }
        }
        private readonly PannelloPromozioniViewModel _promozioniCarrelloViewModel;
        private NuovoGestioneTagliaColoreEPromozioniViewModel _tagliaColoreCarrelloModel;
        #endregion
        #region Carrello Laterale
        public GestionePannelloTagliaColoreEPromoViewModel OldPanelTCePromoCarrello
        {
            get { return this._oldPanelTCePromoCarrello; }
            set
            {
                this._oldPanelTCePromoCarrello = value;
                this.RaisePropertyChanged("OldPanelTCePromoCarrello");
            }
        }

        private CarrelloLateralViewModel _carrelloLateralViewModel;
        private GestionePannelloTagliaColoreEPromoViewModel _oldPanelTCePromoCarrello;
        public CarrelloLateralViewModel CarrelloLateralViewModel
        {
            get { return this._carrelloLateralViewModel; }
            set
            {
                this._carrelloLateralViewModel = value;
                this.RaisePropertyChanged("CarrelloLateralViewModel");
            }
        }
        #endregion

        //Riga selezionata per il collegamento
        public RigaOrdine RigaOrdineSelezionataXCollegamento;

        #region Data Consegna
        private Boolean _isVisualizzaDataConsegnaSingolaRiga;
        /// <summary>
        /// Stores the flag on every row and forces a rebuild, so the row view models are recreated
        /// from DatabaseRowCollection with the new flag passed to their constructor.
        /// </summary>
        public void ChangeVisualizzazioneDataConsegna(Boolean isVisualizzaDataConsegnaSingolaRiga)
        {
            this._isVisualizzaDataConsegnaSingolaRiga = isVisualizzaDataConsegnaSingolaRiga;
            foreach (RigaOrdineCarrelloViewModel cell in DatabaseCartItems)
            {
                cell.IsVisualizzaDataConsegna = this._isVisualizzaDataConsegnaSingolaRiga;
            }

            this._isLoadDatiGrafici = true;
            LoadDatiGraficiCarrello(null);
        }
        /// <summary>
        /// Hides the current popup and opens the calendar, which checks negative dates and the
        /// delivery-round days for this order. Both buttons close the calendar and show the hidden
        /// popup again. OK passes the chosen DateTime as the event sender, which becomes the line's
        /// delivery date and is saved.
        /// </summary>
        void ChangeDataConsegnaRiga(RigaOrdineCarrelloViewModel rigaOrdineCarrello)
        {
            SelectedItem = rigaOrdineCarrello;
            PopUpManager.HidePopUp();
            PopUpCalendario pop = new PopUpCalendario("DataDiConsegna", SelectedItem.RigaOrdine.DataConsegna, controlloNegativi: true, isAttivoControllGiorniGiroConsegna: true, testata: TestataOrdine) { WidthRequest = 650, HeightRequest = 580 };
            PopUpManager.OpenOldPopUp(pop);
            pop.ClickedOk += (object sender, EventArgs e) =>
            {
                PopUpManager.CloseOldPopUp();
                PopUpManager.ShowPopUp();
                DateTime dataConsegnaSelezionata = (DateTime)sender;
                SelectedItem.RigaOrdine.DataConsegna = dataConsegnaSelezionata;
                SalvaRigaOrdineSuDatabase(SelectedItem.RigaOrdine, null);
            };
            pop.ClickedChiudi += (object sender, EventArgs e) =>
            {
                PopUpManager.CloseOldPopUp();
                PopUpManager.ShowPopUp();
            };
        }
        /// <summary>
        /// Runs only when per-line delivery dates are enabled. It copies the header date onto each
        /// row and writes it straight to the database line by line, without reloading the cart or
        /// refreshing totals.
        /// </summary>
        public void SetDataConsegnaTestata()
        {
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAttivaGestioneDataConsegnaSuSingolaRiga == true)
            {
                foreach (RigaOrdineCarrelloViewModel rigaOrdineView in DatabaseCartItems)
                {
                    rigaOrdineView.RigaOrdine.DataConsegna = TestataOrdine.DataConsegna;
                    Ambiente.ambienteCorrente.DocumentoDAL.UpdateDataConsegnaRiga(TestataOrdine.IDElaborazione, TestataOrdine.ProgressivoElaborazione, rigaOrdineView.RigaOrdine.IdRiga, TestataOrdine.DataConsegna);
                }
            }
        }
        #endregion

        #region Articoli NuovoSet
        void SetNuovoArticolo(RigaOrdineCarrelloViewModel rigaOrdineCarrello)
        {
            SelectedItem = rigaOrdineCarrello;
            // The popup starts from the line's new-article record, quantity and additional
            // descriptions.
            NuovoArticoloPopUpViewModel pop = new NuovoArticoloPopUpViewModel(SelectedItem.RigaOrdine.RigaNuovoArticoloRiferimento, SelectedItem.RigaOrdine.QuantitaImputata, SelectedItem.RigaOrdine.DescrizioniAggiuntive, 550, 550);
            PopUpManager.OpenPopUp(pop);
            pop.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            pop.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                RigaNuovoArticolo rigaNuovoArticoloNuova = pop.GetNuovoArticolo();
                // If the quantity text does not parse, quantita stays 0 and that value is written
                // to the line.
                Decimal.TryParse(pop.LabelQuantity, out Decimal quantita);
                SelectedItem.RigaOrdine.RigaNuovoArticoloRiferimento = rigaNuovoArticoloNuova;
                // The new article's sale price is set on both the standard and the imputed
                // pricing, so resetting to standard pricing keeps that price.
                SelectedItem.RigaOrdine.PrezzaturaStandard.PrezzoInValuta = rigaNuovoArticoloNuova.PrezzoVendita;
                SelectedItem.RigaOrdine.PrezzaturaImputata.PrezzoInValuta = rigaNuovoArticoloNuova.PrezzoVendita;
                SelectedItem.RigaOrdine.art.UM = rigaNuovoArticoloNuova.UM;
                SelectedItem.RigaOrdine.QuantitaImputata = quantita;
                SelectedItem.RigaOrdine.IsRigaConNuovoArticolo = true;
                SelectedItem.RigaOrdine.isRigaOrdineModificata = true;
                SelectedItem.LoadDescrizioneAggiuntiva(pop.GetDescrizioneAggiuntiva());
                SalvaRigaOrdineSuDatabase(SelectedItem.RigaOrdine, null);
                rigaOrdineCarrello.RigaOrdine = SelectedItem.RigaOrdine;
                SelectedItem.LoadArticoloNuovo();
            });
        }
        /// <summary>
        /// Stores the line chosen for an external link and points the links panel at its article,
        /// or at null when the line is null.
        /// </summary>
        public void SetRigaOrdineCollegamentoEsterno(RigaOrdine rigaOrdine)
        {
            this.RigaOrdineSelezionataXCollegamento = rigaOrdine;
            this.CollegamentiModel.Articolo = rigaOrdine?.art;
        }
        #endregion 

        private Boolean _isOrdineDiReso;
        public Boolean IsOrdineDiReso
        {
            get
            {
                return this._isOrdineDiReso;
            }
            set
            {
                this._isOrdineDiReso = value;
                this.RaisePropertyChanged("IsOrdineDiReso");
            }
        }

        /// <summary>
        /// Rebuilds the selected row's note from the delivered documents, newest first, one line
        /// each with date, document key, quantity and net price. Example: a price of 1234.5 prints
        /// as "1,234.50" in an English culture. The note is cleared even when the list is empty.
        /// The line is then saved and the cart reloaded.
        /// </summary>
        public void SettaQuantitaUltimoVendutoSuResoCarrello(List<RigaDDTConInfo> listaArticoliDaRedere)
        {
            SelectedItem.RigaOrdine.Nota = string.Empty;
            if (listaArticoliDaRedere != null && listaArticoliDaRedere.Any())
            {
                foreach (var inserito in listaArticoliDaRedere.OrderByDescending(x => x.DataRegistrazione))
                {
                    SelectedItem.RigaOrdine.Nota += string.Format("Doc. : {0} - {1} - Qtà. : {2} - € : {3}\n", inserito.DataRegistrazione.ToString(), inserito.PkDoc, inserito.Quantita, inserito.PrezzaturaImputata.PrezzoNettoXVisualizzazione.ToString("#,0.00"));
                    SelectedItem.NoteDiRiga = SelectedItem.RigaOrdine.Nota;
                }
            }
            Int32 idRiga = SelectedItem.RigaOrdine.IdRiga;
            GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, SelectedItem.RigaOrdine, TestataOrdine, ref idRiga);
            this.CaricaListaCompletaCarrello(false);
        }

        /// <summary>
        /// Clears references so the view model and its children can be collected. The selected row
        /// is disposed and cleared before CollegamentiModel is nulled, because the SelectedItem
        /// setter writes to CollegamentiModel.
        /// </summary>
        public void Dispose()
        {
            this.CloseDocument = null;
            this.EliminaRigaCommand = null;
            this.TestataOrdine = null;
            this.SelectedItem?.Dispose();
            this.SelectedItem = null;
            this.CollegamentiModel = null;
            this.SetModificaMultipla = null;
            this.SelezionaTutti = null;
            this.ShowGestione = null;
            this.NextPage = null;
            this.NextPageFilter = null;
            this.TagliaColoreViewModel = null;
            this.OldPanelTCePromoCarrello = null;
            this.CarrelloLateralViewModel = null;
            this.RigaOrdineSelezionataXCollegamento = null;
            if (this.DatabaseCartItems != null)
            {
                this.DatabaseCartItems.Clear();
                this.DatabaseCartItems = null;
            }

            if (this.FilteredCartItems != null)
            {
                this.ClearFilteredCartItems();
                this.FilteredCartItems = null;
            }

            if (this.CarrellinoItems != null)
            {
                this.ClearCarrellinoItems();
                this.CarrellinoItems = null;
            }
        }

        private void ClearFilteredCartItems()
        {
            // Clearing is guarded because Dispose can run after the collection has been set to
            // null.
            if (this.FilteredCartItems != null)
            {
                this.FilteredCartItems.Clear();
            }
        }

        private void ClearCarrellinoItems()
        {
            if (this.CarrellinoItems != null)
            {
                this.CarrellinoItems.Clear();
            }
        }

        /// <summary>
        /// Selects the first visible row, or clears the selection when the filtered list is empty.
        /// </summary>
        public void OpenFirstCodiceConsegna() => SelectedItem = FilteredCartItems.FirstOrDefault();
    }
}
