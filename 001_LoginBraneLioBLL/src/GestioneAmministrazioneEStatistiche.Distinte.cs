/*
 * Prepares the provisional, unsent distinte for forwarding, records the forwarding state of each
 * one, and sends sales and order statistics queries to one of two data sources.
 * GetDistinteProvvisoriePerInoltroDistinte loads the unsent provisional distinte and puts each
 * pending incasso into its client's distinta. When a client has no distinta, it creates one
 * through CreateDistintaFromListaIncassi. It then reloads the incassi of every distinta, with
 * their scadenze and attachments. SetStatoInoltroDistinta takes the status of each forwarding
 * step, updates the sent flag and the start and end timestamps, and writes them through
 * IncassoDAL. The two private statistics methods read a GestioneParametri flag to choose between
 * StatisticheDAL and AmministrazioneEStatisticheDAL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;


namespace Login.BraneLio.BLL
{
    /// <summary>
    /// Classe con metodi di gestione del dominio Amministrazione e Statistiche
    /// </summary>
    public partial class GestioneAmministrazioneEStatistiche
    {
        /// <summary>
        /// Recupera le distinte "provvisorie" in base ai criteri passati.
        /// Se ci sono incassi da inserire in distinta, crea la distinta per inserirli, oppure se la distinta c'è, tutti gli incassi da inserire devono esserci già inseriti. Quindi poi ricarica gli incassi.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns>Una lista di Distinta se ci sono trovate, altrimenti null</returns>
        public static List<Distinta> GetDistinteProvvisoriePerInoltroDistinte(IAmbiente ambiente)
        {
            List<Distinta> distinte = new List<Distinta>();

            // Only distinte that are both provisional and not yet sent are loaded, with idDistinta
            // left null instead of a specific id; this list is the one that is extended and
            // returned.
            distinte = ambiente.IncassoDAL.GetDistinte(
                isDefinitivoOProvvisorio: false,
                isSpedita: false,
                idDistinta: null);

            // idDistinta 0 picks the provisional, unsent incassi that have no distinta yet; these
            // are the ones the grouping below places.
            List<Incasso> incassiToInsertInDistinta = ambiente.IncassoDAL.GetIncassi(
                isDefinitivoOProvvisorio: false,
                idIncasso: null,
                idDistinta: 0,
                isSpedito: false,
                idElaborazioneBMS: null,
                dataOraRegistrazioneIniziale: null,
                dataOraRegistrazioneFinale: null);

            //Se ci sono incassi da inserire in distinta, crea la distinta per inserirli, oppure se la distinta c'è, tutti gli incassi da inserire devono esserci già inseriti.
            //Quindi poi ricarica gli incassi
            if (incassiToInsertInDistinta != null && incassiToInsertInDistinta.Any())
            {
                // Grouping by client gives each client at most one target distinta per call. For
                // example, three pending incassi for client A and one for client B make two
                // groups, so there are at most two updates or creations.
                foreach (var group in incassiToInsertInDistinta.GroupBy(i => i.CodiceInternoCliente))
                {
                    string codiceInternoCliente = group.Key;
                    // The group is copied to a List because both UpdateIncassi and
                    // CreateDistintaFromListaIncassi take a List<Incasso>.
                    List<Incasso> incassiXCliente = group.ToList();

                    // If several loaded distinte share the client code, FirstOrDefault takes the
                    // first one in the order GetDistinte returned. Newly created distinte join the
                    // same list, but each client key forms only one group, so it is never looked
                    // up again.
                    Distinta distintaXCliente = distinte.FirstOrDefault(i => i.CodiceInternoCliente == codiceInternoCliente);
                    if (distintaXCliente != null)
                    {
                        // ToList runs the deferred Select at this point, so every incasso has
                        // IdDistinta set before UpdateIncassi persists them.
                        incassiXCliente = incassiXCliente.Select(i => { i.IdDistinta = distintaXCliente.IdElaborazione; return i; }).ToList();
                        // Persisting the new IdDistinta lets the reload below find these incassi,
                        // because it queries by distinta id.
                        ambiente.IncassoDAL.UpdateIncassi(incassiXCliente);
                    }
                    else
                    {
                        // The insert of the new distinta and the update of its incassi both happen
                        // inside CreateDistintaFromListaIncassi. Adding the distinta to the list
                        // here means the loop below also loads its details.
                        Distinta distintaToInsert = GestioneAmministrazioneEStatistiche.CreateDistintaFromListaIncassi(ambiente, codiceInternoCliente, incassiXCliente);
                        distinte.Add(distintaToInsert);
                    }
                }
            }

            //recupero incassi/scadenze/allegati
            foreach (var distinta in distinte)
            {
                // Incassi are read again from storage by distinta id instead of being reused from
                // the groups. This covers both the incassi just assigned and those already in the
                // distinta, and the result replaces any Incassi list the distinta carried before.
                List<Incasso> incassi = ambiente.IncassoDAL.GetIncassi(
                    isDefinitivoOProvvisorio: false,
                    idIncasso: null,
                    idDistinta: distinta.IdElaborazione,
                    isSpedito: false,
                    idElaborazioneBMS: null,
                    dataOraRegistrazioneIniziale: null,
                    dataOraRegistrazioneFinale: null);

                foreach (var incasso in incassi)
                {

                    // Scadenze and the attachment header are fetched one incasso at a time. Each
                    // incasso costs two DAL calls, plus a third when an attachment header exists.
                    List<ScadenzaXIncasso> scadenze = ambiente.IncassoDAL.GetScadenzeXincasso(
                            isDefinitivoOProvvisorio: false,
                            idIncasso: incasso.IdElaborazione);

                    incasso.ScadenzeXIncasso = scadenze;


                    // The attachment header is looked up by the incasso's CodiceAllegato. The
                    // attachment list is read only when the header is found.
                    TestataAllegato testataAllegato = ambiente.TicketDAL.GetTestataAllegato(
                            IsDefinitivoOProvvisorio: false,
                            Id: incasso.CodiceAllegato,
                            idElaborazioneBMS: null);
                    if (testataAllegato != null)
                    {
                        // IsEstraiAncheContenutoBLOB true loads the binary content of each attachment so it can be
                        // converted just below.
                        List<Allegato> allegati = ambiente.TicketDAL.GetListaAllegati(
                            IsDefinitivoOProvvisorio: false,
                            Id: incasso.CodiceAllegato,
                            Progressivo: null,
                            IsEstraiAncheContenutoBLOB: true);
                        // Each Blob is encoded as Base64 into BlobToString and then cleared, so
                        // only the text form travels with the returned objects. For example, the
                        // bytes 1, 2, 3 become "AQID", and a null Blob gives a null BlobToString.
                        allegati = allegati.Select(x =>
                            {
                                x.BlobToString = x.Blob != null ? Convert.ToBase64String(x.Blob) : null;
                                x.Blob = null;
                                return x;
                            }).ToList();
                        testataAllegato.Allegati = allegati;
                    }

                    // This is assigned even when the header lookup returned null, so such an
                    // incasso carries a null TestataAllegato.
                    incasso.TestataAllegato = testataAllegato;

                }

                // The reloaded incassi are assigned last, so the returned distinte hold incassi
                // whose scadenze and attachments are already filled in.
                distinta.Incassi = incassi;

            }

            // The list contains the distinte GetDistinte returned, followed by any created during
            // this call.
            return distinte;
        }


        /// <summary>
        /// Crea una distinta da una lista di incassi.
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="codiceInternoCliente"></param>
        /// <param name="incassi"></param>
        /// <returns></returns>
        public static Distinta CreateDistintaFromListaIncassi(IAmbiente ambiente, string codiceInternoCliente, List<Incasso> incassi)
        {
            // The id is drawn from the ODIST numerator before the insert, so the same value can be
            // stamped on the incassi afterwards. The distinta starts provisional and unsent, with
            // an empty InfoInoltroRecord that SetStatoInoltroDistinta fills in later. Its two
            // timestamps come from separate DateTime.Now reads.
            Distinta distinta = new Distinta()
            {
                CodiceInternoCliente = codiceInternoCliente,
                Incassi = incassi,
                CodiceSocietario = ambiente.CodiceSocietario,
                CodiceInternoUtente = ambiente.UtenteCorrente.CodiceInterno,
                IdElaborazione = ambiente.UtilityDAL.GetNumeratoreNextVal("ODIST"),
                IsDefinitivoOProvvisorio = false, //E' una distinta provvisoria, ma già in inserimento
                IsSpedito = false,
                InfoIntoltro = new InfoInoltroRecord(),
                DataInserimento = DateTime.Now,
                DataOraUltimoAggiornamento = DateTime.Now,
            };

            // The distinta is inserted before the incassi are updated, so its row already exists
            // by the time the incassi carry its IdElaborazione.
            ambiente.IncassoDAL.InsertDistinta(distinta);

             // ToList forces the IdDistinta assignment, and UpdateIncassi then persists it. The
             // local variable is rebound to the new list, while distinta.Incassi still refers to
             // the list that was passed in.
             incassi = incassi.Select(i => { i.IdDistinta = distinta.IdElaborazione; return i; }).ToList();
             ambiente.IncassoDAL.UpdateIncassi(incassi);

            return distinta;
        }

        /// <summary>
        /// Aggiorna lo stato del record Distinta in base agli argomenti passati
        /// </summary>
        /// <param name="ambiente"></param>
        /// <param name="distinta"></param>
        /// <param name="stato"></param>
        /// <param name="isAnnullato"></param>
        /// <param name="isErrore"></param>
        /// <param name="messaggioErrore"></param>
        /// <param name="idElaborazioneBMS"></param>
        public static void SetStatoInoltroDistinta(IAmbiente ambiente, Distinta distinta, int stato, bool isAnnullato, bool isErrore, string messaggioErrore, int idElaborazioneBMS, int progressivoElaborazioneBMS)
        {
            // IsSpedito is true only when stato is 99 and the step is neither cancelled nor in
            // error. For example, stato 99 with isErrore true gives false, and any other stato
            // also gives false, so a resend with stato 0 clears the flag.
            distinta.IsSpedito = (stato == 99 && !isAnnullato && !isErrore); //Se lo stato è ultimato, non è annullato e non è in errore allora setto la distinta come spedita

            // InfoIntoltro must already be set, because these assignments dereference it. Distinte
            // made by CreateDistintaFromListaIncassi receive an empty InfoInoltroRecord for this
            // reason.
            distinta.InfoIntoltro.Stato = stato;
            distinta.InfoIntoltro.IsAnnullato = isAnnullato;
            distinta.InfoIntoltro.IsErrore = isErrore;
            distinta.InfoIntoltro.MessaggioErrore = messaggioErrore;
            distinta.InfoIntoltro.IdElaborazioneBMS = idElaborazioneBMS;
            // The caller's values are copied unconditionally first; the stato branches below may
            // then override the BMS ids and the timestamps.
            distinta.InfoIntoltro.ProgressivoElaborazioneBMS = progressivoElaborazioneBMS;
            //Set a null in caso di riinvio
            if (stato == 0)
            {
                // For stato 0, the BMS ids just copied are overwritten with 0 and both timestamps
                // are cleared, whatever the caller passed. For example, idElaborazioneBMS 42 with
                // stato 0 stores 0.
                distinta.InfoIntoltro.IdElaborazioneBMS = 0;
                distinta.InfoIntoltro.ProgressivoElaborazioneBMS = 0;
                distinta.InfoIntoltro.Inizio = null;
                distinta.InfoIntoltro.Fine = null;
            }
            else if (stato == 10) //quando andiamo da stato zero a 10, significa che è iniziata l'elaborazione BMS, quindi scrivo l'ora di inizio
            {
                // Only Inizio is set here; Fine keeps the value it already had.
                distinta.InfoIntoltro.Inizio = DateTime.Now;
            }
            else
            {
                // Every stato other than 0 and 10, including 99 and the error outcomes, stamps
                // Fine with the current time. Each later call with such a stato moves Fine again.
                distinta.InfoIntoltro.Fine = DateTime.Now;
            }

            // Only the id, the sent flag and the InfoIntoltro record are passed on, so these are
            // the values this method persists.
            ambiente.IncassoDAL.SetStatoInoltroDistinta(distinta.IdElaborazione, distinta.IsSpedito, distinta.InfoIntoltro);
        }

        /// <summary>
        /// Torna la tabella statistica
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        private static List<StatisticaVenduto> GetStatisticaVendita(
            IAmbiente ambiente,
            ParametroRicercaStringa codiceInternoCliente,
            ParametroRicercaStringa CodiceIndirizzoCliente,
            ParametroRicercaStringa codiceArticoloCliente,
            ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice,
            ParametroRicercaStringa codiceArticoloFornitore,
            ParametroRicercaStringa barcode,
            ParametroRicercaStringa codiceInternoArticolo,
            ParametroRicercaStringa codiceGruppoArticolo,
            ParametroRicercaStringa codiceMarcaArticolo,
            ParametroRicercaStringa codiceInterno,
            ParametroRicercaStringa descrizione,
            ParametroRicercaStringa codiceStatoArticolo,
            ParametroRicercaStringa codiceCategoriaGestione,
            ParametroRicercaStringa codiceTipoTipologiaArticolo,
            ParametroRicercaStringa codiceTipoArticolo,
            ParametroRicercaStringa CodiceEsteso,
            ParametroRicercaStringa codiceGruppo,
            ParametroRicercaStringa codiceMarca,
            int MeseIniziale,
            int MeseFinale,
            List<Agente> AgentiCoinvolti,
            ParametroRicercaStringa CodicePuntoVendita,
            bool IsRecuperaCostoEMargine,
            int tipoEstrazione,
            int annoFinale,
            bool isMeseFinaleAnniPrecedentiAlMontante,
            bool isGetInfoXUmAlternativa,
            List<string> ListaCodiciInterniArticolo,
            string codiceNazione,
            string codiceRegione,
            string codiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita
            )
        {
            List<StatisticaVenduto> lstStatisticheVendita = new List<StatisticaVenduto>();

            // The V2 source receives plain strings: each ParametroRicercaStringa is reduced by
            // GetValoreXTipoRicercaUguale, and the ?. operator passes null when the parameter
            // itself is null. In this method the V2 article filters come from
            // codiceInternoArticolo, codiceGruppoArticolo and codiceMarcaArticolo.
            if (GestioneParametri.IsGestioneStatisticheVenditaV2(ambiente))
            {
                lstStatisticheVendita = ambiente.StatisticheDAL.GetStatisticaVendita(
                    codiceInternoCliente: codiceInternoCliente?.GetValoreXTipoRicercaUguale(),
                    codiceIndirizzoCliente: CodiceIndirizzoCliente?.GetValoreXTipoRicercaUguale(),
                    codiceNazioneIndirizzoCliente: codiceNazione,
                    codiceRegioneIndirizzoCliente: codiceRegione,
                    codiceProvinciaIndirizzoCliente: codiceProvincia,
                    codiceZonaIndirizzoCliente: codiceZona,
                    codiceCategoriaStatisticaCliente: codiceCategoriaStatistica,
                    codiceCategoriaAttivitaCliente: codiceCategoriaAttivita,
                    codiceInternoArticolo: codiceInternoArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceStatoArticolo: codiceStatoArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceGruppoArticolo: codiceGruppoArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceMarcaArticolo: codiceMarcaArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceTipoTipologiaArticolo: codiceTipoTipologiaArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceTipoArticolo: codiceTipoArticolo?.GetValoreXTipoRicercaUguale(),
                    codicePuntoVendita: CodicePuntoVendita?.GetValoreXTipoRicercaUguale(),
                    listaAgenti: AgentiCoinvolti,
                    tipoEstrazione: tipoEstrazione,
                    isRecuperaCostoEMargine: IsRecuperaCostoEMargine,
                    annoFinale: annoFinale,
                    meseFinale: MeseFinale,
                    isMeseFinaleAnniPrecedentiAlMontante: isMeseFinaleAnniPrecedentiAlMontante,
                    isGetInfoXUmAlternativa: isGetInfoXUmAlternativa);
            }
            else
            {
                // The older source receives the search parameter objects as they are, along with
                // the code list.
                lstStatisticheVendita = ambiente.AmministrazioneEStatisticheDAL.GetStatisticaVendita(
                    codiceInternoCliente: codiceInternoCliente,
                    CodiceIndirizzoCliente: CodiceIndirizzoCliente,
                    codiceArticoloCliente: codiceArticoloCliente,
                    descrizioneArticoloCliente: descrizioneArticoloCliente,
                    codice: codice,
                    codiceArticoloFornitore: codiceArticoloFornitore,
                    barcode: barcode,
                    codiceInterno: codiceInterno,
                    descrizione: descrizione,
                    codiceStatoArticolo: codiceStatoArticolo,
                    codiceCategoriaGestione: codiceCategoriaGestione,
                    codiceTipoTipologiaArticolo: codiceTipoTipologiaArticolo,
                    codiceTipoArticolo: codiceTipoArticolo,
                    CodiceEsteso: CodiceEsteso,
                    codiceGruppo: codiceGruppo,
                    codiceMarca: codiceMarca,
                    TipoEstrazione: tipoEstrazione,
                    AgentiCoinvolti: AgentiCoinvolti,
                    CodicePuntoVendita: CodicePuntoVendita,
                    IsRecuperaCostoEMargine: IsRecuperaCostoEMargine,
                    MeseFinale: MeseFinale,
                    IsMeseFinaleAnniPrecedentiAlMontante: isMeseFinaleAnniPrecedentiAlMontante,
                    ListaCodiciInterniArticolo: ListaCodiciInterniArticolo,
                    codiceNazione: codiceNazione,
                    codiceRegione: codiceRegione,
                    codiceProvincia: codiceProvincia,
                    codiceZona: codiceZona,
                    codiceCategoriaStatistica: codiceCategoriaStatistica,
                    codiceCategoriaAttivita: codiceCategoriaAttivita,
                    DaCodiceArticolo: null,
                    ACodiceArticolo: null,
                    DaCodiceInternoArticolo: null,
                    ACodiceInternoArticolo: null,
                    IsSoloArticoliPotenzialmenteInPromozione: false,
                    CodiceInternoClienteXPromozione: null,
                    CodiceIndirizzoClienteXPromozione: null,
                    IsGetInfoXUMAlternativa: isGetInfoXUmAlternativa);
            }


            // The result of whichever DAL was chosen is returned unchanged. In the older branch,
            // the code range filters and the promotion filters are fixed to null and false, so
            // callers of this method cannot set them.
            return lstStatisticheVendita;
        }

        /// <summary>
        /// Torna la tabella statistica
        /// </summary>
        /// <param name="ambiente"></param>
        /// <returns></returns>
        private static List<StatisticaVenduto> GetStatisticaOrdinato(
            IAmbiente ambiente,
            TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato,
            bool isDataRegistrazioneODataConsegna,

            ParametroRicercaStringa codiceInternoCliente,
            ParametroRicercaStringa CodiceIndirizzoCliente,
            ParametroRicercaStringa codiceArticoloCliente,
            ParametroRicercaStringa descrizioneArticoloCliente,
            ParametroRicercaStringa codice,
            ParametroRicercaStringa codiceArticoloFornitore,
            ParametroRicercaStringa barcode,
            ParametroRicercaStringa codiceInterno,
            ParametroRicercaStringa descrizione,
            ParametroRicercaStringa codiceStatoArticolo,
            ParametroRicercaStringa codiceCategoriaGestione,
            ParametroRicercaStringa codiceTipoTipologiaArticolo,
            ParametroRicercaStringa codiceTipoArticolo,
            ParametroRicercaStringa CodiceEsteso,
            ParametroRicercaStringa codiceGruppo,
            ParametroRicercaStringa codiceMarca,
            int MeseIniziale,
            int MeseFinale,
            List<Agente> AgentiCoinvolti,
            ParametroRicercaStringa CodicePuntoVendita,
            bool IsRecuperaCostoEMargine,
            bool IsMeseFinaleAnniPrecedentiAlMontante,
            List<String> ListaCodiciInterniArticolo,
            string codiceNazione,
            string codiceRegione,
            string codiceProvincia,
            string codiceZona,
            string codiceCategoriaStatistica,
            string codiceCategoriaAttivita,
            int tipoEstrazione,
            int annoFinale,
            bool isGetInfoXUmAlternativa
            )
        {
            List<StatisticaVenduto> lstStatisticheOrdinato = new List<StatisticaVenduto>();

            // As in GetStatisticaVendita, the V2 source receives strings from
            // GetValoreXTipoRicercaUguale, or null when a parameter is null. Here the V2 article
            // filters come from codiceInterno, codiceGruppo and codiceMarca, the only parameters
            // of that kind this method has.
            if (GestioneParametri.IsGestioneStatisticheOrdinatoV2(ambiente))
            {
                // The V2 call also receives tipoQtaXStatisticaOrdinato and the choice between
                // registration date and delivery date, as the older source does.
                lstStatisticheOrdinato = ambiente.StatisticheDAL.GetStatisticaOrdinato(
                    tipoQtaXStatisticaOrdinato: tipoQtaXStatisticaOrdinato,
                    isDataRegistrazioneODataDiConsegna: isDataRegistrazioneODataConsegna,
                    codiceInternoCliente: codiceInternoCliente?.GetValoreXTipoRicercaUguale(),
                    codiceIndirizzoCliente: CodiceIndirizzoCliente?.GetValoreXTipoRicercaUguale(),
                    codiceNazioneIndirizzoCliente: codiceNazione,
                    codiceRegioneIndirizzoCliente: codiceRegione,
                    codiceProvinciaIndirizzoCliente: codiceProvincia,
                    codiceZonaIndirizzoCliente: codiceZona,
                    codiceCategoriaStatisticaCliente: codiceCategoriaStatistica,
                    codiceCategoriaAttivitaCliente: codiceCategoriaAttivita,
                    codiceInternoArticolo: codiceInterno?.GetValoreXTipoRicercaUguale(),
                    codiceStatoArticolo: codiceStatoArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceGruppoArticolo: codiceGruppo?.GetValoreXTipoRicercaUguale(),
                    codiceMarcaArticolo: codiceMarca?.GetValoreXTipoRicercaUguale(),
                    codiceTipoTipologiaArticolo: codiceTipoTipologiaArticolo?.GetValoreXTipoRicercaUguale(),
                    codiceTipoArticolo: codiceTipoArticolo?.GetValoreXTipoRicercaUguale(),
                    codicePuntoVendita: CodicePuntoVendita?.GetValoreXTipoRicercaUguale(),
                    listaAgenti: AgentiCoinvolti,
                    tipoEstrazione: tipoEstrazione,
                    isRecuperaCostoEMargine: IsRecuperaCostoEMargine,
                    annoFinale: annoFinale,
                    meseFinale: MeseFinale,
                    isMeseFinaleAnniPrecedentiAlMontante: IsMeseFinaleAnniPrecedentiAlMontante,
                    isGetInfoXUmAlternativa: isGetInfoXUmAlternativa);
            }
            else
            {
                // The older order source also receives the quantity type and the choice between
                // registration date and delivery date.
                lstStatisticheOrdinato = ambiente.AmministrazioneEStatisticheDAL.GetStatisticaOrdinato(
                    tipoQtaXStatisticaOrdinato: tipoQtaXStatisticaOrdinato,
                    isDataRegistrazioneODataConsegna: isDataRegistrazioneODataConsegna,
                    codiceInternoCliente: codiceInternoCliente,
                    CodiceIndirizzoCliente: CodiceIndirizzoCliente,
                    codiceArticoloCliente: codiceArticoloCliente,
                    descrizioneArticoloCliente: descrizioneArticoloCliente,
                    codice: codice,
                    codiceArticoloFornitore: codiceArticoloFornitore,
                    barcode: barcode,
                    codiceInterno: codiceInterno,
                    descrizione: descrizione,
                    codiceStatoArticolo: codiceStatoArticolo,
                    codiceCategoriaGestione: codiceCategoriaGestione,
                    codiceTipoTipologiaArticolo: codiceTipoTipologiaArticolo,
                    codiceTipoArticolo: codiceTipoArticolo,
                    CodiceEsteso: CodiceEsteso,
                    codiceGruppo: codiceGruppo,
                    codiceMarca: codiceMarca,
                    TipoEstrazione: tipoEstrazione,
                    AgentiCoinvolti: AgentiCoinvolti,
                    CodicePuntoVendita: CodicePuntoVendita,
                    IsRecuperaCostoEMargine: IsRecuperaCostoEMargine,
                    MeseFinale: MeseFinale,
                    IsMeseFinaleAnniPrecedentiAlMontante: IsMeseFinaleAnniPrecedentiAlMontante,
                    ListaCodiciInterniArticolo: ListaCodiciInterniArticolo,
                    codiceNazione: codiceNazione,
                    codiceRegione: codiceRegione,
                    codiceProvincia: codiceProvincia,
                    codiceZona: codiceZona,
                    codiceCategoriaStatistica: codiceCategoriaStatistica,
                    codiceCategoriaAttivita: codiceCategoriaAttivita,
                    DaCodiceArticolo: null,
                    ACodiceArticolo: null,
                    DaCodiceInternoArticolo: null,
                    ACodiceInternoArticolo: null,
                    IsSoloArticoliPotenzialmenteInPromozione: false,
                    CodiceInternoClienteXPromozione: null,
                    CodiceIndirizzoClienteXPromozione: null,
                    IsGetInfoXUMAlternativa: isGetInfoXUmAlternativa);
            }


            // The result is returned as the DAL produced it. The older branch fixes the code range
            // and promotion filters to null and false, just as in GetStatisticaVendita.
            return lstStatisticheOrdinato;
        }
    }
}
