namespace Login.BraneLio.Entity
{
    public enum TipoDocumento
    {
        // Salvato come numero (CTIPO_DDOCU): le altre grafie usate dai chiamanti sono membri con il
        // valore del tipo che intendono; l'ordine dentro ogni valore lascia a ToString il nome principale.
        /// <summary>
        /// The temporary sales document uses 9999, well outside the ranges of the real document
        /// types.
        /// </summary>
        DocumentoTemporaneoVendita = 9999, // DOCUMENTO TEMPORANEO VENDITA

        Proposta = 101,
        /// <summary>
        /// Sales types are in the 1XX range. Return variants add 50 to the base type, so for
        /// example Ordine 103 becomes OrdineReso 153.
        /// </summary>
        VenditePropostaOrdine = 101, // PROPOSTA ORDINE
        PREORDINE = 101,

        Preventivo = 102,
        PREVENTIVO = 102,
        VenditePreventivo = 102, // PREVENTIVO
        P = 102,
        PEC_PREVENTIVO_CLIENTE = 102,

        Ordine = 103,
        ORDINE = 103,
        OrdineCliente = 103,
        ordineCliente = 103,
        Ordine_Cliente = 103,
        ORDINE_CLIENTE = 103,
        OrdineDeposito = 103,
        VenditeOrdine = 103, // ORDINE

        VenditePackingList = 104, // PACKING LIST

        DDT = 105,
        DocTraspMerci = 105,
        VenditeDocumentoMagazzinDifferito = 105, //DOCUMENTO MAGAZZINO - DIFFERITO
        FormaNonFiscale = 105,

        VenditeDocumentoMagazzinoImmediato = 106, // DOCUMENTO MAGAZZINO - IMMEDIATO
        FATTURA = 106,
        Fattura = 106,
        FatturaAccompagnatoria = 106,
        VenditaEffettuata = 106,

        Scontrino = 107,
        VenditeDocumentoMagazzinoCorrispettivo = 107, // DOCUMENTO MAGAZZINO - CORRISPETTIVO
        Ricevuta = 107,

        VenditeSaldoPpropostaOrdine = 108, // SALDO PROPOSTA ORDINE

        VenditeSaldoOrdine = 109, // SALDO ORDINE

        VenditePropostaOrdineReso = 151, // PROPOSTA ORDINE RESO
        Reso = 151,
        Resi = 151,
        PFI = 151,

        VenditePreventivoReso = 152, // PREVENTIVO RESO

        VenditeOrdineReso = 153, // ORDINE RESO

        VenditePackingListReso = 154, // PACKING LIST RESO

        DocumentoDiTrasportoReso = 155,
        VenditeDocumentoMagazzinoDifferitoReso = 155, //DOCUMENTO MAGAZZINO RESO - DIFFERITO

        NotaAccredito = 156,
        VenditeDocumentoMagazzinoImmediatoReso = 156, // DOCUMENTO MAGAZZINO RESO - IMMEDIATO

        VenditeDocumentoMagazzinoCorrispettivoReso = 157, // DOCUMENTO MAGAZZINO RESO - CORRISPETTIVO

        VenditeSaldoPropostaOrdineReso = 158, // SALDO PROPOSTA ORDINE RESO

        /// <summary>
        /// Purchase types are in the 2XX range and follow the same pattern: a return adds 50, so
        /// 203 becomes 253.
        /// </summary>
        AcquistiPreventivo = 202, // PREVENTIVO

        VenditePreDocumentoMagazzinoReso = 160, // DOCUMENTO MAGAZZINO RESO

        OrdineGenericoReso = 753,  // ORDINE GENERICO CLIENTE RESO

        VenditeSaldoOrdineReso = 159, // SALDO ORDINE RESO

        AcquistiOrdine = 203, // ORDINE
        OrdineFornitore = 203,

        // ---------------------------------------------------------------   
        // 2XX
        // --------------------------------------------------------------- 

        AcquistiPropostaOrdine = 201, // PROPOSTA ORDINE

        AcquistiPackingList = 204, // PACKING LIST

        Bolla_di_carico_fornitore = 205,
        AcquistiDocumentoMagazzinoDifferito = 205, //DOCUMENTO MAGAZZINO - DIFFERITO

        AcquistiDocumentoMagazzinoImmediato = 206, // DOCUMENTO MAGAZZINO - IMMEDIATO

        AcquistiDocumentoMagazzinoCorrispettivo = 207, // DOCUMENTO MAGAZZINO - CORRISPETTIVO

        AcquistiSaldoPropostaOrdine = 208, // SALDO PROPOSTA ORDINE

        AcquistiSaldoOrdine = 209, // SALDO ORDINE

        AcquistiPropostaOrdineReso = 251, // PROPOSTA ORDINE RESO

        AcquistiPreventivoReso = 252, // PREVENTIVO RESO

        AcquistiOrdineReso = 253, // ORDINE RESO

        AcquistiPackingListReso = 254, // PACKING LIST RESO

        AcquistiDocumentoMagazzinoDifferitoReso = 255, //DOCUMENTO MAGAZZINO RESO - DIFFERITO

        AcquistiDocumentoMagazzinoImmediatoReso = 256, // DOCUMENTO MAGAZZINO RESO - IMMEDIATO

