/*
 * Brings the local folder of article photos in line with the server's photo list. A background
 * task first asks for the size of the list and then downloads the list, reading one size and file
 * name from each line. It compares that list with the local photos, deletes the files that are no
 * longer listed, and downloads the missing ones one at a time with retries. The shared work flag,
 * cleared by stop, is checked between steps so a run can end early. Progress, HTTP errors and
 * completion are reported through the base class events.
 */
using Login.BraneLio.ClientService.Json;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using Login.BraneLio.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Login.BraneLio.ClientService
{
	public class DownloadFoto2 : ProcessoElaborazioneGenerico
	{
		/// <summary>
		/// Cleared at each start.
		/// </summary>
		public volatile bool error;

		/// <summary>
		/// Set to true once any photo file has been deleted or saved during a run.
		/// </summary>
		public volatile bool newFoto;

		private readonly string host;

		/// <summary>
		/// The constructor replaces this default with the configured HTTP retry count, or 20 when
		/// no parameters are loaded.
		/// </summary>
		public int NumeroTentativi = 10;

		private readonly DirectoryInfo baseDB;

		private readonly DirectoryInfo temp;

		private readonly DirectoryInfo b2b;

		private int NumeroTentativiCount;

		private MyMBWebClient service;

		/// <summary>
		/// Number of speed samples already averaged into mediaDown, used to weight the next sample.
		/// </summary>
		private long numCampioni;

		/// <summary>
		/// Clears both this process's flag and the current client's flag, so the loops in
		/// ScaricaFotoAsync and any transfer in progress stop at their next check.
		/// </summary>
		public override void stop()
		{
			base.stop();
			this.work = false;
			if (this.service != null)
			{
				this.service.work = false;
			}
		}

		public DownloadFoto2(string url, string pathFotoB2b)
		{
			this.host = url;
			// Every failed photo download is retried up to this many times before the HTTP error
			// handler is asked whether to go on.
			this.NumeroTentativi = ((Ambiente.ambienteCorrente.ParametriDAL != null) ? Ambiente.ambienteCorrente.ParametriDAL.NumeroTentativiErroreHttp : 20);
			this.baseDB = new DirectoryInfo(Path.Combine(new string[]
			{
				Ambiente.ambienteCorrente.baseDirectory
			}));
			// This temporary folder is deleted and recreated empty at each start.
			this.temp = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
			this.b2b = new DirectoryInfo(Path.Combine(this.baseDB.FullName, pathFotoB2b));
			// Create does nothing if the folder already exists, so building the object more than
			// once is harmless.
			this.b2b.Create();
			if (Ambiente.ambienteCorrente != null && Ambiente.ambienteCorrente.UtilityDAL != null)
			{
				base.eventoErrore += delegate(string m)
				{
				};
				base.eventoTerminato += delegate
				{
				};
			}
		}

		public override void start()
		{
			base.start();
			// The work flag keeps a second start from launching another run while one is active.
			if (!this.work)
			{
				this.work = true;
				if (this.temp.Exists)
				{
					this.temp.Delete(true);
				}
				this.temp.Create();
				this.error = false;
				base.OnEventoAvanzamentoExt(-1, 0.0, base.GetLabel("MsgRicercafotoincorso"), "", "");
				// StartNew with an async delegate yields a nested task, and Unwrap gives the inner
				// one. The continuation acts only on faults, because a normal run raises
				// OnEventoTerminato itself.
				Task.Factory.StartNew(new Func<Task<bool>>(this.ScaricaFotoAsync)).Unwrap().ContinueWith(delegate (Task<bool> t)
				{
					if (t.IsFaulted)
					{
						this.work = false;
						if (this.service != null)
						{
							this.service.work = false;
						}
						this.OnEventoErrore(t.Exception.GetBaseException().Message);
						this.OnEventoTerminato();
					}
				});
			}
		}

		private async Task<bool> ScaricaFotoAsync()
		{
			if (this.service != null)
			{
				this.service.work = false;
			}
			this.service = new MyMBWebClient(this.host, Ambiente.ambienteCorrente.UtenteCorrente)
			{
				ErroreHTTP = ((string endpoint, int cstat, string msg, string longmsg) => this.OnEventoErroreHTTP(msg))
			};
			this.OnEventoAvanzamentoExt(-1, 0.0, base.GetLabel("MsgDownloadindici"), "", "");
			// The reported list size is later passed to the stream download of the list.
			MethodResult<int> mr_sizelist = await this.service.GetSizeListaFotoJS();
			if (mr_sizelist.cstat != CST.OK)
			{
				this.OnEventoTerminato();
				this.service.work = false;
				return false;
			}
			if (this.service != null)
			{
				this.service.work = false;
			}
			// A new client is created for the list download so that its chunk callback can report
			// progress and copy the work flag onto the client, letting stop interrupt the
			// transfer.
			this.service = new MyMBWebClient(this.host, Ambiente.ambienteCorrente.UtenteCorrente);
			this.service.HaveChunk = delegate (string endpoint, double perc, long tot, long totc, double trim, double speed, string msg)
			{
				this.service.work = this.work;
				if (this.work)
				{
					this.OnEventoAvanzamentoExt(0, perc, this.GetLabel("MsgDownloadindici"), ((int)speed).ToString() + " KB/s " + ((int)(perc * 100.0)).ToString() + " %", "");
				}
			};
			this.service.ErroreHTTP = ((string endpoint, int cstat, string msg, string longmsg) => this.OnEventoErroreHTTP(msg));
			MethodResult<MemoryStream> mr_listaFoto = await this.service.HttpStreamManagerAsync("GetListaFotoWeb", null, null, null, null, mr_sizelist.result, true, this.NumeroTentativi);
			if (mr_listaFoto.cstat != CST.OK)
			{
				this.OnEventoTerminato();
				this.service.work = false;
				return false;
			}
			this.OnEventoAvanzamentoExt(-1, 0.0, base.GetLabel("MsgCalcolodifferenze"), "", "");
			List<Photo> fotoServer = new List<Photo>(1000);
			StreamReader rs = new StreamReader(mr_listaFoto.result);
			// Each line holds the size and the file name of a photo, separated by '_'.
			using (rs)
			{
				// Example line "1234_ABC_01.jpg" splits into "1234", "ABC" and "01.jpg". The size
				// becomes 1234 and the last two parts are joined back as "ABC_01.jpg", so
				// underscores in file names survive. Lines whose first field is not an integer are
				// skipped.
				while (rs.Peek() >= 0 && this.work)
				{
					string[] campi = (await rs.ReadLineAsync()).Split('_');
					int dimensione;
					if (int.TryParse(campi[0], out dimensione))
					{
						string nomeFile = string.Join("_", campi.Reverse().Take(campi.Length - 1).Reverse());
						fotoServer.Add(new Photo
						{
							filename = nomeFile,
							size = dimensione
						});
					}
				}
				this.service.work = this.work;
			}
			if (!this.work)
			{
				this.OnEventoTerminato();
				this.service.work = false;
				return false;
			}
			// The cache is cleared here, just before the local photos are listed from pathB2B, and
			// cleared again when the run ends.
			GestioneFotoArticoli.cache = null;
			GestioneFotoArticoli.pathB2B = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli);
			List<Photo> fotoLocali = GestioneFotoArticoli.GetNamefilePhotoCache(Ambiente.ambienteCorrente).ToList<Photo>();
			List<Photo> daScaricare = new List<Photo>(0);
			List<Photo> daEliminare = new List<Photo>(0);
			// daScaricare receives the photos to download and daEliminare the ones to delete.
			GestioneFotoArticoli.DiffLinq(fotoServer, fotoLocali, out daScaricare, out daEliminare);
			// Any exception while handling one photo skips to the next photo in the list.
			foreach (Photo photo in daEliminare)
			{
				try
				{
					if (!this.work)
					{
						break;
					}
					Photo fotoLocale = GestioneFotoArticoli.BuildPhotoFromFileName(photo.filename);
					DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(this.b2b.FullName, fotoLocale.codFornitore));
					string fileDaEliminare = System.IO.Path.Combine(directoryInfo.FullName, fotoLocale.filename);
					// Paths built from server-supplied names are deleted only when they resolve
					// inside the b2b folder.
					if (!this.IsInB2bFolder(directoryInfo.FullName) || !this.IsInB2bFolder(fileDaEliminare))
					{
						continue;
					}
					if (directoryInfo.Exists)
					{
						File.Delete(fileDaEliminare);
					}
					this.newFoto = true;
				}
				catch (Exception)
				{
				}
			}
			if (!this.work)
			{
				this.OnEventoTerminato();
				this.service.work = false;
				return false;
			}
			this.OnEventoAvanzamentoExt(-1, 0.0, base.GetLabel("MsgInizioDownloadFoto"), "", "");
			if (daScaricare.Count > 0)
			{
				for (int i = 0; i < daScaricare.Count; i++)
				{
					// Each photo is fetched through WebRequestUtils rather than service, so the
					// service client is held idle during the download.
					if (this.service != null)
					{
						this.service.work = false;
					}
					try
					{
						if (!this.work)
						{
							break;
						}
						DateTime? inizioDownload = null;
						DateTime? fineDownload = null;
						long byteScaricati = 0L;
						Photo nuovaFoto = GestioneFotoArticoli.BuildPhotoFromFileName(daScaricare[i].filename);
						bool riprova = true;
						int j = 0;
						// j counts consecutive failures. With NumeroTentativi = 3, the first two
						// failures wait two seconds and retry. The third asks the error handler,
						// and a true answer resets j and starts a new round of retries.
						while (riprova)
						{
							string parametri = string.Format("?csoci={0}&codInst={1}&oarti={2}&prog={3}", new object[]
							{
								Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario,
								Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione,
								nuovaFoto.oarti,
								nuovaFoto.progressivo
							});
							try
							{
								inizioDownload = DateTime.Now;
								nuovaFoto.img = SupportoJson.ReadFully(await (await WebRequestUtils.GetResponseStream(this.host + "GetFotoWebFast" + parametri, Ambiente.ambienteCorrente.UtenteCorrente)).Content.ReadAsStreamAsync());
								riprova = false;
								byteScaricati = nuovaFoto.img.Length;
								fineDownload = DateTime.Now;
							}
							catch (Exception ex)
							{
								j++;
								if (j < this.NumeroTentativi)
								{
									riprova = true;
									await Task.Delay(2000);
								}
								else
								{
									riprova = this.OnEventoErroreHTTP(ex.Message);
									if (riprova)
									{
										j = 0;
										await Task.Delay(2000);
									}
								}
							}
						}
						// When no image bytes were obtained, the whole loop ends and the remaining
						// photos are not attempted.
						if (nuovaFoto.img == null)
						{
							break;
						}
						if (nuovaFoto.codFornitore == "")
						{
							nuovaFoto.codFornitore = "0";
						}
						DirectoryInfo directoryInfo2 = new DirectoryInfo(System.IO.Path.Combine(this.b2b.FullName, nuovaFoto.codFornitore));
						// A photo whose target path falls outside the b2b folder is skipped
						// without saving it and without a progress event.
						if (!this.IsInB2bFolder(directoryInfo2.FullName) || !this.IsInB2bFolder(System.IO.Path.Combine(directoryInfo2.FullName, nuovaFoto.filename)))
						{
							continue;
						}
						directoryInfo2.Create();
						GestioneFotoArticoli.SalvaFoto(Ambiente.ambienteCorrente, nuovaFoto.img, System.IO.Path.Combine(directoryInfo2.FullName, nuovaFoto.filename));
						this.newFoto = true;
						this.NumeroTentativiCount = 0;
						// Example: the fifth of ten photos gives (4 + 1) / 10 = 0.5.
						double percentuale = (double)(i + 1) / daScaricare.Count;
						string label = this.GetLabel("MsgDownloadfotoarticoli");
						string testoVelocita;
						if (fineDownload != null && inizioDownload != null)
						{
							// Example: 512000 bytes in 2 seconds gives 512000 / 2 / 1024 = 250
							// KB/s.
							int velocita = (int)(byteScaricati / fineDownload.Value.Subtract(inizioDownload.Value).TotalSeconds / 1024.0);
							testoVelocita = velocita.ToString() + " KB/s ";
						}
						else
						{
							testoVelocita = "";
						}
						this.OnEventoAvanzamentoExt(1, percentuale, label, testoVelocita + (i + 1).ToString() + "/" + daScaricare.Count.ToString(), System.IO.Path.Combine(directoryInfo2.FullName, nuovaFoto.filename));
						if (fineDownload != null && inizioDownload != null)
						{
							double velocitaFoto = byteScaricati / fineDownload.Value.Subtract(inizioDownload.Value).TotalSeconds / 1024.0;
							// Running mean. With mediaDown 100 over 3 samples, a new sample of 200
							// gives (300 + 200) / 4 = 125.
							this.mediaDown = (this.mediaDown * this.numCampioni + velocitaFoto) / (this.numCampioni + 1.0);
							this.numCampioni += 1L;
						}
						inizioDownload = null;
						fineDownload = null;
						nuovaFoto = null;
					}
					catch (Exception ex3)
					{
						this.OnEventoErrore(ex3.Message);
						break;
					}
					finally
					{
						this.service.work = false;
					}
				}
			}
			if (this.service != null)
			{
				this.service.work = false;
			}
			GestioneFotoArticoli.cache = null;
			base.OnEventoTerminato();
			// Returns false on every path. The outcome is reported only through events.
			return false;
		}

		/// <summary>
		/// Has the same signature as the client's ErroreHTTP callback and passes only the message
		/// on to the base handler.
		/// </summary>
		private bool OnEventoErroreHTTP(string endpoint, int cstat, string msg, string longmsg)
		{
			return base.OnEventoErroreHTTP(msg);
		}

		/// <summary>
		/// Has the same signature as the client's HaveChunk callback and does the same as the
		/// inline chunk handler in ScaricaFotoAsync.
		/// </summary>
		private void OnEventoAvanzamentoHTTP(string endpoint, double perc, long tot, long totc, double trim, double speed, string msg)
		{
			this.service.work = this.work;
			if (this.work)
			{
				base.OnEventoAvanzamentoExt(0, perc, base.GetLabel("MsgDownloadindici"), ((int)speed).ToString() + " KB/s " + ((int)(perc * 100.0)).ToString() + " %", "");
			}
		}

		private bool OnEventoErroreHTTPfoto(string endpoint, int cstat, string msg, string longmsg)
		{
			return base.OnEventoErroreHTTP(msg);
		}

		/// <summary>
		/// Checks whether path lies inside the b2b folder. GetFullPath resolves ".." segments
		/// first. The appended separator keeps a sibling such as "C:\data\fotoX\a.jpg" from
		/// matching the base "C:\data\foto". The comparison is ordinal, so it is case-sensitive.
		/// </summary>
		private bool IsInB2bFolder(string path)
		{
			string baseFull = System.IO.Path.GetFullPath(this.b2b.FullName).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			string full = System.IO.Path.GetFullPath(path);
			return full.StartsWith(baseFull, StringComparison.Ordinal);
		}
	}
}
