/*
 * Backs a list screen of material rows attached to a technical-assistance intervention, and every
 * property setter raises PropertyChanged through OnPropertyChanged. LoadData is the entry point:
 * it uses rows supplied by the caller or fetches them through GestioneAssistenzaTecnica, wraps
 * each in a MaterialeInterventoAssiTecModel, publishes them in ListViewItemsFilter, then fills the
 * header texts and the row count. EliminaRiga deletes a row on the backend and goes through
 * ReloadRighe back into LoadData. Button visibility follows intervento.IsEditabile and, for
 * deletion, whether any rows are loaded. Labels are looked up through TranslateHelper with the
 * controller given to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;

namespace BraneLio.Forms
{
    public class ListaMaterialiInterventoAssiTecModel : INotifyPropertyChanged
    {
        /// <summary>
        /// View passed to the constructor; every TranslateHelper.GetLabel call in this class uses
        /// it to look up labels.
        /// </summary>
        private ListaMaterialiInterventoAssiTecView controller;
        /// <summary>
        /// Wrapped rows built by LoadData; null until LoadData runs, so SetTotali and the editable
        /// branch of SetEliminaVisibile must not be called before it.
        /// </summary>
        List<MaterialeInterventoAssiTecModel> listaMateriali;
        /// <summary>
        /// Raw rows last loaded, either supplied to LoadData or fetched from
        /// GestioneAssistenzaTecnica.
        /// </summary>
        List<RigaMateriale> lmateriali = new List<RigaMateriale>();
        /// <summary>
        /// Passed by ReloadRighe to LoadData; while it is null, LoadData fetches the rows itself.
        /// </summary>
        List<RigaMateriale> ListaMateriale;


        /// <summary>
        /// Starts with an empty ListViewItemsFilter so a bound list has a non-null source before
        /// LoadData runs; numRow and numCol start at 0 and 1, and CellType holds the cell view
        /// type.
        /// </summary>
        public ListaMaterialiInterventoAssiTecModel(ListaMaterialiInterventoAssiTecView controller, InterventoAssTec intervento)
        {
            this.controller = controller;
            this.intervento = intervento;
            this.ListViewItemsFilter = new List<MaterialeInterventoAssiTecModel>();
            this.CellType = typeof(MaterialeInterventoGarmeZaCellView);
            this.numRow = 0;
            this.numCol = 1;
            // The button caption is translated once here, unlike the Etichette properties, which
            // translate on every read.
            this.btGestione = TranslateHelper.GetLabel(this.controller, ("Gestione"));
        }

        #region Proprietà
        InterventoAssTec _intervento;
        public InterventoAssTec intervento
        {
            get { return this._intervento; }
            set
            {
                this._intervento = value;
                OnPropertyChanged();
            }
        }


        List<MaterialeInterventoAssiTecModel> _ListViewItemsFilter;
        public List<MaterialeInterventoAssiTecModel> ListViewItemsFilter
        {
            get { return this._ListViewItemsFilter; }
            set
            {
                this._ListViewItemsFilter = value;
                OnPropertyChanged();
            }
        }

        int _numRow;
        public int numRow
        {
            get { return this._numRow; }
            set
            {
                this._numRow = value;
                OnPropertyChanged();
            }
        }


        int _numCol;
        public int numCol
        {
            get { return this._numCol; }
            set
            {
                this._numCol = value;
                OnPropertyChanged();
            }
        }


        Type _CellType;
        public Type CellType
        {
            get { return this._CellType; }
            set
            {
                this._CellType = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// new int() is simply 0; SetTotali overwrites it with the row count.
        /// </summary>
        int _TotaleMaterialiInt = new int();
        public int TotaleMaterialiInt
        {
            get { return this._TotaleMaterialiInt; }
            set
            {
                this._TotaleMaterialiInt = value;
                OnPropertyChanged();
            }
        }


        string _TotaleMateriali;
        public string TotaleMateriali
        {
            get { return this._TotaleMateriali; }
            set
            {
                this._TotaleMateriali = value;
                OnPropertyChanged();
            }
        }


        bool _btGestione_isVisible;
        public bool btGestione_isVisible
        {
            get { return this._btGestione_isVisible; }
            set
            {
                this._btGestione_isVisible = value;
                OnPropertyChanged();
            }
        }


        string _btGestione;
        public string btGestione
        {
            get { return this._btGestione; }
            set
            {
                this._btGestione = value;
                OnPropertyChanged();
            }
        }


        bool _isSelezionato;
        public bool isSelezionato
        {
            get { return this._isSelezionato; }
            set
            {
                this._isSelezionato = value;
                OnPropertyChanged();
            }
        }

        bool _IsVisibileButtonGestione = false;
        public bool IsVisibileButtonGestione
        {
            get { return this._IsVisibileButtonGestione; }
            set
            {
                this._IsVisibileButtonGestione = value;
                this.OnPropertyChanged();
            }
        }

        string _DatePrevisteIniziale;
        public string DatePrevisteIniziale
        {
            get { return this._DatePrevisteIniziale; }
            set
            {
                this._DatePrevisteIniziale = value;
                this.OnPropertyChanged();
            }
        }


        string _IdIntervento;
        public string IdIntervento
        {
            get { return this._IdIntervento; }
            set
            {
                this._IdIntervento = value;
                this.OnPropertyChanged();
            }
        }

        string _IdChiamata;
        public string IdChiamata
        {
            get { return this._IdChiamata; }
            set
            {
                this._IdChiamata = value;
                this.OnPropertyChanged();
            }
        }

        string _DatePrevisteFinale;
        public string DatePrevisteFinale
        {
            get { return this._DatePrevisteFinale; }
            set
            {
                this._DatePrevisteFinale = value;
                this.OnPropertyChanged();
            }
        }


        bool _IsVisibileButtonAggiungi = false;
        public bool IsVisibileButtonAggiungi
        {
            get { return this._IsVisibileButtonAggiungi; }
            set
            {
                this._IsVisibileButtonAggiungi = value;
                this.OnPropertyChanged();
            }
        }


        bool _isEliminaRigheMaterialeVisibile;
        public bool isEliminaRigheMaterialeVisibile
        {
            get { return this._isEliminaRigheMaterialeVisibile; }
            set
            {
                this._isEliminaRigheMaterialeVisibile = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// These three captions are fixed strings that do not go through TranslateHelper, and
        /// having no setter they never raise PropertyChanged.
        /// </summary>
        public string lbInizioIntervento
        {
            get
            {
                return ("Inizio intervento");
            }
        }

        public string lbFineIntervento
        {
            get
            {
                return ("Fine intervento");
            }
        }

        public string Nr
        {
            get
            {
                return "Nr";
            }
        }
        #endregion


        #region Gestione del caricamento materiali
        /// <summary>
        /// Imposta le date previste dell'intervento
        /// </summary>
        public void SetDatiIntervento()
        {
            // PKRecord is formatted through its own ToString, while PkChiamata is given the "PK"
            // format string, whose meaning lies with its type.
            IdIntervento = string.Format("Id intervento: {0}", this.intervento.PKRecord);
            IdChiamata = "Id chiamata: " + this.intervento.PkChiamata.ToString("PK");

            // Each bound date prefers the modified planning date and falls back to the original
            // one; "d" is the culture's short date pattern, so the text varies with the current
            // culture.
            if (this.intervento.DataInizioPianificazioneModificata != null)
            {
                this.DatePrevisteIniziale = (this.intervento.DataInizioPianificazioneModificata == null ? null : this.intervento.DataInizioPianificazioneModificata.Value.ToString("d"));
            }
            else
            {
                this.DatePrevisteIniziale = this.intervento.DataInzizioPianificazione.ToString("d");

            }

            if (this.intervento.DataFinePianificazioneModificata != null)
            {
                this.DatePrevisteFinale = (this.intervento.DataFinePianificazioneModificata == null ? null : this.intervento.DataFinePianificazioneModificata.Value.ToString("d"));
            }
            else
            {
                this.DatePrevisteFinale = this.intervento.DataFinePianificazione.ToString("d");

            }

        }

        /// <summary>
        /// Gestisce la lista dei materiali
        /// </summary>
        public void LoadData(List<RigaMateriale> listaRigheMateriale)
        {
            // The Gestione button is hidden on every load.
            this.btGestione_isVisible = false;
            // A non-null list, even an empty one, is used as is; only null makes the method query
            // the backend with the intervention's keys.
            if (listaRigheMateriale != null)
            {
                this.lmateriali = listaRigheMateriale;
            }
            else
            {
                this.lmateriali = GestioneAssistenzaTecnica.GetListaMateriale(Ambiente.ambienteCorrente, this.intervento.IsDefinitivoOProvvisorio, this.intervento.PKRecord.Id, this.intervento.IdElaborazione, this.intervento.ProgressivoElaborazione, null);

            }

            // Both lists are rebuilt from scratch, so earlier wrappers and their selection state
            // are dropped; ListViewItemsFilter is set twice, raising PropertyChanged for the empty
            // list and again for the filled one.
            this.listaMateriali = new List<MaterialeInterventoAssiTecModel>();
            this.ListViewItemsFilter = new List<MaterialeInterventoAssiTecModel>();

            foreach (var l in this.lmateriali)
            {
                this.listaMateriali.Add(new MaterialeInterventoAssiTecModel(l, this.intervento));

            }

            // ListViewItemsFilter and listaMateriali now refer to the same list object, so the
            // displayed items are the full set with no filtering.
            this.ListViewItemsFilter = this.listaMateriali;
            // Header texts and the count are refreshed after the list is built so that SetTotali
            // counts the new listaMateriali.
            this.SetDatiIntervento();
            this.SetTotali();
        }

        /// <summary>
        /// Visualizza i totali dei materiali
        /// </summary>
        public void SetTotali()
        {
            // Example: 1 row gives "1 " plus the translated "Riga", while 0 or 3 rows take the
            // translated "Righe".
            this.TotaleMaterialiInt = this.listaMateriali.Count();
            if (TotaleMaterialiInt == 1)
            {
                this.TotaleMateriali = this.TotaleMaterialiInt.ToString() + " " + TranslateHelper.GetLabel(this.controller, "Riga");
            }
            else if (TotaleMaterialiInt != 1)
            {
                this.TotaleMateriali = this.TotaleMaterialiInt.ToString() + " " + TranslateHelper.GetLabel(this.controller, "Righe");
            }
        }

        /// <summary>
        /// Gestisce la visibilità dei bottoni
        /// </summary>
        public void DeselezionaTuttiTranneElemento(MaterialeInterventoAssiTecModel materialeEscluso)
        {
            // Every item loses its selection, including the excluded one; only materialeEscluso
            // keeps its deletion mode, so at most that row stays in deletion mode.
            foreach (var m in this.ListViewItemsFilter)
            {
                m.isSelezionato = false;
                if (m != materialeEscluso)
                {
                    m.isModalitaCancellazione = false;
                }
            }
        }

        /// <summary>
        /// Elimina la riga del materiale
        /// </summary>
        public void EliminaRiga(MaterialeInterventoAssiTecModel rom)
        {
            // The backend row is deleted before reloading so the reload no longer returns it; if
            // the delete throws, the reload does not run.
            GestioneAssistenzaTecnica.DeleteRigaMateriale(Ambiente.ambienteCorrente, this.intervento.IdElaborazione, this.intervento.ProgressivoElaborazione, rom.IdRigaMAteriale);
            this.ReloadRighe();
        }

        /// <summary>
        /// Ricarica la lista
        /// </summary>
        public void ReloadRighe()
        {
            // Fetches with PKRecord.ToString() into lmateriali; LoadData then replaces lmateriali,
            // with ListaMateriale or, while that is null, with a fresh fetch keyed by PKRecord.Id.
            this.lmateriali = GestioneAssistenzaTecnica.GetListaMateriale(Ambiente.ambienteCorrente, this.intervento.IsDefinitivoOProvvisorio, this.intervento.PKRecord.ToString(), this.intervento.IdElaborazione, this.intervento.ProgressivoElaborazione, null);
            this.LoadData(this.ListaMateriale);
        }

        /// <summary>
        /// Imposta la visibilità dei Bottoni Aggiungi
        /// </summary>
        public void SetBottoniAggiungiVisibili()
        {
            // The Add buttons simply mirror IsEditabile.
            if (this.intervento.IsEditabile)
            {
                this.IsVisibileButtonAggiungi = true;
            }
            else
            {
                this.IsVisibileButtonAggiungi = false;
            }


        }

        /// <summary>
        /// Imposta la visibilità del bottone Elimina righe
        /// </summary>
        public void SetEliminaVisibile()
        {
            // The delete-rows button shows only for an editable intervention with at least one
            // loaded row; a non-editable intervention hides it without reading listaMateriali.
            if (!this.intervento.IsEditabile)
            {
                this.isEliminaRigheMaterialeVisibile = false;
            }
            else
            {
                if(this.listaMateriali.Count() == 0)
                {
                    this.isEliminaRigheMaterialeVisibile = false;
                }
                else
                {
                    this.isEliminaRigheMaterialeVisibile = true;
                }
            }


        }
        #endregion


        #region Etichette
        /// <summary>
        /// These expression-bodied labels query TranslateHelper on every read and never raise
        /// PropertyChanged.
        /// </summary>
        public string ID => TranslateHelper.GetLabel(this.controller, ("ID"));
        public string Codice => TranslateHelper.GetLabel(this.controller, ("Codice"));
        public string Descrizione => TranslateHelper.GetLabel(this.controller, ("Descrizione"));
        public string UM => TranslateHelper.GetLabel(this.controller, ("UM"));
        public string Quantita => TranslateHelper.GetLabel(this.controller, ("Quantita"));
        #endregion











        #region Infrastruttura standard
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters pass no argument;
        /// the null-conditional invoke does nothing when no handler is subscribed.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

    }
}
