/*
 * Declares a read-only set of application settings for the data-access layer. Every member is a
 * get-only property, so consumers can read values but cannot assign them through this contract.
 * Most members are Boolean switches. The rest are text codes, integer counts and limits, lists of
 * codes, Listino price-list values, one DateTime, one decimal, one nullable decimal, and two
 * values typed TipoLogicaListini and TipoRicercaCatalogo. No member takes arguments, and the
 * contract declares no dependency between members or any required call order. Where the values
 * come from, when they are loaded and whether repeated reads can differ is left to the
 * implementing class.
 */
using System;
using System.Collections.Generic;
using Login.BraneLio.Entity;

namespace Login.BraneLio.Interface
{
    #region Interfaccia
    /// <summary>
    /// Interfaccia che contiene i campi utilizzati nel DAL, per i parametri presenti nell'App
    /// </summary>
    public interface IParametriDAL
    {
        /// <summary>
        /// Returned as plain text, and the contract says nothing about whether it may be null or
        /// empty. Callers that build keys, filters or queries from it should handle both cases
        /// themselves.
        /// </summary>
        string CodiceInstallazione { get; }
        string DescrizioneCodiceInstallazione { get; }
        string PosizFlagPrelOrd { get; }
        /// <summary>
        /// Boolean here is System.Boolean, the same type as bool, so an implementing class may
        /// declare these members with either keyword and still satisfy the interface.
        /// </summary>
        Boolean IsScontiDiTestata { get; }
        Boolean IsBloccoDiPrelievoEditabile { get; }
        Boolean IsModalitaPagamentiModificabili { get; }
        /// <summary>
        /// A string code placed between Boolean flags. Members are not grouped by type, so their
        /// order in this list means nothing to implementers or callers.
        /// </summary>
        string CodicePortoFranco { get; }

        Boolean IsPrezzoLordoModificabile { get; }
        Boolean IsVisibleNumeroInDisponibilita { get; }

        Boolean IsCaseSensitive { get; }
        Boolean IsAbilitatoDuplicaRigaInInserimento { get; }

        Boolean IsVisibleNumeroInQuantitaInArrivo { get; }
        Boolean IsPropostoMinimoDiImballo { get; }

        Boolean IsAbilitataNotaInternaTestataOrdine { get; }
        Boolean IsAbilitataNotaEsternaTestataOrdine { get; }
        Boolean IsAbilitataSincronizzazioneFoto { get; }
        Boolean IsAbilitataGestioneProvvigioni { get; }
        Boolean IsBloccaScontiConDecimali { get; }

        Boolean IsAbilitataSincronizzazioneCataloghi { get; }

        Boolean IsAbilitatoFiltroXGruppiArticolo { get; }
        Boolean IsBloccoIndirizzoClienteBloccante { get; }

        Boolean IsVisuallizzaFotoRiga { get; }

        Boolean IsVisuallizzaFotoRigaModificabile { get; }

        Boolean IsStampaPropostaAbilitata { get; }

        Boolean IsViusalizzaUtimoAcquistoSuRiga { get; }


        Boolean IsAbilitataQuantitaNonMultipla { get; }
        Boolean IsVisualizzaOrdiniFornitoreArticolo { get; }
        Boolean IsAbilitataCaratteristicheTecniche { get; }
        Boolean IsAbilitataGestionePuntiVendita { get; } 

        Boolean IsAbilitataStampaTrackingOrdine { get; }

        Boolean IsVisualizzaDisponibiltaArticoliInEsaurimento { get; }

        string CodiceGenericoArticoloNuovo { get; }

        /// <summary>
        /// The ArticoloNuovoGestione members from here down to PrezzoVendita are strings, not
        /// Boolean flags. A caller must interpret their text, and the contract defines no set of
        /// allowed values for them.
        /// </summary>
        string ArticoloNuovoGestioneCodiceArticolo { get; }

        string ArticoloNuovoGestioneDescrizione { get; }

