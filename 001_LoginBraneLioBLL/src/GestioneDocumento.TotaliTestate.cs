using Login.BraneLio.Cerved;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

#if WINDOWS_PHONE
#else
#endif

namespace Login.BraneLio.BLL {
    public partial class GestioneDocumento {

        /// <summary>
        /// il resituito è un elenco di Testate ordine raggruppate per agente sulla lista visibile all'utente, senza righe
        /// </summary>
        /// <param name="ListaTestateOriginale"></param>
        /// <returns></returns>
        public static List<TestataOrdine> GetListaTotaliTestateOrdineRaggruppateXAgente(List<TestataOrdine> ListaTestateOriginale) {
            List<TestataOrdine> ListaTestateRaggruppata = new List<TestataOrdine>();

            var query = from t in ListaTestateOriginale
                        group new { t.TotaliDocumento, t.TotaliDocumentoQuantitaPrelevataNonSpedita, t.TotaliDocumentoQuantitaDaPrelevare, t.TotaliDocumentoQuantitaAssegnata } by new { t.AgenteDoc } into g
                        select new TestataOrdine() {
                            AgenteDoc = g.Key.AgenteDoc
                            , TotaliDocumento = new decimal[] { g.Sum(x => x.TotaliDocumento[0]), g.Sum(x => x.TotaliDocumento[1]), g.Sum(x => x.TotaliDocumento[2]) }
                            , TotaliDocumentoQuantitaPrelevataNonSpedita = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[0]), g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[1]), g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[2]) }
                            , TotaliDocumentoQuantitaDaPrelevare = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[0]), g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[1]), g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[2]) }
                            , TotaliDocumentoQuantitaAssegnata = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[0]), g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[1]), g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[2]) }
                            , NrRighe = g.Count()
                        };

            ListaTestateRaggruppata = query.ToList();

            return ListaTestateRaggruppata;
        }

        /// <summary>
        /// il resituito è un elenco di documenti (Ordini) emessi dall'utenza corrente (ListaTestateOriginale REMcj_orddocs_CFG) con totalizazioni per la coppia Cliente/Agente.
        /// </summary>
        /// <param name="ListaTestateOriginale"></param>
        /// <param name="FiltroListaAgenti"></param>
        /// <returns></returns>
        public static List<TestataOrdine> GetListaTotaliTestateOrdineRaggruppateXCliente(List<TestataOrdine> ListaTestateOriginale, List<Agente> FiltroListaAgenti) {
            List<TestataOrdine> ListaTestateRaggruppata = new List<TestataOrdine>();
            List<TestataOrdine> ListaTestate;

            if (FiltroListaAgenti != null && FiltroListaAgenti.Count > 0) {
                ListaTestate = ListaTestateOriginale.Where(x => FiltroListaAgenti.Any(y => y == x.AgenteDoc)).ToList();
            } else  {
                ListaTestate = ListaTestateOriginale;
            }

            var query = from t in ListaTestate
                        group new { t.TotaliDocumento, t.TotaliDocumentoQuantitaPrelevataNonSpedita, t.TotaliDocumentoQuantitaDaPrelevare, t.TotaliDocumentoQuantitaAssegnata } by new { t.ClienteDoc, t.AgenteDoc } into g
                        select new TestataOrdine() {
                            ClienteDoc = g.Key.ClienteDoc
                            , AgenteDoc = g.Key.AgenteDoc
                            , TotaliDocumento = new decimal[] { g.Sum(x => x.TotaliDocumento[0]), g.Sum(x => x.TotaliDocumento[1]), g.Sum(x => x.TotaliDocumento[2]) }
                            , TotaliDocumentoQuantitaPrelevataNonSpedita = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[0]), g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[1]), g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[2]) }
                            , TotaliDocumentoQuantitaDaPrelevare = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[0]), g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[1]), g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[2]) }
                            , TotaliDocumentoQuantitaAssegnata = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[0]), g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[1]), g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[2]) }
                        };

            ListaTestateRaggruppata = query.ToList();

            return ListaTestateRaggruppata;
        }

        /// <summary>
        /// il resituito è un elenco di documenti (Ordini) emessi dall'utenza corrente (ListaTestateOriginale REMcj_orddocs_CFG) con totalizazioni per il trio Cliente/Indirizzo/Agente.
        /// </summary>
        /// <param name="ListaTestateOriginale"></param>
        /// <param name="FiltroListaAgenti"></param>
        /// <param name="FiltroListaClienti"></param>
        /// <returns></returns>
        public static List<TestataOrdine> GetListaTotaliTestateOrdineRaggruppateXIndirizzoCliente(List<TestataOrdine> ListaTestateOriginale, List<Agente> FiltroListaAgenti, List<Cliente> FiltroListaClienti) {
            List<TestataOrdine> ListaTestateRaggruppata = new List<TestataOrdine>();
            List<TestataOrdine> ListaTestate;

            if (FiltroListaAgenti != null && FiltroListaAgenti.Count > 0) {
                ListaTestate = ListaTestateOriginale.Where(x => FiltroListaAgenti.Any(y => y == x.AgenteDoc)).ToList();
            } else  {
                ListaTestate = ListaTestateOriginale;
            }

            if (FiltroListaClienti != null && FiltroListaClienti.Count > 0) {
                ListaTestate = ListaTestate.Where(x => FiltroListaClienti.Any(y => y == x.ClienteDoc)).ToList();
            }

            var query = from t in ListaTestate
                        group new { t.TotaliDocumento, t.TotaliDocumentoQuantitaPrelevataNonSpedita, t.TotaliDocumentoQuantitaDaPrelevare, t.TotaliDocumentoQuantitaAssegnata } by new { t.ClienteDoc, t.IndirizzoDoc, t.AgenteDoc } into g
                        select new TestataOrdine() {
                            ClienteDoc = g.Key.ClienteDoc
                            , IndirizzoDoc = g.Key.IndirizzoDoc
                            , AgenteDoc = g.Key.AgenteDoc
                            , TotaliDocumento = new decimal[] { g.Sum(x => x.TotaliDocumento[0]), g.Sum(x => x.TotaliDocumento[1]), g.Sum(x => x.TotaliDocumento[2]) }
                            , TotaliDocumentoQuantitaPrelevataNonSpedita = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[0]), g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[1]), g.Sum(x => x.TotaliDocumentoQuantitaPrelevataNonSpedita[2]) }
                            , TotaliDocumentoQuantitaDaPrelevare = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[0]), g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[1]), g.Sum(x => x.TotaliDocumentoQuantitaDaPrelevare[2]) }
                            , TotaliDocumentoQuantitaAssegnata = new decimal[] { g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[0]), g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[1]), g.Sum(x => x.TotaliDocumentoQuantitaAssegnata[2]) }
                        };

            ListaTestateRaggruppata = query.ToList();

            return ListaTestateRaggruppata;
        }

    }
}
