/*
 * Wraps remote service operations in two calling styles: explicit interface Begin/End methods that
 * pass straight to the channel, and event-based Async methods for callers who want a completion
 * event. For each operation, the public Async method packs its arguments into an object array and
 * hands three cached delegates to ClientBase.InvokeAsync. The begin delegate unpacks the array in
 * the same index order and starts the Begin call. The end delegate finishes the call and wraps the
 * single result in an array, and the completion callback turns that into the operation's typed
 * event arguments and raises its Completed event.
 */
namespace Login.BraneLio.ClientService.MyMB {
    public partial class MyMBServiceClient : System.ServiceModel.ClientBase<Login.BraneLio.ClientService.MyMB.IMyMBService>, Login.BraneLio.ClientService.MyMB.IMyMBService {
        /// <summary>
        /// Begin delegate for the document-creation call; InvokeAsync passes back the array built
        /// by CreaDocumentoBMS6Async, so each index here must match that array's order exactly (0
        /// is the user, 48 is NotaDiPagamento, 49 values in all).
        /// </summary>
        private System.IAsyncResult OnBeginCreaDocumentoBMS6(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            // Reference-type slots are cast, so a null argument stays null here and reaches the
            // service unchanged.
            Login.BraneLio.Entity.Utente CurrentUser = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            Login.BraneLio.Entity.TestataOrdine to = ((Login.BraneLio.Entity.TestataOrdine)(inValues[1]));
            string CausaleDocumento = ((string)(inValues[2]));
            // Value-type slots are unboxed, which needs the boxed type to be exactly int; if the
            // packing order shifted so a string landed here, the cast would throw
            // InvalidCastException.
            int AnnoDocumento = ((int)(inValues[3]));
            int NumeroDocumento = ((int)(inValues[4]));
            string CodiceInternoCliente = ((string)(inValues[5]));
            string CodiceIndirizzo = ((string)(inValues[6]));
            string TipoMagazzino = ((string)(inValues[7]));
            string CodiceMagazzino = ((string)(inValues[8]));
            string CodiceValuta = ((string)(inValues[9]));
            string ListinoBase_Tipo = ((string)(inValues[10]));
            string ListinoBase_Codice = ((string)(inValues[11]));
            string ListinoPersonalizzato_Tipo = ((string)(inValues[12]));
            string ListinoPersonalizzato_Codice = ((string)(inValues[13]));
            string ListinoPromozionale_Tipo = ((string)(inValues[14]));
            string ListinoPromozionale_Codice = ((string)(inValues[15]));
            // The six discount-or-surcharge values are unboxed in sequence 16 to 21; swapping two
            // positions in either array would send the amounts to the wrong parameters with no
            // error, since all six share the decimal type.
            decimal ScontoORicarica1 = ((decimal)(inValues[16]));
            decimal ScontoORicarica2 = ((decimal)(inValues[17]));
            decimal ScontoORicarica3 = ((decimal)(inValues[18]));
            decimal ScontoORicarica4 = ((decimal)(inValues[19]));
            decimal ScontoORicarica5 = ((decimal)(inValues[20]));
            decimal ScontoORicarica6 = ((decimal)(inValues[21]));
            string IVATestata_Codice = ((string)(inValues[22]));
            string ModalitaPagamento_Codice = ((string)(inValues[23]));
            string VettoreDoc_CodiceInterno = ((string)(inValues[24]));
            string Trasporto_Codice = ((string)(inValues[25]));
            string GiroDiConsegna = ((string)(inValues[26]));
            string notaTesRig = ((string)(inValues[27]));
            int idOrdXCli = ((int)(inValues[28]));
            // A nullable DateTime boxes to null when it has no value, and casting that null back
            // gives an empty Nullable rather than an exception, so a missing customer document
            // date passes through.
            System.Nullable<System.DateTime> DataDocumentoXCliente = ((System.Nullable<System.DateTime>)(inValues[29]));
            string suffissoOrdXCli = ((string)(inValues[30]));
            string notaEstesa = ((string)(inValues[31]));
            string notaDoc = ((string)(inValues[32]));
            System.DateTime DataRegistrazione = ((System.DateTime)(inValues[33]));
            System.DateTime DataPrezzatura = ((System.DateTime)(inValues[34]));
            System.DateTime DataConsegna = ((System.DateTime)(inValues[35]));
            string ContrattoApplicato = ((string)(inValues[36]));
            string CodiceAnomaliaDocumento = ((string)(inValues[37]));
            string DescrizioneAnomaliaDocumento = ((string)(inValues[38]));
            decimal AmmontareSpeseDiTrasporto = ((decimal)(inValues[39]));
            // Three row arrays follow at 40, 41 and 42; each is cast as a whole array, so a null
            // or empty array is forwarded as it is.
            Login.BraneLio.Entity.RigaOrdine[] aro = ((Login.BraneLio.Entity.RigaOrdine[])(inValues[40]));
            Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda = ((Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[])(inValues[41]));
            Login.BraneLio.Entity.RigaNuovoArticolo[] arna = ((Login.BraneLio.Entity.RigaNuovoArticolo[])(inValues[42]));
            int IdElaborazioneBMS = ((int)(inValues[43]));
            string CodiceModalitaPagamentoEsterno = ((string)(inValues[44]));
            string CodiceTransazionePagamento = ((string)(inValues[45]));
            string IsTransazionePagamentoAvvenuta = ((string)(inValues[46]));
            string CanaleDiProvenienza = ((string)(inValues[47]));
            string NotaDiPagamento = ((string)(inValues[48]));
            // Casting this to the interface is needed because BeginCreaDocumentoBMS6 is
            // implemented explicitly and cannot be called by name on the class; callback and
            // asyncState come from InvokeAsync and must be passed through for the end delegate to
            // run.
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginCreaDocumentoBMS6(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, CodiceModalitaPagamentoEsterno, CodiceTransazionePagamento, IsTransazionePagamentoAvvenuta, CanaleDiProvenienza, NotaDiPagamento, callback, asyncState);
        }
        
