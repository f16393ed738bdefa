/*
 * Backs one size/colour cell of an order line by wrapping a RigaOrdine and exposing bindable
 * display values for it. Stock availability and the availability image are looked up once, at
 * construction. The wrapped line's own change events re-raise the line value and the border
 * colour. Setting the promotion state re-raises its derived label and flag and rebuilds the promo
 * button style. Callers refresh ValoreRiga and BackgroundColorSconti through the two public
 * SetRiferimento methods.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System.ComponentModel;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.TagliaColore
{
  public class NuovaCellTagliaColoreViewModel : ViewModelBase
  {
    #region Campi privati

    private TipoStatoPromozione _tipoStatoPromozione;
    private Style _stylePromo;
    private bool _isSelected;
    private bool _isVisibleDisponibilita;
    private bool _isVisibleListino;
    private bool _isVisibleScontistica;

    #endregion Campi privati

    #region Costruttore

    public NuovaCellTagliaColoreViewModel(RigaOrdine rigaOrdine, TipoStatoPromozione statoPromozione)
    {
      // Init
      RigaOrdine = rigaOrdine;
      // Assigned through the property so that the promo style gets built. If statoPromozione
      // equals the field's default value, the setter does nothing and StylePromo stays unset.
      TipoStatoPromozione = statoPromozione;

      // Read once here; nothing in this class recomputes it when the line's quantity, colour or
      // size later change.
      DisponibilitaArticolo = GestioneArticolo.GetDisponibilita(Login.BraneLio.Ambiente.ambienteCorrente, RigaOrdine.art, null, string.Empty, RigaOrdine.CodiceColore, RigaOrdine.CodiceTaglia);
      ImmagineDisponibilita = GestioneDocumento.GetPathImageSemaforoDisponibilita(Login.BraneLio.Ambiente.ambienteCorrente, RigaOrdine);

      // Aggancio evento
      RigaOrdine.PropertyChanged += new PropertyChangedEventHandler((s, e) =>
      {
        // Both derived values read the quantity: ValoreRiga multiplies it by the net price, and
        // BorderColorQta tests whether it is above zero. Any other property name reported by the
        // line is ignored.
        if (e.PropertyName == "QuantitaImputata" || e.PropertyName == "PrezzoNettoXVisualizzazione")
        {
          RaisePropertyChanged("ValoreRiga");
          RaisePropertyChanged("BorderColorQta");
        }
      });
    }

    #endregion Costruttore

    #region Proprietà

    public Command SelectCellCommand { get; set; }
    public Command ChangeScontiCommand { get; set; }
    public RigaOrdine RigaOrdine { get; private set; }
    public decimal DisponibilitaArticolo { get; private set; }
    public string ImmagineDisponibilita { get; private set; }

    public TipoStatoPromozione TipoStatoPromozione
    {
      get
      {
        return _tipoStatoPromozione;
      }
      set
      {
        // Setting the same state again raises nothing and keeps the existing style.
        if (_tipoStatoPromozione != value)
        {
          _tipoStatoPromozione = value;
          RaisePropertyChanged("TipoStatoPromozione");
          // IsGestionePromozione and LabelStatoPromozione are computed from this state on each
          // read, so they are notified here.
          RaisePropertyChanged("IsGestionePromozione");
          RaisePropertyChanged("LabelStatoPromozione");
          // Estetica pulsante promo
          SetStylePromozione();
        }
      }
    }

    public Style StylePromo
    {
      get
      {
        return _stylePromo;
      }
      set
      {
        _stylePromo = value;
        RaisePropertyChanged("StylePromo");
      }
    }

    /// <summary>
    /// Has no equality check, so every assignment notifies, including BorderColorQta, which depends
    /// on selection.
    /// </summary>
    public bool IsSelected
    {
      get
      {
        return _isSelected;
      }
      set
      {
        _isSelected = value;
        RaisePropertyChanged("IsSelected");
        RaisePropertyChanged("BorderColorQta");
      }
    }

    public bool IsVisibleDisponibilita
    {
      get
      {
        return _isVisibleDisponibilita;
      }
      set
      {
        _isVisibleDisponibilita = value;
        RaisePropertyChanged("IsVisibleDisponibilita");
        // The image's horizontal placement is derived from this flag.
        RaisePropertyChanged("ImageDisponibilitaHorizontalOption");
      }
    }

    public bool IsVisibleListino
    {
      get
      {
        return _isVisibleListino;
      }
      set
      {
        _isVisibleListino = value;
        RaisePropertyChanged("IsVisibleListino");
      }
    }

    public bool IsVisibleScontistica
    {
      get
      {
        return _isVisibleScontistica;
      }
      set
      {
        _isVisibleScontistica = value;
        RaisePropertyChanged("IsVisibleScontistica");
      }
    }

    public bool IsGestionePromozione
    {
      get
      {
        return TipoStatoPromozione != TipoStatoPromozione.Empty;
      }
    }

    /// <summary>
    /// The image is placed at End when availability is visible, and centred otherwise.
    /// </summary>
    public LayoutOptions ImageDisponibilitaHorizontalOption
    {
      get
      {
        if (IsVisibleDisponibilita)
          return LayoutOptions.End;

        return LayoutOptions.Center;
      }
    }
    public decimal ValoreRiga
    {
      // Computed on each read. For example, quantity 3 at a net price of 12.50 gives 37.50.
      get { return RigaOrdine.QuantitaImputata * RigaOrdine.PrezzaturaImputata.PrezzoNettoXVisualizzazione; }
    }
    public string LabelStatoPromozione
    {
      get { return GetLabelTipoStatoPromozione(); }
    }
    public Color BorderColorQta
    {
      get
      {
        // Il bordo si colora se la riga è selezionata oppure se c'è una quantità inserita
        if (IsSelected || RigaOrdine.QuantitaImputata > 0)
          return Color.FromHex("#00A9FF");

        return Color.White;
      }
    }

    public Color BackgroundColorSconti
    {
      get
      {
        // Yellow marks a line with a discount applied; otherwise the neutral grey is used.
        if (GestioneDocumento.IsScontoApplicatoDaRigaOrdine(RigaOrdine))
          return Color.Yellow;

        return Color.FromHex("#F0F0F0");
      }
    }

    #endregion Proprietà

    #region Metodi privati    

    private string GetLabelTipoStatoPromozione()
    {
      // Empty, and any value not listed, falls to the default and gives an empty label.
      switch (TipoStatoPromozione)
      {
        case TipoStatoPromozione.Disponibile:
          return TranslateHelper.GetLabel("CellTagliaColore.PromoDisponibile");

        case TipoStatoPromozione.Applicabile:
          return TranslateHelper.GetLabel("CellTagliaColore.PromoApplicabile");

        case TipoStatoPromozione.Applicata:
          return TranslateHelper.GetLabel("CellTagliaColore.PromoApplicata");

        default:
          return string.Empty;
      }
    }

    private void SetStylePromozione()
    {
      // A new Style is built on every call. The base setters are added before the state-specific
      // colours.
      var style = new Style(typeof(Button));
      style.Setters.Add(Button.BorderWidthProperty, 0);
      style.Setters.Add(Button.CornerRadiusProperty, 0);
      style.Setters.Add(Button.FontSizeProperty, 12);
      style.Setters.Add(Button.FontAttributesProperty, FontAttributes.None);

      // For a state other than the three listed, no colour setters are added, so the button
      // carries only the base setters.
      switch (TipoStatoPromozione)
      {
        case TipoStatoPromozione.Disponibile:

          style.Setters.Add(Button.BackgroundColorProperty, Color.White);
          style.Setters.Add(Button.TextColorProperty, Color.Red);
          break;

        case TipoStatoPromozione.Applicabile:

          style.Setters.Add(Button.BackgroundColorProperty, Color.Yellow);
          style.Setters.Add(Button.TextColorProperty, Color.Black);
          break;

        case TipoStatoPromozione.Applicata:

          style.Setters.Add(Button.BackgroundColorProperty, Color.LimeGreen);
          style.Setters.Add(Button.TextColorProperty, Color.Black);
          break;
      }

      // Binding
      StylePromo = style;
    }

    /// <summary>
    /// Lets callers notify the line value when it changes without the wrapped line raising one of
    /// the watched names.
    /// </summary>
    public void SetRiferimentoValoreRiga()
    {
      RaisePropertyChanged("ValoreRiga");
    }

    public void SetRiferimentoBackgroundColorSconti()
    {
      // BackgroundColorSconti has no backing field or change tracking, so this call is how bound
      // views re-read it after discounts change.
      RaisePropertyChanged("BackgroundColorSconti");
    }

    #endregion Metodi privati
  }
}
