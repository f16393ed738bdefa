/*
 * Holds the enabled and visible state of a panel of link buttons, plus a few bound labels, and
 * raises PropertyChanged from every property setter. SetCollegamtiClientiAttivi works on a
 * customer and SetCollegamentiArticoloAttivi works on an article. Each queries the current
 * Ambiente's data and business layers, turns "related data exists" into a button's _Enabled flag,
 * and returns true when an enabled button also has its public _SegnalaAlert field set. The public
 * _AbilitatoControllo fields decide whether some of those queries run at all. SetPulsantiVisibili
 * then derives every _Visible flag from the matching _Enabled flag when isTipoVisualON is true, or
 * shows everything when it is false. Visibility therefore must be recomputed after any change to
 * the enabled flags. The constructor, SetAllButton_isEnabled, SetPreferitiAttiviFromCollegamenti
 * and, in preferiti mode, both refresh methods do this themselves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Login.BraneLio.Entity;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    /// <summary>
    /// The view raises one PropertyChanged event per flag write, because no setter compares the old
    /// and new values. Bulk methods such as SetPulsantiVisibili therefore raise dozens of
    /// notifications per call.
    /// </summary>
    public class PulsantiCollegamentiModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Called from the Minus_IsVisible and Plus_IsVisible setters so the controller can update
        /// its plus and minus images. It must be non-null before either of those properties is
        /// assigned.
        /// </summary>
        PulsantiCollegamenti controller;
        /// <summary>
        /// Fixed at construction. When true, both refresh methods recompute visibility themselves;
        /// otherwise they leave the _Visible flags as they are.
        /// </summary>
        bool isGestionePreferiti = false;

        /// <summary>
        /// Two start-up paths. In preferiti mode, the caller's display choice is stored, every
        /// button is disabled, and visibility is derived. With isTipoVisualON true, every button
        /// therefore starts hidden. In the other mode, the isTipoVisualON argument is ignored, so
        /// the field keeps its default false and SetPulsantiVisibili shows every button whatever
        /// its enabled state.
        /// </summary>
        public PulsantiCollegamentiModel(PulsantiCollegamenti controller, bool isTipoVisualON,bool isGestionePreferiti)
        {
            this.controller = controller;
            this.isGestionePreferiti = isGestionePreferiti;
            if (isGestionePreferiti)
            {
                // Going through the property setter also fills lTipoVisual_Text with the
                // translated label for the chosen mode.
                this.isTipoVisualON = isTipoVisualON;
                // The switch state is a separate property. Writing it does not touch
                // isTipoVisualON or the label, so both are set here to keep them in step.
                swTipoVisual_isOn = isTipoVisualON;
                // This must come after isTipoVisualON is set, because SetAllButton_isEnabled ends
                // with SetPulsantiVisibili, which reads that flag to decide between mirroring and
                // showing all.
                SetAllButton_isEnabled(false);
            }
            else
            {
                // This enables every button that SetAllButton_isEnabled covers. The next two lines
                // then switch off Anagrafica and Contatti, which neither refresh method turns back
                // on except Contatti in the customer refresh.
                SetAllButton_isEnabled(true);
                bAnagrafica_Enabled = false;
                bContatti_Enabled = false;
                // This is called again after the two overrides so the _Visible flags reflect the
                // final enabled state. The SetPulsantiVisibili run inside SetAllButton_isEnabled
                // happened before the overrides.
                SetPulsantiVisibili();
            }
        }

        /// <summary>
        /// Refreshes the customer-side buttons: per-customer discount, residual orders, due dates,
        /// account statement and contacts. It returns true only when Residuo or Scadenzario ends up
        /// enabled and its alert flag is set. Estratto conto, sconto and contatti never affect the
        /// return value.
        /// </summary>
        public bool SetCollegamtiClientiAttivi(string codiceClienteInterno)
        {
            // The customer is resolved first, and its CodiceInterno then replaces the argument, so
            // every later query uses the code stored on the loaded customer. If the lookup yields
            // null, dereferencing CodiceInterno throws before any flag is changed.
            Cliente cliente = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetClienteFromCodiceInterno(codiceClienteInterno, false);
            codiceClienteInterno = cliente.CodiceInterno;

            // The address list is only consulted when per-customer discount categories are enabled
            // in the parameters. Otherwise attivoIndirizzo stays false and the discount button is
            // disabled.
            List<Indirizzo> indirizzi = Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetListaIndirizziCliente(codiceClienteInterno,null,false, null,null, null, null, null, null, "", false);
            bool attivoIndirizzo = false;
            if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataCategoriaScontoPerCliente)
            {
                // The result is true if at least one address has discount rows valid today. The
                // loop breaks at the first hit, and an address with none sets false but keeps
                // looking. Example: addresses A with 0 rows and B with 2 rows give false after A,
                // then true and break at B.
                foreach (Indirizzo indirizzo in indirizzi)
                {
                    // The address code is converted to a string because the discount query takes
                    // it as text.
                    string codiceIndirizzo = indirizzo.Codice.ToString();
                    if (Login.BraneLio.Ambiente.ambienteCorrente.ListinoDAL.GetListaScontiXCategorieDiScontoXIndirizzoCliente(cliente.CodiceInterno, codiceIndirizzo, DateTime.Today).Count > 0)
                    {
                        attivoIndirizzo = true;
                        break;
                    }
                    else if (Login.BraneLio.Ambiente.ambienteCorrente.ListinoDAL.GetListaScontiXCategorieDiScontoXIndirizzoCliente(cliente.CodiceInterno, codiceIndirizzo, DateTime.Today).Count == 0)
                    {
                        attivoIndirizzo = false;
                    }
                }
                // The same value is written again at the common publishing step below, so this
                // assignment only matters for listeners reacting in between.
                this.bScontoPerCliente_Enabled = attivoIndirizzo;
            }
            // When bResiduo_AbilitatoControllo is true, the button is enabled only if the
            // forwarded customer-order query for this customer returns at least one row. When the
            // flag is false, no query runs and the button is enabled unconditionally.
            bool attivoResiduo = bResiduo_AbilitatoControllo == true ? Login.BraneLio.BLL.GestioneDocumento.GetListaOrdiniInoltrati(Login.BraneLio.Ambiente.ambienteCorrente,TipoDocumento.OrdineCliente, false, false, "T", "", 0, 0, codiceClienteInterno, null, null, null, null, null, null, "S", null, null, null, null,null).Count > 0 : true;
            // Follows the same rule as Residuo. The due-date query filters on the customer code
            // with an exact-match string search, and a false control flag skips it and yields
            // true.
            bool attivoSoloEsposizioneScadenza = bScadenzarioCliente_AbilitatoControllo == true ? Login.BraneLio.BLL.GestioneAmministrazioneEStatistiche.GetScadenze(Login.BraneLio.Ambiente.ambienteCorrente,null, null, new ParametroRicercaStringa(codiceClienteInterno,TipoRicercaStringa.Uguale),null, null, null, null, null, null,null, null).Count > 0 : true;
            // Also a control-gated count, but this query takes the loaded Cliente object rather
            // than its code.
            bool attivoEstrattoConto = bEstrattoConto_AbilitatoControllo ? Login.BraneLio.BLL.GestioneAmministrazioneEStatistiche.GetRigheEstrattoConto(Login.BraneLio.Ambiente.ambienteCorrente, cliente, null, null, null, null, null, null, null, null).Count > 0 : true;
            bool attivoContatti = false;
            // Contacts are enabled only when GetRiferimentiAziendali returns at least one entry
            // for the customer. There is no control flag for this check, so the query always runs.
            if (Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetRiferimentiAziendali(codiceClienteInterno, true).Count > 0)
            {
                attivoContatti = true;

            }
            else if (Login.BraneLio.Ambiente.ambienteCorrente.SoggettoDAL.GetRiferimentiAziendali(codiceClienteInterno, true).Count == 0)
            {
                attivoContatti = false;
            }
            // All customer-side flags are published together here. Each assignment raises its own
            // PropertyChanged.
            this.bScontoPerCliente_Enabled = attivoIndirizzo;
            this.bResiduo_Enabled = attivoResiduo;
            this.bScadenzarioCliente_Enabled = attivoSoloEsposizioneScadenza;
            this.bEstrattoConto_Enabled = attivoEstrattoConto;
            bContatti_Enabled = attivoContatti;

            // Outside preferiti mode the _Visible flags are not recomputed here, so they keep
            // whatever the last SetPulsantiVisibili produced.
            if (isGestionePreferiti)
                SetPulsantiVisibili();

            // Example: with bResiduo_AbilitatoControllo false and bResiduo_SegnalaAlert true,
            // attivoResiduo is true without any query, so the method returns true for every
            // customer.
            if ((attivoResiduo && bResiduo_SegnalaAlert) || (attivoSoloEsposizioneScadenza && bScadenzarioCliente_SegnalaAlert))
                return true;

            return false;
        }

        /// <summary>
        /// Refreshes the article-side buttons. The optional header customer and customer code gate
        /// the history and residual checks, DisabilitaAlternativiAccessori suppresses the
        /// related-article group, and a non-null rigaOrdine reveals the tracking button. It returns
        /// true when any computed link is active and its alert flag is set.
        /// </summary>
        public bool SetCollegamentiArticoloAttivi(string codiceInternoArticolo, Cliente clienteDaTestata,bool DisabilitaAlternativiAccessori, string codiceInternoCliente, RigaOrdine rigaOrdine = null)
        {
            Articolo articolo = Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetArticoloFromCodiceInterno(codiceInternoArticolo);
            // The conditional operator binds last, so this reads as (control flag && not on
            // reservation) ? query : false. Unlike most checks here, a false control flag disables
            // the button. An article on reservation never gets it either.
            bool attivoarticoliInArrivo = bArticoliInArrivo_AbilitatoControllo && !articolo.IsSuPrenotazione ? Login.BraneLio.Ambiente.ambienteCorrente.DocumentoDAL.GetRigheOrdiniFornitoreXArticolo(codiceInternoArticolo, null, null).Count > 0 : false;
            // The opposite default applies here. With the control flag off, technical
            // characteristics count as present without a query. The same holds for packaging on
            // the next line.
            bool attivocaratteristicheTecniche = bCaratteristicheTecniche_AbilitatoControllo ? Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetListaCaratteristicheTecnicheXArticolo(codiceInternoArticolo).Count > 0 : true;
            bool attivoimballiArticolo = bImballiArticolo_AbilitatoControllo ? Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetListaImballiArticoloNonPrezzati(articolo).Count > 0 : true;
            bool attivoultimoVenduto = false;
            // Sales history needs some customer. The header customer's code is preferred, and
            // codiceInternoCliente is used only when the header customer is null.
            if (clienteDaTestata != null || codiceInternoCliente != null)
            {
                // The control flag is checked first, so a false flag skips the query and yields
                // false. The 1900 to 3999 date range takes every row. The address filter is null
                // when there is no header customer, but a header customer must have a non-null
                // IndirizzoSelezionato. Rows whose definitive document carries the balance causale
                // from the parameters are excluded before counting.
                attivoultimoVenduto = bUltimoVenduto_AbilitatoControllo && (Login.BraneLio.Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetStoricoVendite(clienteDaTestata?.CodiceInterno ?? codiceInternoCliente, codiceInternoArticolo, new DateTime(1900, 1, 1), new DateTime(3999, 12, 31), clienteDaTestata?.IndirizzoSelezionato.Codice, null, null).Where(x => x.PkDocDefinitivo.CausaleDocumento != Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.CausaleDocumentoDiSaldo).ToList().Count > 0 ? true : false);
            }
            bool attivocatalogo = false;
            // The catalog lookup uses articolo.Codice, not the internal code used elsewhere. It is
            // not control-gated, so it always runs, and a null articolo throws here at the latest.
            if (Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetListaLinkArticoloInCataloghi(articolo.Codice).Count > 0)
            {
                attivocatalogo = true;
            }
            else if (Login.BraneLio.Ambiente.ambienteCorrente.ArticoloDAL.GetListaLinkArticoloInCataloghi(articolo.Codice).Count == 0)
            {
                attivocatalogo = false;
            }
            bool attivoresiduo = false;
            // Residual quantity is only checked with a header customer and the control flag on,
            // otherwise it stays false. This differs from the customer refresh, where a false flag
            // enables Residuo.
            if (clienteDaTestata != null)
            {
                if (bResiduo_AbilitatoControllo)
                {

                    // A window of 100 years either side of now covers every order row. The button
                    // is enabled when the summed residual quantity is strictly positive.
                    attivoresiduo = Login.BraneLio.Ambiente.ambienteCorrente.DocumentoDAL.GetQtaResiduaRigheOrdineConResiduo(clienteDaTestata, articolo, DateTime.Now.AddYears(-100), DateTime.Now.AddYears(100)) > 0;

                }
            }
            // Both branches below assign true, so bVenduto_Enabled is always enabled after an
            // article refresh, whether or not the header customer matches the default customer.
            Cliente clienteDefault = Login.BraneLio.BLL.GestioneSoggetto.GetClienteDiDefault(Login.BraneLio.Ambiente.ambienteCorrente);
            if (clienteDaTestata == clienteDefault)
            {
                this.bVenduto_Enabled = true;
            }
            else
            {
                this.bVenduto_Enabled = true;
            }

            bool attivoDocumentoTecnico = false;
            bool attivoImmagineDocumentoTecnico = false;
            bool attivoImmagineDocumentoTecnicoArticolo = false;
            bool attivoSchedaTecnicaArticolo = false;
            bool attivoDocumentoGenericoArticolo = false;
            bool attivoCertificazioneArticolo = false;
            bool attivoSchedaGraficaArticolo = false;
            bool attivoDichiarazioneConformitaArticolo = false;

            // When technical documents are disabled in the parameters, all eight document-related
            // flags keep false.
            if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataDocumentiTecniciArticolo)
            {
                // The initial list is replaced by the out argument of GetStrutturaMenuArticolo. It
                // is built from the article's internal code and the current user's culture.
                List<RigaStrutturaGenerica> righe = new List<RigaStrutturaGenerica>();
                //Verifico se ho documenti tecnici
                Login.BraneLio.BLL.GestioneDocumentoTecnico.GetStrutturaMenuArticolo(Login.BraneLio.Ambiente.ambienteCorrente, articolo.CodiceInterno, out righe, Login.BraneLio.Ambiente.ambienteCorrente.UtenteCorrente.userCulture);

                // Groups the menu rows by document type. Each group's ListaElementi holds the
                // nodes found for that type.
                List<Login.BraneLio.Entity.InfoDocXTipoDocumento> listaElementi = Login.BraneLio.BLL.GestioneDocumentoTecnico.GetListaNrDocXTipoDocumento(Login.BraneLio.Ambiente.ambienteCorrente, righe, null);
                foreach (Login.BraneLio.Entity.InfoDocXTipoDocumento elm in listaElementi)
                {
                    // A type only counts when its group holds at least one node of type Documento.
                    // Groups holding only other node types leave their flag false.
                    if (elm.ListaElementi.Where(x => x.Tipo == TipoNodo.Documento).Count() > 0)
                    {
                        // Example: a group with TpDoc ArticoloSchedaTecnica and two Documento
                        // nodes sets attivoSchedaTecnicaArticolo. The 3D model type maps to the
                        // ImmagineDocumentoTecnicoArticolo flag, and
                        // ArticoloDocumentoTecnicoImmagine maps to ImmagineDocumentoTecnico. Types
                        // not listed are ignored.
                        switch (elm.TpDoc)
                        {
                            case TipoDocumento.ArticoloDocumentoTecnico:
                                attivoDocumentoTecnico = true;
                                break;
                            case TipoDocumento.ArticoloDocumentoTecnicoImmagine:
                                attivoImmagineDocumentoTecnico = true;
                                break;
                            case TipoDocumento.ArticoloSchedaTecnica:
                                attivoSchedaTecnicaArticolo = true;
                                break;
                            case TipoDocumento.ArticoloDocumentoGenerico:
                                attivoDocumentoGenericoArticolo = true;
                                break;
                            case TipoDocumento.ArticoloCertificazione:
                                attivoCertificazioneArticolo = true;
                                break;
                            case TipoDocumento.ArticoloSchedaGrafica:
                                attivoSchedaGraficaArticolo = true;
                                break;
                            case TipoDocumento.ArticoloDichiarazioneConformitaCE:
                                attivoDichiarazioneConformitaArticolo = true;
                                break;
                            case TipoDocumento.ArticoloImmagineModello3D:
                                attivoImmagineDocumentoTecnicoArticolo = true;
                                break;
                        }
                    }
                }
            }

            bool attivoAlternativi = false;
            bool attivoAccessori = false;
            bool attivoKit = false;
            bool attivoAttrezzature = false;
            bool attivoConsigliati = false;
            bool attivoArticoliDiCuiAccessori = false;
            bool pdfListino = false;
            // The whole related-article group, including the PDF price-list button, stays false
            // unless the parameter enables it and the caller did not pass
            // DisabilitaAlternativiAccessori.
            if (Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitatoAlternativiAccessori && !DisabilitaAlternativiAccessori)
            {
                // Each of the six lookups below enables its button when the returned list has at
                // least one entry. These queries run regardless of the matching
                // _AbilitatoControllo fields.
                if (Login.BraneLio.BLL.GestioneArticolo.GetListaAccessoriXArticolo(Login.BraneLio.Ambiente.ambienteCorrente,codiceInternoArticolo).Count() > 0)
                    attivoAccessori = true;
                else
                    attivoAccessori = false;

                if (Login.BraneLio.BLL.GestioneArticolo.GetListaAlternativiXArticolo(Login.BraneLio.Ambiente.ambienteCorrente,codiceInternoArticolo).Count() > 0)
                    attivoAlternativi = true;
                else
                    attivoAlternativi = false;

                // This lookup runs in the reverse direction: it lists articles for which this
                // article is an accessory, and it drives bArticoliDiCuiAccessori_Enabled.
                if (Login.BraneLio.BLL.GestioneArticolo.GetListaArticoliXAccessorio(Login.BraneLio.Ambiente.ambienteCorrente,codiceInternoArticolo).Count() > 0)
                    attivoArticoliDiCuiAccessori = true;
                else
                    attivoArticoliDiCuiAccessori = false;

                if (Login.BraneLio.BLL.GestioneArticolo.GetListaKitXArticolo(Login.BraneLio.Ambiente.ambienteCorrente,codiceInternoArticolo).Count() > 0)
                    attivoKit = true;
                else
                    attivoKit = false;

                if (Login.BraneLio.BLL.GestioneArticolo.GetListaConsigliatiXArticolo(Login.BraneLio.Ambiente.ambienteCorrente,codiceInternoArticolo).Count() > 0)
                    attivoConsigliati = true;
                else
                    attivoConsigliati = false;

                if (Login.BraneLio.BLL.GestioneArticolo.GetListaAttrezzatureXArticolo(Login.BraneLio.Ambiente.ambienteCorrente,codiceInternoArticolo).Count() > 0)
                    attivoAttrezzature = true;
                else
                    attivoAttrezzature = false;

                // The PDF price-list button depends only on a parameter, not on any data about
                // this article.
                pdfListino = Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazionePDFOrdine_Listino;

            }


            // All article-side flags are published together. Disponibilita and SchedaArticolo are
            // forced to true, and bVenduto_Enabled was already set above.
            this.bArticoliInArrivo_Enabled = attivoarticoliInArrivo;
            this.bCTecniche_Enabled = attivocaratteristicheTecniche;
            this.bImballi_Enabled = attivoimballiArticolo;
            this.bUltimoVenduto_Enabled = attivoultimoVenduto;
            this.bCatalogo_Enabled = attivocatalogo;
            // This overwrites whatever the customer refresh put into bResiduo_Enabled, so the flag
            // reflects whichever refresh ran last.
            this.bResiduo_Enabled = attivoresiduo;
            this.bDisponibilita_Enabled = true;
            this.bDocumentoTecnico_Enabled = attivoDocumentoTecnico;
            this.bSchedaTecnicaArticolo_Enabled = attivoSchedaTecnicaArticolo;
            this.bDocumentoGenericoArticolo_Enabled = attivoDocumentoGenericoArticolo;
            this.bCertificazioneArticolo_Enabled = attivoCertificazioneArticolo;
            this.bSchedaGraficaArticolo_Enabled = attivoSchedaGraficaArticolo;
            this.bDichiarazioneConformitaArticolo_Enabled = attivoDichiarazioneConformitaArticolo;
            this.bImmagineDocumentoTecnicoArticolo_Enabled = attivoImmagineDocumentoTecnicoArticolo;
            this.bImmagineDocumentoTecnico_Enabled = attivoImmagineDocumentoTecnico;
            this.bAlternativi_Enabled = attivoAlternativi;
            this.bAccessori_Enabled = attivoAccessori;
            this.bArticoliDiCuiAccessori_Enabled = attivoArticoliDiCuiAccessori;
            this.bKit_Enabled = attivoKit;
            this.bConsigliati_Enabled = attivoConsigliati;
            this.bAttrezzature_Enabled = attivoAttrezzature;
            this.bSchedaArticolo_Enabled = true;
            this.bPDFListino_Enabled = pdfListino;

            // As in the customer refresh, visibility is only recomputed here in preferiti mode.
            if (isGestionePreferiti)
                SetPulsantiVisibili();

            // The tracking button is only ever switched on here. A later call without rigaOrdine
            // leaves it visible, and SetPulsantiVisibili never touches it.
            if(rigaOrdine != null)
                bTrackingRigaOrdine_Visible = true;

            // pdfListino and the always-true Disponibilita and SchedaArticolo are not part of this
            // check. For CaratteristicheTecniche and ImballiArticolo, a false control flag yields
            // true, so their alert flag alone makes the method return true.
            if ((attivoarticoliInArrivo && bArticoliInArrivo_SegnalaAlert) 
                || (attivocaratteristicheTecniche && bCaratteristicheTecniche_SegnalaAlert)
                || (attivoimballiArticolo && bImballiArticolo_SegnalaAlert)
                || (attivoultimoVenduto && bUltimoVenduto_SegnalaAlert)
                || (attivocatalogo && bCatalogo_SegnalaAlert)
                || (attivoresiduo && bResiduo_SegnalaAlert)
                || (attivoDocumentoTecnico && bDocumentoTecnico_SegnalaAlert)
                || (attivoImmagineDocumentoTecnico && bImmagineDocumentoTecnico_SegnalaAlert)
                || (attivoSchedaTecnicaArticolo && bSchedaTecnicaArticolo_SegnalaAlert)
                || (attivoDocumentoGenericoArticolo && bDocumentoGenericoArticolo_SegnalaAlert)
                || (attivoCertificazioneArticolo && bCertificazioneArticolo_SegnalaAlert)
                || (attivoSchedaGraficaArticolo && bSchedaGraficaArticolo_SegnalaAlert)
                || (attivoDichiarazioneConformitaArticolo && bDichiarazioneConformitaArticolo_SegnalaAlert)
                || (attivoImmagineDocumentoTecnicoArticolo && bImmagineDocumentoTecnicoArticolo_SegnalaAlert)
                || (attivoAlternativi && bAlternativi_SegnalaAlert)
                || (attivoAccessori && bAccessori_SegnalaAlert)
                || (attivoArticoliDiCuiAccessori && bArticoliDiCuiAccessori_SegnalaAlert)
                || (attivoKit && bKit_SegnalaAlert)
                || (attivoConsigliati && bConsigliati_SegnalaAlert)
                || (attivoAttrezzature && bAttrezzature_SegnalaAlert)
                )
                return true;

            return false;
        }

        /// <summary>
        /// Sets 37 enabled flags to the same value and then recomputes visibility.
        /// bScontoPerCliente_Enabled, bKit_Enabled, bAttrezzature_Enabled, bConsigliati_Enabled and
        /// bPDFListino_Enabled are not in the list and keep their previous values.
        /// </summary>
        public void SetAllButton_isEnabled(bool isEnabled)
        {
            this.bCreaDocumento_Enabled = isEnabled;
            this.bDocumentiCliente_Enabled = isEnabled;
            this.bModificaDoc_Enabled = isEnabled;
            this.bEliminaDoc_Enabled = isEnabled;
            this.bStatoCliente_Enabled = isEnabled;
            this.bEsposizione_Enabled = isEnabled;
            this.bClientiBloccati_Enabled = isEnabled;
            this.bVenduto_Enabled = isEnabled;
            this.bMargine_Enabled = isEnabled;
            this.bAnagrafica_Enabled = isEnabled;
            this.bContatti_Enabled = isEnabled;
            this.bDestinazioni_Enabled = isEnabled;
            this.bDisponibilita_Enabled = isEnabled;
            this.bArticoliInArrivo_Enabled = isEnabled;
            this.bCTecniche_Enabled = isEnabled;
            this.bImballi_Enabled = isEnabled;
            this.bUltimoVenduto_Enabled = isEnabled;
            this.bSchedaArticolo_Enabled = isEnabled;
            this.bScadenzarioCliente_Enabled = isEnabled;
            this.bCatalogo_Enabled = isEnabled;
            this.bResiduo_Enabled = isEnabled;
            this.bEstrattoConto_Enabled = isEnabled;
            this.bConsegnato_Enabled = isEnabled;
            this.bImmagine3D_Enabled = isEnabled;
            this.bOmaggio_Enabled = isEnabled;
            this.bDescrizioneAggiuntiva_Enabled = isEnabled;
            this.bDocumentoTecnico_Enabled = isEnabled;
            this.bSchedaTecnicaArticolo_Enabled = isEnabled;
            this.bDocumentoGenericoArticolo_Enabled = isEnabled;
            this.bCertificazioneArticolo_Enabled = isEnabled;
            this.bSchedaGraficaArticolo_Enabled = isEnabled;
            this.bDichiarazioneConformitaArticolo_Enabled = isEnabled;
            this.bImmagineDocumentoTecnicoArticolo_Enabled = isEnabled;
            this.bImmagineDocumentoTecnico_Enabled = isEnabled;
            this.bAlternativi_Enabled = isEnabled;
            this.bAccessori_Enabled = isEnabled;
            this.bArticoliDiCuiAccessori_Enabled = isEnabled;
            // Visibility is recomputed with this instance's isTipoVisualON. With it true and
            // isEnabled false, every button covered above becomes hidden.
            SetPulsantiVisibili();
        }

        /// <summary>
        /// Copies 42 enabled flags from another model, including the five that
        /// SetAllButton_isEnabled skips. It does not copy _Visible flags,
        /// bTrackingRigaOrdine_Visible or any _AbilitatoControllo or _SegnalaAlert field. A null
        /// argument throws on the first read.
        /// </summary>
        public void SetPreferitiAttiviFromCollegamenti(PulsantiCollegamentiModel modelCollegamenti)
        {
            this.bCreaDocumento_Enabled = modelCollegamenti.bCreaDocumento_Enabled;
            this.bDocumentiCliente_Enabled = modelCollegamenti.bDocumentiCliente_Enabled;
            this.bModificaDoc_Enabled = modelCollegamenti.bModificaDoc_Enabled;
            this.bEliminaDoc_Enabled = modelCollegamenti.bEliminaDoc_Enabled;
            this.bStatoCliente_Enabled = modelCollegamenti.bStatoCliente_Enabled;
            this.bEsposizione_Enabled = modelCollegamenti.bEsposizione_Enabled;
            this.bClientiBloccati_Enabled = modelCollegamenti.bClientiBloccati_Enabled;
            this.bVenduto_Enabled = modelCollegamenti.bVenduto_Enabled;
            this.bMargine_Enabled = modelCollegamenti.bMargine_Enabled;
            this.bAnagrafica_Enabled = modelCollegamenti.bAnagrafica_Enabled;
            this.bContatti_Enabled = modelCollegamenti.bContatti_Enabled;
            this.bDestinazioni_Enabled = modelCollegamenti.bDestinazioni_Enabled;
            this.bDisponibilita_Enabled = modelCollegamenti.bDisponibilita_Enabled;
            this.bArticoliInArrivo_Enabled = modelCollegamenti.bArticoliInArrivo_Enabled;
            this.bCTecniche_Enabled = modelCollegamenti.bCTecniche_Enabled;
            this.bImballi_Enabled = modelCollegamenti.bImballi_Enabled;
            this.bUltimoVenduto_Enabled = modelCollegamenti.bUltimoVenduto_Enabled;
            this.bSchedaArticolo_Enabled = modelCollegamenti.bSchedaArticolo_Enabled;
            this.bScadenzarioCliente_Enabled = modelCollegamenti.bScadenzarioCliente_Enabled;
            this.bCatalogo_Enabled = modelCollegamenti.bCatalogo_Enabled;
            this.bResiduo_Enabled = modelCollegamenti.bResiduo_Enabled;
            this.bEstrattoConto_Enabled = modelCollegamenti.bEstrattoConto_Enabled;
            this.bConsegnato_Enabled = modelCollegamenti.bConsegnato_Enabled;
            this.bScontoPerCliente_Enabled = modelCollegamenti.bScontoPerCliente_Enabled;
            this.bImmagine3D_Enabled = modelCollegamenti.bImmagine3D_Enabled;
            this.bOmaggio_Enabled = modelCollegamenti.bOmaggio_Enabled;
            this.bDescrizioneAggiuntiva_Enabled = modelCollegamenti.bDescrizioneAggiuntiva_Enabled;
            this.bDocumentoTecnico_Enabled = modelCollegamenti.bDocumentoTecnico_Enabled;
            this.bSchedaTecnicaArticolo_Enabled = modelCollegamenti.bSchedaTecnicaArticolo_Enabled;
            this.bDocumentoGenericoArticolo_Enabled = modelCollegamenti.bDocumentoGenericoArticolo_Enabled;
            this.bCertificazioneArticolo_Enabled = modelCollegamenti.bCertificazioneArticolo_Enabled;
            this.bSchedaGraficaArticolo_Enabled = modelCollegamenti.bSchedaGraficaArticolo_Enabled;
            this.bDichiarazioneConformitaArticolo_Enabled = modelCollegamenti.bDichiarazioneConformitaArticolo_Enabled;
            this.bImmagineDocumentoTecnicoArticolo_Enabled = modelCollegamenti.bImmagineDocumentoTecnicoArticolo_Enabled;
            this.bImmagineDocumentoTecnico_Enabled = modelCollegamenti.bImmagineDocumentoTecnico_Enabled;
            this.bAlternativi_Enabled = modelCollegamenti.bAlternativi_Enabled;
            this.bAccessori_Enabled = modelCollegamenti.bAccessori_Enabled;
            this.bArticoliDiCuiAccessori_Enabled = modelCollegamenti.bArticoliDiCuiAccessori_Enabled;
            this.bKit_Enabled = modelCollegamenti.bKit_Enabled;
            this.bAttrezzature_Enabled = modelCollegamenti.bAttrezzature_Enabled;
            this.bConsigliati_Enabled = modelCollegamenti.bConsigliati_Enabled;
            this.bPDFListino_Enabled = modelCollegamenti.bPDFListino_Enabled;

            // The _Visible flags are rebuilt from the copied enabled flags using this instance's
            // own isTipoVisualON, not the source model's.
            SetPulsantiVisibili();
        }

        /// <summary>
        /// With isTipoVisualON true, each _Visible flag takes the current value of its _Enabled
        /// flag, so only active links show. Otherwise every button is shown, disabled ones
        /// included. bTrackingRigaOrdine_Visible is managed separately and is not touched in either
        /// branch.
        /// </summary>
        public void SetPulsantiVisibili()
        {
            // The enabled flags are read at call time. Any later change to an _Enabled flag does
            // not update visibility until this method runs again.
            if (isTipoVisualON)
            {
                this.bCreaDocumento_Visible = bCreaDocumento_Enabled;
                this.bDocumentiCliente_Visible = bDocumentiCliente_Enabled;
                this.bModificaDoc_Visible = bModificaDoc_Enabled;
                this.bEliminaDoc_Visible = bEliminaDoc_Enabled;
                this.bStatoCliente_Visible = bStatoCliente_Enabled;
                this.bEsposizione_Visible = bEsposizione_Enabled;
                this.bClientiBloccati_Visible = bClientiBloccati_Enabled;
                this.bScadenzarioCliente_Visible = bScadenzarioCliente_Enabled;
                this.bVenduto_Visible = bVenduto_Enabled;
                this.bMargine_Visible = bMargine_Enabled;
                this.bAnagrafica_Visible = bAnagrafica_Enabled;
                this.bContatti_Visible = bContatti_Enabled;
                this.bDestinazioni_Visible = bDestinazioni_Enabled;
                this.bDisponibilita_Visible = bDisponibilita_Enabled;
                this.bImballi_Visible = bImballi_Enabled;
                this.bCTecniche_Visible = bCTecniche_Enabled;
                this.bArticoliInArrivo_Visible = bArticoliInArrivo_Enabled;
                this.bUltimoVenduto_Visible = bUltimoVenduto_Enabled;
                this.bSchedaArticolo_Visible = bSchedaArticolo_Enabled;
                this.bCatalogo_Visible = bCatalogo_Enabled;
                this.bConsegnato_Visible = bConsegnato_Enabled;
                this.bScontoPerCliente_Visible = bScontoPerCliente_Enabled;
                this.bResiduo_Visible = bResiduo_Enabled;
                this.bEstrattoConto_Visible = bEstrattoConto_Enabled;
                this.bEstrattoConto_Visible = bEstrattoConto_Visible;
                this.bImmagine3D_Visible = bImmagine3D_Enabled;
                this.bOmaggio_Visible = bOmaggio_Enabled;
                this.bDescrizioneAggiuntiva_Visible = bDescrizioneAggiuntiva_Enabled;
                this.bDocumentoTecnico_Visible = bDocumentoTecnico_Enabled;
                this.bSchedaTecnicaArticolo_Visible = bSchedaTecnicaArticolo_Enabled;
                this.bDocumentoGenericoArticolo_Visible = bDocumentoGenericoArticolo_Enabled;
                this.bCertificazioneArticolo_Visible = bCertificazioneArticolo_Enabled;
                this.bSchedaGraficaArticolo_Visible = bSchedaGraficaArticolo_Enabled;
                this.bDichiarazioneConformitaArticolo_Visible = bDichiarazioneConformitaArticolo_Enabled;
                this.bImmagineDocumentoTecnicoArticolo_Visible = bImmagineDocumentoTecnicoArticolo_Enabled;
                this.bImmagineDocumentoTecnico_Visible = bImmagineDocumentoTecnico_Enabled;
                this.bAlternativi_Visible = bAlternativi_Enabled;
                this.bAccessori_Visible = bAccessori_Enabled;
                this.bArticoliDiCuiAccessori_Visible = bArticoliDiCuiAccessori_Enabled;
                this.bKit_Visible = bKit_Enabled;
                this.bAttrezzature_Visible = bAttrezzature_Enabled;
                this.bConsigliati_Visible = bConsigliati_Enabled;
                this.bPDFListino_Visible = bPDFListino_Enabled;
            }
            else
            {
                // Every listed button is made visible regardless of its enabled state, so disabled
                // buttons remain on screen in this mode.
                this.bCreaDocumento_Visible = true;
                this.bDocumentiCliente_Visible = true;
                this.bModificaDoc_Visible = true;
                this.bEliminaDoc_Visible = true;
                this.bStatoCliente_Visible = true;
                this.bEsposizione_Visible = true;
                this.bClientiBloccati_Visible = true;
                this.bScadenzarioCliente_Visible = true;
                this.bVenduto_Visible = true;
                this.bMargine_Visible = true;
                this.bAnagrafica_Visible = true;
                this.bContatti_Visible = true;
                this.bDestinazioni_Visible = true;
                this.bDisponibilita_Visible = true;
                this.bImballi_Visible = true;
                this.bCTecniche_Visible = true;
                this.bArticoliInArrivo_Visible = true;
                this.bUltimoVenduto_Visible = true;
                this.bSchedaArticolo_Visible = true;
                this.bCatalogo_Visible = true;
                this.bConsegnato_Visible = true;
                this.bScontoPerCliente_Visible = true;
                this.bResiduo_Visible = true;
                this.bEstrattoConto_Visible = true;
                this.bImmagine3D_Visible = true;
                this.bOmaggio_Visible = true;
                this.bDescrizioneAggiuntiva_Visible = true;
                this.bDocumentoTecnico_Visible = true;
                this.bSchedaTecnicaArticolo_Visible = true;
                this.bDocumentoGenericoArticolo_Visible = true;
                this.bCertificazioneArticolo_Visible = true;
                this.bSchedaGraficaArticolo_Visible = true;
                this.bDichiarazioneConformitaArticolo_Visible = true;
                this.bImmagineDocumentoTecnicoArticolo_Visible = true;
                this.bImmagineDocumentoTecnico_Visible = true;
                this.bAlternativi_Visible = true;
                this.bAccessori_Visible = true;
                this.bArticoliDiCuiAccessori_Visible = true;
                this.bKit_Visible = true;
                this.bAttrezzature_Visible = true;
                this.bConsigliati_Visible = true;
                this.bPDFListino_Visible = true;
            }
        }

        #region OGGETTI PAGINA

        string _Codice_text;
        public string Codice_text
        {
            get { return _Codice_text; }
            set
            {
                _Codice_text = value;
                OnPropertyChanged("Codice_text");
            }
        }

        string _Descrizione_text;
        public string Descrizione_text
        {
            get { return _Descrizione_text; }
            set
            {
                _Descrizione_text = value;
                OnPropertyChanged("Descrizione_text");
            }
        }

        string _indirizzoCliente_text;
        public string IndirizzoCliente_text
        {
            get { return _indirizzoCliente_text; }
            set
            {
                _indirizzoCliente_text = value;
                OnPropertyChanged("IndirizzoCliente_text");
            }
        }

        /// <summary>
        /// A plain bindable flag. Nothing in this class reads or writes it.
        /// </summary>
        bool _isVisibileSelettorePreferiti;
        public bool isVisibileSelettorePreferiti
        {
            get { return _isVisibileSelettorePreferiti; }
            set
            {
                _isVisibileSelettorePreferiti = value;
                OnPropertyChanged("isVisibileSelettorePreferiti");
            }
        }

        /// <summary>
        /// The display mode read by SetPulsantiVisibili. Its setter also picks the translated label
        /// for the mode.
        /// </summary>
        bool _isTipoVisualON;
        public bool isTipoVisualON
        {
            get { return _isTipoVisualON; }
            set
            {
                // The field is stored before the label is updated, so a listener on
                // lTipoVisual_Text already sees the new mode. isTipoVisualON itself is notified
                // last.
                _isTipoVisualON = value;
                if (value)
                    lTipoVisual_Text = TranslateHelper.GetLabel("PulsantiCollegamenti.VisualizzaSoloAttivi");
                else
                    lTipoVisual_Text = TranslateHelper.GetLabel("PulsantiCollegamenti.VisualizzaTutti");
                // Changing the mode does not recompute the _Visible flags. A caller must still run
                // SetPulsantiVisibili for the buttons to follow.
                OnPropertyChanged("isTipoVisualON");
            }
        }

        bool _swTipoVisual_isOn;
        /// <summary>
        /// Bound separately from isTipoVisualON. Writing it only notifies its own name and does not
        /// change the mode or the label.
        /// </summary>
        public bool swTipoVisual_isOn
        {
            get { return _swTipoVisual_isOn; }
            set
            {
                _swTipoVisual_isOn = value;
                OnPropertyChanged("swTipoVisual_isOn");

            }
        }

        string _lTipoVisual_Text;
        public string lTipoVisual_Text
        {
            get { return _lTipoVisual_Text; }
            set
            {
                _lTipoVisual_Text = value;
                OnPropertyChanged("lTipoVisual_Text");
            }
        }

        string _labelColonne;
        public string labelColonne
        {
            get { return _labelColonne; }
            set
            {
                _labelColonne = value;
                OnPropertyChanged("labelColonne");
            }
        }

        /// <summary>
        /// Besides notifying bindings, the setter pushes the value to the controller first. It
        /// therefore needs a non-null controller even when nothing is bound.
        /// </summary>
        bool _Minus_IsVisible;
        public bool Minus_IsVisible
        {
            get { return _Minus_IsVisible; }
            set
            {
                _Minus_IsVisible = value;
                controller.SetMinusImageEnabled(value);
                OnPropertyChanged("Minus_IsVisible");
            }
        }

        /// <summary>
        /// Follows the same pattern as Minus_IsVisible: the controller is updated before the
        /// PropertyChanged notification.
        /// </summary>
        bool _Plus_IsVisible;
        public bool Plus_IsVisible
        {
            get { return _Plus_IsVisible; }
            set
            {
                _Plus_IsVisible = value;
                controller.SetPlusImageEnabled(value);
                OnPropertyChanged("Plus_IsVisible");
            }
        }

        /// <summary>
        /// Each _Enabled property below stores the value and raises PropertyChanged with its own
        /// name, with no equality check. Assigning an unchanged value still notifies.
        /// </summary>
        bool _bCreaDocumento_Enabled;
        public bool bCreaDocumento_Enabled
        {
            get { return _bCreaDocumento_Enabled; }
            set
            {
                _bCreaDocumento_Enabled = value;
                OnPropertyChanged("bCreaDocumento_Enabled");
            }
        }

        bool _bDocumentiCliente_Enabled;
        public bool bDocumentiCliente_Enabled
        {
            get { return _bDocumentiCliente_Enabled; }
            set
            {
                _bDocumentiCliente_Enabled = value;
                OnPropertyChanged("bDocumentiCliente_Enabled");
            }
        }

        bool _bModificaDoc_Enabled;
        public bool bModificaDoc_Enabled
        {
            get { return _bModificaDoc_Enabled; }
            set
            {
                _bModificaDoc_Enabled = value;
                OnPropertyChanged("bModificaDoc_Enabled");
            }
        }

        bool _bEliminaDoc_Enabled;
        public bool bEliminaDoc_Enabled
        {
            get { return _bEliminaDoc_Enabled; }
            set
            {
                _bEliminaDoc_Enabled = value;
                OnPropertyChanged("bEliminaDoc_Enabled");
            }
        }

        bool _bStatoCliente_Enabled;
        public bool bStatoCliente_Enabled
        {
            get { return _bStatoCliente_Enabled; }
            set
            {
                _bStatoCliente_Enabled = value;
                OnPropertyChanged("bStatoCliente_Enabled");
            }
        }
        bool _bEsposizione_Enabled;
        public bool bEsposizione_Enabled
        {
            get { return _bEsposizione_Enabled; }
            set
            {
                _bEsposizione_Enabled = value;
                OnPropertyChanged("bEsposizione_Enabled");
            }
        }
        bool _bClientiBloccati_Enabled;
        public bool bClientiBloccati_Enabled
        {
            get { return _bClientiBloccati_Enabled; }
            set
            {
                _bClientiBloccati_Enabled = value;
                OnPropertyChanged("bClientiBloccati_Enabled");
            }
        }

        /// <summary>
        /// After an article refresh this flag is always true. Only SetAllButton_isEnabled and
        /// SetPreferitiAttiviFromCollegamenti can set it otherwise.
        /// </summary>
        bool _bVenduto_Enabled;
        public bool bVenduto_Enabled
        {
            get { return _bVenduto_Enabled; }
            set
            {
                _bVenduto_Enabled = value;
                OnPropertyChanged("bVenduto_Enabled");
            }
        }

        bool _bMargine_Enabled;
        public bool bMargine_Enabled
        {
            get { return _bMargine_Enabled; }
            set
            {
                _bMargine_Enabled = value;
                OnPropertyChanged("bMargine_Enabled");
            }
        }

        /// <summary>
        /// The non-preferiti constructor sets this false, and neither refresh method writes it
        /// afterwards.
        /// </summary>
        bool _bAnagrafica_Enabled;
        public bool bAnagrafica_Enabled
        {
            get { return _bAnagrafica_Enabled; }
            set
            {
                _bAnagrafica_Enabled = value;
                OnPropertyChanged("bAnagrafica_Enabled");
            }
        }

        /// <summary>
        /// Written by the customer refresh from the contacts lookup, and forced false by the
        /// non-preferiti constructor.
        /// </summary>
        bool _bContatti_Enabled;
        public bool bContatti_Enabled
        {
            get { return _bContatti_Enabled; }
            set
            {
                _bContatti_Enabled = value;
                OnPropertyChanged("bContatti_Enabled");
            }
        }

        bool _bDestinazioni_Enabled;
        public bool bDestinazioni_Enabled
        {
            get { return _bDestinazioni_Enabled; }
            set
            {
                _bDestinazioni_Enabled = value;
                OnPropertyChanged("bDestinazioni_Enabled");
            }
        }

        /// <summary>
        /// The article refresh always sets this true.
        /// </summary>
        bool _bDisponibilita_Enabled;
        public bool bDisponibilita_Enabled
        {
            get { return _bDisponibilita_Enabled; }
            set
            {
                _bDisponibilita_Enabled = value;
                OnPropertyChanged("bDisponibilita_Enabled");
            }
        }

        bool _bImballi_Enabled;
        public bool bImballi_Enabled
        {
            get { return _bImballi_Enabled; }
            set
            {
                _bImballi_Enabled = value;
                OnPropertyChanged("bImballi_Enabled");
            }
        }

        bool _bCTecniche_Enabled;
        public bool bCTecniche_Enabled
        {
            get { return _bCTecniche_Enabled; }
            set
            {
                _bCTecniche_Enabled = value;
                OnPropertyChanged("bCTecniche_Enabled");
            }
        }

        bool _bArticoliInArrivo_Enabled;
        public bool bArticoliInArrivo_Enabled
        {
            get { return _bArticoliInArrivo_Enabled; }
            set
            {
                _bArticoliInArrivo_Enabled = value;
                OnPropertyChanged("bArticoliInArrivo_Enabled");
            }
        }

        bool _bUltimoVenduto_Enabled;
        public bool bUltimoVenduto_Enabled
        {
            get { return _bUltimoVenduto_Enabled; }
            set
            {
                _bUltimoVenduto_Enabled = value;
                OnPropertyChanged("bUltimoVenduto_Enabled");
            }
        }

        bool _bSchedaArticolo_Enabled;
        public bool bSchedaArticolo_Enabled
        {
            get { return _bSchedaArticolo_Enabled; }
            set
            {
                _bSchedaArticolo_Enabled = value;
                OnPropertyChanged("bSchedaArticolo_Enabled");
            }
        }

        bool _bScadenzarioCliente_Enabled;
        public bool bScadenzarioCliente_Enabled
        {
            get { return _bScadenzarioCliente_Enabled; }
            set
            {
                _bScadenzarioCliente_Enabled = value;
                OnPropertyChanged("bScadenzarioCliente_Enabled");
            }
        }

        bool _bCatalogo_Enabled;
        public bool bCatalogo_Enabled
        {
            get { return _bCatalogo_Enabled; }
            set
            {
                _bCatalogo_Enabled = value;
                OnPropertyChanged("bCatalogo_Enabled");
            }
        }

        /// <summary>
        /// Only SetAllButton_isEnabled and SetPreferitiAttiviFromCollegamenti write this flag.
        /// Neither refresh method computes it.
        /// </summary>
        bool _bConsegnato_Enabled;
        public bool bConsegnato_Enabled
        {
            get { return _bConsegnato_Enabled; }
            set
            {
                _bConsegnato_Enabled = value;
                OnPropertyChanged("bConsegnato_Enabled");
            }
        }

        /// <summary>
        /// Written by both refresh methods under different rules, so its value comes from the most
        /// recent refresh.
        /// </summary>
        bool _bResiduo_Enabled;
        public bool bResiduo_Enabled
        {
            get { return _bResiduo_Enabled; }
            set
            {
                _bResiduo_Enabled = value;
                OnPropertyChanged("bResiduo_Enabled");
            }
        }

        bool _bImmagine3D_Enabled;
        public bool bImmagine3D_Enabled
        {
            get { return _bImmagine3D_Enabled; }
            set
            {
                _bImmagine3D_Enabled = value;
                OnPropertyChanged("bImmagine3D_Enabled");
            }
        }

        bool _bDescrizioneAggiuntiva_Enabled;
        public bool bDescrizioneAggiuntiva_Enabled
        {
            get { return _bDescrizioneAggiuntiva_Enabled; }
            set
            {
                _bDescrizioneAggiuntiva_Enabled = value;
                OnPropertyChanged("bDescrizioneAggiuntiva_Enabled");
            }
        }

        bool _bOmaggio_Enabled;
        public bool bOmaggio_Enabled
        {
            get { return _bOmaggio_Enabled; }
            set
            {
                _bOmaggio_Enabled = value;
                OnPropertyChanged("bOmaggio_Enabled");
            }
        }

        bool _bEstrattoConto_Enabled;
        public bool bEstrattoConto_Enabled
        {
            get { return _bEstrattoConto_Enabled; }
            set
            {
                _bEstrattoConto_Enabled = value;
                OnPropertyChanged("bEstrattoConto_Enabled");
            }
        }

        /// <summary>
        /// SetAllButton_isEnabled does not touch this flag. It changes only through the customer
        /// refresh or a copy from another model.
        /// </summary>
        bool _bScontoPerCliente_Enabled;

        public bool bScontoPerCliente_Enabled
        {
            get { return _bScontoPerCliente_Enabled; }
            set
            {
                _bScontoPerCliente_Enabled = value;
                OnPropertyChanged("bScontoPerCliente_Enabled");
            }
        }

        bool _bDocumentoTecnico_Enabled;
        public bool bDocumentoTecnico_Enabled
        {
            get { return _bDocumentoTecnico_Enabled; }
            set
            {
                _bDocumentoTecnico_Enabled = value;
                OnPropertyChanged("bDocumentoTecnico_Enabled");
            }
        }

        bool _bImmagineDocumentoTecnico_Enabled;
        public bool bImmagineDocumentoTecnico_Enabled
        {
            get { return _bImmagineDocumentoTecnico_Enabled; }
            set
            {
                _bImmagineDocumentoTecnico_Enabled = value;
                OnPropertyChanged("bImmagineDocumentoTecnico_Enabled");
            }
        }

        bool _bSchedaTecnicaArticolo_Enabled;
        public bool bSchedaTecnicaArticolo_Enabled
        {
            get { return _bSchedaTecnicaArticolo_Enabled; }
            set
            {
                _bSchedaTecnicaArticolo_Enabled = value;
                OnPropertyChanged("bSchedaTecnicaArticolo_Enabled");
            }
        }

        bool _bDocumentoGenericoArticolo_Enabled;
        public bool bDocumentoGenericoArticolo_Enabled
        {
            get { return _bDocumentoGenericoArticolo_Enabled; }
            set
            {
                _bDocumentoGenericoArticolo_Enabled = value;
                OnPropertyChanged("bDocumentoGenericoArticolo_Enabled");
            }
        }

        bool _bCertificazioneArticolo_Enabled;
        public bool bCertificazioneArticolo_Enabled
        {
            get { return _bCertificazioneArticolo_Enabled; }
            set
            {
                _bCertificazioneArticolo_Enabled = value;
                OnPropertyChanged("bCertificazioneArticolo_Enabled");
            }
        }

        bool _bSchedaGraficaArticolo_Enabled;
        public bool bSchedaGraficaArticolo_Enabled
        {
            get { return _bSchedaGraficaArticolo_Enabled; }
            set
            {
                _bSchedaGraficaArticolo_Enabled = value;
                OnPropertyChanged("bSchedaGraficaArticolo_Enabled");
            }
        }

        bool _bDichiarazioneConformitaArticolo_Enabled;
        public bool bDichiarazioneConformitaArticolo_Enabled
        {
            get { return _bDichiarazioneConformitaArticolo_Enabled; }
            set
            {
                _bDichiarazioneConformitaArticolo_Enabled = value;
                OnPropertyChanged("bDichiarazioneConformitaArticolo_Enabled");
            }
        }

        bool _bImmagineDocumentoTecnicoArticolo_Enabled;
        public bool bImmagineDocumentoTecnicoArticolo_Enabled
        {
            get { return _bImmagineDocumentoTecnicoArticolo_Enabled; }
            set
            {
                _bImmagineDocumentoTecnicoArticolo_Enabled = value;
                OnPropertyChanged("bImmagineDocumentoTecnicoArticolo_Enabled");
            }
        }

        bool _bAlternativi_Enabled;
        public bool bAlternativi_Enabled
        {
            get { return _bAlternativi_Enabled; }
            set
            {
                _bAlternativi_Enabled = value;
                OnPropertyChanged("bAlternativi_Enabled");
            }
        }

        bool _bAccessori_Enabled;
        public bool bAccessori_Enabled
        {
            get { return _bAccessori_Enabled; }
            set
            {
                _bAccessori_Enabled = value;
                OnPropertyChanged("bAccessori_Enabled");
            }
        }
        /// <summary>
        /// Like Attrezzature and Consigliati, this flag is not covered by SetAllButton_isEnabled.
        /// Only the article refresh or a copy changes it.
        /// </summary>
        bool _bKit_Enabled;
        public bool bKit_Enabled
        {
            get { return _bKit_Enabled; }
            set
            {
                _bKit_Enabled = value;
                OnPropertyChanged("bKit_Enabled");
            }
        }

        bool _bAttrezzature_Enabled;
        public bool bAttrezzature_Enabled
        {
            get { return _bAttrezzature_Enabled; }
            set
            {
                _bAttrezzature_Enabled = value;
                OnPropertyChanged("bAttrezzature_Enabled");
            }
        }
        bool _bConsigliati_Enabled;
        public bool bConsigliati_Enabled
        {
            get { return _bConsigliati_Enabled; }
            set
            {
                _bConsigliati_Enabled = value;
                OnPropertyChanged("bConsigliati_Enabled");
            }
        }
        bool _bArticoliDiCuiAccessori_Enabled;
        public bool bArticoliDiCuiAccessori_Enabled
        {
            get { return _bArticoliDiCuiAccessori_Enabled; }
            set
            {
                _bArticoliDiCuiAccessori_Enabled = value;
                OnPropertyChanged("bArticoliDiCuiAccessori_Enabled");
            }
        }
        /// <summary>
        /// Only set to true, by the article refresh when an order row is supplied. No method in
        /// this class resets it.
        /// </summary>
        bool _bTrackingRigaOrdine_Visible;
        public bool bTrackingRigaOrdine_Visible
        {
            get { return _bTrackingRigaOrdine_Visible; }
            set
            {
                _bTrackingRigaOrdine_Visible = value;
                OnPropertyChanged("bTrackingRigaOrdine_Visible");
            }
        }
        /// <summary>
        /// Enabled only when the related-article group is active and the PDF price-list parameter
        /// is on.
        /// </summary>
        bool _bPDFListino_Enabled;
        public bool bPDFListino_Enabled
        {
            get { return _bPDFListino_Enabled; }
            set
            {
                _bPDFListino_Enabled = value;
                OnPropertyChanged("bPDFListino_Enabled");
            }
        }
        /// <summary>
        /// Derived in SetPulsantiVisibili like the other _Visible flags. It mirrors
        /// bPDFListino_Enabled in the mode that shows only active links.
        /// </summary>
        bool _bPDFListino_Visible;
        public bool bPDFListino_Visible
        {
            get { return _bPDFListino_Visible; }
            set
            {
                _bPDFListino_Visible = value;
                OnPropertyChanged("bPDFListino_Visible");
            }
        }

        /// <summary>
        /// Each _Visible property below follows the same store-then-notify pattern as the _Enabled
        /// ones. They are normally written only by SetPulsantiVisibili.
        /// </summary>
        bool _bCreaDocumento_Visible;
        public bool bCreaDocumento_Visible
        {
            get { return _bCreaDocumento_Visible; }
            set
            {
                _bCreaDocumento_Visible = value;
                OnPropertyChanged("bCreaDocumento_Visible");
            }
        }

        bool _bDocumentiCliente_Visible;
        public bool bDocumentiCliente_Visible
        {
            get { return _bDocumentiCliente_Visible; }
            set
            {
                _bDocumentiCliente_Visible = value;
                OnPropertyChanged("bDocumentiCliente_Visible");
            }
        }

        bool _bModificaDoc_Visible;
        public bool bModificaDoc_Visible
        {
            get { return _bModificaDoc_Visible; }
            set
            {
                _bModificaDoc_Visible = value;
                OnPropertyChanged("bModificaDoc_Visible");
            }
        }

        bool _bEliminaDoc_Visible;
        public bool bEliminaDoc_Visible
        {
            get { return _bEliminaDoc_Visible; }
            set
            {
                _bEliminaDoc_Visible = value;
                OnPropertyChanged("bEliminaDoc_Visible");
            }
        }


        bool _bStatoCliente_Visible;
        public bool bStatoCliente_Visible
        {
            get { return _bStatoCliente_Visible; }
            set
            {
                _bStatoCliente_Visible = value;
                OnPropertyChanged("bStatoCliente_Visible");
            }
        }
        bool _bEsposizione_Visible;
        public bool bEsposizione_Visible
        {
            get { return _bEsposizione_Visible; }
            set
            {
                _bEsposizione_Visible = value;
                OnPropertyChanged("bEsposizione_Visible");
            }
        }
        bool _bClientiBloccati_Visible;
        public bool bClientiBloccati_Visible
        {
            get { return _bClientiBloccati_Visible; }
            set
            {
                _bClientiBloccati_Visible = value;
                OnPropertyChanged("bClientiBloccati_Visible");
            }
        }

        bool _bScadenzarioCliente_Visible;
        public bool bScadenzarioCliente_Visible
        {
            get { return _bScadenzarioCliente_Visible; }
            set
            {
                _bScadenzarioCliente_Visible = value;
                OnPropertyChanged("bScadenzarioCliente_Visible");
            }
        }

        bool _bVenduto_Visible;
        public bool bVenduto_Visible
        {
            get { return _bVenduto_Visible; }
            set
            {
                _bVenduto_Visible = value;
                OnPropertyChanged("bVenduto_Visible");
            }
        }

        bool _bMargine_Visible;
        public bool bMargine_Visible
        {
            get { return _bMargine_Visible; }
            set
            {
                _bMargine_Visible = value;
                OnPropertyChanged("bMargine_Visible");
            }
        }

        bool _bAnagrafica_Visible;
        public bool bAnagrafica_Visible
        {
            get { return _bAnagrafica_Visible; }
            set
            {
                _bAnagrafica_Visible = value;
                OnPropertyChanged("bAnagrafica_Visible");
            }
        }

        bool _bContatti_Visible;
        public bool bContatti_Visible
        {
            get { return _bContatti_Visible; }
            set
            {
                _bContatti_Visible = value;
                OnPropertyChanged("bContatti_Visible");
            }
        }

        bool _bDestinazioni_Visible;
        public bool bDestinazioni_Visible
        {
            get { return _bDestinazioni_Visible; }
            set
            {
                _bDestinazioni_Visible = value;
                OnPropertyChanged("bDestinazioni_Visible");
            }
        }

        bool _bDisponibilita_Visible;
        public bool bDisponibilita_Visible
        {
            get { return _bDisponibilita_Visible; }
            set
            {
                _bDisponibilita_Visible = value;
                OnPropertyChanged("bDisponibilita_Visible");
            }
        }

        bool _bImballi_Visible;
        public bool bImballi_Visible
        {
            get { return _bImballi_Visible; }
            set
            {
                _bImballi_Visible = value;
                OnPropertyChanged("bImballi_Visible");
            }
        }

        bool _bCTecniche_Visible;
        public bool bCTecniche_Visible
        {
            get { return _bCTecniche_Visible; }
            set
            {
                _bCTecniche_Visible = value;
                OnPropertyChanged("bCTecniche_Visible");
            }
        }

        bool _bArticoliInArrivo_Visible;
        public bool bArticoliInArrivo_Visible
        {
            get { return _bArticoliInArrivo_Visible; }
            set
            {
                _bArticoliInArrivo_Visible = value;
                OnPropertyChanged("bArticoliInArrivo_Visible");
            }
        }

        bool _bUltimoVenduto_Visible;
        public bool bUltimoVenduto_Visible
        {
            get { return _bUltimoVenduto_Visible; }
            set
            {
                _bUltimoVenduto_Visible = value;
                OnPropertyChanged("bUltimoVenduto_Visible");
            }
        }

        bool _bSchedaArticolo_Visible;
        public bool bSchedaArticolo_Visible
        {
            get { return _bSchedaArticolo_Visible; }
            set
            {
                _bSchedaArticolo_Visible = value;
                OnPropertyChanged("bSchedaArticolo_Visible");
            }
        }

        bool _bCatalogo_Visible;
        public bool bCatalogo_Visible
        {
            get { return _bCatalogo_Visible; }
            set
            {
                _bCatalogo_Visible = value;
                OnPropertyChanged("bCatalogo_Visible");
            }
        }

        bool _bConsegnato_Visible;
        public bool bConsegnato_Visible
        {
            get { return _bConsegnato_Visible; }
            set
            {
                _bConsegnato_Visible = value;
                OnPropertyChanged("bConsegnato_Visible");
            }
        }

        bool _bResiduo_Visible;
        public bool bResiduo_Visible
        {
            get { return _bResiduo_Visible; }
            set
            {
                _bResiduo_Visible = value;
                OnPropertyChanged("bResiduo_Visible");
            }
        }

        bool _bImmagine3D_Visible;
        public bool bImmagine3D_Visible
        {
            get { return _bImmagine3D_Visible; }
            set
            {
                _bImmagine3D_Visible = value;
                OnPropertyChanged("bImmagine3D_Visible");
            }
        }

        bool _bDescrizioneAggiuntiva_Visible;
        public bool bDescrizioneAggiuntiva_Visible
        {
            get { return _bDescrizioneAggiuntiva_Visible; }
            set
            {
                _bDescrizioneAggiuntiva_Visible = value;
                OnPropertyChanged("bDescrizioneAggiuntiva_Visible");
            }
        }

        bool _bOmaggio_Visible;
        public bool bOmaggio_Visible
        {
            get { return _bOmaggio_Visible; }
            set
            {
                _bOmaggio_Visible = value;
                OnPropertyChanged("bOmaggio_Visible");
            }
        }

        /// <summary>
        /// In the mode that shows only active links, this mirrors bEstrattoConto_Enabled. That flag
        /// is computed by the customer refresh from the account statement rows.
        /// </summary>
        bool _bEstrattoConto_Visible;
        public bool bEstrattoConto_Visible
        {
            get { return _bEstrattoConto_Visible; }
            set
            {
                _bEstrattoConto_Visible = value;
                OnPropertyChanged("bEstrattoConto_Visible");
            }
        }

        bool _bScontoPerCliente_Visible;

        public bool bScontoPerCliente_Visible
        {
            get { return _bScontoPerCliente_Visible; }
            set
            {
                _bScontoPerCliente_Visible = value;
                OnPropertyChanged("bScontoPerCliente_Visible");
            }
        }

        bool _bDocumentoTecnico_Visible;
        public bool bDocumentoTecnico_Visible
        {
            get { return _bDocumentoTecnico_Visible; }
            set
            {
                _bDocumentoTecnico_Visible = value;
                OnPropertyChanged("bDocumentoTecnico_Visible");
            }
        }

        bool _bImmagineDocumentoTecnico_Visible;
        public bool bImmagineDocumentoTecnico_Visible
        {
            get { return _bImmagineDocumentoTecnico_Visible; }
            set
            {
                _bImmagineDocumentoTecnico_Visible = value;
                OnPropertyChanged("bImmagineDocumentoTecnico_Visible");
            }
        }

        bool _bSchedaTecnicaArticolo_Visible;
        public bool bSchedaTecnicaArticolo_Visible
        {
            get { return _bSchedaTecnicaArticolo_Visible; }
            set
            {
                _bSchedaTecnicaArticolo_Visible = value;
                OnPropertyChanged("bSchedaTecnicaArticolo_Visible");
            }
        }

        bool _bDocumentoGenericoArticolo_Visible;
        public bool bDocumentoGenericoArticolo_Visible
        {
            get { return _bDocumentoGenericoArticolo_Visible; }
            set
            {
                _bDocumentoGenericoArticolo_Visible = value;
                OnPropertyChanged("bDocumentoGenericoArticolo_Visible");
            }
        }

        bool _bCertificazioneArticolo_Visible;
        public bool bCertificazioneArticolo_Visible
        {
            get { return _bCertificazioneArticolo_Visible; }
            set
            {
                _bCertificazioneArticolo_Visible = value;
                OnPropertyChanged("bCertificazioneArticolo_Visible");
            }
        }

        bool _bSchedaGraficaArticolo_Visible;
        public bool bSchedaGraficaArticolo_Visible
        {
            get { return _bSchedaGraficaArticolo_Visible; }
            set
            {
                _bSchedaGraficaArticolo_Visible = value;
                OnPropertyChanged("bSchedaGraficaArticolo_Visible");
            }
        }

        bool _bDichiarazioneConformitaArticolo_Visible;
        public bool bDichiarazioneConformitaArticolo_Visible
        {
            get { return _bDichiarazioneConformitaArticolo_Visible; }
            set
            {
                _bDichiarazioneConformitaArticolo_Visible = value;
                OnPropertyChanged("bDichiarazioneConformitaArticolo_Visible");
            }
        }

        bool _bImmagineDocumentoTecnicoArticolo_Visible;
        public bool bImmagineDocumentoTecnicoArticolo_Visible
        {
            get { return _bImmagineDocumentoTecnicoArticolo_Visible; }
            set
            {
                _bImmagineDocumentoTecnicoArticolo_Visible = value;
                OnPropertyChanged("bImmagineDocumentoTecnicoArticolo_Visible");
            }
        }

        bool _bAlternativi_Visible;
        public bool bAlternativi_Visible
        {
            get { return _bAlternativi_Visible; }
            set
            {
                _bAlternativi_Visible = value;
                OnPropertyChanged("bAlternativi_Visible");
            }
        }

        bool _bAccessori_Visible;
        public bool bAccessori_Visible
        {
            get { return _bAccessori_Visible; }
            set
            {
                _bAccessori_Visible = value;
                OnPropertyChanged("bAccessori_Visible");
            }
        }
        bool _bArticoliDiCuiAccessori_Visible;
        public bool bArticoliDiCuiAccessori_Visible
        {
            get { return _bArticoliDiCuiAccessori_Visible; }
            set
            {
                _bArticoliDiCuiAccessori_Visible = value;
                OnPropertyChanged("bArticoliDiCuiAccessori_Visible");
            }
        }
        bool _bKit_Visible;
        public bool bKit_Visible
        {
            get { return _bKit_Visible; }
            set
            {
                _bKit_Visible = value;
                OnPropertyChanged("bKit_Visible");
            }
        }

        bool _bAttrezzature_Visible;
        public bool bAttrezzature_Visible
        {
            get { return _bAttrezzature_Visible; }
            set
            {
                _bAttrezzature_Visible = value;
                OnPropertyChanged("bAttrezzature_Visible");
            }
        }
        bool _bConsigliati_Visible;

        public bool bConsigliati_Visible
        {
            get { return _bConsigliati_Visible; }
            set
            {
                _bConsigliati_Visible = value;
                OnPropertyChanged("bConsigliati_Visible");
            }
        }

        /// <summary>
        /// BOOLEANS DEL CONTROLLER
        /// </summary>
        public bool bCreaDocumento_AbilitatoControllo = false;
        /// <summary>
        /// The refresh methods consult only the Residuo, ScadenzarioCliente, EstrattoConto,
        /// ArticoliInArrivo, CaratteristicheTecniche, ImballiArticolo and UltimoVenduto control
        /// flags. When one of them is false, its query is skipped and the fixed default described
        /// at each check is used. All of them start false.
        /// </summary>
        public bool bDocumenti_AbilitatoControllo = false;
        public bool bModificaDoc_AbilitatoControllo = false;
        public bool bEliminaDoc_AbilitatoControllo = false;
        public bool bStatoCliente_AbilitatoControllo = false;
        public bool bClientiBlocco_AbilitatoControllo = false;
        public bool bEsposizione_AbilitatoControllo = false;
        public bool bStatVenduto_AbilitatoControllo = false;
        public bool bStatMargine_AbilitatoControllo = false;
        public bool bAnagrafica_AbilitatoControllo = false;
        public bool bContatti_AbilitatoControllo = false;
        public bool bDestinazioni_AbilitatoControllo = false;
        public bool bDisponibilitaArticoli_AbilitatoControllo = false;
        public bool bArticoliInArrivo_AbilitatoControllo = false;
        public bool bCaratteristicheTecniche_AbilitatoControllo = false;
        public bool bImballiArticolo_AbilitatoControllo = false;
        public bool bUltimoVenduto_AbilitatoControllo = false;
        public bool bSchedaArticolo_AbilitatoControllo = false;
        public bool bScadenzarioCliente_AbilitatoControllo = false;
        public bool bCatalogo_AbilitatoControllo = false;
        public bool bResiduo_AbilitatoControllo = false;
        public bool bScontoPerCliente_AbilitatoControllo = false;
        public bool bEstrattoConto_AbilitatoControllo = false;
        public bool bConsegnato_AbilitatoControllo = false;
        public bool bImmagine3D_AbilitatoControllo = false;
        public bool bOmaggio_AbilitatoControllo = false;
        public bool bDescrizioneAggiuntiva_AbilitatoControllo = false;
        /// <summary>
        /// This name differs from bEstrattoConto_SegnalaAlert further down, and neither refresh
        /// method's return expression reads either of them.
        /// </summary>
        public bool bEstrattoConto_Enabled_SegnalaAlert = false;
        public bool bDocumentoTecnico_AbilitatoControllo = false;
        public bool bImmagineDocumentoTecnico_AbilitatoControllo = false;
        public bool bSchedaTecnicaArticolo_AbilitatoControllo = false;
        public bool bDocumentoGenericoArticolo_AbilitatoControllo = false;
        public bool bCertificazioneArticolo_AbilitatoControllo = false;
        public bool bSchedaGraficaArticolo_AbilitatoControllo = false;
        public bool bDichiarazioneConformitaArticolo_AbilitatoControllo = false;
        public bool bImmagineDocumentoTecnicoArticolo_AbilitatoControllo = false;
        public bool bAlternativi_AbilitatoControllo = false;
        public bool bAccessori_AbilitatoControllo = false;
        public bool bKit_AbilitatoControllo = false;
        public bool bConsigliati_AbilitatoControllo = false;
        public bool bAttrezzature_AbilitatoControllo = false;

        /// <summary>
        /// Each alert flag is combined with its button's computed active state in a refresh
        /// method's return value. bResiduo_SegnalaAlert is read by both methods, and all of them
        /// start false.
        /// </summary>
        public bool bCreaDocumento_SegnalaAlert = false;
        public bool bDocumenti_SegnalaAlert = false;
        public bool bModificaDoc_SegnalaAlert = false;
        public bool bEliminaDoc_SegnalaAlert = false;
        public bool bStatoCliente_SegnalaAlert = false;
        public bool bClientiBlocco_SegnalaAlert = false;
        public bool bEsposizione_SegnalaAlert = false;
        public bool bStatVenduto_SegnalaAlert = false;
        public bool bStatMargine_SegnalaAlert = false;
        public bool bAnagrafica_SegnalaAlert = false;
        public bool bContatti_SegnalaAlert = false;
        public bool bDestinazioni_SegnalaAlert = false;
        public bool bDisponibilitaArticoli_SegnalaAlert = false;
        public bool bArticoliInArrivo_SegnalaAlert = false;
        public bool bCaratteristicheTecniche_SegnalaAlert = false;
        public bool bImballiArticolo_SegnalaAlert = false;
        public bool bUltimoVenduto_SegnalaAlert = false;
        public bool bSchedaArticolo_SegnalaAlert = false;
        public bool bScadenzarioCliente_SegnalaAlert = false;
        public bool bCatalogo_SegnalaAlert = false;
        public bool bResiduo_SegnalaAlert = false;
        public bool bEstrattoConto_SegnalaAlert = false;
        public bool bConsegnato_SegnalaAlert = false;
        public bool bImmagine3D_SegnalaAlert = false;
        public bool bOmaggio_SegnalaAlert = false;
        public bool bDescrizioneAggiuntiva_SegnalaAlert = false;
        public bool bDocumentoTecnico_SegnalaAlert = false;
        public bool bImmagineDocumentoTecnico_SegnalaAlert = false;
        public bool bSchedaTecnicaArticolo_SegnalaAlert = false;
        public bool bDocumentoGenericoArticolo_SegnalaAlert = false;
        public bool bCertificazioneArticolo_SegnalaAlert = false;
        public bool bSchedaGraficaArticolo_SegnalaAlert = false;
        public bool bDichiarazioneConformitaArticolo_SegnalaAlert = false;
        public bool bImmagineDocumentoTecnicoArticolo_SegnalaAlert = false;
        public bool bAlternativi_SegnalaAlert = false;
        public bool bAccessori_SegnalaAlert = false;
        public bool bArticoliDiCuiAccessori_SegnalaAlert = false;
        public bool bKit_SegnalaAlert = false;
        public bool bConsigliati_SegnalaAlert = false;
        public bool bAttrezzature_SegnalaAlert = false;

        #endregion



        #region INotifyPropertyChanged Members

        /// <summary>
        /// Raised by every property setter with the property's name, and consumed by Xamarin.Forms
        /// bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass the property name explicitly, so CallerMemberName only fills the name
        /// when a caller omits it.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // The delegate is copied to a local first, so the null check and the invocation use
            // the same handler list even if a subscriber detaches in between.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