        string ArticoloNuovoGestioneMarca { get; }
        string ArticoloNuovoGestioneFornitore { get; }
        string ArticoloNuovoGestionePrezzoAcquisto { get; }
        string ArticoloNuovoGestionePrezzoVendita { get; }

        Boolean IsAbilitataTuttiPuntiVendita { get; }

        /// <summary>
        /// Typed as List&lt;string&gt; rather than a read-only view, so a caller can add or remove
        /// entries. If the implementation hands out the same list instance on each read, such
        /// changes would be seen by every later reader.
        /// </summary>
        List<string> CodiciPVAbilitati { get; }

        /// <summary>
        /// The property name differs from its type name, TipoLogicaListini. The type is resolved
        /// through the namespaces imported at the top.
        /// </summary>
        TipoLogicaListini TipoLogicaUsoListini { get; }

        Boolean IsPrioritarioPVSuIndCliXListinoBase { get; }

        Boolean IsPrioritarioPVSuIndCliXListinoPers { get; }

        Boolean IsPrioritarioPVSuIndCliXListinoProm { get; }

        Boolean DisabilitaStatisticheVendita { get; }


        Boolean IsAbilitatoControlloDispArtEsaurimentoScorta { get; }

        Boolean IsAbilitatoControlloDispArtNuovo { get; }

        Boolean IsAbilitatoControlloDispArtStagionale { get; }

        Boolean IsAbilitatoControlloDispArtPrenotazione { get; }

        Boolean IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente { get; }

        Boolean IsAbilitataStampaEsposizione { get; }

        Boolean IsAbilitataStampaScadenziario { get; }

        Boolean IsAbilitatoAlternativiAccessori { get; }
        Boolean IsAbilitataNuovaGestioneCataloghi { get; }

        /// <summary>
        /// The property and its type share the name TipoRicercaCatalogo, which C# allows. Inside an
        /// implementing class the simple name can refer to either, and the compiler chooses the
        /// member or the type from the context of use.
        /// </summary>
        TipoRicercaCatalogo TipoRicercaCatalogo { get; }

        Boolean IsAbilitaEsposizioneCliente { get; }

        Boolean IsAbilitataForzaturaRilascioCatalogoInErrore { get; }

        Boolean IsAbilitatoEstrattoConto { get; }

        Boolean IsAbilitatoScadenziario { get; }

        Boolean IsSaltaTestata { get; }

        /// <summary>
        /// A list of strings with the same caveats as CodiciPVAbilitati. Under this contract it may
        /// be empty or null, so check it before iterating or indexing.
        /// </summary>
        List<string> ClientiDiDefault { get; }

        Boolean IsAbilitatoCambioClienteDestinazione { get; }

        Boolean IsAbilitatoGestioneModelli { get; }

        string CodiceDiDefaultPerRicercaArticolo { get; }

        Boolean IsAbilitataRicercaArticoloPerOarti { get; }
        Boolean IsAbilitataRicercaArticoloPerCarti { get; }
        Boolean IsAbilitataRicercaArticoloPerCodiceCliente { get; }
        Boolean IsAbilitataRicercaArticoloPerCodiceFornitore { get; }

        Boolean IsAbilitataRicercaArticoloPerBarcode { get; }
        Boolean IsAbilitataRicercaArticoloDaAPerCarti { get; }

        Boolean IsAbilitatoRilascioCatalogoConLinkInErrore { get; }

        Boolean IsAbilitatoRilascioCatalogoConFotoMancanti { get; }

        Boolean IsAbilitataGestioneContrattiCliente { get; }

        Boolean IsAbilitataRicercaCodiceArticoloSenzaSpazi { get; }

        Boolean IsAbilitataGestionePromozioni { get; }

        Boolean IsAbilitataStatisticheVendutoXTreAnni { get; }

        Boolean IsAbilitaSelezioneDestinazione { get; }

        Boolean IsAbilitatoCalcoloProvvigioneSuRiga { get; }

        Boolean IsAbilitaGestioneTagliaColore { get; }
        Boolean IsPrezzoNettoModificabile { get; }