        AcquistiDocumentoMagazzinoCorrispettivoReso = 257, // DOCUMENTO MAGAZZINO RESO - CORRISPETTIVO

        AcquistiSaldoPropostaOrdineReso = 258, // SALDO PROPOSTA ORDINE RESO

        OrdineLavorazioneReso = 553, // ORDINE LAVORAZIONE RESO

        OrdineLavorazioneInterna = 503, // ORDINE LAVORAZIONE INTERNA

        /// <summary>
        /// Production types are in 3XX and 4XX. Processing types are in 5XX and 6XX, generic
        /// documents in 7XX and labels in 8XX. Return variants again add 50.
        /// </summary>
        OrdineDiProduzione = 403, // ORDINE DI PRODUZIONE

        BollaGenerica = 705, // BOLLA GENERICA

        BollaDiLavorazioneEsterna = 605, // BOLLA DI LAVORAZIONE ESTERNA

        BollaDiLavorazioneEsternaReso = 655, // BOLLA DI LAVORAZIONE ESTERNA RESO

        EtichetteLotto = 803, // Etichette di Produzione

        PropostaDiOrdinediProduzione = 401, // PROPOSTA DI ORDINE DI PRODUZIONE

        BollaDiPrelievoDaImpegnoDiProduzione = 305, // BOLLA DI PRELIEVO DA IMPEGNO DI PRODUZIONE

        BollaDiVersamentoDaOrdineDiProduzione = 405, // BOLLA DI VERSAMENTO DA ORDINE DI PRODUZIONE

        ImpegnoDiProduzione = 303, // IMPEGNO DI PRODUZIONE (NON C'È NELLA TABELLA)

        VenditePreDocumentoMagazzino = 110, // DOCUMENTO MAGAZZINO

        OrdineGenerico = 703, // ORDINE GENERICO CLIENTE

        OrdineLavorazioneEsterna = 603, // ORDINE DI LAVORAZIONE ESTERNA

        OrdineLavorazioneEsternaReso = 653, // ORDINE DI LAVORAZIONE ESTERNA RESO

        PropostaDiImpegnoDiProduzione = 301, // PROPOSTA DI IMPEGNO DI PRODUZIONE

        BollaDiLavorazioneInterna = 506, // BOLLA DI LAVORAZIONE INTERNA

        BollaDiMagazzinoGenericaReso = 755, // BOLLA DI MAGAZZINO GENERICA RESO

        EtichetteArticoli = 802, // Stampa Singola Etichetta Articolo con Barcode

        EtichetteArticoliEx = 801, // Stampa Singola Etichetta Articolo con Barcode (Solo BC_ART)

        EtichetteUbicazioni = 800, // Stampa Etichetta UBICAZIONI

        EtichetteColliNNew = 804, // Stampa di entrambe le etichette dei colli N' 23.03.2015

        UDC = 905, // UDC - Unità di Carico

        UDT = 906, // UDT - Unità di Trasporto

        /// <summary>
        /// This value of 10000 lies outside every document range.
        /// </summary>
        MissioneDiPrelievo = 10000,

        None = 0,
        Nessuno = 0,
        Nessun = 0,
        /// <summary>
        /// Tutti is 0 and means no type filter. It is not a real document type.
        /// </summary>
        Tutti = 0,
        NESSUNO = 0,
        Default = 0,
        tuttiDocumenti = 0,
        Null = 0,
        Vuoto = 0,
        Undefined = 0,
        NonDefinito = 0,
        NonValorizzato = 0,
        DOCUMENTO = 0,

        CatalogoArticoli = 912,
        Catalogo = 912,

        ArticoloDocumentoTecnico = 913,
        DocumentoTecnico = 913,
        DocumentazioneTecnicaArticolo = 913,

        ImmagineDocumentoTecnico = 914,

        /// <summary>
        /// Types of article attachment are numbered from 9901 to 9907.
        /// </summary>
        SchedaTecnicaArticolo = 9901,
        SchedaTecnica = 9901,
        ArticoloSchedaTecnica = 9901,

        DocumentoGenericoArticolo = 9902,
        DocumentoGenerico = 9902,
        Generico = 9902,
        ArticoloDocumentoGenerico = 9902,

        Certificazione = 9903,
        CertificazioneArticolo = 9903,
        ArticoloCertificazione = 9903,

        SchedaGrafica = 9904,
        SchedaGraficaArticolo = 9904,
        ArticoloSchedaGrafica = 9904,

        DichiarazioneConformitaArticolo = 9905,
        DichiarazioneConformita = 9905,
        ArticoloDichiarazioneConformitaCE = 9905,

        ImmagineDocumentoTecnicoArticolo = 9906,
        ArticoloDocumentoTecnicoImmagine = 9906,

        AllegatoGenerico = 9907,

        ImmagineArticolo = 9908,
        ArticoloImmagineModello3D = 9908,

        Documento_Digitale_Locale_9911 = 9911,
        /// <summary>
        /// The deferred invoice sits at 9990, among the high values and apart from the sales range.
        /// </summary>
        FatturaDifferita=9990,
        FatturaNonAccompagnatoria = 9990
    }
}
