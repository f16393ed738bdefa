namespace Login.BraneLio.Entity
{
    public class RecordStatisticoOrdinatoDettaglio : RecordStatisticoVenditaDettaglio
    {

        public CoppiaQuantitaValore ValoriResiduo { get; set; }

        public CoppiaQuantitaValore ValoriSaldo { get; set; }

        /// <summary>
        /// This declaration uses the inherited Costo store, so the value read is the same whether the
        /// object is seen as this type or as RecordStatisticoVenditaDettaglio.
        /// </summary>
        public new decimal Costo { get { return base.Costo; } set { base.Costo = value; } }
    }
}
