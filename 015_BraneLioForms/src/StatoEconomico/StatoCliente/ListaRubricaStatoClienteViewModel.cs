/*
 * Builds a customer's summary for display: credit exposure, year-over-year sales percentages, open
 * order quantity, and formatted strings for customer, address, agent, payment, bank, port and
 * discounts. SetDatiRubricaCliente is the single entry point that computes all values and writes
 * them through the property setters. Each setter raises PropertyChanged through MvvmLight's
 * ViewModelBase, so bound views refresh. Nothing is recomputed when a single property is later
 * assigned from outside.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;


namespace BraneLio.Forms.StatoEconomico.StatoCliente
{
    public class ListaRubricaStatoClienteViewModel: ViewModelBase
	{
        #region Backing Fields

        /// <summary>
        /// Backing fields for the notifying properties below; the shown code changes them only
        /// through their setters, so every change raises a notification.
        /// </summary>
        private Indirizzo _indirizzo;
        private Esposizione _esposizione;
        private DatiAmministrativiCliente _datiAmministrativiCliente;
        /// <summary>
        /// The four percentage fields are strings because they can hold "n.c." instead of a
        /// formatted number.
        /// </summary>
        private string _percentualeIncrementoAC;
        private string _percentualeIncrementoAP;
        private string _percentualeMontanteAC;
        private string _percentualeMontanteAP;
        private decimal _differenza;
        private decimal _residuoCliente;
        private string _pagamento;
        private string _banca;
        private string _porto;
        private string _agente;
        private string _sconti;
        private string _cliente;
        private string _indirizzoSelezionato;
		#endregion

		#region Public properties
        /// <summary>
        /// The address chosen in SetDatiRubricaCliente; the agent, payment, port and discount
        /// lookups all read from it.
        /// </summary>
        public Indirizzo Indirizzo 
        {
            get => _indirizzo;
            set
            {
                _indirizzo = value;
                RaisePropertyChanged(nameof(Indirizzo));
            }
        }

        /// <summary>
        /// DatiAmministrativiCliente is assigned first because every later line reads it back
        /// through the property. When it is null, only it and Indirizzo change, and every other
        /// property keeps its previous value.
        /// </summary>
        public void SetDatiRubricaCliente(DatiAmministrativiCliente datiAmministrativiCliente, Indirizzo indirizzo)
        {
            DatiAmministrativiCliente = datiAmministrativiCliente;
            var cliente = DatiAmministrativiCliente != null ? Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(DatiAmministrativiCliente.CodiceInternoCliente, false) : null;
            if (indirizzo != null)
            {
                Indirizzo = indirizzo;
            }
            else
            {
                // An explicit address wins; otherwise the customer's registered office address is
                // used, or null when no customer was loaded.
                Indirizzo = cliente?.IndirizzoSedeLegale;
            }
            if(DatiAmministrativiCliente != null)
            {
                Esposizione = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetEsposizione(DatiAmministrativiCliente.CodiceInternoCliente);
                // Montante compares the current-year total with the previous year's total to date;
                // Incremento compares full-year totals. The AP pair makes the same comparisons one
                // year earlier.
                PercentualeMontanteAC = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAC, DatiAmministrativiCliente.FatturatoTotaleAPAdOggi);
                PercentualeIncrementoAC = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAC, DatiAmministrativiCliente.FatturatoTotaleAP);
                PercentualeMontanteAP = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAPAdOggi, DatiAmministrativiCliente.FatturatoTotaleA2PAdOggi);
                PercentualeIncrementoAP = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAP, DatiAmministrativiCliente.FatturatoTotaleA2P);
                // Credit limit minus exposure, e.g. 10000 - 7500 = 2500; it goes negative when
                // exposure exceeds the limit.
                Differenza = DatiAmministrativiCliente.FidoTotale - DatiAmministrativiCliente.EsposizioneTotale;
                // Loads this customer's orders, keeps only those whose first residual-quantity
                // total is positive, and groups their totals by customer.
                var ordini = GestioneDocumento.GetListaTotaliTestateOrdineRaggruppateXCliente(GestioneDocumento.GetListaOrdiniInoltrati(Ambiente.ambienteCorrente, TipoDocumento.OrdineCliente, false, true, "T", null, 0, 0, DatiAmministrativiCliente.CodiceInternoCliente, null, default, default, default, default, GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente), "S", null, null, null, null, null).Where(o => o.TotaliDocumentoQuantitaResidua[0] > 0).ToList(), null);
                // Sums the first residual-quantity slot of each group; the sum is 0 when no order
                // has a positive residual.
                ResiduoCliente = ordini.Sum(i => i.TotaliDocumentoQuantitaResidua[0]);
                // From here on, cliente and Indirizzo are dereferenced directly, so both must be
                // non-null whenever DatiAmministrativiCliente is set. Codes and descriptions are
                // joined with two spaces, a dash and two more spaces.
                Cliente = cliente.Codice + "  -  " + cliente.Descrizione;
                IndirizzoSelezionato = Indirizzo.IndirizzoCompleto.ToString();
                var agente = Ambiente.ambienteCorrente.SoggettoDAL.GetAgente(Indirizzo.CodiceInternoAgente);
                Agente = agente.Codice + "  -  " + agente.Descrizione;
                var pagamento = Ambiente.ambienteCorrente.ListinoDAL.GetModalitaPagamentoFromCodice(Indirizzo.ModalitaDIPagamento);
                Pagamento = pagamento.Codice + "  -  " + pagamento.Descrizione;
                // The bank comes from the customer's own IndirizzoSelezionato, not from the
                // Indirizzo chosen above.
                Banca = cliente.IndirizzoSelezionato.DescrizioneBancaCliente;
                var porto = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti().FirstOrDefault(i => i.Codice == Indirizzo.Porto);
                // When no port code matches, both null-conditional parts become empty and the
                // result is just "  -  ".
                Porto = porto?.Codice + "  -  " + porto?.Descrizione;
                var sconto1 = Indirizzo.ScontoORicarica1.ToString();
                var sconto2 = Indirizzo.ScontoORicarica2.ToString();
                var sconto3 = Indirizzo.ScontoORicarica3.ToString();
                var sconto4 = Indirizzo.ScontoORicarica4.ToString();
                var sconto5 = Indirizzo.ScontoORicarica5.ToString();
                var sconto6 = Indirizzo.ScontoORicarica6.ToString();
                // The six discount-or-surcharge values are joined in order 1 to 6 with single
                // spaces, each formatted by its own ToString().
                Sconti = sconto1 + " " + sconto2 + " " + sconto3 + " " + sconto4 + " " + sconto5 + " " + sconto6;
            }
        }

        /// <summary>
        /// These three dates have private setters and, unlike the other properties, raise no change
        /// notification.
        /// </summary>
        public DateTime DataAnnoCorrente { get; private set; }

        public DateTime DataAnnoPrecedente { get; private set; }

        public DateTime Data2nniPrecedente { get; private set; }

        /// <summary>
        /// Filled from GetEsposizione using the customer's internal code.
        /// </summary>
        public Esposizione Esposizione
        {
            get => _esposizione;
            set
            {
                _esposizione = value;
                RaisePropertyChanged(nameof(Esposizione));
            }
        }

        public DatiAmministrativiCliente DatiAmministrativiCliente
        {
            get => _datiAmministrativiCliente;
            set
            {
                _datiAmministrativiCliente = value;
                RaisePropertyChanged(nameof(DatiAmministrativiCliente));
            }
        }

        /// <summary>
        /// Holds the output of GetPercentualeFromVenduto, so it can be "0", "n.c." or a number with
        /// two decimals.
        /// </summary>
        public string PercentualeIncrementoAC
        {
            get => _percentualeIncrementoAC;
            set
            {
                _percentualeIncrementoAC = value;
                RaisePropertyChanged(nameof(PercentualeIncrementoAC));
            }
        }

        public string PercentualeIncrementoAP
        {
            get => _percentualeIncrementoAP;
            set
            {
                _percentualeIncrementoAP = value;
                RaisePropertyChanged(nameof(PercentualeIncrementoAP));
            }
        }

        public string PercentualeMontanteAC
        {
            get => _percentualeMontanteAC;
            set
            {
                _percentualeMontanteAC = value;
                RaisePropertyChanged(nameof(PercentualeMontanteAC));
            }
        }

        public string PercentualeMontanteAP
        {
            get => _percentualeMontanteAP;
            set
            {
                _percentualeMontanteAP = value;
                RaisePropertyChanged(nameof(PercentualeMontanteAP));
            }
        }

        public decimal Differenza
        {
            get => _differenza;
            set
            {
                _differenza = value;
                RaisePropertyChanged(nameof(Differenza));
            }
        }

        /// <summary>
        /// Open quantity still to be delivered across the customer's orders, as summed in
        /// SetDatiRubricaCliente.
        /// </summary>
        public decimal ResiduoCliente
        {
            get => _residuoCliente;
            set
            {
                _residuoCliente = value;
                RaisePropertyChanged(nameof(ResiduoCliente));
            }
        }

        /// <summary>
        /// Returns the percentage change from valorePrecedente to valore. When both are zero it
        /// returns "0"; when only the previous value is zero it returns "n.c.", which also avoids
        /// dividing by zero. Example: 1500 over 1200 gives 300 / 1200 * 100 = 25, shown as "25.00";
        /// 800 over 1000 gives "-20.00". Group and decimal separators follow the current culture.
        /// </summary>
        private string GetPercentualeFromVenduto(decimal valore, decimal valorePrecedente)
        {
            return valore == 0 && valorePrecedente == 0 ? "0" : valorePrecedente == 0 ? "n.c." : ((valore - valorePrecedente) / valorePrecedente * 100).ToString("#,0.00");
        }

        public string Pagamento
        {
            get => _pagamento;
            set
            {
                _pagamento = value;
                RaisePropertyChanged(nameof(Pagamento));
            }
        }

        public string Banca
        {
            get => _banca;
            set
            {
                _banca = value;
                RaisePropertyChanged(nameof(Banca));
            }
        }

        public string Porto
        {
            get => _porto;
            set
            {
                _porto = value;
                RaisePropertyChanged(nameof(Porto));
            }
        }

        public string Agente
        {
            get => _agente;
            set
            {
                _agente = value;
                RaisePropertyChanged(nameof(Agente));
            }
        }

        public string Sconti
        {
            get => _sconti;
            set
            {
                _sconti = value;
                RaisePropertyChanged(nameof(Sconti));
            }
        }

        public string Cliente
        {
            get => _cliente;
            set
            {
                _cliente = value;
                RaisePropertyChanged(nameof(Cliente));
            }
        }

        /// <summary>
        /// The text of the chosen Indirizzo's IndirizzoCompleto, unrelated to the customer's
        /// IndirizzoSelezionato object read for Banca.
        /// </summary>
        public string IndirizzoSelezionato
        {
            get => _indirizzoSelezionato;
            set
            {
                _indirizzoSelezionato = value;
                RaisePropertyChanged(nameof(IndirizzoSelezionato));
            }
        }
        #endregion
    }
}
