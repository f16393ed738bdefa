/*
 * Drives a screen that lists one client's reports, with type chips, a "not forwarded" toggle,
 * three sort keys and actions on the selected row. LoadDatiApplicazioni fills
 * SegnalazioniCompleteCollection with every instance and copies it into the bound
 * ListaSegnalazioni. Filters then set IsVisible on each cell, sorts reorder the complete list, and
 * both rebuild ListaSegnalazioni from the visible cells. Actions on an instance whose
 * IsDefinitivoOProvvisorio is false work only on local storage through _goc. For a definitivo
 * instance they first check the network, call a server service and act in its completion event.
 * Navigation is left to MessagingCenter subscribers whose message names end with the function id.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using static BraneLio.Forms.CustomView.PannelloCaricamentoLista;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using Login.BraneLio.BLL;
using Login.BraneLio.ClientService;

namespace BraneLio.Forms.Segnalazioni
{
    /// <summary>
    /// Keeps two views of the same cells: SegnalazioniCompleteCollection holds every loaded cell,
    /// and ListaSegnalazioni holds only those shown after filtering and sorting.
    /// </summary>
    public class ListaSegnalazioniViewModel : ViewModelBase
    {
        //#################################
        //#################################
        //#################################
        // PROPERTIES

        public ObservableCollection<CellTipoSegnalazioneViewModel> ListaTipiSegnalazioni { get; set; } = new ObservableCollection<CellTipoSegnalazioneViewModel>();

        /// <summary>
        /// Cleared and refilled in place rather than reassigned, so the binding keeps observing the
        /// same collection instance.
        /// </summary>
        public ObservableCollection<CellSegnalazioneViewModel> ListaSegnalazioni { get; set; } = new ObservableCollection<CellSegnalazioneViewModel>();

        /// <summary>
        /// Appended to every MessagingCenter message name sent here, so a subscriber must build the
        /// same suffixed name to receive it.
        /// </summary>
        private readonly Guid _functionId;

        private readonly GestioneObjClass _goc;
        private readonly GestioneApplicazioneTecnica _gat;

        /// <summary>
        /// Only wires the commands; nothing is loaded until LoadDatiApplicazioni is called with a
        /// client code.
        /// </summary>
        public ListaSegnalazioniViewModel(Guid functionId)
        {
            _functionId = functionId;
            _goc = new GestioneObjClass(Ambiente.ambienteCorrente);
            _gat = new GestioneApplicazioneTecnica(Ambiente.ambienteCorrente);
            OrderBySegnalazioneCommand = new Command(OrderBySegnalazione);
            OrderByDataCreazioneCommand = new Command(OrderByDataCreazione);
            OrderByDataInvioCommand = new Command(OrderByDataInvio);
            SetSoloNonInoltratiCommand = new Command(SetSoloNonInoltrati);
            ModificaSegnalazioneCommand = new Command(ModificaSegnalazione);
            AnnullaSegnalazioneCommand = new Command(AnnullaSegnalazione);
            EliminaSegnalazioneCommand = new Command(EliminaSegnalazione);
            VisualizzaSegnalazioneCommand = new Command(VisualizzaSegnalazione);
            NuovaSegnalazioneCommand = new Command(NuovaSegnalazione);
            InvioSegnalazioniCommand = new Command(InvioSegnalazioni);
        }

        #region COMMANDS

        public Command ModificaSegnalazioneCommand { get; private set; }

        public Command AnnullaSegnalazioneCommand { get; private set; }

        public Command EliminaSegnalazioneCommand { get; private set; }

        public Command VisualizzaSegnalazioneCommand { get; private set; }

        public Command NuovaSegnalazioneCommand { get; private set; }

        public Command InvioSegnalazioniCommand { get; private set; }

        #endregion

        #region IS_VISIBLES

        /// <summary>
        /// Shown when a row is selected and the user may edit, and either the instance is
        /// definitivo (its lock is then checked on the server in ModificaSegnalazione) or it is not
        /// locked; IsUtenteAbilitatoPerModifica runs on every read of this property.
        /// </summary>
        public bool IsVisibleModificaSegnalazione => 
            ItemSelected != null && IsUtenteAbilitatoPerModifica() && 
            (ItemSelected.ObjClassInstance.IsDefinitivoOProvvisorio || !ItemSelected.ObjClassInstance.InfoSendObjClass.IsLock);

        /// <summary>
        /// Shown only for a locked non-definitivo instance; the matching action calls
        /// AnnullamentoCheckOutSegnalazione, which reads TokenId.Value.
        /// </summary>
        public bool IsVisibleAnnullaSegnalazione => ItemSelected != null &&
            !ItemSelected.ObjClassInstance.IsDefinitivoOProvvisorio && ItemSelected.ObjClassInstance.InfoSendObjClass.IsLock;

        /// <summary>
        /// A row with a token can never be deleted; a non-definitivo row can be deleted by anyone,
        /// a definitivo one only by a user who passes IsUtenteAbilitatoPerModifica.
        /// </summary>
        public bool IsVisibleEliminaSegnalazione => ItemSelected != null && !ItemSelected.ObjClassInstance.HasTokenId()
            && (!ItemSelected.ObjClassInstance.IsDefinitivoOProvvisorio || (ItemSelected.ObjClassInstance.IsDefinitivoOProvvisorio && IsUtenteAbilitatoPerModifica()));

        public bool IsVisibleVisualizzaSegnalazione => ItemSelected != null && ItemSelected.ObjClassInstance.IsDefinitivoOProvvisorio;

        /// <summary>
        /// True also when nothing is selected, because null?.Codice is not equal to -1;
        /// NuovaSegnalazione repeats the same check and also requires a selection.
        /// </summary>
        public bool IsVisibleNuovaSegnalazione => TipoSegnalazioneSelected?.Codice != -1;

        /// <summary>
        /// A null collection yields null from ?.Any, and the == true turns that into false; this is
        /// refreshed only when SetTotali raises it.
        /// </summary>
        public bool IsVisibleInvioSegnalazioni => SegnalazioniCompleteCollection?.Any(i => !i.ObjClassInstance.IsDefinitivoOProvvisorio) == true;

        /// <summary>
        /// Grants editing in three cases checked in order: the current user owns the instance, the
        /// user is an administrator, or the user's agent appears in the agents list for the user.
        /// Reads ItemSelected without a null check, so callers test the selection first, as the
        /// visibility properties do.
        /// </summary>
        private bool IsUtenteAbilitatoPerModifica()
        {
            bool userIsAbilitato;

            if (Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno == ItemSelected.ObjClassInstance.UserId)
            {
                userIsAbilitato = true;
            }
            else if (Ambiente.ambienteCorrente.UtenteCorrente.TipoUtente == TipoUtente.Amministratore)
            {
                userIsAbilitato = true;
            }
            else
            {
                // The agent returned here is dereferenced in the lambda below, so this branch
                // relies on GetAgenteFromUtente returning one.
                var agenteXUtente = GestioneSoggetto.GetAgenteFromUtente(Ambiente.ambienteCorrente, Ambiente.ambienteCorrente.UtenteCorrente);
                userIsAbilitato = GestioneSoggetto.GetListaAgentiPiattaXutente(Ambiente.ambienteCorrente).Any(i => i.CodiceInterno == agenteXUtente.CodiceInterno);
            }
            return userIsAbilitato;
        }

        #endregion

        #region BUTTON_MENU_FUNCTIONS

        /// <summary>
        /// A non-definitivo instance is sent for editing at once. A definitivo one needs the
        /// network and a server lock check, and is edited only through the swapped provvisorio
        /// copy.
        /// </summary>
        private void ModificaSegnalazione()
        {
            var objClassInstance = ItemSelected.ObjClassInstance;

            if (objClassInstance.IsDefinitivoOProvvisorio)
            {
                PopUpManager.OpenPopUpCaricamento("Richiesta in corso...");

                if (Ambiente.ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    var serviceCheckBloccoSegnalazione = new ServiceCheckBloccoSegnalazione(Ambiente.ambienteCorrente);

                    // Handlers are attached to a fresh service object before StartService is
                    // called, so the completion and error events have listeners when they fire.
                    serviceCheckBloccoSegnalazione.eventoTerminato += result =>
                    {
                        // An error flag or a lock on the returned info both stop the edit; the
                        // local copies stay as they were.
                        if (result.InfoSendObjClass.IsErrore || result.InfoSendObjClass.IsLock)
                        {
                            PopUpManager.ClosePopUpCaricamento();
                            PopUpManager.OpenAlertPopUp("Attenzione", "La segnalazione risulta bloccata da un altro utente. Impossibile modificare.", "OK", width: 400, height: 250);
                        }
                        else
                        {
                            PopUpManager.ClosePopUpCaricamento();

                            // SWAP DI: prendo definitivo, lo metto come provvisorio e in quello definitivo ci metto il provvisorio
                            _goc.SwapObjClassInstanceFromDefinitivoToProvvisorio(result);

                            // ORA SCATENO IL PROVVISORIO CON IL TOKEN
                            MessagingCenter.Send(_goc.GetObjClassInstance(result.Id, false), $"ModificaSegnalazioneMessage_{_functionId}");
                        }
                    };

                    // Covers failures reported by the service itself, as opposed to a negative
                    // result handled above.
                    serviceCheckBloccoSegnalazione.eventoErrore += (int codice, string messaggio) =>
                    {
                        PopUpManager.ClosePopUpCaricamento();
                        PopUpManager.OpenAlertPopUp("Attenzione!", messaggio, "OK", width: 600, height: 500);
                    };

                    serviceCheckBloccoSegnalazione.StartService(objClassInstance.Id);
                }
                else
                {
                    PopUpManager.ClosePopUpCaricamento();
                    PopUpManager.OpenAlertPopUp("Errore di connessione!", "Per questa funzionalità occorre la connessione alla rete. \n In questo momento non risulta disponibile una connessione", "OK", width: 400, height: 250);
                }
            }
            else
            {
                // QUI POSSO USCIRE DIRETTAMENTE
                MessagingCenter.Send(ItemSelected.ObjClassInstance, $"ModificaSegnalazioneMessage_{_functionId}");
            }
        }

        /// <summary>
        /// Works on the current selection; the visibility rule makes sure it is a locked
        /// non-definitivo instance.
        /// </summary>
        private void AnnullaSegnalazione()
        {
            AnnullamentoCheckOutSegnalazione(ItemSelected.ObjClassInstance);
        }

        /// <summary>
        /// A definitivo instance is deleted on the server first, and locally only after the server
        /// answers with ReturnCode 0. A non-definitivo one is deleted only locally. Either way this
        /// list is reloaded and a reload message is sent.
        /// </summary>
        private void EliminaSegnalazione()
        {
            var objClassInstance = ItemSelected.ObjClassInstance;
            if (objClassInstance.IsDefinitivoOProvvisorio)
            {
                PopUpManager.OpenPopUpCaricamento("Richiesta in corso...");

                if (Ambiente.ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    var serviceDelete = new ServiceDeleteSegnalazione(Ambiente.ambienteCorrente);

                    serviceDelete.eventoTerminato += result =>
                    {
                        // Any nonzero ReturnCode shows the server's Message and leaves the local
                        // copy untouched.
                        if (result.ReturnCode != 0)
                        {
                            PopUpManager.ClosePopUpCaricamento();
                            PopUpManager.OpenAlertPopUp("Attenzione", result.Message, "OK", width: 400, height: 250);
                        }
                        else
                        {
                            PopUpManager.ClosePopUpCaricamento();
                            PopUpManager.OpenAlertPopUp("Eliminazione", "La segnalazione è stata eliminata con successo.", "OK", width: 400, height: 250);
                            // Uses the objClassInstance captured before the call, since
                            // ReloadDatiSegnalazioni right after clears ItemSelected.
                            _goc.DeleteObjClassInstance(objClassInstance.Id, objClassInstance.IsDefinitivoOProvvisorio);
                            ReloadDatiSegnalazioni();
                            // The empty string is only a payload; subscribers listen on the
                            // suffixed message name.
                            MessagingCenter.Send(string.Empty, $"ReloadDatiSegnalazioni_{_functionId}");
                        }
                    };

                    serviceDelete.eventoErrore += (int codice, string messaggio) =>
                    {
                        PopUpManager.ClosePopUpCaricamento();
                        PopUpManager.OpenAlertPopUp("Attenzione!", messaggio, "OK", width: 600, height: 500);
                    };

                    serviceDelete.StartService(objClassInstance.Id);
                }
                else
                {
                    PopUpManager.ClosePopUpCaricamento();
                    PopUpManager.OpenAlertPopUp("Errore di connessione!", "Per questa funzionalità occorre la connessione alla rete. \n In questo momento non risulta disponibile una connessione", "OK", width: 400, height: 250);
                }
            }
            else
            {
                // Same local delete and notifications as the server success path, but without any
                // network call.
                _goc.DeleteObjClassInstance(objClassInstance.Id, objClassInstance.IsDefinitivoOProvvisorio);
                ReloadDatiSegnalazioni();
                MessagingCenter.Send(string.Empty, $"ReloadDatiSegnalazioni_{_functionId}");
            }
        }

        private void VisualizzaSegnalazione()
        {
            MessagingCenter.Send(ItemSelected.ObjClassInstance, $"VisualizzaSegnalazioneMessage_{_functionId}");
        }

        /// <summary>
        /// Sends the type code as a string; does nothing for no selection or for the "Tutte" entry
        /// (-1), even though IsVisibleNuovaSegnalazione is true when nothing is selected.
        /// </summary>
        private void NuovaSegnalazione()
        {
            if (TipoSegnalazioneSelected != null && TipoSegnalazioneSelected.Codice != -1)
            {
                MessagingCenter.Send(TipoSegnalazioneSelected.Codice.ToString(), $"NuovaSegnalazioneMessage_{_functionId}");
            }
        }

        /// <summary>
        /// Reads instances through ObjClassDAL, converts each to its exchange form via _goc, and
        /// opens a sync popup with them. Returns silently when the list is empty. Unlike the other
        /// server actions, no loading popup is shown before the network check.
        /// </summary>
        private void InvioSegnalazioni()
        {
            var datiDaInoltrare = Ambiente.ambienteCorrente.ObjClassDAL.GetObjClassInstances(null, null, false, null, false, false)
                .Select(i => _goc.GetObjClassInstanceExchange(i.Id, i.IsDefinitivoOProvvisorio)).ToList();

            if (datiDaInoltrare != null && datiDaInoltrare.Any())
            {
                if (Ambiente.ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    // The service address is the configured base address with "Service/" appended;
                    // the popup is sized 535 by 550.
                    var sincronizzazione = new SincronizzazioneView(Ambiente.ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/", Ambiente.ambienteCorrente.UtenteCorrente,
                        SincronizzazioneView.CALLER.INOLTRASEGNALAZIONI, false, true)
                    {
                        listaSegnalazioniDaInoltrare = datiDaInoltrare,
                        HeightRequest = 550 - 15,
                        WidthRequest = 550,
                    };

                    // Closing the sync view closes the popup and reloads, so statuses changed by
                    // the forwarding show up in the list.
                    sincronizzazione.closed += (s, e) =>
                    {
                        PopUpManager.CloseOldPopUp();
                        ReloadDatiSegnalazioni();
                    };
                    PopUpManager.OpenOldPopUp(sincronizzazione);
                }
                else
                    PopUpManager.OpenAlertPopUp("Errore di connessione!", "Per questa funzionalità occorre la connessione alla rete. \n In questo momento non risulta disponibile una connessione", "OK", width: 400, height: 250);
            }
        }

        /// <summary>
        /// Public, so other code can undo a checkout for any instance, not only the selected one.
        /// TokenId.Value throws InvalidOperationException when the instance has no token.
        /// </summary>
        public void AnnullamentoCheckOutSegnalazione(ObjClassInstance objClassInstance)
        {
            PopUpManager.OpenPopUpCaricamento("Richiesta in corso...");

            if (Ambiente.ambienteCorrente.Platform.CheckNetworkConnectivity())
            {
                var serviceUndoCheckOutSegnalazione = new ServiceUndoCheckOutSegnalazione(Ambiente.ambienteCorrente);

                // The service result is the provvisorio copy; swapping it back to definitivo
                // restores the local state from before ModificaSegnalazione swapped it.
                serviceUndoCheckOutSegnalazione.eventoTerminato += async result =>
                {
                    // SWAP (fortunatamente result è il provvisorio, quindi posso invertirle)
                    _goc.SwapObjClassInstanceFromProvvisorioToDefinitivo(result);
                    PopUpManager.ClosePopUpCaricamento();
                    // LoadDatiApplicazioni opens the loading popup again after this 150 ms pause.
                    await Task.Delay(150);
                    ReloadDatiSegnalazioni();
                };

                serviceUndoCheckOutSegnalazione.eventoErrore += (int codice, string messaggio) =>
                {
                    PopUpManager.ClosePopUpCaricamento();
                    PopUpManager.OpenAlertPopUp("Attenzione!", messaggio, "OK", width: 600, height: 500);
                };

                serviceUndoCheckOutSegnalazione.StartService(objClassInstance.Id, objClassInstance.TokenId.Value);
            }
            else
            {
                PopUpManager.ClosePopUpCaricamento();
                PopUpManager.OpenAlertPopUp("Errore di connessione!", "Per questa funzionalità occorre la connessione alla rete. \n In questo momento non risulta disponibile una connessione", "OK", width: 400, height: 250);
            }
        }

        #endregion

        #region LIST_TIPO_SEGNALAZIONI_PROPERTIES

        private CellTipoSegnalazioneViewModel _tipoSegnalazioneSelected;

        /// <summary>
        /// Also raises IsVisibleNuovaSegnalazione, which is computed from this value.
        /// </summary>
        public CellTipoSegnalazioneViewModel TipoSegnalazioneSelected
        {
            get { return _tipoSegnalazioneSelected; }
            set
            {
                if (_tipoSegnalazioneSelected != value)
                {
                    _tipoSegnalazioneSelected = value;
                    RaisePropertyChanged("TipoSegnalazioneSelected");
                    RaisePropertyChanged("IsVisibleNuovaSegnalazione");
                }
            }
        }

        #endregion

        #region LIST_TIPO_SEGNALAZIONE_FUNCTIONS

        /// <summary>
        /// Rebuilds the type chips from the client's classes plus a "Tutte" entry with code -1.
        /// Sorting by key puts -1 ahead of any non-negative code, and that entry is selected by
        /// default.
        /// </summary>
        private void PrepareListaTipiSegnalazioni()
        {
            ListaTipiSegnalazioni.Clear();

            var classiXcliente = _gat.GetClassiXCliente();

            //aggiungo la voce per la lista completa "Tutte"       
            classiXcliente.Add(-1, TranslateHelper.GetLabel("ListaSegnalazioni.Tutte"));

            classiXcliente.OrderBy(i => i.Key).ForEach(i => ListaTipiSegnalazioni.Add(GetCellTipoSegnalazione(i.Key, i.Value)));

            // FirstOrDefault always finds the -1 entry added above, so the next line does not see
            // null.
            TipoSegnalazioneSelected = ListaTipiSegnalazioni.FirstOrDefault(i => i.Codice == -1);
            TipoSegnalazioneSelected.IsSelected = true;
        }

        /// <summary>
        /// Each chip's command marks only itself as selected, becomes TipoSegnalazioneSelected and
        /// reapplies the filter over the complete collection.
        /// </summary>
        private CellTipoSegnalazioneViewModel GetCellTipoSegnalazione(int codice, string descrizione)
        {
            var cellTipoSegnalazione = new CellTipoSegnalazioneViewModel(codice, descrizione);

            cellTipoSegnalazione.ShowTipoSegnalazioneCommand = new Command(() =>
            {
                ListaTipiSegnalazioni.ForEach(i => i.IsSelected = i.Codice == cellTipoSegnalazione.Codice);
                TipoSegnalazioneSelected = cellTipoSegnalazione;
                SetFilter();
            });

            return cellTipoSegnalazione;
        }

        #endregion

        #region LIST_SEGNALAZIONE_PROPERTIES

        private CellSegnalazioneViewModel _itemSelected;

        /// <summary>
        /// Raises the four row-dependent visibility properties; the Nuova and Invio buttons do not
        /// depend on the selected row.
        /// </summary>
        public CellSegnalazioneViewModel ItemSelected
        {
            get { return _itemSelected; }
            set
            {
                if (_itemSelected != value)
                {
                    _itemSelected = value;
                    RaisePropertyChanged("ItemSelected");
                    RaisePropertyChanged("IsVisibleModificaSegnalazione");
                    RaisePropertyChanged("IsVisibleAnnullaSegnalazione");
                    RaisePropertyChanged("IsVisibleEliminaSegnalazione");
                    RaisePropertyChanged("IsVisibleVisualizzaSegnalazione");
                }
            }
        }

        private StatePanel _statoPannello;

        /// <summary>
        /// Raises a change even when the value is the same, so repeated Caricamento states still
        /// notify the view.
        /// </summary>
        public StatePanel StatoPannello
        {
            get { return _statoPannello; }
            set
            {
                _statoPannello = value;
                RaisePropertyChanged("StatoPannello");
            }
        }

        #endregion

        #region LIST_SEGNALAZIONE_FUNCTIONS

        /// <summary>
        /// Null before the first load and after ClearDatiCaricati; the sort and filter commands
        /// read it directly, so they expect a load to have happened first. Sorting replaces the
        /// list object rather than reordering it.
        /// </summary>
        public List<CellSegnalazioneViewModel> SegnalazioniCompleteCollection;
        /// <summary>
        /// Kept so that ReloadDatiSegnalazioni can repeat the last load.
        /// </summary>
        public string RiferimentoClienteSelezionato;

        /// <summary>
        /// Async void: callers such as ReloadDatiSegnalazioni return before it finishes. It shows
        /// the loader, waits 250 ms and resets selection, toggle and lists. It then rebuilds the
        /// chips, which selects "Tutte", and loads the cells newest first by InsertDate. Every new
        /// cell is shown without reading IsVisible.
        /// </summary>
        public async void LoadDatiApplicazioni(string codiceInternoCliente)
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            await Task.Delay(250);

            TipoSegnalazioneSelected = null;
            // The property setter alone does not run SetSoloNonInoltrati, so no filter pass
            // happens here.
            IsToggledSoloNonInoltrati = false;
            ItemSelected = null;
            ListaSegnalazioni.Clear();
            SegnalazioniCompleteCollection = null;
            RiferimentoClienteSelezionato = codiceInternoCliente;

            PrepareListaTipiSegnalazioni();

            SegnalazioniCompleteCollection = _gat.GetObjClassInstancesFromCliente(codiceInternoCliente).Select(i => new CellSegnalazioneViewModel(i)).ToList();
            SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderByDescending(i => i.ObjClassInstance.InsertDate).ToList();

            // -2 means sort key 2 (InsertDate) descending, matching the order applied just above
            // and the key OrderByDataCreazione uses.
            TipoOrdinamento = -2;
            IsOrdinamentoCrescente = false;

            SegnalazioniCompleteCollection.ForEach(i => ListaSegnalazioni.Add(i));

            SetTotali();

            StatoPannello = SegnalazioniCompleteCollection.Count > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }

        /// <summary>
        /// Counts cells per chip: "Tutte" (-1) gets the full count, each other chip the cells whose
        /// ObjClassId equals its code; SetFilter compares ObjClass.Id instead.
        /// </summary>
        private void SetTotali()
        {
            foreach (CellTipoSegnalazioneViewModel tipoSegnalazione in ListaTipiSegnalazioni)
            {
                if(tipoSegnalazione.Codice == -1)
                    tipoSegnalazione.NumeroSegnalazioni = SegnalazioniCompleteCollection.Count();
                else
                    tipoSegnalazione.NumeroSegnalazioni = SegnalazioniCompleteCollection.Count(i => i.ObjClassInstance.ObjClassId == tipoSegnalazione.Codice);
            }
            // Raised here because the Invio visibility reads the collection that was just rebuilt.
            RaisePropertyChanged("IsVisibleInvioSegnalazioni");
        }

        public void ReloadDatiSegnalazioni()
        {
            LoadDatiApplicazioni(RiferimentoClienteSelezionato);
        }

        /// <summary>
        /// Resets the same state as a load but opens no loader and leaves StatoPannello unchanged;
        /// the chip list is emptied too.
        /// </summary>
        public void ClearDatiCaricati()
        {
            TipoSegnalazioneSelected = null;
            IsToggledSoloNonInoltrati = false;
            ItemSelected = null;
            ListaSegnalazioni.Clear();
            ListaTipiSegnalazioni.Clear();
            SegnalazioniCompleteCollection = null;
            RiferimentoClienteSelezionato = null;
        }

        #endregion


        #region ROW_ORDER

        private int _tipoOrdinamento;
        /// <summary>
        /// Encodes the sort as key and direction: the absolute value is the key (1 Id, 2
        /// InsertDate, 3 InfoSendObjClass.Fine) and the sign is the direction (positive ascending).
        /// It is 0 until the first load.
        /// </summary>
        public int TipoOrdinamento
        {
            get { return _tipoOrdinamento; }
            set
            {
                _tipoOrdinamento = value;
                RaisePropertyChanged("TipoOrdinamento");
            }
        }

        private bool _isOrdinamentoCrescente;
        public bool IsOrdinamentoCrescente
        {
            get { return _isOrdinamentoCrescente; }
            set
            {
                _isOrdinamentoCrescente = value;
                RaisePropertyChanged("IsOrdinamentoCrescente");
            }
        }

        #endregion

        #region SORT_BUTTONS

        public Command OrderBySegnalazioneCommand { get; private set; }
        public Command OrderByDataCreazioneCommand { get; private set; }
        public Command OrderByDataInvioCommand { get; private set; }

        /// <summary>
        /// SetNewOrderType runs first because the direction read on the next line is the one it has
        /// just set.
        /// </summary>
        private void OrderBySegnalazione()
        {
            SetNewOrderType(1);

            if (IsOrdinamentoCrescente)
            {
                SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderBy(i => i.ObjClassInstance.Id).ToList();
            }
            else
            {
                SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderByDescending(i => i.ObjClassInstance.Id).ToList();
            }
            OrderListaByParametro();
        }

        private void OrderByDataCreazione()
        {
            SetNewOrderType(2);

            if (IsOrdinamentoCrescente)
            {
                SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderBy(i => i.ObjClassInstance.InsertDate).ToList();
            }
            else
            {
                SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderByDescending(i => i.ObjClassInstance.InsertDate).ToList();
            }
            OrderListaByParametro();
        }

        private void OrderByDataInvio()
        {
            SetNewOrderType(3);

            if (IsOrdinamentoCrescente)
            {
                // Sorts on the Fine value of the send info.
                SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderBy(i => i.ObjClassInstance.InfoSendObjClass.Fine).ToList();
            }
            else
            {
                SegnalazioniCompleteCollection = SegnalazioniCompleteCollection.OrderByDescending(i => i.ObjClassInstance.InfoSendObjClass.Fine).ToList();
            }
            OrderListaByParametro();
        }

        /// <summary>
        /// Pressing the active key flips its sign and the direction. Pressing another key keeps the
        /// current direction and gives the new key the matching sign. From the loaded state (-2,
        /// descending), pressing key 2 gives 2 ascending, then key 1 gives 1 ascending, and key 1
        /// again gives -1 descending.
        /// </summary>
        private void SetNewOrderType(int idOrdinamento)
        {
            if (Math.Abs(TipoOrdinamento) == idOrdinamento)
            {
                TipoOrdinamento *= -1;
                IsOrdinamentoCrescente = !IsOrdinamentoCrescente;
            }
            else
            {
                TipoOrdinamento = (IsOrdinamentoCrescente) ? idOrdinamento : -idOrdinamento;
            }
        }

        /// <summary>
        /// Rebuilds the shown list in the new order from the existing IsVisible flags without
        /// recomputing them, and clears the selection since the shown rows are replaced.
        /// </summary>
        private async void OrderListaByParametro()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            await Task.Delay(250);
            ItemSelected = null;
            ListaSegnalazioni.Clear();

            SegnalazioniCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaSegnalazioni.Add(i));

            StatoPannello = SegnalazioniCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion

        #region FILTER

        public Command SetSoloNonInoltratiCommand { get; private set; }

        /// <summary>
        /// The setter only stores and notifies; filtering happens through
        /// SetSoloNonInoltratiCommand.
        /// </summary>
        private bool _isToggledSoloNonInoltrati;
        public bool IsToggledSoloNonInoltrati
        {
            get { return _isToggledSoloNonInoltrati; }
            set
            {
                if (this._isToggledSoloNonInoltrati != value)
                {
                    this._isToggledSoloNonInoltrati = value;
                    RaisePropertyChanged("IsToggledSoloNonInoltrati");
                }
            }
        }

        /// <summary>
        /// When set, makes the next SetSoloNonInoltrati call return without filtering and clears
        /// itself.
        /// </summary>
        private bool _isHandledToggleSoloNonInoltrati = false;

        private void SetSoloNonInoltrati()
        {
            if (_isHandledToggleSoloNonInoltrati)
            {
                _isHandledToggleSoloNonInoltrati = false;
                return;
            }

            SetFilter();
        }

        /// <summary>
        /// Recomputes every cell's IsVisible as the AND of two tests: matching type (skipped for
        /// "Tutte") and, when the toggle is on, not definitivo. With type 5 and the toggle on, a
        /// definitivo cell of type 5 is hidden. Visible cells are re-added in the current sort
        /// order. TipoSegnalazioneSelected must be set, which PrepareListaTipiSegnalazioni ensures
        /// after a load.
        /// </summary>
        private async void SetFilter()
        {
            PopUpManager.OpenPopUpCaricamento("");
            StatoPannello = StatePanel.Caricamento;

            await Task.Delay(250);
            ItemSelected = null;
            ListaSegnalazioni.Clear();

            foreach (var item in SegnalazioniCompleteCollection)
            {
                item.IsVisible = true;
                item.IsVisible &= (TipoSegnalazioneSelected.Codice != -1) ? (item.ObjClassInstance.ObjClass.Id == TipoSegnalazioneSelected.Codice) : true;
                item.IsVisible &= IsToggledSoloNonInoltrati ? !item.ObjClassInstance.IsDefinitivoOProvvisorio : true;
            }

            SegnalazioniCompleteCollection.Where(i => i.IsVisible).ForEach(i => ListaSegnalazioni.Add(i));

            // Empty results switch the panel to NessunElemento instead of showing an empty list.
            StatoPannello = SegnalazioniCompleteCollection.Count(i => i.IsVisible) > 0 ? StatePanel.Visualizzazione : StatePanel.NessunElemento;

            PopUpManager.ClosePopUpCaricamento();
        }

        #endregion
    }
}
