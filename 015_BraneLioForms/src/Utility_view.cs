/*
 * Static helpers that the order-entry screens call to refresh article availability from web
 * services and show the last-ordered and goods-arrival popups. They also build highlighted search
 * text, resolve article photo paths, generate order and offer PDFs, load new-customer form fields
 * and build search-term combinations. The event-driven service callers follow one sequence: check
 * the network, open the loading popup, await 150 ms, attach the eventoErrore and eventoTerminato
 * handlers, then start the request. Each handler closes the loading popup itself. The refresh
 * paths compare per-store balances from the server with local availability and write back, through
 * ArticoloDAL.UpdateSaldiArticolo, only the articles whose availability changed. All methods read
 * shared state through the statically imported ambienteCorrente.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio.Entity;
using System.Linq;
using Login.BraneLio.BLL;
using Login.BraneLio.Cerved.Entity;
using static Login.BraneLio.Ambiente;
using System.Text.RegularExpressions;
using BraneLio.Forms.OrdineMvvm.ModelliRiga;
using BraneLio.Forms.OrdineMvvm.VariantiPanel.CellVarianti;
using Login.BraneLio.ClientService;
using BraneLio.Forms.PopUpMvvm.UltimoOrdinato;
using BraneLio.Forms.PopUpMvvm.ArrivoMerce;
using BraneLio.Forms.PopUpMvvm;
using System.Linq.Expressions;
using System.IO;

namespace BraneLio.Forms
{
    /// <summary>
    /// Holds no instance state: every member is static and works on the global ambienteCorrente, so
    /// calls from different screens share the same parameters, DALs and platform services.
    /// </summary>
    public class Utility_view
    {

        /// <summary>
        /// Opens the popup listing what the order's customer previously ordered of this row's
        /// article. As an async void method it returns to its caller at the first await; the
        /// service result arrives later through the event handlers, so callers cannot await or
        /// observe its outcome.
        /// </summary>
        public static async void CallServiceUltimoOrdinato(TestataOrdine testataOrdine, RigaOrdine rigaOrdine)
        {
            // Parent articles that carry variants are skipped with no popup and no loading
            // indicator, so the user gets no feedback in that case.
            if (rigaOrdine.art.IsArticoloPadreVarianti()) return;
            if (ambienteCorrente.Platform.CheckNetworkConnectivity())
            {
                // The loading popup is opened before the pause, and both handlers below close it,
                // so exactly one of them has to fire for the indicator to go away.
                PopUpManager.OpenPopUpCaricamento();
                await Task.Delay(150);

                var service = new ServiceUltimoOrdinato(ambienteCorrente);

                // The error path shows a two-button alert. "Chiudi" only closes it; "Supporto"
                // closes it and sends an e-mail through the platform, with the service message as
                // the body.
                service.eventoErrore += (int stato, string messaggio) =>
                {
                    var alertPopUpViewModel = new AlertPopUpViewModel("Errore sincronizzazione", "La chiamata web ha restituito un errore:\n" + messaggio, "Chiudi", "Supporto", 400, 400);
                    PopUpManager.OpenPopUp(alertPopUpViewModel);
                    alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    alertPopUpViewModel.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        // The subject joins the company name returned by GetSocieta, the user's
                        // company code after " CSOCI = ", and a fixed description, so the
                        // recipient can tell which company and which call failed.
                        var subject = GestioneAmministrazioneEStatistiche.GetSocieta(ambienteCorrente, ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale + " CSOCI = " + ambienteCorrente.UtenteCorrente.CodiceSocietario + " errore sincronizzazione ultimo ordinato";
                        ambienteCorrente.Platform.SendEmail(null, "", subject, messaggio, new string[] { "support@helpdesk.example" }, null, null, null);
                    });
                    // The loading popup is closed after the alert is opened, so the indicator
                    // stays up until the alert is ready.
                    PopUpManager.ClosePopUpCaricamento();
                };

                // On success the 900×650 popup gets the order header, the row and the returned
                // list; the loading indicator is closed only after the popup is open.
                service.eventoTerminato += (List<RigaOrdineConInfo> ultimoOrdinatoCollection) =>
                {
                    var popup = new UltimoOrdinatoPopUpViewModel(testataOrdine, rigaOrdine, ultimoOrdinatoCollection, 900, 650);
                    PopUpManager.OpenPopUp(popup);
                    popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
                    PopUpManager.ClosePopUpCaricamento();
                };

                // The handlers are attached before this call so that a result raised during or
                // after the request reaches them. The request is keyed by the customer's and the
                // article's internal codes; the last two arguments are passed as null.
                service.GetUltimoOrdinato(testataOrdine.ClienteDoc.CodiceInterno, rigaOrdine.art.CodiceInterno, null, null);
            }
            else
            {
                // Shown with no service call and no loading popup when the platform reports no
                // connectivity.
                var edit = "Per questa funzionalità occorre la connessione alla rete."
                + "\nIn questo momento non risulta disponibile una connessione.";
                PopUpManager.OpenAlertPopUp("Errore di connessione!", edit, "OK");
            }
        }

        /// <summary>
        /// Opens the goods-arrival popup for one order row. When availability refresh is enabled
        /// and the caller asks for the balances tab, it first re-syncs that article's balances from
        /// the server and reports whether availability changed. The optional cell view models are
        /// reloaded after the refresh; either may be null.
        /// </summary>
        public static async void CallServiceAggiornamentoDisponibilita(RigaOrdine rigaOrdine, bool isDefaultTabSaldi, RigaOrdineViewModelBase cellaGrafica = null, CellVariantiViewModel cellaGraficaVarianti = null)
        {
            if (rigaOrdine.art.IsArticoloPadreVarianti()) return;

            // Both the global refresh parameter and isDefaultTabSaldi must be true to contact the
            // server; otherwise control falls through to the else branch at the bottom, which
            // opens the popup straight from local data.
            if (ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi && isDefaultTabSaldi)
            {
                // Captured before the service call because RefreshDatiDaListaSaldi overwrites
                // rigaOrdine.Disponibilita; the comparison further down needs the value from
                // before the sync.
                var oldDisponibilita = rigaOrdine.Disponibilita;
                if (ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    var service = new SincronizzazioneSaldiArticolo(ambienteCorrente);

                    // The error handling matches the one in CallServiceUltimoOrdinato; only the
                    // subject text differs.
                    service.eventoErrore += (int stato, string messaggio) =>
                    {
                        var alertPopUpViewModel = new AlertPopUpViewModel("Errore sincronizzazione", "La chiamata web ha restituito un errore:\n" + messaggio, "Chiudi", "Supporto", 400, 400);
                        PopUpManager.OpenPopUp(alertPopUpViewModel);
                        alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertPopUpViewModel.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            var subject = GestioneAmministrazioneEStatistiche.GetSocieta(ambienteCorrente, ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale + " CSOCI = " + ambienteCorrente.UtenteCorrente.CodiceSocietario + " errore sincronizzazione disponibilità articolo";
                            ambienteCorrente.Platform.SendEmail(null, "", subject, messaggio, new string[] { "support@helpdesk.example" }, null, null, null);
                        });
                        PopUpManager.ClosePopUpCaricamento();
                    };

                    service.eventoTerminato += (List<Saldo> saldiArticoloCollection) =>
                    {
                        // Writes the returned balances into the row first. Both cells are then
                        // reloaded so they show the new value, and the null-conditional calls let
                        // the method run when neither cell was passed.
                        GestioneDocumento.RefreshDatiDaListaSaldi(ambienteCorrente, rigaOrdine, saldiArticoloCollection);
                        cellaGrafica?.LoadInfoDisponibilitaArticolo();
                        cellaGraficaVarianti?.LoadInfoDisponibilitaArticolo();
                        PopUpManager.ClosePopUpCaricamento();

                        // The popup opens on the balances tab (true) and receives the same cells,
                        // so actions inside it can refresh them too.
                        var popup = new ArrivoMercePopUpViewModel(rigaOrdine, true, cellaGrafica, cellaGraficaVarianti, 600, 500);
                        PopUpManager.OpenPopUp(popup);
                        popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        // Example: old availability 5, new 3, unit PZ gives the message "da 5 PZ"
                        // then "a 3 PZ". Equal values give the "invariata" message instead. Either
                        // message is shown inside the popup, not as a separate alert.
                        if (oldDisponibilita != rigaOrdine.Disponibilita)
                        {
                            var messaggio = $"Disponibilità aggiornata per l'articolo \"{rigaOrdine.art.Codice}\"" +
                            $"\n\nda {oldDisponibilita} {rigaOrdine.art.UM}" +
                            $"\n\na {rigaOrdine.Disponibilita} {rigaOrdine.art.UM}";
                            popup.OpenInternalMessage("Aggiornamento Disponibilità", messaggio, "Chiudi", "Dettaglio");
                        }
                        else
                        {
                            popup.OpenInternalMessage("Aggiornamento Disponibilità", "Disponibilità invariata per l'articolo \"" + rigaOrdine.art.Codice + "\"", "Chiudi", "Dettaglio");
                        }
                        // The checks run left to right and stop at the first false, so the
                        // supplier-order query runs only when availability is exactly zero and the
                        // supplier-order display parameter is on. When rows exist, the popup
                        // switches to the goods-arrival tab.
                        if (rigaOrdine.Disponibilita == 0 && ambienteCorrente.ParametriDAL.IsVisualizzaOrdiniFornitoreArticolo && ambienteCorrente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(rigaOrdine.art.CodiceInterno).Any())
                            popup.ShowTabArrivoMerce();
                    };

                    // Starts the sync for this article only. The handlers above must already be
                    // attached when it runs.
                    service.Sincronizza(rigaOrdine.art);
                }
                else
                {
                    var edit = "Per questa funzionalità occorre la connessione alla rete."
                    + "\nIn questo momento non risulta disponibile una connessione.";
                    PopUpManager.OpenAlertPopUp("Errore di connessione!", edit, "OK");
                }
            }
            else
            {
                // The no-refresh path skips the connectivity check and the loading popup, and
                // passes the caller's tab flag through unchanged.
                var popup = new ArrivoMercePopUpViewModel(rigaOrdine, isDefaultTabSaldi, cellaGrafica, cellaGraficaVarianti, 600, 500);
                PopUpManager.OpenPopUp(popup);
                popup.CloseCommand = new Command(PopUpManager.ClosePopUp);
            }
        }

        /// <summary>
        /// Batch refresh for a set of variant cells. The whole method is a no-op when availability
        /// refresh is disabled: no popup, no request, no message.
        /// </summary>
        public static async void CallServiceSaldoArticoli(List<CellVariantiViewModel> celleGraficheCollection)
        {
            if (ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi)
            {
                if (ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    var service = new ServiceSaldoArticoli(ambienteCorrente);

                    // The error handling matches the single-article version, but the subject
                    // refers to several articles.
                    service.eventoErrore += (int stato, string messaggio) =>
                    {
                        var alertPopUpViewModel = new AlertPopUpViewModel("Errore sincronizzazione", "La chiamata web ha restituito un errore:\n" + messaggio, "Chiudi", "Supporto", 400, 400);
                        PopUpManager.OpenPopUp(alertPopUpViewModel);
                        alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertPopUpViewModel.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            var subject = GestioneAmministrazioneEStatistiche.GetSocieta(ambienteCorrente, ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale + " CSOCI = " + ambienteCorrente.UtenteCorrente.CodiceSocietario + " errore sincronizzazione disponibilità articoli";
                            ambienteCorrente.Platform.SendEmail(null, "", subject, messaggio, new string[] { "support@helpdesk.example" }, null, null, null);
                        });
                        PopUpManager.ClosePopUpCaricamento();
                    };

                    service.eventoTerminato += (List<Saldo> saldiArticoloCollection) =>
                    {
                        // A null or empty reply counts as "nothing changed": the loading popup is
                        // closed and the unchanged message is shown, with no write to the
                        // database.
                        if (saldiArticoloCollection != null && saldiArticoloCollection.Any())
                        {
                            // Only balances of stores visible to the current user take part in the
                            // comparison and the write-back.
                            var listaCodiciPV = GestioneLogistica.GetListaPVVisibili(ambienteCorrente).Select(i => i.Codice).ToList();
                            // Joins balances to one cell per article. The GroupBy/First keeps
                            // duplicate cells of the same article from multiplying the join. Each
                            // balance row is kept when the availability computed from the server
                            // list differs from the cell's current value. Example: article A has
                            // rows for stores P1 and P2, the server total is 10 and the cell shows
                            // 8, so both rows are kept; article B's total matches its cell, so its
                            // rows are dropped.
                            var saldi = saldiArticoloCollection.Where(i => listaCodiciPV.Any(y => y == i.CodicePuntoVendita))
                                .Join(
                                    celleGraficheCollection.GroupBy(i => i.RigaOrdine.art.CodiceInterno).Select(i => i.First()),
                                    saldo => saldo.CodiceInternoArticolo,
                                    cellaGrafica => cellaGrafica.RigaOrdine.art.CodiceInterno,
                                    (saldo, cellaGrafica) =>
                                    {
                                        // The availability is computed from the full server list,
                                        // with the visible store codes passed in. It is therefore
                                        // the same for every balance row of one article, whichever
                                        // row triggered the call.
                                        var disponibilitaSaldo = GestioneArticolo.GetDisponibilita(ambienteCorrente, saldo.CodiceInternoArticolo, null, saldiArticoloCollection, listaCodiciPV);
                                        var disponibilitaCella = cellaGrafica.RigaOrdine.Disponibilita;
                                        return new { saldo, disponibilitaSaldo, disponibilitaCella };
                                    }).Where(i => i.disponibilitaSaldo != i.disponibilitaCella).Select(i => i.saldo).ToList();
                            // Distinct codes of the changed articles. UpdateSaldiArticolo receives
                            // these codes together with the kept balance rows.
                            var listaCodici = saldi.Select(i => i.CodiceInternoArticolo).Distinct().ToList();
                            ambienteCorrente.ArticoloDAL.UpdateSaldiArticolo(listaCodici, saldi);

                            // Counts changed articles, not balance rows. The "#,0" format adds
                            // group separators from the current culture, so 1234 prints as "1.234"
                            // in an Italian culture.
                            var count = listaCodici.Count;
                            // Every cell of a changed article is refreshed, duplicates included.
                            // Each one gets all server rows for its article, including rows of
                            // stores the user cannot see, because this list is not filtered by
                            // store.
                            foreach (var cellaGrafica in celleGraficheCollection.Where(i => listaCodici.Any(y => y == i.RigaOrdine.art.CodiceInterno)))
                            {
                                var listaSaldiArticolo = saldiArticoloCollection.Where(i => i.CodiceInternoArticolo == cellaGrafica.RigaOrdine.art.CodiceInterno).ToList();
                                GestioneDocumento.RefreshDatiDaListaSaldi(ambienteCorrente, cellaGrafica.RigaOrdine, listaSaldiArticolo);

                                cellaGrafica?.LoadInfoDisponibilitaArticolo();
                            }
                            // Closed before the result alert so the two popups do not overlap.
                            PopUpManager.ClosePopUpCaricamento();

                            if (count != 0)
                                PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", "Disponibilità aggiornata per\n" + count.ToString("#,0") +
                                " articoli", "OK");
                            else
                                PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", "Disponibilità invariata per gli articoli selezionati", "Ok");
                        }
                        else
                        {
                            PopUpManager.ClosePopUpCaricamento();
                            PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", "Disponibilità invariata per gli articoli selezionati", "Ok");
                        }
                    };

                    // Requests balances for every cell's article, duplicates included. The
                    // handlers must already be attached when this call is made.
                    service.GetSaldiArticoli(celleGraficheCollection.Select(i => i.RigaOrdine.art).ToList());
                }
                else
                {
                    var edit = "Per questa funzionalità occorre la connessione alla rete."
                    + "\nIn questo momento non risulta disponibile una connessione.";
                    PopUpManager.OpenAlertPopUp("Errore di connessione!", edit, "OK");
                }
            }
        }

        /// <summary>
        /// Same refresh flow as the overload above, but over cart-row view models; only the element
        /// type of the list differs, so a change to one body normally belongs in both.
        /// </summary>
        public static async void CallServiceSaldoArticoli(List<RigaOrdineCarrelloViewModel> celleGraficheCollection)
        {
            // As in the other overload, a disabled refresh parameter makes the call do nothing
            // visible.
            if (ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi)
            {
                if (ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    PopUpManager.OpenPopUpCaricamento();
                    await Task.Delay(150);
                    var service = new ServiceSaldoArticoli(ambienteCorrente);

                    service.eventoErrore += (int stato, string messaggio) =>
                    {
                        var alertPopUpViewModel = new AlertPopUpViewModel("Errore sincronizzazione", "La chiamata web ha restituito un errore:\n" + messaggio, "Chiudi", "Supporto", 400, 400);
                        PopUpManager.OpenPopUp(alertPopUpViewModel);
                        alertPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
                        alertPopUpViewModel.ConfirmCommand = new Command(() =>
                        {
                            PopUpManager.ClosePopUp();
                            var subject = GestioneAmministrazioneEStatistiche.GetSocieta(ambienteCorrente, ambienteCorrente.UtenteCorrente.CodiceSocietario).RagioneSociale + " CSOCI = " + ambienteCorrente.UtenteCorrente.CodiceSocietario + " errore sincronizzazione disponibilità articoli";
                            ambienteCorrente.Platform.SendEmail(null, "", subject, messaggio, new string[] { "support@helpdesk.example" }, null, null, null);
                        });
                        PopUpManager.ClosePopUpCaricamento();
                    };

                    service.eventoTerminato += (List<Saldo> saldiArticoloCollection) =>
                    {
                        if (saldiArticoloCollection != null && saldiArticoloCollection.Any())
                        {
                            // Visible store codes, used both to filter the balances and as an
                            // argument to GetDisponibilita.
                            var listaCodiciPV = GestioneLogistica.GetListaPVVisibili(ambienteCorrente).Select(c => c.Codice).ToList();
                            // Join and comparison work as in the other overload: one cell per
                            // article, and a balance row survives only if the server availability
                            // differs from what the cart row currently holds.
                            var saldi = saldiArticoloCollection.Where(i => listaCodiciPV.Any(y => y == i.CodicePuntoVendita))
                                .Join(
                                    celleGraficheCollection.GroupBy(i => i.RigaOrdine.art.CodiceInterno).Select(i => i.First()),
                                    saldo => saldo.CodiceInternoArticolo,
                                    cellaGrafica => cellaGrafica.RigaOrdine.art.CodiceInterno,
                                    (saldo, cellaGrafica) =>
                                    {
                                        var disponibilitaSaldo = GestioneArticolo.GetDisponibilita(ambienteCorrente, saldo.CodiceInternoArticolo, null, saldiArticoloCollection, listaCodiciPV);
                                        var disponibilitaCella = cellaGrafica.RigaOrdine.Disponibilita;
                                        return new { saldo, disponibilitaSaldo, disponibilitaCella };
                                    }).Where(i => i.disponibilitaSaldo != i.disponibilitaCella).Select(i => i.saldo).ToList();
                            var listaCodici = saldi.Select(i => i.CodiceInternoArticolo).Distinct().ToList();
                            ambienteCorrente.ArticoloDAL.UpdateSaldiArticolo(listaCodici, saldi);

                            var count = listaCodici.Count;
                            // Refreshes each cart row of a changed article with that article's
                            // full, unfiltered set of server balances, then reloads the row's
                            // availability display.
                            foreach (var cellaGrafica in celleGraficheCollection.Where(i => listaCodici.Any(y => y == i.RigaOrdine.art.CodiceInterno)))
                            {
                                var listaSaldiArticolo = saldiArticoloCollection.Where(i => i.CodiceInternoArticolo == cellaGrafica.RigaOrdine.art.CodiceInterno).ToList();
                                GestioneDocumento.RefreshDatiDaListaSaldi(ambienteCorrente, cellaGrafica.RigaOrdine, listaSaldiArticolo);

                                cellaGrafica?.LoadInfoDisponibilitaArticolo();
                            }
                            PopUpManager.ClosePopUpCaricamento();

                            // A count of zero means balances came back but none changed any
                            // article's availability.
                            if (count != 0)
                                PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", "Disponibilità aggiornata per\n" + count.ToString("#,0") +
                                " articoli", "OK");
                            else
                                PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", "Disponibilità invariata per gli articoli selezionati", "Ok");
                        }
                        else
                        {
                            PopUpManager.ClosePopUpCaricamento();
                            PopUpManager.OpenAlertPopUp("Aggiornamento Disponibilità", "Disponibilità invariata per gli articoli selezionati", "Ok");
                        }
                    };

                    // Starts the batch request with the articles of all cart rows.
                    service.GetSaldiArticoli(celleGraficheCollection.Select(i => i.RigaOrdine.art).ToList());
                }
                else
                {
                    var edit = "Per questa funzionalità occorre la connessione alla rete."
                    + "\nIn questo momento non risulta disponibile una connessione.";
                    PopUpManager.OpenAlertPopUp("Errore di connessione!", edit, "OK");
                }
            }
        }

        /// <summary>
        /// Awaitable, popup-free version of the batch refresh for plain articles. Item1 is false,
        /// with a null message, only when refresh is disabled. Every other outcome, including no
        /// network and exceptions, returns true with a message the caller can show.
        /// </summary>
        public static async Task<Tuple<bool, string>> TryCallServiceSaldoArticoli(List<Articolo> articoliCollection)
        {
            Tuple<bool, string> result;
            if (ambienteCorrente.ParametriDAL.IsAbilitatoControlloRefreschSaldi)
            {
                if (ambienteCorrente.Platform.CheckNetworkConnectivity())
                {
                    try
                    {
                        // Awaits the string-list overload of GetSaldiArticoli with the distinct
                        // internal codes, so duplicate articles are requested once.
                        var listaSaldi = await new ServiceSaldoArticoli(ambienteCorrente).GetSaldiArticoli(articoliCollection.Select(i => i.CodiceInterno).Distinct().ToList());
                        if (listaSaldi != null && listaSaldi.Any())
                        {
                            var listaCodiciPV = GestioneLogistica.GetListaPVVisibili(ambienteCorrente).Select(c => c.Codice).ToList();
                            // Here the local side of the comparison is computed by
                            // GetDisponibilita with no balance list (null), not read from a view
                            // model. The server side uses the returned list. Rows are kept only
                            // where the two differ.
                            var saldi = listaSaldi.Where(i => listaCodiciPV.Any(y => y == i.CodicePuntoVendita))
                                .Join(
                                    articoliCollection.GroupBy(i => i.CodiceInterno).Select(i => i.First()),
                                    saldo => saldo.CodiceInternoArticolo,
                                    articolo => articolo.CodiceInterno,
                                    (saldo, articolo) =>
                                    {
                                        var disponibilitaCella = GestioneArticolo.GetDisponibilita(ambienteCorrente, articolo.CodiceInterno, null, null, listaCodiciPV);
                                        var disponibilitaSaldo = GestioneArticolo.GetDisponibilita(ambienteCorrente, saldo.CodiceInternoArticolo, null, listaSaldi, listaCodiciPV);
                                        return new { saldo, disponibilitaSaldo, disponibilitaCella };
                                    }).Where(i => i.disponibilitaSaldo != i.disponibilitaCella).Select(i => i.saldo).ToList();
                            // An empty result after filtering means the server answered but
                            // nothing changed, which yields the "invariata" message and no write.
                            if (saldi != null && saldi.Any())
                            {
                                var listaCodici = saldi.Select(i => i.CodiceInternoArticolo).Distinct().ToList();
                                ambienteCorrente.ArticoloDAL.UpdateSaldiArticolo(listaCodici, saldi);

                                // Example: three changed articles give "Disponibilità aggiornata
                                // per\n3 articoli".
                                result = new Tuple<bool, string>(true, $"Disponibilità aggiornata per\n{listaCodici.Count:#,0} articoli");
                            }
                            else
                                result = new Tuple<bool, string>(true, "Disponibilità invariata per gli articoli selezionati");
                        }
                        else
                            result = new Tuple<bool, string>(true, "Disponibilità invariata\nConnessione al server non riuscita");
                    }
                    catch (Exception ex)
                    {
                        // Any exception, from the service or from the database update, yields the
                        // same message as an empty reply, so the caller cannot tell a failure from
                        // a server returning nothing.
                        result = new Tuple<bool, string>(true, "Disponibilità invariata\nConnessione al server non riuscita");
                    }
                }
                else
                {
                    // No connectivity also reports true with the failure message; only the
                    // disabled-parameter branch reports false.
                    result = new Tuple<bool, string>(true, "Disponibilità invariata\nConnessione al server non riuscita");
                }
            }
            else
            {
                result = new Tuple<bool, string>(false, null);
            }
            return result;
        }

        /// <summary>
        /// Fetches recent goods arrivals, stores any availability changes they imply, and returns
        /// the distinct internal article codes of the supplier-order rows in the reply. It always
        /// returns a list: offline, failure and an empty reply all give an empty one.
        /// </summary>
        public static async Task<List<string>> TryCallServiceCaricoMagazzino(string codicePeriodoSelezionato, string codiceFiltroValoreSelezionato)
        {
            List<string> result;
            if (ambienteCorrente.Platform.CheckNetworkConnectivity())
            {
                try
                {
                    int days;
                    // Period codes: "0" gives 0 days, "1" gives 1 day, and any other value, null
                    // included, gives 7.
                    switch (codicePeriodoSelezionato)
                    {
                        case "0":
                            days = 0;
                            break;
                        case "1":
                            days = 1;
                            break;
                        default:
                            days = 7;
                            break;
                    }
                    // Any filter value other than "0", null included, sets the commercial-supplier
                    // flag to true.
                    var fornitoreCommerciale = codiceFiltroValoreSelezionato != "0";

                    var arriviArticolo = await new ServiceCaricoMagazzino(ambienteCorrente).GetCaricoMagazzino(days, fornitoreCommerciale);
                    if (arriviArticolo != null)
                    {
                        var listaCodiciPV = GestioneLogistica.GetListaPVVisibili(ambienteCorrente).Select(c => c.Codice).ToList();
                        // Unlike the batch refresh, there is no join to a caller list: every
                        // visible-store balance in the reply is checked. Each row compares local
                        // availability (null list) with availability from the reply's balances,
                        // and only differing rows are kept.
                        var lista = arriviArticolo.listaSaldixArticolo.Where(i => listaCodiciPV.Any(y => y == i.CodicePuntoVendita))
                            .Select(saldo =>
                            {
                                var disponibilitaCella = GestioneArticolo.GetDisponibilita(ambienteCorrente, saldo.CodiceInternoArticolo, null, null, listaCodiciPV);
                                var disponibilitaSaldo = GestioneArticolo.GetDisponibilita(ambienteCorrente, saldo.CodiceInternoArticolo, null, arriviArticolo.listaSaldixArticolo, listaCodiciPV);
                                return new { saldo, disponibilitaSaldo, disponibilitaCella };
                            }).Where(i => i.disponibilitaSaldo != i.disponibilitaCella).Select(i => i.saldo).ToList();
                        if (lista != null && lista.Any())
                        {
                            var listaCodici = lista.Select(i => i.CodiceInternoArticolo).Distinct().ToList();
                            // Writes only when at least one article changed; the codes passed are
                            // the distinct articles behind the kept rows.
                            ambienteCorrente.ArticoloDAL.UpdateSaldiArticolo(listaCodici, lista);
                        }
                    }
                    // The null-conditional chain makes a missing reply or a missing row list
                    // produce null, which is then turned into an empty list. The codes come from
                    // the supplier-order rows, not from the balances updated above.
                    result = arriviArticolo?.listaRigheOrdineFornitore?.Select(i => i.CodiceArticoloInterno)?.Distinct()?.ToList();
                    if (result == null)
                        result = new List<string>();
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the block returns an empty list, the same as "no
                    // arrivals".
                    result = new List<string>();
                }
            }
            else
                result = new List<string>();
            return result;
        }

        /// <summary>
        /// Builds a FormattedString in which the parts of text matching the comma-separated filter
        /// terms get backGroundColor. The rest uses the normal style. A null text, a null filter or
        /// an empty filter each produce a single plain span.
        /// </summary>
        [Obsolete]
        public static FormattedString SetFormattedString(string filtro, string text, double fontSize, FontAttributes fontAttribute, Color textColor, Color backGroundColor)
        {
            var obj = new FormattedString();

            // Leading whitespace is removed before matching, so match positions refer to the
            // trimmed text used for all Substring calls below.
            text = text?.TrimStart();

            if (text != null)
            {
                if (filtro != null)
                {
                    if (!(filtro == ""))
                    {
                        // Empty pieces between commas are dropped, so "abc,,def" yields two terms.
                        string[] terms = filtro.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        string fw;
                        // Matches any single character that is not a word character, '*' or '#'.
                        // Used both to strip such characters from the terms and to blank them out
                        // in the text.
                        var rgx = new Regex("[^*#\\w]");
                        var likeTerms = new List<IndexLength>();

                        foreach (var term in terms)
                        {
                            // Each term is trimmed, upper-cased and stripped, so " a-b " becomes
                            // "AB".
                            fw = term.Trim().ToUpper();
                            fw = rgx.Replace(fw, "");

                            // A term that the stripping leaves empty adds the whole text as one
                            // plain span instead of contributing matches.
                            if (string.IsNullOrEmpty(fw))
                            {
                                obj.Spans.Add(new Span { Text = text, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                            }
                            else
                            {
                                // Non-word characters are replaced one for one with spaces, so the
                                // searched string has the same length as text and match indexes
                                // can be used directly on text. GetLike then lets a match run
                                // across those spaces.
                                foreach (var d in GetLike(rgx.Replace(text, " ").ToUpper(), fw).OrderBy(x => x.Index).ToList())
                                {
                                    likeTerms.Add(d);
                                }
                            }
                        }

                        // With no matches the whole text goes out as one plain span; the loops
                        // below then have nothing to process.
                        if (likeTerms.Count() == 0)
                        {
                            obj.Spans.Add(new Span { Text = text, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                        }

                        // fwd is the fixed list to iterate; bakp is the working result where
                        // nested matches are removed and overlapping ones trimmed. Both hold the
                        // same IndexLength objects, so edits made through likeTerms show in both.
                        List<IndexLength> fwd = new List<IndexLength>();
                        List<IndexLength> bakp = new List<IndexLength>();
                        likeTerms = likeTerms.OrderBy(x => x.Index).ToList();

                        foreach (var fw2 in likeTerms)
                        {
                            fwd.Add(fw2);
                            bakp.Add(fw2);
                        }

                        // Resolves overlaps against each match in turn, using the match's current
                        // Index and Length. Example: A=(2,4) covers 2..5 and B=(4,5) covers 4..8,
                        // so B starts inside A and ends past it; B becomes Index 6, Length 3,
                        // covering 6..8.
                        for (var i = 0; i < fwd.Count(); i++)
                        {
                            int fwIndex = fwd[i].Index;
                            int fwLength = fwd[i].Length;
                            IndexLength objthis = fwd[i];

                            for (var x = 0; x < likeTerms.Count(); x++)
                            {
                                IndexLength objCurrent = new IndexLength();
                                objCurrent = likeTerms[x];
                                // Compares object references, which only skips the match being
                                // compared with itself.
                                if (objCurrent != objthis)
                                {
                                    var _fwc = fwIndex + fwLength;
                                    var _currentc = 0;
                                    _currentc = objCurrent.Length + objCurrent.Index;

                                    // A match that starts at or after the current one and ends
                                    // within it adds nothing to the highlight, so it is removed.
                                    if (objCurrent.Index >= fwIndex && _currentc <= _fwc)
                                        bakp.Remove(objCurrent);

                                    else if (objCurrent.Index >= fwIndex && objCurrent.Index < (fwIndex + fwLength) && _currentc > _fwc)
                                    {
                                        bakp.Remove(objCurrent);
                                        objCurrent.Index = fwIndex + fwLength;
                                        // The length runs from the new start to the original end,
                                        // captured before Index was reassigned.
                                        objCurrent.Length = _currentc - (fwIndex + fwLength);
                                        // The trimmed match is re-added at the end of bakp, which
                                        // is why bakp is sorted again before rendering.
                                        bakp.Add(objCurrent);
                                    }
                                }
                            }
                        }

                        // Sorted by start so the rendering loop can emit plain gaps and
                        // highlighted parts left to right.
                        likeTerms = bakp.OrderBy(x => x.Index).ToList();
                        for (var i = 0; i < likeTerms.Count(); i++)
                        {
                            int fwIndex = likeTerms[i].Index;
                            int fwLength = likeTerms[i].Length;
                            // First match not at the start: emit the plain prefix, then the
                            // highlighted match, and the plain tail if this is also the last
                            // match. Example: "ABC DEF" with match (4,3) gives "ABC " plain, "DEF"
                            // highlighted, "" plain.
                            if (fwIndex != 0 && i == 0)
                            {
                                var x_1 = text.Substring(0, fwIndex);
                                obj.Spans.Add(new Span { Text = x_1, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });

                                var x = text.Substring(fwIndex, fwLength);
                                obj.Spans.Add(new Span { Text = x, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor, BackgroundColor = backGroundColor });

                                if (i == likeTerms.Count() - 1)
                                {
                                    var end = fwIndex + fwLength;
                                    var lengthLocal = text.Length - end;

                                    var x_end = text.Substring(end, lengthLocal);
                                    obj.Spans.Add(new Span { Text = x_end, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                                }
                            }
                            else if (fwIndex != 0 && i > 0)
                            {
                                int fwIndexPrev = likeTerms[i - 1].Index;
                                int fwLengthPrev = likeTerms[i - 1].Length;
                                // Gap between the end of the previous match and the start of this
                                // one. After trimming it is never negative for these matches, and
                                // zero means they touch, so no plain span is added.
                                var fwdiff = fwIndex - (fwIndexPrev + fwLengthPrev);

                                if (fwdiff > 0)
                                {
                                    var prevtxt = text.Substring(fwIndexPrev + fwLengthPrev, fwdiff);
                                    obj.Spans.Add(new Span { Text = prevtxt, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                                }

                                string x = "";
                                // A match reaching the end of text is taken with
                                // Substring(fwIndex), so the slice stops at the text's end.
                                if ((text.Length > fwIndex + fwLength))
                                    x = text.Substring(fwIndex, fwLength);
                                else
                                    x = text.Substring(fwIndex);

                                obj.Spans.Add(new Span { Text = x, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor, BackgroundColor = backGroundColor });


                                // Only the last match emits the trailing text, and only when any
                                // remains after it.
                                if (i == likeTerms.Count() - 1)
                                {
                                    var end = fwIndex + fwLength;
                                    if (end < text.Length)
                                    {
                                        var x_end = text.Substring(end);
                                        obj.Spans.Add(new Span { Text = x_end, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                                    }
                                }
                            }

                            // A match at index 0 has no prefix. Example: "ABCDEF" with the single
                            // match (0,2) gives "AB" highlighted and "CDEF" plain; when more
                            // matches follow, the gap logic above emits the text between them.
                            if (fwIndex == 0 && i != likeTerms.Count() - 1)
                            {
                                var x = text.Substring(fwIndex, fwLength);
                                obj.Spans.Add(new Span { Text = x, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor, BackgroundColor = backGroundColor });
                            }
                            else if (fwIndex == 0 && i == likeTerms.Count() - 1)
                            {
                                var x = text.Substring(fwIndex, fwLength);
                                obj.Spans.Add(new Span { Text = x, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor, BackgroundColor = backGroundColor });

                                var x_end = text.Substring(fwIndex + fwLength);
                                obj.Spans.Add(new Span { Text = x_end, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                            }
                        }

                        return obj;
                    }
                    else
                    {
                        obj.Spans.Add(new Span { Text = text, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });

                        return obj;
                    }
                }
                else
                {
                    obj.Spans.Add(new Span { Text = text, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });

                    return obj;
                }
            }
            else
            {
                obj.Spans.Add(new Span { Text = text, FontSize = fontSize, FontAttributes = fontAttribute, ForegroundColor = textColor });
                return obj;
            }
        }

        /// <summary>
        /// Returns every occurrence of filtro in text as start and length, where spaces inside text
        /// between matched characters are skipped and counted in the length. Example: text "AB CD"
        /// with filtro "ABC" gives (0,4). Occurrences may overlap: "ABAB" with "AB" gives (0,2) and
        /// (2,2). The caller passes text already upper-cased; the filter is upper-cased one
        /// character at a time.
        /// </summary>
        [Obsolete]
        public static List<IndexLength> GetLike(String text, String filtro)
        {
            var myList = new List<IndexLength>();
            // True while the current candidate is still alive, after a matched character or a
            // skipped space. False means the next step starts a new candidate at textIndex.
            var lastState = true;
            var filtroIndex = 0;

            // Number of text characters the candidate has consumed, counting the current one, so
            // at the moment of a full match it equals the match length.
            var textChunkIndex = 1;
            var mainStart = 0;
            var textIndex = 0;
            while (textIndex < text.Length)
            {
                if (!lastState)
                {
                    textChunkIndex = 1;
                    mainStart = textIndex;
                }

                var textActualChar = text.Substring(textIndex, 1);
                string filtroActualChar = null;
                // Once filtroIndex passes the end of filtro, filtroActualChar stays null and can
                // never equal textActualChar, which forces the mismatch branch and a restart.
                if (filtroIndex <= (filtro.Length - 1))
                    filtroActualChar = filtro.Substring(filtroIndex, 1).ToUpper();

                // A full match is recorded as soon as the last filter character matches. The
                // indexes then advance, so the next comparison is against null and ends the
                // candidate.
                if (filtroActualChar == textActualChar)
                {
                    if ((filtroIndex + 1) == filtro.Length)
                    {
                        var match = new IndexLength
                        {
                            Index = mainStart,
                            Length = textChunkIndex
                        };

                        myList.Add(match);
                    }

                    textChunkIndex++;
                    filtroIndex++;
                    textIndex++;
                    lastState = true;
                }
                else if (lastState && textActualChar == " ")
                {
                    textChunkIndex++;
                    textIndex++;
                    lastState = true;
                }
                else
                {
                    // On a mismatch the scan restarts one character after the candidate's start.
                    // This is what finds overlapping occurrences; the loop always ends because
                    // each restart moves mainStart forward by at least one.
                    textIndex = mainStart + 1;
                    lastState = false;
                    filtroIndex = 0;
                }
            }
            return myList;
        }

        /// <summary>
        /// Mutable reference type: SetFormattedString edits instances in place and tells them apart
        /// by reference, not by value.
        /// </summary>
        public class IndexLength
        {
            public int Index { get; set; }
            public int Length { get; set; }
        }

        /// <summary>
        /// Reports whether a photo exists for the article; a null article gives false. Only the
        /// supervisor photo mode takes the format into account.
        /// </summary>
        public static bool IsMediaArticoloDisponibile(Articolo articolo, MediaFormat mediaFormat)
        {
            var resultFileExist = false;
            if (articolo != null)
            {
                // The per-group article code is used only when supervisor photo management is off
                // and that code is valued; otherwise the internal code is searched.
                var codiceRicerca = !ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor && Login.BraneLio.Entity.Utility.IsCodiceValorizzato(articolo.CodiceInternoArticoloXgruppo) ? articolo.CodiceInternoArticoloXgruppo : articolo.CodiceInterno;

                if (ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor)
                    resultFileExist = ambienteCorrente.Platform.IsFotoArticoloPresenteInLocale(codiceRicerca, mediaFormat);
                else
                    resultFileExist = ambienteCorrente.Platform.ExistFotoArticolo(codiceRicerca);
            }
            return resultFileExist;
        }

        /// <summary>
        /// Returns the first entry of the list version, which in every branch shown holds at least
        /// one element, so the result is a path or the grey fallback image name.
        /// </summary>
        public static string GetMediaPathFromCodiceArticolo(string codiceRicerca, MediaFormat mediaFormat)
        {
            return GetListMediaPathFromCodiceArticolo(codiceRicerca, mediaFormat).FirstOrDefault();
        }

        /// <summary>
        /// Resolves the local photo paths for an article code. An empty code, no local results, or
        /// an empty image all give a one-element list holding only the grey image file name, not a
        /// combined path.
        /// </summary>
        public static List<string> GetListMediaPathFromCodiceArticolo(string codiceRicerca, MediaFormat mediaFormat)
        {
            List<string> resultFilesCollection = null;
            if (string.IsNullOrEmpty(codiceRicerca))
            {
                resultFilesCollection = new List<string>() { "foto_gray_128.png" };
            }
            else
            {
                if (ambienteCorrente.ParametriDAL.IsAbilitataGestioneFotoSupervisor)
                {
                    var listaRisultati = ambienteCorrente.Platform.GetFotoArticolo(codiceRicerca, mediaFormat);
                    if (listaRisultati != null && listaRisultati.Count > 0)
                    {
                        // Supervisor mode can return several images for the requested format; each
                        // local path is combined with the app's base directory.
                        resultFilesCollection = listaRisultati.Select(i => Path.Combine(ambienteCorrente.baseDirectory, i.PathLocale)).ToList();
                    }
                    else
                    {
                        resultFilesCollection = new List<string>() { "foto_gray_128.png" };
                    }
                }
                else
                {
                    var fotoArticolo = ambienteCorrente.Platform.GetFoto(codiceRicerca);
                    // The other mode reads a single photo and needs non-empty image bytes. The
                    // path is built from the base directory, the configured image folder and the
                    // photo's relative path; mediaFormat is not used here.
                    if (fotoArticolo != null && fotoArticolo.img != null && fotoArticolo.img.Length > 0)
                    {
                        resultFilesCollection = new List<string>() { Path.Combine(ambienteCorrente.baseDirectory, ambienteCorrente.ParametriDAL.PathRelativaImmaginiArticoli, fotoArticolo.pathRelativoLocale) };
                    }
                    else
                    {
                        resultFilesCollection = new List<string>() { "foto_gray_128.png" };
                    }
                }
            }
            return resultFilesCollection;
        }

        /// <summary>
        /// Walks up the Parent chain from o and returns the first element implementing
        /// IResponderView, or null when the top is reached without one. The recursion depth equals
        /// the element's depth in the visual tree.
        /// </summary>
        [Obsolete]
        public static IResponderView GetCurrentResponderView(Element o)
        {
            if (o == null)
                return null;
            if (o is IResponderView)
                return o as IResponderView;
            return GetCurrentResponderView(o.Parent);
        }

        /// <summary>
        /// Reloads the order from storage, gathers its rows plus their promotion rows, and hands
        /// them to one of the platform PDF generators, returning the generated file path. Only the
        /// keys and the acceptance flag are taken from the testataOrdine passed in.
        /// </summary>
        public static string GenerazioneTestataPerPDF(TestataOrdine testataOrdine, bool stampaResiduo, bool isMostraSoloNetto, bool isInoltrato,
            bool isConFoto, bool isVisualizzaBarcode, bool isStampaPDFOrdine, bool isStampaPDFOfferta, bool isConFotoPDFOfferta,
            bool isMostraSoloNettoPDFOfferta, bool isVisualizzaBarcodePDFOfferta, string codiceLingua, string codiceLinguaOrdine, bool isOrdineDiReso,
            bool IsStampaConsegnato, bool IsStampaSaldato, bool IsStampaResiduo, bool IsStampaEvadibile)
        {
            // Only the language used by the selected branch is defaulted: offers use codiceLingua,
            // every other PDF uses codiceLinguaOrdine, and an empty value falls back to the
            // current user's culture.
            if (isStampaPDFOfferta)
                codiceLingua = string.IsNullOrEmpty(codiceLingua) ? ambienteCorrente.UtenteCorrente.userCulture : codiceLingua;
            else
                codiceLinguaOrdine = string.IsNullOrEmpty(codiceLinguaOrdine) ? ambienteCorrente.UtenteCorrente.userCulture : codiceLinguaOrdine;
            var testata = GestioneDocumento.GetTestata(ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo);
            // Copied from the caller's object onto the reloaded header; the choice of title and
            // flags below reads this copied value.
            testata.IsInAccettazione = testataOrdine.IsInAccettazione;
            // Totals are computed on the reloaded header, which the method passes by ref.
            GestioneDocumento.SetTotaliDocumento(ambienteCorrente, ref testata);

            var puntiVenditaDellUtente = GestioneLogistica.GetListaPVVisibili(ambienteCorrente).Select(c => c.Codice).ToList();
            // Display index shared by normal and promotion rows in load order. Rows keep these
            // numbers after the later sort by IdRiga.
            var indexRig = 0;
            var righe = new List<RigaOrdine>();
            // Rows are limited to the user's visible stores; each row then gets its additional
            // descriptions attached.
            var righeCollection = GestioneDocumento.GetRighe(ambienteCorrente, testata.IsDefinitivoOProvvisorio, testata.IDElaborazione, testata.ProgressivoElaborazione, testata.PkDocDefinitivo, 0, false, puntiVenditaDellUtente, null, 0);
            foreach (var riga in righeCollection)
            {
                riga.idOrdPerVisualizzazione = indexRig++;
                riga.DescrizioniAggiuntive = ambienteCorrente.DocumentoDAL.GetRigheDescrizioneAggiuntiva(testata.IsDefinitivoOProvvisorio, testata.IDElaborazione, testata.ProgressivoElaborazione, testata.PkDocDefinitivo, riga.IdRiga, -1);
                righe.Add(riga);

                if (!string.IsNullOrWhiteSpace(riga.CodicePromozione))
                {
                    var rigaPromo = GestioneDocumento.GetRigaPromozioneDaRigaOrdine(ambienteCorrente, testata, riga);
                    if (rigaPromo != null)
                    {
                        // These five promotion types add the first provisional row linked to this
                        // row's IdRiga, with its own display index. A MisceOTotalizzo promotion
                        // instead adds every linked row except the source row itself, loaded
                        // without the store filter and without a display index.
                        if (rigaPromo.riga.TipoPromozione == TipoTestataPromozione.ModificaPrezzo || rigaPromo.riga.TipoPromozione == TipoTestataPromozione.Ricarico || rigaPromo.riga.TipoPromozione == TipoTestataPromozione.ValoreAssoluto || rigaPromo.riga.TipoPromozione == TipoTestataPromozione.CompraXPagaY || rigaPromo.riga.TipoPromozione == TipoTestataPromozione.Sconto)
                        {
                            var rigaPromo2 = GestioneDocumento.GetRighe(ambienteCorrente, false, testata.IDElaborazione, testata.ProgressivoElaborazione, null, 0, false, puntiVenditaDellUtente, true, riga.IdRiga, false).FirstOrDefault();
                            if (rigaPromo2 != null)
                            {
                                rigaPromo2.idOrdPerVisualizzazione = indexRig++;
                                righe.Add(rigaPromo2);
                            }
                        }
                    }

                    if (rigaPromo != null && rigaPromo.riga.TipoPromozione == TipoTestataPromozione.MisceOTotalizzo)
                    {
                        var listaRiegheMOTq = GestioneDocumento.GetRighe(ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, 0, false, null, true, riga.IdRiga);
                        if (listaRiegheMOTq != null && listaRiegheMOTq.Any())
                            righe.AddRange(listaRiegheMOTq.Where(y => y.IdRiga != riga.IdRiga));
                    }
                }
            }
            // Places every row, including the added promotion rows, in IdRiga order; OrderBy is
            // stable, so rows with equal ids keep their load order.
            righe = righe.OrderBy(y => y.IdRiga).ToList();

            // Reshapes the rows for the PDF order context, using the return-order flag, before
            // generation.
            righe = GestioneDocumento.GetListaRigheXVisualizzazione(ambienteCorrente, righe, testata, ContestoVisualizzazione.PDFOrdine, isOrdineDiReso);
            var filePath = "";
            // Generator choice: an offer always uses the offer generator with the offer-specific
            // flags. Otherwise the new-PDF parameter selects a single generator, and without it
            // isConFoto picks the version with or without photos. The photo versions receive fixed
            // Italian titles, the others translated labels.
            if (isStampaPDFOfferta)
            {
                filePath = ambienteCorrente.Platform.GeneraPDF().Offerta_ListinoPDF("Offerta", testata, righe,
                    isConFotoPDFOfferta, isMostraSoloNettoPDFOfferta, isVisualizzaBarcodePDFOfferta, codiceLingua);
            }
            else
            {
                // An order in acceptance is printed with the forwarded-quote title and the fixed
                // flags false, true. Other orders get the facsimile title, with isInoltrato and
                // its negation as flags.
                if (testata.IsInAccettazione)
                {
                    if (ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
                    {
                        filePath = ambienteCorrente.Platform.GeneraPDF().PDFOrdinePeltetec(TranslateHelper.GetLabel("Utility_View.PreventivoInoltrato"), testata, righe, false, true, isMostraSoloNetto, isVisualizzaBarcode, codiceLinguaOrdine);
                    }
                    else
                    {
                        if (!isConFoto)
                        {
                            filePath = ambienteCorrente.Platform.GeneraPDF().CopiaCommisionePDF(TranslateHelper.GetLabel("Utility_View.PreventivoInoltrato"), testata, righe, false, true,
                                isMostraSoloNetto, isVisualizzaBarcode, isOrdineDiReso, IsStampaConsegnato, IsStampaSaldato, IsStampaResiduo, IsStampaEvadibile, codiceLinguaOrdine);
                        }
                        else
                        {
                            filePath = ambienteCorrente.Platform.GeneraPDF().CopiaCommissioneConFotoPDF("Preventivo Inoltrato", testata, righe, false, true,
                                isMostraSoloNetto, isVisualizzaBarcode, isOrdineDiReso, IsStampaConsegnato, IsStampaSaldato, IsStampaResiduo, IsStampaEvadibile, codiceLinguaOrdine);
                        }
                    }
                }
                else
                {
                    if (ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
                    {
                        filePath = ambienteCorrente.Platform.GeneraPDF().PDFOrdinePeltetec(TranslateHelper.GetLabel("Utility_View.FacSimileOrdine"), testata, righe, false, true, isMostraSoloNetto, isVisualizzaBarcode, codiceLinguaOrdine);
                    }
                    else
                    {
                        if (!isConFoto)
                        {
                            filePath = ambienteCorrente.Platform.GeneraPDF().CopiaCommisionePDF(TranslateHelper.GetLabel("Utility_View.FacSimileOrdine"), testata, righe, isInoltrato, !isInoltrato,
                            isMostraSoloNetto, isVisualizzaBarcode, isOrdineDiReso, IsStampaConsegnato, IsStampaSaldato, IsStampaResiduo, IsStampaEvadibile, codiceLinguaOrdine);
                        }
                        else
                        {
                            filePath = ambienteCorrente.Platform.GeneraPDF().CopiaCommissioneConFotoPDF("Facsimile Ordine", testata, righe, isInoltrato, !isInoltrato,
                            isMostraSoloNetto, isVisualizzaBarcode, isOrdineDiReso, IsStampaConsegnato, IsStampaSaldato, IsStampaResiduo, IsStampaEvadibile, codiceLinguaOrdine);
                        }
                    }
                }
            }
            return filePath;
        }

        /// <summary>
        /// Loads the customer-card ticket for the elaboration, or a new one if none exists, and
        /// fills the form fields from it. By its id in any area: an order's new-customer sheet
        /// (NuovoCliente) or a prospect (Cliente).
        /// </summary>
        public static List<FieldGUI> CaricaDettaglioNuovoCliente(int IdElaborazione, string IDForm)
        {
            // Looks up the first ticket header for this elaboration in the Generale area; apart
            // from the elaboration id and the area, every criterion is passed as null.
            var testataTicket = ambienteCorrente.TicketDAL.GetListaTestateTicket(false, IdElaborazione, AreaTicket.Generale, null, null, null, null, null, null, null, null, null, null, null, null, null, null).FirstOrDefault();
            if (testataTicket == null)
            {
                // With no stored ticket, a fresh customer-card ticket provides the values, so the
                // form is still filled.
                testataTicket = GestioneTicket.GetNewTicket_SCHEDACLIENTE(ambienteCorrente);
            }
            var listaCampi = GestioneUtility.GetFieldsOfGUI(ambienteCorrente, IDForm);

            // Fills the field list in place, through ref, from the ticket header.
            GestioneTicket.FillFieldGUIByTestataTicket(testataTicket, ref listaCampi);

            return listaCampi;
        }
        /// <summary>
        /// Same lookup in the Cliente area. A new ticket is seeded from the given profile and
        /// score, and both the ticket and the filled fields go back to the caller through out
        /// parameters.
        /// </summary>
        public static void CaricaDettaglioNuovoCliente(int IdElaborazione, string IDForm, EntityProfile subject, ScoreImpresaCorporate subjectScore, out TestataTicket testataTicket, out List<FieldGUI> listaCampi)
        {
            testataTicket = ambienteCorrente.TicketDAL.GetListaTestateTicket(false, IdElaborazione, AreaTicket.Cliente, null, null, null, null, null, null, null, null, null, null, null, null, null, null).FirstOrDefault();
            if (testataTicket == null)
            {
                testataTicket = GestioneTicket.GetNewTicket_SCHEDACLIENTE(ambienteCorrente, subject, subjectScore);
            }
            listaCampi = GestioneUtility.GetFieldsOfGUI(ambienteCorrente, IDForm);

            GestioneTicket.FillFieldGUIByTestataTicket(testataTicket, ref listaCampi);
        }

        /// <summary>
        /// Renders page pag, first page by default, of a PDF as an image stream, or returns null
        /// when the file does not exist.
        /// </summary>
        [Obsolete]
        public static MemoryStream GetStremAnteprimaPdfPAge(string pdfpath, int pag = 1)
        {
            if (ambienteCorrente.Platform.ExistFile(pdfpath))
                return ambienteCorrente.Platform.GetPngPdfPage(pdfpath, pag, 0);
            return null;
        }

        /// <summary>
        /// Opens a 550×300 synchronisation view against the services base address plus "Service/"
        /// as a legacy popup. The view is set for the DOCTECART caller, with oarti copied into it.
        /// Its closed event closes the popup; the view is returned so the caller can attach more
        /// handlers.
        /// </summary>
        public static SincronizzazioneView OpenGetSincronizzazioneViewPerDocTecArt_Nuovo(string oarti)
        {
            var sincronizeview = new SincronizzazioneView(ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/", ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.DOCTECART, false, true)
            {
                WidthRequest = 550,
                HeightRequest = 300,
                oartiXDocuTecArt = oarti
            };
            PopUpManager.OpenOldPopUp(sincronizeview);
            sincronizeview.closed += (object sender1, EventArgs e1) =>
            {
                PopUpManager.CloseOldPopUp();
            };
            return sincronizeview;
        }

        /// <summary>
        /// Delegates to GestioneLogin for the store the login currently has set.
        /// </summary>
        [Obsolete]
        public static string GetCurrentPuntoVendita()
        {
            return GestioneLogin.GetPuntoVenditaImpostato(ambienteCorrente);
        }

        /// <summary>
        /// Collects the Intervento of each open intervention, skipping items whose Intervento is
        /// null. The explicit foreach element type casts each item to
        /// GestioneInterventiAssiTecModel.
        /// </summary>
        public static List<InterventoAssTec> GetListaInterventiInFaseDiGestione()
        {
            List<InterventoAssTec> listaInterventi = new List<InterventoAssTec>();
            var list = ManagerFunction.GetManagerFunction.GetInterventiOpen();
            if (listaInterventi != null)
            {
                foreach (GestioneInterventiAssiTecModel item in list)
                {
                    if (item.Intervento != null)
                        listaInterventi.Add(item.Intervento);
                }
            }
            return listaInterventi;
        }

        /// <summary>
        /// Delegates to GestioneDocumento, which decides which temporary documents in the list are
        /// removed.
        /// </summary>
        public static void PulisciDocumentiSenzaRighe(List<TestataOrdine> listaDocumentiInFaseDiInserimento)
        {
            GestioneDocumento.PulisciDocumentiTemporaneiNonIdonei(ambienteCorrente, listaDocumentiInFaseDiInserimento);
        }

        /// <summary>
        /// Builds search phrases from every proper, non-empty subset of at most three terms: the
        /// code filter first, then the description words. It returns null for a blank description
        /// or when only one term results. Example: code "C1" with description "red shoe" gives C1,
        /// red, shoe, C1 red, C1 shoe, red shoe; the full three-term phrase is not included.
        /// </summary>
        public static List<string> GetCombinationFromText(string filtroCodiceText, string filtroDescrizioneText)
        {
            if (string.IsNullOrWhiteSpace(filtroDescrizioneText))
                return null;

            List<string> listCombination;
            // Splits on both spaces and commas; a code filter that is not blank is then put in
            // front, so it takes the leftmost bit below.
            var inputArray = filtroDescrizioneText.Split(new char[2] { ' ', ',' });
            if (!string.IsNullOrWhiteSpace(filtroCodiceText))
            {
                var tempArray = inputArray.ToList();
                tempArray.Insert(0, filtroCodiceText);
                inputArray = tempArray.ToArray();
            }

            if (inputArray.Length > 1)
            {
                // Terms beyond the third are dropped, keeping the subset count at most 6.
                if (inputArray.Length > 3)
                    inputArray = inputArray.Take(3).ToArray();

                listCombination = new List<string>();
                // With n terms, i runs from 1 to 2^n - 2: zero (the empty subset) and 2^n - 1 (all
                // terms) are excluded. For n = 3 that is i = 1..6.
                var loopingLength = Math.Pow(2, inputArray.Length);
                for (var i = 1; i <= loopingLength - 2; i++)
                {
                    var combinationString = string.Empty;
                    // i as a binary string padded to n digits; the leftmost digit maps to
                    // inputArray[0]. Example: for n = 3, i = 5 gives "101", which selects terms 0
                    // and 2.
                    var bits = Convert.ToString(i, 2).PadLeft(inputArray.Length, '0');
                    for (var j = 0; j < bits.Length; j++)
                    {
                        if (bits[j] == '1')
                            combinationString += inputArray[j] + " ";
                    }

                    // Inserting at the front reverses generation order.
                    listCombination.Insert(0, combinationString.Trim());
                }

                // The stable sort by word count puts single words first, then pairs; Distinct then
                // removes repeated phrases, for example when the code equals one of the words.
                listCombination = listCombination.OrderBy(i => i.Split(new char[1] { ' ' }).Count()).Distinct().ToList();
                return listCombination;
            }
            else
            {
                listCombination = null;
            }
            return listCombination;
        }

        /// <summary>
        /// Title and button text are translated from label keys; the message is shown exactly as
        /// passed.
        /// </summary>
        public static void ShowMessageAlert(string messaggio, string chiaveTitolo) => PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel(chiaveTitolo), messaggio, TranslateHelper.GetLabel("GestioneCarrello.Ok"));
    }
}
