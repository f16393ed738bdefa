/*
 * Downloads technical documents from the server into the local "cataloghi" folder on a background
 * task and reports progress, errors and the end of the run through the base class events. start()
 * asks the server for document ids, either all of them or those tied to oarti, and lets
 * GestioneDocumentoTecnico reduce that list to the ids this client must update. Each id then goes
 * through the same steps: download its zip, fetch its metadata, extract the file and copy it into
 * place, update the local records, tell the server the sync ended, and for PDFs render a
 * first-page PNG. A fresh MyMBWebClient is built for each request, and the shared work flag,
 * cleared by stop(), is checked between steps so a stop takes effect at the next check.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using System.Collections.Generic;
using Login.BraneLio.ClientService.Json;
using System.IO;
using System.Linq;

namespace Login.BraneLio.ClientService
{
    public class DownloadDocTec : ProcessoElaborazioneGenerico
    {
        /// <summary>
        /// Written from the background task and read from other threads, hence volatile; set on
        /// download, metadata or run failures.
        /// </summary>
        public volatile bool error;
        /// <summary>
        /// Set once any document has been copied into the catalogue folder and its local records
        /// updated.
        /// </summary>
        public volatile bool newDoc;

        readonly string host;
        readonly DirectoryInfo baseDB;
        readonly DirectoryInfo temp;
        readonly DirectoryInfo b2b;
        readonly Utente utente;

        /// <summary>
        /// Passed as the retry count to HttpStreamManagerAsync for every zip download; the
        /// constructor sets it to 5.
        /// </summary>
        public int NumeroTentativi;
        int NumeroTentativiCount;

        /// <summary>
        /// The client of the step currently running; it is replaced for every request, so stop()
        /// only reaches the latest one.
        /// </summary>
        MyMBWebClient service;

        long numCampioni;

        /// <summary>
        /// Clearing work makes the download loop break at its next check; clearing the client's
        /// flag reaches the request in progress.
        /// </summary>
        public override void stop()
        {
            work = false;
            if (service != null)
                service.work = false;
        }

        public DownloadDocTec(string url, Utente utente)
        {
            host = url;
            this.utente = utente;
            NumeroTentativi = 5;
            baseDB = new DirectoryInfo(Path.Combine(Ambiente.ambienteCorrente.baseDirectory));
            temp = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
            // The same folder that pfdoc and the PNG preview paths are built on, so it must exist
            // before any copy.
            b2b = new DirectoryInfo(Path.Combine(baseDB.FullName, "cataloghi"));
            b2b.Create();
            if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.UtilityDAL != null)
            {
                eventoErrore += (m) =>
                {
                };

                eventoTerminato += () =>
                {
                };
            }
        }

        public override void start()
        {
            // The base start runs first; the download only begins if no run has set work already.
            base.start();
            if (!work)
            {
                work = true;
                // The temp folder is emptied on each start so zips and extracted folders from an
                // earlier run can't be read as this run's files.
                if (temp.Exists)
                    temp.Delete(true);
                temp.Create();
                error = false;
                // start() returns at once; callers learn that the run is over only through
                // eventoTerminato, since every path of the task ends by raising it.
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        this.OnEventoAvanzamentoExt(-1, 0, "Ricerca documenti in corso...", "", "");

                        List<int> ld = null;

                        if (service != null)
                            service.work = false;

                        service = new MyMBWebClient(host, utente)
                        {
                            ErroreHTTP = delegate (string endpoint, int cstat, string msg, string longmsg)
                            {
                                // HTTP errors of the listing call are forwarded to the generic
                                // error event, and its result is returned to the client.
                                return OnEventoErroreHTTP(msg);
                            }
                        };

                        // Mode 0 checks every technical document; mode 1 checks only those tied to
                        // oarti. Any other value leaves ld null, and the Count check below then
                        // throws into the outer catch, which raises the end event.
                        if (mode == 0)
                        {
                            var r = await service.GetListaDocumentiTecniciJS();
                            // A failed listing ends the run with the end event but without setting
                            // error.
                            if (r.cstat != CST.OK)
                            {
                                OnEventoTerminato();
                                service.work = false;
                                return false;
                            }

                            ld = GestioneDocumentoTecnico.GetListaDiDocumentiTecniciDaAggiornareSuClient(Ambiente.ambienteCorrente, r.result);


                        }
                        if (mode == 1)
                        {
                            var r = await service.GetListaDocumentiTecniciXArticoliJS(oarti, utente.userCulture);
                            if (r.cstat != CST.OK)
                            {
                                OnEventoTerminato();
                                service.work = false;
                                return false;
                            }

                            ld = GestioneDocumentoTecnico.GetListaDiDocumentiTecniciXArticoliDaAggiornareSuClient(Ambiente.ambienteCorrente, r.result, oarti);
                        }

                        // An empty list skips the loop and goes straight to the end event.
                        if (ld.Count > 0)
                        {
                            OnEventoAvanzamentoExt(1, 0, GetLabel("MsgDownloaddocumenti"), "... KB/s  " + 1 + "/" + ld.Count, "");
                            for (int i = 0; i < ld.Count; i++)
                            {
                                int id = ld[i];

                            
                                try
                                {
                                    // Stops the client left over from the previous document, or
                                    // from the listing, before a new one is built.
                                    if (service != null)
                                        service.work = false;

                                    if (!work)
                                        break;

                                    // Start time, end time and byte count are local to one
                                    // document, so the speed shown is that document's own speed.
                                    var dtIniz = (DateTime?)null;
                                    var dtFine = (DateTime?)null;
                                    numCampioni = 0;
                                    long sizet = 0;

                                    service = new MyMBWebClient(host, utente);
                                    service.HaveChunk = delegate (string endpoint, double perc, long tot, long totc, double trim, double speed, string msg)
                                    {

                                    };
                                    service.ErroreHTTP = delegate (string endpoint, int cstat, string msg, string longmsg)
                                    {
                                        service.work = false;
                                        error = true;
                                        return false;
                                    };
                                    service.BeginDownload += delegate (DateTime dt, long count, long sized)
                                    {
                                        // Only the first BeginDownload time is kept, so a later
                                        // one for the same document doesn't move the start of the
                                        // interval.
                                        if (!dtIniz.HasValue)
                                            dtIniz = dt;
                                    };
                                    service.EndDownload += delegate (DateTime dt, long count, long sized)
                                    {
                                        dtFine = dt;
                                        sizet = count;
                                    };

                                    // Requests DownloadDocTecWeb with a query such as "?id=42",
                                    // retrying up to NumeroTentativi times.
                                    var r = await service.HttpStreamManagerAsync("DownloadDocTecWeb", null, null, null, "?id=" + id, -1, true, NumeroTentativi);
                                    
                                    service.work = false;

                                    // A failed download throws into the per-document catch, which
                                    // reports the failure to the server and moves on to the next
                                    // id.
                                    if (r.cstat != CST.OK)
                                    {
                                        service.work = false;
                                        error = true;
                                        throw new Exception(r.cstat + " " + r.rmess);
                                    }

                                    if (!work)
                                        break;

                                    string pfzip = Path.Combine(temp.FullName, id + ".zip");
                                    // The zip is stored as temp/<id>.zip, for example temp/42.zip,
                                    // which the extraction below reads back.
                                    Ambiente.ambienteCorrente.Platform.SaveStreamIntoFile(r.result, pfzip);

                                    if (dtFine.HasValue && dtIniz.HasValue)
                                    {
                                        // Bytes over seconds over 1024 gives KB/s: 2,048,000 bytes
                                        // in 4 seconds is 500 KB/s.
                                        var speedCorrent = sizet / dtFine.Value.Subtract(dtIniz.Value).TotalSeconds / 1024;
                                        mediaDown = (mediaDown * numCampioni + speedCorrent) / (numCampioni + 1);
                                        numCampioni++;
                                    }

                                    if (!work)
                                        break;
                                    service = new MyMBWebClient(host, utente);
                                    service.ErroreHTTP = delegate (string endpoint, int cstat, string msg, string longmsg)
                                    {
                                        service.work = false;
                                        error = true;
                                        throw new Exception(r.cstat + " " + r.rmess);
                                    };


                                    var r1 = await service.GetMetaDatiForDocumentoTecnicoJS(id);
                                    // A metadata failure skips this document without reporting it
                                    // to the server; the finally block still stops the client.
                                    if (r1.cstat != CST.OK)
                                    {
                                        service.work = false;
                                        error = true;
                                        continue;
                                    }

                                    // The extension is the text after the last dot of the server
                                    // file name: "manual.v2.pdf" gives "pdf", and a name with no
                                    // dot gives the whole name.
                                    string ext = r1.result.catalogo.NomeFile.Split('.').Last();

                                    string dirext = Path.Combine(temp.FullName, id.ToString());
                                    string pfext = Path.Combine(dirext, id + "." + ext);
                                    string pfdoc = Path.Combine(baseDB.FullName, "cataloghi", id + "." + ext);

                                    if (!work)
                                        break;
                                    // The archive must hold a file named <id>.<ext>; if the zip or
                                    // that file is missing, the exception sends the id to the
                                    // failure report and nothing is copied or recorded.
                                    if (Ambiente.ambienteCorrente.Platform.ExistFile(pfzip))
                                    {
                                        Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(pfzip, dirext);

                                        if (Ambiente.ambienteCorrente.Platform.ExistFile(pfext))
                                        {
                                            // The metadata and local data are updated only after
                                            // the file is in place, so the records always describe
                                            // a copied file.
                                            Ambiente.ambienteCorrente.Platform.CopyFile(pfext, pfdoc);
                                            GestioneDocumentoTecnico.UpdateMetaDatiDocumentoTecnico(Ambiente.ambienteCorrente, id, r1.result.catalogo, r1.result.listlink, r1.result.listpagina);
                                            GestioneDocumentoTecnico.UpdateDatiLocaliDocumentoTecnico(Ambiente.ambienteCorrente, id);
                                        }
                                        else
                                        {
                                            throw new Exception("Error Copy File Zip");
                                        }
                                    }
                                    else
                                    {
                                        throw new Exception("Error Extract File Zip");
                                    }
                                    newDoc = true;
                                    NumeroTentativiCount = 0;
                                    service = new MyMBWebClient(host, utente);
                                    service.ErroreHTTP = delegate (string endpoint, int cstat, string msg, string longmsg)
                                    {
                                        return false;
                                    };
                                    // Reports a successful sync (false, empty message); the result
                                    // isn't checked and the error callback returns false, so a
                                    // failure here doesn't undo the copy.
                                    var r4 = await service.SetFineSincDocuTecJS(id, "", false, "");

                                    if (ext.ToLower() == "pdf")
                                    {
                                        var fdoc = new FileInfo(pfdoc);
                                        if (File.Exists(fdoc.FullName))
                                        {
                                            // Renders page 1 of the PDF at size 250 and saves it
                                            // next to the document as, for example, 42.1.png for
                                            // 42.pdf.
                                            var png = Ambiente.ambienteCorrente.Platform.GetPngPdfPage(fdoc.FullName, 1, 250);
                                            var fpng = new FileInfo(Path.Combine(baseDB.FullName, "cataloghi", Path.ChangeExtension(fdoc.Name, "1.png")));
                                            Ambiente.ambienteCorrente.Platform.SaveStreamIntoFile(png, fpng.FullName);
                                        }
                                    }

                                    // Progress is the share of ids done, so the third of 8
                                    // documents gives 0.375 and the text "3/8", preceded by the
                                    // speed when both times were recorded.
                                    this.OnEventoAvanzamentoExt(1, (double)(i + 1) / ld.Count, GetLabel("MsgDownloaddocumenti"),
                                        (dtFine.HasValue && dtIniz.HasValue ? ((int)(sizet / dtFine.Value.Subtract(dtIniz.Value).TotalSeconds / 1024) + " KB/s ") : "") + (i + 1) + "/" + ld.Count, pfdoc);

                                }
                                catch (Exception ex1)
                                {
                                    // Reports the failed sync to the server with the exception
                                    // message; any error from that report is swallowed so the loop
                                    // can go on with the next id.
                                    try
                                    {
                                        service = new MyMBWebClient(host, utente);
                                        service.ErroreHTTP = delegate (string endpoint, int cstat, string msg, string longmsg)
                                        {
                                            return false;
                                        };
                                        var r2 = await service.SetFineSincDocuTecJS(id, "", true, StringUtility.GetMessageException(ex1));
                                        service.work = false;
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                                finally
                                {
                                    // Runs after success, skip or failure, so no client of this
                                    // document keeps working into the next iteration.
                                    service.work = false;
                                }
                            }
                        }

                        if (service != null)
                            service.work = false;


                        // Normal end of the run: the end event is raised once, after the loop
                        // finishes or breaks on a stop.
                        OnEventoTerminato();
                        return false;
                    }
                    catch (Exception)
                    {
                        // Errors outside the per-document handling, such as a failure before the
                        // loop, mark the run as failed, clear work so start() can run again, and
                        // still raise the end event.
                        error = true;
                        if (service != null)
                            service.work = false;
                        work = false;
                        OnEventoTerminato();
                        return false;
                    }
                });
            }
        }
    }
}
