/*
 * Business-layer static helpers for administration and statistics read a statistics end date from
 * configuration, look up a company, and build two views of due items through the data-access
 * objects on IAmbiente. GetScadenzePerCliente fetches filtered due items, drops one excluded type,
 * can keep only overdue or only not-yet-due items, and then sums amounts per customer.
 * GetScadenzeAperteXCliente fetches one customer's open due items and attaches their collections
 * when collections management is enabled. It then flattens them into a display list of header,
 * detail and total rows, one block per due date. No state is kept between calls.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Login;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
#endregion
namespace Login.BraneLio.BLL
{
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Returns the date value of the DATA_CALC_STAT parameter, or today with no time part when
        /// the parameter or its value is null or the lookup throws.
        /// </summary>
        public static DateTime GetDataFinaleCalcoloStatistiche(IAmbiente ambiente)
        {
            try
            {
                return ambiente.UtilityDAL.GetParametroDataConfig("DATA_CALC_STAT")?.dvalo ?? DateTime.Today.Date;
            }
            catch (Exception ex)
            {
                // With no logger the failure goes unrecorded, but today's date is still returned.
                ambiente.Logger?.LogEvent(LevelMessage.ERROR, "GetDataFine", $"{ex} - {ex.StackTrace}");
                return DateTime.Today.Date;
            }
        }

        public static Societa GetSocieta(IAmbiente Ambiente, string CodiceSocietario)
        {
            return Ambiente.AmministrazioneEStatisticheDAL.GetSocieta(CodiceSocietario);
        }

        public static List<ScadenzaRaggruppataXCliente> GetScadenzePerCliente(IAmbiente Ambiente,ParametroRicercaStringa codiceCliente, ParametroRicercaStringa ragioneSociale, ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa nome, ParametroRicercaStringa cognome, DateTime? dataDocumentoInizio,DateTime? dataDocumentoFine,DateTime? dataScadenzaInizio, DateTime? dataScadenzaFine,string codiceTipoScadenza, bool? IsScaduteODaScadere, List<Agente> listaAgenti)
        {
            List<ScadenzaRaggruppataXCliente> ris = new List<ScadenzaRaggruppataXCliente>();

            List<Scadenza> scadenze;

            // Date filters are passed through to the data layer to narrow the result.
            scadenze = Ambiente.AmministrazioneEStatisticheDAL.GetScadenze(codiceCliente, ragioneSociale, codiceInternoCliente, nome, cognome, dataDocumentoInizio, dataDocumentoFine, dataScadenzaInizio, dataScadenzaFine, codiceTipoScadenza, listaAgenti);

          

            // The excluded type code is applied only when set; a null or empty code leaves every
            // item counted.
            if (!string.IsNullOrEmpty(Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare))
            {
                scadenze = scadenze.Where(x => x.CodiceTipoScadenza != Ambiente.ParametriDAL.CodiceTipoScadenzaDaNonContare).ToList();
            }

            // A null flag applies no filter, while true or false keeps only items whose flag
            // matches.
            if (IsScaduteODaScadere != null)
            {
                scadenze = scadenze.Where(x => x.IsScadutaOdaScadere == (bool)IsScaduteODaScadere).ToList();
            }

            // Grouping uses the whole customer identity, so one CodiceCliente with differing name
            // fields gives separate rows. An item flagged true adds to TotaleScaduto and one
            // flagged false adds to TotaleDaScadere; for example, 100 flagged true and 40 flagged
            // false give 100 overdue and 40 to come.
            foreach(var v in scadenze.GroupBy(sca => new {sca.CodiceCliente, sca.CodiceInternoCliente, sca.RagioneSociale, sca.isPersonaFisicaOGiuridica, sca.Nome, sca.Cognome}).Select(g => new { ClienteScad = g.Key, TotaleDaScadere = g.Sum(x => x.IsScadutaOdaScadere == true ? decimal.Zero : x.ImportoScadenza), TotaleScaduto = g.Sum(x => x.IsScadutaOdaScadere == false ? decimal.Zero : x.ImportoScadenza) }))
            {
                ris.Add(new ScadenzaRaggruppataXCliente { 
                    CodiceCliente = v.ClienteScad.CodiceCliente,
                    CodiceInternoCliente = v.ClienteScad.CodiceInternoCliente,
                    RagioneSociale = v.ClienteScad.RagioneSociale,
                    isPersonaFisicaOGiuridica = v.ClienteScad.isPersonaFisicaOGiuridica,
                    Nome = v.ClienteScad.Nome,
                    Cognome = v.ClienteScad.Cognome,
                    TotaleDaScadere = v.TotaleDaScadere,
                    TotaleScaduto = v.TotaleScaduto});
            }

            // Sorting uses CodiceCliente alone, and OrderBy is stable, so ties keep their grouping
            // order.
            return ris.OrderBy(x => x.CodiceCliente).ToList();
        }

        public static List<Scadenza> GetScadenzeAperteXCliente(IAmbiente Ambiente, string codiceInternoCliente,int idIncassoCorrente)
        {
            // Sorting by IDScadenza here sets the order of detail rows within each date block,
            // because GroupBy keeps source order.
            var scadenze = Ambiente.AmministrazioneEStatisticheDAL.GetScadenzeAperteXCliente(codiceInternoCliente).OrderBy(x => x.IDScadenza).ToList();

            bool isAbilitatoGestioneIncassi = GestioneParametri.IsAbilitataGestioneIncassi(Ambiente);
            
            // Evito di fare delle chiamate se non serve
            Dictionary<int, List<IncassoXScadenzaXVisualizzazione>> incassiPerIDscadenza = null;
            // When collections management is off, IncassiXScadenza and ImportoIncassato stay as
            // the data layer returned them.
            if (isAbilitatoGestioneIncassi)
            {
                incassiPerIDscadenza = GetDictionaryIncassiXScadenze(Ambiente, new List<string>() { codiceInternoCliente });
                foreach (Scadenza sca in scadenze)
                {
                    sca.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.ELEMENTO;
                    // With no collections for this ID, TryGetValue leaves the list null, so
                    // ImportoIncassato becomes 0.
                    incassiPerIDscadenza.TryGetValue(sca.IDScadenza, out var incassiLista);
                    sca.IncassiXScadenza = incassiLista;
                    sca.ImportoIncassato = sca.IncassiXScadenza?.Sum(y => y.Importo) ?? 0;
                }
            }

            List<Scadenza> scadenzeFinali = new List<Scadenza>();

            // Each distinct due date, in ascending order, yields a header row, its kept detail
            // rows and an empty total row.
            foreach (var dicScadenze in scadenze.GroupBy(x => x.DataScadenza).Select(g => new { DataScadenza = g.Key, ListaScadenze = g.ToList() }).OrderBy(x => x.DataScadenza))
            {
                Scadenza scadenzaGruppo = new Scadenza();
                scadenzaGruppo.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TESTATA;
                scadenzaGruppo.DataScadenza = dicScadenze.DataScadenza;
                // Null collection lists count as empty, so the header carries every collection of
                // that date.
                scadenzaGruppo.IncassiXScadenza = dicScadenze.ListaScadenze.SelectMany(i => i.IncassiXScadenza ?? new List<IncassoXScadenzaXVisualizzazione>()).ToList();
                scadenzaGruppo.ImportoIncassato = dicScadenze.ListaScadenze.Select(x => x.ImportoIncassato).Sum();
                scadenzaGruppo.ImportoScadenza = dicScadenze.ListaScadenze.Select(x => x.ImportoScadenza).Sum();
                // When an existing collection is being edited, a date block is kept if any of its
                // items already has a line for that collection, even if nothing is left to
                // collect.
                bool mettilo_per_edit = idIncassoCorrente != 0 ? dicScadenze.ListaScadenze.Any(i => i.IncassiXScadenza?.Any(y => y.IdIncasso == idIncassoCorrente) ?? false) : false;
                if (scadenzaGruppo.ImportoResiduoIncassabile != 0 | mettilo_per_edit)
                {
                    scadenzeFinali.Add(scadenzaGruppo);

                    // Prendo solo le scadenze che hanno rischio incasso per permettere la visualizzazione se si è in scrittura.
                    List<Scadenza> listaScadenzeDaAggiungere;
                    // For an edit, fully collected items linked to the current collection stay
                    // visible alongside items still open.
                    if (idIncassoCorrente != 0)
                        listaScadenzeDaAggiungere = dicScadenze.ListaScadenze.Where(i => i.ImportoResiduoIncassabile != 0 || i.IncassiXScadenza?.Any(y => y.IdIncasso == idIncassoCorrente) == true).ToList();
                    else
                        listaScadenzeDaAggiungere = dicScadenze.ListaScadenze.Where(i => i.ImportoResiduoIncassabile != 0).ToList();

                    scadenzeFinali.AddRange(listaScadenzeDaAggiungere);

                    // The total row only marks the end of the block; no amounts are set on it.
                    Scadenza totaleScadenzaGruppo = new Scadenza();
                    totaleScadenzaGruppo.TipoVisualizzazione = (int)TipoVisualizzazioneIncassiDetail.GRUPPO_TOTALE;
                    scadenzeFinali.Add(totaleScadenzaGruppo);
                }
            }

            // The list is empty when the customer has no open items or every date block was
            // filtered out.
            return scadenzeFinali;
        }
    }
}
