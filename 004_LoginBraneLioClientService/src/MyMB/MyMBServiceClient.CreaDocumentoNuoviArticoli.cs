/*
 * Exposes three document-creation operations of the MyMB service as event-based asynchronous calls
 * on the WCF client proxy, built on the Begin/End pair of the service contract. A public ...Async
 * method packs its arguments into an object array and passes it to ClientBase.InvokeAsync along
 * with three cached delegates. InvokeAsync calls the matching OnBegin... method, which unpacks the
 * array by position and calls the explicit Begin... implementation that forwards to the channel.
 * When the call finishes, OnEnd... wraps the EsitoInoltro returned by End... in a one-element
 * array, and On...Completed raises the public Completed event with it. For each operation, the
 * array positions must stay identical between the packing method and the OnBegin method that
 * unpacks them.
 */
namespace Login.BraneLio.ClientService.MyMB {
    using System.ServiceModel;

    public partial class MyMBServiceClient : System.ServiceModel.ClientBase<IMyMBService>, IMyMBService {
        /// <summary>
        /// Convenience overload for the variant without new-article rows. It takes no userState and
        /// delegates to the full overload with null, so the Completed handler receives a null
        /// UserState and cannot tell overlapping calls apart by state.
        /// </summary>
        public void CreaDocumentoBMS2Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, int IdElaborazioneBMS) {
            this.CreaDocumentoBMS2Async(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, aro, arda, IdElaborazioneBMS, null);
        }
        
