/*
 * Holds the state of an extended article search form as bindable properties and turns each filled
 * field into a search parameter. Each free-text field has a value, a TipoRicercaStringa mode, a
 * criterio label, a keyboard and a focus flag. Setting either the value or the mode rebuilds that
 * field's ParametroRicercaStringa, which is null when the text is empty, and then calls
 * ControllaCampi. Lookup fields such as brand, group or status get a parameter with the fixed
 * sEUGuale mode, while their toggles, not their codes, drive ControllaCampi. ControllaCampi shows
 * or hides the clean and search buttons together, and pulisciParametri resets the model along with
 * the view's switches, selections and label texts.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Login.BraneLio.Entity;

namespace BraneLio.Forms
{
    /// <summary>
    /// Bindable model for the extended article search. Its properties raise PropertyChanged with
    /// their own name through CallerMemberName. The public param_ fields are plain fields, so
    /// rebuilding them raises no notification. Only the properties that wrap them do.
    /// </summary>
    public class RicercaArticoliEstesaModel : INotifyPropertyChanged
    {

        /// <summary>
        /// View passed to the constructor. The default-text properties hand it to
        /// TranslateHelper.GetLabel, and pulisciParametri reads and writes its switches and
        /// selections. That method dereferences it without a null check.
        /// </summary>
        RicercaArticoliEstesaView controller;

        /// <summary>
        /// Seeds each lookup label with its translated default through the label setters. The
        /// button flags keep their default false, which matches what ControllaCampi would compute
        /// with every field empty and every toggle off.
        /// </summary>
        public RicercaArticoliEstesaModel(RicercaArticoliEstesaView controller)
        {
            // Stored before the label assignments below, because each defaultText getter passes
            // controller to TranslateHelper.
            this.controller = controller;
            lDescMarca_Text = defaultTextMarca;
            lDescTipoTipologia_Text = defaultTextTipoTipologia;
            lDescTipologia_Text = defaultTextTipologia;
            lDescGruppo_Text = defaultTextGruppo;
            lDescStato_Text = defaultTextStato;
            lDescCStoccaggio_Text = defaultTextCStoccaggio;
            lDescrCodArticolo_Text = defaultCodArticolo;
            lDescVendutoCliente_Text = defaultTextVendutoCliente;
            lDescArticoliCataloghi_Text = defaultTextArticoliCataloghi;
        }

        /// <summary>
        /// Plain bindable text. ControllaCampi does not read it and no parameter is built from it,
        /// so it never affects the buttons or the search parameters.
        /// </summary>
        private string _DescrioneArticolo;
        public string DescrioneArticolo
        {
            get { return _DescrioneArticolo; }
            set
            {
                _DescrioneArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Written by ControllaCampi and by the end of pulisciParametri. The two flags always
        /// receive the same value.
        /// </summary>
        private bool _isBottonePulisciVisibile;
        private bool _isBottoneCercaVisibile;

        public bool isBottonePulisciVisibile
        {
            get { return _isBottonePulisciVisibile; }
            set
            {
                _isBottonePulisciVisibile = value;
                OnPropertyChanged();
            }
        }


        public bool isBottoneCercaVisibile
        {
            get { return _isBottoneCercaVisibile; }
            set
            {
                _isBottoneCercaVisibile = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Rebuilt by Set_codiceArticolo whenever the text or its mode changes. It is null when the
        /// text is null or empty, so a null field means this criterion is not in use.
        /// </summary>
        public ParametroRicercaStringa param_codiceArticolo;
        private string _codiceArticolo;

        /// <summary>
        /// The backing field is stored first because Set_codiceArticolo reads codiceArticolo
        /// through the getter. PropertyChanged for this property fires only after the parameter and
        /// the button flags have been updated.
        /// </summary>
        public string codiceArticolo
        {
            get { return _codiceArticolo; }
            set
            {
                _codiceArticolo = value;
                Set_codiceArticolo();
                OnPropertyChanged();
            }
        }

        private TipoRicercaStringa _TipoRicerca_codiceArticolo;

        /// <summary>
        /// Changing the mode rebuilds the parameter, so an existing parameter never keeps an older
        /// mode. Assigning criterio_codiceArticolo first only serves to raise its change
        /// notification, since its getter derives the text from this enum.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_codiceArticolo
        {
            get { return _TipoRicerca_codiceArticolo; }
            set
            {
                _TipoRicerca_codiceArticolo = value;
                criterio_codiceArticolo = _TipoRicerca_codiceArticolo.ToString();
                Set_codiceArticolo();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Example: with codiceArticolo "AB12" and mode M, this builds a parameter from ("AB12",
        /// M). Setting the text to "" or null instead leaves param_codiceArticolo null. Either way,
        /// ControllaCampi then recomputes the buttons. Whitespace is not trimmed, so " " still
        /// yields a parameter.
        /// </summary>
        public void Set_codiceArticolo()
        {
            if (!String.IsNullOrEmpty(codiceArticolo))
            {
                param_codiceArticolo = new ParametroRicercaStringa(codiceArticolo, TipoRicerca_codiceArticolo);
            }
            else
            {
                param_codiceArticolo = null;
            }

            ControllaCampi();
        }


        /// <summary>
        /// Receives whatever is assigned through criterio_codiceArticolo, but the getter below does
        /// not read it.
        /// </summary>
        private string _criterio_codiceArticolo;

        /// <summary>
        /// The getter always returns TipoRicerca_codiceArticolo.ToString(), so bindings show the
        /// current mode name whatever string was last assigned. The setter's visible effect is
        /// raising PropertyChanged for "criterio_codiceArticolo".
        /// </summary>
        public string criterio_codiceArticolo
        {
            get { return TipoRicerca_codiceArticolo.ToString(); }
            set
            {
                _criterio_codiceArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keyboard type bound to the article code entry. Nothing in this model derives it or reads
        /// it.
        /// </summary>
        private Xamarin.Forms.Keyboard _tastiera_codiceArticolo;

        public Xamarin.Forms.Keyboard tastiera_codiceArticolo
        {
            get { return _tastiera_codiceArticolo; }
            set
            {
                _tastiera_codiceArticolo = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_codiceArticolo;

        /// <summary>
        /// Focus flag for the article code entry. It is only stored and notified here.
        /// </summary>
        public bool focus_codiceArticolo
        {
            get { return _focus_codiceArticolo; }
            set
            {
                _focus_codiceArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Built by Set_descrizioneArticolo from the description text and its mode. It is null
        /// while the description is null or empty.
        /// </summary>
        public ParametroRicercaStringa param_descrizioneArticolo;
        private string _descrizioneArticolo;

        /// <summary>
        /// Same order as codiceArticolo: store, rebuild the parameter and the buttons, then notify.
        /// </summary>
        public string descrizioneArticolo
        {
            get { return _descrizioneArticolo; }
            set
            {
                _descrizioneArticolo = value;
                Set_descrizioneArticolo();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The backing field is public, so writing it directly skips the setter. In that case the
        /// parameter is not rebuilt and no notification is raised until the next assignment through
        /// TipoRicerca_descrizioneArticolo or descrizioneArticolo.
        /// </summary>
        public TipoRicercaStringa _TipoRicerca_descrizioneArticolo;

        /// <summary>
        /// The setter updates the criterio notification, then rebuilds param_descrizioneArticolo
        /// with the new mode, then notifies for itself.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_descrizioneArticolo
        {
            get { return _TipoRicerca_descrizioneArticolo; }
            set
            {
                _TipoRicerca_descrizioneArticolo = value;
                criterio_descrizioneArticolo = _TipoRicerca_descrizioneArticolo.ToString();
                Set_descrizioneArticolo();
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// The same rule as the other free-text builders applies: a non-empty text gives a
        /// parameter with the chosen mode, and an empty or null text gives null. ControllaCampi
        /// runs in both branches.
        /// </summary>
        public void Set_descrizioneArticolo()
        {
            if (!String.IsNullOrEmpty(descrizioneArticolo))
            {
                param_descrizioneArticolo = new ParametroRicercaStringa(descrizioneArticolo, TipoRicerca_descrizioneArticolo);
            }
            else
            {
                param_descrizioneArticolo = null;
            }

            ControllaCampi();
        }

        public string _criterio_descrizioneArticolo;

        /// <summary>
        /// Reports TipoRicerca_descrizioneArticolo.ToString() no matter what was assigned. The
        /// backing field above only records the last assignment.
        /// </summary>
        public string criterio_descrizioneArticolo
        {
            get { return TipoRicerca_descrizioneArticolo.ToString(); }
            set
            {
                _criterio_descrizioneArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keyboard type for the description entry, stored and notified only.
        /// </summary>
        private Xamarin.Forms.Keyboard _tastiera_descrizioneArticolo;

        public Xamarin.Forms.Keyboard tastiera_descrizioneArticolo
        {
            get { return _tastiera_descrizioneArticolo; }
            set
            {
                _tastiera_descrizioneArticolo = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_descrizioneArticolo;

        /// <summary>
        /// Focus flag for the description entry, stored and notified only.
        /// </summary>
        public bool focus_descrizioneArticolo
        {
            get { return _focus_descrizioneArticolo; }
            set
            {
                _focus_descrizioneArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Parameter for the extended search text. It is null when ricercaEstesaArticolo is null or
        /// empty, otherwise it is paired with TipoRicerca_ricercaEstesaArticolo.
        /// </summary>
        public ParametroRicercaStringa param_ricercaEstesaArticolo;

        public string _ricercaEstesaArticolo;

        /// <summary>
        /// Assigning string.Empty here, as pulisciParametri does, clears
        /// param_ricercaEstesaArticolo and lets ControllaCampi drop this field from the button
        /// check.
        /// </summary>
        public string ricercaEstesaArticolo
        {
            get { return _ricercaEstesaArticolo; }
            set
            {
                _ricercaEstesaArticolo = value;
                Set_ricercaEstesaArticolo();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// It reads the current mode at call time. A parameter built before a mode change is
        /// therefore replaced when the mode setter calls this method again.
        /// </summary>
        public void Set_ricercaEstesaArticolo()
        {
            if (!String.IsNullOrEmpty(ricercaEstesaArticolo))
            {
                param_ricercaEstesaArticolo = new ParametroRicercaStringa(ricercaEstesaArticolo, TipoRicerca_ricercaEstesaArticolo);
            }
            else
            {
                param_ricercaEstesaArticolo = null;
            }

            ControllaCampi();
        }

        public TipoRicercaStringa _TipoRicerca_ricercaEstesaArticolo;

        /// <summary>
        /// This setter rebuilds the parameter before updating the criterio label. The order does
        /// not matter to the label, because criterio_ricercaEstesaArticolo reads the enum directly.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_ricercaEstesaArticolo
        {
            get { return _TipoRicerca_ricercaEstesaArticolo; }
            set
            {
                _TipoRicerca_ricercaEstesaArticolo = value;
                Set_ricercaEstesaArticolo();
                criterio_ricercaEstesaArticolo = _TipoRicerca_ricercaEstesaArticolo.ToString();
                OnPropertyChanged();
            }
        }

        public string _criterio_ricercaEstesaArticolo;

        /// <summary>
        /// The getter derives the text from the mode enum, so this property and
        /// TipoRicerca_ricercaEstesaArticolo always agree when read.
        /// </summary>
        public string criterio_ricercaEstesaArticolo
        {
            get { return TipoRicerca_ricercaEstesaArticolo.ToString(); }
            set
            {
                _criterio_ricercaEstesaArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Keyboard type for the extended search entry, stored and notified only.
        /// </summary>
        private Xamarin.Forms.Keyboard _tastiera_ricercaEstesaArticolo;

        public Xamarin.Forms.Keyboard tastiera_ricercaEstesaArticolo
        {
            get { return _tastiera_ricercaEstesaArticolo; }
            set
            {
                _tastiera_ricercaEstesaArticolo = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_ricercaEstesaArticolo;

        /// <summary>
        /// Focus flag for the extended search entry, stored and notified only.
        /// </summary>
        public bool focus_ricercaEstesaArticolo
        {
            get { return _focus_ricercaEstesaArticolo; }
            set
            {
                _focus_ricercaEstesaArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Parameter for the customer article code. It follows the same null-when-empty rule and is
        /// rebuilt on changes to the text or the mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceArticoloCliente;

        public string _codiceArticoloCliente;

        /// <summary>
        /// Example: codiceArticoloCliente "C-7" gives a parameter built from "C-7" and
        /// TipoRicerca_codiceArticoloCliente. Clearing the text sets the parameter to null.
        /// ControllaCampi follows in both cases.
        /// </summary>
        public void Set_codiceArticoloCliente()
        {
            if (!String.IsNullOrEmpty(codiceArticoloCliente))
            {
                param_codiceArticoloCliente = new ParametroRicercaStringa(codiceArticoloCliente, TipoRicerca_codiceArticoloCliente);
            }
            else
            {
                param_codiceArticoloCliente = null;
            }

            ControllaCampi();
        }

        /// <summary>
        /// The value is stored before Set_codiceArticoloCliente runs, because that method reads the
        /// property, not a parameter.
        /// </summary>
        public string codiceArticoloCliente
        {
            get { return _codiceArticoloCliente; }
            set
            {
                _codiceArticoloCliente = value;
                Set_codiceArticoloCliente();
                OnPropertyChanged();
            }
        }

        public string _criterio_codiceArticoloCliente;

        /// <summary>
        /// Mirrors TipoRicerca_codiceArticoloCliente as text. The setter only fires the change
        /// notification for bindings.
        /// </summary>
        public string criterio_codiceArticoloCliente
        {
            get { return TipoRicerca_codiceArticoloCliente.ToString(); }
            set
            {
                _criterio_codiceArticoloCliente = value;
                OnPropertyChanged();
            }
        }

        public TipoRicercaStringa _TipoRicerca_codiceArticoloCliente;

        /// <summary>
        /// The parameter is rebuilt first, then the criterio label is notified, then this property.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_codiceArticoloCliente
        {
            get { return _TipoRicerca_codiceArticoloCliente; }
            set
            {
                _TipoRicerca_codiceArticoloCliente = value;
                Set_codiceArticoloCliente();
                criterio_codiceArticoloCliente = _TipoRicerca_codiceArticoloCliente.ToString();
                OnPropertyChanged();
            }
        }


        private Xamarin.Forms.Keyboard _tastiera_codiceArticoloCliente;

        /// <summary>
        /// Keyboard type for the customer code entry, stored and notified only.
        /// </summary>
        public Xamarin.Forms.Keyboard tastiera_codiceArticoloCliente
        {
            get { return _tastiera_codiceArticoloCliente; }
            set
            {
                _tastiera_codiceArticoloCliente = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_codiceArticoloCliente;

        /// <summary>
        /// Focus flag for the customer code entry, stored and notified only.
        /// </summary>
        public bool focus_codiceArticoloCliente
        {
            get { return _focus_codiceArticoloCliente; }
            set
            {
                _focus_codiceArticoloCliente = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Parameter for the supplier article code. It is null while codiceArticoloFornitore is
        /// null or empty.
        /// </summary>
        public ParametroRicercaStringa param_codiceArticoloFornitore;
        public string _codiceArticoloFornitore;

        /// <summary>
        /// This builder reads both codiceArticoloFornitore and TipoRicerca_codiceArticoloFornitore
        /// at call time, so calling it after either changes keeps the two in step.
        /// </summary>
        public void Set_codiceArticoloFornitore()
        {
            if (!String.IsNullOrEmpty(codiceArticoloFornitore))
            {
                param_codiceArticoloFornitore = new ParametroRicercaStringa(codiceArticoloFornitore, TipoRicerca_codiceArticoloFornitore);
            }
            else
            {
                param_codiceArticoloFornitore = null;
            }

            ControllaCampi();
        }

        /// <summary>
        /// Setting the text rebuilds the parameter and the button visibility before bindings hear
        /// about the new value.
        /// </summary>
        public string codiceArticoloFornitore
        {
            get { return _codiceArticoloFornitore; }
            set
            {
                _codiceArticoloFornitore = value;
                Set_codiceArticoloFornitore();
                OnPropertyChanged();
            }
        }

        public string _criterio_codiceArticoloFornitore;

        /// <summary>
        /// Always the name of the current supplier-code mode, whatever string was assigned.
        /// </summary>
        public string criterio_codiceArticoloFornitore
        {
            get { return TipoRicerca_codiceArticoloFornitore.ToString(); }
            set
            {
                _criterio_codiceArticoloFornitore = value;
                OnPropertyChanged();
            }
        }

        public TipoRicercaStringa _TipoRicerca_codiceArticoloFornitore;

        /// <summary>
        /// A mode change rebuilds param_codiceArticoloFornitore, then updates the criterio label
        /// notification.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_codiceArticoloFornitore
        {
            get { return _TipoRicerca_codiceArticoloFornitore; }
            set
            {
                _TipoRicerca_codiceArticoloFornitore = value;
                Set_codiceArticoloFornitore();
                criterio_codiceArticoloFornitore = _TipoRicerca_codiceArticoloFornitore.ToString();
                OnPropertyChanged();
            }
        }

        private Xamarin.Forms.Keyboard _tastiera_codiceArticoloFornitore;

        /// <summary>
        /// Keyboard type for the supplier code entry, stored and notified only.
        /// </summary>
        public Xamarin.Forms.Keyboard tastiera_codiceArticoloFornitore
        {
            get { return _tastiera_codiceArticoloFornitore; }
            set
            {
                _tastiera_codiceArticoloFornitore = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_codiceArticoloFornitore;

        /// <summary>
        /// Focus flag for the supplier code entry, stored and notified only.
        /// </summary>
        public bool focus_codiceArticoloFornitore
        {
            get { return _focus_codiceArticoloFornitore; }
            set
            {
                _focus_codiceArticoloFornitore = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Parameter for the internal article code, following the same null-when-empty rule.
        /// </summary>
        public ParametroRicercaStringa param_codiceArticoloInterno;
        public string _codiceArticoloInterno;

        /// <summary>
        /// A non-empty code yields a parameter with the chosen mode. An empty or null code yields
        /// null. ControllaCampi then recomputes the buttons.
        /// </summary>
        public void Set_codiceArticoloInterno()
        {
            if (!String.IsNullOrEmpty(codiceArticoloInterno))
            {
                param_codiceArticoloInterno = new ParametroRicercaStringa(codiceArticoloInterno, TipoRicerca_codiceArticoloInterno);
            }
            else
            {
                param_codiceArticoloInterno = null;
            }

            ControllaCampi();
        }

        /// <summary>
        /// Stored first so that Set_codiceArticoloInterno sees the new text.
        /// </summary>
        public string codiceArticoloInterno
        {
            get { return _codiceArticoloInterno; }
            set
            {
                _codiceArticoloInterno = value;
                Set_codiceArticoloInterno();
                OnPropertyChanged();
            }
        }

        public string _criterio_codiceArticoloInterno;

        /// <summary>
        /// Returns TipoRicerca_codiceArticoloInterno.ToString(). The setter stores the value but
        /// the getter never reads it back.
        /// </summary>
        public string criterio_codiceArticoloInterno
        {
            get { return TipoRicerca_codiceArticoloInterno.ToString(); }
            set
            {
                _criterio_codiceArticoloInterno = value;
                OnPropertyChanged();
            }
        }

        public TipoRicercaStringa _TipoRicerca_codiceArticoloInterno;

        /// <summary>
        /// Rebuilds the parameter with the new mode, then raises the criterio and mode
        /// notifications in that order.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_codiceArticoloInterno
        {
            get { return _TipoRicerca_codiceArticoloInterno; }
            set
            {
                _TipoRicerca_codiceArticoloInterno = value;
                Set_codiceArticoloInterno();
                criterio_codiceArticoloInterno = _TipoRicerca_codiceArticoloInterno.ToString();
                OnPropertyChanged();
            }
        }

        private Xamarin.Forms.Keyboard _tastiera_codiceArticoloInterno;

        /// <summary>
        /// Keyboard type for the internal code entry, stored and notified only.
        /// </summary>
        public Xamarin.Forms.Keyboard tastiera_codiceArticoloInterno
        {
            get { return _tastiera_codiceArticoloInterno; }
            set
            {
                _tastiera_codiceArticoloInterno = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_codiceArticoloInterno;

        /// <summary>
        /// Focus flag for the internal code entry, stored and notified only.
        /// </summary>
        public bool focus_codiceArticoloInterno
        {
            get { return _focus_codiceArticoloInterno; }
            set
            {
                _focus_codiceArticoloInterno = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Barcode parameter. It is null while barcodeArticolo is null or empty, otherwise it is
        /// paired with TipoRicerca_barcodeArticolo.
        /// </summary>
        public ParametroRicercaStringa param_barcodeArticolo;
        public string _barcodeArticolo;

        /// <summary>
        /// It works like the other Set_ builders, including the ControllaCampi call.
        /// </summary>
        public void Set_param_barcodeArticolo()
        {
            if (!String.IsNullOrEmpty(barcodeArticolo))
            {
                param_barcodeArticolo = new ParametroRicercaStringa(barcodeArticolo, TipoRicerca_barcodeArticolo);
            }
            else
            {
                param_barcodeArticolo = null;
            }

            ControllaCampi();
        }

        /// <summary>
        /// The barcode setter calls Set_param_barcodeArticolo, the builder above, before notifying.
        /// </summary>
        public string barcodeArticolo
        {
            get { return _barcodeArticolo; }
            set
            {
                _barcodeArticolo = value;
                Set_param_barcodeArticolo();
                OnPropertyChanged();
            }
        }

        public string _criterio_barcodeArticolo;

        /// <summary>
        /// Derived from TipoRicerca_barcodeArticolo on every read.
        /// </summary>
        public string criterio_barcodeArticolo
        {
            get { return TipoRicerca_barcodeArticolo.ToString(); }
            set
            {
                _criterio_barcodeArticolo = value;
                OnPropertyChanged();
            }
        }

        public TipoRicercaStringa _TipoRicerca_barcodeArticolo;

        /// <summary>
        /// The parameter is rebuilt first so it carries the new mode, then the criterio label is
        /// notified.
        /// </summary>
        public TipoRicercaStringa TipoRicerca_barcodeArticolo
        {
            get { return _TipoRicerca_barcodeArticolo; }
            set
            {
                _TipoRicerca_barcodeArticolo = value;
                Set_param_barcodeArticolo();
                criterio_barcodeArticolo = _TipoRicerca_barcodeArticolo.ToString();
                OnPropertyChanged();
            }
        }

        private Xamarin.Forms.Keyboard _tastiera_barcodeArticolo;

        /// <summary>
        /// Keyboard type for the barcode entry, stored and notified only.
        /// </summary>
        public Xamarin.Forms.Keyboard tastiera_barcodeArticolo
        {
            get { return _tastiera_barcodeArticolo; }
            set
            {
                _tastiera_barcodeArticolo = value;
                OnPropertyChanged();
            }
        }

        private bool _focus_barcodeArticolo;

        /// <summary>
        /// Focus flag for the barcode entry, stored and notified only.
        /// </summary>
        public bool focus_barcodeArticolo
        {
            get { return _focus_barcodeArticolo; }
            set
            {
                _focus_barcodeArticolo = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Brand label text. The constructor seeds it with defaultTextMarca, and pulisciParametri
        /// restores that default.
        /// </summary>
        private string _lDescMarca_Text;

        public string lDescMarca_Text
        {
            get { return _lDescMarca_Text; }
            set { _lDescMarca_Text = value; OnPropertyChanged(); }
        }

        private bool _Marca_Istoggled;

        /// <summary>
        /// ControllaCampi runs before this property's own notification, so the button flags are
        /// already updated when bindings see the toggle change.
        /// </summary>
        public bool Marca_Istoggled
        {
            get { return _Marca_Istoggled; }
            set { _Marca_Istoggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Built from codiceMarca with the fixed mode sEUGuale. It is null when codiceMarca is null
        /// or empty.
        /// </summary>
        public ParametroRicercaStringa param_codiceMarca;
        private string _codiceMarca;

        public string codiceMarca
        {
            get { return _codiceMarca; }
            set
            {
                _codiceMarca = value;
                Set_codiceMarca();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Unlike the free-text builders, this does not call ControllaCampi. A brand code on its
        /// own does not change the buttons; only Marca_Istoggled does.
        /// </summary>
        public void Set_codiceMarca()
        { 
            if (!String.IsNullOrEmpty(codiceMarca))
            {
                param_codiceMarca = new ParametroRicercaStringa(codiceMarca, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceMarca = null;
            }
        }

        /// <summary>
        /// Label for the type-of-typology selection, seeded and reset from
        /// defaultTextTipoTipologia.
        /// </summary>
        private string _lDescTipoTipologia_Text;

        public string lDescTipoTipologia_Text
        {
            get { return _lDescTipoTipologia_Text; }
            set { _lDescTipoTipologia_Text = value; OnPropertyChanged(); }
        }

        private bool _TipoTipologia_Istoggled;

        /// <summary>
        /// Each change re-runs ControllaCampi, so switching it on shows both buttons even with
        /// every text field empty.
        /// </summary>
        public bool TipoTipologia_Istoggled
        {
            get { return _TipoTipologia_Istoggled; }
            set { _TipoTipologia_Istoggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Parameter from codiceTipoTipologia with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceTipoTipologia;
        private string _codiceTipoTipologia;

        public string codiceTipoTipologia
        {
            get { return _codiceTipoTipologia; }
            set
            {
                _codiceTipoTipologia = value;
                Set_codiceTipoTipologia();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// An empty or null code clears the parameter. This method does not touch the buttons.
        /// </summary>
        public void Set_codiceTipoTipologia()
        {
            if (!String.IsNullOrEmpty(codiceTipoTipologia))
            {
                param_codiceTipoTipologia = new ParametroRicercaStringa(codiceTipoTipologia, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceTipoTipologia = null;
            }
        }

        /// <summary>
        /// Label for the typology selection, seeded and reset from defaultTextTipologia.
        /// </summary>
        private string _lDescTipologia_Text;

        public string lDescTipologia_Text
        {
            get { return _lDescTipologia_Text; }
            set { _lDescTipologia_Text = value; OnPropertyChanged(); }
        }

        private bool _Tipologia_Istoggled;

        /// <summary>
        /// Counted by ControllaCampi through this flag alone, regardless of codiceTipologia.
        /// </summary>
        public bool Tipologia_Istoggled
        {
            get { return _Tipologia_Istoggled; }
            set { _Tipologia_Istoggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Parameter from codiceTipologia with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceTipologia;
        private string _codiceTipologia;

        public string codiceTipologia
        {
            get { return _codiceTipologia; }
            set
            {
                _codiceTipologia = value;
                Set_codiceTipologia();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds or clears param_codiceTipologia only, with no button update.
        /// </summary>
        public void Set_codiceTipologia()
        {
            if (!String.IsNullOrEmpty(codiceTipologia))
            {
                param_codiceTipologia = new ParametroRicercaStringa(codiceTipologia, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceTipologia = null;
            }
        }

        /// <summary>
        /// Label for the group selection, seeded and reset from defaultTextGruppo.
        /// </summary>
        private string _lDescGruppo_Text;

        public string lDescGruppo_Text
        {
            get { return _lDescGruppo_Text; }
            set { _lDescGruppo_Text = value; OnPropertyChanged(); }
        }

        private bool _Gruppo_Istoggled;

        /// <summary>
        /// Re-runs ControllaCampi and then notifies.
        /// </summary>
        public bool Gruppo_Istoggled
        {
            get { return _Gruppo_Istoggled; }
            set { _Gruppo_Istoggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Parameter from codiceGruppo with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceGruppo;
        private string _codiceGruppo;

        public string codiceGruppo
        {
            get { return _codiceGruppo; }
            set
            {
                _codiceGruppo = value;
                Set_codiceGruppo();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// An empty or null group code leaves param_codiceGruppo null.
        /// </summary>
        public void Set_codiceGruppo()
        {
            if (!String.IsNullOrEmpty(codiceGruppo))
            {
                param_codiceGruppo = new ParametroRicercaStringa(codiceGruppo, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceGruppo = null;
            }
        }

        /// <summary>
        /// Label for the status selection, seeded and reset from defaultTextStato.
        /// </summary>
        private string _lDescStato_Text;

        public string lDescStato_Text
        {
            get { return _lDescStato_Text; }
            set { _lDescStato_Text = value; OnPropertyChanged(); }
        }

        private bool _Stato_Istoggled;

        /// <summary>
        /// Re-runs ControllaCampi and then notifies.
        /// </summary>
        public bool Stato_Istoggled
        {
            get { return _Stato_Istoggled; }
            set { _Stato_Istoggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Parameter from codiceStato with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceStato;
        private string _codiceStato;

        public string codiceStato
        {
            get { return _codiceStato; }
            set
            {
                _codiceStato = value;
                Set_codiceStato();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds or clears param_codiceStato without recomputing the buttons.
        /// </summary>
        public void Set_codiceStato()
        {
            if (!String.IsNullOrEmpty(codiceStato))
            {
                param_codiceStato = new ParametroRicercaStringa(codiceStato, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceStato = null;
            }
        }

        /// <summary>
        /// Label for the storage category. Its default comes from the shared "lbTutto" label.
        /// </summary>
        private string _lDescCStoccaggio_Text;

        public string lDescCStoccaggio_Text
        {
            get { return _lDescCStoccaggio_Text; }
            set { _lDescCStoccaggio_Text = value; OnPropertyChanged(); }
        }

        private bool _CStoccaggio_Istoggled;

        /// <summary>
        /// Re-runs ControllaCampi and then notifies.
        /// </summary>
        public bool CStoccaggio_Istoggled
        {
            get { return _CStoccaggio_Istoggled; }
            set { _CStoccaggio_Istoggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Parameter from codiceCStoccaggio with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceCStoccaggio;
        private string _codiceCStoccaggio;

        public string codiceCStoccaggio
        {
            get { return _codiceCStoccaggio; }
            set
            {
                _codiceCStoccaggio = value;
                Set_codiceCStoccaggio();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// An empty or null code leaves the parameter null.
        /// </summary>
        public void Set_codiceCStoccaggio()
        {
            if (!String.IsNullOrEmpty(codiceCStoccaggio))
            {
                param_codiceCStoccaggio = new ParametroRicercaStringa(codiceCStoccaggio, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceCStoccaggio = null;
            }
        }

        /// <summary>
        /// Parameter from codiceVendutoCliente with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceVendutoCliente;
        private string _codiceVendutoCliente;

        public string codiceVendutoCliente
        {
            get { return _codiceVendutoCliente; }
            set
            {
                _codiceVendutoCliente = value;
                Set_codiceVendutoCliente();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Builds or clears param_codiceVendutoCliente only, with no button update.
        /// </summary>
        public void Set_codiceVendutoCliente()
        {
            if (!String.IsNullOrEmpty(codiceVendutoCliente))
            {
                param_codiceVendutoCliente = new ParametroRicercaStringa(codiceVendutoCliente, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceVendutoCliente = null;
            }
        }

        

        /// <summary>
        /// Label for the sold-to-customer selection. Its default also uses "lbTutto".
        /// </summary>
        private string _lDescVendutoCliente_Text;

        public string lDescVendutoCliente_Text
        {
            get { return _lDescVendutoCliente_Text; }
            set { _lDescVendutoCliente_Text = value; OnPropertyChanged(); }
        }

        private bool _VendutoCliente_isToggled;

        /// <summary>
        /// Counted by ControllaCampi through this flag, independently of codiceVendutoCliente.
        /// </summary>
        public bool VendutoCliente_isToggled
        {
            get { return _VendutoCliente_isToggled; }
            set { _VendutoCliente_isToggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Parameter from codiceArticoliCataloghi with the fixed sEUGuale mode.
        /// </summary>
        public ParametroRicercaStringa param_codiceArticoliCataloghi;
        private string _codiceArticoliCataloghi;

        public string codiceArticoliCataloghi
        {
            get { return _codiceArticoliCataloghi; }
            set
            {
                _codiceArticoliCataloghi = value;
                Set_codiceArticoliCataloghi();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// An empty or null code leaves the parameter null, and the buttons are not recomputed.
        /// </summary>
        public void Set_codiceArticoliCataloghi()
        {
            if (!String.IsNullOrEmpty(codiceArticoliCataloghi))
            {
                param_codiceArticoliCataloghi = new ParametroRicercaStringa(codiceArticoliCataloghi, TipoRicercaStringa.sEUGuale);
            }
            else
            {
                param_codiceArticoliCataloghi = null;
            }
        }

        /// <summary>
        /// Label for the catalogue selection. Its default uses "lbTutto" as well.
        /// </summary>
        private string _lDescArticoliCataloghi_Text;

        public string lDescArticoliCataloghi_Text
        {
            get { return _lDescArticoliCataloghi_Text; }
            set { _lDescArticoliCataloghi_Text = value; OnPropertyChanged(); }
        }

        private bool _ArticoliCataloghi_isToggled;

        /// <summary>
        /// Re-runs ControllaCampi and then notifies.
        /// </summary>
        public bool ArticoliCataloghi_isToggled
        {
            get { return _ArticoliCataloghi_isToggled; }
            set { _ArticoliCataloghi_isToggled = value; ControllaCampi(); OnPropertyChanged(); }
        }

        /// <summary>
        /// Looked up through TranslateHelper on every read, with no caching. The text therefore
        /// follows whatever GetLabel returns for controller at that moment.
        /// </summary>
        public string defaultTextMarca
        {
            get { return TranslateHelper.GetLabel(controller, "defaultTextMarca"); }
        }

        public string defaultTextTipoTipologia
        {
            get { return TranslateHelper.GetLabel(controller, "defaultTextTipoTipologia"); }
        }

        public string defaultTextTipologia
        {
            get { return TranslateHelper.GetLabel(controller, "defaultTextTipologia"); }
        }

        public string defaultTextGruppo
        {
            get { return TranslateHelper.GetLabel(controller, "defaultTextGruppo"); }
        }

        public string defaultTextStato
        {
            get { return TranslateHelper.GetLabel(controller, "defaultTextStato"); }
        }

        /// <summary>
        /// The storage category, sold-to-customer and catalogue defaults all read the same
        /// "lbTutto" key, so they show the same text.
        /// </summary>
        public string defaultTextCStoccaggio
        {
            get { return TranslateHelper.GetLabel(controller, "lbTutto"); }
        }

        public string defaultTextVendutoCliente
        {
            get { return TranslateHelper.GetLabel(controller, "lbTutto"); }
        }

        public string defaultTextArticoliCataloghi
        {
            get { return TranslateHelper.GetLabel(controller, "lbTutto"); }
        }

        private bool _PromozioneArt_IsToggled;

        /// <summary>
        /// ControllaCampi counts this toggle, so turning it on shows the buttons.
        /// </summary>
        public bool PromozioneArt_IsToggled
        {
            get
            {
                return this._PromozioneArt_IsToggled;
            }

            set
            {
                this._PromozioneArt_IsToggled = value;
                ControllaCampi();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Translated default for the promotion label, read again on each access. pulisciParametri
        /// assigns it to lDescrPromozione_Text.
        /// </summary>
        public string defaultPromozione
        {
            get { return TranslateHelper.GetLabel(controller, "defaultPromozione"); }
        }

        private string _lDescrPromozione_Text;

        public string lDescrPromozione_Text
        {
            get
            {
                return this._lDescrPromozione_Text;
            }

            set
            {
                this._lDescrPromozione_Text = value;
                OnPropertyChanged();
            }
        }

        private bool _CodiceArticolo_IsToggled;

        /// <summary>
        /// Unlike the other toggles, its setter does not call ControllaCampi, and ControllaCampi
        /// does not read it. This flag alone therefore never changes button visibility.
        /// </summary>
        public bool CodiceArticolo_IsToggled
        {
            get
            {
                return this._CodiceArticolo_IsToggled;
            }

            set
            {
                this._CodiceArticolo_IsToggled = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Translated default for the article code label. The constructor uses it for
        /// lDescrCodArticolo_Text, and pulisciParametri restores it.
        /// </summary>
        public string defaultCodArticolo
        {
            get { return TranslateHelper.GetLabel(controller, "defaultCodArticolo"); }
        }

        private string _lDescrCodArticolo_Text;

        public string lDescrCodArticolo_Text
        {
            get
            {
                return this._lDescrCodArticolo_Text;
            }

            set
            {
                this._lDescrCodArticolo_Text = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Translated caption read through TranslateHelper on each access.
        /// </summary>
        public string lbPulisci
        {
            get { return TranslateHelper.GetLabel(controller, "lbPulisci"); }
        }

        /// <summary>
        /// Resets the form. Each text setter below rebuilds its parameter as null and calls
        /// ControllaCampi, and each toggle setter calls it again, so the buttons are recomputed
        /// many times before the final assignments. The lookup codes such as codiceMarca are not
        /// assigned here. The reset of those sections goes through the toggles, the view's switches
        /// and selections, and the label texts.
        /// </summary>
        public void pulisciParametri()
        {

            // An empty string, not null, is assigned. IsNullOrEmpty treats both the same, so every
            // free-text parameter ends up null.
            ricercaEstesaArticolo = string.Empty;
            codiceArticolo = string.Empty;
            descrizioneArticolo = string.Empty;
            codiceArticoloCliente = string.Empty;
            codiceArticoloFornitore = string.Empty;
            barcodeArticolo = string.Empty;
            codiceArticoloInterno = string.Empty;

            // Each lookup section is reset in the same order: the model's toggle, the view's
            // switch when it exists, the view's selection, and finally the label back to its
            // translated default.
            Marca_Istoggled = false;
            // The view's switch may be null, so it is checked before use. The selection property
            // on the next line is assigned without such a check.
            if (controller.sMarca != null)
                controller.sMarca.isOn = false;
            controller.MarcaS = null;
            lDescMarca_Text = defaultTextMarca;

            TipoTipologia_Istoggled = false;
            if (controller.sTipoTipologia != null)
                controller.sTipoTipologia.isOn = false;
            controller.TipologiaS = null;
            lDescTipoTipologia_Text = defaultTextTipoTipologia;

            Tipologia_Istoggled = false;
            if (controller.sTipologia != null)
                controller.sTipologia.isOn = false;
            controller.TipoS = null;
            lDescTipologia_Text = defaultTextTipologia;

            Gruppo_Istoggled = false;
            if (controller.sGruppo != null)
                controller.sGruppo.isOn = false;
            controller.GruppoS = null;
            lDescGruppo_Text = defaultTextGruppo;

            Stato_Istoggled = false;
            if (controller.sStato != null)
                controller.sStato.isOn = false;
            controller.StatoS = null;
            lDescStato_Text = defaultTextStato;

            CStoccaggio_Istoggled = false;
            if (controller.sCStoccaggio != null)
                controller.sCStoccaggio.isOn = false;
            controller.CategoriaStoccaggioS = null;
            // The default comes from "lbTutto", the same text the constructor used.
            lDescCStoccaggio_Text= defaultTextCStoccaggio;

            VendutoCliente_isToggled = false;
            if (controller.sVendutoCliente != null)
                controller.sVendutoCliente.isOn = false;
            controller.VendutoClienteS = null;
            lDescVendutoCliente_Text = defaultTextVendutoCliente;

            ArticoliCataloghi_isToggled = false;
            if (controller.sArticoliXCataloghi != null)
                controller.sArticoliXCataloghi.isOn = false;
            controller.ArticoliCataloghiS = null;
            lDescArticoliCataloghi_Text = defaultTextArticoliCataloghi;

            // Turning this toggle off runs ControllaCampi one more time, as the other toggles
            // above do.
            PromozioneArt_IsToggled = false;
            if (controller.swPromozione != null)
                controller.swPromozione.isOn = false;
            controller.TipoPromozioneSel = null;
            lDescrPromozione_Text = defaultPromozione;

            // Reset like the other sections, but without a ControllaCampi call from its setter.
            CodiceArticolo_IsToggled = false;
            if (controller.swCodArticolo != null)
                controller.swCodArticolo.isOn = false;
            controller.ArticoloSel = null;
            lDescrCodArticolo_Text = defaultCodArticolo;

            // Both flags are assigned explicitly at the end. This raises their notifications once
            // more after all the intermediate ControllaCampi runs.
            isBottoneCercaVisibile = false;
            isBottonePulisciVisibile = false;
        }

        /// <summary>
        /// Recomputes whether any criterion is in use. It runs from every free-text builder, from
        /// most toggle setters and from PromozioneArt_IsToggled, but not from the lookup-code
        /// builders or from CodiceArticolo_IsToggled.
        /// </summary>
        public void ControllaCampi()
        {
            // True only when nothing counts as set. The text checks use IsNullOrEmpty without
            // trimming, so whitespace counts as a criterion. For example, codiceArticolo = " "
            // makes esito false and shows both buttons. The fields that count are the seven text
            // fields listed plus the toggles. Each toggle counts by its own flag, whatever code
            // value it has.
            bool esito =
                string.IsNullOrEmpty(codiceArticolo) &&
                string.IsNullOrEmpty(codiceArticoloCliente) &&
                string.IsNullOrEmpty(codiceArticoloFornitore) &&
                string.IsNullOrEmpty(codiceArticoloInterno) &&
                string.IsNullOrEmpty(barcodeArticolo) &&
                string.IsNullOrEmpty(descrizioneArticolo) &&
                string.IsNullOrEmpty(ricercaEstesaArticolo) &&
                !Gruppo_Istoggled &&
                !Marca_Istoggled &&
                !Stato_Istoggled &&
                !Tipologia_Istoggled &&
                !TipoTipologia_Istoggled &&
                !Stato_Istoggled &&
                !CStoccaggio_Istoggled &&
                !VendutoCliente_isToggled &&
                !ArticoliCataloghi_isToggled &&
                !PromozioneArt_IsToggled;

            // The clean and search buttons always share one value, so they appear and disappear
            // together.
            isBottonePulisciVisibile = !esito;
            isBottoneCercaVisibile = !esito;
        }

        /// <summary>
        /// Raised by OnPropertyChanged. It has no subscribers until a binding or other code
        /// attaches one.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name. Every setter here therefore
        /// notifies for itself, and an explicit name is only needed when calling from elsewhere.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot cause a null invocation.
            var changed = PropertyChanged;

            if (changed != null)
            {
                changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
