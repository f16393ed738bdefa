using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;

namespace BraneLio.Forms.StatisticheUtente
{
    public interface IListaStatistica
    {
        bool HasItemSelezionato { get; }
        bool IsActiveSelectedAll { get; set; }
        bool IsVisibileFiltro { get; set; }
        bool IsGestioneFullScreen { get; set; }
        void ResetSelezione();
        void SetParametriDiLancio(ParametriListaStatistica parametri);
        void SetPeriodo(int indiceAnno, int indiceMese, int indiceMeseInizio, int indiceMeseFine);
    }

    /// <summary>
    /// Filters read from the statistics filter panel and passed to every list of a screen.
    /// </summary>
    public class ParametriListaStatistica
    {
        public string CodiceCliente, CodiceIndirizzo, CodiceNazione, CodiceRegione, CodiceProvincia, CodiceZona, CodiceCategoriaStatistica, CodiceCategoriaAttivita;
        public string CodiceArticolo, CodiceMarca, CodiceTipoTipologia, CodiceTipologia, CodiceGruppo, CodiceStato;
        public bool IsVisualizzaIndirizzo, IsUMAlternativa, IsDataConsegna;
    }

    /// <summary>
    /// State shared by the statistics lists: rows, selection, "select all", the references the
    /// list was last loaded with, the launch filters and the period shown in the rows.
    /// </summary>
    public abstract class ListaStatisticaBaseViewModel<TCella> : ViewModelBase, IListaStatistica, IDisposable where TCella : class
    {
        protected readonly List<Agente> agentiSelezionati;
        protected readonly bool isAbilitatoTerzoAnno;
        protected readonly Guid functionId;
        protected ParametriListaStatistica parametri = new ParametriListaStatistica();
        protected int indiceAnno;
        protected int indiceMese = -1;
        protected int indiceMeseInizio = 1;
        protected int indiceMeseFine = 12;
        private List<StatisticaVenduto> _statistiche = new List<StatisticaVenduto>();
        private TCella _itemSelezionato;
        private bool _isActiveSelectedAll;
        private bool _isVisibileFiltro;
        private bool _isGestioneFullScreen;

        protected ListaStatisticaBaseViewModel(List<Agente> agentiSelezionati, bool isAbilitatoTerzoAnno, Guid functionId)
        {
            this.agentiSelezionati = agentiSelezionati;
            this.isAbilitatoTerzoAnno = isAbilitatoTerzoAnno;
            this.functionId = functionId;
            ResetDatiCaricati();
        }

        public event EventHandler ScollListToStart;

        protected ObservableCollection<TCella> Celle { get; } = new ObservableCollection<TCella>();

        public StatisticaVenduto Totale { get; protected set; }

        public TCella ItemSelezionato
        {
            get => _itemSelezionato;
            set
            {
                _itemSelezionato = value;
                RaisePropertyChanged(nameof(ItemSelezionato));
                if (value != null && _isActiveSelectedAll)
                    IsActiveSelectedAll = false;
            }
        }

        public bool HasItemSelezionato => ItemSelezionato != null;

        public bool IsActiveSelectedAll
        {
            get => _isActiveSelectedAll;
            set
            {
                _isActiveSelectedAll = value;
                if (value)
                    ItemSelezionato = null;
                foreach (var cella in Celle)
                    SetSelectedAll(cella, value);
                RaisePropertyChanged(nameof(IsActiveSelectedAll));
            }
        }

        public bool IsVisibileFiltro { get => _isVisibileFiltro; set { _isVisibileFiltro = value; RaisePropertyChanged(nameof(IsVisibileFiltro)); } }
        public bool IsGestioneFullScreen { get => _isGestioneFullScreen; set { _isGestioneFullScreen = value; RaisePropertyChanged(nameof(IsGestioneFullScreen)); } }

