/*
 * Describes the shared environment object: connection strings for several database kinds, the
 * current user and company code, database types, logging, platform flags, and one data-access
 * instance per functional area. Every member is a read-write property, so any connection string,
 * flag or DAL can be swapped after the object is built. Code elsewhere reaches the DAL contracts
 * through these properties.
 */
namespace Login.BraneLio.Interface
{
    public interface IAmbiente
    {
        string OracleConnectionString { get; set; }
        string SQLiteConnectionString { get; set; }
        string SQLServerConnectionString { get; set; }
        string DB2ConnectionString { get; set; }
        string MySQLConnectionString { get; set; }
        string ConnectionStringXProduzione { get; set; }
        string SupervisorConnectionString { get; set; }
        string ExternalSchemaMySQL { get; set; }
        string ExternalSchemaSupervisorAPIMySQL { get; set; }
        Login.BraneLio.Entity.Utente UtenteCorrente { get; set; }
        string CodiceSocietario { get; set; }
        int CodiceFunzione { get; set; }
        string UserCulture { get; set; }
        string RuoloSuperUser { get; set; }

        string baseDirectory { get; set; }
        string baseDirectorySupervisorMedia { get; set; }
        /// <summary>
        /// DataBaseType and DataBaseProdType are separate settings of the same enum, so the two can
        /// hold different database kinds.
        /// </summary>
        Login.BraneLio.Entity.DBType DataBaseType { get; set; }
        Login.BraneLio.Entity.DBType DataBaseProdType { get; set; }
        /// <summary>
        /// The flag and the Logger are independent properties, so setting one does not set the
        /// other.
        /// </summary>
        bool isLoggerEnabled { get; set; }
        ILogger Logger { get; set; }
        bool isUnixLikeSystem { get; set; }
        string caratteriXSplit { get; set; }
        string FolderInstance { get; set; }
        bool isForzaInterruzioneDAL { get; set; }
        bool isMyMBXamarinForms { get; set; }
        bool isCreaDocumentiInDB2 { get; set; }

        IArticoloDAL ArticoloDAL { get; set; }
        IListinoDAL ListinoDAL { get; set; }
        ISoggettoDAL SoggettoDAL { get; set; }
        IDocumentoDAL DocumentoDAL { get; set; }        
        IUtilityDAL UtilityDAL { get; set; }
        ILogisticaDAL LogisticaDAL { get; set; }
        IParametriDAL ParametriDAL { get; set; }
        IAmministrazioneEStatisticheDAL AmministrazioneEStatisticheDAL { get; set; }
        IGestionaleDAL GestionaleDAL { get; set; }
        ILicenseDAL LicenseDAL { get; set; }
        IDocumentoTecnicoDAL DocumentoTecnicoDAL { get; set; }
        ITicketDAL TicketDAL { get; set; }
        /// <summary>
        /// These three DALs are declared in Login.BraneLio.Entity.Interface; this file has no using
        /// for that namespace, so they need fully qualified names.
        /// </summary>
        Login.BraneLio.Entity.Interface.IIncassoDAL IncassoDAL { get; set; }
        IAssistenzaTecnicaDAL AssistenzaTecnicaDAL { get; set; }
        IB2CDAL B2CDAL { get; set; }
        ISupervisorDAL SupervisorDAL { get; set; }
        Login.BraneLio.Entity.Interface.IFeatureDAL FeatureDAL { get; set; }
        IPlatform Platform { get; set; }

        Login.BraneLio.Entity.Interface.IObjClassDAL ObjClassDAL { get; set; }
        IStatisticheDAL StatisticheDAL { get; set; }
        Login.BraneLio.Entity.ParametriAmbiente ParametriAmbiente { get; set; }
        Login.BraneLio.Entity.ParametriExtendedSearch ParametriExtendedSearch { get; set; }

        bool AbilitaCambioClienteConPromoApplicata { get; set; }
        /// <summary>
        /// Nullable, so "no price set" can be told apart from a zero price.
        /// </summary>
        decimal? PrezzoUnitarioRigaOrdinePDR { get; set; }
    }
}
