/*
 * Holds the data and grid layout for a promotion cell of the CartoniOmaggio kind: quantity
 * figures, a net price, a packaging text and, for each control the view places, a row, column,
 * column span and visibility flag. The constructor fetches a list of layout entries keyed by
 * "Promo_" plus the promotion type of the row handed to the base class, and copies each entry into
 * the matching layout properties. When that list is empty, it keeps the built-in positions and
 * switches on a fixed set of controls instead. Quantity and price setters raise change
 * notifications through the base class, while layout setters only store their value. The packaging
 * text is rebuilt from the article on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;

namespace BraneLio.Forms.OrdineMvvm.Promozioni.CellPromozioni
{
  /// <summary>
  /// Every layout setting lives in four members per control (row, column, span, visible). Adding a
  /// control therefore means adding its fields, its properties and a matching case in the
  /// constructor's switch, or the constructor will throw for that id.
  /// </summary>
  public class CellCartoniOmaggioQtaCartoniViewModel : CellPromozioneViewModelBase
  {
    #region PROPRIETA' PRIVATE
    /// <summary>
    /// Set once in the constructor and read only by ImballoRigaOrdine, which calls into it on every
    /// read, so it must not be null when that property is read.
    /// </summary>
    private Articolo _articolo;
    /// <summary>
    /// The four quantity fields and the price are stored exactly as set. No member of this class
    /// derives one from another, so QuantitaMancante is not recomputed when QuantitaNecessaria or
    /// QuantitaInserita changes.
    /// </summary>
    private decimal _quantitaNecessaria;
    private decimal _quantitaInserita;
    private decimal _quantitaMancante;
    private decimal _quantitaOmaggio;
    private decimal _prezzoNetto;
    private string _dataFineValidita;

    /// <summary>
    /// Initializers give the built-in grid used when no layout entries exist. Values sit in row 1
    /// and their labels in row 2 under the same column. The default columns are CodicePromozione 1,
    /// PrezzoNetto 2, Imballo 3, QtaNecessaria 4 and QtaInserita 5. No default uses column 6.
    /// Visibility fields have no initializer, so they start false.
    /// </summary>
    private int _row_CodicePromozione = 1;
    private int _column_CodicePromozione = 1;
    private int _columnSpan_CodicePromozione= 1;
    private bool _isVisibleCodicePromozione;
    private int _row_LabelCodicePromozione = 2;
    private int _column_LabelCodicePromozione = 1;
    private int _columnSpan_LabelCodicePromozione= 1;
    private bool _isVisibleLabelCodicePromozione;
    private int _row_Imballo = 1;
    private int _column_Imballo = 3;
    private int _columnSpan_Imballo = 1;
    private bool _isVisibleImballo;
    private int _row_LabelImballo = 2;
    private int _column_LabelImballo = 3;
    private int _columnSpan_LabelImballo = 1;
    private bool _isVisibleLabelImballo;
    private int _row_PrezzoNetto = 1;
    private int _column_PrezzoNetto = 2;
    private int _columnSpan_PrezzoNetto = 1;
    private bool _isVisiblePrezzoNetto;
    private int _row_LabelPrezzoNetto = 2;
    private int _column_LabelPrezzoNetto = 2;
    private int _columnSpan_LabelPrezzoNetto = 1;
    private bool _isVisibleLabelPrezzoNetto;
    private int _row_QtaNecessaria = 1;
    private int _column_QtaNecessaria = 4;
    private int _columnSpan_QtaNecessaria = 1;
    private bool _isVisibleQtaNecessaria;
    private int _row_LabelQtaNecessaria = 2;
    private int _column_LabelQtaNecessaria = 4;
    private int _columnSpan_LabelQtaNecessaria = 1;
    private bool _isVisibleLabelQtaNecessaria;
    private int _row_QtaInserita = 1;
    private int _column_QtaInserita = 5;
    private int _columnSpan_QtaInserita = 1;
    private bool _isVisibleQtaInserita;
    private int _row_LabelQtaInserita = 2;
    private int _column_LabelQtaInserita = 5;
    private int _columnSpan_LabelQtaInserita = 1;
    private bool _isVisibleLabelQtaInserita;
    /// <summary>
    /// QtaMancante defaults to row 1, column 7, the same cell as CartoniOmaggio below. In the
    /// empty-list branch the QtaMancante pair is hidden, so only the CartoniOmaggio pair is shown
    /// there.
    /// </summary>
    private int _row_QtaMancante = 1;
    private int _column_QtaMancante = 7;
    private int _columnSpan_QtaMancante = 1;
    private bool _isVisibleQtaMancante;
    private int _row_LabelQtaMancante = 2;
    private int _column_LabelQtaMancante = 7;
    private int _columnSpan_LabelQtaMancante = 1;
    private bool _isVisibleLabelQtaMancante;
    private int _row_CartoniOmaggio = 1;
    private int _column_CartoniOmaggio = 7;
    private int _columnSpan_CartoniOmaggio = 1;
    private bool _isVisibleCartoniOmaggio;
    private int _row_LabelCartoniOmaggio = 2;
    private int _column_LabelCartoniOmaggio = 7;
    private int _columnSpan_LabelCartoniOmaggio = 1;
    private bool _isVisibleLabelCartoniOmaggio;
    /// <summary>
    /// The two provvigione controls have position fields here but no visibility field, and the
    /// empty-list branch sets no visibility for them.
    /// </summary>
    private int _row_PercentualeProvvigione = 1;
    private int _column_PercentualeProvvigione = 8;
    private int _columnSpan_PercentualeProvvigione = 1;
    private int _row_LabelPercentualeProvvigione = 2;
    private int _column_LabelPercentualeProvvigione = 8;
    private int _columnSpan_LabelPercentualeProvvigione = 1;
    private int _row_ValoreProvvigione = 1;
    private int _column_ValoreProvvigione = 9;
    private int _columnSpan_ValoreProvvigione = 1;
    private int _row_LabelValoreProvvigione = 2;
    private int _column_LabelValoreProvvigione = 9;
    private int _columnSpan_LabelValoreProvvigione = 1;
    /// <summary>
    /// Unlike every other column field, this one has no initializer, so without a layout entry
    /// IsApplicabile sits in column 0, left of CodicePromozione.
    /// </summary>
    private int _column_IsApplicabile;
    private int _row_IsApplicabile = 1;
    private int _columnSpan_IsApplicabile = 1;
    private bool _isVisibleIsApplicabile;
    #endregion

    #region COSTRUTTORI
    /// <summary>
    /// The article is kept for the packaging text. The layout key is built from
    /// RigaPromozioneXVisualizzazione, which the base constructor has already received, so it is
    /// available here. If the type converts to the text T, the key is "Promo_T".
    /// </summary>
    public CellCartoniOmaggioQtaCartoniViewModel(RigaPromozioneXVisualizzazione rigaPromozioneXVisualizzazione, Articolo articolo)
      : base(rigaPromozioneXVisualizzazione)
    {
      _articolo = articolo;

      // definizione dei controlli
      List<FieldGUI> lstFieldsOfGUI = Login.BraneLio.BLL.GestioneUtility.GetFieldsOfGUI(Login.BraneLio.Ambiente.ambienteCorrente, "Promo_" + RigaPromozioneXVisualizzazione.testata.TipoPromozione.ToString());

      // Only an empty list selects the built-in visibility. Once any entry exists, a control with
      // no entry keeps its initializer position but stays hidden, because its visibility flag is
      // still false. A null list would make Any throw.
      if (lstFieldsOfGUI.Any())
      {
        // Entries are applied in list order. If two entries carry the same IdField, the later one
        // overwrites the earlier.
        foreach (FieldGUI fieldGUI in lstFieldsOfGUI)
        {
          // Each case copies the entry's row and column unchanged. It also copies the span, with a
          // floor, and the visibility, which is the inverse of the entry's hidden flag.
          switch (fieldGUI.IdField)
          {
            case "CodicePromozione":
              Row_CodicePromozione = fieldGUI.IdRiga;
              Column_CodicePromozione = fieldGUI.IdColonna;
              // A zero or negative length falls back to a span of 1. For example, Lunghezza 3
              // gives span 3, while Lunghezza 0 or -2 gives span 1. The same rule is repeated in
              // every case below.
              ColumnSpan_CodicePromozione = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              // IsNascosto true hides the control. Because this is the only place the flag is set
              // in the list branch, a single entry fully decides visibility.
              IsVisibleCodicePromozione = !fieldGUI.IsNascosto;
              break;
            case "LabelCodicePromozione":
              Row_LabelCodicePromozione = fieldGUI.IdRiga;
              Column_LabelCodicePromozione = fieldGUI.IdColonna;
              ColumnSpan_LabelCodicePromozione = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelCodicePromozione = !fieldGUI.IsNascosto;
              break;
            case "Imballo":
              Row_Imballo = fieldGUI.IdRiga;
              Column_Imballo = fieldGUI.IdColonna;
              ColumnSpan_Imballo = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleImballo = !fieldGUI.IsNascosto;
              break;
            case "LabelImballo":
              Row_LabelImballo = fieldGUI.IdRiga;
              Column_LabelImballo = fieldGUI.IdColonna;
              ColumnSpan_LabelImballo = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelImballo = !fieldGUI.IsNascosto;
              break;
            case "QuantitaNecessaria":
              Row_QtaNecessaria = fieldGUI.IdRiga;
              Column_QtaNecessaria = fieldGUI.IdColonna;
              ColumnSpan_QtaNecessaria = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleQtaNecessaria = !fieldGUI.IsNascosto;
              break;
            case "LabelQuantitaNecessaria":
              Row_LabelQtaNecessaria = fieldGUI.IdRiga;
              Column_LabelQtaNecessaria = fieldGUI.IdColonna;
              ColumnSpan_LabelQtaNecessaria = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelQtaNecessaria = !fieldGUI.IsNascosto;
              break;
            case "QuantitaInserita":
              Row_QtaInserita = fieldGUI.IdRiga;
              Column_QtaInserita = fieldGUI.IdColonna;
              ColumnSpan_QtaInserita = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleQtaInserita = !fieldGUI.IsNascosto;
              break;
            case "LabelQuantitaInserita":
              Row_LabelQtaInserita = fieldGUI.IdRiga;
              Column_LabelQtaInserita = fieldGUI.IdColonna;
              ColumnSpan_LabelQtaInserita = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelQtaInserita = !fieldGUI.IsNascosto;
              break;
            case "QuantitaMancante":
              Row_QtaMancante = fieldGUI.IdRiga;
              Column_QtaMancante = fieldGUI.IdColonna;
              ColumnSpan_QtaMancante = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleQtaMancante = !fieldGUI.IsNascosto;
              break;
            case "LabelQuantitaMancante":
              Row_LabelQtaMancante = fieldGUI.IdRiga;
              Column_LabelQtaMancante = fieldGUI.IdColonna;
              ColumnSpan_LabelQtaMancante = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelQtaMancante = !fieldGUI.IsNascosto;
              break;
            case "CartoniOmaggio":
              Row_CartoniOmaggio = fieldGUI.IdRiga;
              Column_CartoniOmaggio = fieldGUI.IdColonna;
              ColumnSpan_CartoniOmaggio = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleCartoniOmaggio = !fieldGUI.IsNascosto;
              break;
            case "LabelCartoniOmaggio":
              Row_LabelCartoniOmaggio = fieldGUI.IdRiga;
              Column_LabelCartoniOmaggio = fieldGUI.IdColonna;
              ColumnSpan_LabelCartoniOmaggio = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelCartoniOmaggio = !fieldGUI.IsNascosto;
              break;

            case "PercentualeProvvigione":
              Row_PercentualeProvvigione = fieldGUI.IdRiga;
              Column_PercentualeProvvigione = fieldGUI.IdColonna;
              ColumnSpan_PercentualeProvvigione = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              // This case and the next also set a visibility property for the percentage control
              // and its label, although this class declares no backing field for them.
              IsVisiblePercentualeProvvigione = !fieldGUI.IsNascosto;
              break;

            case "LabelPercentualeProvvigione":
              Row_LabelPercentualeProvvigione = fieldGUI.IdRiga;
              Column_LabelPercentualeProvvigione = fieldGUI.IdColonna;
              ColumnSpan_LabelPercentualeProvvigione = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelPercentualeProvvigione = !fieldGUI.IsNascosto;
              break;

            // The two ValoreProvvigione cases set only position and span, leaving visibility
            // untouched by the layout entry.
            case "ValoreProvvigione":
              Row_ValoreProvvigione = fieldGUI.IdRiga;
              Column_ValoreProvvigione = fieldGUI.IdColonna;
              ColumnSpan_ValoreProvvigione = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              break;

            case "LabelValoreProvvigione":
              Row_LabelValoreProvvigione = fieldGUI.IdRiga;
              Column_LabelValoreProvvigione = fieldGUI.IdColonna;
              ColumnSpan_LabelValoreProvvigione = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              break;

            // Visibility is read from the entry's hidden flag, as for the other fields.
            case "PrezzoNetto":
              Row_PrezzoNetto = fieldGUI.IdRiga;
              Column_PrezzoNetto = fieldGUI.IdColonna;
              ColumnSpan_PrezzoNetto = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisiblePrezzoNetto = !fieldGUI.IsNascosto;
              break;
            // The label of the net price is matched by the id "LabelValorePrezzoNetto", not
            // "LabelPrezzoNetto", so a layout entry must use that exact text or it reaches the
            // default case.
            case "LabelValorePrezzoNetto":
              Row_LabelPrezzoNetto = fieldGUI.IdRiga;
              Column_LabelPrezzoNetto = fieldGUI.IdColonna;
              ColumnSpan_LabelPrezzoNetto = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleLabelPrezzoNetto = !fieldGUI.IsNascosto;
              break;

            case "IsApplicabile":
              Row_IsApplicabile = fieldGUI.IdRiga;
              // An entry here replaces the column 0 that the IsApplicabile column otherwise keeps.
              Column_IsApplicabile = fieldGUI.IdColonna;
              ColumnSpan_IsApplicabile = fieldGUI.Lunghezza > 0 ? fieldGUI.Lunghezza : 1;
              IsVisibleIsApplicabile = !fieldGUI.IsNascosto;
              break;

            default:
              // Any IdField not matched above aborts construction with this exception, naming the
              // field and the form. The cell is then never created, even if earlier entries were
              // already applied.
              throw new NotImplementedException($"campo {fieldGUI.IdField} non implementato in {fieldGUI.IdForm}");
          }
        }
      }
      else
      {
        // default
        IsVisibleCodicePromozione = true;
        // In this branch, positions stay as the field initializers set them. Only visibility is
        // decided here, and the provvigione controls get no flag at all.
        IsVisibleLabelCodicePromozione = true;
        IsVisibleImballo = true;
        IsVisibleLabelImballo = true;
        IsVisibleQtaNecessaria = true;
        IsVisibleLabelQtaNecessaria = true;
        IsVisibleQtaInserita = true;
        IsVisibleLabelQtaInserita = true;
        // Hidden because the QtaMancante pair shares row 1 and row 2 of column 7 with the
        // CartoniOmaggio pair that is switched on just below.
        IsVisibleQtaMancante = false;
        IsVisibleLabelQtaMancante = false;
        IsVisibleCartoniOmaggio = true;
        IsVisibleLabelCartoniOmaggio = true;
        IsVisiblePrezzoNetto = true;
        IsVisibleLabelPrezzoNetto = true;
        // Shown in column 0, since the built-in layout gives IsApplicabile no other column.
        IsVisibleIsApplicabile = true;
      }
    }

    #endregion

    #region PROPERTIES

    /// <summary>
    /// Each of these setters stores the value and raises a notification, even when the new value
    /// equals the old one.
    /// </summary>
    public decimal QuantitaNecessaria
    {
      get
      {
        return _quantitaNecessaria;
      }
      set
      {
        _quantitaNecessaria = value;
        RaisePropertyChanged(nameof(QuantitaNecessaria));
      }
    }

    public decimal QuantitaInserita
    {
      get
      {
        return _quantitaInserita;
      }
      set
      {
        _quantitaInserita = value;
        RaisePropertyChanged(nameof(QuantitaInserita));
      }
    }
    /// <summary>
    /// Holds whatever the caller sets. Nothing here computes it from the needed and entered
    /// quantities.
    /// </summary>
    public decimal QuantitaMancante
    {
      get
      {
        return _quantitaMancante;
      }
      set
      {
        _quantitaMancante = value;
        RaisePropertyChanged(nameof(QuantitaMancante));
      }
    }
    /// <summary>
    /// Set from outside. The constructor leaves it at 0 until a caller assigns it.
    /// </summary>
    public decimal QuantitaOmaggio
    {
      get
      {
        return _quantitaOmaggio;
      }
      set
      {
        _quantitaOmaggio = value;
        RaisePropertyChanged(nameof(QuantitaOmaggio));
      }
    }
    /// <summary>
    /// Stored as given, with the same notification on every set as the quantity properties.
    /// </summary>
    public decimal PrezzoNetto
    {
      get
      {
        return _prezzoNetto;
      }
      set
      {
        _prezzoNetto = value;
        RaisePropertyChanged(nameof(PrezzoNetto));
      }
    }
    /// <summary>
    /// Read-only and computed on each access, with no backing field and no notification. A view
    /// bound to it sees a new value only when it reads the property again.
    /// </summary>
    public string ImballoRigaOrdine
    {
      get
      {
        // Joins the default packaging quantity for the article with the article's unit, separated
        // by a space. For example, a default of 12 and a unit of "PZ" give "12 PZ".
        return $"{Login.BraneLio.BLL.GestioneArticolo.GetQuantitàImballoDefault(Login.BraneLio.Ambiente.ambienteCorrente, _articolo)} {_articolo.UM}";
      }
    }
    #endregion

    #region PUBLIC METHODS

    /// <summary>
    /// The layout properties from here on are plain get and set with no change notification. A
    /// bound view that has already read one is not told when it changes after construction.
    /// </summary>
    public int Row_CodicePromozione
    {
      get
      {
        return _row_CodicePromozione;
      }
      set
      {
        _row_CodicePromozione = value;
      }
    }
    public int Column_CodicePromozione
    {
      get
      {
        return _column_CodicePromozione;
      }
      set
      {
        _column_CodicePromozione = value;
      }
    }
    public int ColumnSpan_CodicePromozione
    {
      get
      {
        return _columnSpan_CodicePromozione;
      }
      set
      {
        _columnSpan_CodicePromozione = value;
      }
    }
    /// <summary>
    /// False unless the constructor's layout entry or its empty-list branch sets it true.
    /// </summary>
    public bool IsVisibleCodicePromozione
    {
      get
      {
        return _isVisibleCodicePromozione;
      }
      set
      {
        _isVisibleCodicePromozione = value;
      }
    }
    public int Row_LabelCodicePromozione
    {
      get
      {
        return _row_LabelCodicePromozione;
      }
      set
      {
        _row_LabelCodicePromozione = value;
      }
    }
    public int Column_LabelCodicePromozione
    {
      get
      {
        return _column_LabelCodicePromozione;
      }
      set
      {
        _column_LabelCodicePromozione = value;
      }
    }
    public int ColumnSpan_LabelCodicePromozione
    {
      get
      {
        return _columnSpan_LabelCodicePromozione;
      }
      set
      {
        _columnSpan_LabelCodicePromozione = value;
      }
    }
    public bool IsVisibleLabelCodicePromozione
    {
      get
      {
        return _isVisibleLabelCodicePromozione;
      }
      set
      {
        _isVisibleLabelCodicePromozione = value;
      }
    }
    public int Row_Imballo
    {
      get
      {
        return _row_Imballo;
      }
      set
      {
        _row_Imballo = value;
      }
    }
    public int Column_Imballo
    {
      get
      {
        return _column_Imballo;
      }
      set
      {
        _column_Imballo = value;
      }
    }
    public int ColumnSpan_Imballo
    {
      get
      {
        return _columnSpan_Imballo;
      }
      set
      {
        _columnSpan_Imballo = value;
      }
    }
    public bool IsVisibleImballo
    {
      get
      {
        return _isVisibleImballo;
      }
      set
      {
        _isVisibleImballo = value;
      }
    }

    public int Row_LabelImballo
    {
      get
      {
        return _row_LabelImballo;
      }
      set
      {
        _row_LabelImballo = value;
      }
    }
    public int Column_LabelImballo
    {
      get
      {
        return _column_LabelImballo;
      }
      set
      {
        _column_LabelImballo = value;
      }
    }
    public int ColumnSpan_LabelImballo
    {
      get
      {
        return _columnSpan_LabelImballo;
      }
      set
      {
        _columnSpan_LabelImballo = value;
      }
    }
    public bool IsVisibleLabelImballo
    {
      get
      {
        return _isVisibleLabelImballo;
      }
      set
      {
        _isVisibleLabelImballo = value;
      }
    }
    public int Row_PrezzoNetto
    {
      get
      {
        return _row_PrezzoNetto;
      }
      set
      {
        _row_PrezzoNetto = value;
      }
    }
    public int Column_PrezzoNetto
    {
      get
      {
        return _column_PrezzoNetto;
      }
      set
      {
        _column_PrezzoNetto = value;
      }
    }
    public int ColumnSpan_PrezzoNetto
    {
      get
      {
        return _columnSpan_PrezzoNetto;
      }
      set
      {
        _columnSpan_PrezzoNetto = value;
      }
    }
    public bool IsVisiblePrezzoNetto
    {
      get
      {
        return _isVisiblePrezzoNetto;
      }
      set
      {
        _isVisiblePrezzoNetto = value;
      }
    }
    public int Row_LabelPrezzoNetto
    {
      get
      {
        return _row_LabelPrezzoNetto;
      }
      set
      {
        _row_LabelPrezzoNetto = value;
      }
    }
    public int Column_LabelPrezzoNetto
    {
      get
      {
        return _column_LabelPrezzoNetto;
      }
      set
      {
        _column_LabelPrezzoNetto = value;
      }
    }
    public int ColumnSpan_LabelPrezzoNetto
    {
      get
      {
        return _columnSpan_LabelPrezzoNetto;
      }
      set
      {
        _columnSpan_LabelPrezzoNetto = value;
      }
    }
    public bool IsVisibleLabelPrezzoNetto
    {
      get
      {
        return _isVisibleLabelPrezzoNetto;
      }
      set
      {
        _isVisibleLabelPrezzoNetto = value;
      }
    }
    public int Row_QtaNecessaria
    {
      get
      {
        return _row_QtaNecessaria;
      }
      set
      {
        _row_QtaNecessaria = value;
      }
    }
    public int Column_QtaNecessaria
    {
      get
      {
        return _column_QtaNecessaria;
      }
      set
      {
        _column_QtaNecessaria = value;
      }
    }
    public int ColumnSpan_QtaNecessaria
    {
      get
      {
        return _columnSpan_QtaNecessaria;
      }
      set
      {
        _columnSpan_QtaNecessaria = value;
      }
    }
    public bool IsVisibleQtaNecessaria
    {
      get
      {
        return _isVisibleQtaNecessaria;
      }
      set
      {
        _isVisibleQtaNecessaria = value;
      }
    }
    public int Row_LabelQtaNecessaria
    {
      get
      {
        return _row_LabelQtaNecessaria;
      }
      set
      {
        _row_LabelQtaNecessaria = value;
      }
    }
    public int Column_LabelQtaNecessaria
    {
      get
      {
        return _column_LabelQtaNecessaria;
      }
      set
      {
        _column_LabelQtaNecessaria = value;
      }
    }
    public int ColumnSpan_LabelQtaNecessaria
    {
      get
      {
        return _columnSpan_LabelQtaNecessaria;
      }
      set
      {
        _columnSpan_LabelQtaNecessaria = value;
      }
    }
    public bool IsVisibleLabelQtaNecessaria
    {
      get
      {
        return _isVisibleLabelQtaNecessaria;
      }
      set
      {
        _isVisibleLabelQtaNecessaria = value;
      }
    }
    public int Row_QtaInserita
    {
      get
      {
        return _row_QtaInserita;
      }
      set
      {
        _row_QtaInserita = value;
      }
    }
    public int Column_QtaInserita
    {
      get
      {
        return _column_QtaInserita;
      }
      set
      {
        _column_QtaInserita = value;
      }
    }
    public int ColumnSpan_QtaInserita
    {
      get
      {
        return _columnSpan_QtaInserita;
      }
      set
      {
        _columnSpan_QtaInserita = value;
      }
    }
    public bool IsVisibleQtaInserita
    {
      get
      {
        return _isVisibleQtaInserita;
      }
      set
      {
        _isVisibleQtaInserita = value;
      }
    }
    public int Row_LabelQtaInserita
    {
      get
      {
        return _row_LabelQtaInserita;
      }
      set
      {
        _row_LabelQtaInserita = value;
      }
    }
    public int Column_LabelQtaInserita
    {
      get
      {
        return _column_LabelQtaInserita;
      }
      set
      {
        _column_LabelQtaInserita = value;
      }
    }
    public int ColumnSpan_LabelQtaInserita
    {
      get
      {
        return _columnSpan_LabelQtaInserita;
      }
      set
      {
        _columnSpan_LabelQtaInserita = value;
      }
    }
    public bool IsVisibleLabelQtaInserita
    {
      get
      {
        return _isVisibleLabelQtaInserita;
      }
      set
      {
        _isVisibleLabelQtaInserita = value;
      }
    }
    public int Row_QtaMancante
    {
      get
      {
        return _row_QtaMancante;
      }
      set
      {
        _row_QtaMancante = value;
      }
    }
    public int Column_QtaMancante
    {
      get
      {
        return _column_QtaMancante;
      }
      set
      {
        _column_QtaMancante = value;
      }
    }
    public int ColumnSpan_QtaMancante
    {
      get
      {
        return _columnSpan_QtaMancante;
      }
      set
      {
        _columnSpan_QtaMancante = value;
      }
    }
    /// <summary>
    /// In the empty-list branch this is explicitly false. With layout entries present, it is true
    /// only if an entry for QuantitaMancante is not hidden.
    /// </summary>
    public bool IsVisibleQtaMancante
    {
      get
      {
        return _isVisibleQtaMancante;
      }
      set
      {
        _isVisibleQtaMancante = value;
      }
    }
    public int Row_LabelQtaMancante
    {
      get
      {
        return _row_LabelQtaMancante;
      }
      set
      {
        _row_LabelQtaMancante = value;
      }
    }
    public int Column_LabelQtaMancante
    {
      get
      {
        return _column_LabelQtaMancante;
      }
      set
      {
        _column_LabelQtaMancante = value;
      }
    }
    public int ColumnSpan_LabelQtaMancante
    {
      get
      {
        return _columnSpan_LabelQtaMancante;
      }
      set
      {
        _columnSpan_LabelQtaMancante = value;
      }
    }
    public bool IsVisibleLabelQtaMancante
    {
      get
      {
        return _isVisibleLabelQtaMancante;
      }
      set
      {
        _isVisibleLabelQtaMancante = value;
      }
    }
    public int Row_CartoniOmaggio
    {
      get
      {
        return _row_CartoniOmaggio;
      }
      set
      {
        _row_CartoniOmaggio = value;
      }
    }
    public int Column_CartoniOmaggio
    {
      get
      {
        return _column_CartoniOmaggio;
      }
      set
      {
        _column_CartoniOmaggio = value;
      }
    }

    public int ColumnSpan_CartoniOmaggio
    {
      get
      {
        return _columnSpan_CartoniOmaggio;
      }
      set
      {
        _columnSpan_CartoniOmaggio = value;
      }
    }
    public bool IsVisibleCartoniOmaggio
    {
      get
      {
        return _isVisibleCartoniOmaggio;
      }
      set
      {
        _isVisibleCartoniOmaggio = value;
      }
    }

    public int Row_LabelCartoniOmaggio
    {
      get
      {
        return _row_LabelCartoniOmaggio;
      }
      set
      {
        _row_LabelCartoniOmaggio = value;
      }
    }
    public int Column_LabelCartoniOmaggio
    {
      get
      {
        return _column_LabelCartoniOmaggio;
      }
      set
      {
        _column_LabelCartoniOmaggio = value;
      }
    }
    public int ColumnSpan_LabelCartoniOmaggio
    {
      get
      {
        return _columnSpan_LabelCartoniOmaggio;
      }
      set
      {
        _columnSpan_LabelCartoniOmaggio = value;
      }
    }
    public bool IsVisibleLabelCartoniOmaggio
    {
      get
      {
        return _isVisibleLabelCartoniOmaggio;
      }
      set
      {
        _isVisibleLabelCartoniOmaggio = value;
      }
    }

    /// <summary>
    /// These position values come from the initializers or from the matching layout entries. Their
    /// visibility is not held by any field of this class.
    /// </summary>
    public int Row_PercentualeProvvigione
    {
      get
      {
        return _row_PercentualeProvvigione;
      }
      set
      {
        _row_PercentualeProvvigione = value;
      }
    }
    public int Column_PercentualeProvvigione
    {
      get
      {
        return _column_PercentualeProvvigione;
      }
      set
      {
        _column_PercentualeProvvigione = value;
      }
    }
    public int ColumnSpan_PercentualeProvvigione
    {
      get
      {
        return _columnSpan_PercentualeProvvigione;
      }
      set
      {
        _columnSpan_PercentualeProvvigione = value;
      }
    }

    public int Row_LabelPercentualeProvvigione
    {
      get
      {
        return _row_LabelPercentualeProvvigione;
      }
      set
      {
        _row_LabelPercentualeProvvigione = value;
      }
    }
    public int Column_LabelPercentualeProvvigione
    {
      get
      {
        return _column_LabelPercentualeProvvigione;
      }
      set
      {
        _column_LabelPercentualeProvvigione = value;
      }
    }
    public int ColumnSpan_LabelPercentualeProvvigione
    {
      get
      {
        return _columnSpan_LabelPercentualeProvvigione;
      }
      set
      {
        _columnSpan_LabelPercentualeProvvigione = value;
      }
    }

    /// <summary>
    /// Position only. Neither the layout entries nor the empty-list branch give this control or its
    /// label a visibility flag here.
    /// </summary>
    public int Row_ValoreProvvigione
    {
      get
      {
        return _row_ValoreProvvigione;
      }
      set
      {
        _row_ValoreProvvigione = value;
      }
    }
    public int Column_ValoreProvvigione
    {
      get
      {
        return _column_ValoreProvvigione;
      }
      set
      {
        _column_ValoreProvvigione = value;
      }
    }
    public int ColumnSpan_ValoreProvvigione
    {
      get
      {
        return _columnSpan_ValoreProvvigione;
      }
      set
      {
        _columnSpan_ValoreProvvigione = value;
      }
    }

    public int Row_LabelValoreProvvigione
    {
      get
      {
        return _row_LabelValoreProvvigione;
      }
      set
      {
        _row_LabelValoreProvvigione = value;
      }
    }
    public int Column_LabelValoreProvvigione
    {
      get
      {
        return _column_LabelValoreProvvigione;
      }
      set
      {
        _column_LabelValoreProvvigione = value;
      }
    }
    public int ColumnSpan_LabelValoreProvvigione
    {
      get
      {
        return _columnSpan_LabelValoreProvvigione;
      }
      set
      {
        _columnSpan_LabelValoreProvvigione = value;
      }
    }

    public int Row_IsApplicabile
    {
      get
      {
        return _row_IsApplicabile;
      }
      set
      {
        _row_IsApplicabile = value;
      }
    }
    /// <summary>
    /// Defaults to 0 because its field has no initializer. A layout entry for IsApplicabile is the
    /// only thing in this class that moves it.
    /// </summary>
    public int Column_IsApplicabile
    {
      get
      {
        return _column_IsApplicabile;
      }
      set
      {
        _column_IsApplicabile = value;
      }
    }
    public int ColumnSpan_IsApplicabile
    {
      get
      {
        return _columnSpan_IsApplicabile;
      }
      set
      {
        _columnSpan_IsApplicabile = value;
      }
    }
    /// <summary>
    /// Set true in the empty-list branch. With layout entries present, it stays false unless an
    /// IsApplicabile entry exists and is not hidden.
    /// </summary>
    public bool IsVisibleIsApplicabile
    {
      get
      {
        return _isVisibleIsApplicabile;
      }
      set
      {
        _isVisibleIsApplicabile = value;
      }
    }

    #endregion

  }
}
