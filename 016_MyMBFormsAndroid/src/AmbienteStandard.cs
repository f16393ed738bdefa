/*
 * Describes the runtime environment for the Android app. Most settings return fixed values, and
 * their setters either ignore writes or throw. File paths are built lazily in a chain:
 * SQLiteConnectionString reads FileDBSqlite, which reads baseDirectory, which on first read
 * creates the instance folder and its image subfolders under the platform documents directory.
 * Platform and FolderInstance must be set before that first read, because the resulting path is
 * cached. The DAL references and the other auto-properties are plain slots that callers fill.
 */
using System;
using System.IO;
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Interface;
using Login.BraneLio.Utility;

namespace MyMBForms_Android
{
    public class AmbienteStandard : IAmbiente
    {
        /// <summary>
        /// Starts as a LoggerSqlite instance; the Logger setter can replace it.
        /// </summary>
        private ILogger _logger = new LoggerSqlite();
        private string _baseDirectory = "";
        public string ConnectionStringOracleBMS { get => ""; set { } }

        //Impostare Connessione a SQLite
        public string SQLiteConnectionString { get => "Data Source=" + FileDBSqlite + ";Version=3"; set { } }

        // Imposta Connessione a SQLServer
        public string SQLServerConnectionString { get => @""; set { } }



        // Impostare Connessione a MySQL
        public string MySQLConnectionString { get => ""; set { } }

        public string OracleConnectionString { get => ""; set { } }

        public string ConnectionStringXProduzione { get => ""; set { } }

        //Impostare la directory dell'applicazione in maniera fissa
        public string baseDirectory
        {
            get
            {
                // An empty cache means this is the first read. After it, the stored path never
                // changes, even if FolderInstance or Platform are later changed. A null Platform
                // throws here. An empty FolderInstance makes Path.Combine return docsDir
                // unchanged, so the documents directory itself becomes the base.
                if (string.IsNullOrEmpty(_baseDirectory))
                {
                    var docsDir = Platform.DocsDir();
                    // Directory.CreateDirectory leaves existing folders as they are, so this
                    // succeeds on every app start, not only the first.
                    var dir = Directory.CreateDirectory(Path.Combine(docsDir, FolderInstance));
                    Directory.CreateDirectory(Path.Combine(docsDir, FolderInstance, "logo_img"));
                    Directory.CreateDirectory(Path.Combine(docsDir, FolderInstance, "articoli_img"));
                    _baseDirectory = dir.FullName;
                }
                // Runs on every read, not only the first.
                Console.WriteLine("BASE DIRECTORY: "+_baseDirectory);
                return _baseDirectory;
            }
            // Assigned values are discarded, so the path comes only from the getter.
            set { }
        }

        //Impostare l'utente corrente
        public Utente UtenteCorrente { get; set; }


        //Impostare il codice societario
        public string CodiceSocietario
        {
            get; set;
        }



        //Impostare il codice funzione per le commesse
        public int CodiceFunzione { get => 9101; set { } }

        
        //Impostare la cultura
        public string UserCulture
        {
            get; set;
        }

        //Imposta il ruolo super user
        public string RuoloSuperUser
        {
            // Always returns this fixed role string; writes are ignored.
            get => "XXX";
            set { }
        }



        public bool isLoggerEnabled
        {
            get => true;
            // Writes throw, unlike the properties above whose setters silently ignore values.
            set { throw new Exception("Operazione non permessa"); }
        }

        public ILogger Logger
        {
            get => _logger;
            set { _logger = value; }
        }

        public bool isUnixLikeSystem
        {
            get => true;
            set { throw new Exception("Operazione non permessa"); }
        }

        /// <summary>
        /// Fixed two-character separator; assigning any value throws.
        /// </summary>
        public string caratteriXSplit { get => "§§"; set => throw new Exception("Operazione non permessa"); }

        public DBType DataBaseType
        {
            get
            {
                // The local database is always SQLite, while DataBaseProdType below always reports
                // Oracle.
                return DBType.SQLiteType;
            }
            set { throw new Exception("Operazione non permessa"); }
        }

        public DBType DataBaseProdType
        {
            get
            {
                return DBType.OracleType;
            }
            set { throw new Exception("Operazione non permessa"); }
        }

        /// <summary>
        /// A public field, so code can change the folder without going through FolderInstance.
        /// Either way, it only matters before baseDirectory is first read.
        /// </summary>
        public string _folderInstanceDefault = "";
        public string FolderInstance
        {
            get => _folderInstanceDefault;
            set { _folderInstanceDefault = value; }
        }

        public bool isForzaInterruzioneDAL { get; set; }

        public bool isMyMBXamarinForms { get => true; set => throw new Exception("Operazione non permessa"); }

        public IArticoloDAL ArticoloDAL { get; set; }

        public IListinoDAL ListinoDAL { get; set; }

        public ISoggettoDAL SoggettoDAL { get; set; }

        public IDocumentoDAL DocumentoDAL { get; set; }

        public IUtilityDAL UtilityDAL { get; set; }

        public ILogisticaDAL LogisticaDAL { get; set; }

        public IParametriDAL ParametriDAL { get; set; }

        public IAmministrazioneEStatisticheDAL AmministrazioneEStatisticheDAL { get; set; }

        public IGestionaleDAL GestionaleDAL { get; set; }

        public ILicenseDAL LicenseDAL { get; set; }

        public IDocumentoTecnicoDAL DocumentoTecnicoDAL { get; set; }

        public ITicketDAL TicketDAL { get; set; }

        public IIncassoDAL IncassoDAL { get; set; }

        public IObjClassDAL ObjClassDAL { get; set; }
        public IPlatform Platform { get; set; }

        public IAssistenzaTecnicaDAL AssistenzaTecnicaDAL { get; set; }
        /// <summary>
        /// Cache for the database path; there is no setter, so it is only filled from
        /// baseDirectory.
        /// </summary>
        string _FileDBSqlite = "";
        public string FileDBSqlite {
            get
            {
                // On the first read, the file name is joined to the base folder, for example
                // /docs/inst becomes /docs/inst/MYMB.s3db. The file itself is not created here.
                if (string.IsNullOrEmpty(_FileDBSqlite))
                {
                    string sFileDB = Path.Combine(baseDirectory, "MYMB.s3db");
                    _FileDBSqlite = sFileDB;
                }

                return _FileDBSqlite;
            }
        }

        public string DB2ConnectionString { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool isCreaDocumentiInDB2 { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IB2CDAL B2CDAL { get; set; }
        public ISupervisorDAL SupervisorDAL { get; set; }
        public string SupervisorConnectionString { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string baseDirectorySupervisorMedia { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string ExternalMySQLConnectionString { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public string ExternalSchemaMySQL { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IFeatureDAL FeatureDAL { get; set; }
        public string ExternalSchemaSupervisorAPIMySQL { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public IStatisticheDAL StatisticheDAL { get; set; }
        public ParametriAmbiente ParametriAmbiente { get; set; }
        /// <summary>
        /// Initialized at construction so it is never null by default, unlike ParametriAmbiente,
        /// which starts null until a caller assigns it.
        /// </summary>
        public ParametriExtendedSearch ParametriExtendedSearch { get; set; } = new ParametriExtendedSearch();

        public bool AbilitaCambioClienteConPromoApplicata { get; set; }
        public decimal? PrezzoUnitarioRigaOrdinePDR { get; set; }
    }
}
