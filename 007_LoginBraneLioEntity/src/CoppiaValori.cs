namespace Login.BraneLio.Entity
{
    /// <summary>
    /// 	Classe utilizzata per aggregare codici e descrizioni in valori singoli da utilizzare in liste fisse o dinamiche
    /// </summary>
    public class CoppiaValori
    {
        /// <summary>
        /// 		Inizializza una nuova instanza della classe Login.MyMB.Entity.CoppiaValori
        /// </summary>
        public CoppiaValori()
        {
        }

        /// <summary>
        /// 	Inizializza una nuova istanza della classe CoppiaValori.
        /// </summary>
        /// <param name="pCodice">P codice.</param>
        /// <param name="pDescrizione">P descrizione.</param>
        public CoppiaValori(string pCodice, string pDescrizione)
        {
            Codice = pCodice;
            Descrizione = pDescrizione;
        }

        public CoppiaValori(string pCodice, string pDescrizione, int pLivelloDiPreferenza)
        {
            this.Codice = pCodice;
            this.Descrizione = pDescrizione;
            this.LivelloDiPreferenza = pLivelloDiPreferenza;
        }

        /// <summary>
        /// gets or sets the Codice of thiscoppia di valori
        /// </summary>
        /// <value>The codice.</value>
        public string Codice { get; set; }

        /// <summary>
        /// gets or sets the Coordinate of thiscoppia di valori
        /// </summary>
        /// <value>The coordinate.</value>
        public DatiGeografici Coordinate { get; set; }

        /// <summary>
        /// gets or sets the Descrizione of thiscoppia di valori
        /// </summary>
        /// <value>The descrizione.</value>
        public string Descrizione { get; set; }

        public int LivelloDiPreferenza { get; set; }

        public int NrSottoElementi { get; set; }

        public string Image { get; set; }

        public int NrElementiDiUnCertoTipo { get; set; }

        public string CodiceDiRiferimento { get; set; }


        /// <summary>
        /// 	Restituisce una <see cref="T:System.String"/> che rappresenta l'instanza corrente.
        /// </summary>
        /// <returns>Una <see cref="T:System.String"/> che rappresenta l'instanza corrente.</returns>
        public override string ToString()
        {
            // Null parts print as empty: Codice "01" with Descrizione "Roma" gives "01 - Roma",
            // and a null Codice gives " - Roma".
            return string.Format("{0} - {1}", Codice, Descrizione);
        }

        public bool IsSpecialState { get; set; }

        public bool IsIconState { get; set; }

        /// <summary>
        /// New items start in the normal state, and the other two state flags start false.
        /// </summary>
        public bool IsNormalState { get; set; } = true;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var o = obj as CoppiaValori;
            if ((object) o == null)
            {
                return false;
            }

            // Only Codice decides equality, compared ordinally and case-sensitively. Items with
            // the same code but different Descrizione, preference, counts or states are equal, so
            // a set keeps just one of them.
            return Codice == o.Codice;
        }
        public bool Equals(CoppiaValori p)
        {
            return Equals((object)p);
        }

        public override int GetHashCode()
        {
            // Hashes Codice alone to match Equals. A null code hashes to 0 and equals any other
            // item whose code is null.
            return Codice == null ? 0 : Codice.GetHashCode();
        }

        public static bool operator ==(CoppiaValori a, CoppiaValori b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to object bypass this overload. Written as a == null, the check would call
            // this operator again without end.
            if ((object) a == null || (object) b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(CoppiaValori a, CoppiaValori b)
        {
            return !(a == b);
        }

        public static bool IsNullOrEmpty(CoppiaValori coppia) => coppia == null || string.IsNullOrEmpty(coppia.Codice);
    }
}