        string CodiceTipoArticoloComodato { get; }

        Boolean IsAbilitaGestioneShedaNuovoCliente { get; }

        string CodiceTipoScadenzaDaNonContare { get; }
        List<string> CodiciGruppiDaEscludereDallaRicerca { get; }
        Boolean IsProvvigioneCalcolataSoloSePresentePromozione { get; }

        Boolean IsAbilitatoNuovoDocumento { get; }
        Boolean IsAbilitatoControlloQtaDisponibileConQtaImputata { get; }
        Boolean IsAbilitatoControlloRefreschSaldi { get; }

        Boolean IsAbilitatoRichiestaStampaSoloPrezzoNetto { get; }

        Boolean IsVisualizzaMarcaArticolo { get; }
        Boolean IsVisualizzaCategoriaScontoAcquistoArticolo { get; }
        Boolean IsVisualizzaCategoriaScontoVenditaArticolo { get; }

        Boolean IsAbilitaControlloAnomaliePrezzatura { get; }

        Boolean IsDisabilitaModificaScontiConListinoPersonalizzato { get; }

        Boolean IsCopiaPrezzoLordoSuRigaOrdineDaRigaVenduto { get; }

        String CodiceRuoloDefaultXClienti { get; }

        String PrefissoGenerazioneRuser { get; }

        Boolean IsUsaCodiceClienteInGenerazioneRuser { get; }

        Boolean IsVisualizzaDisponibiltaArticoliNuovi { get; }

        Boolean IsVisualizzaDisponibiltaArticoliInPrenotazione { get; }

        Boolean IsVisualizzaDisponibiltaArticoliStagionali { get; }

        Boolean IsVisualizzaDettaglioOrdiniDiArrivo { get; }

        Boolean IsIgnorabiliErroriLinkWebDocuTecSupervisorWEB { get; }


        Boolean IsIgnorabiliErroriLinkPagineDocuTecSupervisorWEB { get; }

        Boolean IsIgnorabiliErroriEstrazioneTestoDocuTecSupervisorWEB { get; }

        Boolean IsIgnoraExplodeCataloghiSupervisor { get; }
        Boolean IsIgnoraElaborazioneLinkCataloghiSupervisor { get; }
        Boolean IsIgnoraElaborazioneFotoCataloghiSupervisor { get; }
        Boolean IsIgnoraElaborazioneDizionarioCataloghiSupervisor { get; }

        Boolean IsGestioneCataloghiComeDocumentiTecnici { get; }

        Boolean IsAbilitatoMargine { get; }

        Boolean IsAbilitato3DArticolo { get; }

        Boolean IsSemaforoDisponibilitaVisibile { get; }

        Boolean IsScontiDiTestataMessiSuRiga { get; }

        Boolean IsRicercaGruppiArticoloXAzzeramentoSconti { get; }

        Boolean IsAbilitatoOmaggio { get; }

        Boolean IsAbilitatoDescrizioneAggiuntiva { get; }

        Boolean IsOmaggioLibero { get; }

        Boolean IsQtaPerOmaggioLibero { get; }

        /// <summary>
        /// This member and the next two begin with a lowercase is. C# names are case-sensitive, so
        /// an implementation must use exactly this spelling or it will not compile against the
        /// interface.
        /// </summary>
        Boolean isDisponibilitaNascosta { get; }

        Boolean isAbilitataRicercaVeloceNuovoDocumento { get; }

        Boolean isAbilitatoControlloMinimoOrdineDaPromo { get; }

        Boolean IsUtenteInPartenza { get; }

        Boolean IsAzzeraScontiConModificaPrezzoLordo { get; }

        Boolean IsAbilitataDocumentiTecniciArticolo { get; }

        Boolean IsAbilitataModificaScontiMassiva { get; }

        /// <summary>
        /// Three settings share the DefaultPopUpChiusuraDocumento_ prefix. This one is text and the
        /// following two are Boolean, so the group cannot be read uniformly as flags.
        /// </summary>
        string DefaultPopUpChiusuraDocumento_StatoDocumento { get; }

