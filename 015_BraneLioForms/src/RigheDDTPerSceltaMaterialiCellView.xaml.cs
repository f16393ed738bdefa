/*
 * A list cell for a document header: RigheDDTPerSceltaMaterialiCellModel copies date, causale,
 * year, number and row count out of a TestataDocumento into string properties that raise
 * PropertyChanged for binding, plus several selection flags. RigheDDTPerSceltaMaterialiCellView
 * changes none of these values itself. Its two handlers forward the bound model to the current
 * responder view under the keys "CellaSelezionata" and "SelezioneMultiplaDDT", leaving any change
 * of selection state to that responder.
 */
using Login.BraneLio.Entity;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms
{
    public class RigheDDTPerSceltaMaterialiCellModel : INotifyPropertyChanged
    {
        public ContentView controller;
        private bool _isSelezionato;
        private bool _isCheckSelezioneMultiplaIsOn;
        private bool _isMultiselezioneAttiva;
        private string _Data;
        private string _Causale;
        private string _Anno;
        private string _Numero;
        private string _NrRighe;
        private bool _isCheckMultiselezioneVisibile;
        public TestataDocumento testataDocumento {get;set;}
        
        /// <summary>
        /// The multi-select checkbox starts visible, and the display strings are filled at once.
        /// testataDocumento and its PkDocDefinitivo must be non-null, or SetData throws here.
        /// </summary>
        public RigheDDTPerSceltaMaterialiCellModel(ContentView controller, TestataDocumento testataDocumento)
        {
            this.controller = controller;
            this.testataDocumento = testataDocumento;
            isCheckMultiselezioneVisibile = true;
            SetData();
        }

        public bool isSelezionato
        {
            get { return _isSelezionato; }
            set
            {
                _isSelezionato = value;
                OnPropertyChanged();
            }
        }

        public bool isCheckSelezioneMultiplaIsOn
        {
            get { return _isCheckSelezioneMultiplaIsOn; }
            set
            {
                _isCheckSelezioneMultiplaIsOn = value;
                OnPropertyChanged();
            }
        }

        public bool isMultiselezioneAttiva
        {
            get { return _isMultiselezioneAttiva; }
            set
            {
                _isMultiselezioneAttiva = value;
                OnPropertyChanged();
            }
        }

        public string Data
        {
            get { return _Data; }
            set
            {
                _Data = value;
                OnPropertyChanged();
            }
        }

        public string Causale
        {
            get { return _Causale; }
            set
            {
                _Causale = value;
                OnPropertyChanged();
            }
        }

        public string Anno
        {
            get { return _Anno; }
            set
            {
                _Anno = value;
                OnPropertyChanged();
            }
        }

        public string Numero
        {
            get { return _Numero; }
            set
            {
                _Numero = value;
                OnPropertyChanged();
            }
        }

        public string NrRighe
        {
            get { return _NrRighe; }
            set
            {
                _NrRighe = value;
                OnPropertyChanged();
            }
        }

        public bool isCheckMultiselezioneVisibile
        {
            get { return _isCheckMultiselezioneVisibile; }
            set
            {
                _isCheckMultiselezioneVisibile = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The values are copied, not bound. If the TestataDocumento changes later, the cell keeps
        /// the old text until SetData runs again. Each assignment raises its own PropertyChanged.
        /// "d" formats the date with the current culture's short date pattern. The numeric fields
        /// use their plain ToString, so a row count of 12 shows as "12".
        /// </summary>
        public void SetData()
        {
            Data = testataDocumento.DataRegistrazione.ToString("d");
            Causale = testataDocumento.PkDocDefinitivo.CausaleDocumento;
            Anno = testataDocumento.PkDocDefinitivo.AnnoDocumento.ToString();
            Numero = testataDocumento.PkDocDefinitivo.NumeroDocumento.ToString();
            NrRighe = testataDocumento.NrRighe.ToString();
        }

        #region INotifyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so the Causale setter raises
        /// "Causale". The setters raise this even when the new value equals the old one.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RigheDDTPerSceltaMaterialiCellView : ContentViewExt, IIdentity
    {
        RigheDDTPerSceltaMaterialiCellModel model;

        public string MyMBId { get { return "RigheDDTPerSceltaMaterialiCellView"; } }

        public RigheDDTPerSceltaMaterialiCellView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Selection is left to the responder. This handler only forwards the model, which is null
        /// if the BindingContext is of another type.
        /// </summary>
        public void SelezionaRiga(object sender, EventArgs e)
        {
            RigheDDTPerSceltaMaterialiCellModel model = this.BindingContext as RigheDDTPerSceltaMaterialiCellModel;
            Utility_view.GetCurrentResponderView(this).Command(this, "CellaSelezionata", model);
        }

        /// <summary>
        /// The checkbox state on the model (isCheckSelezioneMultiplaIsOn) is not changed here. The
        /// responder receives the model under "SelezioneMultiplaDDT" and decides what to do.
        /// </summary>
        public void CheckSelezioneMultiplaClicked(object sender, EventArgs e)
        {
            RigheDDTPerSceltaMaterialiCellModel model = this.BindingContext as RigheDDTPerSceltaMaterialiCellModel;
            Utility_view.GetCurrentResponderView(this).Command(this, "SelezioneMultiplaDDT", model);
        }

    }
}
