/*
 * Synchronizes catalogues asynchronously. StartService fetches the catalogue info, chooses the
 * archives not yet installed, downloads them, and then unpacks each into its own folder under the
 * catalogues directory. It returns a MethodResult rather than raising error events, and it asks
 * OnHttpError only after repeated HTTP failures. The download callbacks are bridged to the
 * awaiting method through a TaskCompletionSource. StopService only clears _isWorking, which is
 * checked after the info request, on each download chunk and before each archive is installed.
 */
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using Login.BraneLio.Utility;
using Login.BraneLio.Utility.Network;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.IO;
using Login.BraneLio.Entity.Dtos;
using Login.BraneLio.Interface;

namespace Login.BraneLio.ClientService
{
    public class ServiceSyncCataloghi : ISyncService<bool>
    {
        public event Action<int, double, string, string> OnMessageProgress;
        public event Func<string, Task<bool>> OnHttpError;

        /// <summary>
        /// Cleared by StopService, and read by StartService and the download callbacks to stop
        /// work.
        /// </summary>
        bool _isWorking;

        private readonly string _host;
        private readonly IAmbiente _ambiente;
        private readonly MyMBWebClient _service;
        private readonly DirectoryInfo _tempFolder;
        private readonly DirectoryInfo _cataloghiFolder;

        public ServiceSyncCataloghi(IAmbiente ambiente)
        {
            _ambiente = ambiente;

            // The host ends in "Service/web/", which is why each EndPoint has "web/" removed when
            // its download URL is built.
            _host = _ambiente.ParametriDAL.BaseAddressHostServices + "Service/web/";
            _service = new MyMBWebClient(_host, _ambiente.UtenteCorrente)
            {
                NumeroTentativi = Ambiente.ambienteCorrente?.ParametriDAL?.NumeroTentativiErroreHttp ?? 60,
                Timeout = 1800000
            };
            _tempFolder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
            _cataloghiFolder = new DirectoryInfo(Path.Combine(Ambiente.ambienteCorrente.baseDirectory, "cataloghi"));
        }

