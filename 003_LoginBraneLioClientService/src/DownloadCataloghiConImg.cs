/*
 * Downloads catalogue archives from a remote service, unpacks each one into a per-catalogue folder
 * under the catalogues directory, and reports progress, errors and completion through the base
 * class's events. start runs the whole job on a background task. It asks the service for the file
 * list, picks the archives to fetch, and hands them to GetHttpStreamPOST. The Finished callback
 * then installs them one by one. Stop, the callbacks and the installation loop all share the work
 * flag, so clearing it makes each stage stop at its next check.
 */
using Login.BraneLio.ClientService.MyMB;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.BraneLio.Utility.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;

namespace Login.BraneLio.ClientService
{
    [Obsolete]
    public class DownloadCataloghiConImg : ProcessoElaborazioneGenerico
    {
        /// <summary>
        /// Counts consecutive HTTP errors; the ErroreHTTP callback compares it with
        /// NumeroTentativi, and any chunk with positive speed resets it to zero.
        /// </summary>
        private int NumeroTentativiCount;
        readonly string host;
        public DirectoryInfo baseCataloghi;
        readonly DirectoryInfo temp;
        public Utente utente;

        public void Stop()
        {
            stop();
        }

        public override void stop()
        {
            base.stop();
            work = false;
        }

        /// <summary>
        /// True only for a non-empty bare file name: "42.zip" passes, while "dir/42.zip", "." and
        /// ".." fail. This keeps a server-supplied name combined with the temp folder from pointing
        /// elsewhere.
        /// </summary>
        private static bool IsNomeFileLocale(string nome)
        {
            return !string.IsNullOrEmpty(nome) && nome == Path.GetFileName(nome) && nome != "." && nome != "..";
        }
        public int NumeroTentativi = 10;
        public DownloadCataloghiConImg(string url, Utente ut)
        {
            host = url;

            utente = ut;

            // The legal address is cleared on the Utente that is later sent as the argument of
            // GetListaCataloghiAsync.
            if (this.utente != null && this.utente.Agente != null)
            {
                this.utente.Agente.IndirizzoSedeLegale = null;
            }

            // The retry limit comes from the HTTP error setting when ParametriDAL exists,
            // otherwise it is 60, and it replaces the initializer value of 10.
            this.NumeroTentativi = Ambiente.ambienteCorrente.ParametriDAL == null ? 60 : Ambiente.ambienteCorrente.ParametriDAL.NumeroTentativiErroreHttp;
            var base1 = new DirectoryInfo(Path.Combine(Ambiente.ambienteCorrente.baseDirectory));
            temp = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
            baseCataloghi = new DirectoryInfo(Path.Combine(base1.FullName, "cataloghi"));

            if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.UtilityDAL != null)
            {
                // The no-op handlers give each event at least one subscriber once this branch
                // runs.
                eventoErrore += m => { };
                eventoTerminato += () => { };
            }
        }

