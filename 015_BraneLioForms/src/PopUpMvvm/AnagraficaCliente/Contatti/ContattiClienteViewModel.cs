/*
 * View model for a client's contacts popup. The constructor loads the client's contacts into an
 * observable list of cell view models and sets up two commands that switch between a list pane and
 * a detail pane through a pair of boolean flags. The selected entry drives the displayed user
 * name, whose change is raised together with the selection's.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.Entity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace BraneLio.Forms.PopUpMvvm.AnagraficaCliente.Contatti
{
    public class ContattiClienteViewModel : ViewModelBase
    {
        public ContattiClienteViewModel(Cliente cliente)
        {
            Cliente = cliente;
            // Cliente must be assigned before LoadData runs, because LoadData reads
            // Cliente.CodiceInterno.
            LoadData();

            ShowListaContattiCliente = new Command(() =>
            {
                // Acts only when the list is not already active, and then sets the detail flag
                // false, so the commands never leave both panes active.
                if (!IsActiveListaContattiCliente)
                {
                    IsActiveListaContattiCliente = true;
                    IsActiveDettaglioContattiCliente = false;
                }
            });

            ShowDettaglioContattiCliente = new Command(() =>
            {
                if (!IsActiveDettaglioContattiCliente)
                {
                    IsActiveListaContattiCliente = false;
                    IsActiveDettaglioContattiCliente = true;
                }
            });
        }

        public Cliente Cliente { get; private set; }

        public Command ShowListaContattiCliente { get; private set; }
        public Command ShowDettaglioContattiCliente { get; private set; }

        public ObservableCollection<CellListaContattiViewModel> ListaContattiCliente { get; set; } = new ObservableCollection<CellListaContattiViewModel>();

        /// <summary>
        /// The list pane starts active and the detail pane starts inactive.
        /// </summary>
        private bool _isActiveListaContattiCliente = true;
        public bool IsActiveListaContattiCliente
        {
            get { return this._isActiveListaContattiCliente; }
            set
            {
                this._isActiveListaContattiCliente = value;
                RaisePropertyChanged(() => IsActiveListaContattiCliente);
            }
        }

        private bool _isActiveDettaglioContattiCliente;
        public bool IsActiveDettaglioContattiCliente
        {
            get
            {
                return this._isActiveDettaglioContattiCliente;
            }
            set
            {
                this._isActiveDettaglioContattiCliente = value;
                RaisePropertyChanged(() => IsActiveDettaglioContattiCliente);
            }
        }

        public void LoadData()
        {
            List<RiferimentoAziendale> listaRif = Ambiente.ambienteCorrente.SoggettoDAL.GetRiferimentiAziendali(Cliente.CodiceInterno, true);
            List<Agente> listaAgenti = Login.BraneLio.BLL.GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            List<Indirizzo> listaIndirizzi = Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziCliente(Cliente.CodiceInterno, null, true, listaAgenti, null, false, null, null, null, "", false);
            // Unless the parameter limits contacts to company references, each of the client's
            // addresses becomes an extra reference, appended after the real ones.
            if (!Ambiente.ambienteCorrente.ParametriDAL.IsEstraiContattiSoloDaRifAziendale)
            {
                foreach (Indirizzo i in listaIndirizzi)
                {
                    RifAz_indirizzo = new RiferimentoAziendale(){ NrTelefono = i.NrTelefono, Nome =  i.Descrizione, Cognome = "", DescrizioneFunzioneAziendale = "", NrFax = i.NrFax, EMailAddress = i.EMailAddress};
                    // Overwrites the phone set just above, joining phone and telex: "0123" and
                    // "456" give "0123 / 456".
                    RifAz_indirizzo.NrTelefono = i.NrTelefono + " / " + i.NrTelex;
                    RifAz_indirizzo.NrTelAggiuntivo = i.NrTelAggiuntivo;
                    RifAz_indirizzo.DescrizioneIndirizzo = i.Descrizione;
                    listaRif.Add(RifAz_indirizzo);
                }
            }
            // Entries are appended without clearing, so each further call to LoadData adds them
            // again.
            listaRif.ForEach(i => ListaContattiCliente.Add(new CellListaContattiViewModel(i)));
        }

        private CellListaContattiViewModel _riferimentoSelezionato;
        public CellListaContattiViewModel RiferimentoSelezionato
        {
            get {
                return _riferimentoSelezionato;
            }
            set
            {
                // Assigning the same instance again raises no notifications.
                if (_riferimentoSelezionato != value)
                {
                    _riferimentoSelezionato = value;
                    RaisePropertyChanged(() => RiferimentoSelezionato);
                    // NomeUtente is computed from the selection, so its change is raised here as
                    // well.
                    RaisePropertyChanged(() => NomeUtente);

                }
            }
        }

        public bool IsVisibileDettaglioContatti
        {
            // Read from the current parameters on every get, with no change notification.
            get { return Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoDettaglioContattiSchedaCliente; }
        }

        public string NomeUtente
        {
            // Joins name and surname with a space. Address-derived entries have an empty Cognome,
            // so their text ends with a trailing space.
            get { return RiferimentoSelezionato.RiferimentoAziendale.Nome + " " + RiferimentoSelezionato.RiferimentoAziendale.Cognome; }
        }

        /// <summary>
        /// Holds the entry being built inside the LoadData loop. Each pass assigns a new object, so
        /// every list entry is a separate instance.
        /// </summary>
        private RiferimentoAziendale RifAz_indirizzo;

    }
}
