/*
 * Declares the data-access contract for receivables, customer exposure, commissions, account
 * statements and sales and order statistics, together with the jobs that fill the statistics and
 * administrative tables. Query methods take ParametroRicercaStringa search values, nullable date
 * bounds and a list of Agente, and return entity lists. The table-filling methods return void or
 * an int and take few or no arguments. Sales and order statistics have matching shapes: a read of
 * source movements, an insert of calculated records, and a wide extraction query.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity;

namespace Login.BraneLio.Interface
{

    public interface IAmministrazioneEStatisticheDAL
    {

        List<TipoScadenza> GetTipiScadenza();
        //Esposizione & Scadenze

        List<Scadenza> GetScadenze(ParametroRicercaStringa codiceCliente, ParametroRicercaStringa ragioneSociale, ParametroRicercaStringa codiceInternoCliente,
                                   ParametroRicercaStringa nome, ParametroRicercaStringa cognome,
                                   DateTime? dataDocumentoInizio, DateTime? dataDocumentoFine,
                                   DateTime? dataScadenzaInizio, DateTime? dataScadenzaFine, string codiceTipoScadenza,List<Agente> la);
        /// <summary>
        /// Single-customer lookup by internal code; GetEsposizioni returns the list form for an
        /// agent list.
        /// </summary>
        Esposizione GetEsposizione(string CodiceInternoCliente);
        List<EsposizioneXVisualizzazione> GetEsposizioni(List<Agente> la);
        bool IsClienteInSofferenza(string CodiceInternoCliente);
        //Statistiche
        List<RigaVendutoXStatistica> GetStoricoVendite(string CodiceInternoCliente,string CodiceInternoArticolo,DateTime DataDocumentoIniziale,DateTime DataDocumentoFinale,
                                                       string CodiceIndirizzo, string CodiceColore = null, string CodiceTaglia = null);
        Societa GetSocieta(string CodiceSocietario);
        /// <summary>
        /// Many adjacent parameters share a type (ParametroRicercaStringa, string, bool), so
        /// arguments passed by position in the wrong order still compile. GetStatisticaOrdinato
        /// repeats this list in the same order after its own two leading parameters, so a change
        /// here should be mirrored there to keep both callable the same way. Only
        /// IsGetInfoXUMAlternativa is optional, defaulting to false.
        /// </summary>
        List<StatisticaVenduto> GetStatisticaVendita(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, ParametroRicercaStringa codiceArticoloCliente, 
                                                     ParametroRicercaStringa descrizioneArticoloCliente, ParametroRicercaStringa codice, ParametroRicercaStringa codiceArticoloFornitore, 
                                                     ParametroRicercaStringa barcode, ParametroRicercaStringa codiceInterno, ParametroRicercaStringa descrizione, 
                                                     ParametroRicercaStringa codiceStatoArticolo, ParametroRicercaStringa codiceCategoriaGestione, 
                                                     ParametroRicercaStringa codiceTipoTipologiaArticolo, ParametroRicercaStringa codiceTipoArticolo, 
                                                     ParametroRicercaStringa CodiceEsteso, ParametroRicercaStringa codiceGruppo, ParametroRicercaStringa codiceMarca, 
                                                     int TipoEstrazione, List<Agente> AgentiCoinvolti, ParametroRicercaStringa CodicePuntoVendita, bool IsRecuperaCostoEMargine,
                                                     //nuovi campi per estrazione particolarizzata
                                                     int MeseFinale, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo,
                                                     string codiceNazione,string codiceRegione,string codiceProvincia,string codiceZona,string codiceCategoriaStatistica,string codiceCategoriaAttivita,
                                                     string DaCodiceArticolo,string ACodiceArticolo,string DaCodiceInternoArticolo,string ACodiceInternoArticolo,
                                                     bool IsSoloArticoliPotenzialmenteInPromozione, string CodiceInternoClienteXPromozione, string CodiceIndirizzoClienteXPromozione,
                                                     bool IsGetInfoXUMAlternativa = false
                                                    );
        /// <summary>
        /// Each range is a pair of nullable dates, so either bound can be left open;
        /// StatoProvvigione is a plain string.
        /// </summary>
        List<RigaProvvigione> GetProvvigioni(ParametroRicercaStringa codiceInternoCliente, ParametroRicercaStringa CodiceIndirizzoCliente, DateTime? DataMaturazioneIniziale, DateTime? DataMaturazioneFinale,
                                             DateTime? DataFatturazioneIniziale, DateTime? DataFatturazioneFinale, DateTime? DataLiquidazioneIniziale, DateTime? DataLiquidazioneFinale,
                                             DateTime? DataScadenzaIniziale, DateTime? DataScadenzaFinale, string StatoProvvigione, List<Agente> AgentiCoinvolti);
        /// <summary>
        /// Takes the invoice key as a ChiaveDocumento together with one agent's internal code.
        /// </summary>
        List<RigaProvvigioneDDT> GetRigheDDTFromRigaProvvigione(ChiaveDocumento PKFattura, string CodiceInternoAgente);
        /// <summary>
        /// IsSoloAperteOChiuse is a nullable bool, so callers have three values to choose from;
        /// year and number bounds are independently nullable.
        /// </summary>
        List<RigaEstrattoConto> GetRigheEstrattoConto(Cliente ClienteCorrente, DateTime? DaDataAperturaPartita, DateTime? ADataAperturaPartita,DateTime? DataChiusuraPartita,
                                                      int? DaAnnoPartita, int? DaNumeroPartita, int? AAnnoPartita,int? ANumeroPartita,
                                                      bool? IsSoloAperteOChiuse, List<Agente> AgentiCoinvolti);
        List<CoppiaValori> GetFunzioneAziendale(string codiceFunzAzie);
        //Dati Amministrativi Cliente & Indicatori statistici (da dati amministrativi cliente)
        void PopolaTabellaTotaliFatturatiXClienteAgente(DateTime dataCalcolo,bool isVersioneStatistiche2);
        void PopolaTabellaDatiAmministrativiCliente();
        List<Scadenza> GetScadenzeAperteXCliente(string codiceInternoCliente);
        /// <summary>
        /// Filter flags are plain bools and the geographic and category codes plain strings, all
        /// positional; none has a default.
        /// </summary>
        List<DatiAmministrativiCliente> GetDatiAmministrativiCliente(
                                                  string codiceInternoCliente,
                                                  string codiceIndirizzoCliente,
                                                  string codicePuntoVendita, 
                                                  List<Agente> agentiCoinvolti, 
                                                  bool isSoloConEsposizione, 
                                                  bool isSoloConScadutoODaScadere, 
                                                  bool isSoloClientiBloccati, 
                                                  bool isSoloClientiFuoriFido,
                                                  string codiceNazione,
                                                  string codiceRegione,
                                                  string codiceProvincia,
                                                  string codiceZona,
                                                  string codiceCategoriaStatistica,
                                                  string codiceCategoriaAttivita);
        List<TotaleIncasso> GetIncassiXDatiAmministrativiCliente(string codiceInternoCliente);
        List<IncassoXVisualizzazione> GetIncassiXCliente(string codiceInternoCliente);
        List<IncassoXScadenzaXVisualizzazione> GetIncassiXScadenzeXCliente(string codiceInternoCliente);
        /// <summary>
        /// Deletion is keyed by indicator type and user code, matching the keys used by
        /// GetIndicatoriStatistici and InsertIndicatoreStatistico.
        /// </summary>
        void EliminaIndicatoreStatistico(IndicatoriFunzioniItemType instatTipoIndicatore, string codiceInternoUtente);
        void InsertIndicatoreStatistico(IndicatoreStatistico instat);
        List<IndicatoreStatistico> GetIndicatoriStatistici(string codiceInternoUtente);

        /// <summary>
        /// The capo-area flag is spelled isEstraiSoloCapoareaOAncheAgenti in these two methods and
        /// isEstraiSoloCapoAreaOAncheAgenti in the next two; C# named arguments are case-sensitive,
        /// so callers using names must match each spelling.
        /// </summary>
        List<IndicatoreStatistico> IndicatoriStatisticiDaDatiAmministrativiCliente(AgenteEsternoMyMB agenteEsternoMyMb,bool? isEstraiSoloCapoareaOAncheAgenti);
        List<IndicatoreStatistico> IndicatoriStatisticiDaStatisticheCliente(AgenteEsternoMyMB agenteEsternoMyMb, bool? isEstraiSoloCapoareaOAncheAgenti);
        IndicatoreStatistico IndicatoreStatisticoArticoliInPromozione(AgenteEsternoMyMB agenteEsternoMyMb, bool? isEstraiSoloCapoAreaOAncheAgenti, DateTime dataValidita);
        /// <summary>
        /// dataLimiteInferiore is required, unlike the nullable date bounds of the query methods
        /// above.
        /// </summary>
        IndicatoreStatistico IndicatoreStatisticoClientiSenzaAcquisti(AgenteEsternoMyMB agenteEsternoMyMb, bool? isEstraiSoloCapoAreaOAncheAgenti, DateTime dataLimiteInferiore);


        //Aggiornamento Tabelle Statistiche
        List<MovimentoXStatisticheVendita> GetMovimentiXStatisticheVendita(DateTime? dataInizio,DateTime? dataFine);
        void InsertRecordsStatisticaVendita(List<RecordStatisticaXCalcolo> lrsxc);


        /// <summary>
        /// The two leading parameters distinguish this from GetStatisticaVendita; the remaining
        /// list matches it in order and type.
        /// </summary>
        List<StatisticaVenduto> GetStatisticaOrdinato(TipoQtaXStatisticaOrdinato tipoQtaXStatisticaOrdinato,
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
                                                      int TipoEstrazione,
                                                      List<Agente> AgentiCoinvolti,
                                                      ParametroRicercaStringa CodicePuntoVendita,
                                                      bool IsRecuperaCostoEMargine,
                                                      //nuovi campi per estrazione particolarizzata
                                                      int MeseFinale, bool IsMeseFinaleAnniPrecedentiAlMontante, List<string> ListaCodiciInterniArticolo,
                                                      string codiceNazione, string codiceRegione, string codiceProvincia, string codiceZona, string codiceCategoriaStatistica, string codiceCategoriaAttivita,
                                                      string DaCodiceArticolo, string ACodiceArticolo, string DaCodiceInternoArticolo, string ACodiceInternoArticolo,
                                                      bool IsSoloArticoliPotenzialmenteInPromozione, string CodiceInternoClienteXPromozione, string CodiceIndirizzoClienteXPromozione,
                                                      bool IsGetInfoXUMAlternativa = false
                                                    );

        /// <summary>
        /// codice defaults to null, so the method can be called with no argument.
        /// </summary>
        List<CategoriaStatistica> GetCategorieStatistiche(string codice = null);
        void UpdateRecordEsposizioneCliente(List<EsposizioneEstesa> lee);
        /// <summary>
        /// The same date-kind flag appears here and on InsertRecordsStatisticaOrdinato.
        /// </summary>
        List<MovimentoXStatisticheOrdinato> GetMovimentiXStatisticheOrdinato(DateTime? dataInizio, DateTime? dataFine, bool isDataRegistrazioneODataDiConsegna);
        void InsertRecordsStatisticaOrdinato(List<RecordStatisticaOrdinatoXCalcolo> lrsxc, bool isDataRegistrazioneODataDiConsegna);

        /// <summary>
        /// The table is named by a plain string, so the compiler cannot check that the name exists.
        /// </summary>
        int GetIdRecordMaxStatistica(string nomeTabella);

        //reset nuovi scaduti
        int InsertNuoveScadenzeInTabellaDiInterfaccia();


        /// <summary>
        /// Keyed by a single internal customer code, like GetEsposizione and
        /// GetScadenzeAperteXCliente.
        /// </summary>
        DatiAmministrativiRidottiCliente GetDatiAmministrativiRidottiCliente(string codiceInternoCliente);
    }
}