        Boolean DefaultPopUpChiusuraDocumento_InvioImmediato { get; }



        Boolean DefaultPopUpChiusuraDocumento_StampaPDF { get; }

        Boolean LinkArticoloVeloce { get; }

        Boolean IsAbilitataRicercaArticoloEsterna { get; }

        Boolean IsAbilitatoNuovoCliente { get; }

        Boolean IsAbilitatoConsegnato { get; }

        Boolean IsAbilitataSincronizzazioneTicket { get; }

        Boolean IsAbilitataSincronizzazioneInterventi { get; }


        Boolean IsScontiDiTestataMessiSuRigaSoloSeRigaA0 { get; }

        Boolean IsAbilitatoDuplicaDocumento { get; }

        Boolean IsAbilitatoStatisticaRaggruppamentoArticolo { get; }

        Boolean IsAbilitatoGeolocalizzazione { get; }

        /// <summary>
        /// Despite the Get prefix this is a property, not a method, so it is read without
        /// parentheses. The same holds for GetPeriodoStatisticaDefault,
        /// GetPercentualeScontoMassimo, GetDataConteggioGiorniValiditaApp and
        /// GetCodiceAgenteXNuovoClienteB2B.
        /// </summary>
        string GetCodiceTipologiaArticoloRicetta { get; }

        Boolean IsAbilitatoMultilingua { get; }

        string GetPeriodoStatisticaDefault { get; }

        Boolean IsAbilitatoConfiguratoreMescole { get; }

        Boolean IsAbilitatoControlloDataConsegnaDocumento { get; }

        string CodiceIvaEsente { get; }

        Boolean IsAbilitataRichiestaInfoDocInChiusuraDoc { get; }

        Boolean IsApplicaCodiceIvaAZero { get; }

        Boolean IsAbilitataLabelMarcaPerArticolo { get; }

        Boolean IsAbilitataCategoriaScontoPerCliente { get; }

        string CodiceArticoloPrototipoXRicette { get; }

        Boolean IsAttivaCompattazioneMenu { get; }

        Boolean IsAttivoControlloScontoMassimo { get; }

        /// <summary>
        /// Declared as decimal rather than double, so base-ten fractions are held exactly within
        /// decimal precision. The contract does not tie it to IsAttivoControlloScontoMassimo or
        /// bound its range, so whether and how it is checked is up to the caller.
        /// </summary>
        decimal GetPercentualeScontoMassimo { get; }

        Boolean IsAbilitataModificaModelliRiga { get; }

        /// <summary>
        /// A non-nullable DateTime cannot report absence with null, so an implementation must
        /// always return some date. A caller cannot tell an unset value from a real one from the
        /// type alone.
        /// </summary>
        DateTime GetDataConteggioGiorniValiditaApp { get; }

        Boolean IsAbilitatoControlloGiorniMassimo { get; }

        Boolean IsAbilitataBacheca { get; }

        Boolean IsAbilitatoNuovoCruscotto { get; }

        string CodiceInternoNuovoClienteSpecifico { get; }

        Boolean IsAbilitataSchedaNuovoClienteSuClienteSpecifico { get; }

        string AnnoNumeroSegnalazioneBachecaDIDefault { get; }

        Boolean IsAbilitataAssiTec { get; }

        string CodiceTipoSpesaXInserimentoOreAssTec { get; }

        string CodiceTariffaXInserimentoOreAttivitaAssTec { get; }

        string CodiceTariffaXInserimentoOrePausaAssTec { get; }

        string CodiceTariffaXInserimentoOreViaggioAssTec { get; }

        Boolean IsAbilitaGestioneRigaInComodato { get; }

        String PopolamentoAutomaticoMYDAMCLI { get; }

        Boolean IsVisibileFunzioneFattureNelMenu { get; }

        Boolean IsVisibileFunzioneProvvigioniNelMenu { get; }

        String GetCodiceAgenteXNuovoClienteB2B { get; }

        Boolean IsAbilitatoVisualizzazioneSchedaArticolo { get; }

