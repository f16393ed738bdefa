/*
 * Defines plain data carriers for order headers and rows, order anomalies, per-subject document
 * statistics, spreadsheet export column settings, shipping and e-commerce payment choices, CRM
 * document links and complaints. TestataOrdineFlat and RigaOrdineFlat copy a nested TestataOrdine
 * or RigaOrdine into one level of properties, whose names join the source path with underscores.
 * While copying, they replace absent optional values with fixed values. The only other computed
 * members are the totals of InfoDocumentiXSoggetto and the promotion row chosen by
 * RigaPromozioneEstensione01XRigaOrdine. No state is shared between instances, and no call order
 * is needed beyond building each object before reading it.
 */
using System;
using System.Linq;

namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Single-level copy of an order header, where each property name spells the path it was read
    /// from. For example, PagamentoDoc_ListinoBase_Codice holds to.PagamentoDoc.ListinoBase.Codice.
    /// All values are taken once in the constructor, so later reassignments on the source object do
    /// not show up here.
    /// </summary>
    public class TestataOrdineFlat
    {
        #region Constructors

        /// <summary>
        /// Appiattisce l'oggetto TestataOrdine popolando le property 
        /// di questo oggetto.
        /// </summary>
        /// <param name="to"></param>
        public TestataOrdineFlat(TestataOrdine to)
        {
            // Precondition: to and every nested object read below must be non-null. This covers
            // PkDocDefinitivo, ClienteDoc, IndirizzoDoc, MagazzinoDoc, PagamentoDoc and its price
            // lists, GrigliaScontiTestata, IVATestata, VettoreDoc, Trasporto and GiroDiConsegna.
            // None is checked, so a missing one throws NullReferenceException and no instance is
            // produced.
            this.IDElaborazione = to.IDElaborazione;
            this.ProgressivoElaborazione = to.ProgressivoElaborazione;
            this.StatoElaborazione = to.StatoElaborazione;
            // TipoDoc is cast to int and stored as its decimal text, so a source value whose
            // integer is 3 becomes the string "3". Consumers of the flat object compare against
            // that text, not the original type.
            this.TipoDoc = ((int)to.TipoDoc).ToString();
            this.PkDocDefinitivo_CausaleDocumento = to.PkDocDefinitivo.CausaleDocumento;
            this.PkDocDefinitivo_AnnoDocumento = to.PkDocDefinitivo.AnnoDocumento;
            this.PkDocDefinitivo_NumeroDocumento = to.PkDocDefinitivo.NumeroDocumento;
            this.DataRegistrazione = to.DataRegistrazione;
            this.ClienteDoc_CodiceInterno = to.ClienteDoc.CodiceInterno;
            this.IndirizzoDoc_Codice = to.IndirizzoDoc.Codice;
            // A missing customer document date becomes DateTime.MinValue, because the flat
            // property is a non-nullable DateTime. Readers detect "no date" by comparing with
            // DateTime.MinValue, not by checking for null.
            this.DataDocumentoXCliente = !to.DataDocumentoXCliente.HasValue ? DateTime.MinValue : to.DataDocumentoXCliente.Value;
            this.IdOrdineXCliente = to.IdOrdineXCliente;
            this.SuffissoOrdineXcliente = to.SuffissoOrdineXcliente;
            this.DescrizioneDoc = to.DescrizioneDoc;
            this.NotaDoc = to.NotaDoc;
            this.CodicPuntoVendita = to.CodicPuntoVendita;
            this.MagazzinoDoc_TipoMagazzino = to.MagazzinoDoc.TipoMagazzino;
            this.MagazzinoDoc_CodiceMagazzino = to.MagazzinoDoc.CodiceMagazzino;
            // The payment data is read through PagamentoDoc and its sub-objects
            // ValutaModalitaDiPagamento, ListinoBase, ListinoPersonalizzato and
            // ListinoPromozionale, and further down InfoModalitaPagamento. Each of them must exist
            // even when the order has no custom or promotional price list.
            this.PagamentoDoc_ValutaModalitaDiPagamento_Codice = to.PagamentoDoc.ValutaModalitaDiPagamento.Codice;
            this.PagamentoDoc_ListinoBase_Tipo = to.PagamentoDoc.ListinoBase.Tipo;
            this.PagamentoDoc_ListinoBase_Codice = to.PagamentoDoc.ListinoBase.Codice;
            this.PagamentoDoc_ListinoPersonalizzato_Tipo = to.PagamentoDoc.ListinoPersonalizzato.Tipo;
            this.PagamentoDoc_ListinoPersonalizzato_Codice = to.PagamentoDoc.ListinoPersonalizzato.Codice;
            this.PagamentoDoc_ListinoPromozionale_Tipo = to.PagamentoDoc.ListinoPromozionale.Tipo;
            this.PagamentoDoc_ListinoPromozionale_Codice = to.PagamentoDoc.ListinoPromozionale.Codice;
            this.DataPrezzatura = to.DataPrezzatura;
            // The six header discount-or-markup slots are copied one to one, with source slot n
            // going to the property ending in n. No combined or net discount is computed here.
            this.GrigliaScontiTestata_ScontoORicarica1 = to.GrigliaScontiTestata.ScontoORicarica1;
            this.GrigliaScontiTestata_ScontoORicarica2 = to.GrigliaScontiTestata.ScontoORicarica2;
            this.GrigliaScontiTestata_ScontoORicarica3 = to.GrigliaScontiTestata.ScontoORicarica3;
            this.GrigliaScontiTestata_ScontoORicarica4 = to.GrigliaScontiTestata.ScontoORicarica4;
            this.GrigliaScontiTestata_ScontoORicarica5 = to.GrigliaScontiTestata.ScontoORicarica5;
            this.GrigliaScontiTestata_ScontoORicarica6 = to.GrigliaScontiTestata.ScontoORicarica6;
            this.IVATestata_Codice = to.IVATestata.Codice;
            this.PagamentoDoc_InfoModalitaPagamento_Codice = to.PagamentoDoc.InfoModalitaPagamento.Codice;
            this.CodicePorto = to.CodicePorto;
            this.VettoreDoc_CodiceInterno = to.VettoreDoc.CodiceInterno;
            this.NotaXVettore = to.NotaXVettore;
            this.Trasporto_Codice = to.Trasporto.Codice;
            this.GiroDiConsegna_Codice = to.GiroDiConsegna.Codice;
            this.TipoSaldoOrdine = to.TipoSaldoOrdine;
            this.StatoDiTestata = to.StatoDiTestata;
            this.DataConsegna = to.DataConsegna;
            this.NotaEstesa = to.NotaEstesa;
            this.CodiceInternoAgente = to.CodiceInternoAgente;
            this.NotaDiTestataXRighe = to.NotaDiTestataXRighe;
            this.ContrattoApplicato = to.ContrattoApplicato;
        }

        #endregion

        #region Properties

        public int IDElaborazione { get; set; }
        public int ProgressivoElaborazione { get; set; }
        public string StatoElaborazione { get; set; }
        public string TipoDoc { get; set; }
        public string PkDocDefinitivo_CausaleDocumento { get; set; }
        public int PkDocDefinitivo_AnnoDocumento { get; set; }
        public int PkDocDefinitivo_NumeroDocumento { get; set; }
        public DateTime DataRegistrazione { get; set; }
        public string ClienteDoc_CodiceInterno { get; set; }
        public string IndirizzoDoc_Codice { get; set; }
        /// <summary>
        /// This property is never null. An order without a customer document date carries
        /// DateTime.MinValue, as set in the constructor.
        /// </summary>
        public DateTime DataDocumentoXCliente { get; set; }
        public long IdOrdineXCliente { get; set; }
        public string SuffissoOrdineXcliente { get; set; }
        public string DescrizioneDoc { get; set; }
        public string NotaDoc { get; set; }
        public string CodicPuntoVendita { get; set; }
        public string MagazzinoDoc_TipoMagazzino { get; set; }
        public string MagazzinoDoc_CodiceMagazzino { get; set; }
        public string PagamentoDoc_ValutaModalitaDiPagamento_Codice { get; set; }
        public string PagamentoDoc_ListinoBase_Tipo { get; set; }
        public string PagamentoDoc_ListinoBase_Codice { get; set; }
        public string PagamentoDoc_ListinoPersonalizzato_Tipo { get; set; }
        public string PagamentoDoc_ListinoPersonalizzato_Codice { get; set; }
        public string PagamentoDoc_ListinoPromozionale_Tipo { get; set; }
        public string PagamentoDoc_ListinoPromozionale_Codice { get; set; }
        public DateTime DataPrezzatura { get; set; }
        public decimal GrigliaScontiTestata_ScontoORicarica1 { get; set; }
        public decimal GrigliaScontiTestata_ScontoORicarica2 { get; set; }
        public decimal GrigliaScontiTestata_ScontoORicarica3 { get; set; }
        public decimal GrigliaScontiTestata_ScontoORicarica4 { get; set; }
        public decimal GrigliaScontiTestata_ScontoORicarica5 { get; set; }
        public decimal GrigliaScontiTestata_ScontoORicarica6 { get; set; }
        public string IVATestata_Codice { get; set; }
        public string PagamentoDoc_InfoModalitaPagamento_Codice { get; set; }
        public string CodicePorto { get; set; }
        public string VettoreDoc_CodiceInterno { get; set; }
        public string NotaXVettore { get; set; }
        public string Trasporto_Codice { get; set; }
        public string GiroDiConsegna_Codice { get; set; }
        public string TipoSaldoOrdine { get; set; }
        public string StatoDiTestata { get; set; }
        public DateTime DataConsegna { get; set; }
        public string NotaEstesa { get; set; }
        public string CodiceInternoAgente { get; set; }
        public string NotaDiTestataXRighe { get; set; }
        public string ContrattoApplicato { get; set; }

        #endregion

    }

    /// <summary>
    /// Single-level copy of an order row, following the same naming rule as TestataOrdineFlat. The
    /// path segments are joined by underscores, so art_UM holds ro.art.UM.
    /// </summary>
    public class RigaOrdineFlat
    {

        #region Constructors

        /// <summary>
        /// Appiattisce l'oggetto RigaOrdine popolando le property 
        /// di questo oggetto.
        /// </summary>
        /// <param name="ro"></param>
        public RigaOrdineFlat(RigaOrdine ro)
        {
            // Precondition: ro and the nested objects art, PrezzaturaImputata (with ValutaListino,
            // ScontiORicariche and IVAdiRiga), PrezzaturaStandard (with ListinoUtilizzato and
            // ScontiORicariche) and LottoSelezionato must be non-null. They are dereferenced
            // without checks, so a missing one throws NullReferenceException.
            this.IdRiga = ro.IdRiga;

            this.IDElaborazione = ro.IDElaborazione;
            this.ProgressivoElaborazione = ro.ProgressivoElaborazione;
            this.StatoElaborazione = ro.StatoElaborazione;
            this.IdRiga = ro.IdRiga;
            this.art_Codice = ro.art.Codice;
            this.art_CodiceInterno = ro.art.CodiceInterno;
            this.art_UM = ro.art.UM;
            this.QuantitaImputata = ro.QuantitaImputata;
            // Two pricings are kept side by side: the one imputed on the row and the standard one.
            // Each has its own price, price in currency, price in euro and six discount slots,
            // copied slot by slot without any calculation.
            this.PrezzaturaImputata_ValutaListino_Codice = ro.PrezzaturaImputata.ValutaListino.Codice;
            this.PrezzaturaImputata_Prezzo = ro.PrezzaturaImputata.Prezzo;
            this.PrezzaturaImputata_PrezzoInValuta = ro.PrezzaturaImputata.PrezzoInValuta;
            this.PrezzaturaImputata_PrezzoInEuro = ro.PrezzaturaImputata.PrezzoInEuro;
            this.PrezzaturaImputata_ScontiORicariche_ScontoORicarica1 = ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica1;
            this.PrezzaturaImputata_ScontiORicariche_ScontoORicarica2 = ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica2;
            this.PrezzaturaImputata_ScontiORicariche_ScontoORicarica3 = ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica3;
            this.PrezzaturaImputata_ScontiORicariche_ScontoORicarica4 = ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica4;
            this.PrezzaturaImputata_ScontiORicariche_ScontoORicarica5 = ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica5;
            this.PrezzaturaImputata_ScontiORicariche_ScontoORicarica6 = ro.PrezzaturaImputata.ScontiORicariche.ScontoORicarica6;
            this.PrezzaturaStandard_ListinoUtilizzato_Tipo = ro.PrezzaturaStandard.ListinoUtilizzato.Tipo;
            this.PrezzaturaStandard_ListinoUtilizzato_Codice = ro.PrezzaturaStandard.ListinoUtilizzato.Codice;
            this.PrezzaturaStandard_Prezzo = ro.PrezzaturaStandard.Prezzo;
            this.PrezzaturaStandard_PrezzoInValuta = ro.PrezzaturaStandard.PrezzoInValuta;
            this.PrezzaturaStandard_PrezzoInEuro = ro.PrezzaturaStandard.PrezzoInEuro;
            this.PrezzaturaStandard_ScontiORicariche_ScontoORicarica1 = ro.PrezzaturaStandard.ScontiORicariche.ScontoORicarica1;
            this.PrezzaturaStandard_ScontiORicariche_ScontoORicarica2 = ro.PrezzaturaStandard.ScontiORicariche.ScontoORicarica2;
            this.PrezzaturaStandard_ScontiORicariche_ScontoORicarica3 = ro.PrezzaturaStandard.ScontiORicariche.ScontoORicarica3;
            this.PrezzaturaStandard_ScontiORicariche_ScontoORicarica4 = ro.PrezzaturaStandard.ScontiORicariche.ScontoORicarica4;
            this.PrezzaturaStandard_ScontiORicariche_ScontoORicarica5 = ro.PrezzaturaStandard.ScontiORicariche.ScontoORicarica5;
            this.PrezzaturaStandard_ScontiORicariche_ScontoORicarica6 = ro.PrezzaturaStandard.ScontiORicariche.ScontoORicarica6;
            this.DataConsegna = ro.DataConsegna;
            // Each assignment reads only from ro and writes a distinct property, so the order of
            // the statements has no effect on the result.
            this.PrezzaturaImputata_IVAdiRiga_Codice = ro.PrezzaturaImputata.IVAdiRiga.Codice;
            this.CodiceImballo = ro.CodiceImballo;
            this.QuantitaColli = ro.QuantitaColli;
            this.LottoSelezionato_TipoLotto = ro.LottoSelezionato.TipoLotto;
            this.LottoSelezionato_CodiceLotto = ro.LottoSelezionato.CodiceLotto;
            this.TipoRiga = ro.TipoRiga;
            this.FlagTipoRiga = ro.FlagTipoRiga;
            this.StatoRiga = ro.StatoRiga;
            this.KodiceDiRaggruppamento = ro.KodiceDiRaggruppamento;
            this.Nota = ro.Nota;
            this.NotaLunga = ro.NotaLunga;
            this.CodiceInternoArticoloDiRiferimento = ro.CodiceInternoArticoloDiRiferimento;
            this.CodicePromozione = ro.CodicePromozione;
            // Missing optional row links are stored as int.MinValue, because the flat properties
            // are non-nullable ints. A row with no promotion link therefore reads -2147483648
            // rather than null or 0.
            this.IdRigaPromozione = !ro.IdRigaPromozione.HasValue ? int.MinValue : ro.IdRigaPromozione.Value;
            this.CodiceColore = ro.CodiceColore;
            this.CodiceTaglia = ro.CodiceTaglia;
            this.CodiceFondo = ro.CodiceFondo;
            this.CodiceForma = ro.CodiceForma;
            this.IdRigaDiRiferimento = !ro.IdRigaDiRiferimento.HasValue ? int.MinValue : ro.IdRigaDiRiferimento.Value;
            // Provvigione is the only nested object checked for null here. A row without
            // commission data flattens to 0, which cannot be told apart from an explicit
            // commission percentage of 0.
            this.Provvigione_PercentualeProvvigioneAgente = ro.Provvigione == null ? decimal.Zero : ro.Provvigione.PercentualeProvvigioneAgente;
        }

        #endregion

        #region Properties

        public int IDElaborazione { get; set; }
        public int ProgressivoElaborazione { get; set; }
        public string StatoElaborazione { get; set; }
        public int IdRiga { get; set; }
        public string art_Codice { get; set; } // ID varchar(32)
        public string art_CodiceInterno { get; set; } //ID varchar(32)
        public string art_UM { get; set; } //ID varchar(4) NOT NULL
        public decimal QuantitaImputata { get; set; } // Valore decimale
        public string PrezzaturaImputata_ValutaListino_Codice { get; set; } // ID varchar(5)
        public decimal PrezzaturaImputata_Prezzo { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_PrezzoInValuta { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_PrezzoInEuro { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_ScontiORicariche_ScontoORicarica1 { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_ScontiORicariche_ScontoORicarica2 { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_ScontiORicariche_ScontoORicarica3 { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_ScontiORicariche_ScontoORicarica4 { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_ScontiORicariche_ScontoORicarica5 { get; set; } // Valore decimale
        public decimal PrezzaturaImputata_ScontiORicariche_ScontoORicarica6 { get; set; } // Valore decimale
        public string PrezzaturaStandard_ListinoUtilizzato_Tipo { get; set; } // ID varchar(4)
        public string PrezzaturaStandard_ListinoUtilizzato_Codice { get; set; } // ID varchar(4)
        public decimal PrezzaturaStandard_Prezzo { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_PrezzoInValuta { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_PrezzoInEuro { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_ScontiORicariche_ScontoORicarica1 { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_ScontiORicariche_ScontoORicarica2 { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_ScontiORicariche_ScontoORicarica3 { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_ScontiORicariche_ScontoORicarica4 { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_ScontiORicariche_ScontoORicarica5 { get; set; } // Valore decimale
        public decimal PrezzaturaStandard_ScontiORicariche_ScontoORicarica6 { get; set; } // Valore decimale
        public DateTime DataConsegna { get; set; } //ID clr-namespace:System;assembly=mscorlib, IsNullable=True
        public string PrezzaturaImputata_IVAdiRiga_Codice { get; set; } //ID varchar(8) NOT NULL
        public string CodiceImballo { get; set; } //ID varchar(32)
        public decimal QuantitaColli { get; set; } //Valore decimale
        public string LottoSelezionato_TipoLotto { get; set; } //Varchar(10) NULL
        public string LottoSelezionato_CodiceLotto { get; set; } //Varchar(30) NULL
        public string TipoRiga { get; set; } //Varchar(64) NOT NULL
        public string FlagTipoRiga { get; set; } //Varchar(4) NOT NULL
        public string StatoRiga { get; set; } //Varchar(32) NULL
        public string KodiceDiRaggruppamento { get; set; } //Varchar(32) NULL
        public string Nota { get; set; } //Varchar(MAX) NULL
        public string NotaLunga { get; set; } //Varchar(MAX) NULL
        public string CodiceInternoArticoloDiRiferimento { get; set; } //Varchar(64) NULL
        public string CodicePromozione { get; set; } //Varchar(16) NULL
        public int IdRigaPromozione { get; set; } //Valore intero int.MinValue
        public string CodiceColore { get; set; } //Varchar (8) NULL
        public string CodiceTaglia { get; set; } //Varchar (8) NULL
        public string CodiceFondo { get; set; } //Varchar (8) NULL
        public string CodiceForma { get; set; } //Varchar (8) NULL
        public int IdRigaDiRiferimento { get; set; } //Valore intero int.MinValue
        public decimal Provvigione_PercentualeProvvigioneAgente { get; set; } // Valore decimale

        #endregion
    }

    /// <summary>
    /// Result of checking one order, identified by the IDElaborazione and ProgressivoElaborazione
    /// pair. It holds a header-level flag for an invalid contract and the list of rows that failed
    /// their own checks.
    /// </summary>
    public class AnomaliaDocumento
    {
        #region Constructors

        public AnomaliaDocumento()
        {
        }

        #endregion

        #region Properties

        public int IDElaborazione { get; set; }
        public int ProgressivoElaborazione { get; set; }
        public bool IsContrattoNonValido { get; set; }
        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one.
        /// Readers must allow for null as well as an empty list.
        /// </summary>
        public System.Collections.Generic.List<AnomaliaRigaDocumento> ListaRigheAnomale { get; set; }

        #endregion
    }

    public class AnomaliaRigaDocumento
    {
        #region Constructors

        /// <summary>
        /// Both row flags start false, so a freshly built row anomaly reports no problem until a
        /// check sets one.
        /// </summary>
        public AnomaliaRigaDocumento()
        {
            this.IsPromozioneNonValida = false;
            this.IsListinoNonValido = false;
        }

        #endregion

        #region Properties

        public int IdRiga { get; set; }
        public bool IsPromozioneNonValida { get; set; }
        public bool IsListinoNonValido { get; set; }

        #endregion
    }

    /// <summary>
    /// Document counts and values for one subject, kept per state and per document kind. The group
    /// totals and the grand total are computed on every read from the stored counters, so setting
    /// any counter changes them at once, and nothing needs to be refreshed.
    /// </summary>
    public class InfoDocumentiXSoggetto
    {

        #region Constructors

        public InfoDocumentiXSoggetto()
        {
        }

        #endregion


        #region Properties

        public Soggetto SoggettoCorrente { get; set; }
        /// <summary>
        /// Documents not yet forwarded are those in the cart, in anomaly, in error or waiting to be
        /// sent. For example, 2 in the cart, 1 in anomaly, 0 in error and 3 to send gives 6.
        /// </summary>
        public int NrDocNonInoltrati
        {
            get { return this.NrDocInCarrello + this.NrDocInAnomalia + this.NrDocInErrore + this.NrDocDaInviare; }
        }
        /// <summary>
        /// Sums the values of the same four states as NrDocNonInoltrati, pairing each Nr counter
        /// with its Val counterpart.
        /// </summary>
        public decimal ValDocNonInoltrati
        {
            get { return this.ValDocInCarrello + this.ValDocInAnomalia + this.ValDocInErrore + this.ValDocDaInviare; }
        }
        /// <summary>
        /// Forwarded documents cover acceptance, to-be-fulfilled, fulfilled and those in no such
        /// phase (NrDocAltri), as the sent list's Tutti tab counts them. For example, 4 + 5 + 10
        /// + 0 gives 19.
        /// </summary>
        public int NrDocInoltrati
        {
            get { return this.NrDocInAccettazione + this.NrDocDaEvadere + this.NrDocEvasi + this.NrDocAltri; }
        }
        /// <summary>
        /// This is the same as NrDocInoltrati but without fulfilled documents. With the figures
        /// above, 4 + 5 + 0 gives 9.
        /// </summary>
        public int NrDocInoltratiNoEvasi
        {
            get { return this.NrDocInAccettazione + this.NrDocDaEvadere + this.NrDocAltri; }
        }
        /// <summary>
        /// Only three value fields are added, because the class has no value counterpart for
        /// NrDocAltri. The count of forwarded documents may therefore include documents whose value
        /// is not part of this sum.
        /// </summary>
        public decimal ValDocInoltrati
        {
            get { return this.ValDocInAccettazione + this.ValDocDaEvadere + this.ValDocEvasi; }
        }
        /// <summary>
        /// Delivery notes are counted over four kinds: delivered, returned, sent on approval and
        /// sent for repair. For example, 3 + 1 + 0 + 0 gives 4.
        /// </summary>
        public int NrDDT
        {
            get { return this.NrDDTConsegnati + this.NrDDTResi + this.NrDDTContoVisione + this.NrDDTContoRiparazione; }
        }
        public decimal ValDDT
        {
            get { return this.ValDDTConsegnati + this.ValDDTResi + this.ValDDTContoVisione + this.ValDDTContoRiparazione; }
        }
        /// <summary>
        /// Invoices are counted over deferred, accompanying and receipt invoices. For example, 2 +
        /// 1 + 0 gives 3.
        /// </summary>
        public int NrFatture
        {
            get { return this.NrFattureDifferite + this.NrFattureAccompagnatorie + this.NrFattureScontrini; }
        }
        public decimal ValFatture
        {
            get { return this.ValFattureDifferite + this.ValFattureAccompagnatorie + this.ValFattureScontrini; }
        }
        public int NrDocInCarrello { get; set; }
        public decimal ValDocInCarrello { get; set; }
        public int NrDocInAnomalia { get; set; }
        public decimal ValDocInAnomalia { get; set; }
        public int NrDocInErrore { get; set; }
        public decimal ValDocInErrore { get; set; }
        public int NrDocDaInviare { get; set; }
        public decimal ValDocDaInviare { get; set; }
        public int NrDocInAccettazione { get; set; }
        public decimal ValDocInAccettazione { get; set; }
        public int NrDocDaEvadere { get; set; }
        public decimal ValDocDaEvadere { get; set; }
        public int NrDocEvasi { get; set; }
        /// <summary>
        /// NrDocAltri feeds NrDocInoltrati and NrDocInoltratiNoEvasi but has no matching value
        /// field.
        /// </summary>
        public int NrDocAltri { get; set; }
        public decimal ValDocEvasi { get; set; }
        public int NrDDTConsegnati { get; set; }
        public decimal ValDDTConsegnati { get; set; }
        public int NrDDTResi { get; set; }
        public decimal ValDDTResi { get; set; }
        public int NrDDTContoVisione { get; set; }
        public decimal ValDDTContoVisione { get; set; }
        public int NrDDTContoRiparazione { get; set; }
        public decimal ValDDTContoRiparazione { get; set; }
        public int NrFattureAccompagnatorie { get; set; }
        public decimal ValFattureAccompagnatorie { get; set; }
        public int NrFattureDifferite { get; set; }
        public decimal ValFattureDifferite { get; set; }
        public int NrFattureScontrini { get; set; }
        public decimal ValFattureScontrini { get; set; }
        /// <summary>
        /// Grand total of the four group counts, each of which is itself computed. With 6 not
        /// forwarded, 19 forwarded, 4 delivery notes and 3 invoices it gives 32. Because
        /// NrDocInoltratiNoEvasi is not used here, fulfilled documents are always included.
        /// </summary>
        public int NrDocTotale
        {
            get { return this.NrDocNonInoltrati + this.NrDocInoltrati + this.NrDDT + this.NrFatture; }
        }
        /// <summary>
        /// Built from the four group values in the same way as NrDocTotale. It inherits the
        /// three-field sum of ValDocInoltrati, so documents counted only in NrDocAltri add nothing
        /// to it.
        /// </summary>
        public decimal ValDocTotale
        {
            get { return this.ValDocNonInoltrati + this.ValDocInoltrati + this.ValDDT + this.ValFatture; }
        }

        public int TipoRecord { get; set; }
        public string CodiceAgenteAnagrafico { get; set; }


        #endregion

    }

    /// <summary>
    /// Column visibility switches for exporting an order to a spreadsheet: row number, article code
    /// and description, unit of measure, barcode, quantity, gross price, six discounts, net price,
    /// row value and photo.
    /// </summary>
    public class ParametrizzazioniExportXLSOrdine
    {
        #region Constructors

        /// <summary>
        /// All sixteen columns start visible, so a caller only has to switch off the ones it wants
        /// hidden.
        /// </summary>
        public ParametrizzazioniExportXLSOrdine()
        {
            this.IsVisibleNumeroRiga = true;
            this.IsVisibleCodiceArticolo = true;
            this.IsVisibleDescrizioneArticolo = true;
            this.IsVisibleUM = true;
            this.IsVisibleBarcode = true;
            this.IsVisibleQta = true;
            this.IsVisiblePrezzoLordo = true;
            this.IsVisibleSconto1 = true;
            this.IsVisibleSconto2 = true;
            this.IsVisibleSconto3 = true;
            this.IsVisibleSconto4 = true;
            this.IsVisibleSconto5 = true;
            this.IsVisibleSconto6 = true;
            this.IsVisiblePrezzoNetto = true;
            this.IsVisibleValoreRiga = true;
            this.IsVisibleFoto = true;
        }

        #endregion

        #region Properties
        public bool IsVisibleNumeroRiga { get; set; }
        public bool IsVisibleCodiceArticolo { get; set; }
        public bool IsVisibleDescrizioneArticolo { get; set; }
        public bool IsVisibleUM { get; set; }
        public bool IsVisibleBarcode { get; set; }
        public bool IsVisibleQta { get; set; }
        public bool IsVisiblePrezzoLordo { get; set; }
        public bool IsVisibleSconto1 { get; set; }
        public bool IsVisibleSconto2 { get; set; }
        public bool IsVisibleSconto3 { get; set; }
        public bool IsVisibleSconto4 { get; set; }
        public bool IsVisibleSconto5 { get; set; }
        public bool IsVisibleSconto6 { get; set; }
        public bool IsVisiblePrezzoNetto { get; set; }
        public bool IsVisibleValoreRiga { get; set; }
        public bool IsVisibleFoto { get; set; }

        #endregion


    }

    /// <summary>
    /// Shipping option tied to a promotion header code, with its description, delivery days,
    /// transport cost and minimum order amount.
    /// </summary>
    public class Spedizione
    {
        public Spedizione()
        {

        }

        public string CodiceTestataPromozione { get; set; }

        public string DescrizioneSpedizione { get; set; }

        /// <summary>
        /// Nullable, so an option can leave the number of delivery days unset instead of using 0.
        /// </summary>
        public int? GiorniDiConsegna { get; set; }

        public decimal SpeseDiTrasporto { get; set; }

        public decimal ImportoMinimoOrdineRichiesto { get; set; }
    }

    /// <summary>
    /// E-commerce payment type, linking its own Id and description to an ERP payment mode code and
    /// a promotion header type. IsDefault marks the preselected type.
    /// </summary>
    public class TipoPagamentoECommerce
    {
        public TipoPagamentoECommerce()
        {

        }

        public int Id { get; set; }

        public string Descrizione { get; set; }

        public bool IsDefault { get; set; }

        public string CodiceModalitaPagamentoERP { get; set; }

        public bool IsSpeseDiTrasportoDaContratto { get; set; }

        public TipoTestataPromozione TipoTestataPromozione { get; set; }
    }

    /// <summary>
    /// Payment type as it applies to one customer, identified by internal customer code. It carries
    /// its own flags for whether the type may be used and whether the shipping costs and the
    /// payment mode come from the contract, plus the resolved ERP payment mode.
    /// </summary>
    public class TipoPagamentoECommercePerCliente
    {
        public TipoPagamentoECommercePerCliente()
        {

        }

        public string CodiceClienteInterno { get; set; }

        public TipoPagamentoECommerce TipoPagamentoECommerce { get; set; }

        public bool IsApplicabile { get; set; }

        /// <summary>
        /// This flag is held separately from the one on the linked TipoPagamentoECommerce, so the
        /// per-customer value and the general value can differ.
        /// </summary>
        public bool IsSpeseDiTrasportoDaContratto { get; set; }

        public ModalitaPagamento ModalitaPagamentoERP { get; set; }

        public bool IsModalitaDiPagamentoDaContratto { get; set; }
    }

    /// <summary>
    /// Declares no members, so an instance carries no data beyond its type.
    /// </summary>
    public class TipoSpedizioneECommerce
    {
        public TipoSpedizioneECommerce()
        {

        }
    }

    /// <summary>
    /// Pairs an order row with the extension rows of the promotions that may apply to it. From
    /// them, it exposes the one with the highest transport cost amount.
    /// </summary>
    public class RigaPromozioneEstensione01XRigaOrdine
    {
        #region Properties

        public RigaOrdine RigaOrd { get; set; }
        public System.Collections.Generic.List<RigaPromozioneEstensione01> RighePromozioneEstensione01 { get; set; }
        /// <summary>
        /// Chosen row: the entry with the largest AmmontareSpeseDiTrasporto, or null when the list
        /// is null or empty. It is recomputed on every read from RighePromozioneEstensione01.
        /// </summary>
        public RigaPromozioneEstensione01 RigaPromozioneEletta
        {
            get
            {
                if (this.RighePromozioneEstensione01 != null && this.RighePromozioneEstensione01.Count() > 0)
                {
                    // OrderByDescending is a stable sort, so on a tie the earliest entry in the
                    // list wins. With amounts 5, 12 and 12, the first of the two rows with 12 is
                    // returned.
                    return this.RighePromozioneEstensione01.OrderByDescending(x => x.AmmontareSpeseDiTrasporto).FirstOrDefault();
                }
                else
                    return null;
            }
            // Assignments are accepted but discarded. Setting this property never changes what the
            // getter returns, which depends only on the list.
            set
            {
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs an order header with its rows for exchange as an EDI document. Neither property is
    /// initialized, so both stay null until set.
    /// </summary>
    public class DocumentoEDIToExchange
    {
        #region Properties

        public TestataOrdine Testata { get; set; }
        public System.Collections.Generic.List<RigaOrdine> ListaRighe { get; set; }

        #endregion
    }

    public class TestataDocumentoCRM
    {
        #region Costruttori

        /// <summary>
        /// Both document keys are created up front, so callers can fill their fields directly
        /// without first assigning a key.
        /// </summary>
        public TestataDocumentoCRM()
        {
            this.PkDoc = new ChiaveDocumento();
            this.PkDocDestinazione = new ChiaveDocumento();
        }

        #endregion
        #region Properties

        public ChiaveDocumento PkDoc { get; set; }
        public ChiaveDocumento PkDocDestinazione { get; set; }
        /// <summary>
        /// Document dates are kept as strings, and no format is enforced by this class.
        /// </summary>
        public string DataDocumento { get; set; }
        public string DataDocumentoDestinazione { get; set; }

        #endregion
    }

    public class RigaDocumentoCRM
    {
        #region Costruttori

        /// <summary>
        /// The two row keys and the two discount grids, for the row and the header, are created up
        /// front. This lets callers fill their fields without a null check.
        /// </summary>
        public RigaDocumentoCRM()
        {
            this.PkRigaDoc = new ChiaveRigaDocumento();
            this.PkRigaDocDestinazione = new ChiaveRigaDocumento();
            this.ScontiORicaricheRiga = new GrigliaSconti();
            this.ScontiORicaricheTestata = new GrigliaSconti();
        }

        #endregion
        #region Properties

        public ChiaveRigaDocumento PkRigaDoc { get; set; }
        public ChiaveRigaDocumento PkRigaDocDestinazione { get; set; }
        public string DataDocumento { get; set; }
        public string DataDocumentoDestinazione { get; set; }
        public decimal Peso { get; set; }
        public string UmPeso { get; set; }
        public decimal Quantita { get; set; }
        public decimal QuantitaUsata { get; set; }
        public decimal QuantitaUtilizzabile { get; set; }
        public decimal Prezzo { get; set; }
        public decimal PrezzoNetto { get; set; }
        public GrigliaSconti ScontiORicaricheRiga { get; set; }
        public GrigliaSconti ScontiORicaricheTestata { get; set; }
        public string TipoDocumento { get; set; }
        public string CodiceValuta { get; set; }
        /// <summary>
        /// Separate decimal counts are kept for values, prices and, further down, the article unit
        /// of measure. They travel with the row so each figure can be handled with its own
        /// precision.
        /// </summary>
        public int NrDecimaliXValore { get; set; }
        public int NrDecimaliXPrezzo { get; set; }
        public string CodiceArticolo { get; set; }
        public string CodiceInternoArticolo { get; set; }
        public string DescrizioneArticolo { get; set; }
        public string UMArticolo { get; set; }
        public int NrDecimaliXUMArticolo { get; set; }
        #endregion
    }

    /// <summary>
    /// Complaint header made of three groups, marked by the comments below: document identity and
    /// practice, the site of the customer, and totals with currency and weight. Reference fields
    /// are not initialized, so PkDocDefinitivo is null until assigned.
    /// </summary>
    public class TestataReclamo
    {
        #region Properties

        //Testata
        public int IdElaborazione { get; set; }
        public ChiaveDocumento PkDocDefinitivo { get; set; }
        public string DataRegistrazioneDocumento { get; set; }
        public string CodiceCliente { get; set; }
        public string RagioneSociale { get; set; }
        public string Stato { get; set; }
        /// <summary>
        /// The practice id is a long, unlike the int IdElaborazione above.
        /// </summary>
        public long IdPratica { get; set; }
        public string DataInizioPratica { get; set; }
        public string Nota { get; set; }
        //Sede
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public string CAP { get; set; }
        public string Provincia { get; set; }
        public string IndirizzoEsteso { get; set; }
        public string Citta { get; set; }
        public string Comune { get; set; }
        public string Regione { get; set; }
        public string Nazione { get; set; }
        public bool IsSedeLegale { get; set; }
        public string EMailAddress { get; set; }
        public string Telefono { get; set; }
        //Valori
        public decimal Valore { get; set; }
        public string CodiceValuta { get; set; }
        public decimal Peso { get; set; }
        public string UmPeso { get; set; }

        #endregion

    }

    /// <summary>
    /// One row of a complaint, pointing back to the document row it comes from. RigaDiProvenienza
    /// and ScontiORicaricheRiga are not created here, unlike in RigaDocumentoCRM, so they are null
    /// until assigned.
    /// </summary>
    public class RigaReclamo
    {
        #region Properties

        public ChiaveRigaDocumento RigaDiProvenienza { get; set; }
        public int IdRiga { get; set; }
        public string CodiceArticolo { get; set; }
        public string CodiceInternoArticolo { get; set; }
        public string DescrizioneArticolo { get; set; }
        public decimal QuantitaImputata { get; set; }
        /// <summary>
        /// Stored as given; the class does not derive it from QuantitaImputata or from any other
        /// field.
        /// </summary>
        public decimal QuantitaAncoraDisponibile { get; set; }
        public decimal Prezzo { get; set; }
        public decimal PrezzoNetto { get; set; }
        public string UmArticolo { get; set; }
        public decimal PesoRiga { get; set; }
        public string UmPesoRiga { get; set; }
        public decimal ValoreRiga { get; set; }
        public int NrDecimaliXUmArticolo { get; set; }
        public GrigliaSconti ScontiORicaricheRiga { get; set; }

        #endregion
    }

    /// <summary>
    /// Summary entry holding a reason code, its description and a year.
    /// </summary>
    public class InfoRiassuntiveDoc
    {
        #region Properties

        public string Causale { get; set; }
        public string DescrizioneCausale { get; set; }
        public int Anno { get; set; }

        #endregion
    }

    /// <summary>
    /// Links a complaint and one of its rows to the document row it came from, together with a
    /// quantity. The row reference ids are nullable, so a link can leave either reference unset.
    /// </summary>
    public class DettaglioRaggruppamento
    {
        #region Properties

        public int IdReclamo { get; set; }
        public ChiaveRigaDocumento PkRigaDocReclamo { get; set; }
        public int? IdRigaRiferimento { get; set; }
        public ChiaveRigaDocumento PkRigaDocProvenienza { get; set; }
        public int? IdRigaRiferimentoProvenienza { get; set; }
        public decimal Quantita { get; set; }

        #endregion
    }
}
