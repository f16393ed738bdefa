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
		public volatile bool error;

		public volatile bool newFoto;

		private readonly string host;

		public int NumeroTentativi = 10;

		private readonly DirectoryInfo baseDB;

		private readonly DirectoryInfo temp;

		private readonly DirectoryInfo b2b;

		private int NumeroTentativiCount;

		private MyMBWebClient service;

		private long numCampioni;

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
			// Falls back to 20 attempts when there are no parameters yet.
			this.NumeroTentativi = ((Ambiente.ambienteCorrente.ParametriDAL != null) ? Ambiente.ambienteCorrente.ParametriDAL.NumeroTentativiErroreHttp : 20);
			this.baseDB = new DirectoryInfo(Path.Combine(new string[]
			{
				Ambiente.ambienteCorrente.baseDirectory
			}));
			this.temp = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "mymbtemp"));
			this.b2b = new DirectoryInfo(Path.Combine(this.baseDB.FullName, pathFotoB2b));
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
			// A second start while a run is active does nothing.
			if (!this.work)
			{
				this.work = true;
				// The temp folder is emptied on each start.
				if (this.temp.Exists)
				{
					this.temp.Delete(true);
				}
				this.temp.Create();
				this.error = false;
				base.OnEventoAvanzamentoExt(-1, 0.0, base.GetLabel("MsgRicercafotoincorso"), "", "");
				// The work runs in the background and start() returns at once. The end is
				// signalled only through eventoTerminato.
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
			MethodResult<int> mr_sizelist = await this.service.GetSizeListaFotoJS();
			if (mr_sizelist.cstat != 0)
			{
				this.OnEventoTerminato();
				this.service.work = false;
				return false;
			}
			if (this.service != null)
			{
				this.service.work = false;
			}
			// A new client is created so the chunk-progress handler is attached only for the list
			// download.
			this.service = new MyMBWebClient(this.host, Ambiente.ambienteCorrente.UtenteCorrente);
			this.service.HaveChunk = delegate (string endpoint, double perc, long tot, long totc, double trim, double speed, string msg)
			{
				// Each chunk copies the stop flag into the client, so stop() also halts a transfer
				// already in progress.
				this.service.work = this.work;
				if (this.work)
				{
					this.OnEventoAvanzamentoExt(0, perc, this.GetLabel("MsgDownloadindici"), ((int)speed).ToString() + " KB/s " + ((int)(perc * 100.0)).ToString() + " %", "");
				}
			};
			this.service.ErroreHTTP = ((string endpoint, int cstat, string msg, string longmsg) => this.OnEventoErroreHTTP(msg));
			// The size from the first call is passed on as the expected length of the list stream.
			MethodResult<MemoryStream> mr_sizelist2 = await this.service.HttpStreamManagerAsync("GetListaFotoWeb", null, null, null, null, (long)mr_sizelist.result, true, this.NumeroTentativi);
			if (mr_sizelist2.cstat != 0)
			{
				this.OnEventoTerminato();
				this.service.work = false;
				return false;
			}
			this.OnEventoAvanzamentoExt(-1, 0.0, base.GetLabel("MsgCalcolodifferenze"), "", "");
			List<Photo> list = new List<Photo>(1000);
			StreamReader rs = new StreamReader(mr_sizelist2.result);
			// Each line holds the size and the file name of a photo, separated by '_'.
			using (rs)
			{
				while (rs.Peek() >= 0 && this.work)
				{
					string[] array = (await rs.ReadLineAsync()).Split('_');
					int num;
					// Lines whose first field is not an integer, including blank lines, are
					// skipped without error.
					if (int.TryParse(array[0], out num))
					{
						// Drops the leading size field and rejoins the rest with '_', so a file
						// name that itself contains '_' survives intact. For "2048_ab_c.jpg" the
						// name is "ab_c.jpg".
						string text2 = string.Join("_", array.Reverse().Take(array.Length - 1).Reverse());
						Photo item = new Photo
						{
							filename = text2,
							size = (long)num
						};
						list.Add(item);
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
			// The cache is cleared before the device photos are read, so the diff sees the current
			// files and not an earlier snapshot.
			GestioneFotoArticoli.cache = null;
			GestioneFotoArticoli.pathB2B = System.IO.Path.Combine(Ambiente.ambienteCorrente.baseDirectory, Ambiente.ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli);
			List<Photo> list2 = GestioneFotoArticoli.GetNamefilePhotoCache(Ambiente.ambienteCorrente).ToList<Photo>();
			List<Photo> list3 = new List<Photo>(0);
			List<Photo> list4 = new List<Photo>(0);
			// list3 receives the photos to download and list4 the ones to delete.
			GestioneFotoArticoli.DiffLinq(list, list2, out list3, out list4);
			foreach (Photo photo in list4)
			{
				try
				{
					if (!this.work)
					{
						break;
					}
					Photo photo2 = GestioneFotoArticoli.BuildPhotoFromFileName(photo.filename);
					DirectoryInfo directoryInfo = new DirectoryInfo(System.IO.Path.Combine(this.b2b.FullName, photo2.codFornitore));
					string fileDaEliminare = System.IO.Path.Combine(directoryInfo.FullName, photo2.filename);
					// Entries whose resolved path leaves the photo folder are skipped, never
					// deleted.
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
			if (list3.Count > 0)
			{
				for (int i = 0; i < list3.Count; i++)
				{
					// The download uses WebRequestUtils, not service, so the client is kept idle
					// for every photo.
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
						DateTime? dateTime = null;
						DateTime? dateTime2 = null;
						long num2 = 0L;
						Photo photo3 = GestioneFotoArticoli.BuildPhotoFromFileName(list3[i].filename);
						bool flag2 = true;
						int j = 0;
						while (flag2)
						{
							string text4 = string.Format("?csoci={0}&codInst={1}&oarti={2}&prog={3}", new object[]
							{
								Ambiente.ambienteCorrente.UtenteCorrente.CodiceSocietario,
								Ambiente.ambienteCorrente.UtenteCorrente.CodiceInstallazione,
								photo3.oarti,
								photo3.progressivo
							});
							try
							{
								dateTime = new DateTime?(DateTime.Now);
								Stream stream = await (await WebRequestUtils.GetResponseStream(this.host + "GetFotoWebFast" + text4, Ambiente.ambienteCorrente.UtenteCorrente)).Content.ReadAsStreamAsync();
								photo3.img = SupportoJson.ReadFully(stream);
								flag2 = false;
								num2 = (long)photo3.img.Length;
								dateTime2 = new DateTime?(DateTime.Now);
							}
							catch (Exception ex)
							{
								j++;
								// Each failure waits 2 seconds. After NumeroTentativi failures the
								// caller decides through the HTTP error event. A true result
								// resets the counter and starts a new round of attempts, and false
								// gives up on this photo.
								if (j < this.NumeroTentativi)
								{
									flag2 = true;
									await Task.Delay(2000);
								}
								else
								{
									flag2 = this.OnEventoErroreHTTP(ex.Message);
									if (flag2)
									{
										j = 0;
										await Task.Delay(2000);
									}
								}
							}
						}
						// When the caller gives up, img stays null and the whole download loop
						// stops, not only this photo.
						if (photo3.img == null)
						{
							break;
						}
						// An empty supplier code is stored under folder "0".
						if (photo3.codFornitore == "")
						{
							photo3.codFornitore = "0";
						}
						DirectoryInfo directoryInfo2 = new DirectoryInfo(System.IO.Path.Combine(this.b2b.FullName, photo3.codFornitore));
						// The same containment check guards the write, since supplier code and
						// file name come from the server list.
						if (!this.IsInB2bFolder(directoryInfo2.FullName) || !this.IsInB2bFolder(System.IO.Path.Combine(directoryInfo2.FullName, photo3.filename)))
						{
							continue;
						}
						directoryInfo2.Create();
						GestioneFotoArticoli.SalvaFoto(Ambiente.ambienteCorrente, photo3.img, System.IO.Path.Combine(directoryInfo2.FullName, photo3.filename));
						this.newFoto = true;
						this.NumeroTentativiCount = 0;
						// The fraction counts finished photos, so the last photo reports 1.0.
						double percentuale = (double)(i + 1) / (double)list3.Count;
						string label = this.GetLabel("MsgDownloadfotoarticoli");
						string str;
						if (dateTime2 != null && dateTime != null)
						{
							// Bytes over elapsed seconds over 1024 gives KB/s. For example, 204800
							// bytes in 0.5 s gives 400.
							int num6 = (int)((double)num2 / dateTime2.Value.Subtract(dateTime.Value).TotalSeconds / 1024.0);
							str = num6.ToString() + " KB/s ";
						}
						else
						{
							str = "";
						}
						this.OnEventoAvanzamentoExt(1, percentuale, label, str + (i + 1).ToString() + "/" + list3.Count.ToString(), System.IO.Path.Combine(directoryInfo2.FullName, photo3.filename));
						if (dateTime2 != null && dateTime != null)
						{
							double num9 = (double)num2 / dateTime2.Value.Subtract(dateTime.Value).TotalSeconds / 1024.0;
							// Running mean of the per-photo speed. With a mean of 100 over 3
							// samples and a new 200, the result is (300 + 200) / 4 = 125.
							this.mediaDown = (this.mediaDown * (double)this.numCampioni + num9) / ((double)this.numCampioni + 1.0);
							this.numCampioni += 1L;
						}
						dateTime = null;
						dateTime2 = null;
						photo3 = null;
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
			return false;
		}

		private bool OnEventoErroreHTTP(string endpoint, int cstat, string msg, string longmsg)
		{
			return base.OnEventoErroreHTTP(msg);
		}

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

		private bool IsInB2bFolder(string path)
		{
			// The trailing separator stops a sibling folder that shares the prefix (b2bx beside
			// b2b) from passing the check. GetFullPath resolves ".." first, so names from the
			// server cannot climb out of the photo folder.
			string baseFull = System.IO.Path.GetFullPath(this.b2b.FullName).TrimEnd(System.IO.Path.DirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
			string full = System.IO.Path.GetFullPath(path);
			return full.StartsWith(baseFull, StringComparison.Ordinal);
		}
	}
}
