/*
 * Builds sales statistics and client administrative data from what the data layer returns. It
 * compares monthly revenue across the current year and the two before it, with percentage
 * deviations. It converts credit exposure and due-date amounts into another currency through
 * GestioneListino.ConvertiImporto. It assembles statistical indicators in the requested order,
 * adding one computed on the spot for documents not yet forwarded. It also enriches each client's
 * administrative record with collection totals and multi-address sums. All methods are static and
 * keep no shared state; they read through the passed IAmbiente, and some also read
 * Ambiente.ambienteCorrente.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
	public partial class GestioneAmministrazioneEStatistiche
	{
		/// <summary>
		/// Builds one summary for the meseIniziale–meseFinale range of each of the three years,
		/// then a FatturatoMensile list of twelve per-month entries. Each entry carries deviations
		/// of the current year against the previous one, and of the previous year against the one
		/// before it.
		/// </summary>
		public static DatiMensiliStatisticaVenduto GetDatiMensiliStatisticaVenduto(StatisticaVenduto statisticaVenduto, int meseIniziale, int meseFinale)
		{
			var dtms = new DatiMensiliStatisticaVenduto
			{
				ValoreAnnoCorrente      = statisticaVenduto.AnnoCorrente.ValoriTraMesi(meseIniziale, meseFinale).Valore,
				ValoreAnnoPrecedente    = statisticaVenduto.AnnoPrecedente.ValoriTraMesi(meseIniziale, meseFinale).Valore,
				ValoreAnno2Precedente   = statisticaVenduto.Anno2Precedente.ValoriTraMesi(meseIniziale, meseFinale).Valore
			};

			// Example: 120 this year against 100 last year gives (120 - 100) / 100 * 100 = 20, a
			// 20 percent rise.
			dtms.ScostamentoAnnoCorrente   = GetScostamentoValori(dtms.ValoreAnnoCorrente, dtms.ValoreAnnoPrecedente);
			dtms.ScostamentoAnnoPrecedente = GetScostamentoValori(dtms.ValoreAnnoPrecedente, dtms.ValoreAnno2Precedente);

			dtms.FatturatoMensile = new List<DatiMensiliStatisticaVenduto>();

			// The monthly list ignores the month range and always holds all twelve months. Each
			// year's Fatturato must have at least twelve elements, or the indexing throws.
			for (var i = 0; i < 12; i++)
			{
				var dtmsFMensile = new DatiMensiliStatisticaVenduto
				{
					ValoreAnnoCorrente		= statisticaVenduto.AnnoCorrente.Fatturato[i].Valore,
					ValoreAnnoPrecedente	= statisticaVenduto.AnnoPrecedente.Fatturato[i].Valore,
					ValoreAnno2Precedente	= statisticaVenduto.Anno2Precedente.Fatturato[i].Valore
				};

				dtmsFMensile.ScostamentoAnnoCorrente   = GetScostamentoValori(dtmsFMensile.ValoreAnnoCorrente, dtmsFMensile.ValoreAnnoPrecedente);
				dtmsFMensile.ScostamentoAnnoPrecedente = GetScostamentoValori(dtmsFMensile.ValoreAnnoPrecedente, dtmsFMensile.ValoreAnno2Precedente);

				dtms.FatturatoMensile.Add(dtmsFMensile);
			}

			return dtms;
		}

		/// <summary>
		/// Returns the percentage change of primoValore relative to secondoValore. Both zero gives
		/// 0, and a nonzero value over a zero base gives decimal.MaxValue as a marker. Because the
		/// two checks cover every case where secondoValore is zero, the division below never
		/// divides by zero. Example: 50 against 200 gives (50 - 200) / 200 * 100 = -75.
		/// </summary>
		private static decimal GetScostamentoValori(decimal primoValore, decimal secondoValore)
		{
			if (primoValore == 0 && secondoValore == 0) return 0;

			if (primoValore != 0 && secondoValore == 0) return decimal.MaxValue;

			return (((primoValore - secondoValore) / secondoValore) * 100);
		}

		/// <summary>
		/// Returns a new Esposizione and leaves the input untouched. Every monetary amount goes
		/// through ConvertiImporto with the same exchange data, while counts, flags and
		/// DataScadenzaFidoExtra are copied as they are.
		/// </summary>
		public static Esposizione ConvertiEsposizione(IAmbiente ambiente, Esposizione esposizione, DatiXCambio datiXCambio)
		{
			return new Esposizione
			{
				EsposizioneRimessaScaduto		= GestioneListino.ConvertiImporto(esposizione.EsposizioneRimessaScaduto, datiXCambio),
				EsposizioneRimessaDaScadere		= GestioneListino.ConvertiImporto(esposizione.EsposizioneRimessaDaScadere, datiXCambio),
				EsposizioneRimessaTotale		= GestioneListino.ConvertiImporto(esposizione.EsposizioneRimessaTotale, datiXCambio),
				EsposizioneCambiariaScaduto = GestioneListino.ConvertiImporto(esposizione.EsposizioneCambiariaScaduto, datiXCambio),
				EsposizioneCambiariaDaScadere = GestioneListino.ConvertiImporto(esposizione.EsposizioneCambiariaDaScadere, datiXCambio),
				EsposizioneCambiariaTotale  = GestioneListino.ConvertiImporto(esposizione.EsposizioneCambiariaTotale, datiXCambio),
				BolleNonFatturateDaScadere  = GestioneListino.ConvertiImporto(esposizione.BolleNonFatturateDaScadere, datiXCambio),
				PrebolleNonEvaseDaScadere	= GestioneListino.ConvertiImporto(esposizione.PrebolleNonEvaseDaScadere, datiXCambio),
				OrdiniNonEvasiDaScadere		= GestioneListino.ConvertiImporto(esposizione.OrdiniNonEvasiDaScadere, datiXCambio),
				Caparre						= GestioneListino.ConvertiImporto(esposizione.Caparre, datiXCambio),
				AccontiNonFatturati			= GestioneListino.ConvertiImporto(esposizione.AccontiNonFatturati, datiXCambio),
				AccontiFatturati			= GestioneListino.ConvertiImporto(esposizione.AccontiFatturati, datiXCambio),
				FidoDaAssicurare			= GestioneListino.ConvertiImporto(esposizione.FidoDaAssicurare, datiXCambio),
				FidoCliente					= GestioneListino.ConvertiImporto(esposizione.FidoCliente, datiXCambio),
				FidoExtra					= GestioneListino.ConvertiImporto(esposizione.FidoExtra, datiXCambio),
				FidoTotale					= GestioneListino.ConvertiImporto(esposizione.FidoTotale, datiXCambio),
				DataScadenzaFidoExtra		= esposizione.DataScadenzaFidoExtra,
				IsFido						= esposizione.IsFido,
				IsInsoluti					= esposizione.IsInsoluti,
				NumeroInsoluti				= esposizione.NumeroInsoluti,
				TotaleInsolutiScaduti		= GestioneListino.ConvertiImporto(esposizione.TotaleInsolutiScaduti, datiXCambio),
				NumeroScadenze				= esposizione.NumeroScadenze,
				TotaleScadenze				= GestioneListino.ConvertiImporto(esposizione.TotaleScadenze, datiXCambio),
				IsBloccoOrdini				= esposizione.IsBloccoOrdini,
				IsBloccoDDT					= esposizione.IsBloccoDDT,
				RischioTotale				= GestioneListino.ConvertiImporto(esposizione.RischioTotale, datiXCambio),
                IsScaduti                   = esposizione.IsScaduti,
                IsClienteConSofferenza      = esposizione.IsClienteConSofferenza,
			};
		}

        /// <summary>
        /// Changes the passed Scadenza in place and returns the same instance. When the target
        /// currency equals the default currency, nothing is altered.
        /// </summary>
        public static Scadenza ConvertiScadenza(IAmbiente ambiente, Scadenza scadenza, DatiXCambio datiXCambio)
        {
            if (datiXCambio.ValutaDiArrivo.Codice != datiXCambio.ValutaDiDefault.Codice)
            {
                // A due date already recorded in the target currency takes its stored InValuta
                // amounts directly rather than running the current amounts through a conversion.
                if (scadenza.CodiceValuta == datiXCambio.ValutaDiArrivo.Codice && datiXCambio.ValutaDiArrivo.Codice != datiXCambio.ValutaDiDefault.Codice)
                {
                    scadenza.ImportoMovimentoContabile = scadenza.ImportoMovimentoContabileInValuta;
                    scadenza.ImportoScadenza = scadenza.ImportoScadenzaInValuta;
                    scadenza.AppoggioTotaleDaScadere = scadenza.AppoggioTotaleDaScadereInValuta;
                    scadenza.AppoggioTotaleScaduto = scadenza.AppoggioTotaleScadutoInValuta;
                }
                else 
                {
                    // Any other currency has its four amounts converted with the exchange data,
                    // each one independently.
                    scadenza.ImportoMovimentoContabile = GestioneListino.ConvertiImporto(scadenza.ImportoMovimentoContabile, datiXCambio);
                    scadenza.ImportoScadenza = GestioneListino.ConvertiImporto(scadenza.ImportoScadenza, datiXCambio);
                    scadenza.AppoggioTotaleDaScadere = GestioneListino.ConvertiImporto(scadenza.AppoggioTotaleDaScadere, datiXCambio);
                    scadenza.AppoggioTotaleScaduto = GestioneListino.ConvertiImporto(scadenza.AppoggioTotaleScaduto, datiXCambio);
                }
            }
            return scadenza;
        }

        /// <summary>
        /// Returns one indicator per requested type, in the order of enumIndicatoriFunzioniItems. A
        /// repeated type yields the same instance twice. Any exception is swallowed, and whatever
        /// was added before it is returned, which may be an empty list.
        /// </summary>
        public static List<IndicatoreStatistico> GetListaIndicatoriStatistici(IAmbiente ambiente, List<IndicatoriFunzioniItemType> enumIndicatoriFunzioniItems)
        {
            var listaIndicatoriFunzioni = new List<IndicatoreStatistico>();

            try
            {
                // Anonymity is checked on the global Ambiente.ambienteCorrente, and anonymous
                // users query the data layer with the code "0".
                var codiceInternoUtente = Ambiente.ambienteCorrente.UtenteCorrente.TipoUtente == TipoUtente.Anonimo ? "0" : ambiente.UtenteCorrente.CodiceInterno;

                var lstIndicatori = ambiente.AmministrazioneEStatisticheDAL.GetIndicatoriStatistici(codiceInternoUtente);

                //Aggiunta per il calcolo Documenti Non Inoltrati
                var indicatoreDocNonInoltrati = GetIndicatoreStatisticoDocNonInoltrati(ambiente);
                // The computed indicator is appended after the stored ones. Since FirstOrDefault
                // takes the first match, a stored indicator of the same type would be used
                // instead.
                if (indicatoreDocNonInoltrati != null) lstIndicatori.Add(indicatoreDocNonInoltrati);
                

                foreach (var tipo in enumIndicatoriFunzioniItems)
                {
                    
                    var indicatoriFunzioni = lstIndicatori.FirstOrDefault(x => x.TipoIndicatore == tipo);
                    if (indicatoriFunzioni == null)
                    {
                        // Placeholder for a type with no stored data. IsCalcolato false marks it
                        // as not computed.
                        indicatoriFunzioni = new IndicatoreStatistico
                        {
                            TipoIndicatore = tipo,
                            CodiceInternoUtente = ambiente.UtenteCorrente.CodiceInterno,
                            IsCalcolato = false
                        };
                    }

                    listaIndicatoriFunzioni.Add(indicatoriFunzioni);
                }
            }
            catch (Exception)
            {
            }

            return listaIndicatoriFunzioni;
        }


        /// <summary>
        /// Counts open documents whose causale is not one of the CondizioniSpedizioneGiacenza
        /// causali. Valore[0] holds that count, and Valore[1] holds those among them with blocking
        /// anomalies, a forwarding error or an order phase of Confermare. Example: 5 open
        /// documents, 1 with an excluded causale and 2 of the other 4 flagged give 4 and 2.
        /// </summary>
        public static IndicatoreStatistico GetIndicatoreStatisticoDocNonInoltrati(IAmbiente ambiente)
        {

            var listaDocAperti = GestioneDocumento.GetRiferimentiDocumentiAperti(ambiente);

            // Causali are read from the global Ambiente.ambienteCorrente, not from the ambiente
            // parameter.
            var listaCausali = GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente).Where(x => x.TipoDoc == TipoCausaleDocumento.CondizioniSpedizioneGiacenza).ToList();

            // All returns true on an empty list, so when no such causali exist every open document
            // is counted.
            var listaNonInoltrati = listaDocAperti.Count(p => listaCausali.All(i => i.Codice != p.PkDocDefinitivo.CausaleDocumento));

            var listaErroreInoltrati = listaDocAperti.Count(p => (p.IsAnomalieXBloccoInoltro || p.IsErroreInoltro || p.FaseOrdineNonInoltrato == FaseTestataOrdine.Confermare) && listaCausali.All(i => i.Codice != p.PkDocDefinitivo.CausaleDocumento));

            var indicatorePrincipale = new IndicatoreStatistico
            {
                CodiceInternoUtente = ambiente.UtenteCorrente.CodiceInterno,
                DataOraDiCalcolo = DateTime.Now,
                FlagTipoRecord = "T",
                IsCalcolato = true,
                TipoIndicatore = IndicatoriFunzioniItemType.DocumentiNonInoltrati
            };

            // The initializer does not create Valore, so these writes need an array that already
            // has at least two slots.
            indicatorePrincipale.Valore[0] = listaNonInoltrati;
            indicatorePrincipale.Valore[1] = listaErroreInoltrati;


            return indicatorePrincipale;

        }

        /// <summary>
        /// Passes every filter to the data layer, then optionally attaches collection totals per
        /// client. It then either aggregates multi-address clients or empties their address detail
        /// list.
        /// </summary>
        public static List<DatiAmministrativiCliente> GetDatiAmministrativiCliente(IAmbiente ambiente, string CodiceInternoCliente, string CodiceIndirizzoCliente, string CodicePuntoVendita, List<Agente> la, bool IsSoloConEsposizione, bool IsSoloConScadutoODaScadere, bool IsSoloClientiBloccati, bool IsSoloClientiFuoriFido, string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita, bool isAbilitataGestioneIncassi)
        {
            var listaDAC = ambiente.AmministrazioneEStatisticheDAL.GetDatiAmministrativiCliente(CodiceInternoCliente, CodiceIndirizzoCliente, CodicePuntoVendita, la, IsSoloConEsposizione, IsSoloConScadutoODaScadere, IsSoloClientiBloccati, IsSoloClientiFuoriFido, codiceNazione, codiceRegione, codiceProvincia, codiceZona, codiceCategoriaStatistica, codiceCategoriaAttivita);

            Dictionary<string, TotaleIncasso> dicIncassi = null;

            if (isAbilitataGestioneIncassi)
            {
                // Groups collection rows per client. IsSpedito is true only when every row was
                // sent, and IdBusta comes from the first unsent row or is 0. Example: rows of 100
                // sent and 40 unsent give a total of 140, 100 forwarded, 40 not forwarded,
                // IsSpedito false and the IdBusta of the 40 row. Grouping makes the dictionary
                // keys unique.
                dicIncassi = ambiente.AmministrazioneEStatisticheDAL.GetIncassiXDatiAmministrativiCliente(CodiceInternoCliente).GroupBy(i => i.CodiceInternoCliente).Select(i => new TotaleIncasso
                {
                    CodiceInternoCliente = i.Key,
                    //Determino se l'incasso è spedito da quella presente o meno dalla busta aperta per l'utente loggato
                    IsSpedito = i.All(y => y.IsSpedito),
                    //Determino l'id univoco dell'incasso se presente altrimenti lo valorizzo zero. Funzionale per l'apertura del dettaglio incassi
                    IdBusta = i.FirstOrDefault(y => y.IsSpedito == false)?.IdBusta ?? 0,
                    ValoreTotale = i.Sum(y => y.ValoreTotale),
                    ValoreInoltrato = i.Where(y => y.IsSpedito).Sum(y => y.ValoreTotale),
                    ValoreNonInoltrato = i.Where(y => y.IsSpedito == false).Sum(y => y.ValoreTotale),
                    IsPresentiAnomalieAllegati = i.Any(y => y.IsSpedito == false && y.IsPresentiAnomalieAllegati),
                    IsPresentiAnomalieBusta = i.Any(y => y.IsSpedito == false && y.IsPresentiAnomalieBusta),
                    IsPresentiAnomalieTipoIncasso = i.Any(y => y.IsSpedito == false && y.IsPresentiAnomalieTipoIncasso),
                    IsPresenteErroreInvioIncasso = i.Any(y => y.IsPresenteErroreInvioIncasso),
                    InfoErroreInvioIncasso = i.FirstOrDefault(y => y.IsPresenteErroreInvioIncasso)?.InfoErroreInvioIncasso,
                    IsScadenzeNonPiuPresentiInScadenziario = i.Any(y => y.IsScadenzeNonPiuPresentiInScadenziario),
                }).ToDictionary(i => i.CodiceInternoCliente, i => i);
            }

            foreach (var datiAmministrativi in listaDAC)
            {
                if (isAbilitataGestioneIncassi)
                {
                    TotaleIncasso incasso;
                    // dicIncassi is set whenever this branch runs, because both checks use the
                    // same flag. Clients with no collections keep the values loaded from the data
                    // layer.
                    dicIncassi.TryGetValue(datiAmministrativi.CodiceInternoCliente, out incasso);
                    if (incasso != null)
                    {
                        datiAmministrativi.IdBusta = incasso.IdBusta;
                        datiAmministrativi.IsIncassoSpedito = incasso.IsSpedito;
                        datiAmministrativi.ValoreIncassatoTotale = incasso.ValoreTotale;
                        datiAmministrativi.ValoreIncassatoInoltrato = incasso.ValoreInoltrato;
                        datiAmministrativi.ValoreIncassatoNonInoltrato = incasso.ValoreNonInoltrato;
                        datiAmministrativi.IsIncassoConAnomalieAllegati = incasso.IsPresentiAnomalieAllegati;
                        datiAmministrativi.IsIncassoConAnomalieBusta = incasso.IsPresentiAnomalieBusta;
                        datiAmministrativi.IsIncassoConAnomalieTipoIncasso = incasso.IsPresentiAnomalieTipoIncasso;
                        datiAmministrativi.IsIncassoConAnomalieScadenzaInesistente = incasso.IsScadenzeNonPiuPresentiInScadenziario;
                        datiAmministrativi.IsErroreInvioIncasso = incasso.IsPresenteErroreInvioIncasso;
                        datiAmministrativi.InfoErroreInvioIncasso = incasso.InfoErroreInvioIncasso;
                    }
                }

                // For a multi-address client, the single-address and agent codes are cleared, and
                // every revenue and cost figure becomes the sum over ListaDettagliIndirizziAgente.
                // That list must not be null here.
                if (datiAmministrativi.IsMultiIndirizzo)
                {
                    datiAmministrativi.CodiceAgenteSedeLegale = string.Empty;
                    datiAmministrativi.CodiceInternoAgenteSedeLegale = string.Empty;
                    datiAmministrativi.CodiceIndirizzoCliente = string.Empty;
                    datiAmministrativi.CodicePuntoVendita = string.Empty;
                    datiAmministrativi.FatturatoTotaleAC = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoTotaleAC);
                    datiAmministrativi.FatturatoTotaleAP = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoTotaleAP);
                    datiAmministrativi.FatturatoTotaleA2P = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoTotaleA2P);
                    datiAmministrativi.FatturatoMontanteAP = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoMontanteAP);
                    datiAmministrativi.FatturatoMontanteA2P = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoMontanteA2P);
                    datiAmministrativi.CostoTotaleAC = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.CostoTotaleAC);
                    datiAmministrativi.CostoTotaleAP = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.CostoTotaleAP);
                    datiAmministrativi.CostoTotaleA2P = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.CostoTotaleA2P);
                    datiAmministrativi.CostoMontanteAP = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.CostoMontanteAP);
                    datiAmministrativi.CostoMontanteA2P = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.CostoMontanteA2P);
                    datiAmministrativi.FatturatoTotaleAPAdOggi = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoTotaleAPAdOggi);
                    datiAmministrativi.FatturatoTotaleA2PAdOggi = datiAmministrativi.ListaDettagliIndirizziAgente.Sum(x => x.FatturatoTotaleA2PAdOggi);
                }
                else
                {
                    // Single-address clients get an empty detail list in place of whatever was
                    // loaded.
                    datiAmministrativi.ListaDettagliIndirizziAgente = new List<DettaglioDatiAmministrativiCliente>();
                }
            }

            // Returns the same list and record objects the data layer produced, modified in place.
            return listaDAC;
        }
	}
}
