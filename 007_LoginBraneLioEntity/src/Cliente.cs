/*
 * Cliente extends Soggetto with customer data: credit line, categories, packaging and insurance
 * codes, counters and addresses. Identity rests only on the inherited CodiceInterno: Equals,
 * GetHashCode and the == and != operators all compare that single value. InizializzaDatiAnagrafica
 * fills the company details and the legal-seat address in one call.
 */
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Login.BraneLio.Entity
{
    /// <summary>
    /// These attributes register Soggetto as a known type for DataContract serialization and for
    /// WCF service contracts.
    /// </summary>
    [KnownType(typeof(Soggetto))]
    [ServiceKnownType(typeof(Soggetto))]
    public class Cliente : Soggetto
    {
        #region TabGenerale

        public decimal? AmmontareFido { get; set; }
        public string CodiceNumeratoreContabilita { get; set; } = string.Empty;
        public string CodiceEsterno { get; set; } = string.Empty;
        public decimal? AmmontareSogliaXIVA { get; set; }
        public string CategoriaScontoCliente { get; set; } = string.Empty;
        public string CategoriaAttivita { get; set; } = string.Empty;
        public string CategoriaEconomica { get; set; } = string.Empty;
        public string CategoriaProvvigionale { get; set; } = string.Empty;
        public string CashFlow { get; set; } = string.Empty;
        public string CategoriaCertificazioneISO { get; set; } = string.Empty;
        public decimal? PercentualeRicaricoXImballo { get; set; }
        public string CodiceAssicurazioneXAssicurazioneCredito { get; set; } = string.Empty;
        public string CodiceInternoAnagraficoAssicurazioneCredito { get; set; } = string.Empty;
        public string CodiceRiferimentoCliente { get; set; } = string.Empty;
        public string DescrizioneClienteNelGruppo { get; set; } = string.Empty;

        public string StampaSottoRighe { get; set; } = string.Empty;

        public DateTime DataInserimentoClienteInAnagrafica { get; set; }
        public int NumeroDocumenti { get; set; }
        public int NumeroIndirizzi { get; set; }
        public string RaggruppamentoXImballo { get; set; } = string.Empty;
        public DateTime? DataAperturaFido { get; set; }
        public DateTime? DataRevocaFido { get; set; }

        public InfoInoltroRecord InfoInoltro { get; set; }
        #endregion
        /// <summary>
        /// Only IndirizzoSelezionato is created here, so it starts non-null. ListaIndirizzi,
        /// InfoAggiuntive and InfoInoltro stay null until assigned.
        /// </summary>
        public Cliente()
        {
            IndirizzoSelezionato = new Indirizzo();
        }

        public string StatoElaborazione { get; set; }

        public List<Indirizzo> ListaIndirizzi { get; set; }

        public bool IsProvvisorioODefinitivo { get; set; }

        public string CodiceTemporaneo { get; set; }

        public string IdSDI { get; set; }

        public string EmailPEC { get; set; }

        /// <summary>
        /// A null argument or one that is not a Cliente gives false. Otherwise only CodiceInterno
        /// is compared, so two instances with the same code but different other fields are equal.
        /// The cast to object skips the overloaded == and so avoids recursion.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Cliente p = obj as Cliente;
            if ((object)p == null)
            {
                return false;
            }

            return CodiceInterno == p.CodiceInterno;

        }
        /// <summary>
        /// This goes through Equals(object), so a null argument returns false.
        /// </summary>
        public bool Equals(Cliente p)
        {
            return Equals((object)p);
        }

        /// <summary>
        /// The hash comes from CodiceInterno to match Equals. Changing CodiceInterno while the
        /// object is in a hashed collection would put it in the wrong bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return CodiceInterno.GetHashCode();
        }


        public static bool operator ==(Cliente a, Cliente b)
        {
            // If both are null, or both are same instance, return true.
            if (object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // At this point both sides are non-null and are different instances.
            return a.Equals(b);
        }

        public static bool operator !=(Cliente a, Cliente b)
        {
            // Defined as the negation of ==, so null handling is the same.
            return !(a == b);
        }


        public List<TestataTicket> InfoAggiuntive { get; set; }

        public void InizializzaDatiAnagrafica(string ragioneSociale, string indirizzo, string cap, string localita, string provincia, string nazione, string partitaIva, string codiceFiscale, string telefono, DateTime dataRiferimento)
        {
            RagioneSociale = ragioneSociale;
            PartitaIVA = partitaIva;
            CodiceFiscale = codiceFiscale;
            // An existing legal address object is reused, so any fields not set below keep their
            // values.
            if (IndirizzoSedeLegale == null)
                IndirizzoSedeLegale = new Indirizzo();
            IndirizzoSedeLegale.IndirizzoEsteso = indirizzo;
            IndirizzoSedeLegale.CAP = cap;
            IndirizzoSedeLegale.Citta = localita;
            IndirizzoSedeLegale.Provincia = provincia;
            IndirizzoSedeLegale.Nazione = nazione;
            IndirizzoSedeLegale.NrTelefono = telefono;
        }
    }
}
