/*
 * Wraps three versions of a remote document-creation call (BMS4, BMS5, BMS6) for a client. Each
 * call takes a user, an order header, many header fields and three row arrays, and returns an
 * EsitoInoltro. Every version has an explicit Begin/End pair that forwards straight to the
 * channel. BMS4 and BMS5 also get an event-based form: the public Async method packs the arguments
 * into an object array and passes three cached delegates to ClientBase.InvokeAsync. That runs
 * OnBegin to unpack the array and start the call, OnEnd to collect the result, and the Completed
 * handler to raise the event. BMS6 is reached only by casting the client to IMyMBService.
 */
namespace Login.BraneLio.ClientService.MyMB {
    
    
    public partial class MyMBServiceClient : System.ServiceModel.ClientBase<IMyMBService>, IMyMBService {
        
        
        /// <summary>
        /// Explicit interface implementation that starts BMS4 on the channel and returns at once
        /// with an IAsyncResult. The Advanced browsable state hides it from default IntelliSense
        /// listings, which points callers toward the event-based CreaDocumentoBMS4Async instead.
        /// Because the implementation is explicit, code can only call it through an IMyMBService
        /// reference, as OnBeginCreaDocumentoBMS4 does by casting this.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMyMBService.BeginCreaDocumentoBMS4(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState) {
            // All 44 operation arguments go to the channel in declaration order, followed by the
            // APM callback and state. The channel proxy belongs to ClientBase, so it is the one
            // that serializes the arguments and opens the connection if needed.
            return base.Channel.BeginCreaDocumentoBMS4(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a BMS4 call started by BeginCreaDocumentoBMS4 and yields the service's
        /// EsitoInoltro. It must receive the IAsyncResult returned by that same Begin call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro IMyMBService.EndCreaDocumentoBMS4(System.IAsyncResult result) {
            // The channel's End method blocks until the reply arrives if the call has not finished
            // yet. A fault or communication error raised by the service surfaces here as an
            // exception.
            return base.Channel.EndCreaDocumentoBMS4(result);
        }
        
        /// <summary>
        /// Begin half of the event-based pattern. ClientBase.InvokeAsync calls it with the object
        /// array built in CreaDocumentoBMS4Async, and it turns that array back into typed arguments
        /// for the explicit Begin method.
        /// </summary>
        private System.IAsyncResult OnBeginCreaDocumentoBMS4(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Each index must match the position the value had in the array that
            // CreaDocumentoBMS4Async builds. If a value is inserted into that array at position 10
            // without updating these reads, index 16 holds a string instead of ScontoORicarica1,
            // and the cast throws InvalidCastException.
            Login.BraneLio.Entity.Utente CurrentUser = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            Login.BraneLio.Entity.TestataOrdine to = ((Login.BraneLio.Entity.TestataOrdine)(inValues[1]));
            string CausaleDocumento = ((string)(inValues[2]));
            // Casts to int, decimal and DateTime unbox the values, so the boxed type must match
            // exactly. A boxed int read back as decimal, or a null slot, throws instead of
            // converting.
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
            // The six discount-or-surcharge values sit at indices 16 to 21 in order, one after
            // another. They are unboxed as decimal, matching the decimal parameters they were
            // boxed from.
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
            // Here the cast is to a nullable DateTime, so a null slot yields a null date rather
            // than throwing. That is unlike the three plain DateTime reads at indices 33 to 35.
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
            // The three row arrays at indices 40 to 42 are reference casts: a null slot produces a
            // null array without an exception. Whatever the array holds passes on to the channel
            // as-is.
            Login.BraneLio.Entity.RigaOrdine[] aro = ((Login.BraneLio.Entity.RigaOrdine[])(inValues[40]));
            Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda = ((Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[])(inValues[41]));
            Login.BraneLio.Entity.RigaNuovoArticolo[] arna = ((Login.BraneLio.Entity.RigaNuovoArticolo[])(inValues[42]));
            // Index 43 is the last argument for BMS4, so the array built in CreaDocumentoBMS4Async
            // must hold exactly 44 entries (0 to 43).
            int IdElaborazioneBMS = ((int)(inValues[43]));
            // The call goes through the explicit interface method rather than base.Channel
            // directly, so both routes share one forwarding point. The callback and asyncState
            // supplied by InvokeAsync are passed along so that ClientBase can later run
            // OnEndCreaDocumentoBMS4.
            return ((IMyMBService)(this)).BeginCreaDocumentoBMS4(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, callback, asyncState);
        }
        
