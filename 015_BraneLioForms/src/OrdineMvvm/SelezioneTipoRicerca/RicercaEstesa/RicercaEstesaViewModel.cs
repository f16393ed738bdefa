/*
 * Drives an extended item search form: it builds view models for the fields configured for the
 * RicercaArticoliEstesa form, plus a few fields it appends itself, and folds their current search
 * parameters into one ExtendedSearchResultsMessage. Commands and MessagingCenter subscriptions are
 * keyed by a conversation id, so senders and listeners of one conversation reach only each other.
 * ListaCampi must be built, in the constructor or through ResetPreference, before searching,
 * resetting fields or answering requests, since those paths walk it. Property changes raised by
 * the cells keep IsDatiInseriti and the item-type selector in step with the user's choices.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Views;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.SelezioneTipoRicerca.RicercaEstesa
{
    /// <summary>
    /// Bindable view model for the extended search panel; Dispose drops its commands and field
    /// list.
    /// </summary>
    public class RicercaEstesaViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Appended to every message key, so two open searches with different ids never receive
        /// each other's messages.
        /// </summary>
        private readonly System.Guid _conversationId;
        private readonly Cliente _cliente;
        /// <summary>
        /// The cell built from the Selecttipoarticolo layout entry, kept so a change of the
        /// TipoTipologia field can be forwarded to it; if the layout has several such entries, the
        /// last one built wins.
        /// </summary>
        private FieldSelettoreViewModel _fieldSelettoreTipologia;

        private List<FieldRicercaEstesaViewModelBase> _listaCampi;

        /// <summary>
        /// True while at least one cell holds a non-null search parameter; recomputed in
        /// Cella_PropertyChanged.
        /// </summary>
        private bool _isDatiInseriti;

        /// <summary>
        /// Raised by the ChangeSearchType command with empty event args.
        /// </summary>
        public event EventHandler<EventArgs> CambioTipoRicerca;

        public RicercaEstesaViewModel(Cliente cliente, bool isDefaultEstesa, Guid conversationId)
        {
            _cliente = cliente;
            _conversationId = conversationId;

            // When false the list stays null until ResetPreference builds it.
            if (isDefaultEstesa)
            {
                PrepareListaFieldRicercaEstesa();
            }

            Cerca = new Command(() =>
            {
                // Builds the message from the current field values at execution time, not at
                // construction.
                MessagingCenter.Send(PrepareResultRicercaEstesaFromListaFields(), $"ExtendedSearch_{_conversationId}");
            });

            Pulisci = new Command(() =>
            {
                // The clear message goes out before the per-field reset message, so listeners see
                // them in that order.
                MessagingCenter.Send(string.Empty, $"ExtendedClear_{_conversationId}");
                MessagingCenter.Send(string.Empty, $"ResetAllFieldRicercaEstesa_{_conversationId}");
            });

            CloseAllPannel = new Command(() =>
            {
                MessagingCenter.Send(string.Empty, $"CloseAllPannels_{_conversationId}");
            });

            ChangeSearchType = new Command(() => {
                CambioTipoRicerca?.Invoke(this, new EventArgs());
            });

            // Questa opzione è utilizzata nel caso sia stata selezionata la ricerca estesa dalla popup
            // poi viene effettuata la ricerca ed il sistema passa alla pagina dei risultati
            // in questo caso occorre effettuare la ricerca con i parametri inseriti
            MessagingCenter.Subscribe<string>(this, $"SearchAndLaunch_{_conversationId}", msg =>
            {
                Cerca.Execute(null);
            });

            //Per poter accogliere parametri di ricerca estesa esterni al binding della UI (vedi ultimi ordini)
            MessagingCenter.Subscribe<Login.BraneLio.Entity.CoppiaValori>(this, $"SetRicercaUltimiOrdiniVeloce_{_conversationId}", (coppiaValori) =>
            {
                foreach (var field in ListaCampi)
                {
                    if (field is FieldRicercaViewModel fieldRicercaCliente)
                    {
                        fieldRicercaCliente.SearchValue = string.Empty;

                    }
                    else if (field is FieldSelettoreViewModel fieldSelettore)
                    {
                        fieldSelettore.IsActiveChangeValue = false;
                        fieldSelettore.SelectedValue = null;
                        fieldSelettore.ParametroDiRicerca = null;
                    }
                }
            });

            // Request and reply over MessagingCenter: a message on the Get key is answered by
            // sending the current search message on the matching Set key.
            MessagingCenter.Subscribe<string>(this, $"GetArticoliCoinvoltiRicercaEstesaXVarianti_{conversationId}", msg =>
            {
                MessagingCenter.Send(PrepareResultRicercaEstesaFromListaFields(), $"SetArticoliCoinvoltiRicercaEstesaXVarianti_{conversationId}");
            });
        }

        /// <summary>
        /// The setter raises PropertyChanged on each assignment, including the null set in Dispose.
        /// </summary>
        public List<FieldRicercaEstesaViewModelBase> ListaCampi
        {
            get
            {
                return _listaCampi;
            }
            set
            {
                _listaCampi = value;
                RaisePropertyChanged(nameof(ListaCampi));
            }
        }

        public Command ChangeSearchType { get; set; }
        public Command CloseAllPannel { get; set; }
        public Command Pulisci { get; set; }
        public Command Cerca { get; set; }

        public bool IsDatiInseriti
        {
            get => _isDatiInseriti;
            set
            {
                _isDatiInseriti = value;
                RaisePropertyChanged(nameof(IsDatiInseriti));
            }
        }

        /// <summary>
        /// Builds the field list only if it does not exist yet; an existing list keeps its cells
        /// and their current values.
        /// </summary>
        public void ResetPreference()
        {
            if (ListaCampi == null)
            {
                PrepareListaFieldRicercaEstesa();
            }
        }

        /// <summary>
        /// Reads the configured fields, sorts them by IdRiga, appends the built-in fields after the
        /// highest row, then turns each supported field type into a cell and publishes the whole
        /// list with one assignment.
        /// </summary>
        public void PrepareListaFieldRicercaEstesa()
        {
            var fields = GestioneUtility.GetFieldsOfGUI(Ambiente.ambienteCorrente, "RicercaArticoliEstesa").OrderBy(x => x.IdRiga).ToList();
            // Stays 0 for an empty layout, so the appended fields then get rows 1, 2 and, for
            // BASE, 3.
            int max = 0;
            if (fields != null && fields.Any())
            {
                max = fields.Max(x => x.IdRiga);
            }
            // Row numbers continue from the layout: with configured rows up to 5, this field gets
            // 6, ArticoliXCataloghi 7 and Linea 8; appended after sorting, they stay at the end in
            // this order.
            var vendutoClientePeriodo = new Login.BraneLio.Entity.FieldGUI()
            {
                IdForm = "RicercaArticoliEstesa",
                IdField = "VendutoClientePerPeriodo",
                IsAttivo = true,
                Tipo = Login.BraneLio.Entity.TipoCampoGui.Checkbox,
                IdRiga = ++max,
            };
            fields.Add(vendutoClientePeriodo);
            var articoliXCataloghi = new Login.BraneLio.Entity.FieldGUI()
            {
                IdForm = "RicercaArticoliEstesa",
                IdField = "ArticoliXCataloghi",
                IsAttivo = true,
                Tipo = Login.BraneLio.Entity.TipoCampoGui.Selectarticolocatalogo,
                IdRiga = ++max,
            };
            fields.Add(articoliXCataloghi);

            // The storage-line selector is added only when the current company code is BASE.
            if (Ambiente.ambienteCorrente.CodiceSocietario == "BASE")
            {
                var lineaStoccaggio = new Login.BraneLio.Entity.FieldGUI()
                {
                    IdForm = "RicercaArticoliEstesa",
                    IdField = "Linea",
                    IsAttivo = true,
                    Tipo = Login.BraneLio.Entity.TipoCampoGui.Areastoccaggio,
                    IdRiga = ++max,
                };
                fields.Add(lineaStoccaggio);
            }

            var result = new List<FieldRicercaEstesaViewModelBase>();
            foreach (var field in fields)
            {//ATTENZIONE: I CAMPI VANNO CHIAMATI COME IN RICERCAARTICOLI.XML
                FieldRicercaEstesaViewModelBase cella;
                // Each handled type yields one cell whose CodiceCampo is the layout's IdField;
                // every selector receives its list of value pairs here, once, when the list is
                // built.
                switch (field.Tipo)
                {
                    case Login.BraneLio.Entity.TipoCampoGui.SearchText:
                        cella = new FieldRicercaViewModel(field.IdField, _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Selectmarcaarticolo:
                        cella = new FieldSelettoreViewModel(field.IdField, GestioneArticolo.GetListaMarcheArticoloAsListaCoppieValori(Ambiente.ambienteCorrente), _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Selecttipologiaarticolo:
                        cella = new FieldSelettoreViewModel(field.IdField, GestioneArticolo.GetListaTipiTipologiaArticoloAsListaCoppieValori(Ambiente.ambienteCorrente), _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Selecttipoarticolo:
                        // The assignment both adds the cell to the list and keeps a reference for
                        // TipoTipologia updates.
                        cella = _fieldSelettoreTipologia = new FieldSelettoreViewModel(field.IdField, GestioneArticolo.GetListaTipiArticoloAsListaCoppieValori(Ambiente.ambienteCorrente, null), _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Selectgruppoarticolo:
                        // For SYDENIX the group selector is not shown even when the layout lists
                        // it.
                        if (Login.BraneLio.Ambiente.ambienteCorrente.CodiceSocietario == "SYDENIX")
                        {
                            continue;
                        }
                        cella = new FieldSelettoreViewModel(field.IdField, GestioneArticolo.GetListaGruppiArticoloAsListaCoppieValori(Ambiente.ambienteCorrente), _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Selectstatoarticolo:
                        cella = new FieldSelettoreViewModel(field.IdField, GestioneArticolo.GetListaStatiArticoloAsListaCoppieValori(Ambiente.ambienteCorrente), _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Areastoccaggio:
                        cella = new FieldSelettoreViewModel(field.IdField, Login.BraneLio.Ambiente.ambienteCorrente.LogisticaDAL.GetCategorieDiStoccaggio(string.Empty), _conversationId);
                        break;
                    case Login.BraneLio.Entity.TipoCampoGui.Selectarticolocatalogo:
                        cella = new FieldSelettoreViewModel(field.IdField, GestioneArticolo.GetListaCataloghiArticoliAsListaCoppieValori(Ambiente.ambienteCorrente), _conversationId);
                        break;
                    // Checkbox, switch, label and Selectip entries, and any other type, produce no
                    // cell, so they are neither shown nor read when the message is built.
                    case Login.BraneLio.Entity.TipoCampoGui.Checkbox:
                        continue;
                    case Login.BraneLio.Entity.TipoCampoGui.Checkboxswitch:
                        continue;
                    case Login.BraneLio.Entity.TipoCampoGui.Label:
                        continue;
                    case Login.BraneLio.Entity.TipoCampoGui.Selectip:
                        continue;
                    default:
                        continue;
                }
                // Every kept cell is subscribed before the list is published, so value changes
                // reach Cella_PropertyChanged.
                cella.PropertyChanged += Cella_PropertyChanged;
                result.Add(cella);
            }
            ListaCampi = result;
        }

        private void Cella_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to the search parameter matter; the name compared is just the property
            // name, so any cell raising it is handled. Example: a user picks a brand, its
            // parameter becomes non-null and IsDatiInseriti turns true; clearing every cell turns
            // it back to false.
            if (e.PropertyName == nameof(FieldSelettoreViewModel.ParametroDiRicerca))
            {
                IsDatiInseriti = ListaCampi.Any(f => f.ParametroDiRicerca != null);
                //Verifica cambio valore Tipo Tipologia
                if (sender is FieldSelettoreViewModel fieldCambiato && fieldCambiato.CodiceCampo == "TipoTipologia")
                {
                    // Only the field built from the Selecttipoarticolo layout entry is told about
                    // the new value; if the layout holds no such entry, _fieldSelettoreTipologia
                    // stays null and nothing is updated.
                    _fieldSelettoreTipologia?.SetTipoTipologiaSelezionata(fieldCambiato.ParametroDiRicerca?.valore);
                }
            }
        }

        /// <summary>
        /// Copies each cell's parameter into the message property matching its CodiceCampo,
        /// compared case-sensitively; unknown codes are ignored, cells with no value write null,
        /// and if two cells share a code the later one in the list wins.
        /// </summary>
        public ExtendedSearchResultsMessage PrepareResultRicercaEstesaFromListaFields()
        {
            var risultato = new ExtendedSearchResultsMessage();
            foreach (var field in ListaCampi)
            {
                switch (field.CodiceCampo)
                {
                    case "codiceArticolo":
                        risultato.CodiceArticolo = field.ParametroDiRicerca;
                        break;
                    case "descrizioneArticolo":
                        risultato.DescrizioneArticolo = field.ParametroDiRicerca;
                        break;
                    case "Marca":
                        risultato.Marca = field.ParametroDiRicerca;
                        break;
                    case "Tipologia":
                        risultato.Tipologia = field.ParametroDiRicerca;
                        break;
                    case "Stato":
                        risultato.Stato = field.ParametroDiRicerca;
                        break;
                    case "VendutoClientePerPeriodo":
                        risultato.VendutoCliente = field.ParametroDiRicerca;
                        break;
                    case "ArticoliXCataloghi":
                        risultato.ArticoliXCatalogo = field.ParametroDiRicerca;
                        break;
                    case "codiceArticoloInterno":
                        risultato.CodiceArticoloInterno = field.ParametroDiRicerca;
                        break;
                    case "Linea":
                        risultato.CategoriaStoccaggio = field.ParametroDiRicerca;
                        break;
                    case "Gruppo":
                        risultato.Gruppo = field.ParametroDiRicerca;
                        break;
                }
            }
            return risultato;
        }

        /// <summary>
        /// Clears the list before dropping it, so the cells are no longer reachable from this view
        /// model; the list setter raises PropertyChanged with null.
        /// </summary>
        public void Dispose()
        {
            ChangeSearchType = null;
            CloseAllPannel = null;
            Pulisci = null;
            Cerca = null;

            if (ListaCampi != null)
            {
                ListaCampi.Clear();
                ListaCampi = null;
            }
        }
    }
}
