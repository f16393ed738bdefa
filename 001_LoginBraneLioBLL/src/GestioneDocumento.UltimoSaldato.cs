/*
 * Provides business methods for order documents. One picks, for each article, the newest customer
 * order line that has a settled quantity. One passes supplier-arrival lookups straight to the data
 * layer, one releases stock by doing nothing and reporting success, and one resolves a header's
 * delivery route. Each static method reaches data only through the environment's DAL properties,
 * and they share no state.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        public static List<RigaOrdineUltimoOrdinato> GetListaRigheUltimoSaldato(IAmbiente ambiente,
            string CodiceClienteInterno, DateTime? dataRegistrazioneIniziale, DateTime? dataRegistrazioneFinale)
        {
            // Lines whose settled quantity is zero or less are dropped before grouping, so an
            // article with only unsettled lines is left out. For example, settled lines for one
            // article on day 1 and day 5 yield the day-5 line.
            var ultimoListaRigheOrd =
                ambiente.DocumentoDAL.GetListaRigheUltimoOrdinato(CodiceClienteInterno, null, dataRegistrazioneIniziale,
                    dataRegistrazioneFinale)
                    .Where(x => x.QuantitaSaldata > 0).GroupBy(i => i.art_CodiceInterno)
                    .Select(i => i.OrderByDescending(y => y.DataRegistrazione).FirstOrDefault()).ToList();

            return ultimoListaRigheOrd;
        }

        public static List<RigaOrdineFornitoreXarticolo> GetListaRigheOrdiniFornitoreArrivate(IAmbiente ambiente,
            DateTime daData, List<string> listaArtDaFiltrare)
        {
            return ambiente.DocumentoDAL.GetListaRigheOrdiniFornitoreArrivate(daData, listaArtDaFiltrare);
        }

        // The device commits no stock (the server does, once the order is forwarded), so a document holds none here to release.
        public static bool LiberaGiacenzaPerDocumento(Cliente cliente, decimal giacenzaImpegnata, decimal giacenzaProgrammata, bool isImpegnaGiacenza)
        {
            return true;
        }

        // As when the header is created: the route of the document's address, else of the registered office.
        public static void SetGiroDiConsegnaXDocumento(IAmbiente ambiente, TestataOrdine testata)
        {
            testata.GiroDiConsegna = new CoppiaValori { Codice = !ambiente.ParametriDAL.IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente && Utility.IsCodiceValorizzato(testata.IndirizzoDoc.GiroDiConsegna) ? testata.IndirizzoDoc.GiroDiConsegna : testata.ClienteDoc.IndirizzoSedeLegale.GiroDiConsegna };
            List<CoppiaValori> giri = ambiente.LogisticaDAL.GetGiriDiConsegna(testata.GiroDiConsegna.Codice);
            // With no match, the header keeps the bare pair holding only the code; otherwise the
            // first record returned replaces it.
            if (giri.Count > 0)
            {
                testata.GiroDiConsegna = giri[0];
            }
        }
    }
}
