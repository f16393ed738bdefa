/*
 * Narrows a list of per-client sales statistics to clients with revenue in one month or in a month
 * range, applies an optional text search and an optional growth-sign filter, then sorts the
 * result. The chosen year comes from AnnoDiRiferimento: 2 picks Anno2Precedente, 1 picks
 * AnnoPrecedente, and any other value picks AnnoCorrente. Each stage replaces
 * ListaDettagliataXCliente_V1 with a new list, so the caller's list is never reordered or shrunk.
 * The revenue total of the final list is returned through the ref parameter Totale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Login.BraneLio.Entity;
using Login.BraneLio.Cerved;
using System.Xml.Serialization;

namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
		#region STATISTICA FATTURATO


		/// <summary>
		/// IdMese &gt; 0 selects a single month, numbered from 1. Otherwise the range
		/// MeseIniziale..MeseFinale is used through ValoriTraMesi. TipoOrdinamento picks the sort:
		/// a positive value sorts ascending and a negative one descending, with 1 for code, 2 for
		/// name, 3 for revenue and 4 for percentage.
		/// </summary>
		public static List<StatisticaVenduto> GetStatisticaVendita02DettaglioClienti_OrdinamentoEFiltro_V0(List<StatisticaVenduto> ListaDettagliataXCliente, int IdMese, int AnnoDiRiferimento, string filtro,
			bool IsORorAND, int TipoOrdinamento, int MeseIniziale, int MeseFinale, ref decimal Totale, bool? IsPercentualiPositiveONegative) 
		{

			// If IdMese is positive but falls outside MeseIniziale..MeseFinale, no branch below
			// fills this list, so it stays empty and Totale ends at 0.
			List<StatisticaVenduto> ListaDettagliataXCliente_V1 = new List<StatisticaVenduto>();

			if (IdMese > 0)
			{
				if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
				{
					// Fatturato is indexed from zero, so month 3 reads Fatturato[2]. Clients whose
					// revenue for that month is exactly zero are dropped.
					if (AnnoDiRiferimento == 2)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente.Where(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore != 0m).ToList();
					else if (AnnoDiRiferimento == 1)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente.Where(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore != 0m).ToList();
					else
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente.Where(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore != 0m).ToList();
				}
			}
			else 
			{
				// With no single month chosen, a client is kept only if its aggregated value over
				// the month range is non-zero.
				if (AnnoDiRiferimento == 2)
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente.Where(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0m).ToList();
				else if (AnnoDiRiferimento == 1)
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente.Where(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0m).ToList();
				else
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente.Where(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore != 0m).ToList();
			}

			//key1, key2 ....
			string[] StringheDaCercare = null;
			// A null or empty filter skips the text search entirely.
			if (!string.IsNullOrEmpty(filtro)) 
			{
				List<StatisticaVenduto> ListaDettagliataXCliente_V2 = new List<StatisticaVenduto>();

				Regex rex = new Regex(@"[^*#\w]");//solo i carattteri con la wilecard sono mantenuti
				
				// The filter is upper-cased once here, and the same Regex instance is handed to
				// every IsStringRegEx call.
				filtro = filtro.Trim().ToUpper();

				// Commas separate search terms. For example, "ROMA,MI" becomes the two terms
				// "ROMA" and "MI", and a filter without a comma becomes a single term.
				if(filtro.Contains(","))
					StringheDaCercare = filtro.Split(',');//converto il filtro in array di stringhe

				else
				{
					StringheDaCercare = new string[1];
					StringheDaCercare[0] = filtro;
				}

				// False means AND. Each term filters the result of the previous term, so a client
				// survives only if every term matches at least one of its ten address or identity
				// fields.
				if (IsORorAND == false)
				{
					foreach(string singolastringa in StringheDaCercare)
					{
						// A fresh list is built for each term, so a term that matches nobody
						// empties the result for all later terms.
						ListaDettagliataXCliente_V2 = new List<StatisticaVenduto>();
						foreach (StatisticaVenduto sv in ListaDettagliataXCliente_V1)
						{
							if (Utility.IsStringRegEx(sv.CodiceCliente, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.DescrizioneCliente, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.CAP, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.Provincia, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.IndirizzoEsteso, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.Citta, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.Comune, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.Regione, singolastringa, rex) ||
								Utility.IsStringRegEx(sv.Nazione, singolastringa, rex) ||  
								Utility.IsStringRegEx(sv.DescrizioneIndirizzo, singolastringa, rex))
							{
								ListaDettagliataXCliente_V2.Add(sv);
							}
						}

						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V2;
					}
					

				}
				else//or
				{
					// OR mode keeps a client if any term matches any of the same ten fields, in a
					// single pass.
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.Where(sv =>
													StringheDaCercare.Any(stringaSingolaDaCercare =>
													  (Utility.IsStringRegEx(sv.CodiceCliente, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.DescrizioneCliente, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.CAP, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.Provincia, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.IndirizzoEsteso, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.Citta, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.Comune, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.Regione, stringaSingolaDaCercare, rex) ||
													  Utility.IsStringRegEx(sv.Nazione, stringaSingolaDaCercare, rex) ||  
													  Utility.IsStringRegEx(sv.DescrizioneIndirizzo, stringaSingolaDaCercare, rex))
													))
													.ToList();
				}
			}

			//filtro x percentuali positive o negative

			if(IsPercentualiPositiveONegative != null && AnnoDiRiferimento == 0)
			{
				// The sign filter runs only when the current year is selected and a sign was
				// requested. Clients with a zero percentage are always removed. True keeps growth
				// above zero, and false keeps growth below zero.
				if (IdMese > 0)
				{
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1
								.Where(x => 
										x.PercentualeMeseAC_AP(IdMese - 1) != 0m && 
										((x.PercentualeMeseAC_AP(IdMese-1) > 0) == (bool)IsPercentualiPositiveONegative) 
								).ToList();
				}
				else
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1
													.Where(x => 
															x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) != 0m && 
															((x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale) > 0) == (bool)IsPercentualiPositiveONegative)
													).ToList();
				
			}
			// dummy only receives the TryParse output; the test checks whether the parse succeeds.
			int dummy;
		
			// If even one remaining code is not an integer, codes are compared as strings.
			// Otherwise they are compared numerically, so "9" sorts before "10" instead of after
			// it.
			bool isCodiceAlfanumerico = ListaDettagliataXCliente_V1.Where(x => !(int.TryParse(x.CodiceCliente, out dummy))).Count() > 0;

			
			// A TipoOrdinamento value without a matching case leaves the list in its filtered
			// order.
			switch (TipoOrdinamento)
			{
				#region Per codice cliente crescente
				case 1:

					// Ties on the client code are broken by CodiceIndirizzoCliente, so a client
					// with several addresses lists them in address order.
					if (isCodiceAlfanumerico == true)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.CodiceCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
					else
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => int.Parse(x.CodiceCliente)).ThenBy(x => x.CodiceIndirizzoCliente).ToList();

					break;
				#endregion
				#region Per ragione sociale crescente
				case 2:
					// Descending name sorting also breaks ties by address code ascending, so rows
					// of one client keep the same internal order in both directions.
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.DescrizioneCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
					break;
				#endregion
				#region Per fatturato crescente
				case 3:
					// The sort key is the same revenue value used by the first filter. An
					// AnnoDiRiferimento other than 0, 1 or 2 matches no branch here, so the list
					// keeps its current order.
					if (IdMese > 0 && AnnoDiRiferimento == 2)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore).ToList();
					else if (IdMese > 0 && AnnoDiRiferimento == 1)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
					else if (IdMese > 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();

					else if (IdMese <= 0 && AnnoDiRiferimento == 2)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
					else if (IdMese <= 0 && AnnoDiRiferimento == 1)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
					else if (IdMese <= 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
					break;
				#endregion
				#region Per percentuale crescente
				case 4:
					// Percentage sorting applies only to the current year. Equal percentages are
					// then ordered by current-year revenue. The range branch is taken only when
					// IdMese is exactly 0.
					if (IdMese > 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1
															.OrderBy(x => x.PercentualeMeseAC_AP(IdMese - 1))
															.ThenBy(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore)
															.ToList();
					else if(IdMese == 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1
															.OrderBy(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale))
															.ThenBy(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
															.ToList();
					break;
				#endregion
				#region Per codice cliente decrescente
				case -1:

					// As in case 1, parsing happens only when every code is numeric, so int.Parse
					// cannot meet a non-numeric code here.
					if (isCodiceAlfanumerico == true)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.CodiceCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
					else
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => int.Parse(x.CodiceCliente)).ThenBy(x => x.CodiceIndirizzoCliente).ToList();

					break;
				#endregion
				#region Per ragione sociale decrescente
				case -2:
					ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.DescrizioneCliente).ThenBy(x => x.CodiceIndirizzoCliente).ToList();
					break;
				#endregion
				#region Per fatturato decrescente
				case -3:
					if (IdMese > 0 && AnnoDiRiferimento == 2)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore).ToList();
					else if (IdMese > 0 && AnnoDiRiferimento == 1)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore).ToList();
					else if (IdMese > 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore).ToList();

					else if (IdMese <= 0 && AnnoDiRiferimento == 2)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
					else if (IdMese <= 0 && AnnoDiRiferimento == 1)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();
					else if (IdMese <= 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1.OrderByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore).ToList();

					break;
				#endregion
				#region Per percentuale decrescente
				case -4:
					// In descending mode both keys are reversed, so among equal percentages the
					// larger revenue comes first.
					if (IdMese > 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1
														.OrderByDescending(x => x.PercentualeMeseAC_AP(IdMese - 1))
														.ThenByDescending(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore)
														.ToList();
					else if(IdMese == 0 && AnnoDiRiferimento == 0)
						ListaDettagliataXCliente_V1 = ListaDettagliataXCliente_V1
														.OrderByDescending(x => x.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale))
														.ThenByDescending(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore)
														.ToList();
					break;
				#endregion
			}

			

			// Totale is computed after all filters, so it covers only the returned clients, and
			// sorting does not change it. The same out-of-range month rule as the first filter
			// applies here, giving 0.
			if (IdMese > 0)
			{
				if (IdMese >= MeseIniziale && IdMese <= MeseFinale)
				{
					if (AnnoDiRiferimento == 2)
						Totale = ListaDettagliataXCliente_V1.Sum(x => x.Anno2Precedente.Fatturato[IdMese - 1].Valore);
					else if (AnnoDiRiferimento == 1)
						Totale = ListaDettagliataXCliente_V1.Sum(x => x.AnnoPrecedente.Fatturato[IdMese - 1].Valore);
					else
						Totale = ListaDettagliataXCliente_V1.Sum(x => x.AnnoCorrente.Fatturato[IdMese - 1].Valore);
				}
				else
					Totale = 0m;
			}
			else
			{
				// For a month range, each client contributes its ValoriTraMesi value for the
				// selected year. For example, clients with 100 and 250 give a Totale of 350.
				if (AnnoDiRiferimento == 2)
					Totale = ListaDettagliataXCliente_V1.Sum(x => x.Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
				else if (AnnoDiRiferimento == 1)
					Totale = ListaDettagliataXCliente_V1.Sum(x => x.AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
				else
					Totale = ListaDettagliataXCliente_V1.Sum(x => x.AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore);
			}


			// The returned list is a different instance from ListaDettagliataXCliente, even when
			// no filter removed anything.
			return ListaDettagliataXCliente_V1;
		}
		#endregion
	}

}
