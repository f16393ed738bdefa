using System.Collections.Generic;

namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Classe specializzata per i parametri di ricerca di Lucene: contiene informazioni utili solo a Lucene.
    /// </summary>
    public class ParametroRicercaLucene : ParametroRicercaStringa
    {
        /// <summary>
        /// Nome del campo che deve avere uno specifico tipo di ricerca.
        /// Tipicamente valorizzato nel caso di query specializzate, per esempio su campi numerici.
        /// (esempio: prz > 5)
        /// </summary>
        public string FieldName { get; }

        /// <summary>
        /// Ulteriori valori che devono essere concatenati in or da soddisfare perche' il filtro sia valido.
        /// Tipicamente i valori di query specializzate, per esempio su campi numerici.
        /// (esempio: prz > 5 || prz > 20)
        /// </summary>
        public List<string> ListaValori { get; }

        /// <summary>
        /// Indica se il campo deve avere incrementato il punteggio in fase di ricerca.
        /// </summary>
        public bool IsToBoost { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nei campi tipologici.
        /// </summary>
        public bool IsAbilitataRicercaInCampiTipologici { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nei campi gerarchici.
        /// </summary>
        public bool IsAbilitataRicercaInCampiGerarchici { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nelle caratteristiche tecniche.
        /// </summary>
        public bool IsAbilitataRicercaInCampiCaratteristicaTecnica { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo codice interno.
        /// </summary>
        public bool IsAbilitataRicercaInCampoCodiceInterno { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nei codici fornitore.
        /// </summary>
        public bool IsAbilitataRicercaInCampiCodiceFornitore { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nelle descrizioni.
        /// </summary>
        public bool IsAbilitataRicercaInCampiDescrizione { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nei campi descrizioni aggiuntive.
        /// </summary>
        public bool IsAbilitataRicercaInCampiDescrizioneAggiuntive { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo titolo frontend
        /// </summary>
        public bool IsAbilitataRicercaXTitleFrontend { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo Short Description
        /// </summary>
        public bool IsAbilitataRicercaXShortDescription { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo Long Description
        /// </summary>
        public bool IsAbilitataRicercaXLongDescription { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo Synonymous
        /// </summary>
        public bool IsAbilitataRicercaXSynonymous { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo Model
        /// </summary>
        public bool IsAbilitataRicercaXModel { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca nel campo Brand
        /// </summary>
        public bool IsAbilitataRicercaXBrand { get; }

        /// <summary>
        /// TRUE se il contesto di ricerca vuole estrarre gli articoli dove appare una condizione contains sul campo specificato.
        /// Default FALSE
        /// </summary>
        public bool IsRicercaCodicePerContiene { get; set; }

       /// <summary>
       /// TRUE se il contesto di ricerca consente la ricerca di articoli in esclusisi da ricerca.
       /// Default TRUE
       /// </summary>
    public bool? IsAbilitataRicercaInEsclusiDaRicerca { get; set; }

        /// <summary>
        /// TRUE se il contesto di ricerca consente la ricerca in codice articolo.
        /// Default false
        /// </summary>
        public bool IsAbilitataSoloRicercaInCodiceArticolo { get; set; }

        /// <summary>
        /// TRUE se il contesto di ricerca non consente la ricerca in codice articolo.
        /// Default false
        /// </summary>
        public bool IsEscludiRicercaInCodiceArticolo { get; set; }

        /// <summary>
        /// Id del parametro di ricerca che deve partire con
        /// </summary>
        public static readonly int IDPARAMETROINIZIA = 0;

        /// <summary>
        /// Id del parametro di ricerca che deve contenere la stringa
        /// </summary>
        public static readonly int IDPARAMETROCONTIENE = 1;

        /// <summary>
        /// Id del parametro di ricerca che deve finire con
        /// </summary>
        public static readonly int IDPARAMETROFINISCE = 2;

        /// <summary>
        /// Dimensione dell'array parametri di ricerca
        /// </summary>
        public static readonly int LUNGHEZZAARRAYPARAMETRI = 3;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="valore">Valore del parametro di ricerca: per esempio inizia con, contiene, finisce con</param>
        /// <param name="tipoRicercaStringa">Tipo di ricerca stringa</param>
        /// <param name="isToBoost">Vero se il campo su cui si applica il parametro di ricerca e' da boostare, falso se non deve essere boostato</param>
        public ParametroRicercaLucene(string valore, TipoRicercaStringa tipoRicercaStringa, bool isToBoost = false) : base(valore, tipoRicercaStringa)
        {
            // Only the flag is set here; FieldName and ListaValori stay null, so this form carries
            // a plain value in the base class rather than a field-specific filter.
            this.IsToBoost = isToBoost;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="fieldName">Nome di un campo interno del catalogo</param>
        /// <param name="listaValori">Lista di valori ulteriori (O logico) per creare filtri specializzati (esempio &gt; 5, &lt; 10)</param>
        /// <param name="tipoRicercaStringa">Tipo di ricerca stringa</param>
        /// <param name="isToBoost">Vero se il campo su cui si applica il parametro di ricerca e' da boostare, falso altrimenti</param>
        public ParametroRicercaLucene(string fieldName, List<string> listaValori, TipoRicercaStringa tipoRicercaStringa, bool isToBoost) : base(null, tipoRicercaStringa)
        {
            // Passing null as the base value makes this a field-specific filter: the values to OR
            // together come from ListaValori, not from the base string.
            this.IsToBoost = isToBoost;
            // The list is stored as given, not copied, so later changes by the caller remain
            // visible here.
            this.ListaValori = listaValori;
            this.FieldName = fieldName;
        }
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="valore">Valore del parametro di ricerca: per esempio inizia con, contiene, finisce con</param>
        /// <param name="tipoRicercaStringa">Tipo di ricerca stringa</param>
        /// <param name="isToBoost">Vero se il campo su cui si applica il parametro di ricerca e' da boostare, falso se non deve essere boostato</param>
        /// <param name="isAbilitataRicercaInEsclusiDaRicerca">TRUE se il contesto di ricerca consente la ricerca di articoli in esclusisi da ricerca</param>
        public ParametroRicercaLucene(string valore, TipoRicercaStringa tipoRicercaStringa, bool isToBoost, bool isAbilitataRicercaInEsclusiDaRicerca) : this(valore, tipoRicercaStringa, isToBoost)

        {
            // Chains to the three-argument constructor first, so IsToBoost is already set when
            // this runs. Any other constructor leaves the nullable flag null, which the property
            // comment treats as TRUE.
            this.IsAbilitataRicercaInEsclusiDaRicerca = isAbilitataRicercaInEsclusiDaRicerca;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="valore">Valore del parametro di ricerca: per esempio inizia con, contiene, finisce con</param>
        /// <param name="tipoRicercaStringa">Tipo di ricerca stringa</param>
        /// <param name="isToBoost">Vero se il campo su cui si applica il parametro di ricerca e' da boostare, falso se non deve essere boostato</param>
        public ParametroRicercaLucene(string valore, TipoRicercaStringa tipoRicercaStringa, bool isToBoost, bool isAbilitataRicercaInCampiTipologici, bool isAbilitataRicercaInCampiGerarchici, bool isAbilitataRicercaInCampiCaratteristicaTecnica, bool isAbilitataRicercaInCampoCodiceInterno, bool isAbilitataRicercaInCampiCodiceFornitore,
          bool isAbilitataRicercaInCampiDescrizione, bool isAbilitataRicercaInCampiDescrizioneAggiuntive, bool isAbilitataRicercaXTitleFrontend, bool isAbilitataRicercaXShortDescription, bool isAbilitataRicercaXLongDescription, bool isAbilitataRicercaXSynonymous, bool isAbilitataRicercaXModel,
            bool isAbilitataRicercaXBrand, bool isRicercaCodicePerContiene = false) : this(valore, tipoRicercaStringa, isToBoost)
        {
            // Each field flag starts at false in the other constructors. Only this form turns
            // individual fields on, so a flag left out here is silently disabled.
            this.IsAbilitataRicercaInCampiTipologici = isAbilitataRicercaInCampiTipologici;
            this.IsAbilitataRicercaInCampiGerarchici = isAbilitataRicercaInCampiGerarchici;
            this.IsAbilitataRicercaInCampiCaratteristicaTecnica = isAbilitataRicercaInCampiCaratteristicaTecnica;
            this.IsAbilitataRicercaInCampoCodiceInterno = isAbilitataRicercaInCampoCodiceInterno;
            this.IsAbilitataRicercaInCampiCodiceFornitore = isAbilitataRicercaInCampiCodiceFornitore;
            this.IsAbilitataRicercaInCampiDescrizione = isAbilitataRicercaInCampiDescrizione;
            this.IsAbilitataRicercaInCampiDescrizioneAggiuntive = isAbilitataRicercaInCampiDescrizioneAggiuntive;
            this.IsAbilitataRicercaXTitleFrontend = isAbilitataRicercaXTitleFrontend;
            this.IsAbilitataRicercaXShortDescription = isAbilitataRicercaXShortDescription;
            this.IsAbilitataRicercaXLongDescription = isAbilitataRicercaXLongDescription;
            this.IsAbilitataRicercaXSynonymous = isAbilitataRicercaXSynonymous;
            this.IsAbilitataRicercaXModel = isAbilitataRicercaXModel;
            this.IsAbilitataRicercaXBrand = isAbilitataRicercaXBrand;
            // Unlike the read-only field flags, this one also has a public setter, so it can be
            // changed after construction.
            this.IsRicercaCodicePerContiene = isRicercaCodicePerContiene;
        }
    }
}
