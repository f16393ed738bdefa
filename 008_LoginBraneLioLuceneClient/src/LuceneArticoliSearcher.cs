/*
 * Runs article searches over a Lucene index and its taxonomy facet index, turning hits into
 * Articolo objects and facet entries into FacetEntity lists. Initialize builds a stemming and a
 * non-stemming Italian analyzer and opens a searcher on the index and facet folders under the
 * environment's base directory. Search state lives in the Current* properties: a query method
 * (AddRiceraToFaceting or its V2 variant) builds and runs CurrentGlobalQuery, a faceting method
 * runs drill-sideways over it into CurrentDrillSidewaysResult, and reader methods turn that result
 * into articles or technical-feature facets. Calls must follow that order, and Clear resets the
 * state between separate searches. Queries are built from ParametroRicercaLucene items as an AND
 * of per-term groups, each an OR over fields, with boosts taken from field order and term order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Facet;
using Lucene.Net.Facet.Taxonomy;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Login.BraneLio.Lucene.Utility;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using static Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults;
using static Login.BraneLio.Lucene.Utility.SearchField;

namespace Login.BraneLio.Lucene.Client
{
  /// <summary>
  /// One instance holds one search session: the query and drill-sideways result from the last call
  /// are kept in public properties and read by the next call, so calls on the same instance depend
  /// on each other.
  /// </summary>
  public class LuceneArticoliSearcher
  {

    /// <summary>
    /// Null means no exclusion filter is added to queries; true or false adds a clause on the
    /// exclusion field with the value "s" or "n" (see
    /// GetParametroRicercaIsArticoliEsclusiDaRicerca).
    /// </summary>
    private readonly bool? _isArticoliEsclusiDaRicerca;
    private readonly LuceneVersion _luceneVersion;
    private readonly IAmbiente _ambiente;

    private readonly string _baseDirectory;
    private readonly string _luceneDirectory;
    private readonly string _subDirIndexes;
    private readonly string _subDirTabella;
    private readonly string _subDirFacets;
    /// <summary>
    /// Decides which field name each facet level maps to, and switches on the Gerarchica-specific
    /// handling of the "not associated" facet and of the technical-feature dimensions.
    /// </summary>
    private readonly TipoRicerca _tipoRicercaLucene;
    /// <summary>
    /// Read only when _isAbilitataGestioneProprietaEsteseInIndicizzazione is true; in that case it
    /// must not be null, because both field-list builders loop over it.
    /// </summary>
    private readonly List<Property> _extendedProperties;
    private readonly bool _isAbilitataGestioneProprietaEsteseInIndicizzazione;

    /// <summary>
    /// Becomes true only once every step of Initialize has completed, and false again if any of
    /// them throws.
    /// </summary>
    private bool _isIniatlized = false;
    /// <summary>
    /// Null until Initialize succeeds; every query, drill-sideways and stored-document read goes
    /// through it.
    /// </summary>
    private Searcher _luceneSearcher;
    /// <summary>
    /// Holds the index folder at index 0 and the facet folder at index 1, matching the order
    /// GetDirectories builds.
    /// </summary>
    private DirectoryInfo[] _directoryInfo;
    private Analyzer _analyzerWithStem;
    private Analyzer _analyzerNoStem;

    /// <summary>
    /// Only stores settings and reads ambiente.baseDirectory, so ambiente must not be null; no
    /// folder or index is opened here, and Initialize must be called before any search.
    /// </summary>
    public LuceneArticoliSearcher(IAmbiente ambiente, TipoRicerca tipoRicercaLucene,List<Property> extendedProperties = null,bool isAbilitataGestioneProprietaEsteseInIndicizzazione = false, bool? isArticoliEsclusiDaRicerca = null)
    {
      _ambiente = ambiente;
      _tipoRicercaLucene = tipoRicercaLucene;
      _extendedProperties = extendedProperties;
      _isAbilitataGestioneProprietaEsteseInIndicizzazione = isAbilitataGestioneProprietaEsteseInIndicizzazione;
      _isArticoliEsclusiDaRicerca = isArticoliEsclusiDaRicerca;
      _baseDirectory = ambiente.baseDirectory;
      _luceneDirectory = BraneLioLuceneDefaults.NomeDirLucene;
      _subDirIndexes = BraneLioLuceneDefaults.NomeSubDirIndici;
      _subDirTabella = BraneLioLuceneDefaults.NomeDirArticoli;
      _subDirFacets = BraneLioLuceneDefaults.NomeSubDirFacets;
      _luceneVersion = BraneLioLuceneDefaults.CurrentLuceneVersion;
      _isIniatlized = false;
    }
    /// <summary>
    /// Any exception is swallowed and only the flag is reset, so fields set before the failure keep
    /// their values and a later search fails when it reaches the null searcher.
    /// </summary>
    public void Initialize()
    {
      try
      {
        // The two analyzers differ only in their second argument; the one stored as
        // _analyzerWithStem is handed to the searcher and used to tokenize query text, the other
        // feeds the term-pair builder and the stop-term check.
        _analyzerWithStem = new BraneLioItalianAnalyzer(_luceneVersion, true, true, true);
        _analyzerNoStem = new BraneLioItalianAnalyzer(_luceneVersion, false, true, true);
        // Must run before the searcher is built, because DirectoryIndexes and DirectoryFacets read
        // from this array.
        _directoryInfo = GetDirectories();
        // The searcher's IndexSearcher, FacetsConfig and FacetReader are shared by EseguiQuery,
        // both drill-sideways calls and every stored-document read below.
        _luceneSearcher = Searcher.GetSearcher(_luceneVersion, _analyzerWithStem, DirectoryIndexes, DirectoryFacets);
        _isIniatlized = true;
      }
      catch (Exception)
      {
        _isIniatlized = false;
      }
    }
    #region CurrentValue
    /// <summary>
    /// Set by the query methods and used as the base of every drill-down; while it is null,
    /// GetListaParametriRicercaLucenePerInitialGlobalQuery is allowed to add the code-list filters.
    /// </summary>
    public Query CurrentGlobalQuery { get; set; }
    /// <summary>
    /// Filled by EseguiQuery with up to 1,000,000 ranked hits; the shown readers take their
    /// articles from CurrentDrillSidewaysResult instead.
    /// </summary>
    public TopScoreDocCollector CurrentTopScoreDocCollector { get; set; }
    public FacetsCollector CurrentFacetsCollector { get; set; }

    /// <summary>
    /// Written by GetFacetingLivello and AddFiltersToFaceting;
    /// GetListaArticoloXRicercaAvanzataFromCurrentFaceting and GetFacetListCaratteristicheTecniche
    /// read their hits and facets from it.
    /// </summary>
    public DrillSidewaysResult CurrentDrillSidewaysResult { get; set; }
    #endregion
    #region Properties
    public Searcher LuceneSearcher => _luceneSearcher;
    /// <summary>
    /// Valid only after Initialize has filled _directoryInfo; before that, reading it throws.
    /// </summary>
    public DirectoryInfo DirectoryIndexes => _directoryInfo[0];
    public DirectoryInfo DirectoryFacets => _directoryInfo[1];
    #endregion
    #region Public
    /// <summary>
    /// Must be called before starting an unrelated search: the initial code-list filters are
    /// applied only while CurrentGlobalQuery is null, and the V2 query method adds clauses to an
    /// existing query instead of replacing it.
    /// </summary>
    public void Clear()
    {
      CurrentGlobalQuery = null;
      CurrentTopScoreDocCollector = null;
      CurrentFacetsCollector = null;
      CurrentDrillSidewaysResult = null;
    }
    #endregion
    #region Private
    private DirectoryInfo[] GetDirectories()
    {
      var directoryIndexes = GetIndexDirectory();
      var directoryFacets = GetFacetDirectory();
      return new DirectoryInfo[] { directoryIndexes, directoryFacets };
    }
    /// <summary>
    /// Returns an empty list when hits is null. With a limit, only the first N hits are kept in
    /// their ranked order, for example 250 hits and a limit of 20 give 20 articles; a limit of 0
    /// gives none. Each kept hit costs one stored-document load.
    /// </summary>
    private List<Articolo> GetListaArticoliFromDocs(ScoreDoc[] hits,int? numeroMassimoArticoliInRicerca)
    {
      List<Articolo> listaArticoli = new List<Articolo>();
      if (hits != null)
      {
        if (numeroMassimoArticoliInRicerca != null)
        {
          hits = hits.Take((int)numeroMassimoArticoliInRicerca).ToArray();
        }
        foreach (var hit in hits)
        {
          Document document = _luceneSearcher.IndexSearcher.Doc(hit.Doc);
          Articolo articoloFromDoc = GetArticoloFromDoc(document,hit.Score);
          listaArticoli.Add(articoloFromDoc);
        }
      }
      return listaArticoli;
    }
    /// <summary>
    /// Walks the current drill-sideways hits, loads each stored document and builds text of "Codice
    /// - Score: n" lines and joined promotion codes in local variables; it returns nothing and
    /// leaves the instance state as it is. Each hit document needs a stored Codice field for the
    /// final join.
    /// </summary>
    public void Scorridoc()
    {
      List<Tuple<Document,float>> listInfo = new List<Tuple<Document, float>>();
      if (CurrentDrillSidewaysResult?.Hits?.ScoreDocs != null)
      {
        if (CurrentDrillSidewaysResult?.Hits?.ScoreDocs.Length > 0)
        {
          foreach (var hit in CurrentDrillSidewaysResult?.Hits?.ScoreDocs)
          {
            int docId01 = hit.Doc;
            Document document01 = _luceneSearcher.IndexSearcher.Doc(docId01);
            float score01 = hit.Score;

            listInfo.Add(new Tuple<Document, float>(document01, hit.Score));
            var promozioni = document01.GetValues("CodiciPromozioni");

            if (promozioni != null && promozioni.Any())
            {
              var str = String.Join(Environment.NewLine, promozioni);
            }
          }
        }
      }
      String listStr = String.Join(Environment.NewLine, listInfo.Select(x => (x.Item1.GetField("Codice").GetStringValue()+" - Score: "+x.Item2)));
    }
    /// <summary>
    /// Builds an Articolo from stored fields whose names equal the Articolo property names, with
    /// the hit score copied in. The FieldConverter decides what a missing field turns into, so the
    /// index must store each field under exactly these names.
    /// </summary>
    private Articolo GetArticoloFromDoc(Document document,float score)
    {
      FieldConverter fieldConverter = new FieldConverter();
      return new Articolo()
      {
        Score = score,
        CodiceInterno = fieldConverter.GetString(document, nameof(Articolo.CodiceInterno)),
        Codice = fieldConverter.GetString(document, nameof(Articolo.Codice)),
        CodiceMarca = fieldConverter.GetString(document, nameof(Articolo.CodiceMarca)),
        CodiceStatoArticolo = fieldConverter.GetString(document, nameof(Articolo.CodiceStatoArticolo)),
        Descrizione = fieldConverter.GetString(document, nameof(Articolo.Descrizione)),
        CodiceTipoArticolo = fieldConverter.GetString(document, nameof(Articolo.CodiceTipoArticolo)),
        CodiceEsteso = fieldConverter.GetString(document, nameof(Articolo.CodiceEsteso)),
        CodiceEsterno = fieldConverter.GetString(document, nameof(Articolo.CodiceEsterno)),
        DescrizioneEsterna = fieldConverter.GetString(document, nameof(Articolo.DescrizioneEsterna)),
        UM = fieldConverter.GetString(document, nameof(Articolo.UM)),
        CodiceCategoriaScontoVendita = fieldConverter.GetString(document, nameof(Articolo.CodiceCategoriaScontoVendita)),
        CodiceIVA = fieldConverter.GetString(document, nameof(Articolo.CodiceIVA)),
        FlagAgevolazioneIVA = fieldConverter.GetString(document, nameof(Articolo.FlagAgevolazioneIVA)),
        NrDecimaliXUM = fieldConverter.GetInt(document, nameof(Articolo.NrDecimaliXUM)),
        QtaLottoCommerciale = fieldConverter.GetDecimal(document, nameof(Articolo.QtaLottoCommerciale)),
        CodiceCategoriaGestione = fieldConverter.GetString(document, nameof(Articolo.CodiceCategoriaGestione)),
        CodiceCategoriaCriticita = fieldConverter.GetString(document, nameof(Articolo.CodiceCategoriaCriticita)),
        FlagArticoloEffettivo = fieldConverter.GetString(document, nameof(Articolo.FlagArticoloEffettivo)),
        FlagArticoloPrototipo = fieldConverter.GetString(document, nameof(Articolo.FlagArticoloPrototipo)),
        ContoContabilitaVendita = fieldConverter.GetString(document, nameof(Articolo.ContoContabilitaVendita)),
        CodiceCategoriaProvvigionale = fieldConverter.GetString(document, nameof(Articolo.CodiceCategoriaProvvigionale)),
        CodiceCategoriaScontoAcquisto = fieldConverter.GetString(document, nameof(Articolo.CodiceCategoriaScontoAcquisto)),
        CodiceArticoloInternoRifDistintaBase = fieldConverter.GetString(document, nameof(Articolo.CodiceArticoloInternoRifDistintaBase)),
        CodiceArticoloInternoRiferimento = fieldConverter.GetString(document, nameof(Articolo.CodiceArticoloInternoRiferimento)),
        UMPeso = fieldConverter.GetString(document, nameof(Articolo.UMPeso)),
        QtaPeso = fieldConverter.GetDecimal(document, nameof(Articolo.QtaPeso)),
        UMVolume = fieldConverter.GetString(document, nameof(Articolo.UMVolume)),
        QtaVolume = fieldConverter.GetDecimal(document, nameof(Articolo.QtaVolume)),
        CodiceArticoloInternoSostitutivo = fieldConverter.GetString(document, nameof(Articolo.CodiceArticoloInternoSostitutivo)),
        QtaPesoSpecifico = fieldConverter.GetDecimal(document, nameof(Articolo.QtaPesoSpecifico)),
        QtaLottoMinimo = fieldConverter.GetDecimal(document, nameof(Articolo.QtaLottoMinimo)),
        QtaLottoMassimo = fieldConverter.GetDecimal(document, nameof(Articolo.QtaLottoMassimo)),
        QtaLottoStandard = fieldConverter.GetDecimal(document, nameof(Articolo.QtaLottoStandard)),
        QtaLottoSecondario = fieldConverter.GetDecimal(document, nameof(Articolo.QtaLottoSecondario)),
        QtaLeadTime = fieldConverter.GetDecimal(document, nameof(Articolo.QtaLeadTime)),
        UMDimensioni = fieldConverter.GetString(document, nameof(Articolo.UMDimensioni)),
        QtaDimensioneAltezza = fieldConverter.GetDecimal(document, nameof(Articolo.QtaDimensioneAltezza)),
        QtaDimensioneMaxBase = fieldConverter.GetDecimal(document, nameof(Articolo.QtaDimensioneMaxBase)),
        QtaDimensioneMinBase = fieldConverter.GetDecimal(document, nameof(Articolo.QtaDimensioneMinBase)),
        CodiceTipoLotto = fieldConverter.GetString(document, nameof(Articolo.CodiceTipoLotto)),
        CodiceCategoriaStatistica = fieldConverter.GetString(document, nameof(Articolo.CodiceCategoriaStatistica)),
        IsPrezzoModificabile = fieldConverter.GetBoolean(document, nameof(Articolo.IsPrezzoModificabile)),
        IsInEsaurimento = fieldConverter.GetBoolean(document, nameof(Articolo.IsInEsaurimento)),
        IsEsclusoDaRicerca = fieldConverter.GetBoolean(document, nameof(Articolo.IsEsclusoDaRicerca)),
        CodiceInternoArticoloXgruppo = fieldConverter.GetString(document, nameof(Articolo.CodiceInternoArticoloXgruppo)),
        PathFoto = fieldConverter.GetString(document, nameof(Articolo.PathFoto)),
        IsUsatoXCodificaNuoviArticoli = fieldConverter.GetBoolean(document, nameof(Articolo.IsUsatoXCodificaNuoviArticoli)),
        IsNuovo = fieldConverter.GetBoolean(document, nameof(Articolo.IsNuovo)),
        IsStagionale = fieldConverter.GetBoolean(document, nameof(Articolo.IsStagionale)),
        IsSuPrenotazione = fieldConverter.GetBoolean(document, nameof(Articolo.IsSuPrenotazione)),
        IsBloccatoXUsoCatalogo = fieldConverter.GetBoolean(document, nameof(Articolo.IsBloccatoXUsoCatalogo)),
        CodiceCatalogo = fieldConverter.GetString(document, nameof(Articolo.CodiceCatalogo)),
        CodiceNumeratoreTaglie = fieldConverter.GetString(document, nameof(Articolo.CodiceNumeratoreTaglie)),
        IsGestitoATaglie = fieldConverter.GetBoolean(document, nameof(Articolo.IsGestitoATaglie)),
        IsGestitoAColori = fieldConverter.GetBoolean(document, nameof(Articolo.IsGestitoAColori)),
        IsArticoloGestitoAVarianti = fieldConverter.GetBoolean(document, nameof(Articolo.IsArticoloGestitoAVarianti)),
        CodiceRiferimentoXVarianti = fieldConverter.GetString(document, nameof(Articolo.CodiceRiferimentoXVarianti)),
        NumeroArticoliFigli = fieldConverter.GetInt(document, nameof(Articolo.NumeroArticoliFigli))
      };
    }
    /// <summary>
    /// The index folder is base directory / Lucene folder / articles folder / index subfolder, with
    /// the folder names taken from the defaults class.
    /// </summary>
    private DirectoryInfo GetIndexDirectory()
    {
      DirectoryUtilities directoryUtilities = new DirectoryUtilities();
      string pathDirIndexes = Path.Combine(_baseDirectory, _luceneDirectory, _subDirTabella, _subDirIndexes);
      var directoryIndexes = directoryUtilities.GetInfoDirectory(pathDirIndexes);
      return directoryIndexes;
    }
    /// <summary>
    /// Same path as the index folder except for the last part, which is the facets subfolder.
    /// </summary>
    private DirectoryInfo GetFacetDirectory()
    {
      DirectoryUtilities directoryUtilities = new DirectoryUtilities();
      string pathDirFacets = Path.Combine(_baseDirectory, _luceneDirectory, _subDirTabella, _subDirFacets);
      var directoryFacets = directoryUtilities.GetInfoDirectory(pathDirFacets);
      return directoryFacets;
    }
    /// <summary>
    /// Computes the facet values of one category level. It may set CurrentGlobalQuery from the
    /// code-list filters, drills down with the filters already chosen, stores the drill-sideways
    /// result for later readers, and returns every label of that level's dimension with its count,
    /// flagging the "not associated" entry.
    /// </summary>
    private List<FacetEntity> GetFacetingLivello(int idLivello, List<FacetEntity> listaFiltriPrecedenti, List<string> listaCodiciPromozione, List<string> listaCodiciStatoArticolo, List<string> listaCodiciCategoriaStatistica, List<string> listaCodiciMarca)
    {
      // Changes CurrentGlobalQuery only when it is null and at least one filter list is non-empty.
      // If it stays null, the DrillDownQuery below has no base query, so the result is filtered
      // only by the categories added to it.
      ManageInitialGlobalQuery(listaCodiciPromozione, listaCodiciStatoArticolo, listaCodiciCategoriaStatistica, listaCodiciMarca);

      List<FacetEntity> listaFacet;
      DrillDownQuery ddq = new DrillDownQuery(_luceneSearcher.FacetsConfig, CurrentGlobalQuery);
      // Earlier filters apply only beyond level 0, so asking for level 0 always shows the first
      // level over the whole base query.
      if (idLivello > 0 && listaFiltriPrecedenti != null && listaFiltriPrecedenti.Count > 0)
      {
        foreach (var filtro in listaFiltriPrecedenti)
        {
          ddq.Add(filtro.FieldName, filtro.FieldValue);
        }
      }
      var ds = new DrillSideways(_luceneSearcher.IndexSearcher, _luceneSearcher.FacetsConfig, _luceneSearcher.FacetReader);
      // Keeps up to 100,000 hits; for each dimension that has a filter, drill-sideways counts it
      // as if its own filter were absent, so sibling values keep their counts.
      CurrentDrillSidewaysResult = ds.Search(ddq, 100000);

      string fieldName = GetFieldNameFromLivello(idLivello, _tipoRicercaLucene);
      // Asks for up to 100,000 labels so that in practice every value of the level is listed; a
      // null result or null labels falls through to an empty list.
      FacetResult fa = CurrentDrillSidewaysResult.Facets.GetTopChildren(100000, fieldName);
      if (fa?.LabelValues != null)
      {
        // Each label and its document count becomes an entry marked as a level filter, which later
        // lets GetFacetListCaratteristicheTecniche and GetFacetingLivelloOrListCT tell level
        // filters from feature filters.
        listaFacet = fa.LabelValues.Select(x => new FacetEntity(fieldName, x.Label, isLevelFilter: true, x.Value)).ToList();
        if (_tipoRicercaLucene == TipoRicerca.Gerarchica)
        {
          // For the Gerarchica search type, the description of group code "0" marks the "not
          // associated" facet. This comparison is case-sensitive, unlike the one for technical
          // features.
          var rifGruppoErrore = Ambiente.ambienteCorrente.ArticoloDAL.GetListaGruppiArticolo().FirstOrDefault(i => i.Codice == "0")?.Descrizione;
          if (!string.IsNullOrEmpty(rifGruppoErrore))
          {
            var riferimentoArticoliNonAssociati = listaFacet.FirstOrDefault(i => i.FieldValue == rifGruppoErrore);
            if (riferimentoArticoliNonAssociati != null) { riferimentoArticoliNonAssociati.IsFacetXNonAssociati = true; }
          }
        }
        else
        {
          // For every type other than Gerarchica the "not associated" facet is found by an exact,
          // case-sensitive match on this fixed label.
          var riferimentoArticoliNonAssociati = listaFacet.FirstOrDefault(i => i.FieldValue == "Articoli non associati");
          if (riferimentoArticoliNonAssociati != null) { riferimentoArticoliNonAssociati.IsFacetXNonAssociati = true; }
        }
      }
      else
      {
        listaFacet = new List<FacetEntity>();
      }
      return listaFacet;
    }
    /// <summary>
    /// After this call CurrentGlobalQuery holds only the code-list filters if it was null and at
    /// least one filter applied; otherwise it is left as it was.
    /// </summary>
    private void ManageInitialGlobalQuery(List<string> listaCodiciPromozione, List<string> listaCodiciStatoArticolo, List<string> listaCodiciCategoriaStatistica, List<string> listaCodiciMarca)
    {
      var listParametriInitialQuery = GetListaParametriRicercaLucenePerInitialGlobalQuery(listaCodiciPromozione, listaCodiciStatoArticolo, listaCodiciCategoriaStatistica, listaCodiciMarca);
      if (listParametriInitialQuery != null && listParametriInitialQuery.Any())
      {
        CurrentGlobalQuery = GetQueryFromParametri(listParametriInitialQuery);
      }
    }
    /// <summary>
    /// Returns an empty list whenever a global query already exists, so the filters are added once
    /// per search. Otherwise it yields up to five parameters in this order: exclusion flag,
    /// promotions, article status, statistical category and brand. Each list becomes a single
    /// parameter whose values are combined with OR.
    /// </summary>
    private List<ParametroRicercaLucene> GetListaParametriRicercaLucenePerInitialGlobalQuery(List<string> listaCodiciPromozione, List<string> listaCodiciStatoArticolo, List<string> listaCodiciCategoriaStatistica, List<string> listaCodiciMarca)
    {
      List<ParametroRicercaLucene> listaParametri = new List<ParametroRicercaLucene>();
      if (CurrentGlobalQuery == null)
      {
        if (_isArticoliEsclusiDaRicerca != null)
        {
          var parametroRicercaIsArticoliEsclusiDaRicerca = GetParametroRicercaIsArticoliEsclusiDaRicerca();
          if (parametroRicercaIsArticoliEsclusiDaRicerca != null)
          {
            listaParametri.Add(parametroRicercaIsArticoliEsclusiDaRicerca);
          }
        }
        if (listaCodiciPromozione != null && listaCodiciPromozione.Any())
        {
          var parametroFiltroPromozioni = GetParametroFiltroCodiciPromozioni(listaCodiciPromozione);
          if (parametroFiltroPromozioni != null)
          {
            listaParametri.Add(parametroFiltroPromozioni);
          }
        }
        if (listaCodiciStatoArticolo != null && listaCodiciStatoArticolo.Any())
        {
          var parametroFiltroCodiciStatoArticolo = GetParametroFiltroCodiciStatoArticolo(listaCodiciStatoArticolo);
          if (parametroFiltroCodiciStatoArticolo != null)
          {
            listaParametri.Add(parametroFiltroCodiciStatoArticolo);
          }
        }

        if (listaCodiciCategoriaStatistica != null && listaCodiciCategoriaStatistica.Any())
        {
          var parametroCodiciCategoriaStatistica = GetParametroCodiciCategoriaStatistica(listaCodiciCategoriaStatistica);
          if (parametroCodiciCategoriaStatistica != null)
          {
            listaParametri.Add(parametroCodiciCategoriaStatistica);
          }

        }
        if (listaCodiciMarca != null && listaCodiciMarca.Any())
        {
          var parametroFiltroCodiciMarca = GetParametroFiltroCodiciMarca(listaCodiciMarca);
          if (parametroFiltroCodiciMarca != null)
          {
            listaParametri.Add(parametroFiltroCodiciMarca);
          }
        }
      }
      return listaParametri;
    }
    /// <summary>
    /// Returns null for a null or empty list; otherwise a parameter on CodiceCategoriaStatistica
    /// that matches any of the given codes exactly, with no boost. The three helpers below follow
    /// the same pattern on their own fields.
    /// </summary>
    private ParametroRicercaLucene GetParametroCodiciCategoriaStatistica(List<string> listaCodiciCategoriaStatistica)
    {
      if (listaCodiciCategoriaStatistica == null || !listaCodiciCategoriaStatistica.Any())
      {
        return null;
      }
      else
      {
        return new ParametroRicercaLucene("CodiceCategoriaStatistica", listaCodiciCategoriaStatistica, TipoRicercaStringa.Uguale,isToBoost: false);
      }
    }
    private ParametroRicercaLucene GetParametroFiltroCodiciStatoArticolo(List<string> listaCodiciStatoArticolo)
    {
      if (listaCodiciStatoArticolo == null || !listaCodiciStatoArticolo.Any())
      {
        return null;
      }
      else
      {
        return new ParametroRicercaLucene("CodiceStatoArticolo", listaCodiciStatoArticolo, TipoRicercaStringa.Uguale,isToBoost: false);
      }
    }
    private ParametroRicercaLucene GetParametroFiltroCodiciMarca(List<string> listaCodiciMarca)
    {
      if (listaCodiciMarca == null || !listaCodiciMarca.Any())
      {
        return null;
      }
      else
      {
        return new ParametroRicercaLucene("CodiceMarca", listaCodiciMarca, TipoRicercaStringa.Uguale,isToBoost: false);
      }
    }
    private ParametroRicercaLucene GetParametroFiltroCodiciPromozioni(List<string> listaCodiciPromozione)
    {
      if (listaCodiciPromozione == null || !listaCodiciPromozione.Any())
      {
        return null;
      }
      else
      {
        return new ParametroRicercaLucene("CodiciPromozioni", listaCodiciPromozione, TipoRicercaStringa.Uguale, isToBoost: false);
      }

    }
    /// <summary>
    /// Requires _isArticoliEsclusiDaRicerca to have a value, because .Value throws on null. The
    /// non-null IsAbilitataRicercaInEsclusiDaRicerca also makes GetFieldListToSearchFromTipoRicerca
    /// pick only the exclusion field, so the value "s" or "n" is matched there.
    /// </summary>
    private ParametroRicercaLucene GetParametroRicercaIsArticoliEsclusiDaRicerca()
    {
      return  new ParametroRicercaLucene(_isArticoliEsclusiDaRicerca == true  ? "s" : "n", TipoRicercaStringa.Uguale,isToBoost: false,isAbilitataRicercaInEsclusiDaRicerca: _isArticoliEsclusiDaRicerca.Value);
      
    }
    /// <summary>
    /// Lists the technical-feature facet values of the current drill-sideways result, so
    /// GetFacetingLivello or AddFiltersToFaceting must have run first. It reads up to 10,000 labels
    /// per dimension, removes dimensions that are not features, flags the "not associated" value
    /// and narrows dimensions where a feature filter is already set.
    /// </summary>
    public List<FacetEntity> GetFacetListCaratteristicheTecniche(List<FacetEntity> listaFiltriPrecedenti)
    {
      List<FacetEntity> listaCaratteristicheTecniche = new List<FacetEntity>();
      var listaFacet = CurrentDrillSidewaysResult.Facets.GetAllDims(10000);

      // Dimensions already used as level filters, the first two TipoTipologiaETipologia levels for Gerarchica, the
      // four filter fields and internal "field_" dimensions are all left out, so only technical
      // features remain.
      List<string> listaDimensioniDaTogliere = listaFiltriPrecedenti?.Where(x => x.IsLevelFilter).Select(x => x.FieldName).ToList();
      if (listaDimensioniDaTogliere == null) listaDimensioniDaTogliere = new List<string>();
      if (_tipoRicercaLucene == TipoRicerca.Gerarchica)
      {
        listaDimensioniDaTogliere.Add(GetFieldNameFromLivello(0, TipoRicerca.TipoTipologiaETipologia));
        listaDimensioniDaTogliere.Add(GetFieldNameFromLivello(1, TipoRicerca.TipoTipologiaETipologia));
      }
      listaDimensioniDaTogliere.Add("CodiceStatoArticolo");
      listaDimensioniDaTogliere.Add("CodiciPromozioni");
      listaDimensioniDaTogliere.Add("CodiceCategoriaStatistica");
      listaDimensioniDaTogliere.Add("CodiceMarca");
      // Null entries are dropped as well, and the comparison is case-sensitive, so a dimension
      // must match a removed name exactly to be left out.
      listaFacet = listaFacet?.Where(x => x != null && !listaDimensioniDaTogliere.Any(y => y.Equals(x.Dim)) && !x.Dim.StartsWith("field_"))?.ToList();

      if (listaFacet != null)
      {
        foreach (var facetResult in listaFacet)
        {
          // Each label and its count becomes an entry marked as not a level filter, which is how
          // later calls recognise a chosen value as a feature filter.
          listaCaratteristicheTecniche.AddRange(facetResult.LabelValues.Select(x => new FacetEntity(facetResult.Dim, x.Label, isLevelFilter: false, x.Value)));
        }
      }
      // Unlike the level check, this match ignores case on both sides, so "NON ASSOCIATI" and "Non
      // associati" would count as the same label.
      var rifGruppoErrore = Ambiente.ambienteCorrente.ArticoloDAL.GetListaGruppiArticolo().FirstOrDefault(i => i.Codice == "0")?.Descrizione;
      if (!string.IsNullOrEmpty(rifGruppoErrore))
      {
        var riferimentoArticoliNonAssociati = listaCaratteristicheTecniche.FirstOrDefault(i => i.FieldValue.ToUpper() == rifGruppoErrore.ToUpper());
        if (riferimentoArticoliNonAssociati != null) { riferimentoArticoliNonAssociati.IsFacetXNonAssociati = true; }
      }

      // For a feature dimension where a value was already chosen, only the chosen values are kept;
      // other dimensions pass unchanged. Example: with Colore=rosso chosen and facets
      // Colore{rosso, blu} and Misura{S, M}, the result is Colore{rosso}, Misura{S, M}.
      var elencoLivelli = listaFiltriPrecedenti?.Where(x => !x.IsLevelFilter)?.ToList();
      var elencoLivelliFieldName = elencoLivelli?.Select(i => i.FieldName)?.Distinct();
      List<FacetEntity> listaFacetFinale = new List<FacetEntity>();
      foreach (var item in listaCaratteristicheTecniche)
      {
        bool isCaratteristicheTecniche = elencoLivelliFieldName?.Contains(item.FieldName) == true;
        if (!isCaratteristicheTecniche || (isCaratteristicheTecniche && elencoLivelli.Any(i => i.FieldValue == item.FieldValue)))
        {
          listaFacetFinale.Add(item);
        }
      }
      return listaFacetFinale;
    }
    /// <summary>
    /// Entry point for the faceting panel; with all defaults it computes level 0 over the current
    /// global query. Only the GetFacetingLivello path runs a new drill-sideways search; the two
    /// feature-only paths reuse the result stored by the previous call.
    /// </summary>
    public List<FacetEntity> GetFacetingLivelloOrListCT(int idLivello = 0, List<FacetEntity> listaFiltriPrecedenti = null, List<string> listaCodiciPromozione = null, List<string> listaCodiciStatoArticolo = null, List<string> listaCodiciCategoriaStatistica = null, List<string> listaCodiciMarca = null)
    {
      List<FacetEntity> listaCaratteristicheTecniche = new List<FacetEntity>();
      bool isEseguiOrderCT = false;
      // The technical-feature list is returned instead of category levels when the last applied
      // filter was a feature, when the TipoTipologiaETipologia type has passed level 1, or when the level gave no
      // facets. At level 0 this never happens.
      if (idLivello != 0 && listaFiltriPrecedenti != null && listaFiltriPrecedenti.Any() && !listaFiltriPrecedenti.Last().IsLevelFilter)
      {
        isEseguiOrderCT = true;
      }
      else
      {
        if (_tipoRicercaLucene == TipoRicerca.TipoTipologiaETipologia && idLivello > 1)
        {
          isEseguiOrderCT = true;
        }
        else
        {
          // This call also replaces CurrentDrillSidewaysResult, so the feature list computed below
          // on an empty level uses the result of this same drill-down.
          listaCaratteristicheTecniche = GetFacetingLivello(idLivello, listaFiltriPrecedenti, listaCodiciPromozione, listaCodiciStatoArticolo, listaCodiciCategoriaStatistica,listaCodiciMarca);
          if (listaCaratteristicheTecniche == null || !listaCaratteristicheTecniche.Any())
          {
            isEseguiOrderCT = true;
          }
        }
      }
      // At level 0 the level facets, possibly empty, are returned as they are and never replaced
      // by features.
      if (isEseguiOrderCT && idLivello != 0)
      {
        listaCaratteristicheTecniche = GetFacetListCaratteristicheTecniche(listaFiltriPrecedenti);
      }
      return listaCaratteristicheTecniche;
    }
    /// <summary>
    /// Appends the initial code-list filters to the caller's list, so that list is modified.
    /// CurrentGlobalQuery is replaced, not extended, and run once for ranked hits and facet data;
    /// CurrentDrillSidewaysResult is not touched until a faceting method runs.
    /// </summary>
    public void AddRiceraToFaceting(List<ParametroRicercaLucene> listParametri, List<string> listaCodiciPromozione = null, List<string> listaCodiciStatoArticolo = null, List<string> listaCodiciCategoriaStatistica = null, List<string> listaCodiciMarca = null)
    {
      var listParametriInitialQuery = GetListaParametriRicercaLucenePerInitialGlobalQuery(listaCodiciPromozione, listaCodiciStatoArticolo, listaCodiciCategoriaStatistica, listaCodiciMarca);
      if (listParametriInitialQuery != null && listParametriInitialQuery.Any())
      {
        listParametri.AddRange(listParametriInitialQuery);
      }

      CurrentGlobalQuery = GetQueryFromParametri(listParametri);
      EseguiQuery(CurrentGlobalQuery, 1000000, out var topScoreDocCollector, out var facetsCollector);
      CurrentTopScoreDocCollector = topScoreDocCollector;
      CurrentFacetsCollector = facetsCollector;
    }
    /// <summary>
    /// Replaces CurrentDrillSidewaysResult with a drill-down of CurrentGlobalQuery by every given
    /// filter, keeping up to 100,000 hits; a null list throws.
    /// </summary>
    public void AddFiltersToFaceting(List<FacetEntity> listaFiltri)
    {
      var ddq = new DrillDownQuery(_luceneSearcher.FacetsConfig, CurrentGlobalQuery);
      foreach (var filtro in listaFiltri)
      {
        ddq.Add(filtro.FieldName, filtro.FieldValue);
      }
      var ds = new DrillSideways(_luceneSearcher.IndexSearcher, _luceneSearcher.FacetsConfig, _luceneSearcher.FacetReader);
      CurrentDrillSidewaysResult = ds.Search(ddq, 100000);
    }
    /// <summary>
    /// Quick search on the three fields: the code starts with, code or description contains, the code ends with.
    /// </summary>
    public List<Articolo> Search(string inizia, string contiene, string finisce)
    {
      // Blank inputs add no parameter. With all three blank the query has no search clauses,
      // though the exclusion flag may still add one.
      var parametri = new List<ParametroRicercaLucene>();
      if (!string.IsNullOrWhiteSpace(inizia))
        parametri.Add(new ParametroRicercaLucene(inizia, TipoRicercaStringa.IniziaCon, false));
      if (!string.IsNullOrWhiteSpace(contiene))
        parametri.Add(new ParametroRicercaLucene(contiene, TipoRicercaStringa.Contiene, false, false, false, false, false, false, true, false, false, false, false, false, false, false, false));
      if (!string.IsNullOrWhiteSpace(finisce))
        parametri.Add(new ParametroRicercaLucene(finisce, TipoRicercaStringa.Finisce, false));
      // The faceting call at level 0 stores the drill-sideways result the article list is read
      // from; its returned facets are not used here.
      AddRiceraToFaceting(parametri);
      GetFacetingLivelloOrListCT();
      return GetListaArticoloXRicercaAvanzataFromCurrentFaceting();
    }
    /// <summary>
    /// Returns an empty list when there is no drill-sideways result or it has no hits; otherwise
    /// articles in hit order, cut to the limit when one is given.
    /// </summary>
    public List<Articolo> GetListaArticoloXRicercaAvanzataFromCurrentFaceting(int? numeroMassimoArticoliInRicerca = null)
    {
      List<Articolo> articoli = new List<Articolo>();
      if (CurrentDrillSidewaysResult?.Hits?.ScoreDocs != null)
      {
        if (CurrentDrillSidewaysResult?.Hits?.ScoreDocs.Length > 0)
        {
          articoli = GetListaArticoliFromDocs(CurrentDrillSidewaysResult.Hits.ScoreDocs,numeroMassimoArticoliInRicerca);
          return articoli;
        }
      }

      return articoli;
    }
    /// <summary>
    /// Builds an AND of one sub-query per parameter. The Where(x =&gt; true) copy keeps the
    /// caller's list unchanged when the exclusion parameter is appended, and that parameter is
    /// added only if none in the list already targets the exclusion field.
    /// </summary>
    private Query GetQueryFromParametri(List<ParametroRicercaLucene> listParametri)
    {
      var booleanQuery = new BooleanQuery(true);
      var listaParametriDaSearchare = listParametri.Where(x => true).ToList();
      if (_isArticoliEsclusiDaRicerca != null)
      {
        if (!listParametri.Any(x => x.IsAbilitataRicercaInEsclusiDaRicerca != null))
        {
          var parametroRicercaIsArticoliEsclusiDaRicerca = GetParametroRicercaIsArticoliEsclusiDaRicerca();
          listaParametriDaSearchare.Add(parametroRicercaIsArticoliEsclusiDaRicerca);
        }
      }
      foreach (var parametroRicercaLucene in listaParametriDaSearchare)
      {
        BooleanQuery boolQuery = GetBooleanQueryFromParametroRicercaLucene(parametroRicercaLucene);
        // A sub-query with no clauses prints as an empty string, so parameters that produced
        // nothing are left out instead of being added as empty MUST clauses.
        if (!string.IsNullOrEmpty(boolQuery.ToString()))
        {
          booleanQuery.Add(boolQuery, Occur.MUST);
        }
      }
      return booleanQuery;
    }
    /// <summary>
    /// Builds a fixed query: at least one of two listed promotion codes, AND IsEsclusoDaRicerca
    /// equal to "n", with each value matched through a WildcardQuery.
    /// </summary>
    public BooleanQuery GetBooleanQueryProva()
    {
      List<string> listaCodiciPromozioni = new List<string>();
      listaCodiciPromozioni.Add("CL.11678_RQCSC");
      listaCodiciPromozioni.Add("CL.8225_RQCSC");
      BooleanQuery booleanQuery = new BooleanQuery();
      BooleanQuery promoBoolean = new BooleanQuery();
      foreach (var codicePromozione in listaCodiciPromozioni)
      {
        var promoTerm = new WildcardQuery(new Term("CodiciPromozioni", codicePromozione));

        promoBoolean.Add(promoTerm, Occur.SHOULD);
      }

      booleanQuery.Add(promoBoolean, Occur.MUST);
      var codiceTerm = new WildcardQuery(new Term("CodiceEsterno", "100912"));
      BooleanQuery codBoolean = new BooleanQuery();
      codBoolean.Add(codiceTerm, Occur.MUST);
      BooleanQuery escludiAR = new BooleanQuery();
      var escludiArTerm = new WildcardQuery(new Term("IsEsclusoDaRicerca", "n"));
      escludiAR.Add(escludiArTerm, Occur.MUST);

      booleanQuery.Add(escludiAR, Occur.MUST);
      return booleanQuery;
    }
    /// <summary>
    /// Turns one parameter into a BooleanQuery. Terms come from the stemming analyzer for Contiene,
    /// otherwise from ListaValori as given, or from valore lowercased, which then must not be null.
    /// Fields are the parameter's own field or a list chosen by search type. With two terms A and B
    /// over fields F and G, the result is (A in F or A in G) AND (B in F or B in G).
    /// </summary>
    private BooleanQuery GetBooleanQueryFromParametroRicercaLucene(ParametroRicercaLucene parametroRicercaLucene)
    {
      Utility.Utility utility = new Utility.Utility();
      List<string> listStringTermToSearch = null;
      if (parametroRicercaLucene.TipoRicerca == TipoRicercaStringa.Contiene)
      {
        listStringTermToSearch = utility.tokenizeString(_analyzerWithStem, parametroRicercaLucene.valore);
      }
      else
      {
        if (parametroRicercaLucene.ListaValori?.Any() == true)
        {
          listStringTermToSearch = parametroRicercaLucene.ListaValori;
        }
        else
        {
          listStringTermToSearch = new List<string>() { parametroRicercaLucene.valore.ToLower() };
        }
      }
      List<SearchField> listSearchField = null;
      if (!string.IsNullOrEmpty(parametroRicercaLucene.FieldName))
      {
        listSearchField = new List<SearchField>() { new SearchField(parametroRicercaLucene.FieldName, SearchFieldType.TipoFieldSpecifico) };
      }
      else
      {
        listSearchField = GetFieldListToSearchFromTipoRicerca(parametroRicercaLucene);
      }
      BooleanQuery topQuery = new BooleanQuery();
      if (!string.IsNullOrEmpty(parametroRicercaLucene.FieldName))
      {
        // With an explicit field and a value list, the layout is inverted: one MUST group per
        // field, each an OR over all values, so a list of three status codes matches any of the
        // three.
        if (parametroRicercaLucene.ListaValori?.Any() == true)
        {
          foreach (var fieldToSearch in listSearchField)
          {
            BooleanQuery orQuery = new BooleanQuery();
            foreach (string termToSearch in listStringTermToSearch)
            {
              Term baseTerm = GetTermFromTipoRicerca(termToSearch, fieldToSearch, parametroRicercaLucene.TipoRicerca);
              Query querySpecifica = GetTermQueryFromTermAndTipoRicerca(baseTerm, parametroRicercaLucene.TipoRicerca);
              orQuery.Add(new BooleanClause(querySpecifica, Occur.SHOULD));
            }
            topQuery.Add(orQuery, Occur.MUST);
          }

          return topQuery;
        }

      }

      foreach (string termToSearch in listStringTermToSearch)
      {
        BooleanQuery orQuery = new BooleanQuery(true);
        foreach (var fieldToSearch in listSearchField)
        {
          Term baseTerm;
          TipoRicercaStringa tipoRicercaStringa;
          // Code fields ignore the requested type: the term is uppercased and matched as a prefix
          // when IsRicercaCodicePerContiene is set, otherwise exactly. So "ab1" becomes "AB1*" or
          // "AB1".
          if (fieldToSearch.Nome == "Codice" || fieldToSearch.Nome == "CodiceEsterno")
          {
            tipoRicercaStringa = parametroRicercaLucene.IsRicercaCodicePerContiene ? TipoRicercaStringa.Inizia : TipoRicercaStringa.Uguale;
            baseTerm = GetTermFromTipoRicerca(termToSearch.ToUpper(), fieldToSearch, tipoRicercaStringa);
          }
          else
          {
            tipoRicercaStringa = parametroRicercaLucene.TipoRicerca;
            baseTerm = GetTermFromTipoRicerca(termToSearch, fieldToSearch, parametroRicercaLucene.TipoRicerca);
          }

          Query querySpecifica = GetTermQueryFromTermAndTipoRicerca(baseTerm, tipoRicercaStringa);
          orQuery.Add(new BooleanClause(querySpecifica, Occur.SHOULD));
        }
        topQuery.Add(orQuery, Occur.MUST);
      }
      return topQuery;
    }
    /// <summary>
    /// Builds the wildcard pattern for a term. For "abc": Finisce gives "*abc"; Contiene gives
    /// "*abc*" on code and supplier-code fields and "abc*" elsewhere; Uguale gives "abc", or "" for
    /// null; Inizia and any other type, such as the IniziaCon used by Search, give "abc*".
    /// </summary>
    private Term GetTermFromTipoRicerca(string termToSearch,SearchField fieldToSearch, TipoRicercaStringa tipoRicerca)
    {
      switch (tipoRicerca)
      {
        case TipoRicercaStringa.Finisce:
          return new Term(fieldToSearch.Nome, "*" + termToSearch);
        case TipoRicercaStringa.Contiene:
          if (fieldToSearch.FieldType == SearchFieldType.TipoCodice || fieldToSearch.FieldType == SearchFieldType.TipoCodiceFornitore)
          {
            return new Term(fieldToSearch.Nome, "*" + termToSearch + "*");
          }
          return new Term(fieldToSearch.Nome, termToSearch + "*");
        case TipoRicercaStringa.Uguale:
          return new Term(fieldToSearch.Nome, termToSearch ?? "");
        case TipoRicercaStringa.Inizia:
        default:
          return new Term(fieldToSearch.Nome, termToSearch + "*");
      }
    }
    /// <summary>
    /// Every type yields a WildcardQuery; a pattern without * or ? then matches only that exact
    /// term, which is how Uguale works.
    /// </summary>
    private Query GetTermQueryFromTermAndTipoRicerca(Term term, TipoRicercaStringa tipoRicerca)
    {
      switch (tipoRicerca)
      {
        case TipoRicercaStringa.Finisce:
        case TipoRicercaStringa.Contiene:
        case TipoRicercaStringa.Inizia:
          return new WildcardQuery(term);
        default:
          return new WildcardQuery(term);
      }
    }
    /// <summary>
    /// Chooses fields from the default list by search type and the parameter's flags. A non-null
    /// IsAbilitataRicercaInEsclusiDaRicerca limits the search to the exclusion field for every
    /// type. Inizia and Finisce search code fields plus optional type, hierarchy and internal-code
    /// fields; every other type can add description, feature, supplier-code and
    /// additional-description fields.
    /// </summary>
    private List<SearchField> GetFieldListToSearchFromTipoRicerca(ParametroRicercaLucene parametroRicercaLucene)
    {
      TipoRicercaStringa tipoRicerca = parametroRicercaLucene.TipoRicerca;
      if (tipoRicerca == TipoRicercaStringa.Inizia || tipoRicerca == TipoRicercaStringa.Finisce)
      {
        if(parametroRicercaLucene.IsAbilitataRicercaInEsclusiDaRicerca != null) 
        {
          return BraneLioLuceneDefaults.ListSearchFields.Where(x => x.FieldType == SearchField.SearchFieldType.TipoEsclusoDaRicerca).ToList();
        }
        return BraneLioLuceneDefaults.ListSearchFields.Where(x => x.FieldType == SearchField.SearchFieldType.TipoCodice
                  || (parametroRicercaLucene.IsAbilitataRicercaInCampiTipologici && x.FieldType == SearchField.SearchFieldType.TipoRicercaTipologica)
                  || (parametroRicercaLucene.IsAbilitataRicercaInCampiGerarchici && x.FieldType == SearchField.SearchFieldType.TipoRicercaGerarchica)
                  || (parametroRicercaLucene.IsAbilitataRicercaInCampoCodiceInterno && x.FieldType == SearchField.SearchFieldType.TipoCodiceInterno)).ToList();
      }
      else if(parametroRicercaLucene.IsAbilitataRicercaInEsclusiDaRicerca != null)
      {
        return BraneLioLuceneDefaults.ListSearchFields.Where(x => x.FieldType == SearchField.SearchFieldType.TipoEsclusoDaRicerca).ToList();
      }
      List<SearchField> listaCampiTarget = BraneLioLuceneDefaults.ListSearchFields.Where(x =>
                          x.FieldType == SearchField.SearchFieldType.TipoCodice
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampiDescrizione && x.FieldType == SearchField.SearchFieldType.TipoDescrizione)
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampiTipologici && x.FieldType == SearchField.SearchFieldType.TipoRicercaTipologica)
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampiGerarchici && x.FieldType == SearchField.SearchFieldType.TipoRicercaGerarchica)
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampiCaratteristicaTecnica && x.FieldType == SearchField.SearchFieldType.TipoCaratteristicaTecnica)
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampoCodiceInterno && x.FieldType == SearchField.SearchFieldType.TipoCodiceInterno)
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampiCodiceFornitore && x.FieldType == SearchField.SearchFieldType.TipoCodiceFornitore)
                          || (parametroRicercaLucene.IsAbilitataRicercaInCampiDescrizioneAggiuntive && x.FieldType == SearchField.SearchFieldType.TipoDescrizioneAggiuntive)).ToList();
      // Extended properties are appended only when indexing of them is on and additional
      // descriptions are requested; each known property id is added under its own name only if its
      // specific flag is set, and unknown ids are skipped.
      if (_isAbilitataGestioneProprietaEsteseInIndicizzazione && parametroRicercaLucene.IsAbilitataRicercaInCampiDescrizioneAggiuntive)
      {
        foreach (var property in _extendedProperties)
        {
          switch (property.PropertyId)
          {
            case "title_frontend":
              if (parametroRicercaLucene.IsAbilitataRicercaXTitleFrontend)
              {
                listaCampiTarget.Add(new SearchField(property.PropertyId, SearchFieldType.TipoDescrizioneAggiuntive));
              }
              break;
            case "short_description":
              if (parametroRicercaLucene.IsAbilitataRicercaXShortDescription)
              {
                listaCampiTarget.Add(new SearchField(property.PropertyId, SearchFieldType.TipoDescrizioneAggiuntive));
              }
              break;
            case "long_description":
              if (parametroRicercaLucene.IsAbilitataRicercaXLongDescription)
              {
                listaCampiTarget.Add(new SearchField(property.PropertyId, SearchFieldType.TipoDescrizioneAggiuntive));
              }
              break;
            case "synonymous":
              if (parametroRicercaLucene.IsAbilitataRicercaXSynonymous)
              {
                listaCampiTarget.Add(new SearchField(property.PropertyId, SearchFieldType.TipoDescrizioneAggiuntive));
              }
              break;
            case "model":
              if (parametroRicercaLucene.IsAbilitataRicercaXModel)
              {
                listaCampiTarget.Add(new SearchField(property.PropertyId, SearchFieldType.TipoDescrizioneAggiuntive));
              }
              break;
            case "brand":
              if (parametroRicercaLucene.IsAbilitataRicercaXBrand)
              {
                listaCampiTarget.Add(new SearchField(property.PropertyId, SearchFieldType.TipoDescrizioneAggiuntive));
              }
              break;
          }
        }
      }

      return listaCampiTarget;
    }
    /// <summary>
    /// A single search pass fills both collectors through MultiCollector. The top-hits collector
    /// keeps up to numHits hits, and the facets collector keeps the matching documents for facet
    /// counting.
    /// </summary>
    private void EseguiQuery(Query boolQueryGlobale, int numHits, out TopScoreDocCollector topScoreDocCollector, out FacetsCollector facetsCollector)
    {
      topScoreDocCollector = TopScoreDocCollector.Create(numHits, true);
      facetsCollector = new FacetsCollector();
      LuceneSearcher.IndexSearcher.Search(boolQueryGlobale, MultiCollector.Wrap(topScoreDocCollector, facetsCollector));
    }
    /// <summary>
    /// Builds CurrentGlobalQuery in three layers and runs it: the code-list filters when the query
    /// is still null, then a specific text query from the first parameter not limited to article
    /// codes (exact and prefix, or also fuzzy when isFuzzy), then a code-only clause. Clauses are
    /// added to the existing query, so repeated calls without Clear stack them.
    /// </summary>
    public void AddRiceraToFacetingV2(List<ParametroRicercaLucene> listParametri, List<string> listaCodiciPromozione, List<string> listaCodiciStatoArticolo, List<string> listaCodiciCategoriaStatistica, List<string> listaCodiciMarca, bool isFuzzy)
    {
      var listParametriInitialQuery = GetListaParametriRicercaLucenePerInitialGlobalQuery(listaCodiciPromozione, listaCodiciStatoArticolo, listaCodiciCategoriaStatistica,listaCodiciMarca);
      if (listParametriInitialQuery != null && listParametriInitialQuery.Any())
      {
        CurrentGlobalQuery = GetQueryFromParametri(listParametriInitialQuery);
      }
      BooleanQuery booleanQuerySpecifica = null;
      // Only the first such parameter is turned into a query; any further ones are not used.
      var listParametriDaRicercareInCampiSpecifici = listParametri?.Where(x => !x.IsAbilitataSoloRicercaInCodiceArticolo)?.ToList();
      if (listParametriDaRicercareInCampiSpecifici != null && listParametriDaRicercareInCampiSpecifici.Count > 0)
      {
        if (!isFuzzy)
        {
          booleanQuerySpecifica = GetQuerySpecificaStringaDiRicercaMideNor(listParametriDaRicercareInCampiSpecifici[0]);
        }
        else
        {
          booleanQuerySpecifica = GetFuzzyQuerySpecificaStringaDiRicercaMideNor(listParametriDaRicercareInCampiSpecifici[0]);
        }
      }
      // Adding to an existing query requires CurrentGlobalQuery to be a BooleanQuery, as
      // GetQueryFromParametri builds it; a query of another type assigned through the setter would
      // make the cast throw.
      if (CurrentGlobalQuery != null)
      {
        if (booleanQuerySpecifica != null)
        {
          ((BooleanQuery)CurrentGlobalQuery).Add(booleanQuerySpecifica,Occur.MUST);
        }
      }
      else
      {
        if (booleanQuerySpecifica != null)
        {
          CurrentGlobalQuery = booleanQuerySpecifica;
        }
      }

      // Runs after the text query is set, so the code clause is ANDed onto it; it becomes the
      // whole query only when nothing else was built.
      GestisciParteQueryInCampiCodiceArticolo(ref listParametri);

      // Reached when no filters, no text parameter and no non-blank code value were given.
      if (CurrentGlobalQuery == null)
      {
        throw new Exception("Nessuna query impostata");
      }

      EseguiQuery(CurrentGlobalQuery, 1000000, out var topScoreDocCollector, out var facetsCollector);
      CurrentTopScoreDocCollector = topScoreDocCollector;
      CurrentFacetsCollector = facetsCollector;
    }
    /// <summary>
    /// Uses the first parameter flagged as code-only. If there is no global query yet the code
    /// query replaces it, even when that query is null because the value was blank.
    /// </summary>
    private void GestisciParteQueryInCampiCodiceArticolo(ref List<ParametroRicercaLucene> listParametri)
    {
      var parametroRicercaCodice = listParametri?.FirstOrDefault(x => x.IsAbilitataSoloRicercaInCodiceArticolo);
      if (parametroRicercaCodice != null)
      {
        var querySpecificaRicercaCodice = GetQuerySpecificaRicercaCodice(parametroRicercaCodice);
        if (CurrentGlobalQuery != null)
        {
          if (querySpecificaRicercaCodice != null)
          {
            ((BooleanQuery)CurrentGlobalQuery).Add(querySpecificaRicercaCodice,Occur.MUST);
          }
        }
        else
        {
          CurrentGlobalQuery = querySpecificaRicercaCodice;
        }
      }
    }
    /// <summary>
    /// For "ab12" this gives (Codice "AB12*" OR CodiceRiferimentoXVarianti "AB12*"), wrapped in a
    /// MUST so the result can be ANDed as one clause.
    /// </summary>
    private BooleanQuery GetQuerySpecificaRicercaCodice(ParametroRicercaLucene parametroRicercaCodice)
    {
      // A blank code value yields null, and the caller then adds no code clause.
      if (string.IsNullOrWhiteSpace(parametroRicercaCodice?.valore))
      {
        return null;
      }
      BooleanQuery mainQuery = new BooleanQuery();
      BooleanQuery booleanQuery = new BooleanQuery();

      List<string> listaFieldDaCercare = new List<string>();
      listaFieldDaCercare.Add(nameof(Articolo.Codice));
      listaFieldDaCercare.Add(nameof(Articolo.CodiceRiferimentoXVarianti));
      foreach (var fieldDaCercare in listaFieldDaCercare)
      {
        var wildcardQuery = new WildcardQuery(new Term(fieldDaCercare,parametroRicercaCodice.valore.ToUpper()+"*"));
        booleanQuery.Add(wildcardQuery, Occur.SHOULD);
      }

      mainQuery.Add(booleanQuery, Occur.MUST);
      return mainQuery;
    }
    /// <summary>
    /// Builds the specific text query from term pairs: Item1 is used on the code field and on
    /// no-stem or derived fields, Item2 exactly on stemmed fields. After removing duplicates and
    /// appending a trailing stop word, each term gets one MUST group of SHOULD clauses over the
    /// chosen fields. Field boosts come from GetBoostFromField and term boosts from position, so
    /// earlier words weigh more.
    /// </summary>
    private BooleanQuery GetQuerySpecificaStringaDiRicercaMideNor(ParametroRicercaLucene parametroRicercaLucene)
    {
      bool coordEnabled = true;
      Utility.Utility utility = new Utility.Utility();
      List<Tuple<string,string>> listaCoppiaTerminiToSearch = utility.GetListaCoppiaTerminiFromStringaRicerca(_analyzerWithStem, _analyzerNoStem, parametroRicercaLucene.valore);

      BooleanQuery mainQuery = new BooleanQuery(coordEnabled);
      listaCoppiaTerminiToSearch = listaCoppiaTerminiToSearch.Distinct().ToList();
      AggiungiEventualiStopTermsAllaFine(parametroRicercaLucene.valore, _analyzerNoStem, ref listaCoppiaTerminiToSearch);
      // Boosts fall with position: three terms get 4.5, 3.0 and 1.5. The second Distinct guards
      // ToDictionary against a stop term already present in the list.
      var listTermToSearchToTheirBoolean = listaCoppiaTerminiToSearch.Distinct().Select((x, i) => new { term = x, boost = GetBoostFromArrayPosition(i, listaCoppiaTerminiToSearch.Count) }).ToDictionary(e => e.term, e => e.boost);
      List<string> listaFieldDaCercare = GetListaSearchFieldsXRicercaSpecifica(parametroRicercaLucene);
      // Boosts are measured against the full specific field list, not the filtered one, so
      // switching a field off does not change the weight of the others.
      var listaFieldDaCercareTutti = Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.ListaSearchFieldsXRicercaSpecifica.Select(i => i.Nome).ToList();
      foreach (var termToBoostTermToSearch in listTermToSearchToTheirBoolean)
      {
        BooleanQuery booleanQuery = new BooleanQuery(coordEnabled);
        foreach (var fieldDaCercare in listaFieldDaCercare)
        {
          WildcardQuery subMainQuery = null;
          Term termToSearchInCampoBase = null;
          if (fieldDaCercare == nameof(Articolo.Codice))
          {
            #region code
            // The code field is matched as an uppercased prefix of Item1: "ab12" becomes "AB12*".
            termToSearchInCampoBase = new Term(fieldDaCercare, termToBoostTermToSearch.Key.Item1.ToUpper() + "*");
            #endregion
          }
          else
          {
            termToSearchInCampoBase = GetTermFromFieldAndStemNoStemTermToSearch(fieldDaCercare, termToBoostTermToSearch, false);
          }
          if(termToSearchInCampoBase != null)
          {
            subMainQuery = new WildcardQuery(termToSearchInCampoBase);
            subMainQuery.Boost = GetBoostFromField(fieldDaCercare, listaFieldDaCercareTutti, false);
            // A boost of 0 marks a field excluded for this kind of match, such as the barcode
            // under prefix search, and such clauses are dropped.
            if (subMainQuery.Boost != 0)
            {
              booleanQuery.Add(subMainQuery, Occur.SHOULD);
            }
          }

          // The prefix variant is skipped on the code field unless IsRicercaCodicePerContiene is
          // set; on stemmed fields GetTermFromFieldAndStemNoStemTermToSearch returns null for it,
          // so those fields get only the exact stemmed term.
          if(!(fieldDaCercare == nameof(Articolo.Codice)) || parametroRicercaLucene.IsRicercaCodicePerContiene)
          {
            termToSearchInCampoBase = GetTermFromFieldAndStemNoStemTermToSearch(fieldDaCercare, termToBoostTermToSearch, true);
            if (termToSearchInCampoBase != null)
            {
              subMainQuery = new WildcardQuery(termToSearchInCampoBase);
              subMainQuery.Boost = GetBoostFromField(fieldDaCercare,listaFieldDaCercareTutti, true);
              if (subMainQuery.Boost != 0)
              {
                booleanQuery.Add(subMainQuery, Occur.SHOULD);
              }
            }
          }
        }

        // A group that ended up with no clauses keeps the default boost and is still added as a
        // MUST clause.
        if (booleanQuery?.Clauses?.Any() == true)
        {
          booleanQuery.Boost = termToBoostTermToSearch.Value;
        }
        mainQuery.Add(booleanQuery, Occur.MUST);
      }
      return mainQuery;
    }
    /// <summary>
    /// Checks the last space-separated word of the original text with the no-stem analyzer; if the
    /// analyzer yields nothing for it, the word is appended as a pair of itself so it is still
    /// searched. Returns true only when a pair was appended, and false for blank text or an empty
    /// pair list.
    /// </summary>
    public bool AggiungiEventualiStopTermsAllaFine(string stringaRicercaOriginale, Analyzer analyzerNoStem, ref List<Tuple<string, string>> listaCoppiaTerminiToSearch)
    {
      if (string.IsNullOrWhiteSpace(stringaRicercaOriginale))
      {
        return false;
      }
      if (listaCoppiaTerminiToSearch==null || !listaCoppiaTerminiToSearch.Any())
      {
        return false;
      }
      bool modificaEffettuata = false;
      List<string> listaStringaRicerca = stringaRicercaOriginale.ToLower().Split(new char[] { ' ' },StringSplitOptions.RemoveEmptyEntries).ToList();
      if (listaStringaRicerca == null || !listaStringaRicerca.Any()) return false;
      Utility.Utility utility = new Utility.Utility();
      string ultimaParolaInRicerca = listaStringaRicerca.Last();
      string ultimoTokenRisultato = null;

      utility.TryToGetFirstNTermsFromString(analyzerNoStem, ultimaParolaInRicerca,0,out ultimoTokenRisultato);
      if (string.IsNullOrWhiteSpace(ultimoTokenRisultato))
      {
        //è un termine di stop
        listaCoppiaTerminiToSearch.Add(new Tuple<string, string>(ultimaParolaInRicerca,ultimaParolaInRicerca));
        modificaEffettuata = true;
      }
      return modificaEffettuata;
    }
    /// <summary>
    /// For stemmed fields the exact variant uses Item2 and the prefix variant is null; for no-stem
    /// or derived fields the exact variant uses Item1 and the prefix variant is Item1 followed by
    /// "*".
    /// </summary>
    private Term GetTermFromFieldAndStemNoStemTermToSearch(string field,KeyValuePair<Tuple<string, string>, float> termToSearch,bool isXContiene)
    {
      Term returnTerm = null;
      if (!IsNoStemProperty(field) && !IsPropertyDerivata(field))
      {
        if (!isXContiene)
        {
          returnTerm = new Term(field, termToSearch.Key.Item2);
        }
        else
        {
          returnTerm = null;
        }
      }
      else
      {
        if (!isXContiene)
        {
          returnTerm = new Term(field, termToSearch.Key.Item1);
        }
        else
        {
          returnTerm = GetTermToSearchForWildcardSearchFromField(field, termToSearch.Key.Item1);
        }
      }
      return returnTerm;
    }
    /// <summary>
    /// Reads the last character of the field name as a digit: "short_descriptionT2" gives 2, while
    /// "model" gives 0 because its last character is not a digit.
    /// </summary>
    private int GetPositionFromProperyName(string field)
    {
      int positionOut;
      bool isOk = int.TryParse(field.Last().ToString(),out positionOut);
      return isOk ? positionOut : 0;
    }
    /// <summary>
    /// Starts from the specific-search fields enabled by the parameter's flags, then, for each
    /// known extended property whose flag is off, removes its base, numbered and no-stem variants.
    /// Removing a name that is not present does nothing. With IsEscludiRicercaInCodiceArticolo set,
    /// the two code fields are also dropped.
    /// </summary>
    private List<string> GetListaSearchFieldsXRicercaSpecifica(ParametroRicercaLucene parametroRicercaLucene)
    {
      List<SearchField> fieldList = BraneLioLuceneDefaults.ListaSearchFieldsXRicercaSpecifica.Where(x =>
          x.FieldType == SearchField.SearchFieldType.TipoCodice
          || (parametroRicercaLucene.IsAbilitataRicercaInCampiDescrizione && x.FieldType == SearchField.SearchFieldType.TipoDescrizione)
          || (parametroRicercaLucene.IsAbilitataRicercaInCampiTipologici && x.FieldType == SearchField.SearchFieldType.TipoRicercaTipologica)
          || (parametroRicercaLucene.IsAbilitataRicercaInCampiGerarchici && x.FieldType == SearchField.SearchFieldType.TipoRicercaGerarchica)
          || (parametroRicercaLucene.IsAbilitataRicercaInCampiCaratteristicaTecnica && x.FieldType == SearchField.SearchFieldType.TipoCaratteristicaTecnica)
          || (parametroRicercaLucene.IsAbilitataRicercaInCampoCodiceInterno && x.FieldType == SearchField.SearchFieldType.TipoCodiceInterno)
          || (parametroRicercaLucene.IsAbilitataRicercaInCampiCodiceFornitore && x.FieldType == SearchField.SearchFieldType.TipoCodiceFornitore)
          || (parametroRicercaLucene.IsAbilitataRicercaInCampiDescrizioneAggiuntive && x.FieldType == SearchField.SearchFieldType.TipoDescrizioneAggiuntive)).ToList();
      if (_isAbilitataGestioneProprietaEsteseInIndicizzazione && parametroRicercaLucene.IsAbilitataRicercaInCampiDescrizioneAggiuntive)
      {
        foreach (var property in _extendedProperties)
        {
          switch (property.PropertyId)
          {
            case "title_frontend":
              if (!parametroRicercaLucene.IsAbilitataRicercaXTitleFrontend)
              {
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "title_frontend"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "title_frontendT1"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "title_frontendT2"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "title_frontendT3"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == BraneLioLuceneDefaults.TITLE_FRONT_END_NOSTEM));
              }
              break;
            case "short_description":
              if (!parametroRicercaLucene.IsAbilitataRicercaXShortDescription)
              {
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "short_description"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "short_descriptionT1"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "short_descriptionT2"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "short_descriptionT3"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == BraneLioLuceneDefaults.SHORT_DESCRIPTION_NOSTEM));
              }
              break;
            case "synonymous":
              if (!parametroRicercaLucene.IsAbilitataRicercaXSynonymous)
              {
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "synonymous"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "synonymousT1"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "synonymousT2"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "synonymousT3"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == BraneLioLuceneDefaults.SYNONYMOUS_NOSTEM));
              }
              break;
            case "model":
              if (!parametroRicercaLucene.IsAbilitataRicercaXModel)
              {
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "model"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == BraneLioLuceneDefaults.MODEL_NOSTEM));
              }
                break;
            case "brand":
              if (!parametroRicercaLucene.IsAbilitataRicercaXBrand)
              {
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == "brand"));
                fieldList.Remove(fieldList.FirstOrDefault(i => i.Nome == BraneLioLuceneDefaults.BRAND_NOSTEM));
              }
              break;
          }
        }
      }
      List<string> fieldNameList = fieldList.Select(i => i.Nome).ToList();
      if (parametroRicercaLucene.IsEscludiRicercaInCodiceArticolo)
      {
        fieldNameList = fieldNameList.Except(new List<string>() { nameof(Articolo.Codice), nameof(Articolo.CodiceRiferimentoXVarianti) }).ToList();
      }
      return fieldNameList;
    }
    /// <summary>
    /// Turns a term into a prefix pattern: "vite" becomes "vite*".
    /// </summary>
    private Term GetTermToSearchForWildcardSearchFromField(string field, string termToSearch)
    {
      string realTermToSearch = termToSearch + "*";
      return new Term(field, realTermToSearch);
    }

    /// <summary>
    /// Weights a field by its position in the full list: boost = count - position, multiplied by
    /// 100 unless the field is short_description, model, brand or Descrizione. Title fields are
    /// then multiplied by 25 for exact and 10 for prefix matches, and fuzzy divides by 10. Example:
    /// 10 fields, title_frontend at position 2: 8 × 100 × 25 = 20000 exact, 8000 prefix.
    /// </summary>
    private float GetBoostFromField(string fieldName, List<string> listaFieldsName,
      bool isXContiene, bool isXFuzzyLogic = false)
    {
      int lenght = listaFieldsName.Count;
      int position = listaFieldsName.FindIndex(x => x == fieldName);
      // Returns 0 for a field not in the list, for the code field under fuzzy matching and for the
      // barcode under prefix or fuzzy matching; callers drop clauses with boost 0.
      if (position < 0)
      {
        return 0;
      }
      if (isXFuzzyLogic && fieldName == nameof(Articolo.Codice))
      {
        return 0f;
      }

      if ((isXContiene || isXFuzzyLogic) && fieldName == BraneLioLuceneDefaults.BARCODE)
      {
        return 0;
      }

      float boost = lenght - position;

      if (!(fieldName == "short_description"
            || fieldName == "model"
            || fieldName == "brand"
            || fieldName == nameof(Articolo.Descrizione)))
      {
        boost = 100 * (lenght - position);
      }

      if (fieldName == "title_frontend"
          || fieldName == "title_frontendT1"
          || fieldName == "title_frontendT2"
          || fieldName == "title_frontendT3"
          || fieldName == BraneLioLuceneDefaults.TITLE_FRONT_END_NOSTEM)
      {
        if (!isXContiene)
        {
          boost *= 25;
        }
        else
        {
          boost *= 10;
        }
      }
      if (isXFuzzyLogic)
      {
        boost = boost / 10f;
      }

      return boost;
    }
    /// <summary>
    /// Fuzzy counterpart of the specific query: terms come straight from the stemming analyzer with
    /// no pairs and no stop-term handling. Each term's MUST group holds, per field, an exact match,
    /// a prefix match (skipped on the code field unless contains-search on codes is set) and a
    /// fuzzy match within one edit, weighted at a tenth of the exact boost.
    /// </summary>
    private BooleanQuery GetFuzzyQuerySpecificaStringaDiRicercaMideNor(ParametroRicercaLucene parametroRicercaLucene)
    {
      Utility.Utility utility = new Utility.Utility();
      List<string> listStringTermToSearch = utility.tokenizeString(_analyzerWithStem, parametroRicercaLucene.valore);
      BooleanQuery mainQuery = new BooleanQuery(true);
      var listTermToSearchToTheirBoolean = listStringTermToSearch.Distinct().Select((x, i) => new { term = x, boost = GetBoostFromArrayPosition(i, listStringTermToSearch.Count) }).ToDictionary(e => e.term, e => e.boost);

      List<string> listaFieldDaCercare = GetListaSearchFieldsXRicercaSpecifica(parametroRicercaLucene);
      var listaFieldDaCercareTutti = Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults.ListaSearchFieldsXRicercaSpecifica.Select(i => i.Nome).ToList();
      foreach (var termToBoostTermToSearch in listTermToSearchToTheirBoolean)
      {
        BooleanQuery booleanQuery = new BooleanQuery(true);
        foreach (var fieldDaCercare in listaFieldDaCercare)
        {
          Term termToSearch = (fieldDaCercare == nameof(Articolo.Codice)) ? new Term(fieldDaCercare, termToBoostTermToSearch.Key.ToUpper()) : new Term(fieldDaCercare, termToBoostTermToSearch.Key);
          WildcardQuery subQueryWildCard = new WildcardQuery(termToSearch);
          subQueryWildCard.Boost = GetBoostFromField(fieldDaCercare, listaFieldDaCercareTutti, false);
          if (subQueryWildCard.Boost != 0)
          {
            booleanQuery.Add(subQueryWildCard, Occur.SHOULD);
          }
          if (!(fieldDaCercare == nameof(Articolo.Codice)) || parametroRicercaLucene.IsRicercaCodicePerContiene)
          {
            Term termWildCardToSearch = GetTermToSearchForWildcardSearchFromField(fieldDaCercare, termToBoostTermToSearch.Key);
            subQueryWildCard = new WildcardQuery(termWildCardToSearch);
            subQueryWildCard.Boost = GetBoostFromField(fieldDaCercare, listaFieldDaCercareTutti, true);
            if (subQueryWildCard.Boost != 0)
            {
              booleanQuery.Add(subQueryWildCard, Occur.SHOULD);
            }
          }
          // The code field is uppercased for the fuzzy match as well; GetBoostFromField then
          // returns 0 for it, so the clause is dropped and codes are never matched fuzzily.
          FuzzyQuery subQueryFuzzy = new FuzzyQuery((fieldDaCercare == nameof(Articolo.Codice)) ? new Term(fieldDaCercare, termToBoostTermToSearch.Key.ToUpper()) : new Term(fieldDaCercare, termToBoostTermToSearch.Key), 1);
          subQueryFuzzy.Boost = GetBoostFromField(fieldDaCercare, listaFieldDaCercareTutti, false, true);
          if (subQueryFuzzy.Boost != 0)
          {
            booleanQuery.Add(subQueryFuzzy, Occur.SHOULD);
          }
        }
        // Unlike the non-fuzzy builder, the term boost is set even on a group with no clauses.
        booleanQuery.Boost = termToBoostTermToSearch.Value;
        mainQuery.Add(booleanQuery, Occur.MUST);
      }

      return mainQuery;
    }

    /// <summary>
    /// Earlier positions get higher boosts: with 4 elements, positions 0 to 3 give 6.0, 4.5, 3.0
    /// and 1.5. A single element, or a count of 0 or 1, gives 1.
    /// </summary>
    public float GetBoostFromArrayPosition(int position, int nrElementi)
    {
      float boost = 0;
      if (nrElementi > 1)
      {
        boost = 1.5f * (nrElementi - position);
      }
      else
      {
        boost = 1;
      }
      return boost;
    }
    /// <summary>
    /// Returns the first element of each term pair joined by spaces, the form used on the code
    /// field and the no-stem fields.
    /// </summary>
    public string GetvaloreParserizzatoFromStringaRicerca(string valore)
    {
      Utility.Utility utility = new Utility.Utility();
      List<string> listStringTermToSearch = utility.GetListaCoppiaTerminiFromStringaRicerca(_analyzerWithStem, _analyzerNoStem, valore).Select(i => i.Item1).ToList();
      return String.Join(" ",listStringTermToSearch);
    }
    #endregion
  }
}
