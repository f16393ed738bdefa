/*
 * Declares four data-access contracts with no implementation, over types from
 * Login.BraneLio.Entity. ISupervisorDAL reads and writes channels, their locale and currency
 * links, rules, sub-rules, menus, properties, media, locks, entities and sessions. ITicketDAL
 * handles TestataTicket, TestataAllegato and Allegato records and user groups. ITransmittable is a
 * set of six read-write properties. IUtilityDAL gathers user-profile reads, sync events, labels,
 * styles, GUI fields, parameters and tokens. A few members take an untyped dbConnection argument,
 * so a caller can pass in a connection of its own.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using Login.BraneLio.Entity;

namespace Login.BraneLio.Interface
{
    /// <summary>
    /// Channels, platforms and entities are keyed by string ids here. Sub-rules, filters, menus and
    /// sessions use int ids.
    /// </summary>
    public interface ISupervisorDAL
    {
        #region Channel

        /// <summary>
        /// Returns a list even though it takes a single id, so callers must cope with zero or
        /// several channels coming back.
        /// </summary>
        List<Channel> GetChannels(string id);
        void InsertChannel(Channel channel);
        void UpdateChannel(Channel channel);
        void DeleteChannel(string id);
       
        #endregion

        #region LocaleXChannel
        List<LocaleXChannel> GetLocaleXChannels(string id);

        void InsertLocaleXChannel(LocaleXChannel locale);

        void UpdateLocaleXChannel(LocaleXChannel locale);

        /// <summary>
        /// A locale link is addressed by the pair of channel id and locale id, not by one key, so
        /// both must be supplied to delete it.
        /// </summary>
        void DeleteLocaleXChannel(string idChannel, string idLocale);
        #endregion


        #region CurrencyXChannel
        List<CurrencyXChannel> GetCurrencyXChannels(string id);

        void InsertCurrencyXChannel(CurrencyXChannel currency);

        void UpdateCurrencyXChannel(CurrencyXChannel currency);

        /// <summary>
        /// The currency link follows the same two-key addressing as the locale link above.
        /// </summary>
        void DeleteCurrencyXChannel(string idChannel, string idCurrency);
        #endregion

        /// <summary>
        /// Locales and currencies come back as CoppiaStringhe pairs rather than as dedicated entity
        /// types.
        /// </summary>
        List<CoppiaStringhe> GetLocales();

        List<CoppiaStringhe> GetCurrencies();

        #region ColorSchema
        
        List<ColorSchema> GetColorSchema();
        void InsertColorSchema(ColorSchema colorSchema);
        void UpdateColorSchema(ColorSchema colorSchema);
        void DeleteColorSchema(string id);
        #endregion
       

        #region Platform
        List<Platform> GetPlatforms(string id);
        void UpdatePlatform(Platform platform);
        void InsertPlatform(Platform Platform);
        void DeletePlatform(string id);
        #endregion

        #region ChannelRule
        /// <summary>
        /// The dbConnection parameter is typed as object, so the contract does not fix a database
        /// provider. An implementation must cast it to its own connection type to use it.
        /// </summary>
        ChannelRule GetChannelRule(string channelId, string entity_id, object dbConnection);
        List<ChannelRule> GetChannelRules(string channelId, string entityId, object dbConnection);
        /// <summary>
        /// Unlike the update below, insert returns nothing and takes the caller's connection, which
        /// it shares with the two reads above.
        /// </summary>
        void InsertChannelRule(ChannelRule channelRule, object dbConnection);
        int UpdateChannelRule(ChannelRule channelRule);
        #endregion

        #region ChannelSubRule
        List<ChannelSubRule> GetChannelSubRules(string channelId, string entity_id);
        ChannelSubRule GetChannelSubRule(int subRuleId);
        int GetNrSubRulesOfChannel(string channelId, string entityId);
        /// <summary>
        /// Sub-rules are read back by the int id that GetChannelSubRule takes. The meaning of the
        /// int returned here is not fixed by the signature.
        /// </summary>
        int InsertChannelSubRule(ChannelSubRule channelSubRule);
        void UpdateChannelSubRule(ChannelSubRule channelSubRule);
        #endregion

        #region ChannelSubRuleFilter
        List<ChannelSubRuleFilter> GetChannelSubRuleFilters(int subRuleId);

        ChannelSubRuleFilter GetChannelSubRuleFilter(int subRuleFilterId);

        int InsertChannelSubRuleFilter(ChannelSubRuleFilter channelSubRuleFilter);
        int UpdateChannelSubRuleFilter(ChannelSubRuleFilter channelSubRuleFilter);
        #endregion

        #region EntityFilter

        /// <summary>
        /// The nullable entityFilterId lets callers leave that filter out by passing null.
        /// </summary>
        List<EntityFilter> GetEntityFiltersXPlatform(string platformId, string entityId, int? entityFilterId);

        List<ModelFilterSql> GetLevelDetailsXEntityFilter(int entityFilterID);

        List<EntityFilter> GetEntityFiltersXEntityId(string entityId);
       
        #endregion

        #region Item

        /// <summary>
        /// Accepts a complete SQL statement as text and maps the rows to Item objects, so the
        /// caller is responsible for building the statement.
        /// </summary>
        List<Item> ExecuteSqlFilter(string sqlSelectFinale);
        #endregion

       

        #region ChannelProduct
        /// <summary>
        /// Takes a list of channel ids, so products for several channels are fetched in one call.
        /// </summary>
        List<ChannelProduct> GetListaArticoliXChannel(List<string> channelList);
        List<string> GetProductsChannelDelete(string channelId, string productCode);
        /// <summary>
        /// The target table is chosen by the caller through nomeTabella, so the same list can be
        /// written to different tables.
        /// </summary>
        int InsertArticoliXChannel(List<ChannelProduct> listaArticoliXCanale, string nomeTabella);
        #endregion

        #region Menu
        /// <summary>
        /// status is a plain int and must always be given, while menuId is nullable and may be
        /// omitted with null.
        /// </summary>
        List<ChannelMenu> GetMenus(string channelId, string entityId, int status, int? menuId);
        int UpdateMenu(ChannelMenu menu);
        void DeleteMenu(int menuId);
        bool IsMenuEmpty(int menuId);
        int GetNrSubMenuOfMenu(int menuId);
        #endregion

        #region Data
        List<DataPropertyBase> GetExtendedDataPropertiesBase(string channelId, string entityId, string localeId, string uigroupId);

        /// <summary>
        /// The default "DATA" is compiled into each calling site. Changing it here only affects
        /// callers once they are rebuilt.
        /// </summary>
        void InsertDataProperties(List<DataProperty> listaElaborata, string nomeTabella = "DATA");
        
        List<Property> GetPropertyList(string propertyId, string entityId);

        /// <summary>
        /// A call with only two strings binds to the overload above, because uigroupId has no
        /// default. isMandatory may be left out and then is null.
        /// </summary>
        List<Property> GetPropertyList(string channelId, string entityId, string uigroupId, bool? isMandatory = null);

        List<DataProperty> GetExtendedPropertiesFromEntityCodes(string channelId, string entityId, string localId, List<string> entityCodes);

        List<string> GetChannelMediaProperties(string platformId);

        List<DataProperty> GetMediaProperties(string platformId);

        /// <summary>
        /// The caller names the table, as in InsertDataProperties. The nullable status lets that
        /// filter be skipped.
        /// </summary>
        List<DataProperty> GetEntityValuesOfChannels(string nomeTabella, List<string> channelList, string entityId, string property, string locale, int? status);

        #endregion

        #region Property

        List<Property> GetPropertyListOfChannel(string channelId);

        #endregion

        #region Media

        List<Media> GetMedias(string entityId, string entityCode);

        /// <summary>
        /// Each result pairs a MediaFormat with a string, using Tuple rather than a named type.
        /// </summary>
        List<Tuple<MediaFormat, string>> GetPlatformMediaFormats(string platformId);
        

        #endregion

        #region Generic SQL

        /// <summary>
        /// Rows come back as string arrays, so column types are not carried by the result. Callers
        /// must parse values themselves.
        /// </summary>
        List<string[]> ExecuteGenericSql(string sqlSelect);
        int ExecuteCount(string sqlSelectFinale);
        #endregion

        #region Locked Objects

        /// <summary>
        /// A locked object is identified by the pair objectId and objectCode in all three of its
        /// members.
        /// </summary>
        LockedObject GetLockedObject(string objectId, string objectCode);

        void InsertLockedObject(LockedObject lockedObject);

        void DeleteLockedObject(string objectId, string objectCode);
        #endregion

        #region Entity
        /// <summary>
        /// Entity is fully qualified because, inside Login.BraneLio.Interface, the simple name
        /// Entity resolves to the namespace Login.BraneLio.Entity before the using directive is
        /// consulted.
        /// </summary>
        List<Login.BraneLio.Entity.Entity> GetEntities(string entityId, object dbConnection);

        void InsertEntities(List<Login.BraneLio.Entity.Entity> listEntities, object dbConnection);

        void UpdateEntities(List<Login.BraneLio.Entity.Entity> listEntities);

        /// <summary>
        /// Deletion takes only the ids, while insert and update take whole Entity objects.
        /// </summary>
        void DeleteEntities(List<string> listEntitiesId);
        #endregion

        #region Session

        /// <summary>
        /// Insert returns an int, while GetSession takes an int sessionId.
        /// </summary>
        int InsertSession(Session session);
        void UpdateSession(Session session);
        Session GetSession(int sessionId);
        #endregion


        /// <summary>
        /// Takes a table name like the other property methods, and returns its results as
        /// CoppiaStringhe pairs.
        /// </summary>
        List<CoppiaStringhe> GetProductDescriptionMancanti(string channelId, string entityId, string propertyId, string nomeTabella);

    }

   

    /// <summary>
    /// Most members take an IsDefinitivoOProvvisorio flag alongside an int id, so the flag must
    /// always be passed together with the id.
    /// </summary>
    public interface ITicketDAL
    {
        void InsertTestataTicket(TestataTicket e);
        void UpdateTestataTicket(TestataTicket e);
        /// <summary>
        /// Deletion takes the IProvvisorioODefinitivo interface, while insert and update take a
        /// full TestataTicket.
        /// </summary>
        void DeleteTestataTicket(IProvvisorioODefinitivo e);
        int GetNewId(bool IsDefinitivoOProvvisorio);
        /// <summary>
        /// Every parameter is optional, so callers usually supply only the filters they need, by
        /// name. areaTicket defaults to default(AreaTicket), and the other filters default to null
        /// or false.
        /// </summary>
        List<TestataTicket> GetListaTestateTicket(bool IsDefinitivoOProvvisorio = false, int? IdTicketProvvisorio = null, AreaTicket areaTicket = default(AreaTicket), string CodiceTipoTicket = null, int? IdUnivocoTicket = null, string CodiceUtenteApertura = null, DateTime? DataInserimentoInizio = null, DateTime? DataOraInserimentoFine = null, PKEntity PkTicketDefinitivo = null, string CodiceStatoTicket = null, bool? IsChiuso = null, int? IdElaborazioneDocTemporaneo = null, ChiaveDocumento PkDoc = null, DateTime? DataInizioValidita = null, DateTime? DataFineValidita = null, bool? IsNonDaDocumento = null, string StatoElaborazione = null);

    
        void InsertTestataAllegato(TestataAllegato testataAllegato);

        void DeleteTestataAllegato(bool IsDefinitivoOProvvisorio, int Id);

        /// <summary>
        /// Id is nullable, and idElaborazioneBMS is optional with a default of null.
        /// </summary>
        TestataAllegato GetTestataAllegato(bool IsDefinitivoOProvvisorio, int? Id, int? idElaborazioneBMS = null);

        void InsertAllegato(Allegato e);
        void UpdateAllegato(Allegato e);
        /// <summary>
        /// Progressivo defaults to null. The remaining arguments are required.
        /// </summary>
        void DeleteAllegato(bool IsDefinitivoOProvvisorio, int Id, int? Progressivo = null);
        /// <summary>
        /// The last flag is required, so every caller must decide explicitly whether BLOB content
        /// is extracted.
        /// </summary>
        List<Allegato> GetListaAllegati(bool IsDefinitivoOProvvisorio, int Id, int? Progressivo, bool IsEstraiAncheContenutoBLOB);
        List<GruppoUtente> GetListaGruppi(bool? IsSoloAttivi = null, string CodiceCruppo = null, string CodiceInternoUtente = null);

        List<InfoRidotteDocumentoAllegatoTicket> GetListaDocumentiAllegatiXTicket(PKEntity PkRecord, string CodiceInternoUtente, DateTime? DataInizioValidita, DateTime? DataFineValidita, bool? IsPresentiSuClient);

        /// <summary>
        /// The record to leave out is optional and defaults to null.
        /// </summary>
        void UpdateMassivoNoBachecaDefault(PKEntity pkRecordDaEscludere = null);


        void SetElaborazioneTestataTicket(PKEntity ttPkRecord, EsitoInoltro ei);

        /// <summary>
        /// Each result pairs a ticket key with its EsitoInoltro, the same two values
        /// SetElaborazioneTestataTicket takes.
        /// </summary>
        List<Tuple<PKEntity, EsitoInoltro>> GetListaElaborazioniTicketTerminate();

        void SetStatoElaborazioneTestataTicket(PKEntity pkTicket, string statoElaborazione);

        /// <summary>
        /// Takes no arguments and returns an int.
        /// </summary>
        int UpdateClienteSuTicketProvvisoriDaTicketDefinitivi();
    }

    /// <summary>
    /// Implementers must expose all six members with both get and set, since each is declared
    /// read-write.
    /// </summary>
    public interface ITransmittable
    {
        string CodiceSocietario
        {
            get;
            set;
        }
        int IdElaborazione
        {
            get;
            set;
        }
        int ProgressivoElaborazione
        {
            get;
            set;
        }
        InfoInoltroRecord InfoIntoltro
        {
            get;
            set;
        }
        /// <summary>
        /// PKRecord uses the same PKEntity key type that ITicketDAL uses to address ticket records.
        /// </summary>
        PKEntity PKRecord
        {
            get;
            set;
        }
        int CodiceAllegato
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Many profile readers come in overloads that differ only in parameter count: a single NrRiga
    /// returns one value, while NrRigaIniziale and NrRigaFinale return a list.
    /// </summary>
    public interface IUtilityDAL
    {
        DateTime GetToday();
        /// <summary>
        /// Millisecondi presi dall'ultimo aggiornamento degli indici (foto, articoli) dopo la sincronizzazione.
        /// </summary>
        long pTempoIndice { get; set; }
        #region Database Utilities
        /// <summary>
        /// This property is read-only. GetListForeignKeyOfTable and GetElencoTabelle take a schema
        /// name as an argument instead of reading it.
        /// </summary>
        string SchemaName { get; }
        int GetIdElaborazione();
        #endregion

        #region Profili Utente

        /// <summary>
        /// Consente di ottenere dalla tabella DDUTEPROF il contenuto di UTEP_ALFA leggendo il contenuto del campo 
        /// UTEP_MEMO relativa al codice funzione e all'utente ed al nrriga passati
        /// </summary>
        /// <param name="CodiceFunzione"></param>
        /// <param name="CodiceRuolo"></param>
        /// <param name="CodiceUtente"></param>
        /// <param name="NrRiga"></param>
        /// <returns></returns>
        string GetProfiloUtenteCausaleDocumento(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);


        string GetProfiloUtenteStatoTestata(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        /// <summary>
        /// Consente di ottenere dalla tabella DDUTEPROF il contenuto di UTEP_ALFA leggendo il contenuto del campo 
        /// UTEP_MEMO relativa al codice funzione e all'utente ed al nrriga passati
        /// </summary>
        /// <param name="CodiceFunzione"></param>
        /// <param name="CodiceRuolo"></param>
        /// <param name="CodiceUtente"></param>
        /// <param name="NrRiga"></param>
        /// <returns></returns>
        string GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        /// <summary>
        /// The ref argument must be an assigned variable. The method may overwrite it, giving a
        /// second result beside the returned string.
        /// </summary>
        string GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref string tnota_defa);


        string GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        /// <summary>
        /// This overload uses the same ref pattern as GetProfiloUtenteAlfanumerico.
        /// </summary>
        string GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga, ref string tnota_defa);

        int GetProfiloUtenteNumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        string GetProfiloUtentePrinter(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        string GetProfiloUtenteTipiRiga(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        /// <summary>
        /// Returns a single Listino. The overload below returns a list for a row range.
        /// </summary>
        Listino GetProfiloUtenteListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRiga);

        List<Listino> GetProfiloUtenteListino(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale);

       
        /// <summary>
        /// REST -  fa la join con DDUTEPROF, e poi estrae le righe da un minimo e un massimo che diamo noi, accodando stringhe UTEP_MEMO
        /// questo metodo, rispetto a GetProfiloUtenteAlfanumerico, prende anche DEFA sulla UTEP_NURG
        /// </summary>
        /// <param name="CodiceFunzione"></param>
        /// <param name="CodiceRuolo"></param>
        /// <param name="CodiceUtente"></param>
        /// <param name="NrRigaIniziale"></param>
        /// <param name="NrRigaFinale"></param>
        /// <returns></returns>
        List<string> GetProfiloUtenteAlfanumerico(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale);

        List<string> GetProfiloUtenteStatoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale);

        List<string> GetProfiloUtentePrinter(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRigaIniziale, int NrRigaFinale);

        string GetProfiloUtenteTipoArticolo(int CodiceFunzione, string CodiceRuolo, string CodiceUtente, int NrRFiga);
        #endregion

        #region Vettore Campi GUI

        /// <summary>
        /// IsTrovato is passed by ref, so the caller must supply an assigned bool. The method can
        /// set it next to the returned FieldGUI.
        /// </summary>
        FieldGUI GetProfiloUtenteFieldGUI(string IdGUI, string IdField, string CodiceRuolo, string CodiceUtente, ref bool IsTrovato);

        #endregion


        #region Informazioni DB Locale
        string GetCodiceInstallazione();
        #endregion


        #region Estrazione Tabelle e Records

        List<string[]> GetListaFilesToAttach();

        List<string> GetListaTabelleInFile(string FileName);
        List<AgenteEsternoMyMB> GetListaAgentiEsterni(string attivi);
        void UpdateDBInfo();

        #endregion


        #region Eventi di Sincronizzazione

        int SetRecordSincronizzazione(Sincronizzazione s);

        /// <summary>
        /// None of these parameters has a default, so callers pass null for every filter they do
        /// not use. IsSoloUltima is a plain bool and must always be given.
        /// </summary>
        List<Sincronizzazione> GetListaEventiSincronizzazione(TipoEvento TipoSincronizzazione, bool? IsInErrore, int? IdCatalogo, string PathFile, string CodiceAgenteEsterno, string CodiceUtente, DateTime? DaDataInizioEvento, DateTime? ADataInizioEvento, DateTime? DaDataFineEvento, DateTime? ADataFineEvento, string UDID, bool IsSoloUltima);

        #endregion
        #region Backup Profile
        List<Evento> GetEventiBacheca(string entityID);

        void InsertEventoBacheca(Evento evento);

        void UpdateEventoBacheca(Evento evento);

        void DeleteEventoBacheca(Evento evento);
        #endregion

        #region Parametri

        /// <summary>
        /// Ottiene il parametro direttamente dalla tabella DDPARAM
        /// </summary>
        /// <param name="idParametro"></param>
        /// <returns></returns>
        ParametroConfig GetParametroDiretto(string idParametro);

        void SetParametroDiretto(ParametroConfig Parametro);

        /// <summary>
        /// Restituisce la lista di Tipi di Record di Testata che sicuramente mancano nel DB Locale
        /// </summary>
        /// <returns></returns>
        string[] GetElencoArchiviMancanti();

        void SetCampoRicercaClienti();

        void SetClientiModello();

        #endregion

        #region OTCCPRIO Articoli Usati negli ordini
        void UpdateArticoliUsatiInInserimentoOrdini();
        #endregion

        void UpdateArticoliPotenzialmenteInPromozione();
        #region Copia DB Client privata "Di emergenza"
        #region Da Usare solo per le Installazioni dei MyCommerce che hanno SQLite è possibile Ottimismzzare il processo di copia con un datareader
        /// <summary>
        /// The connection string is passed as a separate string, apart from the IAmbiente argument.
        /// </summary>
        int CopiaTabellaConDataReader	(IAmbiente Ambiente,string NomeTabella, string ConnectionStringSQLite,bool IsArchivioUtente,AgenteEsternoMyMB User);
	
        #endregion
        #endregion

        #region GES di TablesRow - componenti GUI di un SwForm.Crud
        /// <summary>
        /// Fields are listed by the IdGUI and IdField pair. Update, delete and insert take a whole
        /// FieldGUI.
        /// </summary>
        List<FieldGUI> GetFieldsOfGUI(string IdGUI, string IdField);

        void UpdateFieldOfGUI(FieldGUI field);

        void DeleteFieldOfGUI(FieldGUI field);

        void InsertFieldOfGUI(FieldGUI field);
        #endregion

        #region RecordMyCache

        void SetRecordCache(RecordMyCache RecordCache);

        /// <summary>
        /// A cache record is keyed by the string Chiave together with a TipoRecordCache, and
        /// DeleteRecordCache uses the same pair.
        /// </summary>
        List<RecordMyCache> GetListaRecordCache(string Chiave, TipoRecordCache TipoChiave);

        void DeleteRecordCache(string Chiave, TipoRecordCache TipoChiave);
        #endregion

        #region Labels


        /// <summary>
        /// Returns a non-generic IDictionary, which is why System.Collections is imported. A call
        /// with one string argument picks this overload over the filtered one below.
        /// </summary>
        IDictionary GetLabels(string CodiceLingua);

        List<MyMBLabel> GetLabels(int? IdLabel, string CodiceLabel, string CodiceLingua, bool? IsDefinitivoOProvvisorio, bool? IsSpecificoOGenerico);

        void InsertLabel(MyMBLabel l);

        void UpdateLabel(MyMBLabel l);

        void DeleteLabel(int IdLabel, string CodiceLingua);

        /// <summary>
        /// Takes a flag rather than a language, so the id does not depend on CodiceLingua, even
        /// though deletion needs both.
        /// </summary>
        int GetNewIDLabel(bool IsSpecificaOGenerico);
        #endregion


        #region Styles

        IDictionary GetLabelsDiBase(string CodiceLingua);

        List<StyleGUI> GetStili(string CodiceStile, TipoCampoGui tc);

        void InsertStile(StyleGUI s);

        void UpdateStile(StyleGUI s);

        /// <summary>
        /// Styles are addressed by CodiceStile together with TipoCampoGui, the same pair GetStili
        /// filters on.
        /// </summary>
        void DeleteStile(string CodiceStile, TipoCampoGui tc);
        #endregion

        #region Gestione Funzioni

        /// <summary>
        /// Passing null, the default, leaves the function filter unset.
        /// </summary>
        List<Funzione> GetListaFunzioni(int? CodiceFunzione = null);

        void InsertFunzione(Funzione f);

        void UpdateFunzione(Funzione f);

        void DeleteFunzione(int CodiceFunzione);

        /// <summary>
        /// The only member in this region that takes an IAmbiente argument.
        /// </summary>
        bool IsFunzioneAbilitataXUtente(IAmbiente Ambiente, int IdFunzione, string CodiceUtente);
        #endregion

        #region ForeignKeys

        List<ForeignKey> GetListForeignKeyOfTable(string SchemaName, string TableName);

        /// <summary>
        /// Takes a ForeignKey obtained from GetListForeignKeyOfTable and returns raw rows as string
        /// arrays.
        /// </summary>
        List<string[]> GetListValuesNotPresent(ForeignKey fk);
        #endregion

        #region Metodi Utilità

        List<string> GetElencoTabelle(string SchemaName);

        List<Societa> GetListaSocieta();

        List<Lingua> GetListaLingue();

        int GetNumeratoreNextVal(string IdNumeratore);

        List<string> GetProfiloUtenteIdFieldsOfGUI(string IdGUI, string CodiceRuolo, string CodiceUtente);

        List<FieldGUI> GetProfiloUtenteFieldsGUI(string IdGUI, string CodiceRuolo, string CodiceUtente);

        List<Gerecord> GetGerecord(string TipoRecord, string ElementoRecord);

        #endregion


        #region Variazioni Massive dalla 3.8

        /// <summary>
        /// All six flags are bool and all are required, so swapping two positional arguments still
        /// compiles. Named arguments keep the mapping explicit.
        /// </summary>
        void SetCampoRicercaArticoli(bool IsUsaOARTIInCalcoloDescrizioneXArticolo, bool IsUsaCARTIInCalcoloDescrizioneXArticolo, bool IsUsaTARTIInCalcoloDescrizioneXArticolo, bool IsUsaCARTI_SLUNGInCalcoloDescrizioneXArticolo, bool IsUsaCARTI_SESTEInCalcoloDescrizioneXArticolo, bool IsUsaTARTI_SESTEInCalcoloDescrizioneXArticolo);
        void TruncateTabella(string NomeTabella);
        void UpdateMyartmagDaMyartmag_e();
        #endregion

        # region Metodi Gestione DBInfo
        
        MyDbInfo GetDbInfo(int dbInfoId);

        void InsertDbInfo(MyDbInfo dbInfo);

        void UpdateDbInfo(MyDbInfo dbInfo);

        void DeleteDbInfo(int dbInfoId);
        #endregion

        /// <summary>
        /// Takes an untyped connection, like the ChannelRule and Entity members, and returns an
        /// int.
        /// </summary>
        int DeleteTabella(string nomeTabella, Object dbConnection);

        #region Data Config Param
        ParametroConfig GetParametroDataConfig(string idParametro);

        void SetParametroDataConfig(ParametroConfig parametro);

        /// <summary>
        /// The caller supplies the id, and the method returns nothing. GetInfoToken and CloseToken
        /// then look the token up by that same int.
        /// </summary>
        void InsertToken(int id, string userId);

        InfoToken GetInfoToken(int id);

        void CloseToken(int tokenId);

        #endregion
        /// <summary>
        /// Takes no arguments and returns a list of strings.
        /// </summary>
        List<string> GetListaUtentiConInterventiNuovi();
    }
}
