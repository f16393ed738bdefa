/*
 * Helpers for the article search view model: key and row selectors that reduce last-ordered rows
 * to the newest row per article, and small context classes that carry state into callbacks.
 * CaricamentoPaginaContext appends the next page of _resultItems to Results when the last visible
 * row appears, guarded by its isLoading flag. The two gift contexts save the popup's gift row into
 * TestataOrdine and send totals and cart messages tagged with ConversationId. They then either
 * clear the search or reload the cart references and rebuild the matching result row.
 * RigaRicercaContext ties one result row to the view model's handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using BraneLio.Forms.UtilityMvvm.PopUp;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using BraneLio.Forms.PopUpMvvm;
using Login.BraneLio.Lucene.Client;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using BraneLio.Forms.UtilityMvvm;
using Login.BraneLio.Lucene.Utility;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class RicercaArticoliViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Pairs the article with the registration date from GetDataRegistrazioneUltimoOrdinato, so
        /// the two travel together.
        /// </summary>
        private Tuple<Articolo, DateTime> CreaTuplaUltimoOrdinato(Articolo i)
        {
            return new Tuple<Articolo, DateTime>(i, this.GetDataRegistrazioneUltimoOrdinato(i));
        }

        /// <summary>
        /// Key selector that groups last-ordered rows by article internal code, so all rows of one
        /// article fall into one group.
        /// </summary>
        private static string GetChiaveUltimoOrdinato(RigaOrdineUltimoOrdinato riga)
        {
            return riga.art_CodiceInterno;
        }

        private static string GetChiaveGruppoUltimoOrdinato(IGrouping<string, RigaOrdineUltimoOrdinato> gruppo)
        {
            return gruppo.Key;
        }

        private static RigaOrdineUltimoOrdinato GetRigaGruppoUltimoOrdinato(IGrouping<string, RigaOrdineUltimoOrdinato> gruppo)
        {
            // Keeps the newest row of each group: rows registered on day 3 and day 9 yield the
            // day-9 row. First cannot fail here, because a LINQ group is never empty.
            return gruppo.OrderByDescending(i => i.DataRegistrazione).First();
        }

        /// <summary>
        /// The loading flag lives on this instance, so it persists across the separate
        /// OnItemAppearing calls for the same view model.
        /// </summary>
        private sealed class CaricamentoPaginaContext
        {
            public bool isLoading;
            public RicercaArticoliViewModel viewModel;

            public CaricamentoPaginaContext()
            {
            }

            /// <summary>
            /// Runs as each list row appears, and loads a page only when the row is the last in
            /// Results and no load is in progress.
            /// </summary>
            internal async void OnItemAppearing(RigaOrdineRicercaViewModel item)
            {
                if ((!this.isLoading) && (this.viewModel._resultItems != null))
                {
                    // With 20 rows, only the row at index 19 passes (19 >= 19). Rows not in
                    // Results give -1 and never trigger a load.
                    if (this.viewModel.Results.IndexOf(item) >= (this.viewModel.Results.Count() - 1))
                    {
                        // Set before the await, so rows that appear during the 300 ms delay do not
                        // start a second load.
                        this.isLoading = true;
                        // The page is advanced before Skip. With a page size of 20, going from
                        // page 0 to 1 skips 20 items and takes items 20 to 39.
                        this.viewModel._page += 1;
                        PopUpManager.OpenPopUpCaricamento("");
                        await Task.Delay(300);
                        // Checked again because _resultItems may be cleared during the delay. Both
                        // branches reset the flag and close the loading popup.
                        if (this.viewModel._resultItems != null)
                        {
                            this.isLoading = true;
                            // Take returns fewer items on the last partial page and none once the
                            // list is exhausted, so nothing is added past the end.
                            this.viewModel._resultItems.Skip(this.viewModel._page * this.viewModel._pageSize).Take(this.viewModel._pageSize).Select(i => this.viewModel.CreaRigaOrdine(i)).ForEach(i => this.viewModel.Results.Add(i));
                            this.isLoading = false;
                            PopUpManager.ClosePopUpCaricamento();
                        }
                        else
                        {
                            this.isLoading = false;
                            PopUpManager.ClosePopUpCaricamento();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// State for the confirm callback of the gift popup when a gift article is added: the
        /// popup, the owning view model and a row predicate.
        /// </summary>
        private sealed class OmaggioAggiuntaContext
        {
            public OmaggioArticoloPopUpViewModel omaggioArticoloPopUp;
            public RicercaArticoliViewModel viewModel;
            public Func<RigaOrdineRicercaViewModel, bool> filtroRigaArticolo;

            public OmaggioAggiuntaContext()
            {
            }

            /// <summary>
            /// Closes the popup, saves the gift row into the order, notifies listeners, then either
            /// clears the search or refreshes the cart state of the matching row.
            /// </summary>
            internal void ConfermaOmaggio()
            {
                PopUpManager.ClosePopUp();
                // Receives the ref output of InsertOrUpdateRigaOrdine; it is not read again
                // afterward.
                int rigaDomenioAggiunta = 0;

                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, this.omaggioArticoloPopUp.RigaOrdine, this.viewModel.TestataOrdine, ref rigaDomenioAggiunta, null, true);

                // The ConversationId suffix limits both messages to subscribers of this view
                // model's conversation.
                MessagingCenter.Send<string>(string.Empty, string.Format("UpdateTotaliDocumento_{0}", this.viewModel.ConversationId));
                MessagingCenter.Send<string>(string.Empty, string.Format("AddCarrello_{0}", this.viewModel.ConversationId));

                // Set before any clear below runs, so it is already in effect during that clear.
                this.viewModel.IsSaltaControlloPulizia = true;

                // The search is cleared only when there is exactly one result and clear-after-add
                // is on. Indexed search uses its own clear routine instead of the Clear command.
                if (this.viewModel.Results.Count == 1 && viewModel.IsPuliziaAggiuntaCarrello)
                {
                    if (this.viewModel.IsActiveRicercaIndicizzata)
                    {
                        this.viewModel.ClearVeloceIndicizzata();
                    }
                    else
                    {
                        this.viewModel.Clear?.Execute(null);
                        this.viewModel.Clear?.ChangeCanExecute();
                    }
                }
                else
                {
                    //Devo riaggirnare la lista degli articoli in carrello se non posso svuotare la ricerca
                    this.viewModel.Clear_riferimentiArticoliInCarrello();
                    // Reloaded after the insert, so the cart references include the gift row just
                    // saved.
                    this.viewModel._riferimentiArticoliInCarrello = GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, this.viewModel.TestataOrdine);
                    // Finds the result row by CodiceInterno and gives it a freshly built
                    // RigaOrdine, so the row shows the updated cart state.
                    var rigaArticoloLibero = this.viewModel.Results.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == this.omaggioArticoloPopUp.RigaOrdine.art.CodiceInterno);
                    if (rigaArticoloLibero != null)
                    {
                        rigaArticoloLibero.RigaOrdine = this.viewModel.CreaRigaOrdine(this.omaggioArticoloPopUp.RigaOrdine.art).RigaOrdine;
                    }
                }
            }

            /// <summary>
            /// Predicate that matches result rows whose article code equals the gift article's
            /// code.
            /// </summary>
            internal bool IsRigaArticoloOmaggio(RigaOrdineRicercaViewModel i)
            {
                return i.RigaOrdine.art.CodiceInterno == this.omaggioArticoloPopUp.RigaOrdine.art.CodiceInterno;
            }
        }

        /// <summary>
        /// Its confirm steps match OmaggioAggiuntaContext step for step. A change to one must be
        /// copied to the other to keep add and edit consistent.
        /// </summary>
        private sealed class OmaggioModificaContext
        {
            public OmaggioArticoloPopUpViewModel omaggioArticoloPopUp;
            public RicercaArticoliViewModel viewModel;
            public Func<RigaOrdineRicercaViewModel, bool> filtroRigaArticolo;

            public OmaggioModificaContext()
            {
            }

            internal void ConfermaOmaggio()
            {
                PopUpManager.ClosePopUp();

                int rigaDomenioAggiunta = 0;
                // As when adding, the ref output is discarded and the same save call handles the
                // edit.
                GestioneDocumento.InsertOrUpdateRigaOrdine(Ambiente.ambienteCorrente, this.omaggioArticoloPopUp.RigaOrdine, this.viewModel.TestataOrdine, ref rigaDomenioAggiunta, null, true);

                MessagingCenter.Send<string>(string.Empty, string.Format("UpdateTotaliDocumento_{0}", this.viewModel.ConversationId));
                MessagingCenter.Send<string>(string.Empty, string.Format("AddCarrello_{0}", this.viewModel.ConversationId));

                this.viewModel.IsSaltaControlloPulizia = true;

                // The same clear-or-refresh choice as when adding: clear only for a single result
                // with clear-after-add on.
                if (this.viewModel.Results.Count == 1 && viewModel.IsPuliziaAggiuntaCarrello)
                {
                    if (this.viewModel.IsActiveRicercaIndicizzata)
                    {
                        this.viewModel.ClearVeloceIndicizzata();
                    }
                    else
                    {
                        this.viewModel.Clear?.Execute(null);
                        this.viewModel.Clear?.ChangeCanExecute();
                    }
                }
                else
                {
                    //Devo riaggirnare la lista degli articoli in carrello se non posso svuotare la ricerca
                    this.viewModel.Clear_riferimentiArticoliInCarrello();
                    // The cart references are refetched so that the rebuilt row below reflects the
                    // edited gift row.
                    this.viewModel._riferimentiArticoliInCarrello = GestioneDocumento.GetListaRiferimentiArticoliInCarrello(Ambiente.ambienteCorrente, this.viewModel.TestataOrdine);
                    var rigaArticoloLibero = this.viewModel.Results.FirstOrDefault(i => i.RigaOrdine.art.CodiceInterno == this.omaggioArticoloPopUp.RigaOrdine.art.CodiceInterno);
                    if (rigaArticoloLibero != null)
                    {
                        rigaArticoloLibero.RigaOrdine = this.viewModel.CreaRigaOrdine(this.omaggioArticoloPopUp.RigaOrdine.art).RigaOrdine;
                    }
                }
            }

            internal bool IsRigaArticoloOmaggio(RigaOrdineRicercaViewModel i)
            {
                return i.RigaOrdine.art.CodiceInterno == this.omaggioArticoloPopUp.RigaOrdine.art.CodiceInterno;
            }
        }

        /// <summary>
        /// Binds one search row to its order row, article and child codes. The predicates serve
        /// LINQ filters, and each handler forwards this row to the view model.
        /// </summary>
        private sealed class RigaRicercaContext
        {
            public List<string> listaCodiciFigli;

            public RigaOrdine rigaOrdine;

            public Articolo articolo;

            public RicercaArticoliViewModel viewModel;

            public RigaOrdineRicercaViewModel rigaRicerca;

            internal bool IsCodiceFiglio(string i)
            {
                // Linear search over the list of child codes; the list must be set before the
                // call.
                return this.listaCodiciFigli.Contains(i);
            }

            internal bool IsCodiceArticoloRiga(string c)
            {
                // Compares a code with the internal code of this row's article.
                return c == this.rigaOrdine.art.CodiceInterno;
            }

            internal bool IsMarcaArticolo(MarcaArticolo m)
            {
                // Matches a brand whose Codice equals the article's CodiceMarca.
                return m.Codice == this.articolo.CodiceMarca;
            }

            internal void PiuPressed()
            {
                this.viewModel.RigaOrdine_PiuPressed(this.rigaRicerca);
            }

            internal void MenoPressed()
            {
                this.viewModel.RigaOrdine_MenoPressed(this.rigaRicerca);
            }

            internal void ScontiPressed()
            {
                // The shared handler serves two buttons, and the flag tells them apart: false
                // here, true from ImballiPressed.
                this.viewModel.RigaOrdine_ScontiImballiPressed(this.rigaRicerca, false);
            }

            internal void ImballiPressed()
            {
                this.viewModel.RigaOrdine_ScontiImballiPressed(this.rigaRicerca, true);
            }

            internal void TagliaColorePressed()
            {
                this.viewModel.RigaOrdine_TagliaColorePressed(this.rigaRicerca);
            }

            internal void ApriVarianti()
            {
                this.viewModel.OpenVariantiPanel(this.rigaRicerca);
            }

            internal void ApriPromozioni()
            {
                this.viewModel.OpenPromozioniPanel(this.rigaRicerca);
            }

            internal void MostraUltimoOrdinato()
            {
                this.viewModel.ShowUltimoOrdinato(this.rigaRicerca);
            }

            internal void MostraArrivoMerce()
            {
                this.viewModel.ShowArrivoMerce(this.rigaRicerca);
            }
        }

        private sealed partial class NuovoArticoloContext
        {
            public NuovoArticoloPopUpViewModel nuovoArticoloPopUp;

            public RicercaArticoliViewModel viewModel;
        }
    }
}