        public string RiferimentoAgenteSelezionato { get; protected set; }
        public bool RiferimentoAllAgentiSelezionati { get; protected set; }
        public string RiferimentoClienteSelezionato { get; protected set; }
        public bool RiferimentoAllClientiSelezionati { get; protected set; }
        public string RiferimentoArticoloSelezionato { get; protected set; }
        public bool RiferimentoAllArticoliSelezionati { get; protected set; }
        public string RiferimentoTipoTipologiaSelezionato { get; protected set; }
        public string RiferimentoTipologiaSelezionata { get; protected set; }
        public string RiferimentoMarcaSelezionata { get; protected set; }
        public string RiferimentoStatoSelezionato { get; protected set; }

        protected void SetRiferimenti(string codiceAgente, bool isAllAgenti, string codiceCliente, bool isAllClienti, string codiceArticolo, bool isAllArticoli,
            string codiceTipoTipologia, string codiceTipologia, string codiceMarca, string codiceStato)
        {
            RiferimentoAgenteSelezionato = codiceAgente;
            RiferimentoAllAgentiSelezionati = isAllAgenti;
            RiferimentoClienteSelezionato = codiceCliente;
            RiferimentoAllClientiSelezionati = isAllClienti;
            RiferimentoArticoloSelezionato = codiceArticolo;
            RiferimentoAllArticoliSelezionati = isAllArticoli;
            RiferimentoTipoTipologiaSelezionato = codiceTipoTipologia;
            RiferimentoTipologiaSelezionata = codiceTipologia;
            RiferimentoMarcaSelezionata = codiceMarca;
            RiferimentoStatoSelezionato = codiceStato;
        }

        /// <summary>
        /// Drops the rows and marks the references as never loaded, so the next tab change reloads.
        /// </summary>
        public void ResetDatiCaricati()
        {
            SetRiferimenti(string.Empty, false, string.Empty, false, string.Empty, false, string.Empty, string.Empty, string.Empty, string.Empty);
            _statistiche = new List<StatisticaVenduto>();
            ItemSelezionato = null;
            _isActiveSelectedAll = false;
            Celle.Clear();
        }

        public void ResetSelezione()
        {
            ItemSelezionato = null;
            IsActiveSelectedAll = false;
        }

        public void SetParametriDiLancio(ParametriListaStatistica parametri)
        {
            this.parametri = parametri;
        }

        public void SetPeriodo(int indiceAnno, int indiceMese, int indiceMeseInizio, int indiceMeseFine)
        {
            this.indiceAnno = indiceAnno;
            this.indiceMese = indiceMese;
            this.indiceMeseInizio = indiceMeseInizio;
            this.indiceMeseFine = indiceMeseFine;
        }

        protected internal static ParametroRicercaStringa Uguale(string valore)
        {
            return valore == null ? null : new ParametroRicercaStringa(valore, TipoRicercaStringa.Uguale);
        }

        protected List<Agente> GetAgentiCoinvolti(string codiceInternoAgente)
        {
            return codiceInternoAgente == null ? agentiSelezionati : new List<Agente> { Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetAgenteFromCodiceInterno(codiceInternoAgente) };
        }

        protected void Carica(List<StatisticaVenduto> statistiche)
        {
            _statistiche = statistiche ?? new List<StatisticaVenduto>();
            _isActiveSelectedAll = false;
            RaisePropertyChanged(nameof(IsActiveSelectedAll));
            ItemSelezionato = null;
            CaricaCelle();
        }

        /// <summary>
        /// Rebuilds the rows for the current period from the rows already read.
        /// </summary>
        protected void CaricaPerPeriodo(bool isGestioneFullScreen)
        {
            IsGestioneFullScreen = isGestioneFullScreen;
            ItemSelezionato = null;
            CaricaCelle();
        }

        private void CaricaCelle()
        {
            Celle.Clear();
            foreach (var statistica in _statistiche)
                Celle.Add(CreaCella(statistica));
            ScollListToStart?.Invoke(this, EventArgs.Empty);
        }

        protected abstract TCella CreaCella(StatisticaVenduto statistica);

        protected abstract void SetSelectedAll(TCella cella, bool value);

        public virtual void Dispose()
        {
            Celle.Clear();
            _statistiche = null;
        }
    }
}