        Boolean IsAbilitataRicercaArticoloXCampoDiRicercaCalcolato { get; }

        Boolean IsBloccoQtaImputataMaggioreQtaDisponibile { get; }

        Boolean IsAbilitatoApertutaLinkSingoloTap { get; }

        Boolean IsVisibileEuroKg { get; }

        #region Visibilita' colonna Sconti su griglia righe documento
        /// <summary>
        /// Six independent switches, one for each numbered discount position from 1 to 6. They are
        /// not linked to NumeroScontiVisibili by the contract, so keeping the two consistent is up
        /// to the implementation or the callers that combine them.
        /// </summary>
        Boolean IsSconto1Modificabile { get; }

        Boolean IsSconto2Modificabile { get; }

        Boolean IsSconto3Modificabile { get; }

        Boolean IsSconto4Modificabile { get; }

        Boolean IsSconto5Modificabile { get; }

        Boolean IsSconto6Modificabile { get; }
        #endregion

        Boolean IsAbilitatoCodiceDescrizioneEsterna { get; }

        Boolean IsAbilitataVisualizzazioneCodiceABarreSuPdf { get; }

        Boolean IsAbilitataVisualiuzzazioneUMAlternativa { get; }

        Boolean IsUtilizzaListinoListinoBasePerPromoOListinoDocumento { get; }

        Boolean IsAbilitatoVideoAziendali { get; }

        Boolean IsAbilitatoVideoTutorial { get; }

        Boolean IsAbilitataNotaRiferimentoCliente { get; }

        Boolean IsRicercaArticoloXVendutoUltimoPeriodoDaDDT { get; }

        Boolean IsDisabilitaFunzioneProvvigione { get; }

        Boolean IsVisibiliScontiAggiuntiviXIndirizzo { get; }
        Boolean IsInoltroAutomaticoNuovoClienteB2B { get; }

        Boolean IsSbloccaAutomaticamenteArticoliSostituiti { get; }

        String StatoXArticoliSbloccatiAutomaticamenteSeSostituiti { get; }

        String ClienteDiDefaultB2C { get; }

        String ClienteDiDefaultEBAY { get; }

        /// <summary>
        /// Despite the Is prefix this member is a String, so callers must compare its text. It
        /// cannot be used directly in a condition the way the Boolean members can.
        /// </summary>
        String IsEstraiSoloCapoAreaOSoloSubAgentiXCruscotto { get; }

        Boolean IsCalcolaPrezzaturaBasePerPrezzaturaB2b { get; }

        Boolean IsPrezzaturaConScontiXTipoRecord { get; }

        Boolean IsCreazioneDocSAPB1 { get; }

        Boolean IsCalcoloProvvigioniXTipoRecord { get; }

        Boolean IsRaggruppamentoRigheDocTagliaEColoreNoBMS { get; }

        Boolean IsVisualizzaDisponibiltaArticoloSuTagliaEColore { get; }

        Boolean IsVisualizzaTabFornitoreInAnagraficaArticolo { get; }

        Boolean IsAbilitataVisulizzazioneLottiArticolo { get; }

        Boolean IsGestionePrezzaturaEPromozioniPerSingolaTagliaOColore { get; }

        Boolean IsAbilitatoArrivoMerce { get; }

        Boolean IsGestionePrezzaturaSuSingolaTagliaOColore { get; }

        Boolean IsAbilitataVisualizzazioneUnitaDiPrezzo { get; }

        Boolean IsAbilitataVisualizzazioneSuStatisticheDiIndirizzi { get; }

        Boolean IsCalcoloApplicabilitaPromoSuQuantitaInserita { get; }

        Boolean IsVisibileSwitchSelezionaTuttiSuStatistiche { get; }

        Boolean IsAbilitataVisualizzazioneNumeroDocumentoEsterno { get; }

        String DefaultGruppoStatisticoClientiVenditaDiretta { get; }

        Boolean IsAbilitataSelezioneListino { get; }

        Boolean IsCalcolaBloccoScontoTotaleOImputato { get; }

