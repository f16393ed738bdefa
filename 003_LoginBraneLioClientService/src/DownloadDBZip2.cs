/*
 * Downloads the sync archives (common database, user database, logos and the Lucene article index)
 * from a service and installs them under the local base directory. start empties a temp folder,
 * then on a background task asks the service client for the list of sync files. It hands the
 * matching endpoints, sizes, target paths and a Base64 XML copy of the user to a POST downloader.
 * The downloader's callbacks report progress and retry HTTP errors up to a limit. When the
 * download finishes, each archive is extracted and its files are moved into place by CopyAll, then
 * catalog records are refreshed from files on disk. The shared work flag, cleared by stop, is
 * checked at each stage so the process can end early.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Login.BraneLio.Utility;
using Login.BraneLio.Utility.Network;

namespace Login.BraneLio.ClientService
{
    [Obsolete]
    public class DownloadDBZip2 : ProcessoElaborazioneGenerico
    {
        /// <summary>
        /// Counts consecutive HTTP errors. It is compared with NumeroTentativi in ErroreHTTP and
        /// reset to zero by any chunk with positive speed, or when the user accepts a retry.
        /// </summary>
        private int NumeroTentativiCount;

        /// <summary>
        /// Number of silent retries before the user is asked; the constructor replaces the default
        /// 10 with the environment value or 20.
        /// </summary>
        public int NumeroTentativi = 10;

        private readonly string host;
        public DirectoryInfo baseDB;
        private readonly DirectoryInfo temp;
        private readonly DirectoryInfo loghi;
        private readonly FileInfo fileDBCommons;
        private readonly FileInfo fileDBUser;
        private readonly FileInfo fileLoghi;
        private readonly FileInfo fileIndiciLucene;
        private readonly int totFasi = 9;
        private readonly int fase;
        /// <summary>
        /// Filled from the downloader's media value when the download finishes.
        /// </summary>
        public double mediaDown;
        private readonly Sincronizzazione sincEntity;
        public Utente utente;

        public DownloadDBZip2(string url, Utente ut)
        {
            host = url;
            utente = ut;
            dict = Utility.dict;

            try
            {
                // Falls back to 20 both when ParametriDAL is null and when reading it throws.
                NumeroTentativi = Ambiente.ambienteCorrente.ParametriDAL != null ? Ambiente.ambienteCorrente.ParametriDAL.NumeroTentativiErroreHttp : 20;
            }
            catch (Exception)
            {
                NumeroTentativi = 20;
            }

            baseDB = new DirectoryInfo(
                Path.Combine(Ambiente.ambienteCorrente.baseDirectory));
            // The same temp path is used by DownloadFoto, and both classes delete and recreate it
            // when they start.
            temp =
                new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
            loghi =
                new DirectoryInfo(Path.Combine(baseDB.FullName, "logo_img"));

            fileDBCommons =
                new FileInfo(Path.Combine(temp.FullName, "DB_Commons.zip"));
            fileDBUser =
                new FileInfo(Path.Combine(temp.FullName, "DB_" + utente.Codice + ".zip"));
            fileLoghi =
                new FileInfo(Path.Combine(temp.FullName, "Loghi.zip"));
            fileIndiciLucene =
                new FileInfo(Path.Combine(temp.FullName, "MYARTMAG.zip"));
        }

        /// <summary>
        /// Starts only when no run is active; otherwise it reports the cancelled-operation label
        /// and returns.
        /// </summary>
        public override void start()
        {
            base.start();
            if (!work)
            {
                work = true;
                // Deleting the folder recursively keeps leftover archives from an earlier run from
                // passing the Exists checks in Finished.
                if (temp.Exists)
                    temp.Delete(true);
                temp.Create();

                OnEventoAvanzamento(0, 0, GetLabel("MsgConnessioneincorso"), "");


                Task.Factory.StartNew(() =>
                {
                    var c = Utility.GetMyMBServiceClient(host);
                    // The handler is attached before the async call at the end of the task so the
                    // completion cannot be missed.
                    c.GetInfoFilesSincronizzazioneCompleted += (sender, e) =>
                    {
                        // A reply that arrives after stop is ignored.
                        if (!work) return;
                        try
                        {
                            // Only the four known tags are kept and any other entry is dropped.
                            // The arrays built next share this order, so index i refers to the
                            // same file in each of them.
                            var files =
                                e.Result.Where(
                                    x =>
                                        x.Tag == "DBCOMMONS" || x.Tag == "DBUSER" || x.Tag == "LOGHI" ||
                                        x.Tag == "INDICI_LUCENE_ARTICOLI").ToArray();
                            // The server's endpoint is appended directly to the host string with
                            // no separator added.
                            var endpoints = files.Select(x => host + x.EndPoint).ToArray();
                            var lenghts = files.Select(x => x.Length).ToArray();
                            var files2 = files.Select(x => Path.Combine(temp.FullName, x.NameFile)).ToArray();
                            // Rejects the whole batch if any server-supplied name resolves outside
                            // temp, for example "..\\x.zip". The exception is caught by the outer
                            // handler, which stops the run and reports it.
                            if (files2.Any(x => !IsUnderDirectory(temp.FullName, x)))
                                throw new InvalidDataException(GetLabel("MsgErroredownloadparziale"));
                            var ASCII = new ASCIIEncoding();
                            string postData = string.Empty;
                            // The user is serialized to XML, turned into ASCII bytes and then
                            // Base64-encoded. Encoding.ASCII replaces non-ASCII characters with
                            // '?'.
                            var xs = new XmlSerializer(utente.GetType());
                            var sw = new StringWriter();
                            xs.Serialize(sw, utente);
                            var data = Encoding.ASCII.GetBytes(sw.ToString());
                            postData = Convert.ToBase64String(data);

                            // The same body is sent for every file, one entry per endpoint.
                            var postDatas = files.Select(x => postData).ToArray();

                            var ghs = new GetHttpStreamPOST { bufferSize = 16384 };
                            ghs.HaveChunk = (perc, tot, totc, trim, speed, msg) =>
                            {
                                // A chunk with positive speed means data is flowing, so the limit
                                // counts only consecutive failures.
                                if (speed > 0)
                                {
                                    NumeroTentativiCount = 0;
                                }
                                // Copies the stop flag into the downloader on every chunk so it
                                // can end its transfer.
                                ghs.work = work;
                                if (!work) return;
                                string m = GetLabel("MsgDownloadaggiornamenti");
                                OnEventoAvanzamento(1, perc, m, msg);
                            };
                            ghs.Error = (m) => OnEventoErrore(m);
                            // Returning true asks the downloader to retry. With NumeroTentativi
                            // 20, errors 1 to 20 each block this thread for five seconds and
                            // retry. Error 21 goes to OnEventoErroreHTTP, and if that returns true
                            // the counter restarts from zero.
                            ghs.ErroreHTTP = (m) =>
                            {
                                NumeroTentativiCount++;
                                if (work)
                                {
                                    if (NumeroTentativiCount <= NumeroTentativi)
                                    {
                                        Task.Delay(5000).Wait();
                                        return true;
                                    }

                                    bool resul = OnEventoErroreHTTP(m);
                                    if (resul)
                                    {
                                        NumeroTentativiCount = 0;
                                    }
                                    return resul;
                                }

                                return false;
                            };
                            // Runs once all downloads have ended. It is the only path that
                            // installs files and raises the terminated event.
                            ghs.Finished = () =>
                            {
                                if (!work) return;
                                mediaDown = ghs.media;

                                OnEventoAvanzamento(2, 0, GetLabel("MsgInstallazioneincorso"), GetLabel("MsgAttendialcuniinstanti"));
                                // The Lucene archive is optional, but the other three must all be
                                // present; otherwise a partial-download error is reported.
                                if (fileDBUser.Exists && fileDBCommons.Exists && fileLoghi.Exists)
                                {
                                    GC.SuppressFinalize(this);
                                    GC.SuppressFinalize(fileDBUser);
                                    GC.SuppressFinalize(fileDBCommons);
                                    GC.SuppressFinalize(fileLoghi);
                                    GC.SuppressFinalize(fileIndiciLucene);
                                    // Closes the database connection before the database files are
                                    // overwritten, then waits five seconds before touching them.
                                    Ambiente.ambienteCorrente.Platform.DisposeConnection();

                                    Task.Delay(5000).Wait();

                                    //Extract the db common 
                                    try
                                    {
                                        // The stop flag is checked again before each archive, so a
                                        // stop during installation leaves the remaining archives
                                        // untouched.
                                        if (!work)
                                            return;
                                        var commonsDir = Path.Combine(temp.FullName,
                                            "commons");
                                        // Each archive is installed in its own try block; a
                                        // failure in a database archive ends the sync with an
                                        // error, while a failure in the others is swallowed and
                                        // the next one is still installed; only the Lucene index
                                        // copies subfolders.
                                        Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(fileDBCommons.FullName, commonsDir);
                                        // false moves only the files at the archive's top level
                                        // into the base directory.
                                        Copy(commonsDir, baseDB.FullName,
                                            false);
                                    }
                                    catch (Exception ex)
                                    {
                                        work = false;
                                        OnEventoErrore(ex.Message);
                                        return;
                                    }

                                    try
                                    {
                                        if (!work)
                                            return;
                                        var userDir = Path.Combine(temp.FullName,
                                            "user");
                                        Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(fileDBUser.FullName, userDir);
                                        Copy(userDir, baseDB.FullName,
                                            false);
                                    }
                                    catch (Exception ex)
                                    {
                                        work = false;
                                        OnEventoErrore(ex.Message);
                                        return;
                                    }


                                    try
                                    {
                                        if (!work)
                                            return;
                                        var logoDir = Path.Combine(temp.FullName,
                                            "loghi");
                                        Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(fileLoghi.FullName, logoDir);
                                        // Logos go into the logo_img folder rather than the base
                                        // directory.
                                        Copy(logoDir, loghi.FullName,
                                            false);
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    if (fileIndiciLucene.Exists)
                                    {
                                        try
                                        {
                                            if (!work)
                                                return;
                                            var luceneTemp = Path.Combine(temp.FullName,
                                                "MYARTMAG");
                                            Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(fileIndiciLucene.FullName, luceneTemp);
                                            // Only this call moves subfolders too, into
                                            // base/Lucene/MYARTMAG.
                                            Copy(luceneTemp,
                                                Path.Combine(baseDB.FullName,
                                                    "Lucene",
                                                    "MYARTMAG"), true);

                                        }
                                        catch (Exception)
                                        {


                                        }
                                    }




                                    // The temp folder and any files left in it are removed after
                                    // installation. This step is outside any try block in this
                                    // handler.
                                    GC.Collect();
                                    temp.Delete(true);
                                    try
                                    {
                                        Ambiente.ambienteCorrente.Platform.DisposeConnection();

                                        // Catalog records are refreshed only when catalog sync is
                                        // enabled in the environment parameters.
                                        if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.ParametriDAL != null && Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataSincronizzazioneCataloghi)
                                        {
                                            DirectoryInfo dirCataloghi = new DirectoryInfo(System.IO.Path.Combine(this.baseDB.FullName, "cataloghi"));
                                            if (dirCataloghi.Exists)
                                            {
                                                foreach (string f in System.IO.Directory.GetFiles(dirCataloghi.FullName))
                                                {
                                                    System.IO.FileInfo f1 = new System.IO.FileInfo(f);
                                                    // Only names with a dot and a numeric first part are
                                                    // used. "123.pdf" gives key 123, while "abc.pdf" or
                                                    // "123" are skipped.
                                                    string[] chiave=f1.Name.Split('.');
                                                    if (chiave.Count() > 1 && int.TryParse(chiave[0].Trim(),out int chiavenum))
                                                    {
                                                        string firmaMD5 = "";
                                                        if (File.Exists(f1.FullName))
                                                        { 
                                                            // The file's MD5 is written as 32 lowercase hex
                                                            // characters.
                                                            using (var md5 = System.Security.Cryptography.MD5.Create())
                                                            {
                                                                using (var stream = File.OpenRead(f1.FullName))
                                                                {
                                                                    var hash = md5.ComputeHash(stream);
                                                                    //convert the byte array to hexadecimal string
                                                                    StringBuilder sb = new StringBuilder();
                                                                    for (int i = 0; i < hash.Length; i++)
                                                                    {
                                                                        sb.Append(hash[i].ToString("x2"));
                                                                    }
                                                                    firmaMD5 = sb.ToString();
                                                                }
                                                            }
                                                        }

                                                        // The record found by the key is updated with the
                                                        // fresh hash and the presence flag, then deleted and
                                                        // reinserted. Any failure in this block is
                                                        // swallowed, so completion is still reported.
                                                        CatalogoArticoli catalogo = Ambiente.ambienteCorrente.DocumentoTecnicoDAL.GetListaDettagliataDocumentiTecnici(null,chiavenum).FirstOrDefault();
                                                        if (catalogo != null)
                                                        {
                                                            catalogo.FirmaMD5RilevataSuDispositivo = firmaMD5;
                                                            catalogo.IsFilePresenteSuDispositivo = true;
                                                            Ambiente.ambienteCorrente.ArticoloDAL.EliminaCatalogo(chiavenum);
                                                            Ambiente.ambienteCorrente.ArticoloDAL.InsertCatalogoArticoli(catalogo);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception) { }

                                    // Phase 3 marks the end of installation; the terminated event
                                    // follows.
                                    OnEventoAvanzamento(3, 0, String.Empty, String.Empty);
                                    OnEventoTerminato();
                                    return;
                                }

                                OnEventoErrore(GetLabel("MsgErroredownloadparziale"));
                            };

                            // Starts the transfers. Lengths and post bodies are matched to
                            // endpoints by index.
                            ghs.Downloads(endpoints, lenghts, files2, postDatas);
                        }
                        catch (Exception ex)
                        {
                            work = false;
                            OnEventoErrore(ex.Message);
                        }
                    };
                    // Clears the agent's address on the caller's user object. Because the
                    // completion handler serializes the user later, the posted XML also lacks this
                    // field.
                    if (utente != null && utente.Agente != null)
                        utente.Agente.IndirizzoSedeLegale = null;
                    c.GetInfoFilesSincronizzazioneAsync(utente);
                });
                return;
            }
            OnEventoErrore(GetLabel("MsgOperazioneannullata"));
        }

        /// <summary>
        /// Only clears the flag; running callbacks see it at their next check.
        /// </summary>
        public override void stop()
        {
            base.stop();
            work = false;
        }



        /// <summary>
        /// Both paths are normalized with GetFullPath, and a trailing separator is appended to the
        /// base so that "…\\mymbtemp2\\x" does not match "…\\mymbtemp". The comparison is ordinal,
        /// so it is case-sensitive, and the base path itself returns false.
        /// </summary>
        private static bool IsUnderDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        private void Copy(string sourceDirectory, string targetDirectory
            , bool isCopySubDirectory)
        {
            var diSource = new DirectoryInfo(sourceDirectory);
            var diTarget = new DirectoryInfo(targetDirectory);

            CopyAll(diSource, diTarget, isCopySubDirectory);
        }

        /// <summary>
        /// Moves rather than copies, so the source files are gone afterwards.
        /// </summary>
        private static void CopyAll(DirectoryInfo source, DirectoryInfo target, bool isCopySubDirectory)
        {
            // Check if the target directory exists, if not, create it.
            if (Directory.Exists(target.FullName) == false)
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Move each file into its new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                string fiName = fi.Name;
                string fiNameFullName = fi.FullName;
                // Each file is replaced in four steps. The source is moved to new_name, any
                // existing target is moved to old_name, new_name is moved to the final name, and
                // then old_name is deleted.
                string fiNameFullNameOld = Path.Combine(target.FullName, "old_" + fiName);
                string fiNameFullNameNew = Path.Combine(target.FullName, "new_" + fiName);
                string fiFullName = Path.Combine(target.FullName, fiName);


                try
                {
                    // Leftover old_ or new_ files are cleared first because File.Move fails when
                    // its destination exists. A failed delete here surfaces at the next Move.
                    if (File.Exists(fiNameFullNameOld))
                        File.Delete(fiNameFullNameOld);
                    if (File.Exists(fiNameFullNameNew))
                        File.Delete(fiNameFullNameNew);
                }
                catch (Exception)
                {
                }

                File.Move(fiNameFullName, fiNameFullNameNew);
                if (File.Exists(fiFullName))
                    File.Move(fiFullName, fiNameFullNameOld);

                File.Move(fiNameFullNameNew, fiFullName);

                if (File.Exists(fiNameFullNameOld))
                {
                    try
                    {
                        // A failed delete of the old copy is ignored; the new file is already in
                        // place.
                        File.Delete(fiNameFullNameOld);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Copy each subdirectory using recursion.
            if (isCopySubDirectory)
            {
                // CreateSubdirectory returns the existing folder if it is already there, so
                // repeated installs merge into it.
                foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                {
                    DirectoryInfo nextTargetSubDir =
                        target.CreateSubdirectory(diSourceSubDir.Name);
                    CopyAll(diSourceSubDir, nextTargetSubDir,
                        isCopySubDirectory);
                }
            }

        }
    }
}