        /// <summary>
        /// End delegate: InvokeAsync calls this once the Begin call signals completion, and any
        /// exception thrown by the End call is caught there and reported as the Error of the
        /// completion args instead of Results.
        /// </summary>
        private object[] OnEndCreaDocumentoBMS6(System.IAsyncResult result)
        {
            Login.BraneLio.Entity.EsitoInoltro retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndCreaDocumentoBMS6(result);
            // The one-element array becomes Results on the InvokeAsyncCompletedEventArgs that
            // OnCreaDocumentoBMS6Completed receives.
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback, run through the SendOrPostCallback that InvokeAsync posts to the
        /// synchronization context captured when the Async method was called, so handlers run on
        /// the caller's context (for example a UI thread) when one exists.
        /// </summary>
        private void OnCreaDocumentoBMS6Completed(object state)
        {
            // With no subscriber the result, including any error, is dropped; nothing else in this
            // method reports it.
            if ((this.CreaDocumentoBMS6Completed != null))
            {
                // state is always the InvokeAsyncCompletedEventArgs built by ClientBase, so this
                // cast only depends on the callback being used through InvokeAsync.
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Error, Cancelled and UserState are copied across unchanged; handlers should
                // check Error before reading the result, because Results is not filled in when the
                // call failed.
                this.CreaDocumentoBMS6Completed(this, new CreaDocumentoBMS6CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that starts the call with a null userState, so handlers cannot tell
        /// apart several calls made this way.
        /// </summary>
        public void CreaDocumentoBMS6Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta, string CanaleDiProvenienza, string NotaDiPagamento) {
            this.CreaDocumentoBMS6Async(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, CodiceModalitaPagamentoEsterno, CodiceTransazionePagamento, IsTransazionePagamentoAvvenuta, CanaleDiProvenienza, NotaDiPagamento, null);
        }
        
        /// <summary>
        /// Starts the document-creation call without blocking; the outcome arrives only through
        /// CreaDocumentoBMS6Completed.
        /// </summary>
        public void CreaDocumentoBMS6Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta, string CanaleDiProvenienza, string NotaDiPagamento, object userState) {
            // Each of the three delegates is created on first use and stored in a field, so later
            // calls reuse the same instances instead of allocating new ones.
            if ((this.onBeginCreaDocumentoBMS6Delegate == null)) {
                this.onBeginCreaDocumentoBMS6Delegate = new BeginOperationDelegate(this.OnBeginCreaDocumentoBMS6);
            }
            if ((this.onEndCreaDocumentoBMS6Delegate == null)) {
                this.onEndCreaDocumentoBMS6Delegate = new EndOperationDelegate(this.OnEndCreaDocumentoBMS6);
            }
            // The completion callback is wrapped as a SendOrPostCallback because InvokeAsync posts
            // it to the captured context rather than calling it directly.
            if ((this.onCreaDocumentoBMS6CompletedDelegate == null)) {
                this.onCreaDocumentoBMS6CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreaDocumentoBMS6Completed);
            }
            // The element order of this array is the contract with OnBeginCreaDocumentoBMS6;
            // adding or moving a parameter means changing both places together, and userState
            // travels separately to reach the event args as UserState.
            base.InvokeAsync(this.onBeginCreaDocumentoBMS6Delegate, new object[] {
                        CurrentUser,
                        to,
                        CausaleDocumento,
                        AnnoDocumento,
                        NumeroDocumento,
                        CodiceInternoCliente,
                        CodiceIndirizzo,
                        TipoMagazzino,
                        CodiceMagazzino,
                        CodiceValuta,
                        ListinoBase_Tipo,
                        ListinoBase_Codice,
                        ListinoPersonalizzato_Tipo,
                        ListinoPersonalizzato_Codice,
                        ListinoPromozionale_Tipo,
                        ListinoPromozionale_Codice,
                        ScontoORicarica1,
                        ScontoORicarica2,
                        ScontoORicarica3,
                        ScontoORicarica4,
                        ScontoORicarica5,
                        ScontoORicarica6,
                        IVATestata_Codice,
                        ModalitaPagamento_Codice,
                        VettoreDoc_CodiceInterno,
                        Trasporto_Codice,
                        GiroDiConsegna,
                        notaTesRig,
                        idOrdXCli,
                        DataDocumentoXCliente,
                        suffissoOrdXCli,
                        notaEstesa,
                        notaDoc,
                        DataRegistrazione,
                        DataPrezzatura,
                        DataConsegna,
                        ContrattoApplicato,
                        CodiceAnomaliaDocumento,
                        DescrizioneAnomaliaDocumento,
                        AmmontareSpeseDiTrasporto,
                        aro,
                        arda,
                        arna,
                        IdElaborazioneBMS,
                        CodiceModalitaPagamentoEsterno,
                        CodiceTransazionePagamento,
                        IsTransazionePagamentoAvvenuta,
                        CanaleDiProvenienza,
                        NotaDiPagamento}, this.onEndCreaDocumentoBMS6Delegate, this.onCreaDocumentoBMS6CompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface Begin for the version query; it adds nothing of its own and forwards
        /// the user and the async callback to the channel proxy held by the base class.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginGetVersioneServiceWindows(Login.BraneLio.Entity.Utente CurrentUser, System.AsyncCallback callback, object asyncState) {
            // base.Channel is the channel object that ClientBase creates, so the actual request is
            // sent here.
            return base.Channel.BeginGetVersioneServiceWindows(CurrentUser, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the version query; the string comes straight from the channel, and a fault or
        /// communication error from the call is raised here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string Login.BraneLio.ClientService.MyMB.IMyMBService.EndGetVersioneServiceWindows(System.IAsyncResult result) {
            return base.Channel.EndGetVersioneServiceWindows(result);
        }
        
        /// <summary>
        /// Only slot 0 is read, matching the one-element array built in
        /// GetVersioneServiceWindowsAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetVersioneServiceWindows(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            Login.BraneLio.Entity.Utente CurrentUser = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            // The interface cast reaches the explicit implementation above, which in turn calls
            // the channel, so this path and a direct interface call send the same request.
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginGetVersioneServiceWindows(CurrentUser, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the version string for InvokeAsync; a null string from the service is wrapped as a
        /// null element, not turned into an error.
        /// </summary>
        private object[] OnEndGetVersioneServiceWindows(System.IAsyncResult result)
        {
            string retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndGetVersioneServiceWindows(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetVersioneServiceWindowsCompleted with the posted results when a handler is
        /// attached; otherwise the result is discarded.
        /// </summary>
        private void OnGetVersioneServiceWindowsCompleted(object state)
        {
            if ((this.GetVersioneServiceWindowsCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetVersioneServiceWindowsCompleted(this, new GetVersioneServiceWindowsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the version query with a null userState.
        /// </summary>
        public void GetVersioneServiceWindowsAsync(Login.BraneLio.Entity.Utente CurrentUser) {
            this.GetVersioneServiceWindowsAsync(CurrentUser, null);
        }
        
        /// <summary>
        /// Same lazy-delegate and InvokeAsync pattern as the document call, with a single packed
        /// argument.
        /// </summary>
        public void GetVersioneServiceWindowsAsync(Login.BraneLio.Entity.Utente CurrentUser, object userState) {
            if ((this.onBeginGetVersioneServiceWindowsDelegate == null)) {
                this.onBeginGetVersioneServiceWindowsDelegate = new BeginOperationDelegate(this.OnBeginGetVersioneServiceWindows);
            }
            if ((this.onEndGetVersioneServiceWindowsDelegate == null)) {
                this.onEndGetVersioneServiceWindowsDelegate = new EndOperationDelegate(this.OnEndGetVersioneServiceWindows);
            }
            if ((this.onGetVersioneServiceWindowsCompletedDelegate == null)) {
                this.onGetVersioneServiceWindowsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetVersioneServiceWindowsCompleted);
            }
            // The array holds only the user, and its position 0 is the index read back in
            // OnBeginGetVersioneServiceWindows.
            base.InvokeAsync(this.onBeginGetVersioneServiceWindowsDelegate, new object[] {
                        CurrentUser}, this.onEndGetVersioneServiceWindowsDelegate, this.onGetVersioneServiceWindowsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for the query on an interrupted submission, identified by the processing
        /// id.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginGetStatoInoltroInterrotto(Login.BraneLio.Entity.Utente utente, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetStatoInoltroInterrotto(utente, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the submission result object the channel produced for the given processing id.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro Login.BraneLio.ClientService.MyMB.IMyMBService.EndGetStatoInoltroInterrotto(System.IAsyncResult result) {
            return base.Channel.EndGetStatoInoltroInterrotto(result);
        }
        
        /// <summary>
        /// Begin delegate for the interrupted-submission query; the array carries the user at 0 and
        /// the id at 1.
        /// </summary>
        private System.IAsyncResult OnBeginGetStatoInoltroInterrotto(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            Login.BraneLio.Entity.Utente utente = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            // The id is unboxed from slot 1 and must be a boxed int; any other numeric type there
            // would throw.
            int IdElaborazioneBMS = ((int)(inValues[1]));
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginGetStatoInoltroInterrotto(utente, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// The returned result is the same entity type the document-creation call returns, wrapped
        /// here as the single Results element.
        /// </summary>
        private object[] OnEndGetStatoInoltroInterrotto(System.IAsyncResult result)
        {
            Login.BraneLio.Entity.EsitoInoltro retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndGetStatoInoltroInterrotto(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetStatoInoltroInterrottoCompleted on the captured context when a handler is
        /// attached.
        /// </summary>
        private void OnGetStatoInoltroInterrottoCompleted(object state)
        {
            if ((this.GetStatoInoltroInterrottoCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetStatoInoltroInterrottoCompleted(this, new GetStatoInoltroInterrottoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetStatoInoltroInterrottoAsync(Login.BraneLio.Entity.Utente utente, int IdElaborazioneBMS) {
            this.GetStatoInoltroInterrottoAsync(utente, IdElaborazioneBMS, null);
        }
        
        /// <summary>
        /// Starts the interrupted-submission query; the result comes only through
        /// GetStatoInoltroInterrottoCompleted.
        /// </summary>
        public void GetStatoInoltroInterrottoAsync(Login.BraneLio.Entity.Utente utente, int IdElaborazioneBMS, object userState) {
            if ((this.onBeginGetStatoInoltroInterrottoDelegate == null)) {
                this.onBeginGetStatoInoltroInterrottoDelegate = new BeginOperationDelegate(this.OnBeginGetStatoInoltroInterrotto);
            }
            if ((this.onEndGetStatoInoltroInterrottoDelegate == null)) {
                this.onEndGetStatoInoltroInterrottoDelegate = new EndOperationDelegate(this.OnEndGetStatoInoltroInterrotto);
            }
            if ((this.onGetStatoInoltroInterrottoCompletedDelegate == null)) {
                this.onGetStatoInoltroInterrottoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetStatoInoltroInterrottoCompleted);
            }
            // Packs user then id; that order must match the indices read in
            // OnBeginGetStatoInoltroInterrotto.
            base.InvokeAsync(this.onBeginGetStatoInoltroInterrottoDelegate, new object[] {
                        utente,
                        IdElaborazioneBMS}, this.onEndGetStatoInoltroInterrottoDelegate, this.onGetStatoInoltroInterrottoCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for the login-status query, forwarding the device id, user code and
        /// password as given.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginGetSituazioneLogin(string UDID, string CodiceUtente, string Password, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSituazioneLogin(UDID, CodiceUtente, Password, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the login status object produced by the channel for this call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.StatoLogin Login.BraneLio.ClientService.MyMB.IMyMBService.EndGetSituazioneLogin(System.IAsyncResult result) {
            return base.Channel.EndGetSituazioneLogin(result);
        }
        
        /// <summary>
        /// Begin delegate for the login-status query; three string slots, 0 to 2, in the order
        /// packed by GetSituazioneLoginAsync.
        /// </summary>
        private System.IAsyncResult OnBeginGetSituazioneLogin(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string UDID = ((string)(inValues[0]));
            string CodiceUtente = ((string)(inValues[1]));
            // Because all three slots are strings, a mismatch between packing and unpacking order
            // would not throw and would send the password in another field, so keep both lists in
            // step.
            string Password = ((string)(inValues[2]));
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginGetSituazioneLogin(UDID, CodiceUtente, Password, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the login status as the single Results element.
        /// </summary>
        private object[] OnEndGetSituazioneLogin(System.IAsyncResult result)
        {
            Login.BraneLio.Entity.StatoLogin retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndGetSituazioneLogin(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetSituazioneLoginCompleted when a handler is attached; failures reach the
        /// handler as Error.
        /// </summary>
        private void OnGetSituazioneLoginCompleted(object state)
        {
            if ((this.GetSituazioneLoginCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetSituazioneLoginCompleted(this, new GetSituazioneLoginCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetSituazioneLoginAsync(string UDID, string CodiceUtente, string Password) {
            this.GetSituazioneLoginAsync(UDID, CodiceUtente, Password, null);
        }
        
        /// <summary>
        /// Starts the login-status query without blocking.
        /// </summary>
        public void GetSituazioneLoginAsync(string UDID, string CodiceUtente, string Password, object userState) {
            if ((this.onBeginGetSituazioneLoginDelegate == null)) {
                this.onBeginGetSituazioneLoginDelegate = new BeginOperationDelegate(this.OnBeginGetSituazioneLogin);
            }
            if ((this.onEndGetSituazioneLoginDelegate == null)) {
                this.onEndGetSituazioneLoginDelegate = new EndOperationDelegate(this.OnEndGetSituazioneLogin);
            }
            if ((this.onGetSituazioneLoginCompletedDelegate == null)) {
                this.onGetSituazioneLoginCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSituazioneLoginCompleted);
            }
            // Packs device id, user code and password in that order for OnBeginGetSituazioneLogin.
            base.InvokeAsync(this.onBeginGetSituazioneLoginDelegate, new object[] {
                        UDID,
                        CodiceUtente,
                        Password}, this.onEndGetSituazioneLoginDelegate, this.onGetSituazioneLoginCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for the login-status query that also takes the two instance-related
        /// strings, forwarded unchanged with the other arguments.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginGetSituazioneLoginByIstanza(string UDID, string CodInst, string csoci, string CodiceUtente, string Password, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetSituazioneLoginByIstanza(UDID, CodInst, csoci, CodiceUtente, Password, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the same status type as the simpler login query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.StatoLogin Login.BraneLio.ClientService.MyMB.IMyMBService.EndGetSituazioneLoginByIstanza(System.IAsyncResult result) {
            return base.Channel.EndGetSituazioneLoginByIstanza(result);
        }
        
        /// <summary>
        /// Begin delegate: five string slots 0 to 4, where the two extra values sit between the
        /// device id and the user code, unlike the three-value login query.
        /// </summary>
        private System.IAsyncResult OnBeginGetSituazioneLoginByIstanza(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            string UDID = ((string)(inValues[0]));
            string CodInst = ((string)(inValues[1]));
            string csoci = ((string)(inValues[2]));
            string CodiceUtente = ((string)(inValues[3]));
            string Password = ((string)(inValues[4]));
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginGetSituazioneLoginByIstanza(UDID, CodInst, csoci, CodiceUtente, Password, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the status as the single Results element.
        /// </summary>
        private object[] OnEndGetSituazioneLoginByIstanza(System.IAsyncResult result)
        {
            Login.BraneLio.Entity.StatoLogin retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndGetSituazioneLoginByIstanza(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetSituazioneLoginByIstanzaCompleted when a handler is attached.
        /// </summary>
        private void OnGetSituazioneLoginByIstanzaCompleted(object state)
        {
            if ((this.GetSituazioneLoginByIstanzaCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetSituazioneLoginByIstanzaCompleted(this, new GetSituazioneLoginByIstanzaCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetSituazioneLoginByIstanzaAsync(string UDID, string CodInst, string csoci, string CodiceUtente, string Password) {
            this.GetSituazioneLoginByIstanzaAsync(UDID, CodInst, csoci, CodiceUtente, Password, null);
        }
        
        /// <summary>
        /// Starts the instance-specific login query; it uses its own three delegate fields,
        /// separate from those of GetSituazioneLoginAsync.
        /// </summary>
        public void GetSituazioneLoginByIstanzaAsync(string UDID, string CodInst, string csoci, string CodiceUtente, string Password, object userState) {
            if ((this.onBeginGetSituazioneLoginByIstanzaDelegate == null)) {
                this.onBeginGetSituazioneLoginByIstanzaDelegate = new BeginOperationDelegate(this.OnBeginGetSituazioneLoginByIstanza);
            }
            if ((this.onEndGetSituazioneLoginByIstanzaDelegate == null)) {
                this.onEndGetSituazioneLoginByIstanzaDelegate = new EndOperationDelegate(this.OnEndGetSituazioneLoginByIstanza);
            }
            if ((this.onGetSituazioneLoginByIstanzaCompletedDelegate == null)) {
                this.onGetSituazioneLoginByIstanzaCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetSituazioneLoginByIstanzaCompleted);
            }
            // Packs the five strings in the order the begin delegate reads them back.
            base.InvokeAsync(this.onBeginGetSituazioneLoginByIstanzaDelegate, new object[] {
                        UDID,
                        CodInst,
                        csoci,
                        CodiceUtente,
                        Password}, this.onEndGetSituazioneLoginByIstanzaDelegate, this.onGetSituazioneLoginByIstanzaCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for the file-list query, forwarding the user and the startUp flag.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginGetListFiles(Login.BraneLio.Entity.Utente utente, bool startUp, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetListFiles(utente, startUp, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the string array of names from the channel; a null or empty array is passed on
        /// as received.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        string[] Login.BraneLio.ClientService.MyMB.IMyMBService.EndGetListFiles(System.IAsyncResult result) {
            return base.Channel.EndGetListFiles(result);
        }
        
        /// <summary>
        /// Begin delegate for the file-list query: user at 0, flag at 1.
        /// </summary>
        private System.IAsyncResult OnBeginGetListFiles(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            Login.BraneLio.Entity.Utente utente = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            // The flag is unboxed from slot 1 and must be a boxed bool.
            bool startUp = ((bool)(inValues[1]));
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginGetListFiles(utente, startUp, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string array as one element, so Results holds a single array rather than one
        /// entry per name.
        /// </summary>
        private object[] OnEndGetListFiles(System.IAsyncResult result)
        {
            string[] retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndGetListFiles(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises GetListFilesCompleted when a handler is attached.
        /// </summary>
        private void OnGetListFilesCompleted(object state)
        {
            if ((this.GetListFilesCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetListFilesCompleted(this, new GetListFilesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void GetListFilesAsync(Login.BraneLio.Entity.Utente utente, bool startUp) {
            this.GetListFilesAsync(utente, startUp, null);
        }
        
        /// <summary>
        /// Starts the file-list query; the list arrives only through GetListFilesCompleted.
        /// </summary>
        public void GetListFilesAsync(Login.BraneLio.Entity.Utente utente, bool startUp, object userState) {
            if ((this.onBeginGetListFilesDelegate == null)) {
                this.onBeginGetListFilesDelegate = new BeginOperationDelegate(this.OnBeginGetListFiles);
            }
            if ((this.onEndGetListFilesDelegate == null)) {
                this.onEndGetListFilesDelegate = new EndOperationDelegate(this.OnEndGetListFiles);
            }
            if ((this.onGetListFilesCompletedDelegate == null)) {
                this.onGetListFilesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetListFilesCompleted);
            }
            // Packs user then flag, matching OnBeginGetListFiles.
            base.InvokeAsync(this.onBeginGetListFilesDelegate, new object[] {
                        utente,
                        startUp}, this.onEndGetListFilesDelegate, this.onGetListFilesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for downloading a file as bytes, forwarding the user and the requested
        /// name.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginDownloadFileDB(Login.BraneLio.Entity.Utente utente, string fileRequest, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDownloadFileDB(utente, fileRequest, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the whole file content as one byte array, so the full content is held in memory
        /// at once.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] Login.BraneLio.ClientService.MyMB.IMyMBService.EndDownloadFileDB(System.IAsyncResult result) {
            return base.Channel.EndDownloadFileDB(result);
        }
        
        /// <summary>
        /// Begin delegate for the download: user at 0, requested file name at 1.
        /// </summary>
        private System.IAsyncResult OnBeginDownloadFileDB(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            Login.BraneLio.Entity.Utente utente = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            string fileRequest = ((string)(inValues[1]));
            return ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).BeginDownloadFileDB(utente, fileRequest, callback, asyncState);
        }
        
        /// <summary>
        /// End delegate for the download.
        /// </summary>
        private object[] OnEndDownloadFileDB(System.IAsyncResult result)
        {
            // The complete byte array is read here before completion is posted, so handlers
            // receive it whole.
            byte[] retVal = ((Login.BraneLio.ClientService.MyMB.IMyMBService)(this)).EndDownloadFileDB(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises DownloadFileDBCompleted when a handler is attached; otherwise the downloaded
        /// bytes are discarded.
        /// </summary>
        private void OnDownloadFileDBCompleted(object state)
        {
            if ((this.DownloadFileDBCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.DownloadFileDBCompleted(this, new DownloadFileDBCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void DownloadFileDBAsync(Login.BraneLio.Entity.Utente utente, string fileRequest) {
            this.DownloadFileDBAsync(utente, fileRequest, null);
        }
        
        /// <summary>
        /// Starts the download without blocking, with the same cached-delegate pattern as the other
        /// operations.
        /// </summary>
        public void DownloadFileDBAsync(Login.BraneLio.Entity.Utente utente, string fileRequest, object userState) {
            if ((this.onBeginDownloadFileDBDelegate == null)) {
                this.onBeginDownloadFileDBDelegate = new BeginOperationDelegate(this.OnBeginDownloadFileDB);
            }
            if ((this.onEndDownloadFileDBDelegate == null)) {
                this.onEndDownloadFileDBDelegate = new EndOperationDelegate(this.OnEndDownloadFileDB);
            }
            if ((this.onDownloadFileDBCompletedDelegate == null)) {
                this.onDownloadFileDBCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDownloadFileDBCompleted);
            }
            // Packs user then file name, matching OnBeginDownloadFileDB.
            base.InvokeAsync(this.onBeginDownloadFileDBDelegate, new object[] {
                        utente,
                        fileRequest}, this.onEndDownloadFileDBDelegate, this.onDownloadFileDBCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for downloading the logo bytes; it forwards only the user and the async
        /// callback to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginDownloadLogo(Login.BraneLio.Entity.Utente CurrentUser, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDownloadLogo(CurrentUser, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the logo download and returns the channel's byte array; a service fault or
        /// communication error from the call is raised here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        byte[] Login.BraneLio.ClientService.MyMB.IMyMBService.EndDownloadLogo(System.IAsyncResult result) {
            return base.Channel.EndDownloadLogo(result);
        }
    }
}