        Boolean IsVisibileTipoListinoPopUpScontiEImballi { get; }

        String ChannelIDApp { get; }

        String ChannelIDDefault { get; }

        Boolean IsNascondiCampiSuPromoXScaglioni { get; }

        Boolean IsAttivaGestioneCanaliArticoliInApp { get; }

        Boolean IsAttivaGestioneDataConsegnaSuSingolaRiga { get; }

        Boolean IsAbilitataStatisticaOrdinato { get; }
        Boolean IsAbilitataStatisticaResiduo { get; }

        Boolean IsVisibileScontiTestataSuAnagraficaCli { get; }

        Boolean IsEstraiContattiSoloDaRifAziendale { get; }

        Boolean IsUsaCARTIInCalcoloDescrizioneXArticolo { get; }

        Boolean IsUsaTARTIInCalcoloDescrizioneXArticolo { get; }

        Boolean IsUsaCARTI_SLUNGInCalcoloDescrizioneXArticolo { get; }

        Boolean IsUsaCARTI_SESTEInCalcoloDescrizioneXArticolo { get; }

        Boolean IsUsaTARTI_SESTEInCalcoloDescrizioneXArticolo { get; }

        Boolean IsAbilitatoCollegamentoBarcodeArticoli { get; }

        Boolean IsVisibileNumeroDocumentoDettaglioOrdiniInArrivo { get; }

        Boolean IsAbilitatoCollegamentoSchedaArticolo { get; }

        Boolean IsBloccoScontiConPrezzoNettoRigaOrdine { get; }

        Boolean IsAbilitataStatisticaOrdinatoEResiudo { get; }

        Boolean IsAbilitataVisualizzazionePDFOrdine_Listino { get; }

        Boolean IsAbilitataGestioneFotoSupervisor { get; }

        Boolean IsVisibileListinoInPopUpUltimoVenduto { get; }

        Boolean IsAbilitataAggiuntaRigaOrdineConPrezzaturaMancante { get; }

        Boolean IsAbilitataSceltaClienteModelloEstero { get; }

        Boolean IsAbilitatoOrdinamentoArticoloXCARTI_SLUNG { get; }

        Boolean IsVisibileSaldato { get; }

        Boolean IsAbilitataRicercaXMotoreLucene { get; }
        Boolean IsAbilitataRicercaLucene { get; }
        Boolean DisattivaColonnaPreferiti { get; }

        Boolean IsAbilitataRicercaLuceneGerarchica { get; }

        Boolean IsVisibileABICABSchedaCliente { get; }

        Boolean IsVisibileBancaSchedaCliente { get; }

        Boolean IsVisibileTipoClienteSchedaCliente { get; }

        Boolean IsVisibileIdCaratteristicaTecnicaInPopUpCT { get; }

        Boolean IsAbilitatoParametroFiltroClientePerZona { get; }

        Boolean IsVisibileUnitaDiMisuraPopUpArticoliInArrivo { get; }

        Boolean IsVisibileNumeroRigaPopUpArticoliInArrivo { get; }

        Boolean IsDisabilitatoInserimentiImballiDaTastierino { get; }

        Boolean IsAbilitataSceltaNuovoCliente { get; }

        Boolean IsVisibileCampoNotePopUpNuovoArticolo { get; }

        Boolean IsAbilitatoDettaglioContattiSchedaCliente { get; }

        Boolean IsVisibileSoloPrimaConsegnaPopUpArrivoMerce { get; }

        Boolean IsAbilitatoParametroFiltroClientePerCanaleCommerciale { get; }

        Boolean IsAbilitataVisualizzazioneCostiAlternativi { get; }

        Boolean IsAbilitatoFiltroDocumentiPerDataScadenza { get; }

        Boolean IsAbilitataStampaNuovoPDF { get; }

        Boolean IsAbilitataVisualizzazioneListiniInAnagraficaCliente { get; }

        Boolean IsDisabilitaSceltaVisualizzazionePrezziSuStampaPDF { get; }

