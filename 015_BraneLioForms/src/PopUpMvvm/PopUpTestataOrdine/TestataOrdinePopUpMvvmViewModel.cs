/*
 * Builds a read-only popup view model that shows an order header as a list of label and value
 * rows. The constructor stores the order, then fills the customer address strings, then formats
 * each header field into a string property in SetDati, and only then builds the rows in
 * PrepareFieldInfoConsegna. That order matters because the rows copy the current values of those
 * properties, so building them earlier would show null values. The rows follow the field layout
 * returned by the environment's GUI field configuration for "TestataOrdine", with one label per
 * configured field type.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Login.BraneLio;
using Login.BraneLio.Entity;
using System.Linq;
using Login.BraneLio.BLL;

namespace BraneLio.Forms.PopUpMvvm.PopUpTestataOrdine
{
    /// <summary>
    /// Every formatted property here is a plain string, so the view binds text only and never the
    /// order's own objects.
    /// </summary>
    public class TestataOrdinePopUpMvvmViewModel
        : PopUpBaseViewModel
    {
        /// <summary>
        /// Collection principale per il drawing delle views 
        ///e la composizione del contenuto
        /// </summary>
        public ObservableCollection<CoppiaValori> ItemsTestataOrdine { get; set; } = new ObservableCollection<CoppiaValori>();

        public TestataOrdinePopUpMvvmViewModel(TestataOrdine testataOrdine)
        {
            // Assigned first because each method called below reads the order through this
            // property and would fail on a null reference otherwise.
            TestataOrdine = testataOrdine;
            SetDatiCliente();
            SetDati();
            // Must stay last: it copies the strings set by SetDati into the rows at this moment.
            PrepareFieldInfoConsegna();
        }

        #region TestataOrdine

        private TestataOrdine _testataOrdine;
        /// <summary>
        /// Testata ordine per visualizzare i dati
        /// </summary>
        public TestataOrdine TestataOrdine
        {
            get => _testataOrdine;
            set
            {
                _testataOrdine = value;
                // Notifies on every assignment, even when the value is unchanged; the string must
                // match the property name for bindings to refresh.
                RaisePropertyChanged("TestataOrdine");
            }
        }

        #endregion

        /// <summary>
        /// Fills the customer address fields, choosing the source by whether the order's customer
        /// code is the default customer.
        /// </summary>
        private void SetDatiCliente()
        {
            var ticketCliente = new TestataTicket();
            if (GestioneSoggetto.IsClienteDiDefault(TestataOrdine.ClienteDoc.Codice))
            {
                // For the default customer no customer record is loaded, so SedeLegaleCliente
                // stays null in this branch and only the document address is shown.
                GestioneTicket.GetTestataTicketClienteFromDocumento(Ambiente.ambienteCorrente, TestataOrdine);
                IndirizzoCliente = TestataOrdine.IndirizzoDoc.ToString();
                
            }
            else
            {
                // Loads the customer by its internal code so the legal seat address can be shown
                // next to the address printed on the document.
                var cliente = Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(TestataOrdine.ClienteDoc.CodiceInterno, false);

                SedeLegaleCliente = cliente.IndirizzoSedeLegale.ToString();
                IndirizzoCliente = TestataOrdine.IndirizzoDoc.ToString();
            }
        }

        #region SedeLegaleCliente

        private string _sedeLegaleCliente;
        /// <summary>
        /// Indirizzo della sede legale del cliente
        /// </summary>
        public string SedeLegaleCliente
        {
            get => _sedeLegaleCliente;
            set
            {
                _sedeLegaleCliente = value;
                RaisePropertyChanged("SedeLegaleCliente");
            }
        }

        #endregion

        #region IndirizzoCliente

        private string _indirizzoCliente;
        /// <summary>
        /// Indirizzo del cliente per il documento
        /// </summary>
        public string IndirizzoCliente
        {
            get => _indirizzoCliente;
            set
            {
                _indirizzoCliente = value;
                RaisePropertyChanged("IndirizzoCliente");
            }
        }

        #endregion

        private void PrepareFieldInfoConsegna()
        {
            // Cleared first so that calling this method again replaces the rows instead of
            // appending a second copy.
            ItemsTestataOrdine.Clear();
            // The configured fields set both which rows appear and their order; a field type not
            // handled below adds no row, and a type listed twice adds two rows.
            var items = Ambiente.ambienteCorrente.UtilityDAL.GetFieldsOfGUI("TestataOrdine", null);
            foreach (var item in items)
            {
                // Each check is independent, so one configured item adds at most one row. The
                // value is the property's string at this moment, and later changes to the property
                // do not alter rows already added.
                if (item.Tipo == TipoCampoGui.Protocollo)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Protocollo"), Protocollo));
                }
                if (item.Tipo == TipoCampoGui.DataRegistrazione)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.DataRegistrazione"), TestataOrdine.DataRegistrazione.ToString()));
                }
                if (item.Tipo == TipoCampoGui.PkDocDefinitivo)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Documento"), Documento));
                }
                if (item.Tipo == TipoCampoGui.DataConsegna)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.DataConsegna"), TestataOrdine.DataConsegna.ToString()));
                }
                if (item.Tipo == TipoCampoGui.TipoEvasione)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.TipoEvasione"), TipoEvasione));
                }
                if (item.Tipo == TipoCampoGui.IsBloccoPrelievo)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Prelievo"), Prelievo));
                }
                if (item.Tipo == TipoCampoGui.CodicePorto)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Porto"), Porto));
                }
                // The transport row needs two conditions: the field must be configured, and the
                // parameter that enables transport on the customer sheet must be on.
                if (item.Tipo == TipoCampoGui.Trasporto)
                {
                    if (GestioneParametri.IsAbilitataVisualizzazioneTrasportoSuSchedaCliente(Ambiente.ambienteCorrente))
                    {
                        ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Trasporto"), Trasporto));
                    }
                }
                if (item.Tipo == TipoCampoGui.PagamentoDoc)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Pagamento"), Pagamento));
                }
                if (item.Tipo == TipoCampoGui.VettoreDoc)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.Vettore"), Vettore));
                }
                if (item.Tipo == TipoCampoGui.GrigliaScontiTestata)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.ScontiTestata"), Sconti));
                }
                if (item.Tipo == TipoCampoGui.NotaEstesa)
                {
                    // Extended-note fields are shown under the internal-note label.
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.NotaInterna"), NoteInterne));
                }
                // The customer-reference row shows NoteRifCliente, which SetDati joins from the
                // id, suffix, date and note.
                if (item.Tipo == TipoCampoGui.IdOrdineXCliente)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.NotaRiferimentoCliente"), NoteRifCliente));
                }
                if (item.Tipo == TipoCampoGui.CanaleDiProvenienza)
                {
                    ItemsTestataOrdine.Add(new CoppiaValori(TranslateHelper.GetLabel("TestataOrdinePopUp.NotaRiferimentoCliente"), CanaleDiProvenienza));
                }
            }
        }

        #region Proprieta

        #region IdNota

        /// <summary>
        /// IdNota, SuffissoNota, DataDoc and NotaDoc never get rows of their own; SetDati only uses
        /// them to build NoteRifCliente.
        /// </summary>
        private string _idNota = null;
        /// <summary>
        /// Identificativo dell'ordine del cliente
        /// </summary>
        public string IdNota
        {
            get => _idNota;
            set
            {
                _idNota = value;
                RaisePropertyChanged("IdNota");
            }
        }

        #endregion

        #region Protocollo

        private string _protcollo;
        /// <summary>
        /// Protocollo del documento
        /// </summary>
        public string Protocollo
        {
            get => _protcollo;
            set
            {
                _protcollo = value;
                RaisePropertyChanged("Protocollo");
            }
        }

        #endregion

        #region Documento

        private string _documento;
        /// <summary>
        /// Codice e Descrizione del documento
        /// </summary>
        public string Documento
        {
            get => _documento;
            set
            {
                _documento = value;
                RaisePropertyChanged("Documento");
            }
        }

        #endregion

        #region TipoEvasione

        private string _tipoEvasione;
        /// <summary>
        /// Tipo di evasione (saldo) dell'ordine
        /// </summary>
        public string TipoEvasione
        {
            get => _tipoEvasione;
            set
            {
                _tipoEvasione = value;
                RaisePropertyChanged("TipoEvasione");
            }
        }

        #endregion

        #region Prelievo

        private string _prelievo;
        /// <summary>
        /// Prelievo del documento (bloccato o non bloccato)
        /// </summary>
        public string Prelievo
        {
            get => _prelievo;
            set
            {
                _prelievo = value;
                RaisePropertyChanged("Prelievo");
            }
        }
        
        #endregion

        #region Porto

        private string _porto;
        public string Porto
        {
            get => _porto;
            set
            {
                _porto = value;
                RaisePropertyChanged("Porto");
            }
        }

        #endregion

        #region Trasporto

        private string _trasporto;
        public string Trasporto
        {
            get => _trasporto;
            set
            {
                _trasporto = value;
                RaisePropertyChanged("Trasporto");
            }
        }

        #endregion

        #region Pagamento

        private string _pagamento;
        /// <summary>
        /// Pagamento associato all'ordine
        /// </summary>
        public string Pagamento
        {
            get => _pagamento;
            set
            {
                _pagamento = value;
                RaisePropertyChanged("Pagamento");
            }
        }

        #endregion

        #region Vettore

        private string _vettore;
        /// <summary>
        /// Vettore associato all'ordine
        /// </summary>
        public string Vettore
        {
            get => _vettore;
            set
            {
                _vettore = value;
                RaisePropertyChanged("Vettore");
            }
        }

        #endregion

        #region Sconti

        /// <summary>
        /// Built in SetDati as the six header discounts, each preceded by " -".
        /// </summary>
        private string _sconti;
        /// <summary>
        /// Testo associato ai 6 sconti di Testata
        /// </summary>
        public string Sconti
        {
            get => _sconti;
            set
            {
                _sconti = value;
                RaisePropertyChanged("Sconti");
            }
        }

        #endregion

        #region CanaleDiProvenienza

        /// <summary>
        /// Holds "APP" or "B2B" only, as SetDati maps it from the order's one-letter code.
        /// </summary>
        private string _canaleDiProvenienza;
        /// <summary>
        /// Di che tipo di applicazione è l'origine del documento
        /// </summary>
        public string CanaleDiProvenienza
        {
            get => _canaleDiProvenienza;
            set
            {
                _canaleDiProvenienza = value;
                RaisePropertyChanged("CanaleDiProvenienza");
            }
        }

        #endregion

        #region DataDoc

        private string _dataDoc = null;
        /// <summary>
        /// Data del documento
        /// </summary>
        public string DataDoc
        {
            get => _dataDoc;
            set
            {
                _dataDoc = value;
                RaisePropertyChanged("DataDoc");
            }
        }

        #endregion

        #region NotaDoc

        private string _notaDoc = null;
        /// <summary>
        /// Nota del documento
        /// </summary>
        public string NotaDoc
        {
            get => _notaDoc;
            set
            {
                _notaDoc = value;
                RaisePropertyChanged("NotaDoc");
            }
        }

        #endregion

        #region SuffissoNota

        private string _suffissoNota = null;
        /// <summary>
        /// Suffisso Nota del documento
        /// </summary>
        public string SuffissoNota
        {
            get => _suffissoNota;
            set
            {
                _suffissoNota = value;
                RaisePropertyChanged("SuffissoNota");
            }
        }

        #endregion

        #region NoteInterne
        private string _noteInterne;
        public string NoteInterne
        {
            get => _noteInterne;
            set
            {
                _noteInterne = value;
                RaisePropertyChanged("NoteInterne");
            }
        }
        #endregion

        #region NoteRifCliente
        private string _noteRifCliente;
        public string NoteRifCliente
        {
            get => _noteRifCliente;
            set
            {
                _noteRifCliente = value;
                RaisePropertyChanged("NoteRifCliente");
            }
        }
        #endregion

        #endregion

        #region Metodi

        /// <summary>
        /// Turns the order's header values into display strings. Each lookup that finds no match
        /// writes an empty string, but when a lookup list itself comes back null, the property is
        /// left unassigned.
        /// </summary>
        public void SetDati()
        {
            // A definitive or provisional order shows its document number; otherwise the
            // processing id is shown in its place.
            if (TestataOrdine.IsDefinitivoOProvvisorio)
            {
                Protocollo = TestataOrdine.PkDocDefinitivo.NumeroDocumento.ToString();
            }
            else
            {
                Protocollo = TestataOrdine.IDElaborazione.ToString();
            }
            if (TestataOrdine.IsDefinitivoOProvvisorio)
            {
                Documento = TestataOrdine.PkDocDefinitivo.ToString();
            }
            else
            {
                // For an order that is not yet definitive, the document is described by finding
                // its causale among those valid for document entry, giving "code - description".
                var causali = GestioneDocumento.GetCausaliXInserimentoDoc(Ambiente.ambienteCorrente);
                if (causali != null)
                {
                    // SingleOrDefault throws InvalidOperationException if two causali share the
                    // same code; no match gives null and an empty Documento.
                    var causale = causali.Where(x => x.Codice.Equals(TestataOrdine.PkDocDefinitivo.CausaleDocumento)).SingleOrDefault();
                    if (causale != null)
                    {
                        Documento = causale.Codice + " - " + causale.Descrizione;
                    }
                    else
                    {
                        Documento = "";
                    }
                }
            }
            // Only these three codes are shown; a missing or unknown code, on the order or in the
            // address's fallback, shows an empty string.
            var teso = new List<CoppiaValori>
            {
                new CoppiaValori("C", "Con Saldo"),
                new CoppiaValori("S", "Senza Saldo"),
                new CoppiaValori("T", "Consegna Unica")
            };
            // The order's own TipoSaldoOrdine takes precedence. Only when it is null or empty does
            // the flag on the document address decide. For example, an empty order value with the
            // address flag "S" gives "S - Senza Saldo".
            if (string.IsNullOrEmpty(TestataOrdine.TipoSaldoOrdine))
            {
                string tso = TestataOrdine.IndirizzoDoc.FlagTipoSaldoOrdini;
                var tipoSaldoOrdini = teso.Where(x => x.Codice.Equals(tso)).SingleOrDefault();
                TipoEvasione = tipoSaldoOrdini != null ? tipoSaldoOrdini.Codice + " - " + tipoSaldoOrdini.Descrizione : "";
            }
            else
            {
                var tipoSaldoOrdini = teso.Where(x => x.Codice.Equals(TestataOrdine.TipoSaldoOrdine)).SingleOrDefault();
                TipoEvasione = tipoSaldoOrdini != null ? tipoSaldoOrdini.Codice + " - " + tipoSaldoOrdini.Descrizione : "";
            }
            // Localized labels are used for the pick-blocked state, so the text follows the
            // current translation.
            if (TestataOrdine.IsBloccoPrelievo)
            {
                Prelievo = TranslateHelper.GetLabel("TestataOrdinePopUp.Bloccato");
            }
            else
            {
                Prelievo = TranslateHelper.GetLabel("TestataOrdinePopUp.NotaBloccato");
            }
            // Matches the order's port code against the price-list ports. No match gives "", and a
            // null list leaves Porto unassigned.
            var listaPorti = Ambiente.ambienteCorrente.ListinoDAL.GetListaPorti();
            if (listaPorti != null)
            {
                var porto = listaPorti.Where(x => x.Codice.Equals(TestataOrdine.CodicePorto)).SingleOrDefault();
                if (porto != null)
                {
                    Porto = porto.Codice + " - " + porto.Descrizione;
                }
                else
                {
                    Porto = "";
                }
            }
            // The transport is looked up only when the order has one; otherwise Trasporto stays
            // unassigned. The first result for the code is taken.
            if (TestataOrdine.Trasporto != null)
            {
                var trasporto = Ambiente.ambienteCorrente.LogisticaDAL.GetTrasporti(TestataOrdine.Trasporto.Codice).FirstOrDefault();
                if (trasporto != null)
                {
                    Trasporto = trasporto.Codice + " - " + trasporto.Descrizione;
                }
                else
                {
                    Trasporto = "";
                }

            }
            // Only the payment-method code is matched against the price-list methods; the shown
            // text is the code and description from that list.
            if (TestataOrdine.PagamentoDoc.InfoModalitaPagamento != null)
            {
                var pagamenti = Ambiente.ambienteCorrente.ListinoDAL.GetListaModalitaPagamento();
                if (pagamenti != null)
                {
                    var pagamento = pagamenti.Where(x => x.Codice.Equals(TestataOrdine.PagamentoDoc.InfoModalitaPagamento.Codice)).SingleOrDefault();
                    if (pagamento != null)
                    {
                        Pagamento = pagamento.Codice + " - " + pagamento.Descrizione;
                    }
                    else
                    {
                        Pagamento = "";
                    }
                }
            }
            // Concatenates the six discount values in order, each preceded by " -". For example,
            // values that render as 10, 5 and four zeros give " -10 -5 -0 -0 -0 -0". Zero
            // discounts still appear.
            Sconti = " -" + TestataOrdine.GrigliaScontiTestata.ScontoORicarica1 + " -" + TestataOrdine.GrigliaScontiTestata.ScontoORicarica2 + " -" + TestataOrdine.GrigliaScontiTestata.ScontoORicarica3 + " -" + TestataOrdine.GrigliaScontiTestata.ScontoORicarica4 + " -" + TestataOrdine.GrigliaScontiTestata.ScontoORicarica5 + " -" + TestataOrdine.GrigliaScontiTestata.ScontoORicarica6;
            // The match below only decides whether the carrier is known. The shown text comes from
            // the order's own carrier code and description, joined by a space rather than " - ".
            var listaVettori = Ambiente.ambienteCorrente.LogisticaDAL.GetVettori(TestataOrdine.VettoreDoc.Codice);
            if (listaVettori != null)
            {
                var vettore = listaVettori.Where(x => x.Codice.Equals(TestataOrdine.VettoreDoc.Codice)).SingleOrDefault();
                if (vettore != null)
                {
                    Vettore = TestataOrdine.VettoreDoc.Codice.ToString() + " " + TestataOrdine.VettoreDoc.Descrizione.ToString();
                }
                else
                {
                    Vettore = "";
                }
            }
            // A zero customer order id shows as empty text instead of "0"; any other value shows
            // its number.
            if (TestataOrdine.IdOrdineXCliente == 0)
            {
                IdNota = string.Empty;
            }
            if (TestataOrdine.IdOrdineXCliente != 0)
            {
                IdNota = TestataOrdine.IdOrdineXCliente.ToString();
            }
            SuffissoNota = TestataOrdine.SuffissoOrdineXcliente.ToString();
            DataDoc = TestataOrdine.DataDocumentoXCliente.ToString();
            NotaDoc = TestataOrdine.NotaDoc.ToString();
            // The four parts are always joined with single spaces, even when one is empty. With a
            // zero order id, the result begins with a space.
            NoteRifCliente = IdNota + " " + SuffissoNota + " " + DataDoc + " " + NotaDoc;
            // The extended note is used as it is, with no formatting or null check.
            NoteInterne = TestataOrdine.NotaEstesa;
            // Only the code "S" maps to "APP"; any other value, including null or empty, is shown
            // as "B2B".
            if (TestataOrdine.CanaleDiProvenienza == "S")
            {
                CanaleDiProvenienza = "APP";
            }
            else
            {
                CanaleDiProvenienza = "B2B";
            }
        }
        #endregion
    }
}
