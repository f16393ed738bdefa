/*
 * Brings the local article photos in line with the server. Missing photos are downloaded into a
 * B2B folder grouped by supplier code, and photos the server no longer lists are deleted. start
 * reads the local photo list on a background task and asks the service for the remote list. Its
 * completion handler deletes old photos, then requests new ones one at a time, using a semaphore
 * as a handshake between that loop and GetPhotoCompleted. The article code of each saved or
 * deleted photo is appended to oartiModificati. The work and error flags let Stop or a failed call
 * end the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using Login.BraneLio.ClientService.MyMB;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Login.BraneLio.Utility;

namespace Login.BraneLio.ClientService
{
    [Obsolete]
    public class DownloadFoto : ProcessoElaborazioneGenerico
    {


        /// <summary>
        /// Only clears the flag; the download loop checks it between photos.
        /// </summary>
        public void Stop()
        {
            work = false;
        }

        private readonly string host;
        /// <summary>
        /// Volatile because GetPhotoCompleted sets it on another thread and the loop reads it right
        /// after waking.
        /// </summary>
        public volatile bool error = false;
        private readonly DirectoryInfo baseDB;
        private readonly DirectoryInfo temp;
        private readonly DirectoryInfo b2b;

        /// <summary>
        /// timeoutMinuti covers the list request; timeoutMinutiF is applied to every photo request
        /// once the list arrives.
        /// </summary>
        public int timeoutMinuti = 5;
        public int timeoutMinutiF = 1;
        public Utente utente;
        /// <summary>
        /// Appended from both the delete loop and GetPhotoCompleted, so it can hold the same code
        /// more than once.
        /// </summary>
        public List<string> oartiModificati = new List<string>();

        public DownloadFoto(string url, Utente ut, string pathFotoB2b)
        {
            host = url;
            utente = ut;
            dict = Utility.dict;
            // The agent's address is cleared on the caller's user object before any request is
            // sent.
            if (utente != null && utente.Agente != null)
                utente.Agente.IndirizzoSedeLegale = null;
            baseDB = new DirectoryInfo(
                Path.Combine(Ambiente.ambienteCorrente.baseDirectory));
            temp =
                new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
            b2b =
                new DirectoryInfo(Path.Combine(baseDB.FullName, pathFotoB2b));
            // Sets a static path, so other users of GestioneFotoArticoli see this folder too.
            GestioneFotoArticoli.pathB2B = b2b.FullName;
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
            // When a run is already active, this reports the cancelled-operation label instead of
            // starting.
            if (!work)
            {
  
                work = true;
                if (temp.Exists)
                    temp.Delete(true);
                temp.Create();
                error = false;

                OnEventoAvanzamentoExt2(0, 0, 0, GetLabel("MsgRicercafotoincorso"), "", "");

                Task.Factory.StartNew(() =>
                {
                    // Clearing the cache makes the local list be read afresh.
                    GestioneFotoArticoli.cache = null;
                    List<Photo> lpLocal = GestioneFotoArticoli.GetNamefilePhotoCache(Ambiente.ambienteCorrente).ToList();
                    List<Photo> lpDiff = new List<Photo>(0);


                    // Works as a handshake with initial count 1 and maximum 1. With two new
                    // photos, the first WaitOne takes the count (1→0), photo 1 is requested, and
                    // the next WaitOne blocks. GetPhotoCompleted then releases (0→1), the wait
                    // takes it back (1→0), and the loop moves on to photo 2.
                    Semaphore s = new Semaphore(1, 1);
                    var service = Utility.GetMyMBServiceClient(host);
                    
                    // The longer timeouts apply to the list request sent at the end of the task.
                    service.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(timeoutMinuti);
                    service.Endpoint.Binding.OpenTimeout = TimeSpan.FromMinutes(timeoutMinuti);
                    service.Endpoint.Binding.ReceiveTimeout = TimeSpan.FromMinutes(timeoutMinuti);
                    service.Endpoint.Binding.CloseTimeout = TimeSpan.FromMinutes(timeoutMinuti);
                    service.InnerChannel.OperationTimeout = TimeSpan.FromMinutes(timeoutMinuti);
                    service.GetPhotoCompleted += (sender, e) =>
                    {
                        try
                        {
                            if (e.Result != null)
                            {
                                Photo p = e.Result;
                                // An empty supplier code is stored under folder "0".
                                if (p.codFornitore == "")
                                {
                                    p.codFornitore = "0";
                                }
                                DirectoryInfo di = new DirectoryInfo(Path.Combine(b2b.FullName, p.codFornitore));
                                string pathFoto = Path.Combine(di.FullName, p.filename);
                                // A photo whose folder or name resolves outside the B2B folder is
                                // skipped without error, though the semaphore is still released.
                                if (IsUnderDirectory(b2b.FullName, di.FullName) && IsUnderDirectory(b2b.FullName, pathFoto))
                                {
                                    di.Create();
                                    GestioneFotoArticoli.SalvaFoto(Ambiente.ambienteCorrente, p.img, pathFoto);
                                    oartiModificati.Add(p.oarti);
                                }
                                // The semaphore is released on both branches so the waiting loop
                                // never blocks forever on a null result.
                                s.Release(1);
                            }
                            else
                            {
                                s.Release(1);
                            }
                        }
                        catch (Exception ex)
                        {
                            work = false;
                            error = true;
                            // Releasing the semaphore wakes the loop waiting on it, which then
                            // ends without the finished event because error is set.
                            s.Release(1);
                            service.Abort();
                            OnEventoErroreHTTP(ex.Message);
                        }
                    };

                    service.GetListaPhotoCompleted += (sender, e) =>
                    {
                        if (work)
                        {
                            try
                            {
                                // Shorter timeouts apply from here on, to each single photo
                                // request.
                                service.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(timeoutMinutiF);
                                service.Endpoint.Binding.OpenTimeout = TimeSpan.FromMinutes(timeoutMinutiF);
                                service.Endpoint.Binding.ReceiveTimeout = TimeSpan.FromMinutes(timeoutMinutiF);
                                service.Endpoint.Binding.CloseTimeout = TimeSpan.FromMinutes(timeoutMinutiF);
                                service.InnerChannel.OperationTimeout = TimeSpan.FromMinutes(timeoutMinutiF);
                                Photo[] lp = e.Result;
                                lpDiff = GestioneFotoArticoli.GetNuoveFoto(Ambiente.ambienteCorrente, lp.ToList(), lpLocal.ToList());

                                foreach (
                                    Photo p in
                                        GestioneFotoArticoli.GetOldFoto(Ambiente.ambienteCorrente, lp.ToList(),
                                            lpLocal.ToList()))
                                {
                                    try
                                    {
                                        if (!work)
                                            break;
                                        // The supplier folder and article code come from parsing
                                        // the file name.
                                        Photo pp = GestioneFotoArticoli.BuildPhotoFromFileName(p.filename);
                                        var di = new DirectoryInfo(Path.Combine(b2b.FullName, pp.codFornitore));
                                        string pathFotoOld = Path.Combine(di.FullName, pp.filename);
                                        if (di.Exists && IsUnderDirectory(b2b.FullName, pathFotoOld))
                                        {
                                            File.Delete(pathFotoOld);
                                        }
                                        // The article code is recorded even when no file existed
                                        // to delete.
                                        oartiModificati.Add(pp.oarti);
                                    }
                                    catch (Exception) { }
                                }
                                if (lpDiff.Count > 0)
                                {
                                    string nomfil = "";
                                    try
                                    {
                                        s.WaitOne();
                                        for (int i = 0; i < lpDiff.Count; i++)
                                        {
                                            if (!work)
                                                break;
                                            Photo p = GestioneFotoArticoli.BuildPhotoFromFileName(lpDiff[i].filename);
                                            nomfil = p.filename;
                                            service.GetPhotoAsync(utente, p.oarti, p.progressivo);
                                            s.WaitOne();
                                            // A failed photo request returns here without raising
                                            // the terminated event.
                                            if (error)
                                                return;

                                            // The photo count and a 1-based index are passed, so
                                            // with five photos the first shows "1/5".
                                            if (work)
                                                OnEventoAvanzamentoExt2(1, lpDiff.Count, i + 1, GetLabel("MsgDownloadfotoarticoli"), (i + 1) + "/" + lpDiff.Count.ToString(),
                                                Path.Combine(b2b.FullName, p.codFornitore, p.filename));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        work = false;
                                        s.Dispose();
                                        service.Abort();
                                        OnEventoErroreHTTP(nomfil + " " + ex.Message);
                                        return;
                                    }
                                }
                                // Also raised when Stop ended the loop early, because that path
                                // only breaks out of the loop.
                                OnEventoTerminato();
                            }
                            catch (Exception ex)
                            {
                                work = false;
                                s.Dispose();
                                service.Abort();
                                OnEventoErroreHTTP(ex.Message);
                            }
                        }
                    };
                    service.GetListaPhotoAsync(utente);
                });

                return;
            }
            OnEventoErrore(GetLabel("MsgOperazioneannullata"));
        }

        /// <summary>
        /// Matches the check in DownloadDBZip2: both paths are normalized, the base gets a trailing
        /// separator, and the comparison is ordinal, so the base itself returns false.
        /// </summary>
        private static bool IsUnderDirectory(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }
    }
}
