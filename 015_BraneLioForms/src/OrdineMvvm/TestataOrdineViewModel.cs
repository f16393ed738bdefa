/*
 * Drives the header panel of an order document: it builds the delivery-info and customer-detail
 * cells, shows the customer's identifying data, and hosts the contracts and links sub-models. Both
 * constructors resolve the customer. They build the two cell lists from the GUI field
 * configuration and, when the feature parameters allow it, load a ticket header and a contracts
 * model. The full constructor also wires tab commands and subscribes to MessagingCenter keys
 * suffixed with the conversation id, so only views of the same document exchange messages.
 * Duplicating the order or changing its customer runs as a chain of pop-ups: customer search,
 * destination choice, address-block check, then repricing.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using BraneLio.Forms.OrdineMvvm.Contratti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using BLL = Login.BraneLio.BLL;

namespace BraneLio.Forms.OrdineMvvm
{
    /// <summary>
    /// View model bound to the order header; the conversation id threads through every child cell
    /// and every message key, so all cells and messages of one open document share it.
    /// </summary>
    public class TestataOrdineViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Lighter constructor: it sets no tab commands, creates no links panel and subscribes to
        /// no messages, and since _conversationId is never assigned here it keeps the default
        /// Guid.Empty, which is then passed on to the contracts model.
        /// </summary>
        public TestataOrdineViewModel(Cliente cliente, TestataOrdine testataOrdine, bool isOrdineDiReso)
        {
            IsOrdineDiReso = isOrdineDiReso;

            // The header must be assigned before the customer, because a null customer argument
            // falls back to the customer stored on the document.
            TestataOrdine = testataOrdine ?? throw new ArgumentNullException(nameof(testataOrdine));

            if (cliente == null)
            {
                Cliente = TestataOrdine.ClienteDoc;
            }
            else
            {
                Cliente = cliente;
            }



            // The cells are built once here and rebuilt only when a ReloadInfoDocumento message
            // arrives in the full constructor; they are snapshots of the header values at build
            // time.
            PrepareFieldInfoConsegna();
            PrepareFieldDettaglioCliente();

            // A ticket header is loaded only when new-customer handling is enabled and the
            // document's own customer (not the cliente argument) is the default customer; from
            // then on the display properties read its notes instead of the customer.
            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente &&
                BLL.GestioneSoggetto.IsClienteDiDefault(TestataOrdine.ClienteDoc.Codice))
            {
                _testataTicket = BLL.GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);
            }

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneContrattiCliente)
            {
                ContrattiModel = new ContrattiClienteViewModel(Cliente, TestataOrdine.ContrattoApplicato, _conversationId);
            }
        }

        /// <summary>
        /// Full constructor used by the order screen; the conversation id is stored before anything
        /// else so every cell, sub-model and message key built below carries the same id.
        /// </summary>
        public TestataOrdineViewModel(Cliente cliente, TestataOrdine testataOrdine, bool isOrdineDiReso, Guid coversationId)
        {
            IsOrdineDiReso = isOrdineDiReso;

            TestataOrdine = testataOrdine ?? throw new ArgumentNullException(nameof(testataOrdine));
            _conversationId = coversationId;

            if (cliente == null)
            {
                Cliente = TestataOrdine.ClienteDoc;
            }
            else
            {
                Cliente = cliente;
            }

            PrepareFieldInfoConsegna();
            PrepareFieldDettaglioCliente();

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoNuovoCliente && BLL.GestioneSoggetto.IsClienteDiDefault(TestataOrdine.ClienteDoc.Codice))
                _testataTicket = BLL.GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);

            if (Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneContrattiCliente)
                ContrattiModel = new ContrattiClienteViewModel(Cliente, TestataOrdine.ContrattoApplicato, _conversationId);

            // The links panel exists only when built through this constructor; it gets the
            // document's agent, the resolved customer and the header, with no address argument.
            CollegamentiModel = new UtilityMvvm.Collegamenti.PannelloCollegamentiClienteViewModel(
                TestataOrdine.AgenteDoc, Cliente, null, TestataOrdine,
                NodoListaFieldGUI.TipoCollegamenti.CaricaCollegamentiBidone,
                NodoListaFieldGUI.TipoCategoria.Tutti,
                NodoListaFieldGUI.TipoCategoriaDocumenti.DocumentoSingolo,
                false, _conversationId);

            // The two commands switch between two mutually exclusive tabs: each sets one flag and
            // clears the other, then broadcasts whether contracts are now showing.
            ShowDatiTestata = new Command(() =>
            {
                IsActiveDatiTestata = true;
                IsActiveContratti = false;
                // The payload is boxed to object so the send uses the object-typed message;
                // subscribers must listen for object, not bool, under this key.
                MessagingCenter.Send((object)false, string.Format("ShowingContratti_{0}", _conversationId));
            });

            ShowContratti = new Command(() =>
            {
                IsActiveDatiTestata = false;
                IsActiveContratti = true;
                MessagingCenter.Send((object)true, string.Format("ShowingContratti_{0}", _conversationId));
            });

            // Message keys are built by string.Format and must match the senders exactly:
            // ReloadInfoDocumento_ has an underscore before the id, while DuplicaDocumento and
            // CambioCliente have none.
            MessagingCenter.Subscribe(this, string.Format("ReloadInfoDocumento_{0}", _conversationId),
                               (string msg) =>
                               {
                                   PrepareFieldInfoConsegna();
                                   PrepareFieldDettaglioCliente();
                               });

            // The lambda parameter shadows the TestataOrdine property, so the handler acts on the
            // header carried by the message, not on this view model's own header.
            MessagingCenter.Subscribe(this, string.Format("DuplicaDocumento{0}", _conversationId),
                              (TestataOrdine TestataOrdine) =>
                              {
                                  DuplicaDocumentoSelezionato(TestataOrdine);
                              });

            MessagingCenter.Subscribe(this, string.Format("CambioCliente{0}", _conversationId),
                              (TestataOrdine TestataOrdine) =>
                              {
                                  CambioClienteDocumento(TestataOrdine);
                              });
        }

        /// <summary>
        /// Cell lists rebound by the view; the instances are kept and only cleared and refilled, so
        /// bindings stay attached across rebuilds until Dispose sets them to null.
        /// </summary>
        public ObservableCollection<FieldTestataOrdine.FieldCellViewModel> ItemsInfoConsegna { get; set; } = new ObservableCollection<FieldTestataOrdine.FieldCellViewModel>();

        public ObservableCollection<FieldTestataOrdine.FieldCellViewModel> ItemsDettaglioCliente { get; set; } = new ObservableCollection<FieldTestataOrdine.FieldCellViewModel>();

        /// <summary>
        /// Passed to the delivery-reason cell and to the new order view model opened after a
        /// duplication.
        /// </summary>
        public bool IsOrdineDiReso { get; set; }

        public Command ShowDatiTestata { get; set; }

        public Command ShowContratti { get; set; }

        /// <summary>
        /// Setting the customer also raises change notifications for every derived display
        /// property, because they all read _cliente or the ticket header.
        /// </summary>
        public Cliente Cliente
        {
            get
            {
                return _cliente;
            }
            set
            {
                _cliente = value;

                RaisePropertyChanged(() => Cliente);
                RaisePropertyChanged(() => Indirizzo);
                RaisePropertyChanged(() => Descrizione);
                RaisePropertyChanged(() => Agente);
                RaisePropertyChanged(() => PartitaIva);
                RaisePropertyChanged(() => CodiceFiscale);
            }
        }

        /// <summary>
        /// Raises Cliente as well, although Cliente reads its own field and does not change when
        /// the header changes.
        /// </summary>
        public TestataOrdine TestataOrdine
        {
            get
            {
                return _testataOrdine;
            }
            set
            {
                _testataOrdine = value;

                RaisePropertyChanged(() => TestataOrdine);
                RaisePropertyChanged(() => Cliente);
            }
        }

        public ContrattiClienteViewModel ContrattiModel
        {
            get
            {
                return _contrattiModel;
            }
            set
            {
                _contrattiModel = value;

                RaisePropertyChanged(() => ContrattiModel);
            }
        }

        public UtilityMvvm.Collegamenti.PannelloCollegamentiClienteViewModel CollegamentiModel
        {
            get
            {
                return _collegamentiModel;
            }
            set
            {
                _collegamentiModel = value;

                RaisePropertyChanged(() => CollegamentiModel);
            }
        }

        /// <summary>
        /// Tab flags bound by the view; only the two commands set them, and they keep exactly one
        /// of the two true.
        /// </summary>
        public bool IsActiveDatiTestata
        {
            get
            {
                return _isActiveDatiTestata;
            }
            set
            {
                _isActiveDatiTestata = value;

                RaisePropertyChanged(() => IsActiveDatiTestata);
            }
        }

        public bool IsActiveContratti
        {
            get
            {
                return _isActiveContratti;
            }
            set
            {
                _isActiveContratti = value;

                RaisePropertyChanged(() => IsActiveContratti);
                // The column span of the customer block depends on this flag, so it must be
                // re-notified here.
                RaisePropertyChanged(() => InfoClienteSpan);
            }
        }

        /// <summary>
        /// When a ticket header is loaded, the description and the other identifying values come
        /// from fixed positions in its alphanumeric notes (0, 1, 4 and 5) instead of from the
        /// customer.
        /// </summary>
        public string Descrizione
        {
            get
            {
                if (_testataTicket != null)
                    return _testataTicket.NoteAlfaNumeriche[0];
                else
                    return Cliente?.Descrizione;
            }
        }

        public string Indirizzo
        {
            get
            {
                if (_testataTicket != null)
                    return _testataTicket.NoteAlfaNumeriche[1];
                else
                    return Cliente?.IndirizzoSelezionato.IndirizzoCompleto;
            }
        }

        public string PartitaIva
        {
            get
            {
                if (_testataTicket != null)
                    return _testataTicket.NoteAlfaNumeriche[4];
                else
                    return Cliente?.PartitaIVA;
            }
        }

        public string CodiceFiscale
        {
            get
            {
                if (_testataTicket != null)
                    return _testataTicket.NoteAlfaNumeriche[5];
                else
                    return Cliente?.CodiceFiscale;
            }
        }

        /// <summary>
        /// With a ticket header there is no agent to show, so an empty string is returned rather
        /// than null.
        /// </summary>
        public string Agente
        {
            get
            {
                if (_testataTicket != null)
                    return string.Empty;
                else
                    return Cliente?.IndirizzoSelezionato.AgenteXIndirizzo.Descrizione;
            }
        }

        /// <summary>
        /// Column span of the customer block: 2 while the contracts tab is active, 3 otherwise.
        /// </summary>
        public int InfoClienteSpan
        {
            get
            {
                if (IsActiveContratti)
                    return 2;
                else
                    return 3;
            }
        }

        /// <summary>
        /// Read from the environment parameters on every get, so it follows the current parameter
        /// value, not the value at construction.
        /// </summary>
        public bool IsEnabledContratti
        {
            get
            {
                return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestioneContrattiCliente;
            }
        }

        /// <summary>
        /// Appends the applied contract to the translated label, for example a contract id of C01
        /// gives the translated label followed by " - C01"; an empty or whitespace id gives the
        /// label alone.
        /// </summary>
        public string LabelHeaderContratti
        {
            get
            {
                if (!String.IsNullOrWhiteSpace(TestataOrdine.ContrattoApplicato))
                    return TranslateHelper.GetLabel("TestataOrdine.Contratti") + " - " + TestataOrdine.ContrattoApplicato;
                else
                    return TranslateHelper.GetLabel("TestataOrdine.Contratti");
            }
        }

        /// <summary>
        /// Defaults to Guid.Empty when the lighter constructor is used.
        /// </summary>
        private readonly Guid _conversationId;
        private Cliente _cliente;
        private TestataOrdine _testataOrdine;
        /// <summary>
        /// Non-null only for a default customer with new-customer handling enabled; a customer
        /// change clears it.
        /// </summary>
        private TestataTicket _testataTicket;
        private ContrattiClienteViewModel _contrattiModel;
        private UtilityMvvm.Collegamenti.PannelloCollegamentiClienteViewModel _collegamentiModel;
        private readonly Guid _collegamentiId = Guid.NewGuid();

        /// <summary>
        /// The header-data tab is active initially, contracts inactive.
        /// </summary>
        private bool _isActiveDatiTestata = true;
        private bool _isActiveContratti;

        /// <summary>
        /// Fills the delivery-info list from the InfoConsegnaView field configuration, with one
        /// cell per recognised field type.
        /// </summary>
        private void PrepareFieldInfoConsegna()
        {
            // Clears first so a reload replaces the cells instead of appending duplicates.
            ClearItemsInfoConsegna();

            System.Collections.Generic.List<FieldGUI> campiDocumentoConNonUtilizzabili = BLL.GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, "InfoConsegnaView", true);

            // With no configured fields, a fixed set of five cells is shown, all modifiable and
            // all enabled.
            if (campiDocumentoConNonUtilizzabili.Count == 0)
            {
                ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldProtocolCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Protocollo"), TestataOrdine.IDElaborazione, TestataOrdine.DataRegistrazione, _conversationId));
                ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldDocumentCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Consegna"), TestataOrdine.PkDocDefinitivo.CausaleDocumento, BLL.GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente), true, true, IsOrdineDiReso, _conversationId));
                ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldDataPartenzaCellViewModel(TranslateHelper.GetLabel("TestataOrdine.DataConsegna"), TestataOrdine.DataConsegna, true, true, _conversationId));
                ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldEvasioneCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Evasione"), TestataOrdine.TipoSaldoOrdine, true, true, _conversationId));
                ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldPrelievoCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Prelievo"), TestataOrdine.IsBloccoPrelievo, true, true, _conversationId));
            }
            else
            {
                // Configured fields are added in the order the list is returned (no sorting here);
                // field types without a case are skipped.
                foreach (FieldGUI campoDocumento in campiDocumentoConNonUtilizzabili)
                {
                    switch (campoDocumento.Tipo)
                    {
                        case TipoCampoGui.ProtocolloDocumento:
                            ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldProtocolCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Protocollo"), TestataOrdine.IDElaborazione, TestataOrdine.DataRegistrazione, _conversationId));
                            break;

                        case TipoCampoGui.CausaleConsegna:
                            // The configuration flags map to two cell arguments: IsModificabile
                            // passes through, and the enabled argument is the negation of
                            // IsNonUtilizzabile.
                            ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldDocumentCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Consegna"), TestataOrdine.PkDocDefinitivo.CausaleDocumento, BLL.GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente), campoDocumento.IsModificabile, !campoDocumento.IsNonUtilizzabile, IsOrdineDiReso, _conversationId));
                            break;

                        case TipoCampoGui.DataPartenza:
                            ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldDataPartenzaCellViewModel(TranslateHelper.GetLabel("TestataOrdine.DataConsegna"), TestataOrdine.DataConsegna, campoDocumento.IsModificabile, !campoDocumento.IsNonUtilizzabile, _conversationId));
                            break;

                        case TipoCampoGui.TipoSaldoOrdine:
                            ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldEvasioneCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Evasione"), TestataOrdine.TipoSaldoOrdine, campoDocumento.IsModificabile, !campoDocumento.IsNonUtilizzabile, _conversationId));
                            break;

                        case TipoCampoGui.Prelievo:
                            ItemsInfoConsegna.Add(new FieldTestataOrdine.FieldPrelievoCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Prelievo"), TestataOrdine.IsBloccoPrelievo, campoDocumento.IsModificabile, !campoDocumento.IsNonUtilizzabile, _conversationId));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the customer-detail list from the TODCLI field configuration; unlike the delivery
        /// list there is no default set, so an empty configuration leaves the list empty.
        /// </summary>
        private void PrepareFieldDettaglioCliente()
        {
            ClearItemsDettaglioCliente();

            // Sorted by IdRiga so the cells appear in the configured row order.
            System.Collections.Generic.List<FieldGUI> campiTestataConNonUtilizzabili = BLL.GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, "TODCLI").OrderBy(x => x.IdRiga).ToList();

            foreach (FieldGUI campoTestata in campiTestataConNonUtilizzabili)
            {
                switch (campoTestata.Tipo)
                {
                    case TipoCampoGui.CodicePagamento:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldPortoCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Porto"), TestataOrdine.CodicePorto, Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti(), campoTestata.IsModificabile, !campoTestata.IsNonUtilizzabile, _conversationId));
                        break;
                    case TipoCampoGui.CodiceTrasporto:
                        // The transport cell is added only when the parameter for showing
                        // transport on the customer card is enabled; otherwise
                        // SoggettoTrasportoModel returns null.
                        if (BLL.GestioneParametri.IsAbilitataVisualizzazioneTrasportoSuSchedaCliente(Ambiente.ambienteCorrente))
                            ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldTrasportoCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Trasporto"), TestataOrdine.Trasporto.Codice, Ambiente.ambienteCorrente.LogisticaDAL.GetTrasporti(null), campoTestata.IsModificabile, !campoTestata.IsNonUtilizzabile, _conversationId));
                        break;
                    case TipoCampoGui.ModalitaDiPagamento:
                        // Payment mode is editable only when both the global parameter and the
                        // field's own flag allow it.
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldPagamentoCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Pagamento"), TestataOrdine.PagamentoDoc.InfoModalitaPagamento.Codice, Ambiente.ambienteCorrente.ListinoDAL.GetListaModalitaPagamento(), Ambiente.ambienteCorrente.ParametriDAL.IsModalitaPagamentiModificabili && campoTestata.IsModificabile, !campoTestata.IsNonUtilizzabile, _conversationId));
                        break;
                    case TipoCampoGui.GrigliaScontoTestata:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldScontiTestataCellViewModel(TranslateHelper.GetLabel("TestataOrdine.ScontiTestata"), TestataOrdine.GrigliaScontiTestata, _conversationId));
                        break;
                    case TipoCampoGui.Vettore:
                        // When the document's carrier code is not valorizzato, the cell is given
                        // the code "0".
                        string codiceVettore = "0";

                        if (Utility.IsCodiceValorizzato(TestataOrdine.VettoreDoc.Codice))
                            codiceVettore = TestataOrdine.VettoreDoc.Codice;

                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldVettoreCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Vettore"), codiceVettore, Ambiente.ambienteCorrente.LogisticaDAL.GetVettori(""), campoTestata.IsModificabile, !campoTestata.IsNonUtilizzabile, _conversationId));
                        break;
                    case TipoCampoGui.Valuta:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldValutaCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Valuta"), TestataOrdine.PagamentoDoc.ValutaModalitaDiPagamento.Codice, Ambiente.ambienteCorrente.ListinoDAL.GetListaValute(), campoTestata.IsModificabile, !campoTestata.IsNonUtilizzabile, _conversationId));
                        break;
                    case TipoCampoGui.CategoriaAttivitaCliente:
                        // Uses the first category returned for the customer's activity code, or
                        // null if none is found.
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldCategoriaCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Categoria"), Ambiente.ambienteCorrente.SoggettoDAL.GetListaCategorieAttivita(TestataOrdine.ClienteDoc.CategoriaAttivita).FirstOrDefault(), _conversationId));
                        break;
                    case TipoCampoGui.Agente:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldAgenteCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Agente"), TestataOrdine.AgenteDoc, _conversationId));
                        break;
                    case TipoCampoGui.IndirizzoTelefono:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldStandardCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Telefono"), TestataOrdine.IndirizzoDoc.NrTelefono, _conversationId));
                        break;
                    case TipoCampoGui.IndirizzoFax:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldStandardCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Fax"), TestataOrdine.IndirizzoDoc.NrFax, _conversationId));
                        break;
                    case TipoCampoGui.PosizioneAccount:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldStandardCellViewModel(TranslateHelper.GetLabel("TestataOrdine.Email"), TestataOrdine.IndirizzoDoc.EMailAddress, _conversationId));
                        break;
                    case TipoCampoGui.IndirizzoPartitaIVA:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldStandardCellViewModel(TranslateHelper.GetLabel("TestataOrdine.PartitaIVA"), TestataOrdine.ClienteDoc.PartitaIVA, _conversationId));
                        break;
                    case TipoCampoGui.IndirizzoCodiceFiscale:
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldStandardCellViewModel(TranslateHelper.GetLabel("TestataOrdine.CodiceFiscale"), TestataOrdine.ClienteDoc.CodiceFiscale, _conversationId));
                        break;
                    case TipoCampoGui.NoteDocumento:
                        // This cell receives the whole header in addition to the payment note, and
                        // its label is fixed text rather than a translated key.
                        ItemsDettaglioCliente.Add(new FieldTestataOrdine.FieldNotaCellViewModel("Nota pagamento", TestataOrdine.NotaDiPagamento, TestataOrdine, campoTestata.IsModificabile, !campoTestata.IsNonUtilizzabile, _conversationId));
                        break;
                }
            }
        }

        /// <summary>
        /// Starts duplicating the given order for another customer: opens the customer search, and
        /// on confirm continues with the destination choice, the block check and the repricing
        /// step.
        /// </summary>
        private void DuplicaDocumentoSelezionato(TestataOrdine testataOrdine)
        {
            System.Collections.Generic.List<Agente> agentiSelectedCollection = BLL.GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            var ricercaClientiPopUp = new PopUpMvvm.RicercaClienti.RicercaClientiPopUpViewModel(agentiSelectedCollection, null, null, null, 650, 600);

            PopUpManager.OpenPopUp(ricercaClientiPopUp);

            // Commands are assigned after opening the pop-up; they are only invoked by user
            // action, so the order does not matter at run time.
            ricercaClientiPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            ricercaClientiPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The selected search item is reloaded by internal code to obtain the full
                // customer record.
                var clienteSelezionato = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ricercaClientiPopUp.ItemSelezionato.Cliente.CodiceInterno);

                // The displayed customer changes as soon as a customer is confirmed, before
                // destination, block check or repricing succeed.
                Cliente = clienteSelezionato;

                var indirizziCliente = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteSelezionato.CodiceInterno, null, true, agentiSelectedCollection);

                // More than one address asks the user for a destination, exactly one is used
                // directly, and none shows an alert and stops the flow.
                if (indirizziCliente.Count > 1)
                {
                    var destinazioniClientePopUp = new PopUpMvvm.DestinazioniCliente.DestinazioniClientePopUpViewModel(ricercaClientiPopUp.ItemSelezionato.Cliente, false, 700, 600);

                    PopUpManager.OpenPopUp(destinazioniClientePopUp);

                    destinazioniClientePopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        // The customer is initialised on the chosen address before the block
                        // check, which inspects that customer.
                        BLL.GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);

                        DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
                    });
                }
                else if (indirizziCliente.Count == 1)
                {
                    BLL.GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, indirizziCliente.First().Codice);

                    DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("TestataOrdine.Attenzione"), TranslateHelper.GetLabel("TestataOrdine.NessunIndirizzoDiSpedizioneValido"), TranslateHelper.GetLabel("PopUpAlert.Ok"), 400, 250);
                }
            });
        }

        /// <summary>
        /// Decides whether the duplication may go on: a hard block shows an alert and stops, a soft
        /// block asks for confirmation, and a free address proceeds at once; any other result does
        /// nothing.
        /// </summary>
        private void DuplicazioneOrdine_ControlloDestinazione(TestataOrdine testataOrdine, Cliente cliente)
        {
            switch (BLL.GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
            {
                case BloccoIndirizzoCliente.NonPossibileUscire:

                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("TestataOrdine.Attenzione"), TranslateHelper.GetLabel("TestataOrdine.NoProseguire"), TranslateHelper.GetLabel("TestataOrdine.Ok"), 400, 250);

                    break;
                case BloccoIndirizzoCliente.PossoProseguireMaBloccato:

                    var alertPopUpDati = new AlertPopUpViewModel(TranslateHelper.GetLabel("TestataOrdine.Attenzione"), TranslateHelper.GetLabel("TestataOrdine.Continuare"), TranslateHelper.GetLabel("TestataOrdine.No"), TranslateHelper.GetLabel("SuperRicercaClientiView.Si"), 250, 400);

                    PopUpManager.OpenPopUp(alertPopUpDati);

                    alertPopUpDati.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    alertPopUpDati.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente);
                    });

                    break;
                case BloccoIndirizzoCliente.PossoProsguireEsco:

                    DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente);

                    break;
            }
        }

        /// <summary>
        /// Final duplication step, run only when the menu has a free slot for opening an order
        /// insertion; the out parameter gives the function kind used for the new tab, and with no
        /// slot nothing happens.
        /// </summary>
        private void DuplicazioneOrdine_RicalcolaPrezzatura(TestataOrdine testataOrdine, Cliente cliente)
        {
            IndicatoriFunzioniItemType functionEnum;

            if (MenuMvvm.MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum))
            {
                var ricalcoloPrezzaturaPopUp = new GestioneDocumenti.RicalcoloPrezzaturaPopUpViewModel(400, 300);

                PopUpManager.OpenPopUp(ricalcoloPrezzaturaPopUp);

                ricalcoloPrezzaturaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                ricalcoloPrezzaturaPopUp.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    // Yields for 150 ms after showing the loading pop-up, before the synchronous
                    // duplication call runs.
                    await System.Threading.Tasks.Task.Delay(150);

                    // The duplication returns the processing id of the new document, which is then
                    // used to load its header.
                    int idElaborazione = BLL.GestioneDocumento.DuplicaOrdine(Ambiente.ambienteCorrente, testataOrdine, cliente, cliente.IndirizzoSelezionato, false, false, false, true, ricalcoloPrezzaturaPopUp.IsMantieniPrezzatura, false);

                    // The new order is opened by sending a CurrentModelMessage on OpenNewFunction
                    // with a fresh order view model, grouped under the cart label and tagged with
                    // the slot's function kind.
                    MessagingCenter.Send(new MenuMvvm.CurrentModelMessage(new GestioneOrdineMvvmViewModel(BLL.GestioneDocumento.GetTestata(Ambiente.ambienteCorrente, false, idElaborazione, 1, null, false), IsOrdineDiReso) { Group = TranslateHelper.GetLabel("TestataOrdine.Carrello"), FunctionEnum = functionEnum }), "OpenNewFunction");
                });
            }
        }

        /// <summary>
        /// Changes the customer of the given order through the same search, destination and
        /// block-check chain as duplication, but ends by updating this document instead of creating
        /// a new one.
        /// </summary>
        private void CambioClienteDocumento(TestataOrdine testataOrdine)
        {
            System.Collections.Generic.List<Agente> agentiSelectedCollection = BLL.GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            var ricercaClientiPopUp = new PopUpMvvm.RicercaClienti.RicercaClientiPopUpViewModel(agentiSelectedCollection, null, null, null, 650, 600);

            PopUpManager.OpenPopUp(ricercaClientiPopUp);

            ricercaClientiPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            ricercaClientiPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                var clienteSelezionato = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ricercaClientiPopUp.ItemSelezionato.Cliente.CodiceInterno);

                // The ticket header is cleared before assigning the customer so the notifications
                // raised by the Cliente setter make the display read the new customer rather than
                // the old ticket notes.
                _testataTicket = null;
                Cliente = clienteSelezionato;

                var indirizziCliente = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteSelezionato.CodiceInterno, null, true, agentiSelectedCollection);

                if (indirizziCliente.Count > 1)
                {
                    var destinazioniClientePopUp = new PopUpMvvm.DestinazioniCliente.DestinazioniClientePopUpViewModel(ricercaClientiPopUp.ItemSelezionato.Cliente, false, 700, 600);

                    PopUpManager.OpenPopUp(destinazioniClientePopUp);

                    destinazioniClientePopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        BLL.GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);

                        // The chosen address is passed along with the customer to the repricing
                        // step.
                        CambioCliente_ControlloDestinazione(testataOrdine, clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo);
                    });
                }
                else if (indirizziCliente.Count == 1)
                {
                    BLL.GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, indirizziCliente.First().Codice);

                    CambioCliente_ControlloDestinazione(testataOrdine, clienteSelezionato, indirizziCliente.First());
                }
                else
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("TestataOrdine.Attenzione"), TranslateHelper.GetLabel("TestataOrdine.NessunIndirizzoDiSpedizioneValido"), TranslateHelper.GetLabel("TestataOrdine.Ok"), 400, 250);
                }
            });
        }

        /// <summary>
        /// Same three-way block check as for duplication, continuing to the customer-change
        /// repricing.
        /// </summary>
        private void CambioCliente_ControlloDestinazione(TestataOrdine testataOrdine, Cliente cliente, Indirizzo indirizzo)
        {
            switch (BLL.GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
            {
                case BloccoIndirizzoCliente.NonPossibileUscire:

                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("TestataOrdine.Attenzione"), TranslateHelper.GetLabel("TestataOrdine.NoProseguire"), TranslateHelper.GetLabel("TestataOrdine.Ok"), 400, 250);

                    break;
                case BloccoIndirizzoCliente.PossoProseguireMaBloccato:

                    var alertPopUpDati = new AlertPopUpViewModel(TranslateHelper.GetLabel("TestataOrdine.Attenzione"), TranslateHelper.GetLabel("TestataOrdine.Continuare"), TranslateHelper.GetLabel("TestataOrdine.No"), TranslateHelper.GetLabel("TestataOrdine.Si"), 250, 400);

                    PopUpManager.OpenPopUp(alertPopUpDati);

                    alertPopUpDati.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    alertPopUpDati.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        CambioCliente_RicalcoloPrezzature(testataOrdine, cliente, indirizzo);
                    });

                    break;
                case BloccoIndirizzoCliente.PossoProsguireEsco:
                    CambioCliente_RicalcoloPrezzature(testataOrdine, cliente, indirizzo);
                    break;
            }
        }

        /// <summary>
        /// Applies the customer change after the repricing choice: the updated header returned by
        /// the business layer is saved, then the document's views are told to reload.
        /// </summary>
        private void CambioCliente_RicalcoloPrezzature(TestataOrdine testataOrdine, Cliente cliente, Indirizzo indirizzo)
        {
            var ricalcoloPrezzaturaPopUp = new GestioneDocumenti.RicalcoloPrezzaturaPopUpViewModel(400, 300);

            PopUpManager.OpenPopUp(ricalcoloPrezzaturaPopUp);

            ricalcoloPrezzaturaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            ricalcoloPrezzaturaPopUp.ConfirmCommand = new Command(async () =>
            {
                PopUpManager.ClosePopUp();
                PopUpManager.OpenPopUpCaricamento("");
                await System.Threading.Tasks.Task.Delay(150);

                // The pop-up flag is inverted: IsMantieniPrezzatura true gives
                // mantieniPrezzoListino false, and false gives true.
                bool mantieniPrezzoListino;
                if (ricalcoloPrezzaturaPopUp.IsMantieniPrezzatura == true)
                {
                    mantieniPrezzoListino = false;
                }
                else
                {
                    mantieniPrezzoListino = true;
                }
                // The business layer returns the updated header, and that returned object is the
                // one saved.
                TestataOrdine testataAggiornata = BLL.GestioneDocumento.AggiornaDocumentoPerCambioCliente(Ambiente.ambienteCorrente, testataOrdine, cliente, mantieniPrezzoListino);
                BLL.GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, testataAggiornata);

                // ReloadInfoDocumento also reaches this view model, which rebuilds both cell
                // lists; the title update is sent with the header passed in, and the loading
                // pop-up is closed only after all four messages.
                MessagingCenter.Send(string.Empty, string.Format("ReloadInfoDocumento_{0}", _conversationId));
                MessagingCenter.Send(testataOrdine, string.Format("AggiornaTitoloFunzione{0}", _conversationId));
                MessagingCenter.Send(string.Empty, string.Format("CloseSettingsAndLinks{0}", _conversationId));
                MessagingCenter.Send(string.Empty, string.Format("RicaticaListaArticoliCarrello{0}", _conversationId));

                PopUpManager.ClosePopUpCaricamento();
            });
        }

        /// <summary>
        /// Applies the selected contract to the cart only while the contracts tab is shown and a
        /// contract is selected; otherwise it returns without changes.
        /// </summary>
        public void SetCarrelloContratto(bool isContrattiVisualizzati)
        {
            if (!isContrattiVisualizzati || ContrattiModel?.SelectedContract == null)
                return;

            // The contract id is stored on the header and saved before the rows are repriced.
            TestataOrdine.ContrattoApplicato = ContrattiModel.SelectedContract.Contratto.Id;
            BLL.GestioneDocumento.UpdateTestataOrdine(Ambiente.ambienteCorrente, TestataOrdine);
            // After repricing, the header label is refreshed and the cart list and document totals
            // are told to reload.
            BLL.GestioneDocumento.AggiornaPrezzaturaRigheOrdine(Ambiente.ambienteCorrente, TestataOrdine);
            RaisePropertyChanged(() => LabelHeaderContratti);
            MessagingCenter.Send(string.Empty, string.Format("RicaticaListaArticoliCarrello{0}", _conversationId));
            MessagingCenter.Send(string.Empty, $"UpdateTotaliDocumento_{_conversationId}");
        }

        /// <summary>
        /// Releases references: child contracts model is disposed, properties are set to null,
        /// which raises their change notifications, and both cell lists are cleared before being
        /// dropped.
        /// </summary>
        public void Dispose()
        {
            Cliente = null;
            TestataOrdine = null;
            _testataTicket = null;
            // Disposed before the property is cleared, since the reference is lost afterwards.
            ContrattiModel?.Dispose();
            ContrattiModel = null;
            CollegamentiModel = null;
            ShowDatiTestata = null;
            ShowContratti = null;

            // The null checks make a second Dispose call a no-op for the lists.
            if (ItemsInfoConsegna != null)
            {
                ClearItemsInfoConsegna();
                ItemsInfoConsegna = null;
            }

            if (ItemsDettaglioCliente != null)
            {
                ClearItemsDettaglioCliente();
                ItemsDettaglioCliente = null;
            }
        }

        /// <summary>
        /// Both clear helpers tolerate a null list, which is its state after Dispose.
        /// </summary>
        private void ClearItemsInfoConsegna()
        {
            if (ItemsInfoConsegna != null)
            {
                ItemsInfoConsegna.Clear();
            }
        }

        private void ClearItemsDettaglioCliente()
        {
            if (ItemsDettaglioCliente != null)
            {
                ItemsDettaglioCliente.Clear();
            }
        }

        /// <summary>
        /// First transport cell in the customer-detail list, or null when it was not built.
        /// </summary>
        public FieldTestataOrdine.FieldTrasportoCellViewModel SoggettoTrasportoModel => ItemsDettaglioCliente.OfType<FieldTestataOrdine.FieldTrasportoCellViewModel>().FirstOrDefault();

        public FieldTestataOrdine.FieldVettoreCellViewModel VettoriModel => ItemsDettaglioCliente.OfType<FieldTestataOrdine.FieldVettoreCellViewModel>().FirstOrDefault();

        /// <summary>
        /// Fetched from the agent cache on each get.
        /// </summary>
        public System.Collections.Generic.List<Agente> Agenti => BLL.CacheUtility.GetAgenteCache(Ambiente.ambienteCorrente);

        public Agente SelectedAgente { get; set; }

        /// <summary>
        /// Reads the document's own customer, not the Cliente property, and returns an empty list
        /// when that customer is null.
        /// </summary>
        public System.Collections.Generic.List<Indirizzo> DestinazioneMerci => TestataOrdine.ClienteDoc?.ListaIndirizzi ?? new System.Collections.Generic.List<Indirizzo>();

        public Indirizzo SelectedSede { get; set; }

        /// <summary>
        /// Shortcut used after an external search: it skips the destination choice and the block
        /// check and goes straight to repricing with the customer's currently selected address.
        /// </summary>
        public void ClienteSelezionatoInRicerca(string codiceInternoCliente)
        {
            Cliente cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceInternoCliente);
            CambioCliente_RicalcoloPrezzature(TestataOrdine, cliente, cliente.IndirizzoSelezionato);
        }
    }
}
