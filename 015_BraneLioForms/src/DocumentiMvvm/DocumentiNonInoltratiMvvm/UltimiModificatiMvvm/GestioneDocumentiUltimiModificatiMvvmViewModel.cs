/*
 * Drives a two-tab screen over order documents: a documents tab whose five status lists live in
 * TabListaDocumenti, and an items tab that loads the lines of the chosen document, plus side
 * panels of links for the document and for the item. Picking a document in any status list fills
 * the header labels, clears the selection in the other four lists and hands the document and its
 * client to the document links panel. Switching to the items tab then loads that document's lines,
 * unless they are already loaded. Bulk actions (delete, move to definitive or provisional,
 * forward, edit, duplicate, close) arrive as MessagingCenter messages whose keys end in
 * FunctionId, so only this instance reacts; delete, move and forward finish by resetting the
 * header and reloading the lists. Duplication is a chain of popups (client, destination, address
 * block, document reason, pricing), where each confirm command calls the next step.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio.BLL;
using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using static Login.BraneLio.Entity.NodoListaFieldGUI;
using BraneLio.Forms.UtilityMvvm;
using BraneLio.Forms.UtilityMvvm.Collegamenti;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.MenuMvvm;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using BraneLio.Forms.OrdineMvvm.ChiusuraDocumento;
using BraneLio.Forms.PopUpMvvm;

namespace BraneLio.Forms.DocumentiMvvm.DocumentiNonInoltratiMvvm.UltimiModificatiMvvm
{
    /// <summary>
    /// Creates the two tab view-models and both link panels in its constructor and keeps them for
    /// its lifetime; Dispose disposes the tab view-models and drops the commands and panels.
    /// </summary>
    public class GestioneDocumentiUltimiModificatiMvvmViewModel : FunctionViewModelBase, IDisposable
    {
        #region Command

        /// <summary>
        /// Makes the documents tab active and recomputes whether the links button is enabled, based
        /// on the status list that TabListaDocumenti marks as active.
        /// </summary>
        public Command ShowListaDocumenti { get; set; }
        /// <summary>
        /// Makes the items tab active, loads the lines of the selected document when needed and
        /// fills the item header from the current item selection.
        /// </summary>
        public Command ShowListaArtcoli { get; set; }
        /// <summary>
        /// Shows or hides the filter of whichever tab is active at the moment of the call.
        /// </summary>
        public Command OpenFiltro { get; set; }
        /// <summary>
        /// Opens or closes the links side panel; it can run only while
        /// IsBottoneCollegamentiVisibile is true.
        /// </summary>
        public Command CollegamentiOpen { get; set; }
        /// <summary>
        /// Asks for confirmation in a popup and closes the function only if the user confirms.
        /// </summary>
        public Command CloseFunction { get; set; }
        /// <summary>
        /// Builds a PDF of the selected document's full header, either directly or after a
        /// configuration popup, depending on a parameter.
        /// </summary>
        public Command ShowPDFCommand { get; set; }

        /// <summary>
        /// Read from the parameters on every get and never raises PropertyChanged, so a binding
        /// picks up a parameter change only when it reads the property again.
        /// </summary>
        public bool IsAbilitataStampaPDF2 { get { return ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF; } }
        #endregion

        #region "Proprietà"

        /// <summary>
        /// Documents tab header: Text1 is the title, Text2 the status of the selected list, and
        /// Text3 either the "select a document" prompt or the selected document's ID and
        /// last-update time. The screen starts in the prompt state.
        /// </summary>
        string _tabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
        public string TabDoc_Text1 { get { return _tabDoc_Text1; } set { _tabDoc_Text1 = value; RaisePropertyChanged("TabDoc_Text1"); } }

        string _tabDoc_Text2;
        public string TabDoc_Text2 { get { return _tabDoc_Text2; } set { _tabDoc_Text2 = value; RaisePropertyChanged("TabDoc_Text2"); } }

        string _tabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
        public string TabDoc_Text3 { get { return _tabDoc_Text3; } set { _tabDoc_Text3 = value; RaisePropertyChanged("TabDoc_Text3"); } }

        Style _stileLabelDoc2;

        /// <summary>
        /// Red small style while Text3 shows the prompt; the selection handlers switch it to a
        /// black style once a document is chosen, and the reset paths switch it back.
        /// </summary>
        Style _stileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
        public Style StileLabelDoc3 { get { return _stileLabelDoc3; } set { _stileLabelDoc3 = value; RaisePropertyChanged("StileLabelDoc3"); } }

        /// <summary>
        /// The documents tab is active at start. The two show commands always set
        /// IsActiveTabDocumento and IsActiveTabArticolo as a pair, so after either command exactly
        /// one of them is true.
        /// </summary>
        bool _isActiveTabDocumento = true;
        public bool IsActiveTabDocumento { get { return _isActiveTabDocumento; } set { _isActiveTabDocumento = value; RaisePropertyChanged("IsActiveTabDocumento"); } }

        /// <summary>
        /// The handlers in the constructor attach to this object's status lists, so an instance
        /// assigned here later would have lists that none of those handlers listen to.
        /// </summary>
        private TabListaDocumentiUltimiModificatiMvvmViewModel _tabListaDocumenti;
        public TabListaDocumentiUltimiModificatiMvvmViewModel TabListaDocumenti { get { return _tabListaDocumenti; } set { _tabListaDocumenti = value; RaisePropertyChanged("TabListaDocumenti"); } }

        PannelloCollegamentiDocumentoViewModel _pannelloCollegamentiDocumento;
        public PannelloCollegamentiDocumentoViewModel PannelloCollegamentiDocumento { get { return _pannelloCollegamentiDocumento; } set { _pannelloCollegamentiDocumento = value; RaisePropertyChanged("PannelloCollegamentiDocumento"); } }

        /// <summary>
        /// New Guid for each instance. It is passed to both link panels and suffixes the
        /// CloseSettingsAndLinks key, so a close request tied to this Guid reaches only this
        /// instance.
        /// </summary>
        public readonly Guid ConversationId = Guid.NewGuid();

        /// <summary>
        /// Record which status list supplied the current selection: each non-null selection handler
        /// sets exactly one of the five to true and the other four to false.
        /// </summary>
        bool _isProvvisori;
        bool _isInAnomalia;
        bool _isInErrore;
        bool _isDefinitivo;
        bool _IsNonInoltrati;
        int _tipoCaricamentoDocumenti;

        /// <summary>
        /// Items tab header. After a document is selected, Text2 holds the "load items" prompt in a
        /// red bold style. After an item is selected, Text2 and Text3 hold the article's code and
        /// description.
        /// </summary>
        string _tabArt_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
        public string TabArt_Text1 { get { return _tabArt_Text1; } set { _tabArt_Text1 = value; RaisePropertyChanged("TabArt_Text1"); } }

        string _tabArt_Text2;
        public string TabArt_Text2 { get { return _tabArt_Text2; } set { _tabArt_Text2 = value; RaisePropertyChanged("TabArt_Text2"); } }

        string _tabArt_Text3;
        public string TabArt_Text3 { get { return _tabArt_Text3; } set { _tabArt_Text3 = value; RaisePropertyChanged("TabArt_Text3"); } }

        Style _stileLabelArt2;
        public Style StileLabelArt2 { get { return _stileLabelArt2; } set { _stileLabelArt2 = value; RaisePropertyChanged("StileLabelArt2"); } }

        Style _stileLabelArt3;
        public Style StileLabelArt3 { get { return _stileLabelArt3; } set { _stileLabelArt3 = value; RaisePropertyChanged("StileLabelArt3"); } }

        bool _isActiveTabArticolo;
        public bool IsActiveTabArticolo { get { return _isActiveTabArticolo; } set { _isActiveTabArticolo = value; RaisePropertyChanged("IsActiveTabArticolo"); } }

        /// <summary>
        /// Hidden until a document is selected. Hidden again by a null selection and by the delete,
        /// move and forward flows, whose selected document may have changed or gone.
        /// </summary>
        bool _isVisibileTabArticolo = false;
        public bool IsVisibileTabArticolo { get { return _isVisibileTabArticolo; } set { _isVisibileTabArticolo = value; RaisePropertyChanged("IsVisibileTabArticolo"); } }

        /// <summary>
        /// Items tab view-model. Its ListaArticoli loads a document's lines through
        /// CaricaListaArticoliDaDocumenti, and the constructor attaches the item selection handler
        /// to it.
        /// </summary>
        private TabListaArticoliNonInoltratiMvvmViewModel _tabListaArticoliNonInoltrati;
        public TabListaArticoliNonInoltratiMvvmViewModel TabListaArticoliNonInoltrati { get { return _tabListaArticoliNonInoltrati; } set { _tabListaArticoliNonInoltrati = value; RaisePropertyChanged("TabListaArticoliNonInoltrati"); } }

        private ListaArticoliNonInoltratiMvvmViewModel _listaArticoliNonInoltrati;
        public ListaArticoliNonInoltratiMvvmViewModel ListaArticoliNonInoltrati { get { return _listaArticoliNonInoltrati; } set { _listaArticoliNonInoltrati = value; RaisePropertyChanged("ListaArticoliNonInoltrati"); } }

        /// <summary>
        /// Receives the client and the article whenever an item is selected or the items tab is
        /// shown with an item already selected.
        /// </summary>
        PannelloCollegamentiArticoloViewModel _pannelloCollegamentiArticolo;
        public PannelloCollegamentiArticoloViewModel PannelloCollegamentiArticolo { get { return _pannelloCollegamentiArticolo; } set { _pannelloCollegamentiArticolo = value; RaisePropertyChanged("PannelloCollegamentiArticolo"); } }

        /// <summary>
        /// Caption of the links button. It uses two translation keys whose arrow side follows the
        /// state: "&lt;Collegamenti" while the panel is closed and "Collegamenti&gt;" while it is
        /// open.
        /// </summary>
        string _collegamenti = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.<Collegamenti");
        public string Collegamenti { get { return _collegamenti; } set { _collegamenti = value; RaisePropertyChanged("Collegamenti"); } }

        bool _isBottoneCollegamentiVisibile;
        /// <summary>
        /// The setter also calls ChangeCanExecute, so the bound button enables or disables together
        /// with this flag. The ?. covers moments when CollegamentiOpen is not assigned, such as
        /// after Dispose.
        /// </summary>
        public bool IsBottoneCollegamentiVisibile { get { return _isBottoneCollegamentiVisibile; } set { _isBottoneCollegamentiVisibile = value; RaisePropertyChanged("IsBottoneCollegamentiVisibile"); CollegamentiOpen?.ChangeCanExecute(); } }

        /// <summary>
        /// Master open state of the links panel; the document and item sub-panel flags are derived
        /// from it and from the active tab in CollegamentiOpen.
        /// </summary>
        bool _isVisibilePannelloCollegamenti;
        public bool IsVisibilePannelloCollegamenti { get { return _isVisibilePannelloCollegamenti; } set { _isVisibilePannelloCollegamenti = value; RaisePropertyChanged("IsVisibilePannelloCollegamenti"); } }

        /// <summary>
        /// Set to true by every non-null document selection; no code in this class sets it back to
        /// false.
        /// </summary>
        bool _isActivePdfBottomBar;
        public bool IsActivePdfBottomBar { get { return _isActivePdfBottomBar; } set { _isActivePdfBottomBar = value; RaisePropertyChanged("IsActivePdfBottomBar"); } }

        bool _isVisibilePannelloParametriDiLancio = true;

        bool _isVisibilePannelloCollegamentiDocumento;
        /// <summary>
        /// Raises PropertyChanged only on a real change, so recomputing the value each time
        /// CollegamentiOpen runs does not re-notify bindings that already hold the same value.
        /// </summary>
        public bool IsVisibilePannelloCollegamentiDocumento
        {
            get { return _isVisibilePannelloCollegamentiDocumento; }
            set
            {
                if (_isVisibilePannelloCollegamentiDocumento != value)
                {
                    _isVisibilePannelloCollegamentiDocumento = value;
                    RaisePropertyChanged("IsVisibilePannelloCollegamentiDocumento");
                }
            }
        }

        bool _isVisibilePannelloCollegamentiArticolo;
        public bool IsVisibilePannelloCollegamentiArticolo
        {
            get { return _isVisibilePannelloCollegamentiArticolo; }
            set
            {
                if (_isVisibilePannelloCollegamentiArticolo != value)
                {
                    _isVisibilePannelloCollegamentiArticolo = value;
                    RaisePropertyChanged("IsVisibilePannelloCollegamentiArticolo");
                }
            }
        }
        #endregion "Proprietà"

        /// <summary>
        /// The order of steps matters: the child view-models must exist before their lists'
        /// ItemSelected events are wired, and the commands and subscriptions follow. Every message
        /// key uses FunctionId or ConversationId as a suffix.
        /// </summary>
        public GestioneDocumentiUltimiModificatiMvvmViewModel()
        {
            // Runs first, so the request to clean up empty documents is sent before any list is
            // built here.
            ClearDocumentiVuoti();

            // Both panels start with null data and are filled later by the selection handlers. The
            // item panel gets the default document category, the document panel gets
            // ULTIMI_MODIFICATI, and both get ConversationId.
            PannelloCollegamentiArticolo = new PannelloCollegamentiArticoloViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.ARTICOLI_MODIFICATI, NodoListaFieldGUI.TipoCategoria.DOCUMENTI, default(NodoListaFieldGUI.TipoCategoriaDocumenti), true, ConversationId);
            PannelloCollegamentiDocumento = new PannelloCollegamentiDocumentoViewModel(null, null, null, null, NodoListaFieldGUI.TipoCollegamenti.DOCUMENTI_MODIFICATI, NodoListaFieldGUI.TipoCategoria.DOCUMENTI, NodoListaFieldGUI.TipoCategoriaDocumenti.ULTIMI_MODIFICATI, true, ConversationId);
            // Gets the same FunctionId that suffixes the message keys subscribed below.
            TabListaDocumenti = new TabListaDocumentiUltimiModificatiMvvmViewModel(FunctionId);
            ListaArticoliNonInoltrati = new ListaArticoliNonInoltratiMvvmViewModel(false, FunctionId);
            TabListaArticoliNonInoltrati = new TabListaArticoliNonInoltratiMvvmViewModel(false, FunctionId);

            #region Command

            ShowListaDocumenti = new Command(() =>
            {
                IsActiveTabDocumento = true;
                IsActiveTabArticolo = false;

                // True only when the active status tab's own list has a selection. Example: with
                // the Provisional tab active and one of its documents selected, the result is
                // true. With the Definitive tab active and no selection in its list, the result is
                // false.
                IsBottoneCollegamentiVisibile = ((TabListaDocumenti.IsActiveTabDocProvvisori && TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato != null) || (TabListaDocumenti.IsActiveTabDocInAnomalia && TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato != null) || (TabListaDocumenti.IsActiveTabDocInErrore && TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato != null) || (TabListaDocumenti.IsActiveTabDocDefinitivi && TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato != null) || (TabListaDocumenti.IsActiveTabDocNonInoltrati && TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato != null));

            });

            #region Lista Documenti

            // Handler for the Provisional list. The other four handlers follow the same pattern
            // and differ only in the status label, the flag they set and the lists they clear. The
            // pattern is: on null, reset to the prompt; otherwise set the flags, clear the other
            // lists, fill the headers, show the items tab, then feed the links panel and enable
            // management and the PDF bar.
            TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelected += (sender, e) =>
            {
                // A null selection returns the documents header to the prompt state, hides the
                // items tab and disables the links button. The document links panel keeps its last
                // document.
                if (TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato == null)
                {
                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                _isDefinitivo = false;
                _IsNonInoltrati = false;
                _isInErrore = false;
                _isInAnomalia = false;
                _isProvvisori = true;
                // Clearing the other four lists keeps at most one selection across all status
                // lists. ShowPDFCommand and ShowListaArtcoli depend on this when they pick the
                // document by the active tab.
                TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Provvisorio");
                // Text3 is "ID - time", with the day first and a 24-hour clock. Example:
                // IDElaborazione 42 gives "42 - " followed by dd-MM-yyyy HH:mm. Because .Value is
                // used, DataOraUltimoAggiornamento must be set; a null value throws
                // InvalidOperationException.
                TabDoc_Text3 = string.Format("{0} - {1}",
                    TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato.TestataOrdine.IDElaborazione,
                    TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm"));
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelNera12(T)");

                // The items tab becomes visible with an empty title and the "load items" prompt in
                // red bold; it gets real content only once lines are loaded and an item is
                // selected.
                IsVisibileTabArticolo = true;
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = StyleHelper.GetStileFromCodice("labelRossa15B(T)");

                IsBottoneCollegamentiVisibile = true;

                // The document and its client go to the document links panel. The item links panel
                // later takes its client from Documento here.
                PannelloCollegamentiDocumento.Documento = TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato.TestataOrdine.ClienteDoc;
                // Enables the management button for a single selection; the MultiSelezioneAttivo
                // subscription enables it for multi-selection.
                TabListaDocumenti.IsBottoneGestioneEnabled = true;

                IsActivePdfBottomBar = true;
            };

            // Handler for the In-anomaly list: same steps as the Provisional handler, with the
            // InAnomalia status label and _isInAnomalia set.
            TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelected += (sender, e) =>
            {
                if (TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato == null)
                {
                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                _isDefinitivo = false;
                _IsNonInoltrati = false;
                _isInErrore = false;
                _isInAnomalia = true;
                _isProvvisori = false;
                TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.InAnomalia");
                TabDoc_Text3 = string.Format("{0} - {1}",
                      TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato.TestataOrdine.IDElaborazione,
                      TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm"));
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelNera12(T)");
                IsBottoneCollegamentiVisibile = true;

                IsVisibileTabArticolo = true;
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = StyleHelper.GetStileFromCodice("labelRossa15B(T)");

                IsBottoneCollegamentiVisibile = true;

                PannelloCollegamentiDocumento.Documento = TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato.TestataOrdine.ClienteDoc;
                TabListaDocumenti.IsBottoneGestioneEnabled = true;

                IsActivePdfBottomBar = true;
            };

            // Handler for the In-error list: same steps, but the status label comes from the
            // InAccettazione key and _isInErrore is set.
            TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelected += (sender, e) =>
            {
                if (TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato == null)
                {
                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                _isDefinitivo = false;
                _IsNonInoltrati = false;
                _isInErrore = true;
                _isInAnomalia = false;
                _isProvvisori = false;
                TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.InAccettazione");
                TabDoc_Text3 = string.Format("{0} - {1}",
                    TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato.TestataOrdine.IDElaborazione,
                    TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm"));
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelNera12(T)");

                IsBottoneCollegamentiVisibile = true;

                IsVisibileTabArticolo = true;
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = StyleHelper.GetStileFromCodice("labelRossa15B(T)");

                IsBottoneCollegamentiVisibile = true;

                PannelloCollegamentiDocumento.Documento = TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato.TestataOrdine.ClienteDoc;
                TabListaDocumenti.IsBottoneGestioneEnabled = true;

                IsActivePdfBottomBar = true;
            };

            // Handler for the Definitive list: same steps, with the Definitivi status label and
            // _isDefinitivo set.
            TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelected += (sender, e) =>
            {
                if (TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato == null)
                {
                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                _isDefinitivo = true;
                _IsNonInoltrati = false;
                _isInErrore = false;
                _isInAnomalia = false;
                _isProvvisori = false;
                TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato = null;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Definitivi");
                TabDoc_Text3 = string.Format("{0} - {1}",
                    TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato.TestataOrdine.IDElaborazione,
                    TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm"));
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelNera12(T)");

                IsVisibileTabArticolo = true;
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = StyleHelper.GetStileFromCodice("labelRossa15B(T)");

                IsBottoneCollegamentiVisibile = true;

                PannelloCollegamentiDocumento.Documento = TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato.TestataOrdine.ClienteDoc;
                TabListaDocumenti.IsBottoneGestioneEnabled = true;

                IsActivePdfBottomBar = true;
            };

            // Handler for the list holding all documents: same steps, with the Tutti status label
            // and _IsNonInoltrati set.
            TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelected += (sender, e) =>
            {
                if (TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato == null)
                {
                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");
                    IsVisibileTabArticolo = false;
                    IsBottoneCollegamentiVisibile = false;
                    return;
                }

                _IsNonInoltrati = true;
                _isInErrore = false;
                _isInAnomalia = false;
                _isProvvisori = false;
                _isDefinitivo = false;
                TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato = null;
                TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato = null;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Tutti");
                TabDoc_Text3 = string.Format("{0} - {1}",
                    TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato.TestataOrdine.IDElaborazione,
                    TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato.TestataOrdine.DataOraUltimoAggiornamento.Value.ToString("dd-MM-yyyy HH:mm"));
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelNera12(T)");

                IsVisibileTabArticolo = true;
                TabArt_Text1 = string.Empty;
                TabArt_Text2 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.CaricaArticoli");
                TabArt_Text3 = string.Empty;
                StileLabelArt2 = StyleHelper.GetStileFromCodice("labelRossa15B(T)");

                IsBottoneCollegamentiVisibile = true;

                PannelloCollegamentiDocumento.Documento = TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato.TestataOrdine;
                PannelloCollegamentiDocumento.Cliente = TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato.TestataOrdine.ClienteDoc;
                TabListaDocumenti.IsBottoneGestioneEnabled = true;

                IsActivePdfBottomBar = true;
            };

            // The message carries the headers chosen for deletion. Nothing is deleted until the
            // user confirms; the cancel button only closes the popup.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"EliminaDocumenti{FunctionId}", (listaTestate) =>
            {
                // Devo inserire un pop up avviso prima di fare la delete
                AlertPopUpViewModel alertPopup = new AlertPopUpViewModel("Attenzione!", "Gli ordini selezionati verranno eliminati definitivamente", "Annulla", "Conferma", 250, 400);
                PopUpManager.OpenPopUp(alertPopup);
                alertPopup.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                // The confirm command is async so that the loading popup can show while the
                // deletes run on the caller's thread.
                alertPopup.ConfirmCommand = new Command(async () =>
                {
                    PopUpManager.ClosePopUp();
                    PopUpManager.OpenPopUpCaricamento("");
                    // The short pause gives the UI time to draw the loading popup before the
                    // synchronous deletes start.
                    await System.Threading.Tasks.Task.Delay(150);

                    // Faccio la delete dei documenti selezionati
                    foreach (TestataOrdine doc in listaTestate)
                    {
                        // Each document is identified by the pair IDElaborazione and
                        // ProgressivoElaborazione. An empty list deletes nothing, but the header
                        // is still reset and the lists reloaded.
                        GestioneDocumento.DeleteDocumento(ambienteCorrente, doc.IDElaborazione, doc.ProgressivoElaborazione);
                    }

                    // The selected document may have been deleted, so the view returns to the
                    // documents tab in its prompt state with the items tab hidden.
                    IsActiveTabDocumento = true;
                    IsVisibileTabArticolo = false;
                    IsActiveTabArticolo = false;

                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                    // Reload della lista
                    TabListaDocumenti.CaricaListaDocumentiInoltratiDaCliente();

                    PopUpManager.ClosePopUpCaricamento();
                });
            });

            // Moves the documents to definitive without confirmation: each header is marked closed
            // and not suspended, then the view resets and reloads.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"SpostaInDefinitivi{FunctionId}", (listaTestate) =>
            {
                foreach (TestataOrdine doc in listaTestate)
                {
                    // Definitive here means closed set to true and suspension set to false;
                    // SpostaInProvvisori differs only in writing false for closed.
                    ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(doc.IDElaborazione, doc.ProgressivoElaborazione, true);
                    ambienteCorrente.DocumentoDAL.SetSospensioneTestata(doc.IDElaborazione, doc.ProgressivoElaborazione, false);
                }

                IsActiveTabDocumento = true;
                IsVisibileTabArticolo = false;
                IsActiveTabArticolo = false;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = string.Empty;
                TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                // Reload della lista
                TabListaDocumenti.CaricaListaDocumentiInoltratiDaCliente();
            });

            // Moves the documents back to provisional by marking each header not closed and not
            // suspended, then resets and reloads the same way.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"SpostaInProvvisori{FunctionId}", (listaTestate) =>
            {
                foreach (TestataOrdine doc in listaTestate)
                {
                    ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(doc.IDElaborazione, doc.ProgressivoElaborazione, false);
                    ambienteCorrente.DocumentoDAL.SetSospensioneTestata(doc.IDElaborazione, doc.ProgressivoElaborazione, false);
                }

                IsActiveTabDocumento = true;
                IsVisibileTabArticolo = false;
                IsActiveTabArticolo = false;

                TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                TabDoc_Text2 = string.Empty;
                TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                // Reload della lista
                TabListaDocumenti.CaricaListaDocumentiInoltratiDaCliente();
            });

            // Forwards the documents. Headers that pass the ticket rule are first made definitive
            // and then handed to the sync popup; the view resets only when that popup closes.
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"InoltraDocumenti{FunctionId}", (listaTestate) =>
            {

                // Holds only the headers that will actually be sent; skipped headers are neither
                // changed nor forwarded.
                List<TestataOrdine> lista = new List<TestataOrdine>();
                // Tolgo dalla lista quello che non è da sincronizzare
                foreach (TestataOrdine doc in listaTestate)
                {
                    bool isClienteDiDefault = GestioneSoggetto.IsClienteDiDefault(doc.ClienteDoc.Codice);

                    // A header is skipped only when its client is the default client and no ticket
                    // header exists for it. Example: three headers, one for the default client
                    // without a ticket, give a list of two, and only those two are marked closed.
                    if (isClienteDiDefault && GestioneTicket.GetTestataTicketClienteFromDocumento(ambienteCorrente, doc) == null)
                    {
                        continue;
                    }

                    // Setto il documento come definitivo
                    ambienteCorrente.DocumentoDAL.UpdateChiusaTestata(doc.IDElaborazione, doc.ProgressivoElaborazione, true);
                    // Same closed-and-not-suspended update as SpostaInDefinitivi, applied before
                    // the list reaches the sync popup.
                    ambienteCorrente.DocumentoDAL.SetSospensioneTestata(doc.IDElaborazione, doc.ProgressivoElaborazione, false);

                    lista.Add(doc);
                }

                // The service address is the host base address from the parameters plus
                // "Service/"; the initializer sets the filtered list and the popup size before the
                // popup is opened.
                SincronizzazioneView syncPopUp = new SincronizzazioneView(ambienteCorrente.ParametriDAL.BaseAddressHostServices + "Service/", ambienteCorrente.UtenteCorrente, SincronizzazioneView.CALLER.INOLTRA, false, true)
                {
                    listaTestateDaInoltrare = lista,
                    HeightRequest = 535,
                    WidthRequest = 550
                };

                PopUpManager.OpenOldPopUp(syncPopUp);

                // On close, the popup is removed and the view returns to the prompt state with
                // reloaded lists, whatever the sync result.
                syncPopUp.closed += (s, e) =>
                {
                    PopUpManager.CloseOldPopUp();

                    IsActiveTabDocumento = true;
                    IsVisibileTabArticolo = false;
                    IsActiveTabArticolo = false;

                    TabDoc_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Documenti");
                    TabDoc_Text2 = string.Empty;
                    TabDoc_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareDocumento");
                    StileLabelDoc3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                    // Reload della lista
                    TabListaDocumenti.CaricaListaDocumentiInoltratiDaCliente();
                };
            });

            // Opens the selected document for editing in the order function. The message carries a
            // header, which is re-read in full before use.
            MessagingCenter.Subscribe<TestataOrdine>(this, $"ModificaDocumentoNonInoltrato{FunctionId}", async (testataOrdine) =>
            {
                IndicatoriFunzioniItemType functionEnum;
                // With no free slot for opening an order the handler does nothing, not even the
                // loading popup; otherwise functionEnum holds the slot used below.
                if (BraneLio.Forms.MenuMvvm.MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum))
                {
                    PopUpManager.OpenPopUpCaricamento("");
                    await System.Threading.Tasks.Task.Delay(150);

                    // Loads the complete header using the status flag and keys of the message's
                    // header.
                    TestataOrdine testataOrdineCompleta = GestioneDocumento.GetTestata(ambienteCorrente, testataOrdine.IsDefinitivoOProvvisorio, testataOrdine.IDElaborazione, testataOrdine.ProgressivoElaborazione, testataOrdine.PkDocDefinitivo, false);

                    // When the full header has no base price list, defaults are borrowed from a
                    // fresh customer-order header built from the client and address.
                    if (!Listino.isValorizzato(testataOrdineCompleta.PagamentoDoc.ListinoBase))
                    {
                        // Price lists and the other defaults go to both the full header and the
                        // message's header. The full header is saved and opened; the message's
                        // header is passed to UpdateDataUltimaModifica.
                        TestataOrdine testataOrdineDaInserire = GestioneDocumento.GetTestataOrdineFromDatiCLiente(ambienteCorrente, testataOrdine.ClienteDoc, testataOrdine.IndirizzoDoc, TipoDocumento.ORDINE_CLIENTE);
                        testataOrdine.PagamentoDoc.ListinoBase = testataOrdineDaInserire.PagamentoDoc.ListinoBase;
                        testataOrdine.PagamentoDoc.ListinoPromozionale = testataOrdineDaInserire.PagamentoDoc.ListinoPromozionale;
                        testataOrdine.PagamentoDoc.ListinoPersonalizzato = testataOrdineDaInserire.PagamentoDoc.ListinoPersonalizzato;
                        testataOrdineCompleta.PagamentoDoc.ListinoBase = testataOrdineDaInserire.PagamentoDoc.ListinoBase;
                        testataOrdineCompleta.PagamentoDoc.ListinoPromozionale = testataOrdineDaInserire.PagamentoDoc.ListinoPromozionale;
                        testataOrdineCompleta.PagamentoDoc.ListinoPersonalizzato = testataOrdineDaInserire.PagamentoDoc.ListinoPersonalizzato;

                        if (string.IsNullOrEmpty(testataOrdineCompleta.IVATestata.Codice))
                        {
                            testataOrdineCompleta.IVATestata = testataOrdineDaInserire.IVATestata;
                            testataOrdine.IVATestata = testataOrdineDaInserire.IVATestata;
                        }
                        // The checks for missing delivery and pricing dates read the message's
                        // header, where DateTime.MinValue means unset, and then write both
                        // headers.
                        if (testataOrdine.DataConsegna == DateTime.MinValue)
                        {
                            testataOrdineCompleta.DataConsegna = testataOrdineDaInserire.DataConsegna;
                            testataOrdine.DataConsegna = testataOrdineDaInserire.DataConsegna;
                        }
                        // Pricing date defaults to the registration date with its time part cut
                        // off.
                        if (testataOrdine.DataPrezzatura == DateTime.MinValue)
                        {
                            testataOrdineCompleta.DataPrezzatura = testataOrdine.DataRegistrazione.Date;
                            testataOrdine.DataPrezzatura = testataOrdine.DataRegistrazione.Date;
                        }
                        // An empty processing state becomes "N" on both headers.
                        if (string.IsNullOrEmpty(testataOrdine.StatoElaborazione))
                        {
                            testataOrdineCompleta.StatoElaborazione = "N";
                            testataOrdine.StatoElaborazione = "N";
                        }

                        // The full header is saved only in this branch; when it already has a base
                        // price list, it is opened as loaded.
                        GestioneDocumento.UpdateTestataOrdine(ambienteCorrente, testataOrdineCompleta);
                    }

                    // Records the modification time through the message's header before the order
                    // function opens.
                    GestioneDocumento.UpdateDataUltimaModifica(ambienteCorrente, testataOrdine);

                    if (testataOrdine != null)
                    {
                        // Opens an order view-model on the full header, grouped under the Carrello
                        // label and tagged with the slot's functionEnum.
                        MessagingCenter.Send<CurrentModelMessage>(
                            new CurrentModelMessage(
                            new OrdineMvvm.GestioneOrdineMvvmViewModel(testataOrdineCompleta, false) { Group = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Carrello"), FunctionEnum = functionEnum }, this),
                            "SwitchOpenedFunctionModel");
                    }
                }
            });

            // Duplication starts with the client search popup in DuplicaDocumentoSelezionato; the
            // received header is carried through every later step.
            MessagingCenter.Subscribe<TestataOrdine>(this, $"DuplicaDocumento{FunctionId}", (testaOrdine) =>
            {
                DuplicaDocumentoSelezionato(testaOrdine);
            });

            // Switching to the items tab loads items only when the active status tab's selection
            // differs from the document already loaded, which avoids reloading on every switch. A
            // null selection loads nothing.
            ShowListaArtcoli = new Command(() =>
            {
                // Changes the tabs before loading, so the items tab is active while its list
                // loads.
                IsActiveTabDocumento = false;
                IsActiveTabArticolo = true;

                // Preliminary value based on any item already selected; the branch below sets it
                // again after the load.
                IsBottoneCollegamentiVisibile = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato != null;

                if (TabListaDocumenti.IsActiveTabDocProvvisori && TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato.TestataOrdine);
                }
                else if (TabListaDocumenti.IsActiveTabDocInAnomalia && TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato.TestataOrdine);
                }
                else if (TabListaDocumenti.IsActiveTabDocInErrore && TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato.TestataOrdine);
                }
                else if (TabListaDocumenti.IsActiveTabDocDefinitivi && TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato.TestataOrdine);
                }
                else if (TabListaDocumenti.IsActiveTabDocNonInoltrati && TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato != null && TabListaArticoliNonInoltrati.ListaArticoli.IdDocumentoSelezionato != TabListaDocumenti.ListaDocumentiNonInoltrati.ItemSelezionato?.TestataOrdine.IDElaborazione)
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.CaricaListaArticoliDaDocumenti(TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato.TestataOrdine);
                }

                // The header logic matches the item ItemSelected handler and runs again here,
                // because a load or a tab switch may leave an item already selected without
                // raising that event.
                if (TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato != null)
                {
                    // The article is re-read by its internal code, so the header and the links
                    // panel get the stored Codice and Descrizione rather than the copy held in the
                    // order line.
                    Articolo articolo = ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.CodiceInterno);

                    IsVisibileTabArticolo = true;
                    TabArt_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = articolo.Codice;
                    TabArt_Text3 = articolo.Descrizione;
                    StileLabelArt2 = StyleHelper.GetStileFromCodice("labelNera12B(T)");
                    StileLabelArt3 = StyleHelper.GetStileFromCodice("labelNera12B(T)");

                    // The client comes from the document links panel; ?. gives null if no document
                    // has been given to that panel yet.
                    PannelloCollegamentiArticolo.Cliente = PannelloCollegamentiDocumento.Documento?.ClienteDoc;
                    PannelloCollegamentiArticolo.Articolo = articolo;

                    IsBottoneCollegamentiVisibile = true;

                    // Size and colour controls and their list show only for articles managed by
                    // colours or by sizes. Example: colours true and sizes false makes both
                    // visible; both false hides them.
                    TabListaArticoliNonInoltrati.IsVisibileTagliaEColore = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                    TabListaArticoliNonInoltrati.IsVisibileListaArticoli = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                }
                else
                {
                    TabArt_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = string.Empty;
                    TabArt_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareArticolo");
                    StileLabelArt3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                    IsBottoneCollegamentiVisibile = false;

                }

            });

            #endregion

            #region Lista Articoli

            // Fills the item header and the item links panel on selection. A null selection
            // returns to the "select an item" prompt and disables the links button, while the item
            // tab stays visible.
            TabListaArticoliNonInoltrati.ListaArticoli.ItemSelected += (sender, e) =>
            {
                if (TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato != null)
                {
                    Articolo articolo = ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.CodiceInterno);

                    IsVisibileTabArticolo = true;
                    TabArt_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = articolo.Codice;
                    TabArt_Text3 = articolo.Descrizione;
                    StileLabelArt2 = StyleHelper.GetStileFromCodice("labelNera12B(T)");
                    StileLabelArt3 = StyleHelper.GetStileFromCodice("labelNera12B(T)");

                    PannelloCollegamentiArticolo.Cliente = PannelloCollegamentiDocumento.Documento?.ClienteDoc;
                    PannelloCollegamentiArticolo.Articolo = articolo;

                    IsBottoneCollegamentiVisibile = true;

                    TabListaArticoliNonInoltrati.IsVisibileTagliaEColore = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                    TabListaArticoliNonInoltrati.IsVisibileListaArticoli = TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoAColori || TabListaArticoliNonInoltrati.ListaArticoli.ItemSelezionato.RigaOrdine.art.IsGestitoATaglie;
                }
                else
                {
                    TabArt_Text1 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Articoli");
                    TabArt_Text2 = string.Empty;
                    TabArt_Text3 = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.SelezionareArticolo");
                    StileLabelArt3 = StyleHelper.GetStileFromCodice("labelRossaPiccola");

                    IsBottoneCollegamentiVisibile = false;
                }
            };

            #endregion

            // Toggles the master panel state and its caption, then derives the sub-panels so that
            // only the panel matching the active tab shows.
            CollegamentiOpen = new Command(() =>
            {
                if (IsVisibilePannelloCollegamenti)
                {
                    IsVisibilePannelloCollegamenti = false;
                    Collegamenti = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.<Collegamenti");
                }
                else
                {
                    IsVisibilePannelloCollegamenti = true;
                    Collegamenti = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Collegamenti>");
                }

                // Example: panel open with the items tab active gives false for the document panel
                // and true for the item panel; closing the panel makes both false.
                IsVisibilePannelloCollegamentiDocumento = IsVisibilePannelloCollegamenti && IsActiveTabDocumento;
                IsVisibilePannelloCollegamentiArticolo = IsVisibilePannelloCollegamenti && IsActiveTabArticolo;
            },
            () =>
            {
                // Links to panels need a selected document or item, and the setter of
                // IsBottoneCollegamentiVisibile refreshes this check.
                return IsBottoneCollegamentiVisibile;
            });

            // Setto il messaggio per chiudere il pannello delle impostazioni e dei collegamenti
            MessagingCenter.Subscribe<string>(this, $"CloseSettingsAndLinks{ConversationId}", (msg) =>
            {
                // The link panels send this with ConversationId; it closes the whole panel,
                // including both sub-panels, and restores the closed caption.
                IsVisibilePannelloCollegamenti = false;
                Collegamenti = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.<Collegamenti");
                IsVisibilePannelloCollegamentiDocumento = false;
                IsVisibilePannelloCollegamentiArticolo = false;
            });

            // Asks for confirmation before closing; the close-function call runs only from the
            // confirm command, and the cancel button only closes the popup.
            CloseFunction = new Command(() =>
            {
                // Devo inserire un pop up avviso prima di fare la chiusura
                AlertPopUpViewModel alertPopup = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"),
                    TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.ProcedendoConOperazioneLaFunzioneVerraChiusa"),
                     TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Chiudi"),
                     TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Conferma"),
                     250, 400);
                PopUpManager.OpenPopUp(alertPopup);
                alertPopup.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                alertPopup.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    CloseFunction();
                });
            });

            // Quando viene attivata il multi selezione nelle testate abilito il tasto "gestione"
            MessagingCenter.Subscribe<List<TestataOrdine>>(this, $"MultiSelezioneAttivo{FunctionId}", (listaTestate) =>
            {
                // Only a non-empty list enables the management button; an empty list leaves its
                // current state unchanged.
                if (listaTestate.Count > 0)
                {
                    TabListaDocumenti.IsBottoneGestioneEnabled = true;
                }
            });

            ShowPDFCommand = new Command(() =>
            {
                // Quick exit when no status list has a selection at all.
                if (TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato == null
                && TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato == null
                && TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato == null
                && TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato == null
                && TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato == null)
                { return; }

                TestataOrdine testaOrdine = null;

                // The document is taken from the list of the active status tab. Because selections
                // are exclusive, this is the one selected document, or null if it sits in a list
                // whose tab is not active.
                if (TabListaDocumenti.IsActiveTabDocProvvisori)
                    testaOrdine = TabListaDocumenti.ListaDocumentiNonInoltratiProvvisori.ItemSelezionato?.TestataOrdine;
                else if (TabListaDocumenti.IsActiveTabDocInAnomalia)
                    testaOrdine = TabListaDocumenti.ListaDocumentiNonInoltratiInAnomalia.ItemSelezionato?.TestataOrdine;
                else if (TabListaDocumenti.IsActiveTabDocInErrore)
                    testaOrdine = TabListaDocumenti.ListaDocumentiNonInoltratiInErrore.ItemSelezionato?.TestataOrdine;
                else if (TabListaDocumenti.IsActiveTabDocDefinitivi)
                    testaOrdine = TabListaDocumenti.ListaDocumentiNonInoltratiDefinitivi.ItemSelezionato?.TestataOrdine;
                else if (TabListaDocumenti.IsActiveTabDocNonInoltrati)
                    testaOrdine = TabListaDocumenti.ListaDocumentiNonInoltratiTutti.ItemSelezionato?.TestataOrdine;

                // Covers the case where a selection exists but belongs to a tab that is not
                // active.
                if (testaOrdine == null)
                { return; }

                // Re-reads the complete header, because the PDF needs data that the list row may
                // lack.
                TestataOrdine toCompleta = GestioneDocumento.GetTestata(ambienteCorrente, testaOrdine.IsDefinitivoOProvvisorio, testaOrdine.IDElaborazione, testaOrdine.ProgressivoElaborazione, testaOrdine.PkDocDefinitivo, false);

                if (ambienteCorrente.ParametriDAL.IsAbilitataStampaNuovoPDF)
                {
                    // New PDF mode uses no options: every flag is false and both languages are
                    // null. The call returns a file name without folder or extension.
                    string path = Utility_view.GenerazioneTestataPerPDF(toCompleta, false, false, false, false, false, false, false, false, false, false, null, null, false, false, false, false, false);

                    // Example: a returned name "ord42" becomes baseDirectory combined with
                    // "ord42.pdf".
                    path = Path.Combine(ambienteCorrente.baseDirectory, path + ".pdf");

                    // A missing e-mail address becomes an empty recipient, so the mail array
                    // always holds one element.
                    string mailCliente = toCompleta.IndirizzoDoc.EMailAddress ?? string.Empty;
                    // Example: document reason "OC" and IDElaborazione 42 give the title "OC
                    // ORDINE N° 42"; the same text is used as the mail subject.
                    string titolo = $"{toCompleta.PkDocDefinitivo.CausaleDocumento} ORDINE N° {toCompleta.IDElaborazione}";

                    BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel allegatoPDF = new BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel(titolo, path);
                    allegatoPDF.SetRiferimentiMail(new string[] { mailCliente }, null, titolo, string.Empty);
                    MessagingCenter.Send<BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel>(allegatoPDF, "openAllegatoBacheca");
                }
                else
                {
                    // The order PDF starts enabled unless the document reason equals the
                    // photographic-offer reason, in which case the offer PDF starts enabled
                    // instead.
                    bool isCausaleDocumentoOffertaFotografica = GestioneParametri.CausaleDocumentoOffertaFotografica(ambienteCorrente) == toCompleta.PkDocDefinitivo.CausaleDocumento;
                    ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel configurazionePDF = new ConfigurazioneStampaOrdinePDFMvvmPopUpViewModel(
                        !isCausaleDocumentoOffertaFotografica, isCausaleDocumentoOffertaFotografica, //IsActivePDFOrdine, IsActivePDFOfferta,
                        toCompleta.IndirizzoDoc, false, false, false, false, false, 650, 500
                    );

                    PopUpManager.OpenPopUp(configurazionePDF);

                    // The PDF is generated only on confirm, using the options chosen in the popup.
                    // The path, mail and title are built the same way as in the new PDF branch.
                    configurazionePDF.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();

                        string path = Utility_view.GenerazioneTestataPerPDF(toCompleta, false, configurazionePDF.IsVisualizzaSoloNetto, false,
                            configurazionePDF.IsVisualizzaPDFConFoto, configurazionePDF.IsVisualizzaBarcode,
                            configurazionePDF.IsActivePDFOrdine, configurazionePDF.IsActivePDFOfferta,
                            configurazionePDF.IsVisualizzaPDFOffertaConFoto, configurazionePDF.IsVisualizzaSoloNettoPDFOfferta, configurazionePDF.IsVisualizzaBarcodePDFOfferta,
                            configurazionePDF.LinguaSelezionataCV, configurazionePDF.LinguaSelezionataCVOrdine, false,
                            configurazionePDF.IsStampaConsegnato, configurazionePDF.IsStampaSaldato, configurazionePDF.IsStampaResiduo, configurazionePDF.IsStampaEvadibile);

                        path = Path.Combine(ambienteCorrente.baseDirectory, path + ".pdf");
                        string mailCliente = toCompleta.IndirizzoDoc.EMailAddress ?? string.Empty;
                        string titolo = $"{toCompleta.PkDocDefinitivo.CausaleDocumento} ORDINE N° {toCompleta.IDElaborazione}";

                        BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel allegatoPDF = new BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel(titolo, path);
                        allegatoPDF.SetRiferimentiMail(new string[] { mailCliente }, null, titolo, string.Empty);
                        MessagingCenter.Send<BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato.VisualizzatoreAllegatoViewModel>(allegatoPDF, "openAllegatoBacheca");
                    });

                    configurazionePDF.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                }
            });

            // Closes the function without the confirmation that CloseFunction asks for.
            MessagingCenter.Subscribe<string>(this, $"ChiudiUltimiModificati{FunctionId}", (msg) =>
            {
                CloseFunction();
            });

            //Apri Filtro Popup
            OpenFiltro = new Command(() =>
            {
                // The documents tab filter lives on TabListaDocumenti; the items tab filter lives
                // on its ListaArticoli.
                if (IsActiveTabDocumento)
                {
                    TabListaDocumenti.IsVisibileFiltro = !TabListaDocumenti.IsVisibileFiltro;
                }
                else
                {
                    TabListaArticoliNonInoltrati.ListaArticoli.IsVisibileFiltro = !TabListaArticoliNonInoltrati.ListaArticoli.IsVisibileFiltro;
                }
            });

            #endregion
        }

        /// <summary>
        /// First step of duplication: pick a target client. Each confirm command opens the next
        /// step, and any cancel stops the chain there.
        /// </summary>
        private void DuplicaDocumentoSelezionato(TestataOrdine testataOrdine)
        {
            // The same cached agent list is used for the client search and for the address lookup
            // below.
            List<Agente> agentiSelectedCollection = GestioneUtility.GetListaAgentiSelezionatiCache(ambienteCorrente);
            Forms.PopUpMvvm.RicercaClienti.RicercaClientiPopUpViewModel ricercaClientiPopUp = new Forms.PopUpMvvm.RicercaClienti.RicercaClientiPopUpViewModel(agentiSelectedCollection, null, null, null, 650, 600);
            PopUpManager.OpenPopUp(ricercaClientiPopUp);
            ricercaClientiPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
            ricercaClientiPopUp.ConfirmCommand = new Command(() =>
            {
                PopUpManager.ClosePopUp();

                // The client is re-read by internal code, not taken from the search row.
                Cliente clienteSelezionato = ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(ricercaClientiPopUp.ItemSelezionato.Cliente.CodiceInterno, false);
                List<Indirizzo> listaDestinazideCliente = ambienteCorrente.SoggettoDAL.GetListaIndirizziClienteSemplice(clienteSelezionato.CodiceInterno, null, true, agentiSelectedCollection, null, false, null, null, null);

                // Several destinations require a choice, exactly one is used directly, and none
                // stops the chain with an alert.
                if (listaDestinazideCliente.Count > 1)
                {
                    Forms.PopUpMvvm.DestinazioniCliente.DestinazioniClientePopUpViewModel destinazioniClientePopUp = new Forms.PopUpMvvm.DestinazioniCliente.DestinazioniClientePopUpViewModel(ricercaClientiPopUp.ItemSelezionato.Cliente, false, 700, 600);
                    PopUpManager.OpenPopUp(destinazioniClientePopUp);
                    destinazioniClientePopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    destinazioniClientePopUp.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, destinazioniClientePopUp.SelectedItem.Indirizzo.Codice);

                        DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
                    });
                }
                else if (listaDestinazideCliente.Count == 1)
                {
                    // The single destination's code initialises the client for the order; the
                    // chain then moves on to the address block check.
                    GestioneSoggetto.InizializzaClientePerOrdine(clienteSelezionato, listaDestinazideCliente.First().Codice);
                    DuplicazioneOrdine_ControlloDestinazione(testataOrdine, clienteSelezionato);
                }
                else
                {
                    // No valid shipping address, so the duplication ends here.
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"),
                        TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.NessunIndirizzoDiSpedizioneValido"),
                        TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Ok"), 400, 250);
                }
            });
        }
        /// <summary>
        /// Second step: the client's address block decides whether to stop, ask, or continue.
        /// </summary>
        private void DuplicazioneOrdine_ControlloDestinazione(TestataOrdine testataOrdine, Cliente cliente)
        {
            // STRING_MESSAGE stops with an alert, MESSAGE_YES_OR_NO continues only on "Si", and
            // NONE continues at once; any other value does nothing.
            switch (GestioneSoggetto.ControllaBlocchoIndirizzo(cliente))
            {
                case BloccoIndirizzoCliente.STRING_MESSAGE:
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"),
                        TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.NoProseguire"),
                        TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Ok"), 400, 250);
                    break;
                case BloccoIndirizzoCliente.MESSAGE_YES_OR_NO:
                    AlertPopUpViewModel alertPopup = new AlertPopUpViewModel(
                    TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"),
                    TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Continuare"),
                     TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.No"),
                     TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Si"),
                     250, 400);
                    PopUpManager.OpenPopUp(alertPopup);
                    alertPopup.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                    alertPopup.ConfirmCommand = new Command(() =>
                    {
                        PopUpManager.ClosePopUp();
                        GetCausaleDocumentoDaUtilizzare(testataOrdine, cliente);
                    });

                    break;
                case BloccoIndirizzoCliente.NONE:
                    GetCausaleDocumentoDaUtilizzare(testataOrdine, cliente);
                    break;
            }
        }
        /// <summary>
        /// Third step: chooses the document reason when the parameter allows a choice; otherwise
        /// the duplicate keeps the reason of the source document.
        /// </summary>
        private void GetCausaleDocumentoDaUtilizzare(TestataOrdine testataOrdine, Cliente cliente)
        {
            if (ambienteCorrente.ParametriDAL.IsAbilitataSceltaCausalePerCreazioneDocumento)
            {
                var listaCausali = GestioneDocumento.GetCausaliXInserimentoDoc(ambienteCorrente);

                // No reasons in the database means the chain stops with an alert asking to check
                // the synced data.
                if (listaCausali.Count == 0)
                {
                    PopUpManager.OpenAlertPopUp(TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Attenzione"), TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.ErroreCaricamentoCausaliDaDBControllareDatiSync"), TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Ok"), 400, 250);
                    return;
                }
                // A single reason is not written to the header; the chain continues with
                // isCopiaCausaleDaDocumento false, as if no choice were enabled.
                if (listaCausali.Count == 1)
                {
                    DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, false);
                    return;
                }

                // Default reasons come first, then the rest by code. Example: A, B (default) and C
                // are ordered B, A, C, and B is preselected in the popup.
                listaCausali = listaCausali.OrderByDescending(i => i.IsUsataXDefault).ThenBy(i => i.Codice).ToList();
                List<CoppiaValori> lista = listaCausali.Select(i => new CoppiaValori(i.Codice, i.Codice + " - " + i.Descrizione)).ToList();
                Forms.PopUpMvvm.SceltaCausaleDocumentoPopUpViewModel listaGenericaPopUp = new Forms.PopUpMvvm.SceltaCausaleDocumentoPopUpViewModel(lista, listaCausali.Where(i => i.IsUsataXDefault).FirstOrDefault());
                PopUpManager.OpenPopUp(listaGenericaPopUp);
                listaGenericaPopUp.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                listaGenericaPopUp.ConfirmCommand = new Command(() =>
                {
                    PopUpManager.ClosePopUp();
                    // The chosen reason and its document type are written into the source header
                    // before duplication, and the flag passed on becomes true.
                    CausaleDocumento causaleSelezionata = listaCausali.FirstOrDefault(i => i.Codice == listaGenericaPopUp.ItemSelezionato.Codice);
                    testataOrdine.PkDocDefinitivo.CausaleDocumento = causaleSelezionata.Codice;
                    testataOrdine.TipoDoc = causaleSelezionata.TipoDoc;
                    DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, true);
                });
            }
            else
            {
                DuplicazioneOrdine_RicalcolaPrezzatura(testataOrdine, cliente, false);
            }
        }
        /// <summary>
        /// Last step: asks whether to keep the existing pricing, duplicates the order, and opens
        /// the new document in the order function.
        /// </summary>
        private void DuplicazioneOrdine_RicalcolaPrezzatura(TestataOrdine testataOrdine, Cliente cliente, bool isCopiaCausaleDaDocumento)
        {
            IndicatoriFunzioniItemType functionEnum;
            // Without a free order slot the duplication stops silently after all earlier
            // confirmations.
            if (BraneLio.Forms.MenuMvvm.MenuView.MenuModel.IsDisponibileSlotPerAperturaInserimentoOrdine(false, out functionEnum))
            {
                BraneLio.Forms.GestioneDocumenti.RicalcoloPrezzaturaPopUpViewModel messaggioRicalcoloPrezzatura = new GestioneDocumenti.RicalcoloPrezzaturaPopUpViewModel(400, 300);

                PopUpManager.OpenPopUp(messaggioRicalcoloPrezzatura);
                messaggioRicalcoloPrezzatura.CloseCommand = new Command(() => PopUpManager.ClosePopUp());
                messaggioRicalcoloPrezzatura.ConfirmCommand = new Command(async () =>
                    {
                        PopUpManager.ClosePopUp();
                        PopUpManager.OpenPopUpCaricamento("");
                        await System.Threading.Tasks.Task.Delay(150);

                        // DuplicaOrdine returns the new IDElaborazione, and the new header is read
                        // with progressivo 1 and the non-definitive flag.
                        int idElaborazione = GestioneDocumento.DuplicaOrdine(ambienteCorrente, testataOrdine, cliente, cliente.IndirizzoSelezionato, false, false, false, true, messaggioRicalcoloPrezzatura.IsMantieniPrezzatura, isCopiaCausaleDaDocumento);
                        MessagingCenter.Send<CurrentModelMessage>(
                            new CurrentModelMessage(
                            new OrdineMvvm.GestioneOrdineMvvmViewModel(GestioneDocumento.GetTestata(ambienteCorrente, false, idElaborazione, 1, null, false), false) { Group = TranslateHelper.GetLabel("GestioneDocumentiUltimiModificatiMvvm.Carrello"), FunctionEnum = functionEnum }, this),
                            "SwitchOpenedFunctionModel");
                    });
            }
        }

        /// <summary>
        /// One-shot request and reply: it asks for the open document headers and cleans up those
        /// without lines.
        /// </summary>
        private void ClearDocumentiVuoti()
        {
            MessagingCenter.Subscribe<List<TestataOrdine>>(
              this,
              "ResultsGetTestateDocumentiAperti",
              (testate) =>
              {
                  Utility_view.PulisciDocumentiSenzaRighe(testate);
                  // Unsubscribes inside the handler, so only the first reply is handled and later
                  // broadcasts on this key are ignored.
                  MessagingCenter.Unsubscribe<List<TestataOrdine>>(this, "ResultsGetTestateDocumentiAperti");
              }
            );

            // Sent after subscribing, so a reply delivered during Send is still caught.
            MessagingCenter.Send<string>(string.Empty, "GetTestateDocumentiAperti");
        }

        /// <summary>
        /// Disposes the tab view-models and sets the commands and panels to null.
        /// </summary>
        public override void Dispose()
        {
            // Any exception during disposal is caught and ignored, so Dispose itself never throws.
            try
            {
                TabListaDocumenti?.Dispose();
                TabListaDocumenti = null;
                TabListaArticoliNonInoltrati?.Dispose();
                TabListaArticoliNonInoltrati = null;
                ListaArticoliNonInoltrati?.Dispose();
                ListaArticoliNonInoltrati = null;

                ShowListaDocumenti = null;
                ShowListaArtcoli = null;
                OpenFiltro = null;
                CollegamentiOpen = null;
                CloseFunction = null;
                ShowPDFCommand = null;

                PannelloCollegamentiDocumento = null;
                PannelloCollegamentiArticolo = null;
            }
            catch
            {
            }
        }
    }
}
