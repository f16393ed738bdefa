/*
 * Enriches a client's agent address details in place: it loads the client's addresses and the
 * points of sale once, then matches each detail to them by code to fill in the full address and
 * the point-of-sale description.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System.Collections.Generic;
using System.Linq;



namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        #region PUBLIC METHODS

        #region OLD

        

        /// <summary>
        /// Returns the same list it received, modified in place; a null list comes back as null,
        /// and an empty one is returned without any data access.
        /// </summary>
        public static List<DettaglioDatiAmministrativiCliente> GetListaDettaglioDatiAmministrativiCliente(IAmbiente ambiente, DatiAmministrativiCliente datiAmministrativiCliente)
        {
            if (datiAmministrativiCliente.ListaDettagliIndirizziAgente != null && datiAmministrativiCliente.ListaDettagliIndirizziAgente.Count > 0)
            {
                List<Indirizzo> listaIndirizziCliente = ambiente.SoggettoDAL.GetListaIndirizziCliente(datiAmministrativiCliente.CodiceInternoCliente, null, false, null, null, null, null, null, null);
                List<CoppiaValori> listaCoppie = ambiente.LogisticaDAL.GetPuntiVendita(null, false);

                foreach (DettaglioDatiAmministrativiCliente dett in datiAmministrativiCliente.ListaDettagliIndirizziAgente)
                {
                    // With duplicate codes the first match wins; a detail with no matching address
                    // gets an empty Indirizzo rather than null.
                    Indirizzo indirizzo = listaIndirizziCliente.FirstOrDefault(x => x.Codice == dett.CodiceIndirizzoCliente);
                    if (indirizzo != null)
                    {
                        dett.IndirizzoClienteEsteso = indirizzo;
                    }
                    else
                    {
                        dett.IndirizzoClienteEsteso = new Indirizzo();
                    }

                    CoppiaValori coppia = listaCoppie.FirstOrDefault(x => x.Codice == dett.CodicePuntoVendita);
                    // Without a matching point of sale, the existing description is left
                    // unchanged.
                    if (coppia != null)
                    {
                        dett.DescrizionePuntoVendita = coppia.Descrizione;
                    }
                }
            }
            return datiAmministrativiCliente.ListaDettagliIndirizziAgente;
        }
        #endregion

        #endregion
    }
}