        /// <summary>
        /// Starts only when no run is active; a second call while work is true reports "Operazione
        /// annullata." instead. base.start is called in both cases.
        /// </summary>
        public override void start()
        {
            base.start();
            if (work == false)
            {
                work = true;
                // The temp folder is wiped and recreated so that no archive from an earlier run is
                // installed. Create on the existing catalogues folder does nothing.
                if (temp.Exists)
                {
                    temp.Delete(true);
                }
                temp.Create();
                baseCataloghi.Create();
                OnEventoAvanzamento(0, 0, "Connessione in corso...", "");
                Task.Factory.StartNew(() =>
                {
                    MyMB.MyMBServiceClient service = Utility.GetMyMBServiceClient(host);
                    // The completion handler is attached before the async call at the end of this
                    // task so that the result cannot be missed.
                    service.GetListaCataloghiCompleted += delegate (object sender, GetListaCataloghiCompletedEventArgs e2)
                    {
                        try
                        {
                            if (work)
                            {
                                if (e2.Result != null)
                                {
                                    List<InfoFile> lCatalogoScaricare = new List<InfoFile>();
                                    // The server list is narrowed to the entries for locally
                                    // known, releasable catalogues, matched on the name before the
                                    // first dot; catalogue ID 42 picks up both "42.zip" and
                                    // "42.pdf".
                                    foreach (var catalogo in Ambiente.ambienteCorrente.ArticoloDAL.GetListaCataloghiArticoli(60))
                                    {
                                        if (catalogo.IsPeriodoRilasciabile)
                                        {
                                            lCatalogoScaricare = lCatalogoScaricare.Concat(e2.Result.Where(c => c.NameFile.Split('.')[0] == catalogo.ID.ToString())).ToList();
                                        }
                                    }

                                    // A local PDF whose same-named folder (EndPoint without its
                                    // last four characters) is missing counts as not installed: it
                                    // is queued again and its file is deleted.
                                    var lFilePdf = Supporto.GetCataloghi().Where(x => x.Tag == "CATPDF").ToList();
                                    List<InfoFile> newCat = new List<InfoFile>();
                                    foreach (var cat in lFilePdf)
                                    {
                                        if (!Directory.Exists(cat.EndPoint.Substring(0, cat.EndPoint.Length - 4)))
                                        {
                                            newCat.Add(cat);
                                            File.Delete(cat.EndPoint);
                                        }
                                    }
                                    // A server PDF with no local PDF of the same name and length
                                    // is also queued, so a size change triggers a fresh download.
                                    foreach (var newCatalogo in lCatalogoScaricare.Where(x => x.Tag == "CATPDF"))
                                    {
                                        if (lFilePdf.Any(p => p.NameFile == newCatalogo.NameFile && p.Length == newCatalogo.Length) == false) newCat.Add(newCatalogo);
                                    }
                                    // Only the ZIP archives are actually downloaded: those with a
                                    // bare file name whose base name matches a queued PDF. The PDF
                                    // entries serve only to select them.
                                    var dl = lCatalogoScaricare.Where(v => v.Tag == "CATZIP" && IsNomeFileLocale(v.NameFile) && newCat.Any(p => p.NameFile.Split('.')[0] == v.NameFile.Split('.')[0])).ToList();

                                    // These arrays are parallel and indexed like dl. Each one
                                    // holds the URL, the expected size, the temp destination and
                                    // the POST body for the same archive.
                                    string[] source = dl.Select(x => host + x.EndPoint).ToArray();
                                    long[] lSize = dl.Select(x => x.Length).ToArray();
                                    string[] lFile = dl.Select(x => Path.Combine(temp.FullName, x.NameFile)).ToArray();

                                    string[] lBody = new string[source.Count()];

                                    for (int i = 0; i < dl.Count; i++)
                                    {
                                        // The body is the current user's codes, password, culture
                                        // and the file name, serialized as an XML List<string>,
                                        // encoded as ASCII (non-ASCII characters become '?') and
                                        // then Base64.
                                        List<string> param = new List<string>();
                                        param.Add(Ambiente.ambienteCorrente.UtenteCorrente.Codice);
                                        param.Add(Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno);
                                        param.Add(Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario);
                                        param.Add(Ambiente.ambienteCorrente.UtenteCorrente.Password);
                                        param.Add(Ambiente.ambienteCorrente.UtenteCorrente.userCulture);
                                        param.Add(dl[i].NameFile);

                                        XmlSerializer writer =
                                            new XmlSerializer(param.GetType());
                                        StringWriter sw = new StringWriter();
                                        writer.Serialize(sw, param);
                                        var bArray = (Encoding.ASCII.GetBytes(sw.ToString()));
                                        lBody[i] = Convert.ToBase64String(bArray);
                                    }

                                    GetHttpStreamPOST ghs = new GetHttpStreamPOST();
                                    ghs.bufferSize = 16384;

                                    ghs.HaveChunk = ((perc, tot, totc, trim, speed, msg) =>
                                    {
                                        // Any progress with positive speed clears the error
                                        // counter, so the retry limit applies only to errors in a
                                        // row.
                                        if (speed > 0)
                                        {
                                            this.NumeroTentativiCount = 0;
                                        }
                                        // The current work flag is copied into the downloader on
                                        // every chunk, so a stop reaches it at the next chunk.
                                        ghs.work = work;
                                        if (work)
                                        {
                                            string txt = "Download cataloghi...";
                                            OnEventoAvanzamento(1, perc, txt, msg);
                                        }
                                    });
                                    ghs.Error = ((m) =>
                                    {
                                        OnEventoErrore(m);
                                    });
                                    // With NumeroTentativi at 10, errors 1 to 10 each block this
                                    // thread for 5 s and return true. The 11th is handed to
                                    // OnEventoErroreHTTP, and a true answer resets the count for
                                    // another 10 waits. When work is false the callback returns
                                    // false.
                                    ghs.ErroreHTTP = ((m) =>
                                    {
                                        this.NumeroTentativiCount++;
                                        if (work)
                                        {
                                            if (this.NumeroTentativiCount <= this.NumeroTentativi)
                                            {
                                                Task.Delay(5000).Wait();
                                                return true;
                                            }
                                            else
                                            {
                                                var bRes = OnEventoErroreHTTP(m);
                                                if (bRes)
                                                    this.NumeroTentativiCount = 0;
                                                return bRes;
                                            }
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    });
                                    ghs.Finished = (() =>
                                    {
                                        if (work == false)
                                        {
                                            return;
                                        }
                                        // Stores the downloader's media in mediaDown before
                                        // installation begins.
                                        mediaDown = ghs.media;
                                        OnEventoAvanzamento(2, 0, "Installazione in corso...", "Attendi alcuni istanti...");

                                        // Each expected archive must exist. A missing file or any
                                        // exception stops the loop, clears work and reports an
                                        // error, so later archives are skipped.
                                        foreach (string cf in lFile)
                                        {
                                            FileInfo fileCatalogo = new FileInfo(cf);
                                            if (fileCatalogo.Exists)
                                            {
                                                if (work == false)
                                                {
                                                    return;
                                                }

                                                string nomeCatalogoPdf = Path.ChangeExtension(fileCatalogo.Name, ".pdf");
                                                // The extension is removed by Replace, so "42.zip"
                                                // gives the folder name "42".
                                                var p = fileCatalogo.Name.Replace(fileCatalogo.Extension, string.Empty);
                                                var dirTemp = Path.Combine(baseCataloghi.FullName, p);

                                                try
                                                {
                                                    // Any old folder is removed so that extraction
                                                    // starts from an empty directory.
                                                    if (Directory.Exists(dirTemp))
                                                    {
                                                        Directory.Delete(dirTemp, true);
                                                    }
                                                    Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(fileCatalogo.FullName, dirTemp);

                                                    // The extracted PDF is moved up next to the folders,
                                                    // replacing any previous copy. File.Delete does not
                                                    // throw when the file is absent.
                                                    File.Delete(Path.Combine(baseCataloghi.FullName, nomeCatalogoPdf));
                                                    File.Move(Path.Combine(dirTemp, nomeCatalogoPdf), Path.Combine(baseCataloghi.FullName, nomeCatalogoPdf));

                                                    // Page images are rendered only when the archive
                                                    // held nothing but the PDF. Each page becomes
                                                    // "<name>-<page>-H.jpg" with pages counted from 1,
                                                    // for example "42-1-H.jpg", and the page count is
                                                    // re-read on every iteration.
                                                    if(Ambiente.ambienteCorrente.Platform.GetListFilesInDirectory(dirTemp).Length == 0)
                                                    {
                                                        for (int np = 1; np <= Ambiente.ambienteCorrente.Platform.GetPdfPageCount(Path.Combine(baseCataloghi.FullName, Path.ChangeExtension(fileCatalogo.Name, ".pdf"))); np++)
                                                        {
                                                            var stream = Ambiente.ambienteCorrente.Platform.GetPngPdfPage(Path.Combine(baseCataloghi.FullName, nomeCatalogoPdf), np, 300);
                                                            Ambiente.ambienteCorrente.Platform.SaveStreamIntoFile(stream, Path.Combine(baseCataloghi.FullName, p, string.Format("{0}-{1}-H.jpg", p, np)));
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    work = false;
                                                    OnEventoErrore(ex.Message);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                work = false;
                                                OnEventoErrore("Errore download parziale. " + cf);
                                                break;
                                            }
                                        }
                                        // The temp folder is removed even after a failure, but
                                        // completion is signalled only if work is still true.
                                        temp.Delete(true);
                                        if (work)
                                        {
                                            OnEventoTerminato();
                                        }
                                    });
                                    ghs.Downloads(source, lSize, lFile, lBody);
                                }
                                else
                                {
                                    // A null result is treated as nothing to download, and the run
                                    // finishes normally.
                                    temp.Delete(true);
                                    if (work)
                                    {
                                        OnEventoTerminato();
                                    }
                                }
                            }
                        }
                        catch (Exception c)
                        {
                            work = false;
                            OnEventoErrore(c.Message);
                        }
                    };
                    service.GetListaCataloghiAsync(utente);
                });
            }
            else
            {
                OnEventoErrore("Operazione annullata.");
            }
        }
    }
}