        Boolean IsAbilitatoAlternativi { get; }

        Boolean IsVisibileVolumeInTotaleOrdine { get; }

        Boolean IsVisibileCollegamentoDocumentiInRicercaArticolo { get; }

        Boolean IsVisibileCollegamentoAnagraficaClienteInDettaglioStatoCliente { get; }

        Boolean IsAbilitatoEstrattoContoCollegamenti { get; }

        Boolean IsAbilitataSceltaCausalePerCreazioneDocumento { get; }

        Boolean IsAbilitataGestioneProprietaEstese { get; }

        Boolean IsAbilitatoCaricamentoForzatoCaratteristiche { get; }

        Boolean IsEvadibileInvisibile { get; }

        Boolean IsAbilitatoControlloDispArtOutlet { get; }

        Boolean IsAbilitatiControlliAvanzatiDisponibilita { get; }

        Boolean IsAbilitatoControlloDataArrivoMerceXInserimentoInCarrello { get; }

        Boolean IsAbilitatoComeDaCondizioniRentadorInPDF { get; }

        /// <summary>
        /// NumeroImballoIniziale and NumeroImballoFinale are separate ints with no declared
        /// relation. Code that uses them as a pair must not assume the first is smaller than or
        /// equal to the second.
        /// </summary>
        int NumeroImballoIniziale { get; }

        int NumeroImballoFinale { get; }

        /// <summary>
        /// Declared as int, so these amounts carry no fractional part. Comparing them with decimal
        /// totals uses the implicit int-to-decimal conversion, so, for example, 100 compares equal
        /// to 100.00m.
        /// </summary>
        int ImportoMinimoOrdine { get; }

        int ImportoMinimoPortoFranco { get; }

        /// <summary>
        /// Page-size counts whose type allows zero or negative values. Code that divides by them or
        /// uses them as a take count must guard against such values first.
        /// </summary>
        int ArticoliPerPagina { get; }

        int ClientiPerPagina { get; }

        int NumeroMassimoMesiIntervalloRicercaOrdini { get; }

        int NumeroMassimoDiArticoliVisualizzabili { get; }

        int NumeroCaratteriXPrecodiceArticolo { get; }

        int NrGiorniXDocCliente { get; }

        int NumeroMassimoClientiInRicerca { get; }

        int NumeroMassimoArticoliInRicerca { get; }

        /// <summary>
        /// Two separate day limits with no declared order between them. Callers measuring days
        /// since the last synchronization should test each limit on its own, not assume one is
        /// always larger.
        /// </summary>
        int GiorniMassimiSenzaSincronizzazioneBlocco { get; }

        int GiorniMassimiSenzaSincronizzazioneCrash { get; }

        int NrGiorniMaxRilascioPrimaDiDataInizioValidita { get; }

        int NrDecimaliPerSconti { get; }

        int IdImballoDefinitoXScatola { get; }

        int NumeroTentativiErroreHttp { get; }

        /// <summary>
        /// MaxZoom3D and MinZoom3D are independent ints, and nothing here ensures that the minimum
        /// does not exceed the maximum.
        /// </summary>
        int MaxZoom3D { get; }

        int MinZoom3D { get; }

        int NumMaxFunzioniApribili { get; }

        /// <summary>
        /// Minimum and maximum day counts declared separately. As with the zoom pair, their order
        /// is not enforced by the contract.
        /// </summary>
        int NrGGMinXArticoloInPromozione { get; }

        int NrGGMAXXArticoloInPromozione { get; }

        int NrGGMAXXPerConsiderareArticoliNuoviInPromozione { get; }

        int NumeroGiorniPerBloccoAPP { get; }

        /// <summary>
        /// An int with no declared bound and no link to the six Sconto flags above. The type does
        /// not exclude values above six or below zero, so callers that index discount positions
        /// with it should clamp it.
        /// </summary>
        int NumeroScontiVisibili { get; }

        int NrMesiXSenzaVenditeXCruscotto { get; }

        int PercentualeXVolumeStimato { get; }