        /// <summary>
        /// End half of the event-based pattern. InvokeAsync calls it with the IAsyncResult from
        /// OnBeginCreaDocumentoBMS4.
        /// </summary>
        private object[] OnEndCreaDocumentoBMS4(System.IAsyncResult result) {
            // An exception thrown by the End call is not thrown to the caller of
            // CreaDocumentoBMS4Async. InvokeAsync catches it and hands it to the completion
            // handler through the Error property of its event arguments.
            Login.BraneLio.Entity.EsitoInoltro retVal = ((IMyMBService)(this)).EndCreaDocumentoBMS4(result);
            // The single EsitoInoltro goes into a one-element array, because InvokeAsync carries
            // every result as object[]. That array arrives in OnCreaDocumentoBMS4Completed as
            // e.Results.
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion handler posted by InvokeAsync as a SendOrPostCallback. It therefore runs on
        /// the synchronization context that was current when CreaDocumentoBMS4Async was called,
        /// such as a UI thread.
        /// </summary>
        private void OnCreaDocumentoBMS4Completed(object state) {
            // With no subscribers the result, including any error, is dropped silently. A caller
            // must attach to CreaDocumentoBMS4Completed before starting the call to see the
            // outcome.
            if ((this.CreaDocumentoBMS4Completed != null)) {
                // ClientBase always posts its own InvokeAsyncCompletedEventArgs as the state, so
                // this cast matches what InvokeAsync delivers.
                System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState are copied into the typed event
                // arguments. When Error is set, Results comes from a failed End call and holds no
                // reply.
                this.CreaDocumentoBMS4Completed(this, new CreaDocumentoBMS4CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that starts BMS4 without caller state. It forwards every argument
        /// with a null userState, so subscribers see a null UserState for calls started this way.
        /// </summary>
        public void CreaDocumentoBMS4Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS) {
            // The null userState at the end selects the full overload below. All other arguments
            // are forwarded in the same order.
            this.CreaDocumentoBMS4Async(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, null);
        }
        
        /// <summary>
        /// Starts BMS4 asynchronously and returns at once. The outcome arrives through the
        /// CreaDocumentoBMS4Completed event, and userState comes back there as e.UserState so that
        /// a handler can match responses to their calls.
        /// </summary>
        public void CreaDocumentoBMS4Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, object userState) {
            // The begin, end and completion delegates are created only on the first call. Later
            // calls reuse the same instances, so repeated invocations do not build new delegates.
            if ((this.onBeginCreaDocumentoBMS4Delegate == null)) {
                this.onBeginCreaDocumentoBMS4Delegate = new System.ServiceModel.ClientBase<IMyMBService>.BeginOperationDelegate(this.OnBeginCreaDocumentoBMS4);
            }
            // The end delegate points at OnEndCreaDocumentoBMS4, which InvokeAsync calls once the
            // channel reports that the operation has finished.
            if ((this.onEndCreaDocumentoBMS4Delegate == null)) {
                this.onEndCreaDocumentoBMS4Delegate = new System.ServiceModel.ClientBase<IMyMBService>.EndOperationDelegate(this.OnEndCreaDocumentoBMS4);
            }
            // The completion delegate is a SendOrPostCallback because InvokeAsync posts it through
            // the caller's synchronization context rather than calling it directly.
            if ((this.onCreaDocumentoBMS4CompletedDelegate == null)) {
                this.onCreaDocumentoBMS4CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreaDocumentoBMS4Completed);
            }
            // The array order defines the contract with OnBeginCreaDocumentoBMS4: entry n here is
            // read back as inValues[n] there. Value-type arguments are boxed at this point, which
            // is why the unboxing casts must use the same types.
            base.InvokeAsync(this.onBeginCreaDocumentoBMS4Delegate, new object[] {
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
                        IdElaborazioneBMS}, this.onEndCreaDocumentoBMS4Delegate, this.onCreaDocumentoBMS4CompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit Begin for BMS5. It takes BMS4's 44 arguments unchanged, then three payment
        /// strings: an external payment-method code, a transaction code and a transaction-completed
        /// flag. The flag is passed as a string, not a bool.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMyMBService.BeginCreaDocumentoBMS5(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta, System.AsyncCallback callback, object asyncState) {
            // The three payment strings follow IdElaborazioneBMS in the same order as the
            // parameters. The callback and state come last, as in BMS4.
            return base.Channel.BeginCreaDocumentoBMS5(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, CodiceModalitaPagamentoEsterno, CodiceTransazionePagamento, IsTransazionePagamentoAvvenuta, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a BMS5 call and returns its EsitoInoltro. It must receive the IAsyncResult from
        /// BeginCreaDocumentoBMS5, not one from the BMS4 or BMS6 Begin.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro IMyMBService.EndCreaDocumentoBMS5(System.IAsyncResult result) {
            // As with BMS4, this blocks until the reply arrives if needed, and it rethrows any
            // service fault or communication error.
            return base.Channel.EndCreaDocumentoBMS5(result);
        }
        
        /// <summary>
        /// Unpacks the array built in CreaDocumentoBMS5Async. Indices 0 to 43 hold the same values
        /// as in BMS4, so both unpack methods read them at identical positions.
        /// </summary>
        private System.IAsyncResult OnBeginCreaDocumentoBMS5(object[] inValues, System.AsyncCallback callback, object asyncState) {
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
            System.DateTime DataRegistrazione = ((System.DateTime)(inValues[33]));
            System.DateTime DataPrezzatura = ((System.DateTime)(inValues[34]));
            System.DateTime DataConsegna = ((System.DateTime)(inValues[35]));
            string ContrattoApplicato = ((string)(inValues[36]));
            string CodiceAnomaliaDocumento = ((string)(inValues[37]));
            string DescrizioneAnomaliaDocumento = ((string)(inValues[38]));
            decimal AmmontareSpeseDiTrasporto = ((decimal)(inValues[39]));
            Login.BraneLio.Entity.RigaOrdine[] aro = ((Login.BraneLio.Entity.RigaOrdine[])(inValues[40]));
            Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda = ((Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[])(inValues[41]));
            Login.BraneLio.Entity.RigaNuovoArticolo[] arna = ((Login.BraneLio.Entity.RigaNuovoArticolo[])(inValues[42]));
            int IdElaborazioneBMS = ((int)(inValues[43]));
            // Indices 44 to 46 are specific to BMS5 and must match the last three entries of the
            // packed array, which therefore holds 47 values. These are reference casts, so null
            // slots pass through as null strings.
            string CodiceModalitaPagamentoEsterno = ((string)(inValues[44]));
            string CodiceTransazionePagamento = ((string)(inValues[45]));
            // IsTransazionePagamentoAvvenuta is read as a string and forwarded without parsing.
            // Whatever text the caller supplied reaches the service unchanged.
            string IsTransazionePagamentoAvvenuta = ((string)(inValues[46]));
            // Calling through the interface sends BMS5 along the same path as the explicit Begin
            // above. The callback and state from InvokeAsync are passed on so that
            // OnEndCreaDocumentoBMS5 can run afterwards.
            return ((IMyMBService)(this)).BeginCreaDocumentoBMS5(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, CodiceModalitaPagamentoEsterno, CodiceTransazionePagamento, IsTransazionePagamentoAvvenuta, callback, asyncState);
        }
        
        /// <summary>
        /// Collects the BMS5 result for InvokeAsync and wraps it as the single element of the
        /// Results array. Any exception from the End call is captured into Error, as for BMS4.
        /// </summary>
        private object[] OnEndCreaDocumentoBMS5(System.IAsyncResult result) {
            Login.BraneLio.Entity.EsitoInoltro retVal = ((IMyMBService)(this)).EndCreaDocumentoBMS5(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises CreaDocumentoBMS5Completed on the caller's synchronization context. If nobody has
        /// subscribed, the outcome is discarded.
        /// </summary>
        private void OnCreaDocumentoBMS5Completed(object state) {
            if ((this.CreaDocumentoBMS5Completed != null)) {
                System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<IMyMBService>.InvokeAsyncCompletedEventArgs)(state));
                // BMS5 has its own typed event arguments class, so BMS4 and BMS5 completions never
                // mix even when both run on the same client.
                this.CreaDocumentoBMS5Completed(this, new CreaDocumentoBMS5CompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without caller state. It passes null as userState, so completions of calls
        /// started this way cannot be told apart by UserState.
        /// </summary>
        public void CreaDocumentoBMS5Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta) {
            this.CreaDocumentoBMS5Async(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, CodiceModalitaPagamentoEsterno, CodiceTransazionePagamento, IsTransazionePagamentoAvvenuta, null);
        }
        
        /// <summary>
        /// Event-based start for BMS5. Its structure mirrors CreaDocumentoBMS4Async, but it uses
        /// BMS5's own delegate fields, handler methods and 47-entry argument array.
        /// </summary>
        public void CreaDocumentoBMS5Async(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta, object userState) {
            // BMS5 keeps its own lazily created delegates, separate from BMS4's, because each set
            // binds to different OnBegin, OnEnd and Completed methods.
            if ((this.onBeginCreaDocumentoBMS5Delegate == null)) {
                this.onBeginCreaDocumentoBMS5Delegate = new System.ServiceModel.ClientBase<IMyMBService>.BeginOperationDelegate(this.OnBeginCreaDocumentoBMS5);
            }
            if ((this.onEndCreaDocumentoBMS5Delegate == null)) {
                this.onEndCreaDocumentoBMS5Delegate = new System.ServiceModel.ClientBase<IMyMBService>.EndOperationDelegate(this.OnEndCreaDocumentoBMS5);
            }
            if ((this.onCreaDocumentoBMS5CompletedDelegate == null)) {
                this.onCreaDocumentoBMS5CompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCreaDocumentoBMS5Completed);
            }
            // The 47 entries, including the three trailing payment strings, must stay in the exact
            // order OnBeginCreaDocumentoBMS5 reads them back. Adding or moving a value means
            // updating both places.
            base.InvokeAsync(this.onBeginCreaDocumentoBMS5Delegate, new object[] {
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
                        IsTransazionePagamentoAvvenuta}, this.onEndCreaDocumentoBMS5Delegate, this.onCreaDocumentoBMS5CompletedDelegate, userState);
        }

        /// <summary>
        /// Explicit Begin for BMS6. It adds two strings after BMS5's arguments: a channel of origin
        /// and a payment note. No event-based wrapper exists for this version, so callers must cast
        /// the client to IMyMBService and use this APM pair.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IMyMBService.BeginCreaDocumentoBMS6(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta, string CanaleDiProvenienza, string NotaDiPagamento, System.AsyncCallback callback, object asyncState) {
            // CanaleDiProvenienza and NotaDiPagamento follow the three payment strings in
            // parameter order. The callback and state come last.
            return base.Channel.BeginCreaDocumentoBMS6(CurrentUser, to, CausaleDocumento, AnnoDocumento, NumeroDocumento, CodiceInternoCliente, CodiceIndirizzo, TipoMagazzino, CodiceMagazzino, CodiceValuta, ListinoBase_Tipo, ListinoBase_Codice, ListinoPersonalizzato_Tipo, ListinoPersonalizzato_Codice, ListinoPromozionale_Tipo, ListinoPromozionale_Codice, ScontoORicarica1, ScontoORicarica2, ScontoORicarica3, ScontoORicarica4, ScontoORicarica5, ScontoORicarica6, IVATestata_Codice, ModalitaPagamento_Codice, VettoreDoc_CodiceInterno, Trasporto_Codice, GiroDiConsegna, notaTesRig, idOrdXCli, DataDocumentoXCliente, suffissoOrdXCli, notaEstesa, notaDoc, DataRegistrazione, DataPrezzatura, DataConsegna, ContrattoApplicato, CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento, AmmontareSpeseDiTrasporto, aro, arda, arna, IdElaborazioneBMS, CodiceModalitaPagamentoEsterno, CodiceTransazionePagamento, IsTransazionePagamentoAvvenuta, CanaleDiProvenienza, NotaDiPagamento, callback, asyncState);
        }

        /// <summary>
        /// Finishes a BMS6 call and returns its EsitoInoltro. It needs the IAsyncResult from
        /// BeginCreaDocumentoBMS6 and should be called once per Begin.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro IMyMBService.EndCreaDocumentoBMS6(System.IAsyncResult result) {
            // With no event-based wrapper, any fault or communication error from BMS6 is thrown
            // here, straight to the caller of EndCreaDocumentoBMS6, rather than reported through
            // an Error property.
            return base.Channel.EndCreaDocumentoBMS6(result);
        }
    }
}