        /// <summary>
        /// Starts the BMS2 operation without blocking: it returns once the request is queued, and
        /// the outcome arrives later through the delegates prepared here. Unlike the two operations
        /// below, it carries no RigaNuovoArticolo array, so the packed array has 36 slots, ending
        /// with IdElaborazioneBMS at index 35.
        /// </summary>
        public void CreaDocumentoBMS2Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, int IdElaborazioneBMS, object userState) {
            // Each of the three delegates is built on first use and stored in a field of this
            // client, so later calls on the same instance reuse the same delegate objects instead
            // of allocating new ones.
            if ((this.onBeginCreaDocumentoBMS2Delegate == null)) {
                this.onBeginCreaDocumentoBMS2Delegate = new System.ServiceModel.ClientBase<IMyMBService>.BeginOperationDelegate(this.OnBeginCreaDocumentoBMS2);
            }
            if ((this.onEndCreaDocumentoBMS2Delegate == null)) {
                this.onEndCreaDocumentoBMS2Delegate = new System.ServiceModel.ClientBase<IMyMBService>.EndOperationDelegate(this.OnEndCreaDocumentoBMS2);
            }
            // The completion callback is a SendOrPostCallback because InvokeAsync posts it through
            // the synchronization context captured at call time; on a UI thread, this lets
            // handlers touch controls directly.
            if ((this.onCreaDocumentoBMS2CompletedDelegate == null)) {
                this.onCreaDocumentoBMS2CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreaDocumentoBMS2Completed);
            }
            // InvokeAsync runs the begin delegate with this array, runs the end delegate when the
            // channel signals completion, and then posts the completion delegate with the results,
            // error, cancellation flag and userState. The order of values in this array is the
            // contract with the begin method that unpacks it by index.
            base.InvokeAsync(this.onBeginCreaDocumentoBMS2Delegate, new object[] {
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
                        aro,
                        arda,
                        IdElaborazioneBMS}, this.onEndCreaDocumentoBMS2Delegate, this.onCreaDocumentoBMS2CompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit implementation of the contract's Begin method, reachable only through an
        /// IMyMBService reference. The attribute marks it as advanced so editors may hide it from
        /// member lists, which points callers to the event-based ...Async method instead.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginCreaDocumentoBMSconNuoviArticoli(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState) {
            // Forwards every argument unchanged to the channel proxy exposed by ClientBase, which
            // sends the request. The callback and asyncState are passed through so the channel can
            // signal completion back to whoever started the call.
            return base.Channel.BeginCreaDocumentoBMSconNuoviArticoli(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, aro, arda, arna, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// Pairs with the Begin method above: result must be the IAsyncResult that Begin returned
        /// for this same operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro Login.BraneLio.ClientService.MyMB.IMyMBService.EndCreaDocumentoBMSconNuoviArticoli(System.IAsyncResult result) {
            // Waits for the reply if it has not arrived yet, and rethrows on this thread any fault
            // or communication error raised while the call ran.
            return base.Channel.EndCreaDocumentoBMSconNuoviArticoli(result);
        }
        
        /// <summary>
        /// Begin adapter handed to InvokeAsync. It receives the object array packed by
        /// CreaDocumentoBMSconNuoviArticoliAsync and restores each typed argument from its fixed
        /// position: 37 values, from index 0 to 36.
        /// </summary>
        private System.IAsyncResult OnBeginCreaDocumentoBMSconNuoviArticoli(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Reference-typed slots are cast, so a null slot simply becomes a null argument; only
            // a value of the wrong type would make the cast throw.
            Login.BraneLio.Entity.Utente CurrentUser = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            Login.BraneLio.Entity.TestataOrdine to = ((Login.BraneLio.Entity.TestataOrdine)(inValues[1]));
            string CausaleDocumento = ((string)(inValues[2]));
            // Value-typed slots are unboxed, which requires exactly a boxed int here. Because the
            // packing method boxes a typed int parameter at the same index, this holds as long as
            // the two index orders match.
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
            // The six discount-or-surcharge values travel as decimal and are unboxed in order from
            // slots 16 to 21. Swapping two positions here would silently exchange their values
            // rather than fail, since the types agree.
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
            // Unboxing into Nullable<DateTime> turns a null slot into a null date instead of
            // throwing, which matches the nullable parameter of the Async method.
            System.Nullable<System.DateTime> DataDocumentoXCliente = ((System.Nullable<System.DateTime>)(inValues[29]));
            string suffissoOrdXCli = ((string)(inValues[30]));
            string notaEstesa = ((string)(inValues[31]));
            string notaDoc = ((string)(inValues[32]));
            Login.BraneLio.Entity.RigaOrdine[] aro = ((Login.BraneLio.Entity.RigaOrdine[])(inValues[33]));
            Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda = ((Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[])(inValues[34]));
            // The array of new-article rows at index 35 is what distinguishes this operation from
            // the BMS2 one, which has no such slot. IdElaborazioneBMS therefore sits one position
            // later, at 36.
            Login.BraneLio.Entity.RigaNuovoArticolo[] arna = ((Login.BraneLio.Entity.RigaNuovoArticolo[])(inValues[35]));
            int IdElaborazioneBMS = ((int)(inValues[36]));
            // Calls through the interface cast because Begin is implemented explicitly and has no
            // public name on the class itself. The callback and asyncState supplied by InvokeAsync
            // are passed on untouched so completion is routed back to it.
            return ((IMyMBService)(this)).BeginCreaDocumentoBMSconNuoviArticoli(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, aro, arda, arna, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// End adapter used by InvokeAsync once the call completes. It fetches the EsitoInoltro and
        /// returns it as the single element of an object array, which becomes Results in the
        /// completion arguments.
        /// </summary>
        private object[] OnEndCreaDocumentoBMSconNuoviArticoli(System.IAsyncResult result) {
            // If End throws, no array is returned; InvokeAsync then reports the exception as the
            // Error of the completion instead of letting it escape.
            Login.BraneLio.Entity.EsitoInoltro retVal = ((IMyMBService)(this)).EndCreaDocumentoBMSconNuoviArticoli(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback posted by InvokeAsync. The state parameter is the
        /// InvokeAsyncCompletedEventArgs that InvokeAsync built, carrying Results, Error, Cancelled
        /// and UserState.
        /// </summary>
        private void OnCreaDocumentoBMSconNuoviArticoliCompleted(object state) {
            // With no subscriber the outcome is discarded, including any error, so a caller that
            // needs the EsitoInoltro must attach to the event before starting the call.
            if ((this.CreaDocumentoBMSconNuoviArticoliCompleted != null)) {
                System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs)(state));
                // Results, error, cancellation flag and user state are copied into the
                // operation-specific event arguments, and the client itself is passed as sender.
                this.CreaDocumentoBMSconNuoviArticoliCompleted(this, new CreaDocumentoBMSconNuoviArticoliCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState that passes null on to the full overload; handlers then see a
        /// null UserState for every call made through it.
        /// </summary>
        public void CreaDocumentoBMSconNuoviArticoliAsync(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS) {
            this.CreaDocumentoBMSconNuoviArticoliAsync(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, aro, arda, arna, IdElaborazioneBMS, null);
        }
        
        /// <summary>
        /// Event-based entry point for creating a document together with new-article rows. It
        /// returns right after queuing the call and reports the EsitoInoltro through
        /// CreaDocumentoBMSconNuoviArticoliCompleted.
        /// </summary>
        public void CreaDocumentoBMSconNuoviArticoliAsync(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, object userState) {
            // Same lazy setup as in the BMS2 overload: each delegate is created once per client
            // instance and bound to this operation's OnBegin, OnEnd and Completed adapters.
            if ((this.onBeginCreaDocumentoBMSconNuoviArticoliDelegate == null)) {
                this.onBeginCreaDocumentoBMSconNuoviArticoliDelegate = new System.ServiceModel.ClientBase<IMyMBService>.BeginOperationDelegate(this.OnBeginCreaDocumentoBMSconNuoviArticoli);
            }
            if ((this.onEndCreaDocumentoBMSconNuoviArticoliDelegate == null)) {
                this.onEndCreaDocumentoBMSconNuoviArticoliDelegate = new System.ServiceModel.ClientBase<IMyMBService>.EndOperationDelegate(this.OnEndCreaDocumentoBMSconNuoviArticoli);
            }
            if ((this.onCreaDocumentoBMSconNuoviArticoliCompletedDelegate == null)) {
                this.onCreaDocumentoBMSconNuoviArticoliCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreaDocumentoBMSconNuoviArticoliCompleted);
            }
            // Argument order here must match the indices read in
            // OnBeginCreaDocumentoBMSconNuoviArticoli. Inserting a parameter means shifting every
            // later index there; for example, inserting one before IdElaborazioneBMS moves it from
            // 36 to 37.
            base.InvokeAsync(this.onBeginCreaDocumentoBMSconNuoviArticoliDelegate, new object[] {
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
                        aro,
                        arda,
                        arna,
                        IdElaborazioneBMS}, this.onEndCreaDocumentoBMSconNuoviArticoliDelegate, this.onCreaDocumentoBMSconNuoviArticoliCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for the third variant. After notaDoc it adds DataRegistrazione,
        /// DataPrezzatura, DataConsegna and ContrattoApplicato, on top of everything the
        /// new-articles variant sends.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult Login.BraneLio.ClientService.MyMB.IMyMBService.BeginCreaDocumentoBMS3(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState) {
            // Forwards unchanged to the channel. The three added dates are plain DateTime, so the
            // caller must supply a value for each, unlike DataDocumentoXCliente, which may be
            // null.
            return base.Channel.BeginCreaDocumentoBMS3(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, aro, arda, arna, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult returned by BeginCreaDocumentoBMS3, not one from another
        /// operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro Login.BraneLio.ClientService.MyMB.IMyMBService.EndCreaDocumentoBMS3(System.IAsyncResult result) {
            return base.Channel.EndCreaDocumentoBMS3(result);
        }
        
        /// <summary>
        /// Unpacks the 41 values packed by CreaDocumentoBMS3Async, at positions 0 to 40. Slots 0 to
        /// 32 follow the same layout as the new-articles variant; the four added fields then occupy
        /// 33 to 36 and push the row arrays and IdElaborazioneBMS four places later.
        /// </summary>
        private System.IAsyncResult OnBeginCreaDocumentoBMS3(object[] inValues, System.AsyncCallback callback, object asyncState) {
            Login.BraneLio.Entity.Utente CurrentUser = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            Login.BraneLio.Entity.TestataOrdine to = ((Login.BraneLio.Entity.TestataOrdine)(inValues[1]));
            string CausaleDocumento = ((string)(inValues[2]));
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
            System.Nullable<System.DateTime> DataDocumentoXCliente = ((System.Nullable<System.DateTime>)(inValues[29]));
            string suffissoOrdXCli = ((string)(inValues[30]));
            string notaEstesa = ((string)(inValues[31]));
            string notaDoc = ((string)(inValues[32]));
            // DataRegistrazione, DataPrezzatura and DataConsegna are non-nullable, so a null in
            // slots 33 to 35 would make the unboxing throw. The typed parameters of the Async
            // method prevent that as long as the positions line up.
            System.DateTime DataRegistrazione = ((System.DateTime)(inValues[33]));
            System.DateTime DataPrezzatura = ((System.DateTime)(inValues[34]));
            System.DateTime DataConsegna = ((System.DateTime)(inValues[35]));
            string ContrattoApplicato = ((string)(inValues[36]));
            // Example of the shift: aro is at index 33 in the new-articles variant but at 37 here,
            // arda moves from 34 to 38, and arna from 35 to 39.
            Login.BraneLio.Entity.RigaOrdine[] aro = ((Login.BraneLio.Entity.RigaOrdine[])(inValues[37]));
            Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda = ((Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[])(inValues[38]));
            Login.BraneLio.Entity.RigaNuovoArticolo[] arna = ((Login.BraneLio.Entity.RigaNuovoArticolo[])(inValues[39]));
            // IdElaborazioneBMS is the last slot, index 40, matching the last element of the array
            // built in CreaDocumentoBMS3Async.
            int IdElaborazioneBMS = ((int)(inValues[40]));
            // Goes through the explicit interface implementation for the same reason as the other
            // variants, handing on the callback and state that InvokeAsync supplied.
            return ((IMyMBService)(this)).BeginCreaDocumentoBMS3(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, aro, arda, arna, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the EsitoInoltro from EndCreaDocumentoBMS3 in a one-element array so it reaches
        /// CreaDocumentoBMS3CompletedEventArgs as Results.
        /// </summary>
        private object[] OnEndCreaDocumentoBMS3(System.IAsyncResult result) {
            Login.BraneLio.Entity.EsitoInoltro retVal = ((IMyMBService)(this)).EndCreaDocumentoBMS3(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises CreaDocumentoBMS3Completed on the synchronization context that InvokeAsync
        /// captured when the call was started.
        /// </summary>
        private void OnCreaDocumentoBMS3Completed(object state) {
            // Skips raising the event when no handler is attached, so the result and any error of
            // that call are lost.
            if ((this.CreaDocumentoBMS3Completed != null)) {
                System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs)(state));
                // Same hand-off as for the other operations: the generic completion arguments are
                // rewrapped in the BMS3-specific type, with the client as sender.
                this.CreaDocumentoBMS3Completed(this, new CreaDocumentoBMS3CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that passes a null userState to the full CreaDocumentoBMS3Async overload.
        /// </summary>
        public void CreaDocumentoBMS3Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS) {
            this.CreaDocumentoBMS3Async(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, aro, arda, arna, IdElaborazioneBMS, null);
        }
        
        /// <summary>
        /// Event-based entry point for the third variant. Like the others, it only queues the call
        /// and reports completion through its own event and delegate fields, without sharing
        /// delegates or events with the other two operations.
        /// </summary>
        public void CreaDocumentoBMS3Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, object userState) {
            // Delegates are cached per instance and bound to OnBeginCreaDocumentoBMS3,
            // OnEndCreaDocumentoBMS3 and OnCreaDocumentoBMS3Completed.
            if ((this.onBeginCreaDocumentoBMS3Delegate == null)) {
                this.onBeginCreaDocumentoBMS3Delegate = new System.ServiceModel.ClientBase<IMyMBService>.BeginOperationDelegate(this.OnBeginCreaDocumentoBMS3);
            }
            if ((this.onEndCreaDocumentoBMS3Delegate == null)) {
                this.onEndCreaDocumentoBMS3Delegate = new System.ServiceModel.ClientBase<IMyMBService>.EndOperationDelegate(this.OnEndCreaDocumentoBMS3);
            }
            if ((this.onCreaDocumentoBMS3CompletedDelegate == null)) {
                this.onCreaDocumentoBMS3CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreaDocumentoBMS3Completed);
            }
            // Packs 41 arguments in the exact order OnBeginCreaDocumentoBMS3 reads them. The four
            // added fields sit between notaDoc and aro, so adding or moving one here requires the
            // same change to every later index there.
            base.InvokeAsync(this.onBeginCreaDocumentoBMS3Delegate, new object[] {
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
                        aro,
                        arda,
                        arna,
                        IdElaborazioneBMS}, this.onEndCreaDocumentoBMS3Delegate, this.onCreaDocumentoBMS3CompletedDelegate, userState);
        }
    }
}