        int NumeroGiorniDefaultPerDataDiConsegna { get; }

        /// <summary>
        /// A Boolean placed among integer limits, another case where member order reflects neither
        /// type nor topic.
        /// </summary>
        Boolean IsFiltraOrdiniTotalmenteSaldati { get; }

        String CausaleModalitaPagamentoB2C_PAYP { get; }

        String CausaleModalitaPagamentoB2C_CartaDiCredito { get; }

        String CausaleModalitaPagamentoB2C_BonificoAnticipato { get; }

        /// <summary>
        /// Caps on row counts declared as int. The type allows zero, so each consumer decides how a
        /// zero value is treated before comparing row totals against it.
        /// </summary>
        int NumeroRigheMassimoXInserimentoContemporaneo { get; }

        int NumeroRigheMassimeInCarrello { get; }

        int NumeroGiorniPerInserireArticoliConArrivoMerceNelCarrello { get; }

        int MoltiplicatorePerQuantitaDisponibile { get; }

        /// <summary>
        /// Paths and addresses from here on are raw strings. The contract does not say whether they
        /// end with a separator, so code that appends further segments must handle both forms.
        /// </summary>
        string PathRelativaImmaginiArticoli { get; }

        string PathRelativaImmaginiArticoliDiapositiva { get; }

        string BaseAddressWebServices { get; }

        string BaseAddressHostServices { get; }

        /// <summary>
        /// A list of addresses. The next member, IndirizziMailXSupportMyMB, is a single String, so
        /// the two must be read differently.
        /// </summary>
        List<String> IndirizziMailXSchedaCliente { get; }

        String IndirizziMailXSupportMyMB { get; }

        String BaseAddressTimeHostServices1 { get; }

        String BasePathScanXDocumentiTecniciSupervisorWEB { get; }

        String BasePathXRapportiIntervento { get; }

        String BasePathService { get; }

        Boolean IsRaccoltaFirmaInterventoObbligatoria { get; }

        string StatoTestataDefault { get; }

        string BloccoPrelievoTestata { get; }

        string TipoRigaDefaultPerTesto { get; }

        string TipoRigaDefaultOmaggio { get; }

        string TipoRigaDefaultComodato { get; }

        string TipoRigaDefaultPertAddebito_B2C { get; }

        /// <summary>
        /// The contract does not say whether each price list is always configured. Callers should
        /// handle a missing or default Listino before reading its members.
        /// </summary>
        Listino ListinoPerPrezziMinimi { get; }

        Listino ListinoBaseXPromozioni { get; }

        Listino ListinoSuperBase { get; }

        /// <summary>
        /// Two lists of Listino with the same mutability caveat as the string lists: a caller can
        /// change the list instance it receives.
        /// </summary>
        List<Listino> ListaListiniSelezionabiliInInserimentoDoc { get; }
        List<Listino> ListiniAbilitatiLogin { get; }

        Listino ListinoPrezziConsigliatiVenditaDiretta { get; }

        string CausalePreventivoSala { get; }

        string CausaleDocumentoDiSaldo { get; }

        string CausaleDocumentoEBAY { get; }

        string CausaleDocumentoB2C { get; }

        string CausaleDocumentoB2CFattura { get; }

        string CausaleDocumentoDiOfferta { get; }

        /// <summary>
        /// The final members follow without blank lines and mix Boolean, int and nullable decimal
        /// types. They carry the same read-only contract as the rest.
        /// </summary>
        Boolean InserimentoConControBlocco { get; }
        Boolean AbilitaInserimentoConControBloccoUtenti { get; }
        int NumeroRigheInPanelTagliaColore { get; }
        Boolean InserimentoArticoliTestPerTrack { get; }
        /// <summary>
        /// The only nullable member in the interface. Null and 0 are different values here, so
        /// callers should test HasValue or compare with null instead of treating a missing value as
        /// zero.
        /// </summary>
        decimal? PercSconto3Default { get; }
        Boolean RigheOrdiniNuovoArticoliConQtaZero { get; }
    }

    #endregion


}
