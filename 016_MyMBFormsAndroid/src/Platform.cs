/*
 * Implements the platform services interface for Android, which the shared Forms code uses for
 * files, SQLite setup, photo caches, PDF rendering, sharing, mail and device information. Init
 * copies the bundled SQLite files into an environment folder, and SetAmbienteDAL then attaches the
 * data-access objects to that environment. The static SQLiteSingleConnection is released at the
 * end of that setup and around GetInstanceFromDBFolder. Photo, PDF and instance helpers mostly
 * work on Ambiente.ambienteCorrente and its baseDirectory. Sharing, mail and file opening copy the
 * file to a readable location first and then start another app through an Intent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using System.IO;
using System.IO.Compression;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.Entity.Interface;
using Login.BraneLio.Interface;
using Login.BraneLio.Share;
using Login.Zip;
using BraneLio.Forms;
using MyMBForms_Android;
using Android.Content.PM;
using Android.Provider;
using Login.SQLite.Utility;
using System.Reflection;
using Android.App;
using Android.OS;
using Android.Runtime;
using Login.BraneLio.ClientService;
using Login.BraneLio.DAL.SQLite;
using Android.Net;
using Environment = Android.OS.Environment;
using PDFC.Android;
using Login.BraneLio.Utility;
using org.pdfclown.files;
using org.pdfclown.documents;
using File = System.IO.File;
using JFile = Java.IO.File;
using Bitmap = Android.Graphics.Bitmap;
using Path = System.IO.Path;
using Console = System.Console;
using org.pdfclown.documents.contents.fonts;
using org.pdfclown.documents.contents.composition;
using org.pdfclown.documents.contents.xObjects;
using System.Net.Mail;
using Java.IO;
using BraneLio.Forms.UtilityMvvm;
using Application = Android.App.Application;

namespace MyMBForms_Android
{
    /// <summary>
    /// Android implementation of IPlatform; methods either delegate to shared library helpers or
    /// call Android APIs through the Xamarin.Forms context, MainActivity.Instance or
    /// Application.Context.
    /// </summary>
    public class Platform : IPlatform
    {
        /* Private Semaphore object - used instead of lock(this) as part of thread locking */
        private readonly Object pdfRenderLock = new Object();

        /// <summary>
        /// File and descriptor of the last PDF opened by GetPdfPageImage or GetPngPdfPage; they are
        /// fields, so each call overwrites the values left by the previous call.
        /// </summary>
        Java.IO.File f;
        Android.OS.ParcelFileDescriptor fileDescriptor;

        /// <summary>
        /// Not available on this platform; any call throws NotSupportedException.
        /// </summary>
        public List<Login.BraneLio.Entity.Link> GetLinkFromPdfCatalogo(IAmbiente ambiente, string pdf)
        {
            throw new NotSupportedException();
        }

        #region CloseApplication

        /// <summary>
        /// FinishAffinity closes the main activity and every activity below it in the same task,
        /// which ends the visible app.
        /// </summary>
        public void CloseApplication()
        {
            Activity activity = MainActivity.Instance as Activity;
            activity.FinishAffinity();
        }

        #endregion

        #region Get IP Address

        public string GetIpAddress()
        {
            string myIP;
            myIP = "";
            return myIP;
        }

        #endregion

        #region Get Android ID

        public string GetUDID()
        {
            // Reads the Android ID from the secure settings through the Xamarin.Forms context, so
            // Forms must be initialised before this is called.
            var id = Settings.Secure.GetString(Xamarin.Forms.Forms.Context.ContentResolver, Settings.Secure.AndroidId);
            return id;
        }

        #endregion

        #region Setup Libreria Database e Folder per Ambiente

        /// <summary>
        /// Writes the four bundled SQLite databases into ambiente.baseDirectory, each read from an
        /// embedded resource named "MyMB.Forms.DBInit." plus the file name.
        /// </summary>
        public void Init(IAmbiente ambiente)
        {
            DirectoryInfo folder = new DirectoryInfo(ambiente.baseDirectory);
            var assembly = typeof(BraneLio.Forms.App).GetTypeInfo().Assembly;
            // FileMode.Create truncates an existing file, so every call replaces any local
            // database of these four names with the bundled copy.
            foreach (var nomeDb in new[] {"MYMB.s3db", "MYMB_DOC02.s3db", "MYMB_LOG01.s3db", "MYMB_SYS01.s3db"})
            {
                // The resources are looked up in the assembly that defines BraneLio.Forms.App, not
                // in this Android assembly.
                var s = assembly.GetManifestResourceStream("MyMB.Forms.DBInit." + nomeDb);
                using (FileStream wf = new FileStream(Path.Combine(folder.FullName, nomeDb), System.IO.FileMode.Create,
                    System.IO.FileAccess.Write))
                {
                    s.CopyTo(wf);
                }
            }
        }

        #endregion

        #region Costruzione del DAL inserito dentro l'ambiente

        /// <summary>
        /// Fills an environment with its Platform and DAL objects; when full is false, only
        /// UtilityDAL is set, which is enough for utility queries before a full login.
        /// </summary>
        public void SetAmbienteDAL(IAmbiente ambiente, bool full)
        {
            if (full)
            {
                // Each environment gets its own new Platform rather than this instance.
                ambiente.Platform = new Platform();

                ambiente.SoggettoDAL = new SoggettoDAL(ambiente);
                ambiente.ArticoloDAL = new ArticoloDAL(ambiente);
                ambiente.DocumentoDAL = new DocumentoDAL(ambiente);
                ambiente.ListinoDAL = new ListinoDAL(ambiente);
                ambiente.UtilityDAL = new UtilityDAL(ambiente);
                ambiente.LogisticaDAL = new LogisticaDAL(ambiente);
                ambiente.ParametriDAL = new ParametriDAL(ambiente);
                ambiente.GestionaleDAL = new GestionaleDAL(ambiente);
                ambiente.AmministrazioneEStatisticheDAL = new AmministrazioneEStatisticheDAL(ambiente);
                ambiente.LicenseDAL = new LicenseDAL(ambiente);
                ambiente.DocumentoTecnicoDAL = new DocumentoTecnicoDAL(ambiente);
                ambiente.TicketDAL = new TicketDAL(ambiente);
                ambiente.AssistenzaTecnicaDAL = new AssistenzaTecnicaDAL(ambiente);
                ambiente.SupervisorDAL = new SupervisorDAL(ambiente);
                ambiente.IncassoDAL = new IncassoDAL(ambiente);
                ambiente.ObjClassDAL = new ObjClassDAL(ambiente);
                ambiente.StatisticheDAL = new StatisticheDAL(ambiente);

                // The culture is fixed to it-IT and applied to the calling thread only, so number
                // and date formatting on other threads follows their own culture.
                ambiente.UserCulture = "it-IT";
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(
                    ambiente.UserCulture);
                System.Threading.Thread.CurrentThread.CurrentUICulture =
                    new System.Globalization.CultureInfo(ambiente.UserCulture);

                // UpdateAll runs after every DAL is assigned, so its work can use them through the
                // environment.
                UpdateDAL update = new UpdateDAL(ambiente);
                update.UpdateAll();
            }
            else
            {
                ambiente.Platform = new Platform();
                ambiente.UtilityDAL = new UtilityDAL(ambiente);
            }

            // Called on both branches, so the shared SQLite connection opened during setup is
            // released before returning.
            DisposeConnection();
        }

        #endregion

        #region SkipBackupAttribute

        public void SetSkipBackupAttribute(string pathfile, bool backup)
        {
        }

        #endregion

        #region Costruzione Ambiente

        /// <summary>
        /// Returns a new, empty AmbienteStandard; callers fill it with Init and SetAmbienteDAL.
        /// </summary>
        public IAmbiente GetNewAmbiente()
        {
            return new AmbienteStandard();
        }

        #endregion

        #region Processi server

        /// <summary>
        /// The factories in this region are marked Obsolete and only wrap the arguments in a new
        /// process object; in GetServiceInoltroOrdine the utente argument is not passed on.
        /// </summary>
        [Obsolete]
        public ProcessoElaborazioneGenerico GetServiceDownloadDBZip(string url, Utente utente)
        {
            return new DownloadDBZip2(url, utente);
        }

        [Obsolete]
        public ProcessoTestGenerico GetServiceTestLicenseServer(string url)
        {
            return new TestLicenseSync(url);
        }

        [Obsolete]
        public ProcessoTestGenerico GetServiceTestMyMBServer(string url)
        {
            return new TestMyMBServiceClientSync(url);
        }

        [Obsolete]
        public CheckLicenzaGenerico GetCheckLicenza()
        {
            return new CheckLicense();
        }

        [Obsolete]
        public ProcessoVersioneGenerico GetServiceVersionMyMBServer(string url, Utente utente)
        {
            return new VersioneMyMBServiceClientSync(url, utente);
        }

        [Obsolete]
        public ProcessoElaborazioneGenerico GetServiceFotoOldDownload(string url, string path, Utente utente)
        {
            return new DownloadFoto(url, utente, path);
        }

        [Obsolete]
        public ProcessoElaborazioneGenerico GetServiceCatalogoDownloadZip(string url, Utente utente)
        {
            return new DownloadCataloghiZip(url, utente);
        }

        [Obsolete]
        public ProcessoElaborazioneGenerico GetServiceDownloadCatalogoConImg(string url, Utente utente)
        {
            return new DownloadCataloghiConImg(url, utente);
        }

        [Obsolete]
        public ProcessoInoltroOrdine GetServiceInoltroOrdine(string url, Utente utente, List<TestataOrdine> list)
        {
            return new InoltroOrdini(list, url);
        }

        [Obsolete]
        public ProcessoElaborazioneGenerico GetServiceTest(string url, Utente utente)
        {
            return new TestService(url, utente);
        }

        [Obsolete]
        public ProcessoInoltro<TestataTicket> GetServiceTicketInoltro(List<TestataTicket> lista, IAmbiente Ambiente,
            string url, Utente u)
        {
            return new InoltroTicket(lista, Ambiente, url, u);
        }

        #endregion


        #region Processi server            

        /// <summary>
        /// Factories for server processes; each returns a new object built from its arguments, so
        /// every call starts a separate process instance.
        /// </summary>
        public ProcessoElaborazioneGenerico GetServiceDownloadFotoSupervisor(string url, string path, Utente utente)
        {
            // The utente argument is not passed to DownloadFotoArticoli; only url and path are.
            return new DownloadFotoArticoli(url, path);
        }

        public ProcessoElaborazioneGenerico GetServiceFotoDownload(string url, string path, Utente utente)
        {
            return new DownloadFoto2(url, path);
        }

        public ProcessoElaborazioneGenerico GetServiceDocTecDownloadZip(string url, Utente utente)
        {
            return new DownloadDocTec(url, utente);
        }

        public ProcessoElaborazioneGenerico GetServiceDocTecTicketDownloadZip(string url, Utente utente)
        {
            return new DownloadDocTecTicket(url, utente);
        }

        public ProcessoElaborazioneGenerico GetServiceGetMyMBDB(IAmbiente ambiente, string ftp, string user, string pass)
        {
            return new GetMyMBDB(ambiente, ftp, user, pass);
        }

        public ProcessoElaborazioneGenerico GetServiceRescueMYMB(IAmbiente ambiente, string ftp, string user,
            string pass)
        {
            return new RescueMyMB(ambiente, ftp, user, pass);
        }

        public ProcessoElaborazioneGenerico GetServiceCheckUpdate(string url, Utente utente)
        {
            return new CheckUpdate(url, utente);
        }

        public ProcessoInoltro<Distinta> GetServiceInoltroDistinta(List<Distinta> distinte, IAmbiente ambiente,
            string url, Utente utente)
        {
            return new InoltroDistinte(distinte, ambiente, url, utente);
        }

        public ProcessoElaborazioneGenerico GetServiceEsportaOrdineXLSBase(string url, Utente utente)
        {
            return new EsportaOrdineXLSBaseService(url, utente);
        }

        public ProcessoElaborazioneGenerico GetServiceEsportaOrdineInoltratoXLS(string url, Utente utente, string causale, int anno, int numero, ParametrizzazioniExportXLSOrdine par)
        {
            return new EsportaOrdineInoltratoXLSService(url, utente,causale,anno,numero,par);
        }

        public ProcessoElaborazioneGenerico GetServiceEsportaOrdineXLS(string url, Utente utente, TestataOrdine to,
            List<RigaOrdine> lro, List<RigaDescrizioneAggiuntiva> lrda, ParametrizzazioniExportXLSOrdine par)
        {
            return new EsportaOrdineXLSService(url, utente, to, lro, lrda, par);
        }

        public ProcessoInoltro<ObjClassInstanceExchange> GetServiceInoltroSegnalazioni(List<ObjClassInstanceExchange> segnalazioni,
    IAmbiente ambiente, string url,
    Utente utente)
        {
            return new InoltroSegnalazioni(segnalazioni, ambiente, url, utente);
        }

        public ProcessoInoltro<InterventoExchange> GetServiceInterventoInoltro(List<InterventoExchange> lista,
            IAmbiente Ambiente, string url, Utente u)
        {
            return new InoltroInterventi(lista, Ambiente, url, u);
        }

        /// <summary>
        /// Both sync factories bind the service to the given environment and not to
        /// Ambiente.ambienteCorrente.
        /// </summary>
        public ISyncService<bool> GetServiceSyncDatabase(IAmbiente ambiente)
        {
            return new ServiceSyncDatabase(ambiente);
        }

        public ISyncService<bool> GetServiceSyncCataloghi(IAmbiente ambiente)
        {
            return new ServiceSyncCataloghi(ambiente);
        }

        #endregion

        #region Scollegamento database e libreria

        public void DisposeConnection()
        {
            // Releases the static SQLite connection shared by the DAL objects.
            SQLiteSingleConnection.Dispose();
        }

        #endregion

        #region File Manager

        public string[] GetListFilesInDirectory(string path)
        {
            return System.IO.Directory.GetFiles(path);
        }

        public bool ExistDirectory(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public bool ExistFile(string path)
        {
            return System.IO.File.Exists(path);
        }

        public string GetDirectoryName(string path)
        {
            // Returns only the last path segment, for example "MyMB01" for "/data/files/MyMB01".
            return new DirectoryInfo(path).Name;
        }

        public string GetDirectoryParentPath(string path)
        {
            // Parent is null for a root path, and the FullName access then throws
            // NullReferenceException.
            return new DirectoryInfo(path).Parent.FullName;
        }

        /// <summary>
        /// Deletes the subfolders depth first, then the folder itself with recursive delete.
        /// </summary>
        public void DeleteDirectory(string path)
        {
            foreach (var dir in System.IO.Directory.GetDirectories(path))
            {
                DeleteDirectory(dir);
            }

            try
            {
                // On IOException or UnauthorizedAccessException the delete is tried once more; a
                // second failure of the same kind propagates to the caller.
                System.IO.Directory.Delete(path, true);
            }
            catch (System.IO.IOException)
            {
                System.IO.Directory.Delete(path, true);
            }
            catch (UnauthorizedAccessException)
            {
                System.IO.Directory.Delete(path, true);
            }
        }

        #endregion

        /// <summary>
        /// Points the photo helper at baseDirectory plus ParametriDAL.PathRelativaImmaginiArticoli
        /// and writes the long-term cache to fotocacheLT.txt in baseDirectory; it does nothing
        /// without a current environment and its ParametriDAL.
        /// </summary>
        public void UpdateCacheFoto()
        {
            if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.ParametriDAL != null)
            {
                DirectoryInfo folder =
                    new DirectoryInfo(Path.Combine(new String[] {Ambiente.ambienteCorrente.baseDirectory}));
                DirectoryInfo newfolder = new DirectoryInfo(Path.Combine(Ambiente.ambienteCorrente.baseDirectory,
                    Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli));
                // pathB2B is static, so the new folder applies to every later photo lookup in the
                // process.
                GestioneFotoArticoli.pathB2B = newfolder.FullName;
                GestioneFotoArticoli.writeCacheLTFile(Ambiente.ambienteCorrente, Path.Combine(Ambiente.ambienteCorrente.baseDirectory, "fotocacheLT.txt"));


                Ambiente.ambienteCorrente.Platform.SetSkipBackupAttribute(
                    Path.Combine(Ambiente.ambienteCorrente.baseDirectory, "fotocacheLT.txt"), true);
            }
        }

        /// <summary>
        /// Sets the same image folder as UpdateCacheFoto and clears both static photo caches
        /// without touching fotocacheLT.txt.
        /// </summary>
        public void ResetCacheFoto()
        {
            if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.ParametriDAL != null)
            {
                DirectoryInfo folder =
                    new DirectoryInfo(Path.Combine(new String[] {Ambiente.ambienteCorrente.baseDirectory}));
                DirectoryInfo newfolder = new DirectoryInfo(Path.Combine(Ambiente.ambienteCorrente.baseDirectory,
                    Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli));
                GestioneFotoArticoli.pathB2B = newfolder.FullName;
                GestioneFotoArticoli.cache = null;
                GestioneFotoArticoli.cacheLT = null;
                var cache = GestioneFotoArticoli.cacheLT;
            }
        }

        /// <summary>
        /// Rebuilds the long-term photo cache from fotocacheLT.txt after clearing both static
        /// caches, so lookups after this call see only what the file holds.
        /// </summary>
        public void LoadCacheFoto()
        {
            if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.ParametriDAL != null)
            {
                DirectoryInfo folder =
                    new DirectoryInfo(Path.Combine(new String[] {Ambiente.ambienteCorrente.baseDirectory}));
                DirectoryInfo newfolder = new DirectoryInfo(Path.Combine(Ambiente.ambienteCorrente.baseDirectory,
                    Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli));
                GestioneFotoArticoli.pathB2B = newfolder.FullName;
                GestioneFotoArticoli.cache = null;
                GestioneFotoArticoli.cacheLT = null;
                GestioneFotoArticoli.LoadCacheLTFile(Ambiente.ambienteCorrente,
                    Path.Combine(Ambiente.ambienteCorrente.baseDirectory, "fotocacheLT.txt"));
            }
        }

        /// <summary>
        /// Looks up the photo of article oarti with index prog through the B2B cache of the current
        /// environment.
        /// </summary>
        public Photo GetFoto(string oarti, int prog)
        {
            return GestioneFotoArticoli.GetFotoFromCacheB2BOnlyImg(Ambiente.ambienteCorrente, oarti, prog);
        }

        public bool ExistFotoArticolo(string oarti, int prog)
        {
            return GestioneFotoArticoli.IsFotoCacheDisponibile(Ambiente.ambienteCorrente, oarti, prog);
        }

        /// <summary>
        /// Resolves the cached file name first, then turns it into a full path under
        /// GestioneFotoArticoli.pathB2B, so the photo cache must be set before the call.
        /// </summary>
        public string GetPathFoto(string oarti, int prog)
        {
            string name = GestioneFotoArticoli.GetNameFileFotoFromCacheB2B(Ambiente.ambienteCorrente, oarti, prog);
            string path = GestioneFotoArticoli.GetFullPathFotoOarti(name);
            return path;
        }

        /// <summary>
        /// SpecialFolder.Personal is the app's private files folder on Android; instance folders
        /// named MyMB* are searched inside it.
        /// </summary>
        public string DocsDir()
        {
            string path = (System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal));

            return path;
        }

        /// <summary>
        /// Builds the list of installed instances, one per MyMB* folder in DocsDir, from each
        /// folder's instance.txt.
        /// </summary>
        public List<Instance> GetInstances()
        {
            List<Instance> list = new List<Instance>();

            string pathbase = DocsDir();

            // GetDirectories returns full paths, so f is already absolute and the Path.Combine
            // calls below yield f unchanged.
            foreach (var f in System.IO.Directory.GetDirectories(pathbase, "MyMB*"))
            {
                DirectoryInfo folder = new DirectoryInfo(f);
                try
                {
                    Instance ins = null;
                    string pint = Path.Combine(f, "instance.txt");
                    if (File.Exists(pint))
                    {
                        // instance.txt holds an XML-serialised Instance.
                        ins = File.ReadAllText(pint).XmlDeserializeFromString<Instance>();
                        if (!Directory.Exists(Path.Combine(pathbase, f)))
                        {
                            //Ho un file ma non ho nessun dato perchè non ho mai installato il daabase? TYMB.s3db controlla
                            ins = GetInstanceFromDBFolder(new AmbienteStandard(), ins.Folder);
                            if (ins != null)
                            {
                                // Empty values get defaults from the company code, for example
                                // CodiceSocietario "01" gives Descrizione "DEFAULT 01" and
                                // CodiceInstallazione "0 01".
                                if (String.IsNullOrEmpty(ins.Descrizione))
                                    ins.Descrizione = "DEFAULT " + ins.CodiceSocietario;
                                if (String.IsNullOrEmpty(ins.CodiceInstallazione))
                                    ins.CodiceInstallazione = "0 " + ins.CodiceSocietario;

                                File.WriteAllText(pint, ins.XmlSerializeToString());
                                SetSkipBackupAttribute(pint, true);
                            }
                        }
                    }
                    else
                    {
                        //E' la install fase e non ho nessun file che ho comunque bisogno !


                        ins = GetInstanceFromDBFolder(new AmbienteStandard(), f);
                        if (ins != null)
                        {
                            if (String.IsNullOrEmpty(ins.Descrizione))
                                ins.Descrizione = "DEFAULT " + ins.CodiceSocietario;
                            if (String.IsNullOrEmpty(ins.CodiceInstallazione))
                                ins.CodiceInstallazione = "0 " + ins.CodiceSocietario;

                            File.WriteAllText(pint, ins.XmlSerializeToString());
                            SetSkipBackupAttribute(pint, true);
                        }
                    }


                    // PathFileXml is set at runtime, which is what lets SetInstanceDefault rewrite
                    // the same file later.
                    ins.PathFileXml = pint;
                    list.Add(ins);
                }
                catch (Exception e)
                {
                    // On any failure the folder is left out of the list and its instance.txt is
                    // deleted, so the next call rebuilds it from the database.
                    if (File.Exists(Path.Combine(Path.Combine(pathbase, f), "instance.txt")))
                        File.Delete(Path.Combine(Path.Combine(pathbase, f), "instance.txt"));
                }
            }

            return list;
        }

        /// <summary>
        /// Reads the installation code, description and company code from the databases of
        /// pathFolder through a temporary environment a, which this method fills with a folder,
        /// user, Platform and two DALs.
        /// </summary>
        public Instance GetInstanceFromDBFolder(IAmbiente a, string pathFolder)
        {
            Instance list = new Instance();
            // The shared connection is released before and after, so the reads on the temporary
            // environment are bracketed by DisposeConnection.
            this.DisposeConnection();
            a.FolderInstance = this.GetDirectoryName(pathFolder);
            a.UtenteCorrente = new Utente();
            a.Platform = new Platform();
            // The first company code returned by LoginDAL.GetSocieta is used; with none, the
            // method throws, and GetInstances then drops the folder.
            a.UtenteCorrente.CodiceSocietario = LoginDAL.GetSocieta(a).FirstOrDefault();
            if (String.IsNullOrEmpty(a.UtenteCorrente.CodiceSocietario))
                throw new Exception("Codice Societario non trovato in MYSOCIET");
            a.UtilityDAL = new UtilityDAL(a);
            a.ParametriDAL = new ParametriDAL(a);
            list = new Instance()
            {
                CodiceInstallazione = a.ParametriDAL.CodiceInstallazione,
                Descrizione = a.ParametriDAL.DescrizioneCodiceInstallazione,
                CodiceSocietario = a.UtenteCorrente.CodiceSocietario,
                IsDefault = false,
                Folder = pathFolder
            };

            DisposeConnection();
            return list;
        }

        public void UpdateDAL()
        {
            UpdateDAL update = new UpdateDAL(Ambiente.ambienteCorrente);
            update.UpdateAll();
        }

        /// <summary>
        /// Marks def as default and rewrites every instance file, so only instances whose
        /// CodiceInstallazione equals def's stay default.
        /// </summary>
        public void SetInstanceDefault(Instance def)
        {
            def.IsDefault = true;
            List<Instance> list = this.GetInstances();
            foreach (var ins in list)
            {
                // Equals is called on each instance's own code, so an instance file with no
                // CodiceInstallazione throws here.
                ins.IsDefault = ins.CodiceInstallazione.Equals(def.CodiceInstallazione);
                // The language code of def is copied only to the matching instances; the others
                // keep their stored value.
                if (ins.IsDefault)
                    ins.CodiceLingua = def.CodiceLingua;
                File.WriteAllText(ins.PathFileXml, ins.XmlSerializeToString());
            }
        }


        /// <summary>
        /// Opens the file with pdfclown only to count its pages.
        /// </summary>
        public int GetPdfPageCount(string path)
        {
            org.pdfclown.documents.Document doc = new org.pdfclown.files.File(path).Document;
            return doc.Pages.Count;
        }

        /// <summary>
        /// pag is zero-based; the CropBox size in PDF units is truncated to whole numbers, for
        /// example 595.3 x 841.9 gives {595, 841}.
        /// </summary>
        public int[] GetPdfPageSize(string path, int pag)
        {
            org.pdfclown.documents.Document doc = new org.pdfclown.files.File(path).Document;
            Page p = doc.Pages[pag];
            return new int[] {(int) p.CropBox.Value.Width, (int) p.CropBox.Value.Height};
        }

        /// <summary>
        /// Renders a region of page pag (zero-based) as PNG at display density, optionally with
        /// yellow boxes over matches of patHL and a blue outline around rect.
        /// </summary>
        public MemoryStream GetPdfPageImage(string PathPDF, int pag, int x, int y, int width, int height, double scale,
            string patHL, int[] rect)
        {
            // The lock serialises calls of this method, which share the f and fileDescriptor
            // fields and allocate large bitmaps.
            lock (pdfRenderLock)
            {
                Stopwatch time = new Stopwatch();
                time.Restart();
                GC.Collect();

                // pdfclown is used only for the CropBox offset and the highlight search; the
                // pixels come from Android's PdfRenderer.
                Document doc = new org.pdfclown.files.File(PathPDF).Document;
                Page pdfpag = doc.Pages[pag];
                Console.WriteLine("ren : gc" + time.ElapsedMilliseconds);

                List<RectangleF> bind = null;
                if (!string.IsNullOrEmpty(patHL))
                {
                    // Returns the matching text boxes in page units; with null or empty patHL no
                    // search is run.
                    bind = PDFC.Android.TextHighlighterBox.Run(PathPDF, pag, patHL);
                }

                Console.WriteLine("ren : hq" + time.ElapsedMilliseconds);

                f = new JFile(PathPDF);
                fileDescriptor = Android.OS.ParcelFileDescriptor.Open(f, Android.OS.ParcelFileMode.ReadOnly);

                Android.Graphics.Pdf.PdfRenderer renderer = new Android.Graphics.Pdf.PdfRenderer(fileDescriptor);
                Android.Graphics.Pdf.PdfRenderer.Page rendererPage = renderer.OpenPage(pag);

                // Index 4 of GetInfoDisplay is DisplayMetrics.ScaledDensity, used to turn view
                // units into pixels.
                double dens = this.GetInfoDisplay()[4];

                // For example width 300 and height 200 at density 2 give a 600 x 400 bitmap.
                int rendererPageWidth = (int) (width * dens);
                int rendererPageHeight = (int) (height * dens);
                // If either side is zero or negative, both sides become 1 so that CreateBitmap
                // still gets a valid size.
                if (rendererPageWidth <= 0 || rendererPageHeight <= 0)
                    rendererPageHeight = rendererPageWidth = 1;

                Bitmap page = Bitmap.CreateBitmap(rendererPageWidth, rendererPageHeight, Bitmap.Config.Argb8888);
                // The bitmap is filled with white first, because PdfRenderer draws only the page
                // content and leaves the rest unchanged.
                page.EraseColor(Android.Graphics.Color.White.ToArgb());


                Android.Graphics.Matrix m = new Android.Graphics.Matrix();
                m.Reset();
                // Page units are scaled by scale times density, then shifted so the point (x, y)
                // maps to the bitmap origin; the CropBox X offset is removed horizontally.
                m.PostScale((float) (scale * dens), (float) (scale * dens));
                // For example with scale 1.5, density 2, x 100 and y 50 the factor is 3 and the
                // shift is (-200 - 3 * CropBox X, -100).
                m.PostTranslate((float) (-x * dens) - (float) (scale * dens * pdfpag.CropBox.Value.X),
                    (float) (-y * dens));

                Android.Graphics.Rect dest = new Android.Graphics.Rect(0, 0, rendererPageWidth, rendererPageHeight);

                Console.WriteLine("ren : build" + time.ElapsedMilliseconds);
                rendererPage.Render(page, dest, m, Android.Graphics.Pdf.PdfRenderMode.ForDisplay);

                Console.WriteLine("ren : render" + time.ElapsedMilliseconds);

                if (bind != null)
                {
                    Canvas canvas = new Canvas(page);

                    var paint = new Paint {Color = new Android.Graphics.Color(255, 255, 0, 200)};
                    paint.SetStyle(Paint.Style.Fill);
                    foreach (var r in bind)
                    {
                        // Each box uses the same mapping as the page: with x 100, y 50, scale 1.5,
                        // density 2 and a box at (150, 60) sized 20 x 10 the result is left 250,
                        // top 80, 60 wide and 30 high.
                        int X = (int) (-((x * dens) - (r.X * scale * dens)));
                        int Y = (int) (-((y * dens) - (r.Y * scale * dens)));
                        int WI = (int) (r.Width * scale * dens);
                        int HE = (int) (r.Height * scale * dens);
                        int WI2 = X + WI;
                        int HE2 = Y + HE;
                        canvas.DrawRect(new Android.Graphics.Rect(X, Y, WI2, HE2), paint);
                    }
                }

                // rect is read as {x, y, width, height} in page units and mapped like the
                // highlight boxes, with a 4-unit stroke scaled by density.
                if (rect != null)
                {
                    Canvas canvas = new Canvas(page);

                    var paint = new Paint {Color = new Android.Graphics.Color(0, 0, 255, 125)};
                    paint.SetStyle(Paint.Style.Stroke);
                    paint.StrokeWidth = (float) (4 * dens);
                    int X = (int) (-((x * dens) - (rect[0] * scale * dens)));
                    int Y = (int) (-((y * dens) - (rect[1] * scale * dens)));
                    int WI = (int) (rect[2] * scale * dens);
                    int HE = (int) (rect[3] * scale * dens);
                    int WI2 = X + WI;
                    int HE2 = Y + HE;
                    canvas.DrawRect(new Android.Graphics.Rect(X, HE2, WI2, Y), paint);
                }

                Console.WriteLine("ren : draw" + time.ElapsedMilliseconds);

                // The page must be closed before the renderer and the renderer before the
                // descriptor.
                rendererPage.Close();
                renderer.Close();
                fileDescriptor.Close();
                Console.WriteLine("ren : close" + time.ElapsedMilliseconds);

                MemoryStream temp = new MemoryStream();
                temp.Position = 0;
                temp.Seek(0, System.IO.SeekOrigin.Begin);
                // PNG is lossless, so the quality value 100 is ignored; the stream is returned
                // positioned after the written data.
                page.Compress(Bitmap.CompressFormat.Png, 100, temp);

                System.GC.KeepAlive(page);
                Console.WriteLine("ren : png" + time.ElapsedMilliseconds);
                return temp;
            }
        }

        /// <summary>
        /// Delegates to TextHighlighter.Run, which returns the page with matches of pattern as a
        /// stream.
        /// </summary>
        public MemoryStream ExtractPageFromPdf(string PathPDF, int pag, string pattern)
        {
            MemoryStream ms = PDFC.Android.TextHighlighter.Run(PathPDF, pag, pattern);
            return ms;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file, and the writer uses UTF-8.
        /// </summary>
        public void SaveTextToFile(string p, string text)
        {
            using (FileStream stream = new FileStream(p, FileMode.Create))
            using (StreamWriter writer = new StreamWriter(stream))
                writer.Write(text);
        }

        /// <summary>
        /// FileMode.Open throws FileNotFoundException if p does not exist.
        /// </summary>
        public string LoadTextFromFile(string p)
        {
            using (FileStream stream = new FileStream(p, FileMode.Open))
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        #region Load e File

        /// <summary>
        /// WriteTo writes the whole buffer of s whatever its Position, and the returned string is
        /// always empty.
        /// </summary>
        public string SaveMemoryStreamIntoFile(MemoryStream s, string p)
        {
            using (System.IO.FileStream file = new System.IO.FileStream(p, System.IO.FileMode.Create,
                System.IO.FileAccess.Write))
            {
                s.WriteTo(file);
            }

            return "";
        }

        public void SaveStreamIntoFile(System.IO.Stream s, string p)
        {
            // A null stream writes nothing, and a seekable stream is rewound so the whole content
            // is copied.
            if (s == null)
                return;
            if (s.CanSeek)
                s.Position = 0;
            using (var file = System.IO.File.Create(p))
            {
                CopyStream(s, file);
            }
        }

        /// <summary>
        /// Copies in 8 KB blocks until Read returns 0; neither stream is rewound or closed here.
        /// </summary>
        public void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];

            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        #endregion

        public void MkDirectory(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }

        public void CopyFile(string pathFile1, string pathFile2)
        {
            // The last argument allows overwriting an existing target.
            System.IO.File.Copy(pathFile1, pathFile2, true);
        }

        public void ExtractZipIntoDirectory(string pathFileZip, string pathDirDest)
        {
            ZipUtility.QuickUnZip(pathFileZip, pathDirDest);
        }

        /// <summary>
        /// Copies the file to report plus its extension at the root of external storage and asks
        /// another app to show it, picking the MIME type from the extension.
        /// </summary>
        public void OpenFile(string filePath)
        {
            byte[] doc = File.ReadAllBytes(filePath);
            string state = Environment.ExternalStorageState;

            var ext = Path.GetExtension(filePath);
            string utf = "";
            switch (ext.ToLower())
            {
                case ".doc":
                case ".docx":
                    utf = "application/msword";
                    break;
                case ".pdf":
                    utf = "application/pdf";
                    break;
                case ".xls":
                case ".xlsx":
                    utf = "application/vnd.ms-excel";
                    break;
                case ".jpg":
                case ".jpeg":
                case ".png":
                    utf = "image/jpeg";
                    break;
                default:
                    utf = "*/*";
                    break;
            }

            // Every call writes to the same name per extension, so opening a second PDF replaces
            // the copy of the first.
            string filePathinternal = Environment.ExternalStorageDirectory.Path + "/report" + ext;
            File.WriteAllBytes(filePathinternal, doc);

            var file = new Java.IO.File(filePathinternal);

            file.SetReadable(true);

            Android.Net.Uri path = Android.Net.Uri.FromFile(file);

            Intent intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(path, utf);

            // NewTask is needed because the intent is started from a context that may not be an
            // activity.
            intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NewDocument);
            try
            {
                Xamarin.Forms.Forms.Context.StartActivity(intent);
            }
            catch (Exception ex)
            {
                // 未安装原生报表浏览程序
                Android.Widget.Toast.MakeText(Xamarin.Forms.Forms.Context,
                    "Nessuna applicazione disponibile per questo tipo di documento.", Android.Widget.ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Forces a full garbage collection whatever the type argument.
        /// </summary>
        public void ManagerMemory(string type)
        {
            System.GC.Collect();
        }

        public void SendSimpleLocalNotification(string title, string msg)
        {
            Android.Content.Context context = Xamarin.Forms.Forms.Context;
            Notification.Builder builder = new Notification.Builder(context)
                .SetContentTitle(title)
                .SetContentText(msg)
                .SetVisibility(NotificationVisibility.Public)
                .SetPriority(10)
                .SetDefaults(NotificationDefaults.Vibrate | NotificationDefaults.Sound);
            var n = builder.Build();

            var manager = context.GetSystemService(Android.Content.Context.NotificationService) as NotificationManager;
            // All notifications use id 0, so each new one replaces the one shown before.
            manager.Notify(0, n);
        }

        public void OpenNewSimpleEmail(string address, string subject, string text)
        {
            Android.Content.Context context = Xamarin.Forms.Forms.Context;
            Intent emailIntent = new Intent(Intent.ActionSend);
            emailIntent.PutExtra(Intent.ExtraEmail, new[] {address});
            emailIntent.PutExtra(Intent.ExtraSubject, subject);
            emailIntent.PutExtra(Intent.ExtraText, text);
            // The message/rfc822 type limits the chooser to apps that handle mail.
            emailIntent.SetType("message/rfc822");
            context.StartActivity(emailIntent);
        }

        /// <summary>
        /// Returns {width pixels, height pixels, x dpi, y dpi, scaled density}; callers index into
        /// this array by position.
        /// </summary>
        public double[] GetInfoDisplay()
        {
            Android.Content.Context context = Xamarin.Forms.Forms.Context;
            Android.Views.IWindowManager wm = context.GetSystemService(Context.WindowService).JavaCast<Android.Views.IWindowManager>();
            Android.Views.Display d = wm.DefaultDisplay;
            Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
            d.GetMetrics(metrics);

            return new double[]
                {metrics.WidthPixels, metrics.HeightPixels, metrics.Xdpi, metrics.Ydpi, metrics.ScaledDensity};
        }

        public void SetKeyValueUserPref(string key, string value)
        {
        }

        public string GetKeyValueUserPref(string key)
        {
            String a = "";
            return a;
        }

        public IGeneraPDF GeneraPDF()
        {
            // Returns a new GeneraPDF object for each call, so no PDF state is kept here.
            return new Login.BraneLio.PdfViewer.iOSu.GeneraPDF();
        }

        public void EliminaPdf()
        {
            // Deletes only the PDF files directly in baseDirectory; subfolders are not searched.
            string[] files = System.IO.Directory.GetFiles(Ambiente.ambienteCorrente.baseDirectory,
                "*.pdf"); //  retrieves the files
            foreach (string name in files)
            {
                System.IO.File.Delete(name);
            }
        }

        /// <summary>
        /// Opens a mail app with recipients, subject, text and copies of the files in path
        /// attached; parent, from and attach are not used.
        /// </summary>
        public void SendEmail(object parent, string from, string obj, string msg, string[] to, string[] cc,
            System.IO.Stream[] attach, string[] path)
        {
            Android.OS.StrictMode.VmPolicy.Builder builder2 = new Android.OS.StrictMode.VmPolicy.Builder();
            Android.OS.StrictMode.SetVmPolicy(builder2.Build());


            try
            {
                Android.Content.Context context = Application.Context;

                Intent emailIntent = new Intent(Intent.ActionSendMultiple);
                emailIntent.AddFlags(ActivityFlags.NewTask);

                emailIntent.PutExtra(Intent.ExtraEmail, to);
                emailIntent.PutExtra(Intent.ExtraCc, cc);
                emailIntent.PutExtra(Intent.ExtraSubject, obj);
                emailIntent.PutExtra(Intent.ExtraText, msg);

                //https://github.com/xamarin/monodroid-samples/tree/master/SendEmail

                if (path != null)
                {
                    List<IParcelable> files = new List<IParcelable>();

                    foreach (string s in path)
                    {
                        Java.IO.File fileIn = new Java.IO.File(s);
                        // Each attachment is copied into ExternalCacheDir under its own file name,
                        // so attachments with the same name overwrite each other.
                        Java.IO.File newFile = new Java.IO.File(context.ExternalCacheDir, fileIn.Name);

                        Java.Nio.Channels.FileChannel outChannel = null;
                        Java.Nio.Channels.FileChannel inChannel = null;
                        try
                        {
                            outChannel = new FileOutputStream(newFile).Channel;
                            inChannel = new FileInputStream(fileIn).Channel;
                            // TransferTo copies the whole file through channels; any copy error is
                            // ignored and the cache path is attached as it stands.
                            inChannel.TransferTo(0, inChannel.Size(), outChannel);
                            inChannel.Close();
                        }
                        catch (Exception e)
                        {
                        }
                        finally
                        {
                            if (inChannel != null)
                                inChannel.Close();
                            if (outChannel != null)
                                outChannel.Close();
                        }


                        // The readable flag is for the owner only.
                        newFile.SetReadable(true, true);
                        Android.Net.Uri u = Android.Net.Uri.FromFile(newFile);
                        files.Add(u);
                    }

                    // ActionSendMultiple expects the attachments as a parcelable list in
                    // ExtraStream.
                    emailIntent.PutParcelableArrayListExtra(Intent.ExtraStream, files);
                }

                emailIntent.SetType("message/rfc822");
                context.StartActivity(emailIntent);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Installs the WebGL JavaScript bundle from the embedded webgljs.zip into
        /// baseDirectory/WGLJS.
        /// </summary>
        public void InstallFramework3DJS(IAmbiente ambiente)
        {
            DirectoryInfo folder =
                new DirectoryInfo(Path.Combine(new String[] {ambiente.baseDirectory}));
            FileInfo oldloc = new FileInfo(Path.Combine(folder.FullName, "webgljs.zip"));
            var assembly = typeof(BraneLio.Forms.App).GetTypeInfo().Assembly;
            var s = assembly.GetManifestResourceStream("MyMB.Forms.DBInit." + "webgljs.zip");

            // The zip is copied again when no local copy exists, or when the bundled copy and the
            // local copy differ in length; && binds tighter than ||.
            if (!oldloc.Exists || s != null && s.Length != oldloc.Length)
            {
                using (FileStream wf = new FileStream(oldloc.FullName, System.IO.FileMode.Create,
                    System.IO.FileAccess.Write))
                {
                    s.CopyTo(wf);
                }

                // Deleting before recreating keeps files from an older bundle out of WGLJS.
                if (Directory.Exists(Path.Combine(ambiente.baseDirectory, "WGLJS")))
                {
                    this.DeleteDirectory(Path.Combine(ambiente.baseDirectory, "WGLJS"));
                }

                this.MkDirectory(Path.Combine(ambiente.baseDirectory, "WGLJS"));
                ZipUtility.QuickUnZip(oldloc.FullName, Path.Combine(ambiente.baseDirectory, "WGLJS"));
            }
        }

        /// <summary>
        /// p is one-based and turned into a zero-based page index; the page is drawn at its own
        /// PdfRenderer size with an identity transform.
        /// </summary>
        public MemoryStream GetPngPdfPage(string s, int p, int sizeMax)
        {
            p -= 1;

            Java.IO.File f = new JFile(s);
            fileDescriptor = Android.OS.ParcelFileDescriptor.Open(f, Android.OS.ParcelFileMode.ReadOnly);

            Android.Graphics.Pdf.PdfRenderer renderer = new Android.Graphics.Pdf.PdfRenderer(fileDescriptor);
            Android.Graphics.Pdf.PdfRenderer.Page rendererPage = renderer.OpenPage(p);

            double dens = this.GetInfoDisplay()[4];

            // PdfRenderer page sizes are in points, so for example an A4 page gives a bitmap of
            // about 595 x 842.
            int rendererPageWidth = rendererPage.Width;
            int rendererPageHeight = rendererPage.Height;

            Bitmap page = Bitmap.CreateBitmap(rendererPageWidth, rendererPageHeight, Bitmap.Config.Argb8888);
            page.EraseColor(Android.Resource.Color.White);

            Canvas canvas = new Canvas(page);
            canvas.DrawColor(Android.Graphics.Color.White);
            canvas.DrawBitmap(page, 0, 0, null);


            Android.Graphics.Matrix m = new Android.Graphics.Matrix();
            m.Reset();
            m.PostScale(1, 1);
            m.PostTranslate(0, 0);
            Android.Graphics.Rect dest = new Android.Graphics.Rect(0, 0, rendererPageWidth, rendererPageHeight);

            rendererPage.Render(page, dest, m, Android.Graphics.Pdf.PdfRenderMode.ForDisplay);


            rendererPage.Close();
            renderer.Close();
            fileDescriptor.Close();

            MemoryStream temp = new System.IO.MemoryStream();
            page.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, temp);
            // Unlike GetPdfPageImage, the stream is rewound so callers can read it from the start.
            temp.Position = 0;
            temp.Seek(0, System.IO.SeekOrigin.Begin);
            return temp;
        }

        /// <summary>
        /// Returns the page at its own size as PNG bytes, with pageNumber one-based; returns null
        /// when the file does not exist.
        /// </summary>
        public byte[] GetImageFromPDFPage(string pathPDF, int pageNumber)
        {
            if (ExistFile(pathPDF))
            {
                // The using blocks close the page, renderer and file in reverse order when the
                // method returns.
                using (var f = new JFile(pathPDF))
                using (var renderer = new Android.Graphics.Pdf.PdfRenderer(Android.OS.ParcelFileDescriptor.Open(f,
                    Android.OS.ParcelFileMode.ReadOnly)))

                using (Android.Graphics.Pdf.PdfRenderer.Page rendererPage = renderer.OpenPage(pageNumber - 1))
                {
                    int PageWidth = rendererPage.Width;
                    int PageHeight = rendererPage.Height;

                    Bitmap page = Bitmap.CreateBitmap(PageWidth, PageHeight, Bitmap.Config.Argb8888);
                    page.EraseColor(Android.Resource.Color.White);

                    Canvas canvas = new Canvas(page);
                    canvas.DrawColor(Android.Graphics.Color.White);
                    canvas.DrawBitmap(page, 0, 0, null);

                    // A null matrix lets PdfRenderer fit the page to the destination rectangle.
                    rendererPage.Render(page, new Android.Graphics.Rect(0, 0, PageWidth, PageHeight), null,
                        Android.Graphics.Pdf.PdfRenderMode.ForDisplay);

                    using (var ms = new System.IO.MemoryStream())
                    {
                        page.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
                        ms.Position = 0;
                        ms.Seek(0, System.IO.SeekOrigin.Begin);

                        return ms.ToArray();
                    }
                }
            }

            return null;
        }

        public object GetNatImgPdfPage(string s, int p, int sizeMax)
        {
            return null;
        }

        /// <summary>
        /// Shares the PDF at p through a copy in ExternalCacheDir; the same StrictMode change as in
        /// SendEmail allows the file URI, and any exception propagates.
        /// </summary>
        public void Share(string p)
        {
            Android.OS.StrictMode.VmPolicy.Builder builder2 = new Android.OS.StrictMode.VmPolicy.Builder();
            Android.OS.StrictMode.SetVmPolicy(builder2.Build());
            try
            {
                Android.Content.Context context = Application.Context;
                Intent intent = new Intent();
                intent.SetAction(Intent.ActionSend);
                intent.SetType("application/pdf");
                intent.AddFlags(ActivityFlags.NewTask); //make a copy for security issues https://developer.android.com/reference/android/content/Intent

                Java.IO.File fileIn = new Java.IO.File(p);
                Java.IO.File newFile = new Java.IO.File(context.ExternalCacheDir, fileIn.Name);

                Java.Nio.Channels.FileChannel outChannel = null;
                Java.Nio.Channels.FileChannel inChannel = null;
                try
                {
                    // The copy keeps the source file name, so sharing a file with the same name
                    // replaces the previous copy; copy errors are ignored.
                    outChannel = new FileOutputStream(newFile).Channel;
                    inChannel = new FileInputStream(fileIn).Channel;
                    inChannel.TransferTo(0, inChannel.Size(), outChannel);
                    inChannel.Close();
                }
                catch (Exception e)
                {
                }
                finally
                {
                    if (inChannel != null)
                        inChannel.Close();
                    if (outChannel != null)
                        outChannel.Close();
                }


                newFile.SetReadable(true, true);
                Android.Net.Uri u = Android.Net.Uri.FromFile(newFile);


                intent.PutExtra(Intent.ExtraStream, u);
                context.StartActivity(intent);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void OpenURL(string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView, uri);
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }

        /// <summary>
        /// Copies the workbook into ExternalCacheDir and offers a chooser of apps that can view the
        /// Excel MIME type.
        /// </summary>
        public void OpenXLS(string path)
        {
            Android.Content.Context context = Xamarin.Forms.Forms.Context;

            Intent emailIntent = new Intent(Intent.ActionSendMultiple);

            try
            {
                Java.IO.File fileIn = new Java.IO.File(path);
                Java.IO.File newFile = new Java.IO.File(context.ExternalCacheDir, fileIn.Name);

                Java.Nio.Channels.FileChannel outChannel = null;
                Java.Nio.Channels.FileChannel inChannel = null;
                try
                {
                    outChannel = new FileOutputStream(newFile).Channel;
                    inChannel = new FileInputStream(fileIn).Channel;
                    inChannel.TransferTo(0, inChannel.Size(), outChannel);
                    inChannel.Close();
                }
                catch (Exception e)
                {
                }
                finally
                {
                    if (inChannel != null)
                        inChannel.Close();
                    if (outChannel != null)
                        outChannel.Close();
                }


                newFile.SetReadable(true, true);
                Android.Net.Uri u = Android.Net.Uri.FromFile(newFile);

                Intent intent = new Intent(Intent.ActionView);
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.SetDataAndType(u, "application/vnd.ms-excel");
                // CreateChooser shows the app list each time instead of using a default app.
                context.StartActivity(Intent.CreateChooser(intent, "open excel"));
            }
            catch (System.Exception ex)
            {
                // Any failure while copying or starting the activity ends here with a toast
                // instead of an exception.
                Android.Widget.Toast.MakeText(context,
                    "Nessuna applicazione disponibile per questo tipo di documento.", Android.Widget.ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Scales the image so its longer side matches the requested bound, keeping the aspect
        /// ratio; returns null for a missing file or a zero size.
        /// </summary>
        public byte[] ResizeImagePng(string path, int width, int height)
        {
            if (this.ExistFile(path) && width != 0 && height != 0)
            {
                Bitmap bit = BitmapFactory.DecodeFile(path);
                int bitHeight = bit.Height;
                int bitWidth = bit.Width;
                float heigth = 0;
                float weight = 0;

                // For a 3000 x 4000 portrait image and height 600, the ratio is 6.67 and the width
                // becomes 450.
                if (bitHeight > bitWidth)
                {
                    heigth = height;
                    float rapporto = (float) bitHeight / height;
                    weight = bitWidth / rapporto;
                }
                else
                {
                    // Landscape and square images go here: 4000 x 3000 with width 800 gives a
                    // ratio of 5 and a height of 600.
                    weight = width;
                    float rapporto = (float) bitWidth / width;
                    heigth = bitHeight / rapporto;
                }

                // Truncation to int can lose one pixel, for example 449.99 becomes 449.
                width = (int) weight;
                height = (int) heigth;

                // Scaling without filtering is faster but gives rougher edges when reducing.
                Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(bit, width, height, false);
                using (var ms = new System.IO.MemoryStream())
                {
                    resizedBitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
                    return ms.ToArray();
                }
            }

            return null;
        }

        public byte[] ReadTotalBytes(string soure)
        {
            // Reads the whole file through java.nio, so large files are held fully in memory.
            var source = Java.Nio.FileNio.FileSystems.Default.GetPath(soure);
            return Java.Nio.FileNio.Files.ReadAllBytes(source);
        }

        public bool CheckNetworkConnectivity()
        {
            NetworkServices.Network n = new NetworkServices.Network();
            var status = n.InternetConnectionStatus();
            n = null;
            // Any status other than NotReachable counts as connected.
            return (status != BraneLio.Forms.UtilityMvvm.BloccoApplicazione.NetworkStatus.NotReachable);
        }

        public void LoadCacheFotoSupervisor()
        {
            // Setting DoRefreshCache before loading makes the supervisor media cache load again.
            GestioneMediaSupervisor.DoRefreshCache = true;
            GestioneMediaSupervisor.LoadCacheMediaArticoli();
        }

        public bool IsFotoArticoloPresenteInLocale(string codiceInternoArticolo, MediaFormat mediaFormat)
        {
            return GestioneMediaSupervisor.IsFotoArticoloPresenteInLocale(codiceInternoArticolo, mediaFormat);
        }

        public List<SupervisorMedia> GetFotoArticolo(string codiceInternoArticolo, MediaFormat mediaFormat)
        {
            // Each MediaFormat value maps to its own getter; an unmapped value throws
            // NotImplementedException.
            switch (mediaFormat)
            {
                case MediaFormat.ArticoloThumbnail:
                    return GestioneMediaSupervisor.GetFotoArticolo_Thumbnail(codiceInternoArticolo);
                case MediaFormat.ArticoloGallery:
                    return GestioneMediaSupervisor.GetFotoArticolo_Gallery(codiceInternoArticolo);
                case MediaFormat.ArticoloMain:
                    return GestioneMediaSupervisor.GetFotoArticolo_Main(codiceInternoArticolo);
                case MediaFormat.ArticoloMaxImg:
                    return GestioneMediaSupervisor.GetFotoArticolo_MaxImg(codiceInternoArticolo);
                default:
                    throw new NotImplementedException("tipo MediaFormat non trovato");
            }
        }

        /// <summary>
        /// Delegates to ZipUtility, which returns the zip as bytes without writing a file.
        /// </summary>
        public byte[] ZipFileWithoutSaving(string fileName, string fileContent)
        {
            return ZipUtility.ZipFileWithoutSaving(fileName, fileContent);
        }

        /// <summary>
        /// Opens an image picker and returns a task that finishes only when a Stream result is set
        /// on MainActivity.Instance.PickImageTaskCompletionSource.
        /// </summary>
        public Task<Stream> GetImageLocalFolder()
        {
            var imageIntent = new Intent();
            imageIntent.SetType("image/*");
            imageIntent.SetAction(Intent.ActionGetContent);
            (MainActivity.Instance as Activity).StartActivityForResult(
               Intent.CreateChooser(imageIntent, "Select Picture"), MainActivity.PickImageId);

            // Save the TaskCompletionSource object as a property in OnCreate 
            // so that it can be referenced in OnRequestPermissionsResult.
            MainActivity.Instance.PickImageTaskCompletionSource = new TaskCompletionSource<Stream>();

            // Return Task object.
            return MainActivity.Instance.PickImageTaskCompletionSource.Task;
        }
    }
}
