/*
 * Backs a customer filter panel for statistics. Each filter (customer, delivery address, nation,
 * region, province, zone, statistical and activity category, point of sale) pairs a nullable value
 * with a toggle: turning the toggle on with no value opens a picker popup, and turning it off
 * clears the value. Picking a customer, address or location re-queries the data layer and
 * auto-selects each related filter that has exactly one candidate, so narrowing one filter can
 * fill in others. The period section derives start and end dates and labels from a period type
 * code and keeps the start month no later than the end month. The constructor flags choose the
 * default period type, and ClearParametri restores it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GalaSoft.MvvmLight;

using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;

using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.PopUpMvvm.DestinazioniCliente;
using BraneLio.Forms.PopUpMvvm.RicercaClienti;
using BraneLio.Forms.PopUpMvvm.SceltaPeriodoImpostazioni;
using BraneLio.Forms.UtilityMvvm.PopUp;

using Xamarin.Forms;

namespace BraneLio.Forms.StatisticheNuoveMvvm.PannelloFiltro
{
    /// <summary>
    /// Every filter region has the same shape. A value setter raises its own change and its label's
    /// change. A toggle setter opens the picker or clears the value. An IsActive property drives
    /// enabling in the view. A Select method opens a popup and attaches Close and Confirm handlers.
    /// A public Set method assigns the value first and the toggle second, so the toggle setter
    /// never reopens a picker for a value that was just supplied.
    /// </summary>
    public class ParametriFiltroClienteViewModel : ViewModelBase, IDisposable
    {
        #region Properties

        /// <summary>
        /// Loaded once in the constructor from the cached selected agents. It is passed to the
        /// customer search popup and to every location query, so all lists are restricted to these
        /// agents.
        /// </summary>
        private readonly List<Agente> _agentiCollection;
        /// <summary>
        /// The five statistic flags are fixed at construction. LoadTipiPeriodo takes the first true
        /// one to choose the default period type, and all five are forwarded to the period-type
        /// popup.
        /// </summary>
        private readonly bool _isVenduto;
        private readonly bool _isMargine;
        private readonly bool _isOrdinato;
        private readonly bool _isResiudo;
        private readonly bool _isSaldato;

        private bool _isVisibleAlert;

        private ClienteRidotto _cliente;
        /// <summary>
        /// Toggles are stored apart from the values, so a switch can be on while its picker is open
        /// and the value is still null. The picker's close handler switches it back off if nothing
        /// was chosen.
        /// </summary>
        private bool _isToggledCliente;

        private Indirizzo _indirizzo;
        private bool _isToggledDestinazione;
        private bool _isToggledVisualizzaIndirizzo;

        private CoppiaValori _nazione;
        private bool _isToggledNazione;

        private CoppiaValori _regione;
        private bool _isToggledRegione;

        private CoppiaValori _provincia;
        private bool _isToggledProvincia;

        private CoppiaValori _zona;
        private bool _isToggledZona;

        private CoppiaValori _categoriaStatistica;
        private bool _isToggledCategoriaStatistica;

        private CoppiaValori _categoriaAttivita;
        private bool _isToggledCategoriaAttivita;

        private CoppiaValori _puntoVendita;
        private bool _isToggledPuntoVendita;

        private bool _isToggledDataRegistrazione;

        /// <summary>
        /// Month choices with codes "1" to "12", paired with the zero-based label keys Mese_0 to
        /// Mese_11. The switches in SelectDataInizioPeriodo and SelectDataFinePeriodo match these
        /// same codes.
        /// </summary>
        private List<CoppiaValori> _mesiCollection;
        /// <summary>
        /// Period types offered to the popup, with codes "1", "0" and "2". The confirm handler maps
        /// a choice back to an instance from this list, so the reference comparison in
        /// TipoPeriodoData works.
        /// </summary>
        private List<CoppiaValori> _tipiPeriodoCollection;

        /// <summary>
        /// The instance of _tipiPeriodoCollection chosen at construction. ClearParametri assigns it
        /// back to TipoPeriodoData.
        /// </summary>
        private CoppiaValori _defaultTipoPeriodo;
        private CoppiaValori _tipoPeriodoData;

        public string _labelInizioPeriodo;
        private string _labelFinePeriodo;

        /// <summary>
        /// Period bounds. They are only moved by the TipoPeriodoData switch and by the month
        /// pickers, which refuse a start after the end.
        /// </summary>
        private DateTime _dataInzioPeriodo;
        private DateTime _dataFinePeriodo;
        #endregion


        #region  Constructors

        /// <summary>
        /// The flags are assigned before LoadTipiPeriodo because it reads them. The IsAbilitato and
        /// IsVisibile properties have private setters that raise no change notification, so they
        /// are set here, before any binding reads them.
        /// </summary>
        public ParametriFiltroClienteViewModel(bool isVenduto, bool isMargine, bool isOrdinato, bool isResiudo, bool isSaldato)
        {
            _isVenduto = isVenduto;
            _isMargine = isMargine;
            _isOrdinato = isOrdinato;
            _isResiudo = isResiudo;
            _isSaldato = isSaldato;

            _agentiCollection = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);

            // Assigned through the property rather than the field, so LabelDestinazione is also
            // notified.
            IsToggledVisualizzaIndirizzo = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneSuStatisticheDiIndirizzi;
            IsAbilitatoFiltroZona = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoParametroFiltroClientePerZona;
            IsAbilitatoFiltroCanaleCommerciale = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoParametroFiltroClientePerCanaleCommerciale;
            IsAbilitataGestionePuntoVendita = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataGestionePuntiVendita;
            // The date-type switch is shown when either the ordered or the residual statistic is
            // enabled in the parameters.
            IsVisibileFiltroDataRegistrazioneOConsegna = Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStatisticaOrdinato || Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataStatisticaResiduo;

            // Runs the TipoPeriodoData setter, which fills the initial dates and labels before the
            // commands exist.
            LoadTipiPeriodo();

            SelectClienteCommand = new Command(SelectCliente);
            SelectIndirizzoCommand = new Command(SelectIndirizzo);
            SelectNazioneCommand = new Command(SelectNazione);
            SelectRegioneCommand = new Command(SelectRegione);
            SelectProvinciaCommand = new Command(SelectProvincia);
            SelectZonaCommand = new Command(SelectZona);
            SelectCategoriaStatisticaCommand = new Command(SelectCategoriaStatistica);
            SelectCategoriaAttivitaCommand = new Command(SelectCategoriaAttivita);
            SelectPuntoVenditaCommand = new Command(SelectPuntoVendita);
            SelectTipoPeriodoCommand = new Command(SelectTipoPeriodo);
            SelectInizioCommand = new Command(SelectDataInizioPeriodo);
            SelectFineCommand = new Command(SelectDataFinePeriodo);
        }

        #endregion


        #region IsVisibleAlert

        public bool IsVisibleAlert
        {
            get => _isVisibleAlert;
            set
            {
                _isVisibleAlert = value;
                RaisePropertyChanged(nameof(IsVisibleAlert));
            }
        }

        #endregion


        #region Cliente

        public Command SelectClienteCommand { get; private set; }

        public ClienteRidotto Cliente
        {
            get => _cliente; set
            {
                // Compared by reference. Assigning the same instance again does nothing, so
                // confirming the same customer object does not refetch its address, while a
                // different object for the same customer does.
                if (!ReferenceEquals(_cliente, value))
                {
                    _cliente = value;
                    RaisePropertyChanged(nameof(Cliente));
                    RaisePropertyChanged(nameof(LabelCodiceCliente));
                    RaisePropertyChanged(nameof(LabelDescrizioneCliente));

                    // The IsActive properties are computed from Cliente, so the view must be told
                    // to re-evaluate them whenever the customer changes.
                    RaisePropertyChanged(nameof(IsActiveDestinazioneSelection));
                    RaisePropertyChanged(nameof(IsActiveNazioneSelection));
                    RaisePropertyChanged(nameof(IsActiveRegioneSelection));
                    RaisePropertyChanged(nameof(IsActiveProvinciaSelection));
                    RaisePropertyChanged(nameof(IsActiveZonaSelection));
                    RaisePropertyChanged(nameof(IsActiveCategoriaStatisticaSelection));
                    RaisePropertyChanged(nameof(IsActiveCategoriaAttivitaSelection));

                    // With no customer, or with more than one address, the destination is cleared.
                    // Otherwise a cached IndirizzoSelezionato is reused; failing that, the address
                    // is fetched by CodiceInterno and CodiceIndirizzo. For example, NrIndirizzi 3
                    // gives no address, while NrIndirizzi 1 with nothing cached queries
                    // SoggettoDAL once.
                    if (Cliente == null || Cliente.NrIndirizzi > 1)
                    {
                        Indirizzo = null;
                        // If the toggle was on, its setter calls SetIndirizzoSelezionato(null),
                        // which also reloads the location filters.
                        IsToggledDestinazione = false;
                    }
                    else if (Cliente.IndirizzoSelezionato != null)
                    {
                        // Indirizzo is assigned before the toggle, so the toggle setter sees a
                        // value and does not open the destination picker.
                        Indirizzo = Cliente.IndirizzoSelezionato;
                        IsToggledDestinazione = true;
                    }
                    else
                    {
                        Indirizzo = Ambiente.ambienteCorrente.SoggettoDAL.GetIndirizzoCliente(Cliente.CodiceInterno, Cliente.CodiceIndirizzo, false);
                        // The fetched address is stored on the customer object itself, so a later
                        // assignment of the same object takes the cached branch above.
                        Cliente.IndirizzoSelezionato = Indirizzo;
                        IsToggledDestinazione = true;
                    }
                }
            }
        }
        public bool IsToggledCliente
        {
            get => _isToggledCliente;
            set
            {
                // This guard also stops recursion. SetClienteSelezionato(null) assigns false
                // again, which returns here without further action.
                if (_isToggledCliente != value)
                {
                    _isToggledCliente = value;
                    RaisePropertyChanged(nameof(IsToggledCliente));

                    // Turning the switch on with no customer opens the search. Cancelling that
                    // search runs the close handler, which turns the switch back off.
                    if (_isToggledCliente && Cliente == null)
                    {
                        SelectCliente();
                    }

                    // The field is already false when SetClienteSelezionato(null) runs, so its
                    // nested toggle assignment is a no-op. It still clears the customer and
                    // refreshes the location filters from a null customer.
                    if (!_isToggledCliente)
                    {
                        SetClienteSelezionato(null);
                    }
                }
            }
        }
        public string LabelCodiceCliente
        {
            // With no customer, the code label shows the translated "all customers" text, while
            // the description label falls back to an empty string.
            get => Cliente?.Codice ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TuttiIClienti");
        }
        public string LabelDescrizioneCliente
        {
            get => Cliente?.Descrizione ?? string.Empty;
        }
        private void SelectCliente()
        {
            // The search is restricted to the selected agents.
            RicercaClientiPopUpViewModel ricercaClienti = new RicercaClientiPopUpViewModel(_agentiCollection, null, null, null, 650, 600);
            PopUpManager.OpenPopUp(ricercaClienti);

            // On cancel, the toggle is turned off only if no customer was chosen earlier, so
            // cancelling a change keeps the previous customer.
            ricercaClienti.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (Cliente is null)
                {
                    IsToggledCliente = false;
                }
            });

            ricercaClienti.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // Reads ItemSelezionato.Cliente, so the popup must have a selected item when it
                // confirms.
                SetClienteSelezionato(ricercaClienti.ItemSelezionato.Cliente);
            });
        }
        /// <summary>
        /// Public entry point, also used by ClearParametri. The order is value, toggle, then
        /// refresh. SetRiferimentiLuogoByCliente runs last and overrides the address the Cliente
        /// setter chose, using the customer's full address list for the selected agents.
        /// </summary>
        public void SetClienteSelezionato(ClienteRidotto newCliente)
        {
            Cliente = newCliente;
            IsToggledCliente = newCliente != null;
            SetRiferimentiLuogoByCliente();
        }

        #endregion


        #region Destinazoine del cliente

        public Command SelectIndirizzoCommand { get; private set; }

        public Indirizzo Indirizzo
        {
            get => _indirizzo;
            set
            {
                if (_indirizzo != value)
                {
                    _indirizzo = value;
                    RaisePropertyChanged(nameof(Indirizzo));
                    RaisePropertyChanged(nameof(LabelIndirizzo));
                }
            }
        }
        public bool IsToggledDestinazione
        {
            get => _isToggledDestinazione;
            set
            {
                if (_isToggledDestinazione != value)
                {
                    _isToggledDestinazione = value;
                    RaisePropertyChanged(nameof(IsToggledDestinazione));

                    // Same pattern as the customer toggle. Turning it on with no address opens the
                    // destination picker, and turning it off clears the address and reloads the
                    // locations.
                    if (_isToggledDestinazione && Indirizzo == null)
                    {
                        SelectIndirizzo();
                    }

                    if (!_isToggledDestinazione)
                    {
                        SetIndirizzoSelezionato(null);
                    }
                }
            }
        }
        public bool IsActiveDestinazioneSelection
        {
            // The destination picker is enabled only for a customer with more than one address.
            // With one address, the Cliente setter has already filled it.
            get => Cliente is null ? false : Cliente.NrIndirizzi > 1;
        }
        public string LabelIndirizzo
        {
            get => Indirizzo?.IndirizzoCompleto ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeDestinazioni");
        }
        private void SelectIndirizzo()
        {
            // Lists the destinations of the current Cliente.
            DestinazioniClientePopUpViewModel destinazioniClientePopUp = new DestinazioniClientePopUpViewModel(Cliente, null, null, null, false, 700, 600);
            PopUpManager.OpenPopUp(destinazioniClientePopUp);

            destinazioniClientePopUp.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (Indirizzo is null)
                {
                    IsToggledDestinazione = false;
                }
            });

            // The confirmed destination goes through SetIndirizzoSelezionato, so the location
            // filters are reloaded around it.
            destinazioniClientePopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetIndirizzoSelezionato(destinazioniClientePopUp.SelectedItem.Indirizzo);
            });
        }
        /// <summary>
        /// Unlike the nation, region and province Set methods, this one reloads the location
        /// filters even when clearing. An address change can therefore auto-fill nation, region or
        /// province.
        /// </summary>
        public void SetIndirizzoSelezionato(Indirizzo newIndirizzo)
        {
            Indirizzo = newIndirizzo;
            IsToggledDestinazione = newIndirizzo != null;
            ReloadRiferimentiLuogo();
        }

        #endregion


        #region Visualizza indirizzo

        public bool IsToggledVisualizzaIndirizzo
        {
            get { return _isToggledVisualizzaIndirizzo; }
            set
            {
                // No equality guard. Every assignment raises both notifications, including the
                // dependent label.
                _isToggledVisualizzaIndirizzo = value;
                RaisePropertyChanged(nameof(IsToggledVisualizzaIndirizzo));
                RaisePropertyChanged(nameof(LabelDestinazione));
            }
        }
        public string LabelDestinazione
        {
            // The label reads "visible" while the toggle is on and "hidden" while it is off.
            get => TranslateHelper.GetLabel(IsToggledVisualizzaIndirizzo ? "ParametriFiltroClienteStatistica.Visibili" : "ParametriFiltroClienteStatistica.Nascosti");
        }

        #endregion


        #region Nazioni

        /// <summary>
        /// The nation, region and province regions work together. Each picker query passes all
        /// three current codes, so a chosen province narrows the nation and region lists, and the
        /// reverse.
        /// </summary>
        public Command SelectNazioneCommand { get; private set; }

        public CoppiaValori Nazione
        {
            get => _nazione;
            set
            {
                if (_nazione != value)
                {
                    _nazione = value;
                    RaisePropertyChanged(nameof(Nazione));
                    // Only the label depends on the value. The toggle is kept in step by
                    // SetNazioneSelezionata, not by this setter.
                    RaisePropertyChanged(nameof(LabelNazione));
                }
            }
        }
        public bool IsToggledNazione
        {
            get => _isToggledNazione;
            set
            {
                if (_isToggledNazione != value)
                {
                    _isToggledNazione = value;
                    RaisePropertyChanged(nameof(IsToggledNazione));

                    if (_isToggledNazione && Nazione == null)
                    {
                        SelectNazione();
                    }

                    if (!_isToggledNazione)
                    {
                        SetNazioneSelezionata(null);
                    }
                }
            }
        }
        public bool IsActiveNazioneSelection
        {
            // Location filters are editable only while no customer is chosen, because a customer
            // fills them from its own data.
            get => Cliente is null ? true : false;
        }
        public string LabelNazione
        {
            get => Nazione?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeNazioni");
        }
        private void SelectNazione()
        {
            // The query combines the current province, region and nation codes with the agents,
            // the customer and the address. The entry with the current code is preselected, or
            // none if the list lacks it.
            List<CoppiaValori> elencoCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetNazioni(Provincia?.Codice, Regione?.Codice, Nazione?.Codice, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == Nazione?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Nazione"),
                                                                                        elencoCollection, elementoSelezionato,
                                                                                        450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (Nazione is null)
                {
                    IsToggledNazione = false;
                }
            });

            // Confirming an item applies it through SetNazioneSelezionata, which toggles on and
            // narrows the other location filters.
            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetNazioneSelezionata(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// The value is assigned before the toggle, so the toggle setter does not reopen the
        /// picker. The reload runs only when a nation is set; clearing one leaves region and
        /// province as they are.
        /// </summary>
        public void SetNazioneSelezionata(CoppiaValori newNazione)
        {
            Nazione = newNazione;
            IsToggledNazione = newNazione != null;

            if (IsToggledNazione)
            {
                ReloadRiferimentiLuogo();
            }
        }

        #endregion


        #region Regioni

        public Command SelectRegioneCommand { get; private set; }

        public CoppiaValori Regione
        {
            get => _regione;
            set
            {
                if (_regione != value)
                {
                    _regione = value;
                    RaisePropertyChanged(nameof(Regione));
                    RaisePropertyChanged(nameof(LabelRegione));
                }
            }
        }
        public bool IsToggledRegione
        {
            get => _isToggledRegione;
            set
            {
                if (_isToggledRegione != value)
                {
                    _isToggledRegione = value;
                    RaisePropertyChanged(nameof(IsToggledRegione));

                    if (_isToggledRegione && Regione == null)
                    {
                        SelectRegione();
                    }

                    if (!_isToggledRegione)
                    {
                        SetRegioneSelezionata(null);
                    }
                }
            }
        }
        public bool IsActiveRegioneSelection
        {
            get => Cliente is null ? true : false;
        }
        public string LabelRegione
        {
            get => Regione?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeRegioni");
        }
        private void SelectRegione()
        {
            // Same combined query as the nation picker, so region choices are limited by any
            // chosen province and nation.
            List<CoppiaValori> elencoCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetRegioni(Provincia?.Codice, Regione?.Codice, Nazione?.Codice, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == Regione?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Regione"),
                                                                                        elencoCollection, elementoSelezionato,
                                                                                        450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (Regione is null)
                {
                    IsToggledRegione = false;
                }
            });

            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetRegioneSelezionata(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// Mirrors SetNazioneSelezionata. A chosen region triggers a reload that can auto-fill a
        /// single matching nation or province.
        /// </summary>
        public void SetRegioneSelezionata(CoppiaValori newRegione)
        {
            Regione = newRegione;
            IsToggledRegione = newRegione != null;

            if (IsToggledRegione)
            {
                ReloadRiferimentiLuogo();
            }
        }

        #endregion


        #region Province

        public Command SelectProvinciaCommand { get; private set; }

        public CoppiaValori Provincia
        {
            get => _provincia;
            set
            {
                if (_provincia != value)
                {
                    _provincia = value;
                    RaisePropertyChanged(nameof(Provincia));
                    RaisePropertyChanged(nameof(LabelProvincia));
                }
            }
        }
        public bool IsToggledProvincia
        {
            get => _isToggledProvincia;
            set
            {
                if (_isToggledProvincia != value)
                {
                    _isToggledProvincia = value;
                    RaisePropertyChanged(nameof(IsToggledProvincia));

                    if (_isToggledProvincia && Provincia == null)
                    {
                        SelectProvincia();
                    }

                    if (!_isToggledProvincia)
                    {
                        SetProvinciaSelezionata(null);
                    }
                }
            }
        }
        public bool IsActiveProvinciaSelection
        {
            get => Cliente is null ? true : false;
        }

        public string LabelProvincia
        {
            get => Provincia?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeProvince");
        }
        private void SelectProvincia()
        {
            // Same combined query as the nation picker, so province choices are limited by any
            // chosen region and nation.
            List<CoppiaValori> elencoCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetProvince(Provincia?.Codice, Regione?.Codice, Nazione?.Codice, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == Provincia?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Provincia"),
                                                                                        elencoCollection, elementoSelezionato,
                                                                                        450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (Provincia is null)
                {
                    IsToggledProvincia = false;
                }
            });

            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetProvinciaSelezionata(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// Mirrors SetNazioneSelezionata. A chosen province triggers a reload that can auto-fill a
        /// single matching nation and region.
        /// </summary>
        public void SetProvinciaSelezionata(CoppiaValori newProvincia)
        {
            Provincia = newProvincia;
            IsToggledProvincia = newProvincia != null;

            if (IsToggledProvincia)
            {
                ReloadRiferimentiLuogo();
            }
        }

        #endregion


        #region Zona

        public Command SelectZonaCommand { get; private set; }
        /// <summary>
        /// Read from the parameters in the constructor. It also gates the zone step in
        /// SetRiferimentiLuogoByCliente.
        /// </summary>
        public bool IsAbilitatoFiltroZona { get; private set; }

        public CoppiaValori Zona
        {
            get => _zona;
            set
            {
                if (_zona != value)
                {
                    _zona = value;
                    RaisePropertyChanged(nameof(Zona));
                    RaisePropertyChanged(nameof(LabelZona));
                }
            }
        }
        public bool IsToggledZona
        {
            get => _isToggledZona;
            set
            {
                if (_isToggledZona != value)
                {
                    _isToggledZona = value;
                    RaisePropertyChanged(nameof(IsToggledZona));

                    if (_isToggledZona && Zona == null)
                    {
                        SelectZona();
                    }

                    if (!_isToggledZona)
                    {
                        SetZonaSelezionata(null);
                    }
                }
            }
        }
        public bool IsActiveZonaSelection
        {
            get => Cliente is null ? true : false;
        }
        public string LabelZona
        {
            get => Zona?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeZone");
        }
        private void SelectZona()
        {
            // The zone list is independent of nation, region and province. Only the agents, the
            // customer and the address narrow it, and the first argument is null here.
            List<CoppiaValori> elencoCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetZone(null, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == Zona?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Zona"),
                                                                                        elencoCollection, elementoSelezionato,
                                                                                        450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (Zona is null)
                {
                    IsToggledZona = false;
                }
            });

            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetZonaSelezionata(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// Setting a zone triggers no reload; no other filter depends on it.
        /// </summary>
        public void SetZonaSelezionata(CoppiaValori newZona)
        {
            Zona = newZona;
            IsToggledZona = newZona != null;
        }

        #endregion


        #region Canale commerciale

        public Command SelectCategoriaStatisticaCommand { get; private set; }
        /// <summary>
        /// Read from the parameters in the constructor. It also gates the statistical and activity
        /// category step in SetRiferimentiLuogoByCliente.
        /// </summary>
        public bool IsAbilitatoFiltroCanaleCommerciale { get; private set; }

        public CoppiaValori CategoriaStatistica
        {
            get => _categoriaStatistica;
            set
            {
                if (_categoriaStatistica != value)
                {
                    _categoriaStatistica = value;
                    RaisePropertyChanged(nameof(CategoriaStatistica));
                    RaisePropertyChanged(nameof(LabelCategoriaStatistica));
                }
            }
        }
        public bool IsToggledCategoriaStatistica
        {
            get => _isToggledCategoriaStatistica;
            set
            {
                if (_isToggledCategoriaStatistica != value)
                {
                    _isToggledCategoriaStatistica = value;
                    RaisePropertyChanged(nameof(IsToggledCategoriaStatistica));

                    if (_isToggledCategoriaStatistica && CategoriaStatistica == null)
                    {
                        SelectCategoriaStatistica();
                    }

                    if (!_isToggledCategoriaStatistica)
                    {
                        SetCategoriaStatisticaSelezionata(null);
                    }
                }
            }
        }
        public bool IsActiveCategoriaStatisticaSelection
        {
            get => Cliente is null ? true : false;
        }
        public string LabelCategoriaStatistica
        {
            get => CategoriaStatistica?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeCategorieStatistica");
        }
        private void SelectCategoriaStatistica()
        {
            // Statistical categories are filtered by the chosen activity category's
            // CodiceDiRiferimento and mapped to CoppiaValori, so preselection and the popup
            // compare by Codice.
            List<CoppiaValori> elencoCollection = GestioneAmministrazioneEStatistiche.GetCategorieStatistiche(Ambiente.ambienteCorrente, CategoriaAttivita?.CodiceDiRiferimento, true, true, null, null)
                .Select((i) => new CoppiaValori(i.Codice, i.Descrizione)).ToList();
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == CategoriaStatistica?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CategoriaStatistica"),
                                                                                        elencoCollection, elementoSelezionato,
                                                                                        450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (CategoriaStatistica is null)
                {
                    IsToggledCategoriaStatistica = false;
                }
            });

            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetCategoriaStatisticaSelezionata(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// Setting a statistical category reloads the activity category, which may auto-select when
        /// exactly one activity matches.
        /// </summary>
        public void SetCategoriaStatisticaSelezionata(CoppiaValori newCategoriaStatistica)
        {
            CategoriaStatistica = newCategoriaStatistica;
            IsToggledCategoriaStatistica = newCategoriaStatistica != null;

            if (IsToggledCategoriaStatistica)
            {
                ReloadRiferimentiCanaleCommerciale();
            }
        }

        public Command SelectCategoriaAttivitaCommand { get; private set; }

        public CoppiaValori CategoriaAttivita
        {
            get => _categoriaAttivita;
            set
            {
                if (_categoriaAttivita != value)
                {
                    _categoriaAttivita = value;
                    RaisePropertyChanged(nameof(CategoriaAttivita));
                    RaisePropertyChanged(nameof(LabelCategoriaAttivita));
                }
            }
        }
        public bool IsToggledCategoriaAttivita
        {
            get => _isToggledCategoriaAttivita;
            set
            {
                if (_isToggledCategoriaAttivita != value)
                {
                    _isToggledCategoriaAttivita = value;
                    RaisePropertyChanged(nameof(IsToggledCategoriaAttivita));

                    if (_isToggledCategoriaAttivita && CategoriaAttivita == null)
                    {
                        SelectCategoriaAttivita();
                    }

                    if (!_isToggledCategoriaAttivita)
                    {
                        SetCategoriaAttivitaSelezionata(null);
                    }
                }
            }
        }
        public bool IsActiveCategoriaAttivitaSelection
        {
            get => Cliente is null ? true : false;
        }
        public string LabelCategoriaAttivita
        {
            get => CategoriaAttivita?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TutteLeCategorieAttivita");
        }
        private void SelectCategoriaAttivita()
        {
            // Activity categories are filtered by the chosen statistical category's code. Each of
            // the two pickers narrows the other.
            List<CoppiaValori> elencoCollection = GestioneSoggetto.GetListaCategorieAttivita(Ambiente.ambienteCorrente, CategoriaStatistica?.Codice, null);
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == CategoriaAttivita?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CategoriaAttivita"),
                                                                                        elencoCollection, elementoSelezionato,
                                                                                        450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (CategoriaAttivita is null)
                {
                    IsToggledCategoriaAttivita = false;
                }
            });

            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetCategoriaAttivitaSelezionata(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// Setting an activity category reloads the statistical one, derived from this activity
        /// code when that toggle is off.
        /// </summary>
        public void SetCategoriaAttivitaSelezionata(CoppiaValori newCategoriaAttivita)
        {
            CategoriaAttivita = newCategoriaAttivita;
            IsToggledCategoriaAttivita = newCategoriaAttivita != null;

            if (IsToggledCategoriaAttivita)
            {
                ReloadRiferimentiCanaleCommerciale();
            }
        }

        #endregion


        #region Punto vendita

        public Command SelectPuntoVenditaCommand { get; private set; }
        /// <summary>
        /// Read from the parameters in the constructor.
        /// </summary>
        public bool IsAbilitataGestionePuntoVendita { get; private set; }

        public CoppiaValori PuntoVendita
        {
            get => _puntoVendita;
            set
            {
                if (_puntoVendita != value)
                {
                    _puntoVendita = value;
                    RaisePropertyChanged(nameof(PuntoVendita));
                    RaisePropertyChanged(nameof(LabelPuntoVendita));
                }
            }
        }
        public bool IsToggledPuntoVendita
        {
            get => _isToggledPuntoVendita;
            set
            {
                if (_isToggledPuntoVendita != value)
                {
                    _isToggledPuntoVendita = value;
                    RaisePropertyChanged(nameof(IsToggledPuntoVendita));

                    if (_isToggledPuntoVendita && PuntoVendita == null)
                    {
                        SelectPuntoVendita();
                    }

                    if (!_isToggledPuntoVendita)
                    {
                        SetPuntoVenditaSelezionato(null);
                    }
                }
            }
        }
        public bool IsActivePuntoVenditaSelection
        {
            // Unlike the other IsActive properties, this one ignores the customer. It is true
            // exactly while no point of sale is set.
            get => PuntoVendita is null ? true : false;
        }
        public string LabelPuntoVendita
        {
            get => PuntoVendita?.Descrizione ?? TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TuttiIPuntiVendita");
        }
        private void SelectPuntoVendita()
        {
            // The list comes from the visible points of sale and ignores every other filter.
            List<CoppiaValori> elencoCollection = GestioneLogistica.GetListaPVVisibili(Ambiente.ambienteCorrente);
            CoppiaValori elementoSelezionato = elencoCollection.FirstOrDefault((i) => i.Codice == PuntoVendita?.Codice);

            ListaGenericaPopUpViewModel listaGenerica = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.PuntiVendita"),
                                                               elencoCollection, elementoSelezionato,
                                                               450, 500);
            PopUpManager.OpenPopUp(listaGenerica);

            listaGenerica.CloseCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                if (PuntoVendita is null)
                {
                    IsToggledPuntoVendita = false;
                }
            });

            listaGenerica.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                SetPuntoVenditaSelezionato(listaGenerica.ItemSelezionato);
            });
        }
        /// <summary>
        /// No reload follows; no other filter depends on the point of sale.
        /// </summary>
        public void SetPuntoVenditaSelezionato(CoppiaValori newPuntoVendita)
        {
            PuntoVendita = newPuntoVendita;
            IsToggledPuntoVendita = newPuntoVendita != null;
        }

        #endregion


        #region Data registrazione / consegan

        /// <summary>
        /// Read from the parameters in the constructor.
        /// </summary>
        public bool IsVisibileFiltroDataRegistrazioneOConsegna { get; private set; }
        /// <summary>
        /// No equality guard. Every assignment notifies both the toggle and the label derived from
        /// it.
        /// </summary>
        public bool IsToggledDataRegistrazione
        {
            get { return _isToggledDataRegistrazione; }
            set
            {
                _isToggledDataRegistrazione = value;
                RaisePropertyChanged(nameof(IsToggledDataRegistrazione));
                RaisePropertyChanged(nameof(DataRegistrazioneConsegna));
            }
        }
        public string DataRegistrazioneConsegna
        {
            // On means delivery date and off means registration date. The label is the only state
            // derived from the toggle.
            get => TranslateHelper.GetLabel(IsToggledDataRegistrazione ? "ParametriFiltroClienteStatistica.DataConsegna" : "ParametriFiltroClienteStatistica.DataRegistrazione");
        }
        #endregion


        #region Periodo

        public Command SelectTipoPeriodoCommand { get; private set; }
        public Command SelectInizioCommand { get; private set; }
        public Command SelectFineCommand { get; private set; }

        public CoppiaValori TipoPeriodoData
        {
            get => _tipoPeriodoData;
            set
            {
                // Compared by reference. Assigning the instance already held leaves dates and
                // labels untouched, so ClearParametri nulls the field first to force a recompute.
                if (_tipoPeriodoData != value)
                {
                    _tipoPeriodoData = value;
                    RaisePropertyChanged(nameof(TipoPeriodoData));

                    // Both month pickers are enabled or disabled by the type code, so they are
                    // re-notified on every change.
                    RaisePropertyChanged(nameof(IsEnabledSelectDataInizio));
                    RaisePropertyChanged(nameof(IsEnabledSelectDataFine));

                    // All dates fall in the current year. "0" gives January 1 to December 31, and
                    // "1" and "2" give January 1 to today. "3" to "8" give fixed ranges: Jan–Mar,
                    // Jan–Jun, Apr–Jun, Jul–Dec, Jul–Sep and Oct–Dec. Any other code leaves the
                    // dates and labels unchanged. Because the switch reads Codice, the new value
                    // must be non-null.
                    switch (_tipoPeriodoData.Codice)
                    {
                        case "0":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 12, 31);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                            break;
                        case "1":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                            DataFinePeriodo = DateTime.Now.Date;
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
                            break;
                        case "2":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                            DataFinePeriodo = DateTime.Now.Date;
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
                            break;
                        case "3":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 3, 31);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2");
                            break;
                        case "4":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 6, 30);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                            break;
                        case "5":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 4, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 6, 30);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                            break;
                        case "6":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 7, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 12, 31);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                            break;
                        case "7":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 7, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 9, 30);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8");
                            break;
                        case "8":
                            DataInzioPeriodo = new DateTime(DateTime.Now.Year, 10, 1);
                            DataFinePeriodo = new DateTime(DateTime.Now.Year, 12, 31);
                            LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9");
                            LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                            break;
                    }
                }
            }
        }
        public string LabelInizioPeriodo
        {
            get => _labelInizioPeriodo;
            set
            {
                _labelInizioPeriodo = value;
                RaisePropertyChanged(nameof(LabelInizioPeriodo));
            }
        }
        public string LabelFinePeriodo
        {
            get => _labelFinePeriodo;
            set
            {
                _labelFinePeriodo = value;
                RaisePropertyChanged(nameof(LabelFinePeriodo));
            }
        }
        /// <summary>
        /// No validation here. The ordering of start and end is enforced only by the month picker
        /// handlers.
        /// </summary>
        public DateTime DataInzioPeriodo
        {
            get => _dataInzioPeriodo;
            set
            {
                _dataInzioPeriodo = value;
                RaisePropertyChanged(nameof(DataInzioPeriodo));
            }
        }
        public DateTime DataFinePeriodo
        {
            get => _dataFinePeriodo;
            set
            {
                _dataFinePeriodo = value;
                RaisePropertyChanged(nameof(DataFinePeriodo));
            }
        }
        /// <summary>
        /// The start month can be changed for types "1" and "2", but the end month only for "2".
        /// Type "1" keeps the end at today.
        /// </summary>
        public bool IsEnabledSelectDataInizio
        {
            get => TipoPeriodoData?.Codice == "1" || TipoPeriodoData?.Codice == "2";
        }
        public bool IsEnabledSelectDataFine
        {
            get => TipoPeriodoData?.Codice == "2";
        }
        private void SelectTipoPeriodo()
        {
            // The popup receives the offered types, the current type and the five statistic flags.
            SceltaPeriodoImpostazioniPopUpViewModel sceltaPeriodoImpostazioniPopUp = new SceltaPeriodoImpostazioniPopUpViewModel(_tipiPeriodoCollection,
                                                                                                                                 TipoPeriodoData,
                                                                                                                                 _isVenduto, _isMargine, _isOrdinato, _isResiudo, _isSaldato,
                                                                                                                                 500, 500);
            PopUpManager.OpenPopUp(sceltaPeriodoImpostazioniPopUp);

            // Cancelling only closes the popup and leaves the period as it was.
            sceltaPeriodoImpostazioniPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            sceltaPeriodoImpostazioniPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                // The choice is mapped back by code to the list instance, so the reference
                // comparison in TipoPeriodoData works. For example, with "2" set to Mar–May,
                // reconfirming "2" keeps Mar–May, while choosing "1" resets to January through
                // today.
                TipoPeriodoData = _tipiPeriodoCollection.FirstOrDefault((i) => i.Codice == sceltaPeriodoImpostazioniPopUp.TipoPeriodoSelezionato.Codice);
            });
        }
        private void SelectDataInizioPeriodo()
        {
            // Opened with no preselection, so the list never highlights the current start month.
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.TipoPeriodo"),
                                                                                             _mesiCollection,
                                                                                             null,
                                                                                             450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                DateTime dataInizio;
                string labelInizio;
                // Code n becomes day 1 of month n in the current year; for example, "4" gives
                // April 1 with label Mese_3. An unmatched code falls back to January.
                switch (listaGenericaPopUp.ItemSelezionato.Codice)
                {
                    case "1":
                        dataInizio = new DateTime(DateTime.Now.Year, 1, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                        break;
                    case "2":
                        dataInizio = new DateTime(DateTime.Now.Year, 2, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1");
                        break;
                    case "3":
                        dataInizio = new DateTime(DateTime.Now.Year, 3, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2");
                        break;
                    case "4":
                        dataInizio = new DateTime(DateTime.Now.Year, 4, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3");
                        break;
                    case "5":
                        dataInizio = new DateTime(DateTime.Now.Year, 5, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4");
                        break;
                    case "6":
                        dataInizio = new DateTime(DateTime.Now.Year, 6, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                        break;
                    case "7":
                        dataInizio = new DateTime(DateTime.Now.Year, 7, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                        break;
                    case "8":
                        dataInizio = new DateTime(DateTime.Now.Year, 8, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7");
                        break;
                    case "9":
                        dataInizio = new DateTime(DateTime.Now.Year, 9, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8");
                        break;
                    case "10":
                        dataInizio = new DateTime(DateTime.Now.Year, 10, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9");
                        break;
                    case "11":
                        dataInizio = new DateTime(DateTime.Now.Year, 11, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10");
                        break;
                    case "12":
                        dataInizio = new DateTime(DateTime.Now.Year, 12, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                        break;
                    default:
                        dataInizio = new DateTime(DateTime.Now.Year, 1, 1);
                        labelInizio = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                        break;
                }
                // A start after the current end is refused with an alert and nothing changes. For
                // example, with the end at March 31, picking "5" (May 1) is refused. A start equal
                // to the end is accepted.
                if (dataInizio > DataFinePeriodo)
                {
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, 400, 250);
                    return;
                }
                DataInzioPeriodo = dataInizio.Date;
                LabelInizioPeriodo = labelInizio;
            });
        }
        private void SelectDataFinePeriodo()
        {
            ListaGenericaPopUpViewModel listaGenericaPopUp = new ListaGenericaPopUpViewModel(TranslateHelper.GetLabel("ParametriFiltroClienti.TipoPeriodo"),
                                                                                             _mesiCollection,
                                                                                             null,
                                                                                             450, 500);
            PopUpManager.OpenPopUp(listaGenericaPopUp);

            listaGenericaPopUp.CloseCommand = new Command(PopUpManager.ClosePopUp);
            listaGenericaPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();
                DateTime dataFine;
                string labelFine;
                // Code n becomes the last day of month n. February uses DaysInMonth, so it gives
                // 29 in a leap year and 28 otherwise. An unmatched code falls back to December 31.
                switch (listaGenericaPopUp.ItemSelezionato.Codice)
                {
                    case "1":
                        dataFine = new DateTime(DateTime.Now.Year, 1, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                        break;
                    case "2":
                        dataFine = new DateTime(DateTime.Now.Year, 2, DateTime.DaysInMonth(DateTime.Now.Year, 2));
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1");
                        break;
                    case "3":
                        dataFine = new DateTime(DateTime.Now.Year, 3, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2");
                        break;
                    case "4":
                        dataFine = new DateTime(DateTime.Now.Year, 4, 30);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3");
                        break;
                    case "5":
                        dataFine = new DateTime(DateTime.Now.Year, 5, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4");
                        break;
                    case "6":
                        dataFine = new DateTime(DateTime.Now.Year, 6, 30);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                        break;
                    case "7":
                        dataFine = new DateTime(DateTime.Now.Year, 7, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                        break;
                    case "8":
                        dataFine = new DateTime(DateTime.Now.Year, 8, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7");
                        break;
                    case "9":
                        dataFine = new DateTime(DateTime.Now.Year, 9, 30);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8");
                        break;
                    case "10":
                        dataFine = new DateTime(DateTime.Now.Year, 10, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9");
                        break;
                    case "11":
                        dataFine = new DateTime(DateTime.Now.Year, 11, 30);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10");
                        break;
                    case "12":
                        dataFine = new DateTime(DateTime.Now.Year, 12, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                        break;
                    default:
                        dataFine = new DateTime(DateTime.Now.Year, 12, 31);
                        labelFine = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                        break;
                }
                // An end before the current start is refused with an alert and nothing changes.
                // For example, with the start at May 1, picking "3" (March 31) is refused.
                if (dataFine < DataInzioPeriodo)
                {
                    PopUpManager.OpenAlertPopUp("ErroreSelDataDoc", true, false, 400, 250);
                    return;
                }
                DataFinePeriodo = dataFine.Date;
                LabelFinePeriodo = labelFine;
            });
        }
        /// <summary>
        /// Returns the "today" label only for an end date equal to today's date. Otherwise month n
        /// maps to key Mese_{n-1}, so any day in October gives Mese_9. A valid DateTime always has
        /// a month from 1 to 12, so the fallback branch is not reached.
        /// </summary>
        public string GetLabelFromData(DateTime data, bool isFine)
        {
            if (data.Date == DateTime.Now.Date && isFine)
            {
                return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
            }

            switch (data.Month)
            {
                case 1: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                case 2: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1");
                case 3: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2");
                case 4: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3");
                case 5: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4");
                case 6: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5");
                case 7: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6");
                case 8: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7");
                case 9: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8");
                case 10: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9");
                case 11: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10");
                case 12: return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11");
                default: return "error";
            }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Aggiorna i socetti di riferimento luoghi e canale commerciale in funzione del cliente
        /// </summary>
        private void SetRiferimentiLuogoByCliente()
        {
            // A null customer still runs the query, limited by agents only. Exactly one address
            // selects it and toggles it on; any other count clears it. For example, a customer
            // with two addresses leaves the address empty, though the nation can still fill if
            // both addresses share one nation.
            List<Indirizzo> indirizziCollection = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziCliente(Cliente?.CodiceInterno, AgentiCoinvolti: _agentiCollection);
            if (indirizziCollection.Count == 1)
            {
                Indirizzo = indirizziCollection.FirstOrDefault();
                IsToggledDestinazione = true;
            }
            else
            {
                Indirizzo = null;
                // If the destination toggle was on, its setter calls
                // SetIndirizzoSelezionato(null). That reloads nation, region and province before
                // the blocks below query them again.
                IsToggledDestinazione = false;
            }

            // Nation, region and province are queried with no location codes, only the agents, the
            // customer and the address just chosen. Each is filled only when exactly one candidate
            // remains.
            List<CoppiaValori> nazioniCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetNazioni(null, null, null, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            if (nazioniCollection.Count == 1)
            {
                Nazione = nazioniCollection.FirstOrDefault();
                IsToggledNazione = true;
            }
            else
            {
                Nazione = null;
                IsToggledNazione = false;
            }
            List<CoppiaValori> regioniCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetRegioni(null, null, null, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            if (regioniCollection.Count == 1)
            {
                Regione = regioniCollection.FirstOrDefault();
                IsToggledRegione = true;
            }
            else
            {
                Regione = null;
                IsToggledRegione = false;
            }

            List<CoppiaValori> provinceCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetProvince(null, null, null, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
            if (provinceCollection.Count == 1)
            {
                Provincia = provinceCollection.FirstOrDefault();
                IsToggledProvincia = true;
            }
            else
            {
                Provincia = null;
                IsToggledProvincia = false;
            }

            // The zone is looked up only when zone filtering is enabled. It passes the address's
            // own Zona as the first argument.
            if (IsAbilitatoFiltroZona)
            {
                List<CoppiaValori> zoneCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetZone(Indirizzo?.Zona, _agentiCollection, Cliente?.CodiceInterno, Indirizzo?.Codice);
                if (zoneCollection.Count == 1)
                {
                    Zona = zoneCollection.FirstOrDefault();
                    IsToggledZona = true;
                }
                else
                {
                    Zona = null;
                    IsToggledZona = false;
                }
            }

            // The statistical category is derived from the customer's activity code, and the
            // activity list is filtered by that same code. Each is filled only on a match: a found
            // category, or a single activity.
            if (IsAbilitatoFiltroCanaleCommerciale)
            {
                CategoriaStatistica categoriaStatistica = GestioneAmministrazioneEStatistiche.GetCategoriaStatisticaFromCodiceAttivitaCliente(Ambiente.ambienteCorrente, Cliente?.CategoriaAttivita);
                if (categoriaStatistica != null)
                {
                    CategoriaStatistica = new CoppiaValori(categoriaStatistica.Codice, categoriaStatistica.Descrizione);
                    IsToggledCategoriaStatistica = true;
                }
                else
                {
                    CategoriaStatistica = null;
                    IsToggledCategoriaStatistica = false;
                }

                List<CoppiaValori> categorieAttivitaCollection = GestioneSoggetto.GetListaCategorieAttivita(Ambiente.ambienteCorrente, null, Cliente?.CategoriaAttivita);
                if (categorieAttivitaCollection.Count == 1)
                {
                    CategoriaAttivita = categorieAttivitaCollection.FirstOrDefault();
                    IsToggledCategoriaAttivita = true;
                }
                else
                {
                    CategoriaAttivita = null;
                    IsToggledCategoriaAttivita = false;
                }
            }
        }

        /// <summary>
        /// Ricarica i riferimenti di nazione, regione e provincia
        /// </summary>
        private void ReloadRiferimentiLuogo()
        {
            // The codes are captured before any update, so a value auto-filled in this call does
            // not narrow the later queries of the same call. For example, with only a province
            // toggled, nation and region are both queried with that province code alone.
            string codiceNazione = IsToggledNazione ? Nazione?.Codice : null;
            string codiceRegione = IsToggledRegione ? Regione?.Codice : null;
            string codiceProvincia = IsToggledProvincia ? Provincia?.Codice : null;

            if (!IsToggledNazione)
            {
                // Customer and address are passed as null here, unlike in
                // SetRiferimentiLuogoByCliente. Only the agents and the toggled location codes
                // restrict the list.
                List<CoppiaValori> nazioniCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetNazioni(codiceProvincia, codiceRegione, codiceNazione, _agentiCollection, null, null);
                if (nazioniCollection.Count == 1)
                {
                    Nazione = nazioniCollection.FirstOrDefault();
                    IsToggledNazione = true;
                }
                else
                {
                    // This branch runs only when the toggle is already off, so assigning false is
                    // a no-op and no picker or clearing cascade starts.
                    Nazione = null;
                    IsToggledNazione = false;
                }
            }

            if (!IsToggledRegione)
            {
                List<CoppiaValori> regioniCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetRegioni(codiceProvincia, codiceRegione, codiceNazione, _agentiCollection, null, null);
                if (regioniCollection.Count == 1)
                {
                    Regione = regioniCollection.FirstOrDefault();
                    IsToggledRegione = true;
                }
                else
                {
                    Regione = null;
                    IsToggledRegione = false;
                }
            }

            if (!IsToggledProvincia)
            {
                List<CoppiaValori> provinceCollection = Ambiente.ambienteCorrente.LogisticaDAL.GetProvince(codiceProvincia, codiceRegione, codiceNazione, _agentiCollection, null, null);
                if (provinceCollection.Count == 1)
                {
                    Provincia = provinceCollection.FirstOrDefault();
                    IsToggledProvincia = true;
                }
                else
                {
                    Provincia = null;
                    IsToggledProvincia = false;
                }
            }
        }

        /// <summary>
        /// Ricarica i riferimenti categoria statistica e categoria attività
        /// </summary>
        private void ReloadRiferimentiCanaleCommerciale()
        {
            // Captured before updating, as in ReloadRiferimentiLuogo. A category filled in this
            // call does not narrow the next lookup.
            string codiceCategoriaStatistica = IsToggledCategoriaStatistica ? CategoriaStatistica?.Codice : null;
            string codiceCategoriaAttivita = IsToggledCategoriaAttivita ? CategoriaAttivita?.Codice : null;

            if (!IsToggledCategoriaStatistica)
            {
                // With the activity toggle off, the code passed is null.
                CategoriaStatistica categoriaStatistica = GestioneAmministrazioneEStatistiche.GetCategoriaStatisticaFromCodiceAttivitaCliente(Ambiente.ambienteCorrente, codiceCategoriaAttivita);
                if (categoriaStatistica != null)
                {
                    CategoriaStatistica = new CoppiaValori(categoriaStatistica.Codice, categoriaStatistica.Descrizione);
                    IsToggledCategoriaStatistica = true;
                }
                else
                {
                    CategoriaStatistica = null;
                    IsToggledCategoriaStatistica = false;
                }
            }
            if (!IsToggledCategoriaAttivita)
            {
                // Both codes are passed, so the activity list narrows to the toggled statistical
                // category and activity. It auto-fills only when exactly one activity remains.
                List<CoppiaValori> categorieAttivitaCollection = GestioneSoggetto.GetListaCategorieAttivita(Ambiente.ambienteCorrente, codiceCategoriaStatistica, codiceCategoriaAttivita);
                if (categorieAttivitaCollection.Count == 1)
                {
                    CategoriaAttivita = categorieAttivitaCollection.FirstOrDefault();
                    IsToggledCategoriaAttivita = true;
                }
                else
                {
                    CategoriaAttivita = null;
                    IsToggledCategoriaAttivita = false;
                }
            }
        }

        private void LoadTipiPeriodo()
        {
            double nrMesiIntervalloMax = Ambiente.ambienteCorrente.ParametriDAL.NumeroMassimoMesiIntervalloRicercaOrdini;

            this._mesiCollection = new List<CoppiaValori>() {
                new CoppiaValori("1", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0")),
                new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_1")),
                new CoppiaValori("3", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_2")),
                new CoppiaValori("4", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_3")),
                new CoppiaValori("5", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_4")),
                new CoppiaValori("6", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_5")),
                new CoppiaValori("7", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_6")),
                new CoppiaValori("8", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_7")),
                new CoppiaValori("9", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_8")),
                new CoppiaValori("10", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_9")),
                new CoppiaValori("11", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_10")),
                new CoppiaValori("12", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_11"))
            };

            // Only codes "0", "1" and "2" are offered, so only those reach TipoPeriodoData through
            // the popup.
            this._tipiPeriodoCollection = new List<CoppiaValori>() {
                new CoppiaValori("1", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CalcoloADataOdierna")),
                new CoppiaValori("0", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Annointero")),
                new CoppiaValori("2", TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CalcoloAPeriodo"))
            };

            TipoPeriodoImpostazioniStatistica tipoPeriodoPreferito;
            // The first true flag wins, in the order venduto, margine, ordinato, residuo, saldato.
            // With none set, the enum's AnnoInteroRiepilogo member is used.
            if (_isVenduto)
            {
                tipoPeriodoPreferito = GestioneUtility.GetCache_TipoPeriodoImpostazioniStatisticaVendutoDefault(Ambiente.ambienteCorrente);
            }
            else if (_isMargine)
            {
                tipoPeriodoPreferito = GestioneUtility.GetCache_TipoPeriodoImpostazioniStatisticaMargineDefault(Ambiente.ambienteCorrente);
            }
            else if (_isOrdinato)
            {
                tipoPeriodoPreferito = GestioneUtility.GetCache_TipoPeriodoImpostazioniStatisticaOrdinatoDefault(Ambiente.ambienteCorrente);
            }
            else if (_isResiudo)
            {
                tipoPeriodoPreferito = GestioneUtility.GetCache_TipoPeriodoImpostazioniStatisticaResiduoDefault(Ambiente.ambienteCorrente);
            }
            else if (_isSaldato)
            {
                tipoPeriodoPreferito = GestioneUtility.GetCache_TipoPeriodoImpostazioniStatisticaSaldatoDefault(Ambiente.ambienteCorrente);
            }
            else
            {
                tipoPeriodoPreferito = TipoPeriodoImpostazioniStatistica.AnnoInteroRiepilogo;
            }

            // The setter runs first with the found instance, and that same reference is then
            // stored as the default. The enum's integer value, as a string, must equal one of the
            // offered codes, because the next line reads TipoPeriodoData.Codice.
            this._defaultTipoPeriodo = TipoPeriodoData = _tipiPeriodoCollection.FirstOrDefault(x => x.Codice == ((int)tipoPeriodoPreferito).ToString());

            if (TipoPeriodoData.Codice == "2")
            {
                DataInzioPeriodo = new DateTime(DateTime.Now.Year, 1, 1);
                DataFinePeriodo = DateTime.Now.Date;
                LabelInizioPeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Mese_0");
                LabelFinePeriodo = TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Oggi");
            }
        }

        /// <summary>
        /// Builds the summary text for the current period type. Code "2" inserts the start and end
        /// month labels into the translated format; "0" and "1" return fixed labels. Any other code
        /// throws, so TipoPeriodoData must hold one of the three offered codes.
        /// </summary>
        public string GetEtichettaTipoPeriodoSelezionato()
        {
            switch (TipoPeriodoData.Codice)
            {
                case "0":
                    return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.Annointero");
                case "1":
                    return TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CalcoloADataOdierna");
                case "2":
                    return String.Format(TranslateHelper.GetLabel("ParametriFiltroClienteStatistica.CalcoloDaMeseAMese"), LabelInizioPeriodo, LabelFinePeriodo);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Clearing the customer first refreshes the filters from a null customer, which can
        /// auto-fill single candidates. The later Set calls then clear each filter. The address
        /// clear reloads locations once more, but the following nation, region and province clears
        /// undo any auto-fill.
        /// </summary>
        public void ClearParametri()
        {
            SetClienteSelezionato(null);
            SetIndirizzoSelezionato(null);
            SetNazioneSelezionata(null);
            SetRegioneSelezionata(null);
            SetProvinciaSelezionata(null);
            SetZonaSelezionata(null);
            SetCategoriaStatisticaSelezionata(null);
            SetCategoriaAttivitaSelezionata(null);
            SetPuntoVenditaSelezionato(null);

            // The field is nulled so the setter sees a change even when the default is already
            // current. This recomputes the dates and labels and drops custom start or end months.
            _tipoPeriodoData = null;
            TipoPeriodoData = _defaultTipoPeriodo;
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