        /// <summary>
        /// Each early return sets _service.work to false and leaves the temp folder as it is; the
        /// next call wipes it at the start.
        /// </summary>
        public async Task<MethodResult<bool>> StartService()
        {
            _isWorking = true;
            _service.work = true;
            OnMessageProgress?.Invoke(0, 0, "Connessione in corso...", string.Empty);

            if (_tempFolder.Exists)
            {
                _tempFolder.Delete(true);
                _tempFolder.Create();
            }
            else
            {
                _tempFolder.Create();
            }

            #region Ricezione info cataloghi
            List<InfoFileDto> infoCataloghi = null;
            using (var resultInfoCataloghi = await _service.GetInfoCataloghiJs())
            {
                // A non-OK status from the info request is returned unchanged, with its code and
                // message.
                if (resultInfoCataloghi.cstat != CST.OK)
                {
                    _service.work = false;
                    return new MethodResult<bool>(false, resultInfoCataloghi.cstat, resultInfoCataloghi.rmess);
                }
                infoCataloghi = resultInfoCataloghi.result;
            }
            if (!_isWorking)
            {
                _service.work = false;
                return new MethodResult<bool>(false, 0, "Operazione annullata");
            }

            var listaCataloghiAttivi = Ambiente.ambienteCorrente.ArticoloDAL.GetListaCataloghiArticoli(60).Where(i => i.IsPeriodoRilasciabile).ToList();
            // Keeps the entries whose bare name, minus ".zip", equals the ID of an active,
            // releasable catalogue; for example, "42.zip" matches ID 42.
            var listaCataloghiDaScaricare = infoCataloghi.Where(i => IsNomeFileLocale(i.NameFile) && listaCataloghiAttivi.Any(y => y.ID.ToString() == i.NameFile.Replace(".zip", string.Empty))).ToList();

            // A catalogue whose PDF already has its same-named folder counts as installed and is
            // dropped from the list. A PDF without a folder is deleted, and its catalogue stays
            // queued.
            foreach (var filePdf in Supporto.GetCataloghi().Where(x => x.Tag == "CATPDF"))
            {
                if (Directory.Exists(filePdf.EndPoint.Substring(0, filePdf.EndPoint.Length - 4)))
                {
                    listaCataloghiDaScaricare.RemoveAll(i => i.NameFile.Split('.')[0] == filePdf.NameFile.Split('.')[0]);
                }
                else if (File.Exists(filePdf.EndPoint))
                {
                    File.Delete(filePdf.EndPoint);
                }
            }

            // Replace removes every "web/" in the EndPoint, because _host already ends with it.
            string[] source = listaCataloghiDaScaricare.Select(i => _host + i.EndPoint.Replace("web/", string.Empty)).ToArray();
            long[] fileLenghts = listaCataloghiDaScaricare.Select(i => i.Length).ToArray();
            string[] listaPaths = listaCataloghiDaScaricare.Select(i => Path.Combine(_tempFolder.FullName, i.NameFile)).ToArray();
            // Despite its name, lFile holds the POST bodies: user codes, password, culture and
            // file name as an XML List<string>, encoded as ASCII and then Base64. It is indexed
            // like source and listaPaths.
            string[] lFile = new string[listaPaths.Count()];

            for (int i = 0; i < listaCataloghiDaScaricare.Count; i++)
            {
                List<string> param = new List<string>
                {
                    Ambiente.ambienteCorrente.UtenteCorrente.Codice,
                    Ambiente.ambienteCorrente.UtenteCorrente.CodiceInterno,
                    Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario,
                    Ambiente.ambienteCorrente.UtenteCorrente.Password,
                    Ambiente.ambienteCorrente.UtenteCorrente.userCulture,
                    listaCataloghiDaScaricare[i].NameFile
                };

                XmlSerializer writer = new XmlSerializer(param.GetType());
                StringWriter sw = new StringWriter();
                writer.Serialize(sw, param);

                var bArray = Encoding.ASCII.GetBytes(sw.ToString());
                lFile[i] = Convert.ToBase64String(bArray);
            }
            #endregion

            // Completed by either Error or Finished, so the await below resumes when the download
            // stops.
            TaskCompletionSource<bool> taskCompletion = new TaskCompletionSource<bool>();
            int countNumeroTentativi = 0;
            bool isError = false;
            string errorMessage = null;

            GetHttpStreamPOST serviceMultiAync = new GetHttpStreamPOST();
            serviceMultiAync.bufferSize = 16384;

            #region Delegate download multiplo
            serviceMultiAync.HaveChunk = ((percentage, totaleSize, currentSize, residualTime, speed, message) =>
            {
                // Any non-zero speed resets the error counter, so the limit counts only errors in
                // a row.
                if (speed != 0)
                {
                    countNumeroTentativi = 0;
                }
                serviceMultiAync.work = _isWorking;
                if (_isWorking)
                {
                    OnMessageProgress?.Invoke(1, percentage, "Download cataloghi...", message);
                }
            });

            // The error message is kept and checked after the await, where it becomes a failure
            // result with code 999.
            serviceMultiAync.Error = ((message) =>
            {
                isError = true;
                errorMessage = message;
                serviceMultiAync.work = false;
                taskCompletion.SetResult(true);
            });

            serviceMultiAync.ErroreHTTP = ((message) =>
            {
                countNumeroTentativi++;
                if (_isWorking)
                {
                    // The limit is read on every error and defaults to 60. Within it, each error
                    // blocks this thread for 5 s and returns true. Beyond it, OnHttpError decides,
                    // and its answer is awaited by blocking on Result; a true answer resets the
                    // count, while false or no subscriber returns false.
                    if (countNumeroTentativi <= (Ambiente.ambienteCorrente?.ParametriDAL?.NumeroTentativiErroreHttp ?? 60))
                    {
                        Task.Delay(5000).Wait();
                        return true;
                    }
                    else
                    {
                        bool? result = OnHttpError?.Invoke(message).Result;
                        if (result != null && result == true)
                        {
                            countNumeroTentativi = 0;
                            return true;
                        }
                        return false;
                    }
                }
                return false;
            });

            serviceMultiAync.Finished = (() =>
            {
                serviceMultiAync.work = false;
                taskCompletion.SetResult(true);
            });
            #endregion

            serviceMultiAync.Downloads(source, fileLenghts, listaPaths, lFile);
            await taskCompletion.Task;
            if (isError)
            {
                _service.work = false;
                return new MethodResult<bool>(false, 999, errorMessage);
            }

            OnMessageProgress?.Invoke(2, 0, "Installazione in corso...", "Attendi alcuni instanti...");
            // Installs archives in download order. Any stop, missing file or failure returns at
            // once, leaving the later archives uninstalled.
            foreach (string cf in listaPaths)
            {
                if (!_isWorking)
                {
                    _service.work = false;
                    return new MethodResult<bool>(false, 0, "Operazione annullata");
                }

                if (!File.Exists(cf))
                {
                    _service.work = false;
                    return new MethodResult<bool>(false, 0, "Errore download parziale");
                }

                string dirTemp = Path.Combine(_cataloghiFolder.FullName, Path.GetFileNameWithoutExtension(cf));
                try
                {
                    // Extracts into "cataloghi/<name>" next to where the PDF will be moved. Unlike
                    // the older flow, no existing folder is deleted first.
                    Ambiente.ambienteCorrente.Platform.ExtractZipIntoDirectory(cf, dirTemp);

                }
                catch (Exception ex)
                {
                    _service.work = false;
                    return new MethodResult<bool>(false, 0, string.Format("Errore Scompattamento ZIP\n{0}", ex.ToString()));
                }

                string nomeCatalogoPdf = Path.GetFileNameWithoutExtension(cf) + ".pdf";
                string nomeCatalogoPdfFullName = Path.Combine(_cataloghiFolder.FullName, nomeCatalogoPdf);
                try
                {
                    // Any exception from the move ends the run with "Errore Copia File" and the
                    // exception text.
                    File.Move(Path.Combine(dirTemp, nomeCatalogoPdf), nomeCatalogoPdfFullName);
                }
                catch (Exception ex)
                {
                    _service.work = false;
                    return new MethodResult<bool>(false, 0, string.Format("Errore Copia File\n{0}", ex.ToString()));
                }

                // When only the PDF was in the archive, each page is saved as
                // "<name>-<page>-H.jpg" inside the catalogue folder, for example "42-3-H.jpg" for
                // page 3.
                if (Ambiente.ambienteCorrente.Platform.GetListFilesInDirectory(dirTemp).Length == 0)
                {
                    try
                    {
                        for (int page = 1; page <= Ambiente.ambienteCorrente.Platform.GetPdfPageCount(nomeCatalogoPdfFullName); page++)
                        {
                            var stream = Ambiente.ambienteCorrente.Platform.GetPngPdfPage(nomeCatalogoPdfFullName, page, 300);
                            var pathFileTemp = Path.Combine(dirTemp, string.Format("{0}-{1}-H.jpg", Path.GetFileNameWithoutExtension(cf), page));
                            Ambiente.ambienteCorrente.Platform.SaveStreamIntoFile(stream, pathFileTemp);
                        }
                    }
                    catch (Exception ex)
                    {
                        _service.work = false;
                        return new MethodResult<bool>(false, 0, string.Format("Errore salvataggio PDF\n{0}", ex.ToString()));
                    }
                }
            }

            // On success the temp folder is removed, and both work flags are cleared.
            if (_tempFolder.Exists)
            {
                _tempFolder.Delete(true);
            }
            _service.work = false;
            serviceMultiAync.work = false;
            return new MethodResult<bool>(true, 0, null);
        }

        public void StopService()
        {
            _isWorking = false;
        }

        /// <summary>
        /// Accepts only a non-empty bare file name that is not "." or "..", so a server name
        /// combined with the temp folder stays a direct child of it.
        /// </summary>
        private static bool IsNomeFileLocale(string nome)
        {
            return !string.IsNullOrEmpty(nome) && nome == Path.GetFileName(nome) && nome != "." && nome != "..";
        }
    }
}
