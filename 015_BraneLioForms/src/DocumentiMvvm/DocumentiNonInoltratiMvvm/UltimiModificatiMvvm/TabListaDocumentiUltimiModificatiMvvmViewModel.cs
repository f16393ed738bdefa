/*
 * Drives a tabbed screen that splits a user's non-forwarded documents into four phase-based lists,
 * plus a fifth list used by an "all" tab. It keeps per-tab action buttons in step with how many
 * rows the user has checked. The constructor builds five child list view models, wires the tab,
 * filter and action commands, subscribes to a selection-changed message and then loads the data.
 * CaricaListaDocumentiInoltratiDaCliente fetches the headers, keeps only three document types and
 * sorts them into the lists by phase, then activates the first non-empty tab. The action commands
 * read the checked rows of whichever tab is active and either open a management popup or hand the
 * rows to other screens through MessagingCenter topics suffixed with the function id. Dispose
 * removes the subscription and releases the child lists and commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using BraneLio.Forms.GestioneDocumenti.Documenti;
using BraneLio.Forms.PopUpMvvm;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;

namespace BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm.UltimiModificatiMvvm
{
    /// <summary>
    /// The tab state is a set of independent booleans rather than a single index, so each Show
    /// command must explicitly reset all five IsActiveTab flags; the action commands test them in a
    /// fixed order (Provvisori, InAnomalia, InErrore, Definitivi, then Tutti) and use the first one
    /// that is true.
    /// </summary>
    public class TabListaDocumentiUltimiModificatiMvvmViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Passed to every child list and appended to every MessagingCenter topic this class sends
        /// or listens on, so instances created for different functions do not receive each other's
        /// messages.
        /// </summary>
        private readonly Guid _functionId;

        /// <summary>
        /// The order of steps matters: the lists must exist before the commands that touch them,
        /// and the Show commands must be assigned before CaricaListaDocumentiInoltratiDaCliente
        /// runs, because it picks the starting tab by executing one of them with ?.Execute, which
        /// would silently do nothing on a null command.
        /// </summary>
        public TabListaDocumentiUltimiModificatiMvvmViewModel(Guid FunctionId)
        {
            _functionId = FunctionId;

            // Each list gets its own child view model instance, so selection, checked rows and
            // filters are tracked separately per tab.
            ListaDocumentiNonInoltratiProvvisori = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiInAnomalia = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiInErrore = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiDefinitivi = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);
            ListaDocumentiNonInoltratiTutti = new ListaDocumentiNonInoltratiBaseMvvmViewModel(_functionId);




            // Both filter commands act on all five lists at once, so switching tabs after
            // filtering keeps the same filter applied.
            SearchFilterCommand = new Command(SearchFilter);
            ClearFilterCommand = new Command(ClearFilter);

            // Every tab command follows the same pattern: mark exactly one tab as active, hide the
            // three action buttons and clear the current selection in every list. The buttons
            // reappear only when the MultiSelezioneAttivo message recomputes them from the checked
            // rows of the new tab.
            ShowListaDocumentiProvvisori = new Command(() =>
            {
                IsActiveTabDocProvvisori = true;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = false;

                // Hidden here because the selection is reset below; leaving them visible would
                // offer actions for rows that are no longer highlighted.
                IsVisibleModificaDocumenti = false;
                IsVisibleGestioneDocumenti = false;
                IsVisibileInvioDocumenti = false;


                // Selection is cleared in all five lists, not just the tab being left, so no stale
                // ItemSelezionato survives a tab switch. The ?. on each list skips lists whose
                // item collection is still null.
                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                // Only IsSelected is reset here; IsRowChecked is left as is, so rows checked in
                // another tab stay checked.
                ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
            });

            // Same reset as the Provvisori command, with the InAnomalia tab marked as active.
            ShowListaDocumentiInAnomalia = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = true;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = false;

                IsVisibleModificaDocumenti = false;
                IsVisibleGestioneDocumenti = false;
                IsVisibileInvioDocumenti = false;


                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
            });

            // Same reset as the Provvisori command, with the InErrore tab marked as active.
            ShowListaDocumentiInErrore = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = true;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = false;

                IsVisibleModificaDocumenti = false;
                IsVisibleGestioneDocumenti = false;
                IsVisibileInvioDocumenti = false;


                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
            });

            // Marks the Definitivi tab as active. Unlike the other tab commands, this one also
            // clears IsRowChecked on every row of every list, so any checked rows are dropped
            // before the Definitivi tab, which can forward documents, is shown.
            ShowListaDocumentiDefinitivi = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = true;
                IsActiveTabDocNonInoltrati = false;

                IsVisibleModificaDocumenti = false;
                IsVisibleGestioneDocumenti = false;
                IsVisibileInvioDocumenti = false;


                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                // The chained assignment sets IsRowChecked to false first, then assigns that same
                // false to IsSelected.
                ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati?
                    .ForEach((i) => { i.IsSelected = i.IsRowChecked = false; });
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati?
                    .ForEach((i) => { i.IsSelected = i.IsRowChecked = false; });
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati?
                    .ForEach((i) => { i.IsSelected = i.IsRowChecked = false; });
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati?
                    .ForEach((i) => { i.IsSelected = i.IsRowChecked = false; });
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati?
                    .ForEach((i) => { i.IsSelected = i.IsRowChecked = false; });
            });

            // Same reset as the Provvisori command, with the Tutti tab
            // (IsActiveTabDocNonInoltrati) marked as active.
            ShowListaDocumentiNonInoltrati = new Command(() =>
            {
                IsActiveTabDocProvvisori = false;
                IsActiveTabDocInAnomalia = false;
                IsActiveTabDocInErrore = false;
                IsActiveTabDocDefinitivi = false;
                IsActiveTabDocNonInoltrati = true;

                IsVisibleModificaDocumenti = false;
                IsVisibleGestioneDocumenti = false;
                IsVisibileInvioDocumenti = false;


                ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
                ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;
                ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati?.ForEach((i) => i.IsSelected = false);
            });

            // Collects the order headers of the rows checked in the active tab and opens the
            // management popup for them, tagging the request with the document category that
            // matches the tab.
            OpenPopUpGestione = new Command(() =>
            {
                FunctionDocumentiBaseViewModel.TipologiaDocumento tipoDoc;
                List<TestataOrdine> elementiSelezionati;

                // The flags are tested in tab order and the first true one wins. The final else
                // branch covers the Tutti tab, and it also runs when no tab flag is set, in which
                // case the Tutti list and the NonInoltrato type are used.
                if (IsActiveTabDocProvvisori)
                {
                    // Checked rows (IsRowChecked), not the highlighted item, make up the
                    // selection. For example, with three rows of which two are checked, the popup
                    // receives those two TestataOrdine objects in list order.
                    elementiSelezionati =
                        ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    tipoDoc = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
                }
                else if (IsActiveTabDocInAnomalia)
                {
                    elementiSelezionati =
                        ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    tipoDoc = FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia;
                }
                else if (IsActiveTabDocInErrore)
                {
                    elementiSelezionati =
                        ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    tipoDoc = FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore;
                }
                else if (IsActiveTabDocDefinitivi)
                {
                    elementiSelezionati =
                        ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    tipoDoc = FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo;
                }
                else
                {
                    elementiSelezionati =
                        ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    tipoDoc = FunctionDocumentiBaseViewModel.TipologiaDocumento.NonInoltrato;
                }

                // The popup view model gets the category and the checked headers. The remaining
                // arguments are passed through unchanged.
                var gestioneDocumentoPopUpViewModel = new GestioneDocumentoPopUpViewModel(tipoDoc, elementiSelezionati,
                    false, _functionId, 500, 400);
                PopUpManager.OpenPopUp(gestioneDocumentoPopUpViewModel);
                // CloseCommand is assigned after OpenPopUp, so the popup's close action becomes
                // available only once this line has run.
                gestioneDocumentoPopUpViewModel.CloseCommand = new Command(PopUpManager.ClosePopUp);
            });


            // Takes the checked rows of the active tab, records which tab they came from in
            // _tipoDocumenti, and sends the first header to the editor through a message scoped to
            // this function id.
            ModificaCommand = new Command(() =>
            {
                if (IsActiveTabDocProvvisori)
                {
                    // _tipoDocumenti codes set in this command: 1 Provvisori, 2 InAnomalia, 3
                    // InErrore, 4 Definitivi, 5 Tutti.
                    listaTestate =
                        ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    _tipoDocumenti = 1;
                }
                else if (IsActiveTabDocInAnomalia)
                {
                    listaTestate = ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati
                        .Where((i) => i.IsRowChecked)
                        .Select((i) => i.TestataOrdine).ToList();
                    _tipoDocumenti = 2;
                }
                else if (IsActiveTabDocInErrore)
                {
                    listaTestate =
                        ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    _tipoDocumenti = 3;
                }
                else if (IsActiveTabDocDefinitivi)
                {
                    listaTestate =
                        ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Select((i) => i.TestataOrdine).ToList();
                    _tipoDocumenti = 4;
                }
                else if (IsActiveTabDocNonInoltrati)
                {
                    listaTestate = ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati
                        .Where((i) => i.IsRowChecked).Select((i) => i.TestataOrdine).ToList();
                    _tipoDocumenti = 5;
                }

                // The edit button is shown only when exactly one row is checked, so in normal use
                // the first checked header is also the only one.
                testataOrdine = listaTestate.FirstOrDefault();
                // The header itself is the MessagingCenter sender, and the topic carries the
                // function id so only the listener for this function reacts.
                MessagingCenter.Send(testataOrdine, "ModificaDocumentoNonInoltrato" + _functionId.ToString());
            });

            // Forwards every checked header of the Definitivi list, whichever tab is active. The
            // Invio button is made visible only while the Definitivi tab is active, which ties the
            // two together.
            InvioCommand = new Command(() =>
            {
                MessagingCenter.Send(
                    ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                        .Select((i) => i.TestataOrdine).ToList(), "InoltraDocumenti" + _functionId.ToString());
            });


            // Recomputes the visibility of the action buttons whenever a list reports a change in
            // multi-selection. The string payload is ignored; the handler recounts the checked
            // rows of the active tab. Subscribed with this instance as owner, so Dispose can
            // remove it.
            MessagingCenter.Subscribe<string>(this, "MultiSelezioneAttivo" + _functionId.ToString(), msg =>
            {
                // The rules per tab: exactly 1 checked row shows Modifica and Gestione; more than
                // 1 shows only Gestione; 0 hides everything. For example, going from 1 to 2
                // checked rows hides Modifica and keeps Gestione.
                if (IsActiveTabDocProvvisori)
                {
                    if (ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = false;
                    }

                    // When more than one row is checked, the Invio flag is not touched in this tab
                    // and keeps its previous value.
                    if (ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                    }

                    if (ListaDocumentiNonInoltratiProvvisori.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        IsVisibileInvioDocumenti = false;
                    }
                }
                else if (IsActiveTabDocInAnomalia)
                {
                    if (ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = false;
                    }

                    if (ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = false;
                    }

                    if (ListaDocumentiNonInoltratiInAnomalia.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        IsVisibileInvioDocumenti = false;
                    }
                }
                else if (IsActiveTabDocInErrore)
                {
                    // With exactly one checked row, this branch sets only Modifica and Gestione
                    // and leaves the Invio flag as it was.
                    if (ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                    }

                    if (ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = false;
                        // Both assignments write the same value; the second has no extra effect.
                        IsVisibileInvioDocumenti = false;
                    }

                    if (ListaDocumentiNonInoltratiInErrore.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        IsVisibileInvioDocumenti = false;
                    }
                }
                else if (IsActiveTabDocDefinitivi)
                {
                    // Definitivi is the only tab where Invio becomes visible: with one checked row
                    // all three buttons show, and with two or more, Gestione and Invio show and
                    // Modifica is hidden.
                    if (ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = true;
                    }

                    if (ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = true;
                    }

                    if (ListaDocumentiNonInoltratiDefinitivi.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        IsVisibileInvioDocumenti = false;
                    }
                }
                else if (IsActiveTabDocNonInoltrati)
                {
                    // The Tutti tab follows the same 1 / more than 1 / 0 rules, with Invio always
                    // kept hidden.
                    if (ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 1)
                    {
                        IsVisibleModificaDocumenti = true;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = false;
                    }

                    if (ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() > 1)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = true;
                        IsVisibileInvioDocumenti = false;
                    }

                    if (ListaDocumentiNonInoltratiTutti.ListaDocumentiNonInoltrati.Where((i) => i.IsRowChecked)
                            .Count() == 0)
                    {
                        IsVisibleModificaDocumenti = false;
                        IsVisibleGestioneDocumenti = false;
                        IsVisibileInvioDocumenti = false;
                    }
                }
                else
                {
                    // Reached only when no tab flag is true. It disables the Gestione button
                    // through IsBottoneGestioneEnabled instead of changing its visibility flag.
                    IsBottoneGestioneEnabled = false;
                    IsVisibileInvioDocumenti = false;
                }
            });


            // Loads the data and picks the starting tab; this must run after the commands above
            // are assigned.
            CaricaListaDocumentiInoltratiDaCliente();
        }

        /// <summary>
        /// Bound to the Gestione button; set by the tab commands (always false) and by the
        /// MultiSelezioneAttivo handler.
        /// </summary>
        public bool IsVisibleGestioneDocumenti
        {
            get { return _isVisibleGestioneDocumenti; }
            set
            {
                _isVisibleGestioneDocumenti = value;
                RaisePropertyChanged(() => IsVisibleGestioneDocumenti);
            }
        }

        /// <summary>
        /// Bound to the Modifica button; true only while exactly one row is checked in the active
        /// tab.
        /// </summary>
        public bool IsVisibleModificaDocumenti
        {
            get { return _isVisibleModificaDocumenti; }
            set
            {
                _isVisibleModificaDocumenti = value;
                RaisePropertyChanged(() => IsVisibleModificaDocumenti);
            }
        }

        #region COMMAND

        /// <summary>
        /// Plain auto-properties without change notification. They are assigned once in the
        /// constructor and set to null in Dispose.
        /// </summary>
        public Command ShowListaDocumentiProvvisori { set; get; }
        public Command ShowListaDocumentiInAnomalia { set; get; }
        public Command ShowListaDocumentiInErrore { set; get; }
        public Command ShowListaDocumentiDefinitivi { set; get; }
        public Command ShowListaDocumentiNonInoltrati { set; get; }
        public Command OpenPopUpGestione { set; get; }
        public Command ModificaCommand { set; get; }
        public Command InvioCommand { set; get; }

        #endregion

        #region TAB PROVVISORI

        private string _tabDocProvvisori_Text2;
        private bool _isVisibileTabDocProvvisori;
        private bool _isActiveTabDocProvvisori;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiProvvisori;

        /// <summary>
        /// Initialized with the translated tab label only. CaricaListaDocumentiInoltratiDaCliente
        /// later replaces it with the same label followed by the document count.
        /// </summary>
        private string _tabDocProvvisori_Text1 =
            TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "Provvisori");

        public string TabDocProvvisori_Text1
        {
            get { return _tabDocProvvisori_Text1; }
            set
            {
                _tabDocProvvisori_Text1 = value;
                RaisePropertyChanged(() => TabDocProvvisori_Text1);
            }
        }

        public string TabDocProvvisori_Text2
        {
            get { return _tabDocProvvisori_Text2; }
            set
            {
                _tabDocProvvisori_Text2 = value;
                RaisePropertyChanged(() => TabDocProvvisori_Text2);
            }
        }

        public bool IsVisibileTabDocProvvisori
        {
            get { return _isVisibileTabDocProvvisori; }
            set
            {
                _isVisibileTabDocProvvisori = value;
                RaisePropertyChanged(() => IsVisibileTabDocProvvisori);
            }
        }

        public bool IsActiveTabDocProvvisori
        {
            get { return _isActiveTabDocProvvisori; }
            set
            {
                _isActiveTabDocProvvisori = value;
                RaisePropertyChanged(() => IsActiveTabDocProvvisori);
            }
        }

        /// <summary>
        /// Reads and writes the same backing field as ListaDocumentiNonInoltratiTutti, but raises
        /// the change notification under its own name, so bindings to
        /// ListaDocumentiNonInoltratiTutti are not notified when this setter is used.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltrati
        {
            get { return _listaDocumentiNonInoltratiTutti; }
            set
            {
                _listaDocumentiNonInoltratiTutti = value;
                RaisePropertyChanged(() => ListaDocumentiNonInoltrati);
            }
        }

        #endregion

        #region TAB IN ANOMALIA

        private string _tabDocInAnomalia_Text2;
        private bool _isVisibileTabDocInAnomalia;
        private bool _isActiveTabDocInAnomalia;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiInAnomalia;

        private string _tabDocInAnomalia_Text1 =
            TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "InAnomalia");

        public string TabDocInAnomalia_Text1
        {
            get { return _tabDocInAnomalia_Text1; }
            set
            {
                _tabDocInAnomalia_Text1 = value;
                RaisePropertyChanged(() => TabDocInAnomalia_Text1);
            }
        }

        public string TabDocInAnomalia_Text2
        {
            get { return _tabDocInAnomalia_Text2; }
            set
            {
                _tabDocInAnomalia_Text2 = value;
                RaisePropertyChanged(() => TabDocInAnomalia_Text2);
            }
        }

        public bool IsActiveTabDocInAnomalia
        {
            get { return _isActiveTabDocInAnomalia; }
            set
            {
                _isActiveTabDocInAnomalia = value;
                RaisePropertyChanged(() => IsActiveTabDocInAnomalia);
            }
        }

        public bool IsVisibileTabDocInAnomalia
        {
            get { return _isVisibileTabDocInAnomalia; }
            set
            {
                _isVisibileTabDocInAnomalia = value;
                RaisePropertyChanged(() => IsVisibileTabDocInAnomalia);
            }
        }

        #endregion

        #region TAB IN ERRORE

        private string _tabDocInErrore_Text2;
        private bool _isVisibileTabDocInErrore;
        private bool _isActiveTabDocInErrore;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiInErrore;

        private string _tabDocInErrore_Text1 =
            TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "InErrore");

        public string TabDocInErrore_Text1
        {
            get { return _tabDocInErrore_Text1; }
            set
            {
                _tabDocInErrore_Text1 = value;
                RaisePropertyChanged(() => TabDocInErrore_Text1);
            }
        }

        public string TabDocInErrore_Text2
        {
            get { return _tabDocInErrore_Text2; }
            set
            {
                _tabDocInErrore_Text2 = value;
                RaisePropertyChanged(() => TabDocInErrore_Text2);
            }
        }

        public bool IsActiveTabDocInErrore
        {
            get { return _isActiveTabDocInErrore; }
            set
            {
                _isActiveTabDocInErrore = value;
                RaisePropertyChanged(() => IsActiveTabDocInErrore);
            }
        }

        public bool IsVisibileTabDocInErrore
        {
            get { return _isVisibileTabDocInErrore; }
            set
            {
                _isVisibileTabDocInErrore = value;
                RaisePropertyChanged(() => IsVisibileTabDocInErrore);
            }
        }

        #endregion

        #region TAB DEFINITIVI

        private string _tabDocDefinitivi_Text2;
        private bool _isVisibileTabDocDefinitivi;
        private bool _isActiveTabDocDefinitivi;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiDefinitivi;

        private string _tabDocDefinitivi_Text1 =
            TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "Definitivi");

        public string TabDocDefinitivi_Text1
        {
            get { return _tabDocDefinitivi_Text1; }
            set
            {
                _tabDocDefinitivi_Text1 = value;
                RaisePropertyChanged(() => TabDocDefinitivi_Text1);
            }
        }

        public string TabDocDefinitivi_Text2
        {
            get { return _tabDocDefinitivi_Text2; }
            set
            {
                _tabDocDefinitivi_Text2 = value;
                RaisePropertyChanged(() => TabDocDefinitivi_Text2);
            }
        }

        public bool IsVisibileTabDocDefinitivi
        {
            get { return _isVisibileTabDocDefinitivi; }
            set
            {
                _isVisibileTabDocDefinitivi = value;
                RaisePropertyChanged(() => IsVisibileTabDocDefinitivi);
            }
        }

        public bool IsActiveTabDocDefinitivi
        {
            get { return _isActiveTabDocDefinitivi; }
            set
            {
                _isActiveTabDocDefinitivi = value;
                RaisePropertyChanged(() => IsActiveTabDocDefinitivi);
            }
        }

        #endregion

        #region TAB NON INOLTRATI

        private string _tabDocNonInoltrati_Text2;


        private bool _isVisibileTabDocNonInoltrati;
        private bool _isActiveTabDocNonInoltrati;
        private ListaDocumentiNonInoltratiBaseMvvmViewModel _listaDocumentiNonInoltratiTutti;

        private string _tabDocNonInoltrati_Text1 =
            TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "Tutti");

        public string TabDocNonInoltrati_Text1
        {
            get { return _tabDocNonInoltrati_Text1; }
            set
            {
                _tabDocNonInoltrati_Text1 = value;
                RaisePropertyChanged(() => TabDocNonInoltrati_Text1);
            }
        }

        public string TabDocNonInoltrati_Text2
        {
            get { return _tabDocNonInoltrati_Text2; }
            set
            {
                _tabDocNonInoltrati_Text2 = value;
                RaisePropertyChanged(() => TabDocNonInoltrati_Text2);
            }
        }

        public bool IsVisibileTabDocNonInoltrati
        {
            get { return _isVisibileTabDocNonInoltrati; }
            set
            {
                _isVisibileTabDocNonInoltrati = value;
                RaisePropertyChanged(() => IsVisibileTabDocNonInoltrati);
            }
        }

        public bool IsActiveTabDocNonInoltrati
        {
            get { return _isActiveTabDocNonInoltrati; }
            set
            {
                _isActiveTabDocNonInoltrati = value;
                RaisePropertyChanged(() => IsActiveTabDocNonInoltrati);
            }
        }

        #endregion

        /// <summary>
        /// Fetches the non-forwarded headers for the cached agents, keeps pre-orders, orders and
        /// completed sales, splits them by phase into the four tab lists, sets each tab's
        /// visibility and label count, then activates the first non-empty tab. If nothing is left
        /// after the type filter, it shows an alert and asks the hosting screen to close.
        /// </summary>
        public void CaricaListaDocumentiInoltratiDaCliente()
        {
            var lstAgenti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            // Defaults to an empty list, so the query below still receives a non-null list if no
            // reply to the request arrives.
            var listaTestateAperte = new List<TestataOrdine>();

            // The handler is registered before the request is sent. Because MessagingCenter.Send
            // calls subscribers synchronously, a reply that is sent during that call is stored
            // before the query runs. The handler unsubscribes itself, so only the first reply is
            // kept.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti",
                (List<TestataOrdine> testate) =>
                {
                    // Replaces the captured local variable, so the query below sees the reply's
                    // list only if it arrived before the query is built.
                    listaTestateAperte = testate;
                    MessagingCenter.Unsubscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti");
                });

            MessagingCenter.Send(string.Empty, "GetTestateDocumentiAperti");

            // The open-document headers obtained above are passed as the sixteenth argument; every
            // other filter is left null, zero or false, and the agent list limits the results.
            var lstDocumenti = GestioneDocumento.GetListaTestateOrdiniNonInoltrati(
                Ambiente.ambienteCorrente,
                lstAgenti,
                null,
                null,
                0,
                0,
                null,
                null,
                null,
                null, null, null,
                null,
                null,
                null,
                listaTestateAperte,
                null,
                false);

            // Only three document types are kept. Any other type is dropped before the phase
            // split, so it never appears in any tab.
            lstDocumenti = lstDocumenti
                .Where(x => x.TipoDoc == TipoDocumento.PREORDINE || x.TipoDoc == TipoDocumento.Ordine || x.TipoDoc == TipoDocumento.VenditaEffettuata).ToList();

            // The empty check runs after the type filter, so a query that returned only documents
            // of other types also ends up here.
            if (lstDocumenti.Count() == 0)
            {
                var alertPopUpViewModel = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm.Attenzione"),
                    TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm.LaRicercaNonHaProdottoRisultati"),
                    TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm.Ok"), 250, 400);
                PopUpManager.OpenPopUp(alertPopUpViewModel);
                // Confirming the alert closes it and then sends the close request for this
                // function id. The return below leaves every list unloaded and every tab hidden.
                alertPopUpViewModel.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    MessagingCenter.Send(string.Empty, "ChiudiUltimiModificati" + _functionId.ToString());
                });
                return;
            }

            // Phase-to-tab mapping: Sospeso goes to Provvisori, InAnomalia to InAnomalia,
            // InErroreVero or InErroreAttesa to InErrore, and DaInviare to Definitivi. A document
            // in any other phase is loaded into none of these lists.
            var lstProvvisori = lstDocumenti.Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.Sospeso)
                .ToList();
            ListaDocumentiNonInoltratiProvvisori.CaricaListeDocumenti(lstProvvisori);
            // A tab is shown only when its list has at least one document. The active flag is
            // reset here and set later by the tab selection at the end of the method.
            IsVisibileTabDocProvvisori = lstProvvisori.Count() != 0;
            IsActiveTabDocProvvisori = false;
            // The label is the translated text, " - ", then the count. For example, with 3
            // provisional documents the label ends in " - 3".
            TabDocProvvisori_Text1 =
                TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "Provvisori") + " - " +
                lstProvvisori.Count();

            var lstAnomalia = lstDocumenti
                .Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InAnomalia).ToList();
            ListaDocumentiNonInoltratiInAnomalia.CaricaListeDocumenti(lstAnomalia);
            IsVisibileTabDocInAnomalia = lstAnomalia.Count() != 0;
            IsActiveTabDocInAnomalia = false;
            TabDocInAnomalia_Text1 =
                TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "InAnomalia") + " - " +
                lstAnomalia.Count();

            // Two distinct error phases are merged into the single InErrore tab.
            var lstInErrore = lstDocumenti
                .Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreVero ||
                            x.FaseOrdineNonInoltrato == FaseTestataOrdine.InErroreAttesa).ToList();
            ListaDocumentiNonInoltratiInErrore.CaricaListeDocumenti(lstInErrore);
            IsVisibileTabDocInErrore = lstInErrore.Count() != 0;
            IsActiveTabDocInErrore = false;
            TabDocInErrore_Text1 =
                TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "InErrore") + " - " +
                lstInErrore.Count();

            var lstDefinitivi = lstDocumenti
                .Where(x => x.FaseOrdineNonInoltrato == FaseTestataOrdine.DaInviare).ToList();
            ListaDocumentiNonInoltratiDefinitivi.CaricaListeDocumenti(lstDefinitivi);
            IsVisibileTabDocDefinitivi = lstDefinitivi.Count() != 0;
            IsActiveTabDocDefinitivi = false;
            TabDocDefinitivi_Text1 =
                TranslateHelper.GetLabel("TabListaDocumentiUltimiModificatiMvvm." + "Definitivi") + " - " +
                lstDefinitivi.Count();


            // Activates the first non-empty tab in the fixed order Provvisori, InAnomalia,
            // InErrore, Definitivi. For example, with counts 0, 0, 2, 5 the InErrore command runs.
            // If every kept document is in some other phase, no branch matches and no tab becomes
            // active.
            if (lstProvvisori.Count() > 0)
                ShowListaDocumentiProvvisori?.Execute(null);
            else if (lstProvvisori.Count() == 0 && lstAnomalia.Count() > 0)
                ShowListaDocumentiInAnomalia?.Execute(null);
            else if (lstProvvisori.Count() == 0 && lstAnomalia.Count() == 0 && lstInErrore.Count() > 0)
                ShowListaDocumentiInErrore?.Execute(null);
            else if (lstProvvisori.Count() == 0 && lstAnomalia.Count() == 0 && lstInErrore.Count() == 0 &&
                     lstDefinitivi.Count() > 0)
                ShowListaDocumentiDefinitivi?.Execute(null);
            
        }

        /// <summary>
        /// Child list for the Provvisori tab; it is also read by the Modifica, Gestione and filter
        /// commands and by the selection handler.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiProvvisori
        {
            get { return _listaDocumentiNonInoltratiProvvisori; }
            set
            {
                _listaDocumentiNonInoltratiProvvisori = value;
                RaisePropertyChanged(() => ListaDocumentiNonInoltratiProvvisori);
            }
        }

        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiInAnomalia
        {
            get { return _listaDocumentiNonInoltratiInAnomalia; }
            set
            {
                _listaDocumentiNonInoltratiInAnomalia = value;
                RaisePropertyChanged(() => ListaDocumentiNonInoltratiInAnomalia);
            }
        }

        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiInErrore
        {
            get { return _listaDocumentiNonInoltratiInErrore; }
            set
            {
                _listaDocumentiNonInoltratiInErrore = value;
                RaisePropertyChanged(() => ListaDocumentiNonInoltratiInErrore);
            }
        }

        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiDefinitivi
        {
            get { return _listaDocumentiNonInoltratiDefinitivi; }
            set
            {
                _listaDocumentiNonInoltratiDefinitivi = value;
                RaisePropertyChanged(() => ListaDocumentiNonInoltratiDefinitivi);
            }
        }

        /// <summary>
        /// Backing list for the Tutti tab, shared with the ListaDocumentiNonInoltrati property.
        /// </summary>
        public ListaDocumentiNonInoltratiBaseMvvmViewModel ListaDocumentiNonInoltratiTutti
        {
            get { return _listaDocumentiNonInoltratiTutti; }
            set
            {
                _listaDocumentiNonInoltratiTutti = value;
                RaisePropertyChanged(() => ListaDocumentiNonInoltratiTutti);
            }
        }

        #region item ui

        private bool _isBottoneGestioneEnabled;
        /// <summary>
        /// Written only by ModificaCommand, using the codes 1 to 5 listed there.
        /// </summary>
        private int _tipoDocumenti;
        /// <summary>
        /// Public so other code can read the last selection taken by ModificaCommand. It is null
        /// until that command has run once.
        /// </summary>
        public List<TestataOrdine> listaTestate;
        /// <summary>
        /// The header sent by the last ModificaCommand run; cleared in Dispose.
        /// </summary>
        public TestataOrdine testataOrdine;

        /// <summary>
        /// Set to false only in the selection handler's fallback branch, when no tab is active.
        /// </summary>
        public bool IsBottoneGestioneEnabled
        {
            get { return _isBottoneGestioneEnabled; }
            set
            {
                _isBottoneGestioneEnabled = value;
                RaisePropertyChanged(() => IsBottoneGestioneEnabled);
            }
        }


        private bool _isModificaVisibile;

        public bool IsModificaVisibile
        {
            get { return _isModificaVisibile; }
            set
            {
                _isModificaVisibile = value;
                RaisePropertyChanged(() => IsModificaVisibile);
            }
        }

        #endregion

        #region Filtri ricerca

        public Command SearchFilterCommand { get; private set; }
        public Command ClearFilterCommand { get; private set; }

        private bool _isVisibleGestioneDocumenti;
        private bool _isVisibleModificaDocumenti;
        private int _nElementi_Provvisori;
        private int _nElementi_InAnomalia;
        private int _nElementi_InErrore;
        private int _nElementi_Definitivi;
        private int _nElementi_NonInoltrati;
        private bool _isVisibileFiltro;

        public bool IsVisibileFiltro
        {
            get { return _isVisibileFiltro; }
            set
            {
                _isVisibileFiltro = value;
                RaisePropertyChanged(() => IsVisibileFiltro);
            }
        }


        /// <summary>
        /// The raw search text. SearchFilter splits it when the command runs, not when the text
        /// changes.
        /// </summary>
        public string TextFilter
        {
            get { return _textFilter; }
            set
            {
                _textFilter = value;
                RaisePropertyChanged(() => TextFilter);
            }
        }

        private string _textFilter;


        /// <summary>
        /// GetSplitFilterStandard returns the filter terms and, as an out value, the number
        /// pattern. The same pair is applied to every list so all tabs show consistent results.
        /// </summary>
        private void SearchFilter()
        {
            var filtri = GestioneUtility.GetSplitFilterStandard(TextFilter, out var regexNumero);

            ListaDocumentiNonInoltratiProvvisori.ApplyFilter(filtri, regexNumero);
            ListaDocumentiNonInoltratiInAnomalia.ApplyFilter(filtri, regexNumero);
            ListaDocumentiNonInoltratiInErrore.ApplyFilter(filtri, regexNumero);
            ListaDocumentiNonInoltratiDefinitivi.ApplyFilter(filtri, regexNumero);
            ListaDocumentiNonInoltratiTutti.ApplyFilter(filtri, regexNumero);
        }

        /// <summary>
        /// The text is cleared before the lists, so the bound search box empties even though each
        /// list resets its own filter independently.
        /// </summary>
        private void ClearFilter()
        {
            TextFilter = string.Empty;
            ListaDocumentiNonInoltratiProvvisori.ClearFilter();
            ListaDocumentiNonInoltratiInAnomalia.ClearFilter();
            ListaDocumentiNonInoltratiInErrore.ClearFilter();
            ListaDocumentiNonInoltratiDefinitivi.ClearFilter();
            ListaDocumentiNonInoltratiTutti.ClearFilter();
        }

        #endregion


        #region Gestione Documenti

        private bool _isVisibileInvioDocumenti;

        /// <summary>
        /// True only in the Definitivi tab, when at least one row is checked.
        /// </summary>
        public bool IsVisibileInvioDocumenti
        {
            get { return _isVisibileInvioDocumenti; }
            set
            {
                _isVisibileInvioDocumenti = value;
                RaisePropertyChanged(() => IsVisibileInvioDocumenti);
            }
        }

        #endregion


        /// <summary>
        /// Removes the selection subscription and releases the child lists and commands. After this
        /// call the view model must not be used, since its lists and commands are null.
        /// </summary>
        public void Dispose()
        {
            // Only the MultiSelezioneAttivo subscription is removed here. The one-shot reply
            // subscription in CaricaListaDocumentiInoltratiDaCliente removes itself when its reply
            // arrives.
            MessagingCenter.Unsubscribe<string>(this, "MultiSelezioneAttivo" + _functionId.ToString());
            // ListaDocumentiNonInoltrati shares its field with ListaDocumentiNonInoltratiTutti, so
            // this disposes the Tutti list and the null assignment clears it too. The later
            // ListaDocumentiNonInoltratiTutti?.Dispose therefore finds null and does nothing.
            ListaDocumentiNonInoltrati?.Dispose();
            ListaDocumentiNonInoltrati = null;
            ListaDocumentiNonInoltratiProvvisori?.Dispose();
            ListaDocumentiNonInoltratiProvvisori = null;
            ListaDocumentiNonInoltratiInAnomalia?.Dispose();
            ListaDocumentiNonInoltratiInAnomalia = null;
            ListaDocumentiNonInoltratiInErrore?.Dispose();
            ListaDocumentiNonInoltratiInErrore = null;
            ListaDocumentiNonInoltratiDefinitivi?.Dispose();
            ListaDocumentiNonInoltratiDefinitivi = null;
            ListaDocumentiNonInoltratiTutti?.Dispose();
            ListaDocumentiNonInoltratiTutti = null;

            testataOrdine = null;

            // Dropping the command references also releases the closures, which capture this
            // instance.
            ShowListaDocumentiProvvisori = null;
            ShowListaDocumentiInAnomalia = null;
            ShowListaDocumentiInErrore = null;
            ShowListaDocumentiDefinitivi = null;
            ShowListaDocumentiNonInoltrati = null;
            OpenPopUpGestione = null;
            ModificaCommand = null;
            InvioCommand = null;
            SearchFilterCommand = null;
            ClearFilterCommand = null;


            // Clears the list in place before dropping the reference, so anyone still holding it
            // sees an empty list.
            if (listaTestate != null)
            {
                foreach (var testataOrdine1 in listaTestate.ToArray())
                {
                }

                listaTestate.Clear();
                listaTestate = null;
            }
        }
    }
}
