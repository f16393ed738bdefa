using System;
using System.Linq;

namespace Login.BraneLio.Entity
{
    public class StatisticaOrdinato
    {
        public string CodiceInternoArticolo { get; set; }
        public string CodiceArticolo { get; set; }
        public string DescrizioneArticolo { get; set; }
        public string UMArticolo { get; set; }

        public string CodiceTipoArticolo { get; set; }
        public string CodiceTipoTipologiaArticolo { get; set; }
        public string CodiceMarcaArticolo { get; set; }
        public string CodiceStatoArticolo { get; set; }
        public string CodiceInternoCliente { get; set; }
        public string CodiceIndirizzoCliente { get; set; }
        public string CodiceCategoriaDiStoccaggio { get; set; }
        /// <summary>
        /// This is the compared year in the AC_AP and AC_APP methods.
        /// </summary>
        public OrdinatoAnnuale AnnoCorrente { get; set; }
        /// <summary>
        /// This is the base year in the AC_AP methods and the compared year in the AP_APP methods.
        /// </summary>
        public OrdinatoAnnuale AnnoPrecedente { get; set; }
        /// <summary>
        /// This is the base year in every AC_APP and AP_APP method.
        /// </summary>
        public OrdinatoAnnuale Anno2Precedente { get; set; }
        public int TipoVisualizzazione { get; set; }
        public int NumeroArticoli { get; set; }
        public string CodicePerRottura { get; set; }
        public string DescrizionePerRottura { get; set; }

        /// <summary>
        /// Every year starts with an instance, so the comparison methods work on a new record. The
        /// setters still accept null, and the methods do not check for it.
        /// </summary>
        public StatisticaOrdinato()
        {
            AnnoCorrente = new OrdinatoAnnuale();
            AnnoPrecedente = new OrdinatoAnnuale();
            Anno2Precedente = new OrdinatoAnnuale();
        }


        //
        //----------  CodiceCliente
        //----------
        /// <summary>
        /// il codice del cliente dell'ordine
        /// </summary>
        public string CodiceCliente { get; set; }
        /// <summary>
        /// ragione sociale del cliente
        /// </summary>
        public string RagioneSociale { get; set; }
        /// <summary>
        /// indica se il cliente è una persona fisica/giuridica
        /// </summary>
        public Boolean isPersonaFisicaOGiuridica { get; set; }
        /// <summary>
        /// se il cliente ha inserito il nome
        /// </summary>
        public string Nome { get; set; }
        /// <summary>
        /// se il cliente ha inserito il cognome
        /// </summary>
        public string Cognome { get; set; }

        /// <summary>
        /// nome e cognome,oppurela ragione sociale (a secondo dipersona fisica o giuridica)
        /// </summary>
        public string DescrizioneCliente
        {
            get 
            {
                // A true flag uses the surname and first name. Otherwise RagioneSociale is
                // returned as it stands, which may be null.
                if( isPersonaFisicaOGiuridica )
                    return string.Format("{0} {1}", Cognome, Nome).PadRight(50).Substring(0, 50).Trim();
                else
                    return RagioneSociale;
            }
        }
        public string CAP { get; set; }

        public string Provincia { get; set; }
        /// <summary>
        /// indirizzo del cliente
        /// </summary>
        public string IndirizzoEsteso { get; set; }
        public string Citta { get; set; }
        public string Comune { get; set; }
        public string Regione { get; set; }
        public string Nazione { get; set; }
        public Boolean IsSedeLegale { get; set; }

        //
        //----------  agente
        //----------
        public string CodiceInternoAgente { get; set; }
        public string CodiceAgente { get; set; }
        public string RagioneSocialeAgente { get; set; }
        public Boolean isPersonaFisicaOGiuridicaAgente { get; set; }
        public string NomeAgente { get; set; }
        public string CognomeAgente { get; set; }

        public string DescrizioneAgente
        {
            get
            {
                if (isPersonaFisicaOGiuridicaAgente)
                    return string.Format("{0} {1}", CognomeAgente, NomeAgente).PadRight(50).Substring(0, 50).Trim();
                else
                    return RagioneSocialeAgente;
            }
        }
        public string NrTelefono { get; set; }
        /// <summary>
        /// indirizzo di consegna del cliente
        /// </summary>
        public string DescrizioneIndirizzo { get; set; }



