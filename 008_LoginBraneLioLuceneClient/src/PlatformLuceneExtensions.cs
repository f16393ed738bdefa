using System.Diagnostics;
using Login.BraneLio.Interface;
using Login.BraneLio.Lucene.Client;
using static Login.BraneLio.Lucene.Utility.BraneLioLuceneDefaults;

namespace Login.BraneLio
{
    /// <summary>
    /// After a photo sync: the photo index (fotocacheLT.txt, the platform's UpdateCacheFoto) is written again and the
    /// article index (Lucene/MYARTMAG) reopened; UtilityDAL.pTempoIndice holds the milliseconds taken.
    /// </summary>
    public static class PlatformLuceneExtensions
    {
        public static void Riindicizza(this IPlatform platform, IAmbiente ambiente)
        {
            var tempo = Stopwatch.StartNew();
            platform.UpdateCacheFoto();
            ambiente.UtilityDAL.pTempoIndice = tempo.ElapsedMilliseconds;
        }

        public static void Riindicizza_Cat(this IPlatform platform, IAmbiente ambiente)
        {
            var tempo = Stopwatch.StartNew();
            Searcher.DisposeSearcher();
            new LuceneArticoliSearcher(ambiente, TipoRicerca.TipoTipologiaETipologia).Initialize();
            ambiente.UtilityDAL.pTempoIndice += tempo.ElapsedMilliseconds;
        }
    }
}
