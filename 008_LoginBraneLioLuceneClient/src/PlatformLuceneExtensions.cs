using System.Diagnostics;
using Login.BraneLio.Interface;
using Login.BraneLio.Lucene.Client;
using static Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults;

namespace Login.BraneLio
{
    /// <summary>
    /// After a sync the index of the articles (Lucene/MYARTMAG, downloaded with the databases) is reopened.
    /// </summary>
    public static class PlatformLuceneExtensions
    {
        public static void Riindicizza(this IPlatform platform, IAmbiente ambiente)
        {
            var tempo = Stopwatch.StartNew();
            Searcher.DisposeSearcher();
            new LuceneArticoliSearcher(ambiente, TipoRicerca.TipoTipologiaETipologia).Initialize();
            ambiente.UtilityDAL.pTempoIndice = tempo.ElapsedMilliseconds;
        }

        public static void Riindicizza_Cat(this IPlatform platform, IAmbiente ambiente)
        {
            var tempo = Stopwatch.StartNew();
            new LuceneArticoliSearcher(ambiente, TipoRicerca.Cataloghi).Initialize();
            ambiente.UtilityDAL.pTempoIndice += tempo.ElapsedMilliseconds;
        }
    }
}
