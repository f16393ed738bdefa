/*
 * Holds the header of a sales order on top of the general document header it extends:
 * forwarding-run identifiers, status flags, payment and shipping data, and per-order quantity
 * totals kept as three-slot decimal arrays. The parameterless constructor starts every order
 * suspended and allocates those arrays, while the second constructor chains to it and then copies
 * a flat record into the nested objects of the base header. Identity depends on
 * IsDefinitivoOProvvisorio: such orders are matched by their definitive document key, all others
 * by IDElaborazione plus ProgressivoElaborazione, and ToString, Equals, GetHashCode and both
 * operators follow that split. Two computed properties sort an order into a display phase, one
 * before forwarding and one after it. InoltroTestataOrdine pairs a header with the outcome of
 * forwarding it.
 */
using System;
using Newtonsoft.Json;

namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Attributi propri di un ordine
    /// </summary>
    [WrapperEntity("", "TestataOrdine")]
    public class TestataOrdine : TestataDocumento
    {
        /// <summary>
        /// Identificativo dell'elaborazione di inoltro
        /// </summary>
        public int IDElaborazione { get; set; }
        /// <summary>
        /// Numero del progressivo dell'elaborazione
        /// </summary>
        public int ProgressivoElaborazione { get; set; }
        /// <summary>
        /// Stato dell'elaborazione di inoltro
        /// </summary>
        public string StatoElaborazione { get; set; }

        public String TipoSaldoOrdine { get; set; }

        /// <summary>
        /// Private backing store for IsBloccoPrelievo; reads and writes should go through the
        /// public property so the change notification fires.
        /// </summary>
        private bool _IsBloccoPrelievo { get; set; }
        /// <summary>
        /// Every assignment raises OnPropertyChanged with the literal "IsBloccoPrelievo", even when
        /// the value is unchanged, so the string must be kept equal to the property name if the
        /// property is renamed.
        /// </summary>
        public bool IsBloccoPrelievo
        {
            get { return _IsBloccoPrelievo; }
            set
            {
                _IsBloccoPrelievo = value;
                OnPropertyChanged("IsBloccoPrelievo");
            }
        }

        /// <summary>
        /// FaseOrdineNonInoltrato treats the value 10 specially: for an order that is closed and
        /// neither definitive nor provisional, it selects InErroreAttesa regardless of
        /// IsErroreInoltro.
        /// </summary>
        public int StatoFaseInoltro { get; set; }
        public Nullable<DateTime> InizioInoltro { get; set; }
        public Nullable<DateTime> FineInoltro { get; set; }
        public bool IsAnnullatoInoltro { get; set; }
        public bool IsErroreInoltro { get; set; }
        public String DescrizioneErroreInoltro { get; set; }
        public int IDElaborazioneBMS { get; set; }
        public int ProgressivoElaborazioneBMS { get; set; }
        public string TipoRigaDefault { get; set; }
        public string FlagTipoMerceDefault { get; set; }
        public bool IsOrdineEvaso { get; set; }
        public bool IsOrdineChiuso { get; set; }
        public bool IsOrdineSospeso { get; set; }
        public bool IsOrdineTemplate { get; set; }
        public string TitoloTemplate { get; set; }
        private String _NotaDiTestataXRighe { get; set; }
        /// <summary>
        /// The setter drops null: assigning null keeps the previous note and raises no
        /// notification, while an empty string is stored and notified normally.
        /// </summary>
        public String NotaDiTestataXRighe
        {
            get
            {
                return _NotaDiTestataXRighe;
            }
            set
            {
                if (value != null)
                {
                    _NotaDiTestataXRighe = value; OnPropertyChanged("NotaDiTestataXRighe");
                }
            }
        }

        public bool IsImportoInferioreAMinimoOrdine { get; set; }
        public bool IsRigheConListinoScaduto { get; set; }
        public bool IsRigheConPromozioneScaduta { get; set; }
        public bool IsContrattoScaduto { get; set; }
        /// <summary>
        /// Read-only aggregate, true as soon as any one of the four anomaly flags above is set; the
        /// phase properties use it to divert an order to InAnomalia.
        /// </summary>
        public bool IsAnomalieXBloccoInoltro
        {
            get
            {
                return this.IsImportoInferioreAMinimoOrdine || this.IsRigheConListinoScaduto 
                 || this.IsRigheConPromozioneScaduta || this.IsContrattoScaduto;
            }
        }

        public bool IsInAccettazione { get; set; }

        public bool IsProvenienteDaBraneLio { get; set; }

        public String ContrattoApplicato { get; set; }

        public string RiferimentoCliente { get; set; }

        /// <summary>
        /// Each stored totals array is expected to hold exactly three values; the computed totals
        /// below read indexes 0 to 2, so replacing one of these arrays with null or a shorter array
        /// makes those getters throw.
        /// </summary>
        public Decimal[] TotaliDocumentoQuantitaSaldata { get; set; }
        public Decimal[] TotaliDocumentoQuantitaConsegnata { get; set; }
        public Decimal[] TotaliDocumentoQuantitaPrelevataNonSpedita { get; set; }
        public Decimal[] TotaliDocumentoQuantitaDaPrelevare { get; set; }
        
        /// <summary>
        /// Built fresh on every read as picked-not-shipped plus still-to-pick, slot by slot; for
        /// example [2, 0, 1] and [3, 4, 0] give [5, 4, 1]. Writing into the returned array does not
        /// change the order.
        /// </summary>
        public decimal[] TotaliDocumentoQuantitaResidua
        {
            get
            {
                decimal[] totale = new decimal[3];
                for (var i = 0; i < 3; i++)
                {
                    totale[i] = TotaliDocumentoQuantitaPrelevataNonSpedita[i] + TotaliDocumentoQuantitaDaPrelevare[i];
                }
                return totale;
            }
        }

        public decimal[] TotaliDocumentoQuantitaAssegnata { get; set; }

        /// <summary>
        /// Same slot-by-slot sum as the residual total, but adding the assigned quantity instead of
        /// the quantity still to pick; [2, 0, 1] plus [1, 1, 1] gives [3, 1, 2].
        /// </summary>
        public decimal[] TotaliDocumentoQuantitaEvadibile
        {
            get
            {
                decimal[] totale = new decimal[3];
                for (var i = 0; i < 3; i++)
                {
                    totale[i] = TotaliDocumentoQuantitaPrelevataNonSpedita[i] + TotaliDocumentoQuantitaAssegnata[i];
                }
                return totale;
            }
        }

        /// <summary>
        /// Spese di trasporto valorizzate in fase di inoltro: calcolate tramite la 
        /// relativa anagrafica oppure su indicazione del commerciale
        /// </summary>
        public decimal AmmontareSpeseDiTrasporto { get; set; }

        /// <summary>
        /// Codice identificativo scelto dall'utente nella scheda "Pagamento" del documento
        /// </summary>
        public string CodiceModalitaPagamentoEsterno { get; set; }

        /// <summary>
        /// Codice identificativo del pagamento da 3d-secure contenuto nel campo oparam1 di ritorno
        /// </summary>
        public string CodiceTransazionePagamento { get; set; }

        public bool IsTransazionePagamentoAvvenuta { get; set; }

        /// <summary>
        /// Destinatario-ShippingName
        /// </summary>
        public string ShippingName { get; set; }
      
        /// <summary>
        /// Destinatario-ShippingCountry
        /// </summary>
        public string ShippingCountry { get; set; }

        /// <summary>
        /// Destinatario-ShippingProv
        /// </summary>
        public string ShippingProv { get; set; }

        /// <summary>
        /// Destinatario-ShippingCity
        /// </summary>
        public string ShippingCity { get; set; }

        /// <summary>
        /// Destinatario-ShippingAddress
        /// </summary>
        public string ShippingAddress { get; set; }

        /// <summary>
        /// Destinatario-ShippingPostalCode
        /// </summary>
        public string ShippingPostalCode { get; set; }

        /// <summary>
        /// Destinatario-ShippingPhone
        /// </summary>
        public string ShippingPhone { get; set; }

        /// <summary>
        /// Destinatario-ShippingEmailAddress
        /// </summary>
        public string ShippingEmailAddress { get; set; }

		/// <summary>
		/// PkGestione comparata per modifica carrelli
		/// </summary>
		public ChiaveDocumento PKGestionale { get; set; }

		/// <summary>
		/// DataInserimento
		/// </summary>
		public DateTime DataInserimentoRecord { get; set; }

		public string CodiceAnomaliaDocumento { get; set; }
		public string DescrizioneAnomaliaDocumento { get; set; }

        /// <summary>
        /// New orders start with IsOrdineSospeso set, and all five stored totals arrays get three
        /// zero slots, including the assigned one, so both computed totals can be read straight
        /// away.
        /// </summary>
        public TestataOrdine()
		{
			IsOrdineSospeso = true;
            this.TotaliDocumentoQuantitaSaldata = new Decimal[3];
            this.TotaliDocumentoQuantitaConsegnata = new Decimal[3];
            this.TotaliDocumentoQuantitaPrelevataNonSpedita = new Decimal[3];
            this.TotaliDocumentoQuantitaDaPrelevare = new Decimal[3];
            this.TotaliDocumentoQuantitaAssegnata = new Decimal[3];
		}

        /// <summary>
        /// This chains to the parameterless constructor, so the five total arrays are created
        /// and the order starts suspended.
        /// </summary>
        public TestataOrdine(TestataOrdineFlat tof) : this()
        {
            // The flat record's underscore-joined names map onto nested objects of the base
            // header, such as PkDocDefinitivo or PagamentoDoc.ListinoBase; those objects must
            // already exist when this runs, because they are written into and not created here.
            this.IDElaborazione = tof.IDElaborazione;
            this.ProgressivoElaborazione = tof.ProgressivoElaborazione;
            this.StatoElaborazione = tof.StatoElaborazione;

            // The document type arrives as text: int.Parse throws on null or non-numeric input,
            // and the cast to the enum accepts any integer, even one with no named member.
            this.TipoDoc = (TipoDocumento)int.Parse(tof.TipoDoc);
            this.PkDocDefinitivo.CausaleDocumento = tof.PkDocDefinitivo_CausaleDocumento;
            this.PkDocDefinitivo.AnnoDocumento = tof.PkDocDefinitivo_AnnoDocumento;
            this.PkDocDefinitivo.NumeroDocumento = tof.PkDocDefinitivo_NumeroDocumento;
            this.DataRegistrazione = tof.DataRegistrazione;
            this.ClienteDoc.CodiceInterno = tof.ClienteDoc_CodiceInterno;
            this.IndirizzoDoc.Codice = tof.IndirizzoDoc_Codice;
            // In the flat record DateTime.MinValue marks a missing customer document date, so it
            // becomes null here instead of being kept as a real date.
            this.DataDocumentoXCliente = (tof.DataDocumentoXCliente == DateTime.MinValue) ? (DateTime?)null : tof.DataDocumentoXCliente;
            this.IdOrdineXCliente = tof.IdOrdineXCliente;
            this.SuffissoOrdineXcliente = tof.SuffissoOrdineXcliente;
            this.DescrizioneDoc = tof.DescrizioneDoc;
            this.NotaDoc = tof.NotaDoc;
            this.CodicPuntoVendita = tof.CodicPuntoVendita;
            this.MagazzinoDoc.TipoMagazzino = tof.MagazzinoDoc_TipoMagazzino;
            this.MagazzinoDoc.CodiceMagazzino = tof.MagazzinoDoc_CodiceMagazzino;
            this.PagamentoDoc.ValutaModalitaDiPagamento.Codice = tof.PagamentoDoc_ValutaModalitaDiPagamento_Codice;
            this.PagamentoDoc.ListinoBase.Tipo = tof.PagamentoDoc_ListinoBase_Tipo;
            this.PagamentoDoc.ListinoBase.Codice = tof.PagamentoDoc_ListinoBase_Codice;
            this.PagamentoDoc.ListinoPersonalizzato.Tipo = tof.PagamentoDoc_ListinoPersonalizzato_Tipo;
            this.PagamentoDoc.ListinoPersonalizzato.Codice = tof.PagamentoDoc_ListinoPersonalizzato_Codice;
            this.PagamentoDoc.ListinoPromozionale.Tipo = tof.PagamentoDoc_ListinoPromozionale_Tipo;
            this.PagamentoDoc.ListinoPromozionale.Codice = tof.PagamentoDoc_ListinoPromozionale_Codice;
            this.DataPrezzatura = tof.DataPrezzatura;
            this.GrigliaScontiTestata.ScontoORicarica1 = tof.GrigliaScontiTestata_ScontoORicarica1;
            this.GrigliaScontiTestata.ScontoORicarica2 = tof.GrigliaScontiTestata_ScontoORicarica2;
            this.GrigliaScontiTestata.ScontoORicarica3 = tof.GrigliaScontiTestata_ScontoORicarica3;
            this.GrigliaScontiTestata.ScontoORicarica4 = tof.GrigliaScontiTestata_ScontoORicarica4;
            this.GrigliaScontiTestata.ScontoORicarica5 = tof.GrigliaScontiTestata_ScontoORicarica5;
            this.GrigliaScontiTestata.ScontoORicarica6 = tof.GrigliaScontiTestata_ScontoORicarica6;
            this.IVATestata.Codice = tof.IVATestata_Codice;
            this.PagamentoDoc.InfoModalitaPagamento.Codice = tof.PagamentoDoc_InfoModalitaPagamento_Codice;
            this.CodicePorto = tof.CodicePorto;
            this.VettoreDoc.CodiceInterno = tof.VettoreDoc_CodiceInterno;
            this.NotaXVettore = tof.NotaXVettore;
            this.Trasporto.Codice = tof.Trasporto_Codice;
            this.GiroDiConsegna.Codice = tof.GiroDiConsegna_Codice;
            this.TipoSaldoOrdine = tof.TipoSaldoOrdine;
            this.StatoDiTestata = tof.StatoDiTestata;
            this.DataConsegna = tof.DataConsegna;
            this.NotaEstesa = tof.NotaEstesa;
            this.CodiceInternoAgente = tof.CodiceInternoAgente;
            // Goes through the null-ignoring setter, so a null note in the flat record leaves the
            // field as it was (null on a new instance) and raises no notification.
            this.NotaDiTestataXRighe = tof.NotaDiTestataXRighe;
            this.ContrattoApplicato = tof.ContrattoApplicato;

        }

        #region funzioni di base
        /// <summary>
        /// Orders without a definitive or provisional document print only IDElaborazione, so two
        /// runs that share that ID but differ in progressive number print the same text.
        /// </summary>
        public override string ToString()
        {
            if (this.IsDefinitivoOProvvisorio)
                return base.ToString();
            else
                return IDElaborazione.ToString();
        }

        /// <summary>
        /// Both sides must be TestataOrdine and agree on IsDefinitivoOProvvisorio; a definitive or
        /// provisional order therefore never equals one that is neither, even if their other fields
        /// match.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            TestataOrdine p = obj as TestataOrdine;

            // Cast to object so this is a plain reference null check; using the overloaded == here
            // would call back into Equals.
            if ((object)p == null)
                return false;

            if (this.IsDefinitivoOProvvisorio != p.IsDefinitivoOProvvisorio)
                return false;

            if (this.IsDefinitivoOProvvisorio)
            {
                // If either definitive key is null the headers are reported unequal, whatever the
                // other fields hold.
                if (this.PkDocDefinitivo == null || p.PkDocDefinitivo == null)
                    return false;

                // Compared with the == of the key's own type, not field by field here.
                return (this.PkDocDefinitivo == p.PkDocDefinitivo);
            }
                
            else
                return (this.IDElaborazione == p.IDElaborazione && this.ProgressivoElaborazione == p.ProgressivoElaborazione);
        }

        /// <summary>
        /// Typed overload that forwards to the object version, so both follow the same rules.
        /// </summary>
        public bool Equals(TestataOrdine p)
        {
            return Equals((object)p);
        }

        /// <summary>
        /// Builds the hash from the same fields Equals compares, joined with "/": causal, year and
        /// number for a definitive key, or for example "5/2" for ID 5 and progressive 2. These
        /// fields are settable, so changing them while the header sits in a hash-based collection
        /// makes it unfindable there.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.IsDefinitivoOProvvisorio)
            {
                if (this.PkDocDefinitivo != null)
                    return (this.PkDocDefinitivo.CausaleDocumento + "/" + this.PkDocDefinitivo.AnnoDocumento.ToString() + "/" + this.PkDocDefinitivo.NumeroDocumento.ToString()).GetHashCode();
                else
                    return (String.Empty).GetHashCode();
            }
            else
                return (this.IDElaborazione.ToString() + "/" + this.ProgressivoElaborazione.ToString()).GetHashCode();
        }

        public static bool operator ==(TestataOrdine a, TestataOrdine b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
                return false;

            // Return true if the fields match:
            return a.Equals(b);
        }

        public static bool operator !=(TestataOrdine a, TestataOrdine b)
        {
            // Defined as the negation of ==, so the null and reference shortcuts apply here as
            // well.
            return !(a == b);
        }

        #endregion

        /// <summary>
        /// Only orders that are neither definitive nor provisional get a real phase here; the
        /// others always get Altro. The branches are checked in order, so a closed order with a
        /// forwarding error and a blocking anomaly becomes InErroreVero, not InAnomalia.
        /// StatoFaseInoltro equal to 10 gives InErroreAttesa whatever IsErroreInoltro says.
        /// An order not closed yet is a provisional one (Sospeso); the lists leave out those open
        /// in a cart.
        /// </summary>
        public FaseTestataOrdine FaseOrdineNonInoltrato
        {
            get
            {
                // Traced examples: an open order with an anomaly fails the first four branches
                // (the first excludes anomalies, the next three need a closed order) and lands on
                // InAnomalia, as does a closed order with an anomaly, no forwarding error and a
                // state other than 10.
                if (!this.IsDefinitivoOProvvisorio
                    && !this.IsOrdineChiuso
                    && !this.IsAnomalieXBloccoInoltro)
                {
                    return FaseTestataOrdine.Sospeso;
                }
                else if (!this.IsDefinitivoOProvvisorio
                    && this.IsOrdineChiuso
                    && !this.IsErroreInoltro
                    && !this.IsAnomalieXBloccoInoltro
                    && this.StatoFaseInoltro != 10)
                {
                    return FaseTestataOrdine.DaInviare;
                }
                else if (!this.IsDefinitivoOProvvisorio
                    && this.IsOrdineChiuso
                    && this.IsErroreInoltro
                    && this.StatoFaseInoltro != 10)
                {
                    return FaseTestataOrdine.InErroreVero;
                }
                else if (!this.IsDefinitivoOProvvisorio
                    && this.IsOrdineChiuso
                    && this.StatoFaseInoltro == 10)
                {
                    return FaseTestataOrdine.InErroreAttesa;
                }
                else if (!this.IsDefinitivoOProvvisorio
                    && this.IsAnomalieXBloccoInoltro)
                {
                    return FaseTestataOrdine.InAnomalia;
                }
                else
                {
                    return FaseTestataOrdine.Altro;
                }
            }
        }

        /// <summary>
        /// InAccettazione applies only to quotes (VenditePreventivo). NonEvaso and Evaso apply only
        /// to orders (VenditeOrdine, and the return orders that the sent returns list splits by
        /// the same phases). Any other document type gives Altro.
        /// </summary>
        public FaseTestataOrdine FaseOrdineInoltrato
        {
            get
            {
                // IsDefinitivoOProvvisorio is not checked here, only the flags and the document
                // type. An order (VenditeOrdine) that is flagged in acceptance and not yet
                // fulfilled gives Altro, as does a quote that is not in acceptance or is already
                // fulfilled.
                if (this.IsInAccettazione && !this.IsOrdineEvaso && this.TipoDoc == TipoDocumento.VenditePreventivo)
                {
                    return FaseTestataOrdine.InAccettazione;
                }else if (!this.IsOrdineEvaso && !this.IsInAccettazione && (this.TipoDoc == TipoDocumento.VenditeOrdine || this.TipoDoc == TipoDocumento.Reso))
                {
                    return FaseTestataOrdine.NonEvaso;
                }
                else if (this.IsOrdineEvaso && (this.TipoDoc == TipoDocumento.VenditeOrdine || this.TipoDoc == TipoDocumento.Reso))
                {
                    return FaseTestataOrdine.Evaso;
                }
                else
                {
                    return FaseTestataOrdine.Altro;
                }
            }
        }

        public Boolean IsPresentiSegnalazioni { get; set; }

        /// <summary>
        /// Starts as an empty list so callers can add to it without a null check;
        /// PromozioniBloccanti below has no initializer and starts null.
        /// </summary>
        public System.Collections.Generic.List<FlagViewCatoModeOrdine> FlagCatOModeOrdine { get; set; } = new System.Collections.Generic.List<FlagViewCatoModeOrdine>();

        /// <summary>
        /// A new key is built on each read from the current CodiceSocietario, IDElaborazione and
        /// ProgressivoElaborazione, so changing the returned object does not change this order.
        /// </summary>
        public PkTestataDocTemporaneo PkDocProvvisorio => new PkTestataDocTemporaneo { CodiceSocietario = CodiceSocietario, IdElaborazione = IDElaborazione, ProgressivoElaborazione = ProgressivoElaborazione };

        /// <summary>
        /// Each header gets its own empty CarrelloMultilivello instance instead of a null.
        /// </summary>
        public CarrelloMultilivello CarrelloMultilivello { get; set; } = new CarrelloMultilivello();

        public bool IsPrezzoBase { get; set; }
        /// <summary>
        /// JsonIgnore keeps this pair out of Newtonsoft serialization. It is rebuilt on each read
        /// as a code and description pair, and it is null when PagamentoDoc or its
        /// InfoModalitaPagamento is null.
        /// </summary>
        [JsonIgnore]
        public CoppiaValori DescrizionePagamento => PagamentoDoc?.InfoModalitaPagamento == null ? null : new CoppiaValori(PagamentoDoc.InfoModalitaPagamento.Codice, PagamentoDoc.InfoModalitaPagamento.Descrizione);
        public System.Collections.Generic.List<PromozioneBloccante> PromozioniBloccanti { get; set; }
        public bool PromozioneBloccanteCambioCliente { get; set; }
        public bool PrezzoSuRigaBloccato { get; set; }
        public bool IsOrdinePreDistribuzione { get; set; }
        public string IdPromozioneTestata { get; set; }
        /// <summary>
        /// JsonIgnore keeps the serializer from following this link to another header, so the
        /// linked order is neither written out nor restored.
        /// </summary>
        [JsonIgnore]
        public TestataOrdine Successiva { get; set; }
        public string Anagr { get; set; }
    }

    /// <summary>
    /// Carrier that keeps a forwarded header together with the EsitoInoltro value for it, so the
    /// header and its outcome can be passed as one object.
    /// </summary>
    public class InoltroTestataOrdine
    {
        public TestataOrdine Testata { get; set; }
        public EsitoInoltro Esito { get; set; }
    }
}
