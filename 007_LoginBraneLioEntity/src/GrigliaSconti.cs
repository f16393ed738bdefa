namespace Login.BraneLio.Entity
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Rappresenta lo Sconto/Ricarico
    /// </summary>
    public class GrigliaSconti : ICloneableCustom, INotifyPropertyChanged
    {
        #region Proprietà
        /// <summary>
        /// Getset del valore dello sconto
        /// </summary>
        private decimal _ScontoORicarica1;
        /// <summary>
        /// Getset del valore dello sconto
        /// </summary>
        private decimal _ScontoORicarica2;
        /// <summary>
        /// Getset del valore dello sconto
        /// </summary>
        private decimal _ScontoORicarica3;
        /// <summary>
        /// Getset del valore dello sconto
        /// </summary>
        private decimal _ScontoORicarica4;
        /// <summary>
        /// Getset del valore dello sconto
        /// </summary>
        private decimal _ScontoORicarica5;
        /// <summary>
        /// Getset del valore dello sconto
        /// </summary>
        private decimal _ScontoORicarica6;

        /// <summary>
        /// Each setter raises only its own name. GrigliaScontiAsString and ScontoORicaricaGlobale
        /// depend on these values, but only AccodaSconto raises GrigliaScontiAsString.
        /// </summary>
        public decimal ScontoORicarica1 { get { return _ScontoORicarica1; } set { _ScontoORicarica1 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScontoORicarica1")); } }
        public decimal ScontoORicarica2 { get { return _ScontoORicarica2; } set { _ScontoORicarica2 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScontoORicarica2")); } }
        public decimal ScontoORicarica3 { get { return _ScontoORicarica3; } set { _ScontoORicarica3 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScontoORicarica3")); } }
        public decimal ScontoORicarica4 { get { return _ScontoORicarica4; } set { _ScontoORicarica4 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScontoORicarica4")); } }
        public decimal ScontoORicarica5 { get { return _ScontoORicarica5; } set { _ScontoORicarica5 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScontoORicarica5")); } }
        public decimal ScontoORicarica6 { get { return _ScontoORicarica6; } set { _ScontoORicarica6 = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ScontoORicarica6")); } }

        /// <summary>
        /// Restituisce il fattore di sconto globale = ((100 + ScontoORicarica1) / 100) * ((100 + ScontoORicarica2) / 100) * ((100 + ScontoORicarica3) / 100) * ((100 + ScontoORicarica4) / 100) * ((100 + ScontoORicarica5) / 100) * ((100 + ScontoORicarica6) / 100)
        /// </summary>
        public decimal ScontoORicaricaGlobale { get { return this.ScontoGlobale(); } }

        /// <summary>
        /// Restituisce la griglia sconti sotto forma di stringa
        /// </summary>
        public string GrigliaScontiAsString 
        {
            get
            {
                // Under company code "A01" an all-zero grid reads "0". Otherwise zero slots become
                // empty and the six parts are always joined by single spaces. All zeros therefore
                // give five spaces, and -10, 0, -5 gives "-10  -5    ". Values use the current
                // culture and keep their scale, so 10.00 prints as "10.00".
                if (Ambiente.ambienteCorrente.CodiceSocietario == "A01"
                    && this.ScontoORicarica1 == decimal.Zero
                    && this.ScontoORicarica2 == decimal.Zero
                    && this.ScontoORicarica3 == decimal.Zero
                    && this.ScontoORicarica4 == decimal.Zero
                    && this.ScontoORicarica5 == decimal.Zero
                    && this.ScontoORicarica6 == decimal.Zero)
                {
                    return "0";
                }

                return 
                    (this.ScontoORicarica1 == decimal.Zero ? string.Empty : this.ScontoORicarica1.ToString()) + " " + 
                    (this.ScontoORicarica2 == decimal.Zero ? string.Empty : this.ScontoORicarica2.ToString()) + " " + 
                    (this.ScontoORicarica3 == decimal.Zero ? string.Empty : this.ScontoORicarica3.ToString()) + " " + 
                    (this.ScontoORicarica4 == decimal.Zero ? string.Empty : this.ScontoORicarica4.ToString()) + " " + 
                    (this.ScontoORicarica5 == decimal.Zero ? string.Empty : this.ScontoORicarica5.ToString()) + " " + 
                    (this.ScontoORicarica6 == decimal.Zero ? string.Empty : this.ScontoORicarica6.ToString());
            }
        }
        #endregion

        #region Construttori

        /// <summary>
        /// Costruttore base
        /// </summary>
		public GrigliaSconti()
		{
            //SCONTO A ZERO
            this.ScontoORicarica6 = this.ScontoORicarica5 = this.ScontoORicarica4 = this.ScontoORicarica3 = this.ScontoORicarica2 = this.ScontoORicarica1 = decimal.Zero;
		}

        /// <summary>
        /// Effettua il clone di uno Sconto
        /// </summary>
        /// <param name="gs"></param>
        public GrigliaSconti(GrigliaSconti gs)
		{
			// Reads every slot of gs, so a null argument throws. Subscribers of gs are not copied.
			this.ScontoORicarica1 = gs.ScontoORicarica1;
			this.ScontoORicarica2 = gs.ScontoORicarica2;
			this.ScontoORicarica3 = gs.ScontoORicarica3;
			this.ScontoORicarica4 = gs.ScontoORicarica4;
			this.ScontoORicarica5 = gs.ScontoORicarica5;
			this.ScontoORicarica6 = gs.ScontoORicarica6;
		}

        /// <summary>
        /// Restituisce true se l'oggetto gs è valorizzato e ha almeno un valore di sconto diverso da zero
        /// </summary>
        /// <param name="gs"></param>
        /// <returns></returns>
        public static bool IsConValori(GrigliaSconti gs)
        {
            // A null grid counts as having no values.
            if (gs == null)
            { return false; }

            return gs.IsScontiValidi();
        }

        /// <summary>
        /// Restituisce true se l'oggetto ha almneo uno sconto diverso da zero
        /// </summary>
        /// <returns></returns>
        public bool IsScontiValidi()
        {
            // Any nonzero slot counts, whether it is a discount or a markup.
            return this.ScontoORicarica1 != decimal.Zero || this.ScontoORicarica2 != decimal.Zero || this.ScontoORicarica3 != decimal.Zero || this.ScontoORicarica4 != decimal.Zero || this.ScontoORicarica5 != decimal.Zero || this.ScontoORicarica6 != decimal.Zero;
        }

        /// <summary>
        /// Costruttore base di GrigliaSconti
        /// </summary>
        /// <param name="pScontoORicarica1">Valore dello Sconto / Ricarica 1</param>
        /// <param name="pScontoORicarica2">Valore dello Sconto / Ricarica 2</param>
        /// <param name="pScontoORicarica3">Valore dello Sconto / Ricarica 3</param>
        /// <param name="pScontoORicarica4">Valore dello Sconto / Ricarica 4</param>
        /// <param name="pScontoORicarica5">Valore dello Sconto / Ricarica 5</param>
        /// <param name="pScontoORicarica6">Valore dello Sconto / Ricarica 6</param>

        public GrigliaSconti(decimal? pScontoORicarica1, decimal? pScontoORicarica2, decimal? pScontoORicarica3, decimal? pScontoORicarica4, decimal? pScontoORicarica5, decimal? pScontoORicarica6)
		{
            // A missing value becomes 0, which leaves the price unchanged.
            this.ScontoORicarica1 = pScontoORicarica1 ?? 0;
			this.ScontoORicarica2 = pScontoORicarica2 ?? 0;
			this.ScontoORicarica3 = pScontoORicarica3 ?? 0;
			this.ScontoORicarica4 = pScontoORicarica4 ?? 0;
			this.ScontoORicarica5 = pScontoORicarica5 ?? 0;
			this.ScontoORicarica6 = pScontoORicarica6 ?? 0;
		}

        #endregion

        #region Metodi

        /// <summary>
        /// Calcola lo sconto globale
        /// </summary>
        /// <returns></returns>
        internal decimal ScontoGlobale()
        {
            // Product of the six factors, rounded to six decimals, where 1 means no change.
            // Example: -10 and -5 give 0.90 × 0.95 = 0.855. Prezzatura.ValoreNetto does not use
            // this rounded factor.
            return Math.Round(((100M + this.ScontoORicarica1) / 100M) * ((100M + this.ScontoORicarica2) / 100M) * ((100M + this.ScontoORicarica3) / 100M)
                        * ((100M + this.ScontoORicarica4) / 100M) * ((100M + this.ScontoORicarica5) / 100M) * ((100M + this.ScontoORicarica6) / 100M), 6);
        }

        /// <summary>
        /// Percentuale sconto
        /// </summary>
        /// <returns></returns>
        public decimal ScontoORicaricaGlobalePercentuale()
        {
            // Turns the factor into a signed percentage: 0.855 gives -14.5 and 1.1 gives 10.
            return Math.Round(100 * (this.ScontoGlobale() - 1M), 4);
        }

        /// <summary>
        /// Sovrascrizione del metodo Equals
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }

            var gs = obj as GrigliaSconti;

            // Slots are compared by decimal value, so 10 and 10.00 are equal.
            if (gs != null && gs.ScontoORicarica1 == this.ScontoORicarica1 && gs.ScontoORicarica2 == this.ScontoORicarica2 && gs.ScontoORicarica3 == this.ScontoORicarica3 && gs.ScontoORicarica4 == this.ScontoORicarica4 && gs.ScontoORicarica5 == this.ScontoORicarica5 && gs.ScontoORicarica6 == this.ScontoORicarica6)
            { return true; }

            return false;
        }

        /// <summary>
        /// Overloading richiamabile per confrontare oggetti di tipo GrigliaSconti
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Equals(GrigliaSconti p)
        {
            // The cast selects Equals(object). Without it this overload would call itself.
            return this.Equals((object)p);
        }

        /// <summary>
        /// Sovrascrittura del metodo GetHashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // decimal.GetHashCode ignores scale, matching Equals, so 10 and 10.00 hash alike.
            unchecked
            {
                int h = 17;
                h = h * 31 + this.ScontoORicarica1.GetHashCode();
                h = h * 31 + this.ScontoORicarica2.GetHashCode();
                h = h * 31 + this.ScontoORicarica3.GetHashCode();
                h = h * 31 + this.ScontoORicarica4.GetHashCode();
                h = h * 31 + this.ScontoORicarica5.GetHashCode();
                h = h * 31 + this.ScontoORicarica6.GetHashCode();
                return h;
            }
        }

        /// <summary>
        /// Sovrascrittura dell'operatore "==" per poter confrontare oggetti di tipo GrigliaSconti
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(GrigliaSconti a, GrigliaSconti b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b)) { return true; }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null)) { return false; }

            // use a.Equals()
            return a.Equals(b);
        }

        /// <summary>
        /// Sovrascrizione dell'operatore "!="
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(GrigliaSconti a, GrigliaSconti b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Effettua il clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone also copies the PropertyChanged delegate, so the copy notifies the
            // source's subscribers. The copy constructor does not.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Mette uno sconto nel primo spazio disponibile, se tutti i campi sono occupati mette il prodotto dello sconto nell'ultimo 
        /// </summary>
        /// <param name="NuovoSconto"></param>
        public void AccodaSconto(decimal NuovoSconto)
        {
            // Zero is skipped because a zero slot marks free space and storing it would not change
            // the price.
            if (NuovoSconto != decimal.Zero)
            {
                if (ScontoORicarica1 == decimal.Zero)
                {
                    ScontoORicarica1 = NuovoSconto;
                }
                else if (ScontoORicarica2 == decimal.Zero)
                {
                    ScontoORicarica2 = NuovoSconto;
                }
                else if (ScontoORicarica3 == decimal.Zero)
                {
                    ScontoORicarica3 = NuovoSconto;
                }
                else if (ScontoORicarica4 == decimal.Zero)
                {
                    ScontoORicarica4 = NuovoSconto;
                }
                else if (ScontoORicarica5 == decimal.Zero)
                {
                    ScontoORicarica5 = NuovoSconto;
                }
                else if (ScontoORicarica6 == decimal.Zero)
                {
                    ScontoORicarica6 = NuovoSconto;
                }
                else
                {
                    // With all six slots used, the new value is merged into slot 6 so the overall
                    // factor stays the same. Example: slot 6 at -5 plus -10 gives (0.95 × 0.90 −
                    // 1) × 100 = -14.5.
                    ScontoORicarica6 = ((100 + ScontoORicarica6) / 100 * (100 + NuovoSconto) / 100 - 1) * 100;
                    // Rounding to six decimals can shift the overall factor slightly from the
                    // exact product.
                    ScontoORicarica6 = Math.Round(ScontoORicarica6, 6);
                }

                // The slot's setter has already raised its own name. This adds the string view.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("GrigliaScontiAsString"));
            }
        }

        /// <summary>
        /// Resetta lo sconto globale
        /// </summary>
        public void AzzeraSconti()
        {
            // Each setter raises its own name, but GrigliaScontiAsString is not raised here.
            ScontoORicarica1=ScontoORicarica2=ScontoORicarica3=ScontoORicarica4=ScontoORicarica5=ScontoORicarica6=decimal.Zero;
        }

        #endregion


        #region INotifyPropertyChanged Implementation

        [field: NonSerializedCustom]
        public event PropertyChangedEventHandler PropertyChanged;
    
        /// <summary>
        /// Metodo di notifica modifica della proprietà bindata
        /// </summary>
        /// <param name="nome"></param>
        private void PropertyChange(string nome)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(nome));
            }
        }

        #endregion

    }
}
