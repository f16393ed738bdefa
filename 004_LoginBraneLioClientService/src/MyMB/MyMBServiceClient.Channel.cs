/*
 * Gives callers of the IMyMBService contract three ways to reach its remote operations:
 * event-based ...Async methods, explicit Begin/End pairs, and a nested channel that sends the
 * messages. Each ...Async method packs its arguments into an object array and hands
 * ClientBase.InvokeAsync three cached delegates. An OnBegin method unpacks the array and calls the
 * interface Begin method, an OnEnd method calls End and wraps the result in an array, and an
 * On...Completed callback raises the public event. The interface Begin/End methods forward to
 * base.Channel, which ClientBase obtains from CreateChannel, so every call ends in
 * MyMBServiceClientChannel, which sends each operation by string name with positional arguments.
 * OpenAsync and CloseAsync reuse the same pattern for the client's own open and close.
 */
namespace Login.BraneLio.ClientService.MyMB
{
    using System;
    using System.ComponentModel;
    using System.ServiceModel;

    public partial class MyMBServiceClient : System.ServiceModel.ClientBase<IMyMBService>, IMyMBService
    {

        /// <summary>
        /// SendOrPostCallback that InvokeAsync posts when the operation finishes. state is the
        /// InvokeAsyncCompletedEventArgs it built: Results holds the array from the matching OnEnd
        /// method, and Error carries any exception thrown by the End call.
        /// </summary>
        private void OnGetListaRigheOrdiniInoltratiCompleted(object state)
        {
            // With no subscriber the outcome is dropped, including any Error, because this
            // callback is the only place the result of an ...Async call reaches the caller.
            if ((this.GetListaRigheOrdiniInoltratiCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState are copied across unchanged, so a
                // handler sees exactly the userState passed to GetListaRigheOrdiniInoltratiAsync.
                this.GetListaRigheOrdiniInoltratiCompleted(this, new GetListaRigheOrdiniInoltratiCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Passes a null userState, so handlers cannot use UserState to tell apart several pending
        /// calls of this operation started through this overload.
        /// </summary>
        public void GetListaRigheOrdiniInoltratiAsync(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.ChiaveDocumento PkDocTestata)
        {
            this.GetListaRigheOrdiniInoltratiAsync(CurrentUser, PkDocTestata, null);
        }

        public void GetListaRigheOrdiniInoltratiAsync(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.ChiaveDocumento PkDocTestata, object userState)
        {
            // The three delegates are created on the first call and kept in fields, so every later
            // call of this operation reuses the same instances instead of allocating new ones.
            if ((this.onBeginGetListaRigheOrdiniInoltratiDelegate == null))
            {
                this.onBeginGetListaRigheOrdiniInoltratiDelegate = new BeginOperationDelegate(this.OnBeginGetListaRigheOrdiniInoltrati);
            }
            if ((this.onEndGetListaRigheOrdiniInoltratiDelegate == null))
            {
                this.onEndGetListaRigheOrdiniInoltratiDelegate = new EndOperationDelegate(this.OnEndGetListaRigheOrdiniInoltrati);
            }
            if ((this.onGetListaRigheOrdiniInoltratiCompletedDelegate == null))
            {
                this.onGetListaRigheOrdiniInoltratiCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetListaRigheOrdiniInoltratiCompleted);
            }
            // The array order CurrentUser, PkDocTestata is the order the OnBegin method reads by
            // index. InvokeAsync returns at once, and the completed callback is posted later to
            // the synchronization context that was current when this method was called, such as a
            // UI thread.
            base.InvokeAsync(this.onBeginGetListaRigheOrdiniInoltratiDelegate, new object[] {
                        CurrentUser,
                        PkDocTestata}, this.onEndGetListaRigheOrdiniInoltratiDelegate, this.onGetListaRigheOrdiniInoltratiCompletedDelegate, userState);
        }

        /// <summary>
        /// Explicit interface implementation, hidden from IntelliSense by
        /// EditorBrowsable(Advanced). It is reachable only through an IMyMBService reference, which
        /// is why OnBeginPrelevaDocumento casts this before calling it.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        System.IAsyncResult IMyMBService.BeginPrelevaDocumento(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.ChiaveDocumento pkdoc, System.AsyncCallback callback, object asyncState)
        {
            // base.Channel is the channel ClientBase gets from CreateChannel, so this call goes to
            // the MyMBServiceClientChannel instance created below.
            return base.Channel.BeginPrelevaDocumento(CurrentUser, pkdoc, callback, asyncState);
        }

        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        Login.BraneLio.Entity.EsitoInoltro IMyMBService.EndPrelevaDocumento(System.IAsyncResult result)
        {
            // result must be the IAsyncResult returned by the matching Begin call. A fault
            // reported by the service comes out here as an exception, which InvokeAsync then
            // places in Error.
            return base.Channel.EndPrelevaDocumento(result);
        }

        /// <summary>
        /// BeginOperationDelegate target for PrelevaDocumentoAsync. It reads inValues by position,
        /// so index 0 must hold the user and index 1 the document key, as PrelevaDocumentoAsync
        /// builds them; a different order makes these casts throw InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBeginPrelevaDocumento(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            Login.BraneLio.Entity.Utente CurrentUser = ((Login.BraneLio.Entity.Utente)(inValues[0]));
            Login.BraneLio.Entity.ChiaveDocumento pkdoc = ((Login.BraneLio.Entity.ChiaveDocumento)(inValues[1]));
            // The cast to IMyMBService is needed because BeginPrelevaDocumento is implemented
            // explicitly and is not visible as a member of this.
            return ((IMyMBService)(this)).BeginPrelevaDocumento(CurrentUser, pkdoc, callback, asyncState);
        }

        /// <summary>
        /// EndOperationDelegate target. The single EsitoInoltro is wrapped in a one-element array,
        /// which InvokeAsync stores as Results in the args handed to OnPrelevaDocumentoCompleted.
        /// </summary>
        private object[] OnEndPrelevaDocumento(System.IAsyncResult result)
        {
            Login.BraneLio.Entity.EsitoInoltro retVal = ((IMyMBService)(this)).EndPrelevaDocumento(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Same completion path as OnGetListaRigheOrdiniInoltratiCompleted, but it raises
        /// PrelevaDocumentoCompleted with PrelevaDocumentoCompletedEventArgs built from the same
        /// four values.
        /// </summary>
        private void OnPrelevaDocumentoCompleted(object state)
        {
            if ((this.PrelevaDocumentoCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.PrelevaDocumentoCompleted(this, new PrelevaDocumentoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// The null userState leaves handlers only the event args' results and error to tell
        /// overlapping PrelevaDocumento calls apart.
        /// </summary>
        public void PrelevaDocumentoAsync(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.ChiaveDocumento pkdoc)
        {
            this.PrelevaDocumentoAsync(CurrentUser, pkdoc, null);
        }

        /// <summary>
        /// The delegates are cached the same way as in GetListaRigheOrdiniInoltratiAsync. Each call
        /// starts an independent operation, and overlapping calls all report through the one
        /// PrelevaDocumentoCompleted event, told apart only by userState.
        /// </summary>
        public void PrelevaDocumentoAsync(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.ChiaveDocumento pkdoc, object userState)
        {
            if ((this.onBeginPrelevaDocumentoDelegate == null))
            {
                this.onBeginPrelevaDocumentoDelegate = new BeginOperationDelegate(this.OnBeginPrelevaDocumento);
            }
            if ((this.onEndPrelevaDocumentoDelegate == null))
            {
                this.onEndPrelevaDocumentoDelegate = new EndOperationDelegate(this.OnEndPrelevaDocumento);
            }
            if ((this.onPrelevaDocumentoCompletedDelegate == null))
            {
                this.onPrelevaDocumentoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPrelevaDocumentoCompleted);
            }
            // CurrentUser goes at index 0 and pkdoc at index 1, matching the indexes read in
            // OnBeginPrelevaDocumento.
            base.InvokeAsync(this.onBeginPrelevaDocumentoDelegate, new object[] {
                        CurrentUser,
                        pkdoc}, this.onEndPrelevaDocumentoDelegate, this.onPrelevaDocumentoCompletedDelegate, userState);
        }

        /// <summary>
        /// Opening the client goes through the same InvokeAsync machinery as a service operation.
        /// inValues is ignored here, which is why OpenAsync passes null for it.
        /// </summary>
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }

        /// <summary>
        /// EndOpen produces no value, so there is no result array to return.
        /// </summary>
        private object[] OnEndOpen(System.IAsyncResult result)
        {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            // The null return becomes Results in the InvokeAsyncCompletedEventArgs.
            // OnOpenCompleted never reads Results and builds a plain AsyncCompletedEventArgs
            // without them.
            return null;
        }

        /// <summary>
        /// Runs on the posted context once the open attempt ends. A failed open arrives here in
        /// Error rather than as an exception thrown from OpenAsync.
        /// </summary>
        private void OnOpenCompleted(object state)
        {
            if ((this.OpenCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Only Error, Cancelled and UserState are passed on, since opening has no result.
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Opens with a null userState.
        /// </summary>
        public void OpenAsync()
        {
            this.OpenAsync(null);
        }

        /// <summary>
        /// Lets a caller open the channel without blocking. Service calls made through the ...Async
        /// methods do not wait for this to finish; they go through InvokeAsync on their own.
        /// </summary>
        public void OpenAsync(object userState)
        {
            if ((this.onBeginOpenDelegate == null))
            {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null))
            {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null))
            {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            // inValues is null because OnBeginOpen takes no arguments.
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }

        /// <summary>
        /// Mirror of OnBeginOpen for closing: inValues is ignored, and the call is made through
        /// ICommunicationObject on this client.
        /// </summary>
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState)
        {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }

        /// <summary>
        /// EndClose produces no value, so nothing is wrapped for Results.
        /// </summary>
        private object[] OnEndClose(System.IAsyncResult result)
        {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            // As with OnEndOpen, the null return is never read, because OnCloseCompleted passes no
            // results on.
            return null;
        }

        /// <summary>
        /// A failed close is reported only through Error in CloseCompleted, and is lost when no
        /// handler is subscribed.
        /// </summary>
        private void OnCloseCompleted(object state)
        {
            if ((this.CloseCompleted != null))
            {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                // Only Error, Cancelled and UserState are passed on, since closing has no result.
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Closes with a null userState.
        /// </summary>
        public void CloseAsync()
        {
            this.CloseAsync(null);
        }

        /// <summary>
        /// Non-blocking close. Its delegates are cached in their own fields, separate from the open
        /// delegates.
        /// </summary>
        public void CloseAsync(object userState)
        {
            if ((this.onBeginCloseDelegate == null))
            {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null))
            {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null))
            {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            // null inValues, as in OpenAsync.
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }

        /// <summary>
        /// ClientBase calls this when it needs the channel behind base.Channel. Returning the
        /// nested channel means every interface Begin/End call above is carried out by that class's
        /// BeginInvoke and EndInvoke.
        /// </summary>
        protected override IMyMBService CreateChannel()
        {
            return new MyMBServiceClientChannel(this);
        }

        private partial class MyMBServiceClientChannel : ChannelBase<IMyMBService>, IMyMBService
        {

            /// <summary>
            /// Passing the client to the ChannelBase constructor makes this channel use that
            /// client's inner channel, so it shares the client's endpoint and open or closed state.
            /// </summary>
            public MyMBServiceClientChannel(System.ServiceModel.ClientBase<IMyMBService> client) :
                    base(client)
            {
            }

            /// <summary>
            /// Every Begin method here follows the same pattern. It boxes each argument into an
            /// object array in contract parameter order and calls BeginInvoke with the operation
            /// name; here the int value is boxed into slot 0.
            /// </summary>
            public System.IAsyncResult BeginGetData(int value, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = value;
                // The string must equal the operation name in the IMyMBService contract. A
                // misspelling compiles and fails only at run time, when BeginInvoke cannot find
                // the operation.
                System.IAsyncResult _result = base.BeginInvoke("GetData", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// The args array is empty because the operation has no out or ref parameters for
            /// EndInvoke to fill. The object it returns is cast to the contract's return type.
            /// </summary>
            public string EndGetData(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                string _result = ((string)(base.EndInvoke("GetData", _args, result)));
                return _result;
            }

            /// <summary>
            /// One slot, holding the user.
            /// </summary>
            public System.IAsyncResult BeginGetIdElaborazioneBMS(Login.BraneLio.Entity.Utente CurrentUser, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[1];
                _args[0] = CurrentUser;
                System.IAsyncResult _result = base.BeginInvoke("GetIdElaborazioneBMS", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// The (int) cast unboxes the result of EndInvoke, so the reply must deserialize to a
            /// boxed int for this cast to succeed.
            /// </summary>
            public int EndGetIdElaborazioneBMS(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                int _result = ((int)(base.EndInvoke("GetIdElaborazioneBMS", _args, result)));
                return _result;
            }

            /// <summary>
            /// Six slots: user, order header, three row arrays, then the int id boxed into slot 5.
            /// Array references go into the slots as given, null included.
            /// </summary>
            public System.IAsyncResult BeginCreaDocumentoBMS(Login.BraneLio.Entity.Utente utente, Login.BraneLio.Entity.TestataOrdine to, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[6];
                _args[0] = utente;
                _args[1] = to;
                _args[2] = aro;
                _args[3] = arda;
                _args[4] = arna;
                _args[5] = IdElaborazioneBMS;
                System.IAsyncResult _result = base.BeginInvoke("CreaDocumentoBMS", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// Returns the EsitoInoltro from the CreaDocumentoBMS reply. The name passed to
            /// EndInvoke must match the one used in BeginCreaDocumentoBMS.
            /// </summary>
            public Login.BraneLio.Entity.EsitoInoltro EndCreaDocumentoBMS(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                Login.BraneLio.Entity.EsitoInoltro _result = ((Login.BraneLio.Entity.EsitoInoltro)(base.EndInvoke("CreaDocumentoBMS", _args, result)));
                return _result;
            }

            /// <summary>
            /// 36 slots. Slots 0–32 carry the user, the header and the scalar header values, 33 and
            /// 34 the two row arrays, and 35 the id. The later variants keep slots 0–32 and differ
            /// only after notaDoc.
            /// </summary>
            public System.IAsyncResult BeginCreaDocumentoBMS2(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[36];
                _args[0] = CurrentUser;
                _args[1] = to;
                _args[2] = CausaleDocumento;
                _args[3] = AnnoDocumento;
                _args[4] = NumeroDocumento;
                _args[5] = CodiceInternoCliente;
                _args[6] = CodiceIndirizzo;
                _args[7] = TipoMagazzino;
                _args[8] = CodiceMagazzino;
                _args[9] = CodiceValuta;
                _args[10] = ListinoBase_Tipo;
                _args[11] = ListinoBase_Codice;
                _args[12] = ListinoPersonalizzato_Tipo;
                _args[13] = ListinoPersonalizzato_Codice;
                _args[14] = ListinoPromozionale_Tipo;
                _args[15] = ListinoPromozionale_Codice;
                // The six decimals are boxed into slots 16–21. Only their position tells the
                // service which is which, so swapping two of these lines would swap the values the
                // service receives.
                _args[16] = ScontoORicarica1;
                _args[17] = ScontoORicarica2;
                _args[18] = ScontoORicarica3;
                _args[19] = ScontoORicarica4;
                _args[20] = ScontoORicarica5;
                _args[21] = ScontoORicarica6;
                _args[22] = IVATestata_Codice;
                _args[23] = ModalitaPagamento_Codice;
                _args[24] = VettoreDoc_CodiceInterno;
                _args[25] = Trasporto_Codice;
                _args[26] = GiroDiConsegna;
                _args[27] = notaTesRig;
                _args[28] = idOrdXCli;
                // A Nullable<DateTime> without a value boxes to null, so slot 29 then holds null
                // rather than a default date.
                _args[29] = DataDocumentoXCliente;
                _args[30] = suffissoOrdXCli;
                _args[31] = notaEstesa;
                _args[32] = notaDoc;
                _args[33] = aro;
                _args[34] = arda;
                _args[35] = IdElaborazioneBMS;
                System.IAsyncResult _result = base.BeginInvoke("CreaDocumentoBMS2", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// Same return handling as EndCreaDocumentoBMS, but the name must match
            /// CreaDocumentoBMS2.
            /// </summary>
            public Login.BraneLio.Entity.EsitoInoltro EndCreaDocumentoBMS2(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                Login.BraneLio.Entity.EsitoInoltro _result = ((Login.BraneLio.Entity.EsitoInoltro)(base.EndInvoke("CreaDocumentoBMS2", _args, result)));
                return _result;
            }

            /// <summary>
            /// Same slots 0–34 as BeginCreaDocumentoBMS2, then arna at 35, which moves the id to
            /// 36, for 37 slots in all.
            /// </summary>
            public System.IAsyncResult BeginCreaDocumentoBMSconNuoviArticoli(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[37];
                _args[0] = CurrentUser;
                _args[1] = to;
                _args[2] = CausaleDocumento;
                _args[3] = AnnoDocumento;
                _args[4] = NumeroDocumento;
                _args[5] = CodiceInternoCliente;
                _args[6] = CodiceIndirizzo;
                _args[7] = TipoMagazzino;
                _args[8] = CodiceMagazzino;
                _args[9] = CodiceValuta;
                _args[10] = ListinoBase_Tipo;
                _args[11] = ListinoBase_Codice;
                _args[12] = ListinoPersonalizzato_Tipo;
                _args[13] = ListinoPersonalizzato_Codice;
                _args[14] = ListinoPromozionale_Tipo;
                _args[15] = ListinoPromozionale_Codice;
                _args[16] = ScontoORicarica1;
                _args[17] = ScontoORicarica2;
                _args[18] = ScontoORicarica3;
                _args[19] = ScontoORicarica4;
                _args[20] = ScontoORicarica5;
                _args[21] = ScontoORicarica6;
                _args[22] = IVATestata_Codice;
                _args[23] = ModalitaPagamento_Codice;
                _args[24] = VettoreDoc_CodiceInterno;
                _args[25] = Trasporto_Codice;
                _args[26] = GiroDiConsegna;
                _args[27] = notaTesRig;
                _args[28] = idOrdXCli;
                _args[29] = DataDocumentoXCliente;
                _args[30] = suffissoOrdXCli;
                _args[31] = notaEstesa;
                _args[32] = notaDoc;
                _args[33] = aro;
                _args[34] = arda;
                _args[35] = arna;
                _args[36] = IdElaborazioneBMS;
                System.IAsyncResult _result = base.BeginInvoke("CreaDocumentoBMSconNuoviArticoli", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// The reply is cast straight to EsitoInoltro; a reply that does not deserialize to
            /// that type fails the cast.
            /// </summary>
            public Login.BraneLio.Entity.EsitoInoltro EndCreaDocumentoBMSconNuoviArticoli(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                Login.BraneLio.Entity.EsitoInoltro _result = ((Login.BraneLio.Entity.EsitoInoltro)(base.EndInvoke("CreaDocumentoBMSconNuoviArticoli", _args, result)));
                return _result;
            }

            /// <summary>
            /// Inserts DataRegistrazione, DataPrezzatura, DataConsegna and ContrattoApplicato at
            /// 33–36, right after notaDoc. The three arrays move to 37–39 and the id to 40: 33
            /// shared slots, plus 4, plus 3 arrays, plus 1 id, gives 41.
            /// </summary>
            public System.IAsyncResult BeginCreaDocumentoBMS3(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[41];
                _args[0] = CurrentUser;
                _args[1] = to;
                _args[2] = CausaleDocumento;
                _args[3] = AnnoDocumento;
                _args[4] = NumeroDocumento;
                _args[5] = CodiceInternoCliente;
                _args[6] = CodiceIndirizzo;
                _args[7] = TipoMagazzino;
                _args[8] = CodiceMagazzino;
                _args[9] = CodiceValuta;
                _args[10] = ListinoBase_Tipo;
                _args[11] = ListinoBase_Codice;
                _args[12] = ListinoPersonalizzato_Tipo;
                _args[13] = ListinoPersonalizzato_Codice;
                _args[14] = ListinoPromozionale_Tipo;
                _args[15] = ListinoPromozionale_Codice;
                _args[16] = ScontoORicarica1;
                _args[17] = ScontoORicarica2;
                _args[18] = ScontoORicarica3;
                _args[19] = ScontoORicarica4;
                _args[20] = ScontoORicarica5;
                _args[21] = ScontoORicarica6;
                _args[22] = IVATestata_Codice;
                _args[23] = ModalitaPagamento_Codice;
                _args[24] = VettoreDoc_CodiceInterno;
                _args[25] = Trasporto_Codice;
                _args[26] = GiroDiConsegna;
                _args[27] = notaTesRig;
                _args[28] = idOrdXCli;
                _args[29] = DataDocumentoXCliente;
                _args[30] = suffissoOrdXCli;
                _args[31] = notaEstesa;
                _args[32] = notaDoc;
                // These three dates are plain DateTime, unlike DataDocumentoXCliente, so they are
                // always boxed as a value and never as null.
                _args[33] = DataRegistrazione;
                _args[34] = DataPrezzatura;
                _args[35] = DataConsegna;
                _args[36] = ContrattoApplicato;
                _args[37] = aro;
                _args[38] = arda;
                _args[39] = arna;
                _args[40] = IdElaborazioneBMS;
                System.IAsyncResult _result = base.BeginInvoke("CreaDocumentoBMS3", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// Reads the CreaDocumentoBMS3 reply. The operation name here must match the one used
            /// in BeginCreaDocumentoBMS3.
            /// </summary>
            public Login.BraneLio.Entity.EsitoInoltro EndCreaDocumentoBMS3(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                Login.BraneLio.Entity.EsitoInoltro _result = ((Login.BraneLio.Entity.EsitoInoltro)(base.EndInvoke("CreaDocumentoBMS3", _args, result)));
                return _result;
            }

            /// <summary>
            /// Adds CodiceAnomaliaDocumento, DescrizioneAnomaliaDocumento and
            /// AmmontareSpeseDiTrasporto at 37–39. The arrays move to 40–42 and the id to 43, so 41
            /// + 3 = 44 slots.
            /// </summary>
            public System.IAsyncResult BeginCreaDocumentoBMS4(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[44];
                _args[0] = CurrentUser;
                _args[1] = to;
                _args[2] = CausaleDocumento;
                _args[3] = AnnoDocumento;
                _args[4] = NumeroDocumento;
                _args[5] = CodiceInternoCliente;
                _args[6] = CodiceIndirizzo;
                _args[7] = TipoMagazzino;
                _args[8] = CodiceMagazzino;
                _args[9] = CodiceValuta;
                _args[10] = ListinoBase_Tipo;
                _args[11] = ListinoBase_Codice;
                _args[12] = ListinoPersonalizzato_Tipo;
                _args[13] = ListinoPersonalizzato_Codice;
                _args[14] = ListinoPromozionale_Tipo;
                _args[15] = ListinoPromozionale_Codice;
                _args[16] = ScontoORicarica1;
                _args[17] = ScontoORicarica2;
                _args[18] = ScontoORicarica3;
                _args[19] = ScontoORicarica4;
                _args[20] = ScontoORicarica5;
                _args[21] = ScontoORicarica6;
                _args[22] = IVATestata_Codice;
                _args[23] = ModalitaPagamento_Codice;
                _args[24] = VettoreDoc_CodiceInterno;
                _args[25] = Trasporto_Codice;
                _args[26] = GiroDiConsegna;
                _args[27] = notaTesRig;
                _args[28] = idOrdXCli;
                _args[29] = DataDocumentoXCliente;
                _args[30] = suffissoOrdXCli;
                _args[31] = notaEstesa;
                _args[32] = notaDoc;
                _args[33] = DataRegistrazione;
                _args[34] = DataPrezzatura;
                _args[35] = DataConsegna;
                _args[36] = ContrattoApplicato;
                _args[37] = CodiceAnomaliaDocumento;
                _args[38] = DescrizioneAnomaliaDocumento;
                // The decimal is boxed into slot 39, between the anomaly strings and the row
                // arrays, following the parameter order of this method.
                _args[39] = AmmontareSpeseDiTrasporto;
                _args[40] = aro;
                _args[41] = arda;
                _args[42] = arna;
                _args[43] = IdElaborazioneBMS;
                System.IAsyncResult _result = base.BeginInvoke("CreaDocumentoBMS4", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// Reads the CreaDocumentoBMS4 reply with the same cast as the other CreaDocumentoBMS
            /// End methods.
            /// </summary>
            public Login.BraneLio.Entity.EsitoInoltro EndCreaDocumentoBMS4(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                Login.BraneLio.Entity.EsitoInoltro _result = ((Login.BraneLio.Entity.EsitoInoltro)(base.EndInvoke("CreaDocumentoBMS4", _args, result)));
                return _result;
            }

            /// <summary>
            /// Keeps BeginCreaDocumentoBMS4's layout for slots 0–43 and appends three payment
            /// values at 44–46, giving 47. Unlike the earlier additions, these come after the id
            /// rather than before the arrays, following this method's parameter order.
            /// </summary>
            public System.IAsyncResult BeginCreaDocumentoBMS5(Login.BraneLio.Entity.Utente CurrentUser, Login.BraneLio.Entity.TestataOrdine to, string CausaleDocumento, int AnnoDocumento, int NumeroDocumento, string CodiceInternoCliente, string CodiceIndirizzo, string TipoMagazzino, string CodiceMagazzino, string CodiceValuta, string ListinoBase_Tipo, string ListinoBase_Codice, string ListinoPersonalizzato_Tipo, string ListinoPersonalizzato_Codice, string ListinoPromozionale_Tipo, string ListinoPromozionale_Codice, decimal ScontoORicarica1, decimal ScontoORicarica2, decimal ScontoORicarica3, decimal ScontoORicarica4, decimal ScontoORicarica5, decimal ScontoORicarica6, string IVATestata_Codice, string ModalitaPagamento_Codice, string VettoreDoc_CodiceInterno, string Trasporto_Codice, string GiroDiConsegna, string notaTesRig, int idOrdXCli, System.Nullable<System.DateTime> DataDocumentoXCliente, string suffissoOrdXCli, string notaEstesa, string notaDoc, System.DateTime DataRegistrazione, System.DateTime DataPrezzatura, System.DateTime DataConsegna, string ContrattoApplicato, string CodiceAnomaliaDocumento, string DescrizioneAnomaliaDocumento, decimal AmmontareSpeseDiTrasporto, Login.BraneLio.Entity.RigaOrdine[] aro, Login.BraneLio.Entity.RigaDescrizioneAggiuntiva[] arda, Login.BraneLio.Entity.RigaNuovoArticolo[] arna, int IdElaborazioneBMS, string CodiceModalitaPagamentoEsterno, string CodiceTransazionePagamento, string IsTransazionePagamentoAvvenuta, System.AsyncCallback callback, object asyncState)
            {
                object[] _args = new object[47];
                _args[0] = CurrentUser;
                _args[1] = to;
                _args[2] = CausaleDocumento;
                _args[3] = AnnoDocumento;
                _args[4] = NumeroDocumento;
                _args[5] = CodiceInternoCliente;
                _args[6] = CodiceIndirizzo;
                _args[7] = TipoMagazzino;
                _args[8] = CodiceMagazzino;
                _args[9] = CodiceValuta;
                _args[10] = ListinoBase_Tipo;
                _args[11] = ListinoBase_Codice;
                _args[12] = ListinoPersonalizzato_Tipo;
                _args[13] = ListinoPersonalizzato_Codice;
                _args[14] = ListinoPromozionale_Tipo;
                _args[15] = ListinoPromozionale_Codice;
                _args[16] = ScontoORicarica1;
                _args[17] = ScontoORicarica2;
                _args[18] = ScontoORicarica3;
                _args[19] = ScontoORicarica4;
                _args[20] = ScontoORicarica5;
                _args[21] = ScontoORicarica6;
                _args[22] = IVATestata_Codice;
                _args[23] = ModalitaPagamento_Codice;
                _args[24] = VettoreDoc_CodiceInterno;
                _args[25] = Trasporto_Codice;
                _args[26] = GiroDiConsegna;
                _args[27] = notaTesRig;
                _args[28] = idOrdXCli;
                _args[29] = DataDocumentoXCliente;
                _args[30] = suffissoOrdXCli;
                _args[31] = notaEstesa;
                _args[32] = notaDoc;
                _args[33] = DataRegistrazione;
                _args[34] = DataPrezzatura;
                _args[35] = DataConsegna;
                _args[36] = ContrattoApplicato;
                _args[37] = CodiceAnomaliaDocumento;
                _args[38] = DescrizioneAnomaliaDocumento;
                _args[39] = AmmontareSpeseDiTrasporto;
                _args[40] = aro;
                _args[41] = arda;
                _args[42] = arna;
                _args[43] = IdElaborazioneBMS;
                // Appended after IdElaborazioneBMS, so every index below 44 keeps its BMS4
                // meaning.
                _args[44] = CodiceModalitaPagamentoEsterno;
                _args[45] = CodiceTransazionePagamento;
                // IsTransazionePagamentoAvvenuta is declared as string, so it is sent as text, not
                // as a boolean.
                _args[46] = IsTransazionePagamentoAvvenuta;
                System.IAsyncResult _result = base.BeginInvoke("CreaDocumentoBMS5", _args, callback, asyncState);
                return _result;
            }

            /// <summary>
            /// Like every CreaDocumentoBMS variant, this returns EsitoInoltro. EndInvoke uses the
            /// operation name to read the reply, so it must match the name in
            /// BeginCreaDocumentoBMS5.
            /// </summary>
            public Login.BraneLio.Entity.EsitoInoltro EndCreaDocumentoBMS5(System.IAsyncResult result)
            {
                object[] _args = new object[0];
                Login.BraneLio.Entity.EsitoInoltro _result = ((Login.BraneLio.Entity.EsitoInoltro)(base.EndInvoke("CreaDocumentoBMS5", _args, result)));
                return _result;
            }
        }
    }
}
