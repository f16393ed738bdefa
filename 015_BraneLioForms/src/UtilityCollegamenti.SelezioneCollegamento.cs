/*
 * Maps the identifier of a tapped link field to the screen, popup or message it should open, using
 * whichever agent, client, article, document or promotion row is currently selected. One static
 * method switches on the field id, and for many ids also on the link kind (which entity the link
 * belongs to) or on the category (search list, cart or other). Most branches call the
 * ApriCollegamento helpers of the same partial class, passing the selected entity's internal code
 * and null for every filter they leave open. The search and cart branches instead publish a
 * Xamarin.Forms MessagingCenter message whose name ends with the conversation id, so only the page
 * that subscribed with that id reacts and opens its own popup. Nothing is returned.
 */
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using System;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    public partial class UtilityCollegamenti
    {
        /// <summary>
        /// metodo di gestione apetura pagina collegamento
        /// </summary>
        public static void SelezioneCollegamento (string idField, Agente agenteSelezionato, Cliente clienteSelezionato, Articolo articoloSelezionato, TestataDocumento documentoSelezionato, NodoListaFieldGUI.TipoCollegamenti tipoCollegamenti, NodoListaFieldGUI.TipoCategoria tipoCategoria, DateTime? dataInizio, DateTime? dataFine, RigaPromozioneXVisualizzazione rigaPromozione, Guid conversationId)
        {
            // A switch on a string compares ordinally, so ids are case-sensitive. There is no
            // default branch, so a null or unknown idField matches no case and the method returns
            // without doing anything.
            switch (idField)
            {
                #region Collegamenti Selezionabili
                // Only the Cliente and Articolo link kinds open the document list; any other kind
                // does nothing here. Both branches pass the client code, so from an article the
                // list is filtered by client and article together. The null-conditional gives a
                // null code when no client is selected, which leaves that filter open.
                case "bDocumenti":
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Cliente)
                        ApriCollegamentoCliente_GestDocumenti(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null);
                    else if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Articolo)
                        ApriCollegamentoArticolo_GestDocumenti(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, articoloSelezionato?.CodiceInterno, null, null);
                    break;

                // Agente opens the agent view with the agent code. The Articolo branch and the
                // final else call the same client popup, so every kind other than Agente ends up
                // at the client status popup.
                case "bStatoCliente":
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Agente)
                        ApriCollegamentoAgente_StatoCliente(null, agenteSelezionato?.CodiceInterno);
                    else if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Articolo)
                        ApriCollegamentoCliente_PopUpStatoClienteNuovaGestione(null, clienteSelezionato?.CodiceInterno);
                    else
                        ApriCollegamentoCliente_PopUpStatoClienteNuovaGestione(null, clienteSelezionato?.CodiceInterno);
                    break;

                // This is a client-only link and the link kind is not checked. A null
                // clienteSelezionato simply passes a null code to the helper.
                case "bEstrattoConto":
                    ApriCollegamentoCliente_PopUpEstrattoConto(null, clienteSelezionato?.CodiceInterno);
                    break;

                // Same pattern as bEstrattoConto: the link kind is ignored and only the client
                // code is passed.
                case "bScontoPerCliente":
                    ApriCollegamentoCliente_ScontoPerCliente(null, clienteSelezionato?.CodiceInterno);
                    break;

                // Agente gets the agent view. Every other kind, including Articolo and
                // DocumentoTestata, goes to the client popup.
                case "bEsposizione":
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Agente)
                        ApriCollegamentoAgente_Esposizione(null, agenteSelezionato?.CodiceInterno);
                    else
                        ApriCollegamentoCliente_PopUpEsposizioneNuovaGestione(null, clienteSelezionato?.CodiceInterno);
                    break;

                // bStatVenduto, bStatMargine, bStatOrdinato, bStatResiduo and bStatSaldato share
                // one layout: an inner switch with branches for Agente, Cliente, Articolo and
                // DocumentoTestata. Any other link kind does nothing.
                case "bStatVenduto":
                    switch (tipoCollegamenti)
                    {
                        case NodoListaFieldGUI.TipoCollegamenti.Agente:
                            // The agent helpers take a long positional list of optional filters.
                            // Only the second slot, the agent code, is filled, so the view is
                            // narrowed by agent alone.
                            ApriCollegamentoAgente_Venduto(null, agenteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Cliente:
                            // clienteSelezionato?.IndirizzoSelezionato.Codice short-circuits to
                            // null when no client is given. When a client is given, its
                            // IndirizzoSelezionato must be set, because that member is read
                            // without ?. The address code narrows the statistics to the selected
                            // destination.
                            ApriCollegamentoCliente_Venduto(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Articolo:
                            // For a client that is not the default one, the article link becomes a
                            // client-scoped statistic with the client's address, and the article
                            // is not passed. For the default client codCliente is null, so the
                            // else branch opens the article-scoped view with a null client code
                            // and the article code. Example: the default client is selected,
                            // IsClienteDiDefault returns true, codCliente is null, and
                            // ApriCollegamentoArticolo_Venduto receives null for the client and
                            // the article's CodiceInterno. What the check returns for a null
                            // Codice is decided by GestioneSoggetto.
                            string codCliente = !GestioneSoggetto.IsClienteDiDefault(clienteSelezionato?.Codice) ? clienteSelezionato?.CodiceInterno : null;
                            if (codCliente != null)
                                ApriCollegamentoCliente_Venduto(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            else
                                ApriCollegamentoArticolo_Venduto(null, null, codCliente, null, null, null, null, null, null, articoloSelezionato?.CodiceInterno, null, null, null, false);
                            break;
                        case NodoListaFieldGUI.TipoCollegamenti.DocumentoTestata:
                            // From a document header the client and address come from
                            // documentoSelezionato.ClienteDoc, not from clienteSelezionato. A null
                            // document gives null codes. A non-null document must carry ClienteDoc
                            // and its IndirizzoSelezionato, because both are read without ?.
                            ApriCollegamentoCliente_Venduto(null, null, documentoSelezionato?.ClienteDoc.CodiceInterno, null, null, null, null, null, null, null, null, documentoSelezionato?.ClienteDoc.IndirizzoSelezionato.Codice, null, false);
                            break;
                    }
                    break;

                // Same layout as bStatVenduto, routed to the margin helpers.
                case "bStatMargine":
                    switch (tipoCollegamenti)
                    {
                        case NodoListaFieldGUI.TipoCollegamenti.Agente:
                            ApriCollegamentoAgente_Margine(null, agenteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Cliente:
                            ApriCollegamentoCliente_Margine(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Articolo:
                            // Same default-client test as in bStatVenduto. Here it chooses between
                            // the client margin helper and the article margin helper.
                            string codCliente = !GestioneSoggetto.IsClienteDiDefault(clienteSelezionato?.Codice) ? clienteSelezionato?.CodiceInterno : null;
                            if (codCliente != null)
                                ApriCollegamentoCliente_Margine(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            else
                                ApriCollegamentoArticolo_Margine(null, null, codCliente, null, null, null, null, null, null, articoloSelezionato?.CodiceInterno, null, null, null, false);
                            break;
                        case NodoListaFieldGUI.TipoCollegamenti.DocumentoTestata:
                            // This document-header branch takes the client code and address from
                            // clienteSelezionato. documentoSelezionato is not read in this case.
                            ApriCollegamentoCliente_Margine(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            break;
                    }
                    break;

                // Same layout as bStatVenduto, routed to the ordered-quantity helpers.
                case "bStatOrdinato":
                    switch (tipoCollegamenti)
                    {
                        case NodoListaFieldGUI.TipoCollegamenti.Agente:
                            ApriCollegamentoAgente_Ordinato(null, agenteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Cliente:
                            ApriCollegamentoCliente_Ordinato(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Articolo:
                            // The default-client test picks the client-scoped or article-scoped
                            // ordered view, as in bStatVenduto.
                            string codCliente = !GestioneSoggetto.IsClienteDiDefault(clienteSelezionato?.Codice) ? clienteSelezionato?.CodiceInterno : null;
                            if (codCliente != null)
                                ApriCollegamentoCliente_Ordinato(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            else
                                ApriCollegamentoArticolo_Ordinato(null, null, codCliente, null, null, null, null, null, null, articoloSelezionato?.CodiceInterno, null, null, null, false);
                            break;
                        case NodoListaFieldGUI.TipoCollegamenti.DocumentoTestata:
                            // The client and address come from the document's ClienteDoc, with the
                            // same non-null requirement as in bStatVenduto.
                            ApriCollegamentoCliente_Ordinato(null, null, documentoSelezionato?.ClienteDoc.CodiceInterno, null, null, null, null, null, null, null, null, documentoSelezionato?.ClienteDoc.IndirizzoSelezionato.Codice, null, false);
                            break;
                    }
                    break;

                // Same layout as bStatVenduto, routed to the Residuo helpers.
                case "bStatResiduo":
                    switch (tipoCollegamenti)
                    {
                        case NodoListaFieldGUI.TipoCollegamenti.Agente:
                            ApriCollegamentoAgente_Residuo(null, agenteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Cliente:
                            ApriCollegamentoCliente_Residuo(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Articolo:
                            // The default-client test picks the client or article Residuo helper.
                            // In the article branch the client code passed is null.
                            string codCliente = !GestioneSoggetto.IsClienteDiDefault(clienteSelezionato?.Codice) ? clienteSelezionato?.CodiceInterno : null;
                            if (codCliente != null)
                                ApriCollegamentoCliente_Residuo(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            else
                                ApriCollegamentoArticolo_Residuo(null, null, codCliente, null, null, null, null, null, null, articoloSelezionato?.CodiceInterno, null, null, null, false);
                            break;
                        case NodoListaFieldGUI.TipoCollegamenti.DocumentoTestata:
                            // The client and address are read through the document header's
                            // ClienteDoc.
                            ApriCollegamentoCliente_Residuo(null, null, documentoSelezionato?.ClienteDoc.CodiceInterno, null, null, null, null, null, null, null, null, documentoSelezionato?.ClienteDoc.IndirizzoSelezionato.Codice, null, false);
                            break;
                    }
                    break;

                // Same layout as bStatVenduto, routed to the Saldato helpers.
                case "bStatSaldato":
                    switch (tipoCollegamenti)
                    {
                        case NodoListaFieldGUI.TipoCollegamenti.Agente:
                            ApriCollegamentoAgente_Saldato(null, agenteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Cliente:
                            ApriCollegamentoCliente_Saldato(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            break;

                        case NodoListaFieldGUI.TipoCollegamenti.Articolo:
                            // The default-client test picks the client or article Saldato helper,
                            // as in the other statistics ids.
                            string codCliente = !GestioneSoggetto.IsClienteDiDefault(clienteSelezionato?.Codice) ? clienteSelezionato?.CodiceInterno : null;
                            if (codCliente != null)
                                ApriCollegamentoCliente_Saldato(null, null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null, null, null, clienteSelezionato?.IndirizzoSelezionato.Codice, null, false);
                            else
                                ApriCollegamentoArticolo_Saldato(null, null, codCliente, null, null, null, null, null, null, articoloSelezionato?.CodiceInterno, null, null, null, false);
                            break;
                        case NodoListaFieldGUI.TipoCollegamenti.DocumentoTestata:
                            // The client and address are read through the document header's
                            // ClienteDoc.
                            ApriCollegamentoCliente_Saldato(null, null, documentoSelezionato?.ClienteDoc.CodiceInterno, null, null, null, null, null, null, null, null, documentoSelezionato?.ClienteDoc.IndirizzoSelezionato.Codice, null, false);
                            break;
                    }
                    break;

                // bAnagraficaCliente, bContatti and bDestinazioni call the same popup, each
                // setting a different one of the three booleans. The values are
                // (true,false,false), (false,true,false) and (false,false,true) respectively.
                case "bContatti":
                    ApriCollegamentoCliente_PopUpAnagraficaCliente(clienteSelezionato?.CodiceInterno, false, true, false);
                    break;

                // Only the third flag is set here, in contrast to bContatti, which sets the
                // second.
                case "bDestinazioni":
                    ApriCollegamentoCliente_PopUpAnagraficaCliente(clienteSelezionato?.CodiceInterno, false, false, true);
                    break;

                // Search and cart pages handle this link themselves. The topic is the category
                // prefix plus the conversation id: OpenPopUpArrivoMerciRicerca_ followed by the
                // GUID in its default string format. The payload bool.TrueString ("True") tells
                // the subscriber which of the two arrival popups to show. Other categories open
                // the article popup directly with true.
                case "bDisponibilitaArticoli":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(bool.TrueString, $"OpenPopUpArrivoMerciRicerca_{conversationId}");
                    else if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Carrello)
                        MessagingCenter.Send<string>(bool.TrueString, $"OpenPopUpArrivoMerciCarrello_{conversationId}");
                    else
                        ApriCollegamentoArticolo_PopUpArrivoMerciNew(null, articoloSelezionato?.CodiceInterno, true);
                    break;

                // Uses the same topics as bDisponibilitaArticoli and differs only in the payload,
                // bool.FalseString ("False"), and in the false passed to the direct call. One
                // subscriber therefore serves both ids.
                case "bArticoliInArrivo":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(bool.FalseString, $"OpenPopUpArrivoMerciRicerca_{conversationId}");
                    else if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Carrello)
                        MessagingCenter.Send<string>(bool.FalseString, $"OpenPopUpArrivoMerciCarrello_{conversationId}");
                    else
                        ApriCollegamentoArticolo_PopUpArrivoMerciNew(null, articoloSelezionato?.CodiceInterno, false);
                    break;

                // Article popup opened with the article's code. A null article passes a null code.
                case "bCaratteristicheTecniche":
                    ApriCollegamentoArticolo_PopUpCaratTecnicheNew(null, articoloSelezionato?.CodiceInterno);
                    break;

                // Same pattern as bCaratteristicheTecniche, for the article's packaging popup.
                case "bImballiArticolo":
                    ApriCollegamentoArticolo_PopUpImballoNew(null, articoloSelezionato?.CodiceInterno);
                    break;

                // Search and cart receive a message with an empty-string payload, because only the
                // topic matters to them. In any other category the popup is opened here, with the
                // client and article objects passed as received.
                case "bUltimoVenduto":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(string.Empty, $"OpenPopUpUltimoVendutoRicercaArticolo_{conversationId}");
                    else if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Carrello)
                        MessagingCenter.Send<string>(string.Empty, $"OpenPopUpUltimoVendutoCarrello_{conversationId}");
                    else
                        OpenPopUpUltimoVenduto(clienteSelezionato, articoloSelezionato);
                    break;

                // Article popup keyed by the article's internal code, regardless of link kind or
                // category.
                case "bSchedaArticolo":
                    ApriCollegamentoArticolo_PopUpSchedaArticolNew(null, articoloSelezionato?.CodiceInterno);
                    break;

                // Agente opens the agent schedule with the agent code. Every other kind opens the
                // client schedule with the client code.
                case "bScadenzarioCliente":
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Agente)
                        ApriCollegamentoAgente_Scadenziario(null, agenteSelezionato?.CodiceInterno);
                    else
                        ApriCollegamentoCliente_ScadenzarioNew(null, clienteSelezionato?.CodiceInterno);
                    break;

                // Always uses the agent code, whatever the link kind.
                case "bClientiBlocco":
                    ApriCollegamentoAgente_ClientiBloccati(null, agenteSelezionato?.CodiceInterno);
                    break;

                // For both search and cart, the payload is the whole Articolo object, not its
                // code, sent on the single topic OpenRicercaCatalogo_ plus the conversation id. It
                // is null when no article is selected.
                case "bCatalogo":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca || tipoCategoria == NodoListaFieldGUI.TipoCategoria.Carrello)
                        MessagingCenter.Send<Articolo>(articoloSelezionato, $"OpenRicercaCatalogo_{conversationId}");
                    else
                        ApriCollegamentoArticolo_NewCatalogo(articoloSelezionato?.CodiceInterno);
                    break;

                // Only the Cliente and Articolo kinds are handled; any other kind does nothing.
                // The article variant adds the article code to the client and address filters. As
                // in the statistics ids, a given client must have IndirizzoSelezionato set.
                case "bResiduo":
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Cliente)
                        ApriCollegamentoCliente_ResiduoNew(null, clienteSelezionato?.CodiceInterno, clienteSelezionato?.IndirizzoSelezionato.Codice);
                    else if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Articolo)
                        ApriCollegamentoArticolo_ResiduoNew(null, clienteSelezionato?.CodiceInterno, clienteSelezionato?.IndirizzoSelezionato.Codice, articoloSelezionato?.CodiceInterno);
                    break;

                case "bAnagraficaCliente":
                    ApriCollegamentoCliente_PopUpAnagraficaCliente(clienteSelezionato?.CodiceInterno, true, false, false);
                    break;

                // Passes the article code only, whatever the category.
                case "bImmagine3D":
                    ApriCollegamentoArticolo_Immagine3D(null, articoloSelezionato?.CodiceInterno);
                    break;

                // bOmaggio and bDescrizioneAggiuntiva act only inside search or cart pages, which
                // are reached by message. In any other category nothing happens.
                case "bOmaggio":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(string.Empty, $"OpenPopUpOmaggioRicerca_{conversationId}");
                    else if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Carrello)
                        MessagingCenter.Send<string>(string.Empty, $"OpenPopUpOmaggioCarrello_{conversationId}");
                    break;

                case "bDescrizioneAggiuntiva":
                    // Same dispatch as bOmaggio, with the DescrAggiuntive topics and an
                    // empty-string payload.
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(string.Empty, $"OpenPopUpDescrAggiuntiveRicerca_{conversationId}");
                    else if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Carrello)
                        MessagingCenter.Send<string>(string.Empty, $"OpenPopUpDescrAggiuntiveCarrello_{conversationId}");
                    break;

                // The eight document ids from here on share one helper, differing only in the
                // TipoDocumento value, and idField is forwarded too. articoloSelezionato is
                // dereferenced without ?., so it must be non-null for these ids or a
                // NullReferenceException is thrown.
                case "bDocumentoTecnico":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.DocumentoTecnico, idField);
                    break;

                case "bImmagineDocumentoTecnico":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.ImmagineDocumentoTecnico, idField);
                    break;

                case "bSchedaTecnicaArticolo":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.SchedaTecnica, idField);
                    break;

                case "bDocumentoGenericoArticolo":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.Generico, idField);
                    break;

                case "bCertificazioneArticolo":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.Certificazione, idField);
                    break;

                case "bSchedaGraficaArticolo":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.SchedaGrafica, idField);
                    break;

                case "bDichiarazioneConformitaArticolo":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.DichiarazioneConformita, idField);
                    break;

                case "bImmagineDocumentoTecnicoArticolo":
                    ApriCollegamentoArticolo_DocumentoTecnico(articoloSelezionato.CodiceInterno, TipoDocumento.ImmagineDocumentoTecnicoArticolo, idField);
                    break;


                // bAlternativi, bAccessori, bArticoliDiCuiAccessori, bKit, bConsigliati,
                // bAttrezzature and bRicambi all publish the same topic in search pages. The
                // payload is idField itself, so the subscriber can tell which list to load.
                // Elsewhere each id opens the popup directly with its own enum value.
                case "bAlternativi":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.Alernativo);
                    break;

                // The search topic matches bAlternativi; only the idField payload tells the two
                // apart.
                case "bAccessori":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.Accessorio);
                    break;

                case "bArticoliDiCuiAccessori":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.ArticoloDiCuiAccessorio);
                    break;

                // The direct popup receives the Kit value; the search path again sends idField on
                // the shared topic.
                case "bKit":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.Kit);
                    break;

                case "bConsigliati":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.Consigliato);
                    break;

                case "bAttrezzature":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.Attrezzatura);
                    break;

                // Last of the shared-topic ids. The Ricambio value selects the list when the popup
                // is opened directly.
                case "bRicambi":
                    if (tipoCategoria == NodoListaFieldGUI.TipoCategoria.Ricerca)
                        MessagingCenter.Send<string>(idField, $"ManageLoadAlternativiAccessoriArticolo_{conversationId}");
                    else
                        OpenPopUpAlternativiAccessori(articoloSelezionato, IsAlternativoOrAccessorioOrArticoloDiCuiAccessorio.Ricambio);
                    break;

                // The promotion row is forwarded as received; the link kind and category are not
                // checked.
                case "bDescrizionePromozione":
                    OpenAnagraficaPromozione(rigaPromozione);
                    break;

                // Receives the whole article object rather than its code.
                case "bBarcode":
                    OpenPopUpBarcodeArticolo(articoloSelezionato);
                    break;

                case "bPrezzaturaArticolo":
                    break;

                case "bTrackingRigaOrdine":
                    break;

                // as TestataOrdine yields null when the selected document is null or is another
                // TestataDocumento subtype, so the helper can receive null.
                case "bTestataOrdine":
                    ApriCollegamentiDocumenti_TestataOrdine(null, documentoSelezionato as TestataOrdine);
                    break;

                // Uses the same cast to TestataOrdine as bTestataOrdine, with the same null
                // outcome for other document types.
                case "bPDFListino":
                    ApriCollegamentiDocumenti_PDFListino(null, documentoSelezionato as TestataOrdine);
                    break;

                // Takes the Articolo object itself, as bDescrizioniEstese and bBarcode do.
                case "bCostiAlternativi":
                    ApriCollegamentoArticolo_CostiAlternativi(articoloSelezionato);
                    break;

                case "bCreaDocumento":
                    break;
                #endregion

                // These topics have no underscore before the conversation id, unlike the ones
                // above, so a subscriber must listen on exactly CambioCliente followed by the id.
                // bCambioClienteTestata sends the same message, so both ids reach the same
                // handler.
                case "bCambioCliente":
                    MessagingCenter.Send<TestataOrdine>(documentoSelezionato as TestataOrdine, $"CambioCliente{conversationId}");
                    break;

                // bDuplicaOrdine and bDuplicaOrdineTestata both publish DuplicaDocumento plus the
                // conversation id, with the cast order header as sender.
                case "bDuplicaOrdine":
                    MessagingCenter.Send<TestataOrdine>(documentoSelezionato as TestataOrdine, $"DuplicaDocumento{conversationId}");
                    break;

                case "bCambioClienteTestata":
                    MessagingCenter.Send<TestataOrdine>(documentoSelezionato as TestataOrdine, $"CambioCliente{conversationId}");
                    break;

                case "bDuplicaOrdineTestata":
                    MessagingCenter.Send<TestataOrdine>(documentoSelezionato as TestataOrdine, $"DuplicaDocumento{conversationId}");
                    break;

                // Takes the article object, not its code.
                case "bDescrizioniEstese":
                    ApriCollegamentoArticolo_DescrizioniEstese(articoloSelezionato);
                    break;

                // With the Cliente kind, the client view opens. Every other kind calls the agent
                // variant, which receives the client code in its second slot and null for the
                // remaining filters.
                case "bIncasso":
                    if (tipoCollegamenti == NodoListaFieldGUI.TipoCollegamenti.Cliente)
                        ApriCollegamentoCliente_Incassi(null, clienteSelezionato?.CodiceInterno);
                    else
                        ApriCollegamentoAgente_Incassi(null, clienteSelezionato?.CodiceInterno, null, null, null, null, null, null);
                    break;

                case "bUltimoVendutoReso":
                    break;

                // Unlike the other client links, this one forwards the conversation id to the
                // helper along with the client code.
                case "bCreaIncasso":
                    ApriCollegamentoCliente_CreaIncasso(clienteSelezionato?.CodiceInterno, conversationId);
                    break;
            }
        }
    }
}