        /// <summary>
        /// controlla se per i tre anni (corrente, precedente e 2 precedente) i dati dell'ordinato o dei residui sono tutti a 0
        /// </summary>
        public Boolean IsRecordCompletamenteA0(Boolean isOrdinatoOrResiduo)
        {
            // Each month adds the absolute value and the absolute quantity, so positive and
            // negative entries cannot cancel. Without Math.Abs, a month of +100 and another of
            // -100 would sum to zero and the record would wrongly count as empty.
            if (isOrdinatoOrResiduo)
                return (AnnoCorrente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + AnnoPrecedente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + Anno2Precedente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) == decimal.Zero);
            else
                return (AnnoCorrente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + AnnoPrecedente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + Anno2Precedente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) == decimal.Zero);
        }


        /// <summary>
        /// controlla se per l'ordinato del aPrecedente e del aPrecedente2 ci sono valori e per il aCorrente sono nulli
        /// </summary>
        public Boolean IsRecordConValore0AMiledexConValoriinAPo2AP(Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                // A sum of absolute values is never negative, so "> 0" here means "not all zero".
                // An early false skips the sums of the two previous years.
                if (AnnoCorrente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) > 0) return false;
                return (AnnoPrecedente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + Anno2Precedente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) != decimal.Zero);
            }
            else
            {
                if (AnnoCorrente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) > 0) return false;
                return (AnnoPrecedente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + Anno2Precedente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) != decimal.Zero);
            }
        }

        /// <summary>
        /// controlla se per l'ordinato del aPrecedente e del aPrecedente2 ci sono valori
        /// </summary>
        public Boolean IsRecordConValoriinAPo2AP(Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                return (AnnoPrecedente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + Anno2Precedente.Ordinato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) != decimal.Zero);
            }
            else
            {
                return (AnnoPrecedente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) + Anno2Precedente.Residuo.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) != decimal.Zero);
            }
        }


        /// <summary>
        /// Ritorna la percentuale tra l'anno corrente (aCorrente) e precedente (aPrecedente) di un certo mese
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMeseAC_AP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                // The base year is tested first, because dividing by a zero base would throw. When
                // the base is zero, a zero in the compared year gives 0, and any other value gives
                // decimal.MaxValue, which callers read as "not computable".
                if (AnnoPrecedente.Ordinato[IdMese].Valore == decimal.Zero)
                {
                    if (AnnoCorrente.Ordinato[IdMese].Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.Ordinato[IdMese].Valore - AnnoPrecedente.Ordinato[IdMese].Valore) / Math.Abs(AnnoPrecedente.Ordinato[IdMese].Valore)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.Residuo[IdMese].Valore == decimal.Zero)
                {
                    if (AnnoCorrente.Residuo[IdMese].Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.Residuo[IdMese].Valore - AnnoPrecedente.Residuo[IdMese].Valore) / Math.Abs(AnnoPrecedente.Residuo[IdMese].Valore)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        /// Ritorna la percentuale tra l'anno corrente (aCorrente) e 2 precedente (aPrecedente2) di un certo mese
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMeseAC_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Ordinato[IdMese].Valore == decimal.Zero)
                {
                    if (AnnoCorrente.Ordinato[IdMese].Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.Ordinato[IdMese].Valore - Anno2Precedente.Ordinato[IdMese].Valore) / Math.Abs(Anno2Precedente.Ordinato[IdMese].Valore)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Residuo[IdMese].Valore == decimal.Zero)
                {
                    if (AnnoCorrente.Residuo[IdMese].Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.Residuo[IdMese].Valore - Anno2Precedente.Residuo[IdMese].Valore) / Math.Abs(Anno2Precedente.Residuo[IdMese].Valore)) * 100, 3);
                return ret;
            }

        }
        /// <summary>
        /// Ritorna la percentuale tra l'anno precedente (aPrecedente) e 2 precedente (aPrecedente2) di un certo mese
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMeseAP_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Ordinato[IdMese].Valore == decimal.Zero)
                {
                    if (AnnoPrecedente.Ordinato[IdMese].Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.Ordinato[IdMese].Valore - Anno2Precedente.Ordinato[IdMese].Valore) / Math.Abs(Anno2Precedente.Ordinato[IdMese].Valore)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Residuo[IdMese].Valore == decimal.Zero)
                {
                    if (AnnoPrecedente.Residuo[IdMese].Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.Residuo[IdMese].Valore - Anno2Precedente.Residuo[IdMese].Valore) / Math.Abs(Anno2Precedente.Residuo[IdMese].Valore)) * 100, 3);
                return ret;
            }
        }


        /// <summary>
        /// Ritorna la stringa della percentuale tra l'anno corrente (aCorrente) e precedente (aPrecedente) di un certo mese
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMeseAC_AP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMeseAC_AP(IdMese, isOrdinatoOrResiduo);
            // decimal.MaxValue is the sentinel from the numeric method and becomes "n.c.". A real
            // percentage cannot reach it, because that path always rounds a finite quotient.
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// Ritorna la stringa della percentuale tra l'anno corrente (aCorrente) e 2 precedente (aPrecedente2) di un certo mese
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMeseAC_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMeseAC_APP(IdMese, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// Ritorna la stringa della percentuale tra l'anno precedente (aPrecedente) e 2 precedente (aPrecedente2) di un certo mese
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMeseAP_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMeseAP_APP(IdMese, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }


        /// <summary>
        /// (aCorrente-aPrecedente)/aPrecedente
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiMeseAC_AP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.Ordinato[IdMese].Margine == decimal.Zero)
                {
                    if (AnnoCorrente.Ordinato[IdMese].Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = (AnnoCorrente.Ordinato[IdMese].Margine == decimal.MaxValue || AnnoPrecedente.Ordinato[IdMese].Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round(((AnnoCorrente.Ordinato[IdMese].Margine - AnnoPrecedente.Ordinato[IdMese].Margine) / Math.Abs(AnnoPrecedente.Ordinato[IdMese].Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.Residuo[IdMese].Margine == decimal.Zero)
                {
                    if (AnnoCorrente.Residuo[IdMese].Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = (AnnoCorrente.Residuo[IdMese].Margine == decimal.MaxValue || AnnoPrecedente.Residuo[IdMese].Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round(((AnnoCorrente.Residuo[IdMese].Margine - AnnoPrecedente.Residuo[IdMese].Margine) / Math.Abs(AnnoPrecedente.Residuo[IdMese].Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        /// (aCorrente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiMeseAC_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Ordinato[IdMese].Margine == decimal.Zero)
                {
                    if (AnnoCorrente.Ordinato[IdMese].Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.Ordinato[IdMese].Margine - Anno2Precedente.Ordinato[IdMese].Margine) / Math.Abs(Anno2Precedente.Ordinato[IdMese].Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Residuo[IdMese].Margine == decimal.Zero)
                {
                    if (AnnoCorrente.Residuo[IdMese].Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.Residuo[IdMese].Margine - Anno2Precedente.Residuo[IdMese].Margine) / Math.Abs(Anno2Precedente.Residuo[IdMese].Margine)) * 100, 3);
                return ret;
            }

        }
        /// <summary>
        /// (aPrecedente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiMeseAP_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Ordinato[IdMese].Margine == decimal.Zero)
                {
                    if (AnnoPrecedente.Ordinato[IdMese].Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.Ordinato[IdMese].Margine - Anno2Precedente.Ordinato[IdMese].Margine) / Math.Abs(Anno2Precedente.Ordinato[IdMese].Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.Residuo[IdMese].Margine == decimal.Zero)
                {
                    if (AnnoPrecedente.Residuo[IdMese].Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.Residuo[IdMese].Margine - Anno2Precedente.Residuo[IdMese].Margine) / Math.Abs(Anno2Precedente.Residuo[IdMese].Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        /// calcolo della percentuale dei margini mensili
        /// (aCorrente-aPrecedente)/aPrecedente
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiMeseAC_AP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiMeseAC_AP(IdMese, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        ///  calcolo della percentuale dei margini mensili
        /// (aCorrente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiMeseAC_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiMeseAC_APP(IdMese, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// calcolo della percentuale dei margini mensili
        /// (aPrecedente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="IdMese">il mese di riferimento  espresso da 1 a 12 dove 1 è gennaio</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiMeseAP_APP(int IdMese, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiMeseAP_APP(IdMese, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }


        /// <summary>
        /// Ritorna la percentuale totale tra l'anno corrente (aCorrente) e precedente (aPrecedente)
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMeseAC_APTotale( Boolean isOrdinatoOrResiduo)
        {

            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                // The zero base test uses ValoriTotaliOrdinato rather than the monthly entries, so
                // the result follows whatever those totals hold.
                if (AnnoPrecedente.ValoriTotaliOrdinato.Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliOrdinato.Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTotaliOrdinato.Valore - AnnoPrecedente.ValoriTotaliOrdinato.Valore) / Math.Abs(AnnoPrecedente.ValoriTotaliOrdinato.Valore)) * 100, 1);
                return ret;

            }
            else
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.ValoriTotaliResiduo.Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliResiduo.Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTotaliResiduo.Valore - AnnoPrecedente.ValoriTotaliResiduo.Valore) / Math.Abs(AnnoPrecedente.ValoriTotaliResiduo.Valore)) * 100, 1);
                return ret;
            }
        }
        /// <summary>
        /// Ritorna la percentuale totale tra l'anno corrente (aCorrente) e precedente 2 (aPrecedente2)
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMeseAC_APPTotale(Boolean isOrdinatoOrResiduo)
        {

            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliOrdinato.Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliOrdinato.Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTotaliOrdinato.Valore - Anno2Precedente.ValoriTotaliOrdinato.Valore) / Math.Abs(Anno2Precedente.ValoriTotaliOrdinato.Valore)) * 100, 1);
                return ret;

            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliResiduo.Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliResiduo.Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTotaliResiduo.Valore - Anno2Precedente.ValoriTotaliResiduo.Valore) / Math.Abs(Anno2Precedente.ValoriTotaliResiduo.Valore)) * 100, 1);
                return ret;
            }
        }
        /// <summary>
        /// Ritorna la percentuale totale tra l'anno precedente (aPrecedente) e precedente 2 (aPrecedente2)
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMeseAP_APPTotale(Boolean isOrdinatoOrResiduo)
        {

            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliOrdinato.Valore == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTotaliOrdinato.Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTotaliOrdinato.Valore - Anno2Precedente.ValoriTotaliOrdinato.Valore) / Math.Abs(Anno2Precedente.ValoriTotaliOrdinato.Valore)) * 100, 1);
                return ret;

            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliResiduo.Valore == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTotaliResiduo.Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTotaliResiduo.Valore - Anno2Precedente.ValoriTotaliResiduo.Valore) / Math.Abs(Anno2Precedente.ValoriTotaliResiduo.Valore)) * 100, 1);
                return ret;
            }
        }
        /// <summary>
        /// Ritorna la stringa della percentuale totale tra l'anno corrente (aCorrente) e precedente (aPrecedente)
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMeseAC_APTotale(Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMeseAC_APTotale( isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// Ritorna la stringa della percentuale totale tra l'anno corrente (aCorrente) e precedente 2 (aPrecedente2)
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMeseAC_APPTotale(Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMeseAC_APPTotale( isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// Ritorna la stringa della percentuale totale tra l'anno precedente (aPrecedente) e precedente 2 (aPrecedente2)
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMeseAP_APPTotale(Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMeseAP_APPTotale( isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }


        /// <summary>
        /// calcolo della percentuale totale annuali dei margini
        /// (aCorrente-aPrecedente)/aPrecedente
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiMeseAC_APTotale( Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.ValoriTotaliOrdinato.Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliOrdinato.Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = (AnnoCorrente.ValoriTotaliOrdinato.Margine == decimal.MaxValue || AnnoPrecedente.ValoriTotaliOrdinato.Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round(((AnnoCorrente.ValoriTotaliOrdinato.Margine - AnnoPrecedente.ValoriTotaliOrdinato.Margine) / Math.Abs(AnnoPrecedente.ValoriTotaliOrdinato.Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.ValoriTotaliResiduo.Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliResiduo.Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = (AnnoCorrente.ValoriTotaliResiduo.Margine == decimal.MaxValue || AnnoPrecedente.ValoriTotaliResiduo.Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round(((AnnoCorrente.ValoriTotaliResiduo.Margine - AnnoPrecedente.ValoriTotaliResiduo.Margine) / Math.Abs(AnnoPrecedente.ValoriTotaliResiduo.Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        ///  calcolo della percentuale totale annuali dei margini
        /// (aCorrente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiMeseAC_APPTotale( Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliOrdinato.Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliOrdinato.Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTotaliOrdinato.Margine - Anno2Precedente.ValoriTotaliOrdinato.Margine) / Math.Abs(Anno2Precedente.ValoriTotaliOrdinato.Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliResiduo.Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTotaliResiduo.Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTotaliResiduo.Margine - Anno2Precedente.ValoriTotaliResiduo.Margine) / Math.Abs(Anno2Precedente.ValoriTotaliResiduo.Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        ///  calcolo della percentuale totale annuali dei margini
        /// (aPrecedente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiMeseAP_APPTotale( Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliOrdinato.Margine == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTotaliOrdinato.Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTotaliOrdinato.Margine - Anno2Precedente.ValoriTotaliOrdinato.Margine) / Math.Abs(Anno2Precedente.ValoriTotaliOrdinato.Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTotaliResiduo.Margine == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTotaliResiduo.Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTotaliResiduo.Margine - Anno2Precedente.ValoriTotaliResiduo.Margine) / Math.Abs(Anno2Precedente.ValoriTotaliResiduo.Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        ///  calcolo della percentuale totale annuali dei margini
        /// (aCorrente-aPrecedente)/aPrecedente
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiMeseAC_APTotale( Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiMeseAC_APTotale( isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// calcolo della percentuale totale annuali dei margini
        /// (aCorrente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiMeseAC_APPTotale( Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiMeseAC_APPTotale( isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        ///  calcolo della percentuale totale annuali dei margini
        /// (aPrecedente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiMeseAP_APPTotale( Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiMeseAP_APPTotale( isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }



        /// <summary>
        /// Ritorna la percentuale tra l'anno corrente (aCorrente) e precedente (aPrecedente) tra alcuni mesi
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeTraMesiAC_AP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                // ValoriTraMesiOrdinato is called again for each read, up to twice per year, with
                // the same arguments. Each read must return the same totals for the result to be
                // consistent.
                if (AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore - AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore) / Math.Abs(AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore)) * 100, 1);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore - AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore) / Math.Abs(AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore)) * 100, 1);
                return ret;
            }
        }
        /// <summary>
        /// Ritorna la percentuale tra l'anno corrente (aCorrente) e precedente 2 (aPrecedente2) tra alcuni mesi
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeTraMesiAC_APP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore - Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore) / Math.Abs(Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore)) * 100, 1);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore - Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore) / Math.Abs(Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore)) * 100, 1);
                return ret;
            }

        }
        /// <summary>
        /// Ritorna la percentuale tra l'anno precedente (aPrecedente) e precedente 2 (aPrecedente2) tra alcuni mesi
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeTraMesiAP_APP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore - Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore) / Math.Abs(Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Valore)) * 100, 1);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore - Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore) / Math.Abs(Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Valore)) * 100, 1);
                return ret;
            }
        }
        /// <summary>
        /// Ritorna la stringa della percentuale tra l'anno corrente (aCorrente) e precedente (aPrecedente) tra alcuni mesi
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeTraMesiAC_AP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// Ritorna la stringa della percentuale tra l'anno precedente (aPrecedente) e precedente 2 (aPrecedente2) tra alcuni mesi
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeTraMesiAP_APP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }


        /// <summary>
        /// (aCorrente-aPrecedente)/aPrecedente
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiTraMesiAC_AP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = (AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.MaxValue || AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round(((AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine - AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine) / Math.Abs(AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = (AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.MaxValue || AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round(((AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine - AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine) / Math.Abs(AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        /// (aCorrente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiTraMesiAC_APP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine - Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine) / Math.Abs(Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                {
                    if (AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoCorrente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine - Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine) / Math.Abs(Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine)) * 100, 3);
                return ret;
            }

        }
        /// <summary>
        /// (aPrecedente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public decimal PercentualeMarginiTraMesiAP_APP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            if (isOrdinatoOrResiduo)
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine - Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine) / Math.Abs(Anno2Precedente.ValoriTraMesiOrdinato(MeseIniziale, MeseFinale).Margine)) * 100, 3);
                return ret;
            }
            else
            {
                decimal ret = new decimal();
                if (Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                {
                    if (AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine == decimal.Zero)
                        ret = new decimal();
                    else
                        ret = decimal.MaxValue;
                }
                else
                    ret = Math.Round(((AnnoPrecedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine - Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine) / Math.Abs(Anno2Precedente.ValoriTraMesiResiduo(MeseIniziale, MeseFinale).Margine)) * 100, 3);
                return ret;
            }
        }
        /// <summary>
        /// (aCorrente-aPrecedente)/aPrecedente
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiTraMesiAC_AP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiTraMesiAC_AP(MeseIniziale, MeseFinale, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }
        /// <summary>
        /// (aPrecedente-aPrecedente2)/aPrecedente2
        /// </summary>
        /// <param name="MeseIniziale">mese iniziale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="MeseFinale">mese finale del periodo cui si vuole conoscere la percentuale</param>
        /// <param name="isOrdinatoOrResiduo">true se è ordinato, false se residuo</param>
        public string StringPercentualeMarginiTraMesiAP_APP(int MeseIniziale, int MeseFinale, Boolean isOrdinatoOrResiduo)
        {
            string ret = string.Empty;
            decimal tmp = this.PercentualeMarginiTraMesiAP_APP(MeseIniziale, MeseFinale, isOrdinatoOrResiduo);
            if (tmp == decimal.MaxValue)
                ret = "n.c.";
            else
                ret = Math.Round(tmp, 1).ToString();
            return ret;
        }

    }
}
