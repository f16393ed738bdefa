/*
 * Holds the choices of a document-closing popup as three pairs of mutually exclusive flags:
 * document state draft or final, sending later or immediately, and showing the PDF or not. The
 * constructor loads the last saved choices through SetDefault, then wires one command per flag.
 * Each command reads its flag's current value, sets the partner flag to the opposite, and stores
 * the matching code, "0" or "1". It then saves that code with
 * GestioneUtility.SaveCacheChiusuraDocumento under the current Ambiente and a fixed key, so the
 * next popup starts from the same choices. The state and send pairs are linked: a draft always
 * ends with send-later, and send-now always ends with final.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using BraneLio.Forms.UtilityMvvm.PopUp;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.ChiusuraDocumento
{
    public class ChiusuraDocumentoViewModel : PopUpBaseViewModel
    {

        /// <summary>
        /// IsOrdineDiReso must be assigned before SetDefault runs, because SetDefault reads it to
        /// force send-later for return orders. SetDefault only reads the cache, so building the
        /// view model writes nothing back. The popup size defaults to 650 by 450.
        /// </summary>
        public ChiusuraDocumentoViewModel(bool isOrdineDiReso, int width = 650, int height = 450) : base()
        {
            this.WidthRequest = width;
            this.HeightRequest = height;

            IsOrdineDiReso = isOrdineDiReso;
            SetDefault();

            // ShowSave and ShowDelete switch the popup title between the save and delete variants,
            // leaving exactly one of IsActiveSave and IsActiveDelete true. This matches the
            // starting field values, where Save is active.
            ShowSave = new Command(() =>
            {
                IsActiveSave = true;
                IsActiveDelete = false;
            });

            ShowDelete = new Command(() =>
            {
                IsActiveDelete = true;
                IsActiveSave = false;
            });

            // Each Check command branches on the value its bound flag already holds when the
            // command runs, so the flag must be updated before the command executes. Ticking draft
            // clears final and forces send-later, saving both codes. Example: from final with
            // send-now, ticking draft saves state "0" and then send "0".
            DocumentoProvvisorioCheck = new Command(() =>
            {
                if (IsStatoDocumentoProvvisorio)
                {
                    IsStatoDocumentoDefinitivo = false;

                    CodiceStatoDocumento = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento", CodiceStatoDocumento);

                    IsInvioDocumentoImmediato = false;
                    IsInvioDocumentoSuccessivo = true;

                    CodiceInvioDocumento = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento", CodiceInvioDocumento);

                    return;
                }

                // Unticking draft selects final and saves "1". The send choice is left as it was,
                // because final allows either sending mode.
                if (!IsStatoDocumentoProvvisorio)
                {
                    IsStatoDocumentoDefinitivo = true;
                    CodiceStatoDocumento = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento", CodiceStatoDocumento);
                }
            });

            // Ticking final only clears draft and saves state "1". Send-later stays selected if it
            // was, since final with send-later is an allowed combination.
            DocumentoDefinitivoCheck = new Command(() =>
            {
                if (IsStatoDocumentoDefinitivo)
                {
                    IsStatoDocumentoProvvisorio = false;

                    CodiceStatoDocumento = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento", CodiceStatoDocumento);

                    return;
                }

                if (!IsStatoDocumentoDefinitivo)
                {
                    // Unticking final falls back to draft and, like ticking draft directly, forces
                    // send-later, so draft with send-now is never left selected.
                    IsStatoDocumentoProvvisorio = true;
                    CodiceStatoDocumento = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento", CodiceStatoDocumento);

                    IsInvioDocumentoImmediato = false;
                    IsInvioDocumentoSuccessivo = true;
                    CodiceInvioDocumento = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento", CodiceInvioDocumento);
                }
            });

            // Ticking send-later clears send-now and saves "0" without touching the state, since
            // both draft and final may be sent later.
            InvioDocumentoSuccessivoCheck = new Command(() =>
            {
                if (IsInvioDocumentoSuccessivo)
                {
                    IsInvioDocumentoImmediato = false;
                    CodiceInvioDocumento = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento", CodiceInvioDocumento);

                    return;
                }

                if (!IsInvioDocumentoSuccessivo)
                {
                    // Unticking send-later selects send-now and, like the send-now command itself,
                    // forces the final state.
                    IsInvioDocumentoImmediato = true;
                    CodiceInvioDocumento = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento", CodiceInvioDocumento);

                    IsStatoDocumentoProvvisorio = false;
                    IsStatoDocumentoDefinitivo = true;
                    CodiceStatoDocumento = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento", CodiceStatoDocumento);
                }
            });

            // Sending immediately requires a final document, so ticking send-now also clears
            // draft, sets final and saves both codes. Example: from draft with send-later, ticking
            // send-now saves send "1" and then state "1".
            InvioDocumentoImmediatoCheck = new Command(() =>
            {
                if (IsInvioDocumentoImmediato)
                {
                    IsInvioDocumentoSuccessivo = false;
                    CodiceInvioDocumento = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento", CodiceInvioDocumento);

                    IsStatoDocumentoProvvisorio = false;
                    IsStatoDocumentoDefinitivo = true;

                    CodiceStatoDocumento = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento", CodiceStatoDocumento);

                    return;
                }

                // Unticking send-now falls back to send-later and saves "0". The state stays
                // final, which is valid with either sending mode.
                if (!IsInvioDocumentoImmediato)
                {
                    IsInvioDocumentoSuccessivo = true;
                    CodiceInvioDocumento = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento", CodiceInvioDocumento);
                }
            });

            // The two PDF commands mirror each other and have no link to the other pairs.
            // Whichever flag was just set wins and the other takes the opposite value.
            // CodiceVisualizzaPDF is saved as "1" to show the PDF or "0" not to.
            VisualizzaPDFDocumentoCheck = new Command(() =>
            {
                if (IsVisualizzaPDFDocumento)
                {
                    IsNonVisualizzaPDFDocumento = false;
                    CodiceVisualizzaPDF = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoVisualizzaPDF", CodiceVisualizzaPDF);

                    return;
                }

                if(!IsVisualizzaPDFDocumento)
                {
                    IsNonVisualizzaPDFDocumento = true;
                    CodiceVisualizzaPDF = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoVisualizzaPDF", CodiceVisualizzaPDF);
                }
            });

            // This is the same pairing driven from the negative flag: ticking it stores "0", and
            // unticking it restores showing the PDF and stores "1".
            NonVisualizzaPDFDocumentoCheck = new Command(() =>
            {
                if(IsNonVisualizzaPDFDocumento)
                {
                    IsVisualizzaPDFDocumento = false;
                    CodiceVisualizzaPDF = "0";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoVisualizzaPDF", CodiceVisualizzaPDF);

                    return;
                }

                if(!IsNonVisualizzaPDFDocumento)
                {
                    IsVisualizzaPDFDocumento = true;
                    CodiceVisualizzaPDF = "1";
                    GestioneUtility.SaveCacheChiusuraDocumento(Ambiente.ambienteCorrente, "TipoVisualizzaPDF", CodiceVisualizzaPDF);

                }
            });
        }

        /// <summary>
        /// The constructor sets this before the defaults load. Changing it later does not reapply
        /// the return-order send-later rule unless SetDefault is called again.
        /// </summary>
        public bool IsOrdineDiReso { get; set; }

        /// <summary>
        /// This read-only alias is computed from IsVisualizzaPDFDocumento at each read and raises
        /// no change notification of its own.
        /// </summary>
        public bool IsVisualizzaPDF => IsVisualizzaPDFDocumento;

        #region SelezioneCommand

        public Command ShowSave { get; set; }
        public Command ShowDelete { get; set; }

        public Command SelectStatoDocumento { get; set; }

        public Command SelectInvioDocumento { get; set; }

        public Command SelectVisualizzaPDF { get; set; }

        #endregion

        #region Titolo Salva o Elimina

        bool _isActiveSave = true;
        public bool IsActiveSave
        {
            get
            {
                return _isActiveSave;
            }
            set
            {
                _isActiveSave = value;
                RaisePropertyChanged("IsActiveSave");
            }
        }
        bool _isActiveDelete = false;
        public bool IsActiveDelete
        {
            get
            {
                return _isActiveDelete;
            }
            set
            {
                _isActiveDelete = value;
                RaisePropertyChanged("IsActiveDelete");
            }
        }

        #endregion
   
        #region Scegli Stato Documento

        List<CoppiaValori> ListaStatiDocumento;
        private List<CoppiaValori> ListaTipiInvio;
        private List<CoppiaValori> ListaTipoVisualizzazione;

        /// <summary>
        /// Cached state code: "0" is draft, and SetDefault reads any other value as final. The
        /// commands only ever write "0" or "1".
        /// </summary>
        public string CodiceStatoDocumento;

        public Command DocumentoProvvisorioCheck { get; set; }
        public Command DocumentoDefinitivoCheck { get; set; }

        /// <summary>
        /// The initial field values give final, send-now and show-PDF, but SetDefault overwrites
        /// all six flags from the cache during construction.
        /// </summary>
        bool _isStatoDocumentoProvvisorio = false;
        public bool IsStatoDocumentoProvvisorio
        {
            get
            {
                return _isStatoDocumentoProvvisorio;
            }
            set
            {
                _isStatoDocumentoProvvisorio = value;
                RaisePropertyChanged("IsStatoDocumentoProvvisorio");
            }
        }

        bool _isStatoDocumentoDefinitivo = true;
        public bool IsStatoDocumentoDefinitivo
        {
            get
            {
                return _isStatoDocumentoDefinitivo;
            }
            set
            {
                _isStatoDocumentoDefinitivo = value;
                RaisePropertyChanged("IsStatoDocumentoDefinitivo");
            }
        }

        #endregion
        #region Scegli Invio Documento

        /// <summary>
        /// Send code: "0" is send-later, and any other cached value counts as send-now when loaded.
        /// For return orders SetDefault sets "0" directly.
        /// </summary>
        public string CodiceInvioDocumento;

        public Command InvioDocumentoImmediatoCheck { get; set; }

        public Command InvioDocumentoSuccessivoCheck { get; set; }

        bool _isInvioDocumentoImmediato = true;
        public bool IsInvioDocumentoImmediato
        {
            get
            {
                return _isInvioDocumentoImmediato;
            }
            set
            {
                _isInvioDocumentoImmediato = value;
                RaisePropertyChanged("IsInvioDocumentoImmediato");
            }
        }

        bool _isInvioDocumentoSuccessivo = false;
        public bool IsInvioDocumentoSuccessivo
        {
            get
            {
                return _isInvioDocumentoSuccessivo;
            }
            set
            {
                _isInvioDocumentoSuccessivo = value;
                RaisePropertyChanged("IsInvioDocumentoSuccessivo");
            }
        }

        #endregion

        #region Visualizza PDF documento

        /// <summary>
        /// PDF code: "0" hides the PDF, and any other cached value shows it.
        /// </summary>
        public string CodiceVisualizzaPDF;

        public Command NonVisualizzaPDFDocumentoCheck { get; set; }

        public Command VisualizzaPDFDocumentoCheck { get; set; }

        /// <summary>
        /// This backing field is kept opposite to _isVisualizzaPDFDocumento by SetDefault and by
        /// both PDF commands.
        /// </summary>
        bool _isNonVisualizzaPDFDocumento = false;

        bool _isVisualizzaPDFDocumento = true;
        public bool IsVisualizzaPDFDocumento
        {
            get
            {
                return _isVisualizzaPDFDocumento;
            }
            set
            {
                _isVisualizzaPDFDocumento = value;
                RaisePropertyChanged("IsVisualizzaPDFDocumento");
            }
        }

        public bool IsNonVisualizzaPDFDocumento
        {
            get
            {
                return _isNonVisualizzaPDFDocumento;
            }
            set
            {
                _isNonVisualizzaPDFDocumento = value;
                RaisePropertyChanged("IsNonVisualizzaPDFDocumento");
            }
        }
        #endregion

        /// <summary>
        /// Reads the three cached codes for the current Ambiente through
        /// GestioneUtility.GetTipoFromCodice_ChiusuraDocumento and sets each flag pair from them,
        /// writing nothing back. Every test compares with "0", so any other value, null included,
        /// falls to the else branch: final, send-now and show PDF. It also resets
        /// IsVisibleVisualizzaPDF to true on every call.
        /// </summary>
        public void SetDefault()
        {
            //ChiusuraDocumento default DEFINITIVO (stato documento)
            CodiceStatoDocumento = GestioneUtility.GetTipoFromCodice_ChiusuraDocumento(Ambiente.ambienteCorrente, "TipoStatoDocumento");
            if (CodiceStatoDocumento == "0") // P
            {
                IsStatoDocumentoProvvisorio = true;
                IsStatoDocumentoDefinitivo = false;
            }
            else // D
            {
                IsStatoDocumentoProvvisorio = false;
                IsStatoDocumentoDefinitivo = true;
            }


            //TipoInvio default IMMEDIATO (invio documento)
            if (IsOrdineDiReso)
            {
                // Return orders always start with send-later whatever the cache holds. This "0" is
                // not saved, so the cached send choice used for other orders stays unchanged. The
                // state is still loaded from the cache, so a return order may open as final with
                // send-later.
                CodiceInvioDocumento = "0"; //SUCCESSIVO

                IsInvioDocumentoImmediato = false;
                IsInvioDocumentoSuccessivo = true;
            }
            else
            {
                // Example: a cached "0" selects send-later, while "1", or any other value, selects
                // send-now.
                CodiceInvioDocumento = GestioneUtility.GetTipoFromCodice_ChiusuraDocumento(Ambiente.ambienteCorrente, "TipoInvioDocumento");
                if (CodiceInvioDocumento == "0") // Invio Successivo
                {
                    IsInvioDocumentoImmediato = false;
                    IsInvioDocumentoSuccessivo = true;
                }
                else //Invio Immediato
                {
                    IsInvioDocumentoImmediato = true;
                    IsInvioDocumentoSuccessivo = false;
                }
            }


            //TipoVisualizzazione default VISUALIZZA PDF DOCUMENTO
            IsVisibleVisualizzaPDF = true;

            // Example: a cached "0" sets the not-show flag, while "1", or anything else, sets the
            // show flag.
            CodiceVisualizzaPDF = GestioneUtility.GetTipoFromCodice_ChiusuraDocumento(Ambiente.ambienteCorrente, "TipoVisualizzaPDF");
            if (CodiceVisualizzaPDF == "0") //False
            {
                IsVisualizzaPDFDocumento = false;
                IsNonVisualizzaPDFDocumento = true;
            }
            else //True
            {
                IsVisualizzaPDFDocumento = true;
                IsNonVisualizzaPDFDocumento = false;
            }
        }

        /// <summary>
        /// Controls whether the PDF choice is offered at all. SetDefault sets it to true, and
        /// nothing else in this class changes it.
        /// </summary>
        bool _isVisibleVisualizzaPDF = true;
        public bool IsVisibleVisualizzaPDF
        {
            get
            {
                return _isVisibleVisualizzaPDF;
            }
            set
            {
                _isVisibleVisualizzaPDF = value;
                RaisePropertyChanged("IsVisibleVisualizzaPDF");
            }
        }
    }
}
