/*
 * Holds one row of sales statistics. The row links article, customer, address and agent fields to
 * three yearly turnover objects: the current year, the previous year and the year two back. Every
 * year-over-year method follows one pattern. It reads a monthly entry, the yearly totals or a
 * month range from two of the years. It returns 0 when both are zero, decimal.MaxValue as a
 * not-computable marker when only the base is zero, and otherwise the signed change over the
 * base's absolute value times 100. Each has a string form that shows the marker as "n.c.", while
 * CoppiaQuantitaValore derives unit cost and margins from quantity, sale value and cost value.
 */
using System;
using System.Linq;
using Newtonsoft.Json;

namespace Login.BraneLio.Entity
{
    /// <summary>
    /// The instance stores data and computes its derived values on demand with no caching. Every
    /// derived property or method re-reads the year objects on each call, so it reflects any change
    /// made to them since the last read.
    /// </summary>
    public class StatisticaVenduto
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

        public string CodiceArticoloFornitore { get; set; }

        /// <summary>
        /// These three year slots are the only inputs of the turnover calculations below. Each is
        /// read through its Fatturato indexer by month, its ValoriTotali and its ValoriTraMesi
        /// range method.
        /// </summary>
        public FatturatoAnnuale AnnoCorrente { get; set; }
        public FatturatoAnnuale AnnoPrecedente { get; set; }
        public FatturatoAnnuale Anno2Precedente { get; set; }

        public int TipoVisualizzazione { get; set; }

        public int NumeroArticoli { get; set; }

        public string CodicePerRottura { get; set; }
        public string DescrizionePerRottura { get; set; }

        /// <summary>
        /// Creating the three year objects here lets every computed getter dereference them on a
        /// freshly built instance. Code that later assigns null to one of them brings back a
        /// NullReferenceException on the next read.
        /// </summary>
        public StatisticaVenduto() 
        { 
        #region Inizializza oggetti nested
            AnnoCorrente = new FatturatoAnnuale();
            AnnoPrecedente = new FatturatoAnnuale();
            Anno2Precedente = new FatturatoAnnuale();
        #endregion
        }

        
        /// <summary>
        /// Se il numero totale di quantità e valori del fatturato è a 0 allora restituisce true altrimenti false.
        /// </summary>
        public bool IsRecordCompletamenteA0
        {
            get
            {
                // Absolute values are summed so that opposite entries cannot cancel out: a month
                // at +5 and another at -5 add up to 10, not 0. The result is true only when every
                // entry in all three years has a zero Valore and a zero Quantita. Empty
                // collections sum to 0 and count as all-zero.
                return AnnoCorrente.Fatturato.Sum(x=>Math.Abs(x.Valore) + Math.Abs(x.Quantita)) 
                        + 
                        AnnoPrecedente.Fatturato.Sum(x=>Math.Abs(x.Valore) + Math.Abs(x.Quantita)) 
                        +
                        Anno2Precedente.Fatturato.Sum(x=>Math.Abs(x.Valore) + Math.Abs(x.Quantita)) == 0;
            }
        }

        /// <summary>
        /// Se quantità e valori dell'anno corrente sono a 0, ma quelli degli anni precedenti no, restituisce true altrimenti false.
        /// </summary>
        public bool IsRecordConValore0AMiledexConValoriinAPo2AP
        {
            get
            {
                // Any nonzero current-year amount, positive or negative, rules the record out
                // before the older years are summed.
                if (AnnoCorrente.Fatturato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) > 0) { return false; }

                // With the current year all zero, this is true once either older year has one
                // nonzero Valore or Quantita. When all three years are zero it is false, so it
                // never overlaps with IsRecordCompletamenteA0.
                return AnnoPrecedente.Fatturato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita))
                        +
                        Anno2Precedente.Fatturato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) != 0;
            }
        }
        /// <summary>
        /// Se quantità e valori degli anni precedenti non sono a 0 restituisce true altrimenti false.
        /// </summary>
        public bool IsRecordConValoriinAPo2AP
        {
            get
            {
                // Same test as the second half of the property above but with no current-year
                // condition, so a record with sales in every year also returns true.
                return AnnoPrecedente.Fatturato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita))
                        +
                        Anno2Precedente.Fatturato.Sum(x => Math.Abs(x.Valore) + Math.Abs(x.Quantita)) != 0;
            }
        }


        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeMeseAC_AP(int IdMese)
        {
            // IdMese goes straight into the Fatturato indexer with no range check here, so the
            // accepted range and base of month numbers are set by that collection.
            decimal variazione = 0;
            // A zero base would make the division fail, so it is tested first. Both months zero
            // means no change (0). Only the base zero means the change cannot be computed, and
            // decimal.MaxValue is returned as the marker.
            if (AnnoPrecedente.Fatturato[IdMese].Valore == 0)
            {
                if (AnnoCorrente.Fatturato[IdMese].Valore == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                // Dividing by the absolute base keeps the sign tied to the direction of change
                // even when the base is negative. Going from 200 to 250 gives 50/200*100 = 25.000,
                // while going from -200 to -100 gives 100/200*100 = 50.000 rather than -50. The
                // result keeps three decimals.
                variazione = Math.Round((AnnoCorrente.Fatturato[IdMese].Valore - AnnoPrecedente.Fatturato[IdMese].Valore) / Math.Abs(AnnoPrecedente.Fatturato[IdMese].Valore) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeMeseAC_APP(int IdMese)
        {
            // Same rule as PercentualeMeseAC_AP but against the year two back, skipping the
            // previous year. A month at 80 two years ago and 60 now gives -20/80*100 = -25.000.
            decimal variazione = 0;
            if (Anno2Precedente.Fatturato[IdMese].Valore == 0)
            {
                if (AnnoCorrente.Fatturato[IdMese].Valore == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else 
            {
                variazione = Math.Round((AnnoCorrente.Fatturato[IdMese].Valore - Anno2Precedente.Fatturato[IdMese].Valore) / Math.Abs(Anno2Precedente.Fatturato[IdMese].Valore) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeMeseAP_APP(int IdMese)
        {
            // Compares the previous year with the year two back for the same month, so the current
            // year plays no part.
            decimal variazione = 0;
            if (Anno2Precedente.Fatturato[IdMese].Valore == 0)
            {
                if (AnnoPrecedente.Fatturato[IdMese].Valore == 0)
                {
                    variazione = 0;
                }
                else
                { 
                    variazione = decimal.MaxValue;
                }
            }
            else 
            {
                variazione = Math.Round((AnnoPrecedente.Fatturato[IdMese].Valore - Anno2Precedente.Fatturato[IdMese].Valore) / Math.Abs(Anno2Precedente.Fatturato[IdMese].Valore) * 100, 3);
            }
            return variazione;
        }

        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMeseAC_AP(int IdMese)
        {
            // The marker must be tested before rounding, or formatting decimal.MaxValue would
            // print a 29-digit number instead of "n.c.".
            string percentuale = string.Empty;
            decimal variazione = PercentualeMeseAC_AP(IdMese);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                // Rounds the three-decimal percentage to one decimal with Math.Round's default
                // to-even rule, so 12.250 becomes 12.2 and 12.350 becomes 12.4. ToString uses the
                // current culture's decimal separator.
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;

        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMeseAC_APP(int IdMese)
        {
            // Text form of PercentualeMeseAC_APP, with the same "n.c." substitution and
            // one-decimal rounding.
            string percentuale = string.Empty;
            decimal variazione = PercentualeMeseAC_APP(IdMese);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;
        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMeseAP_APP(int IdMese)
        {
            // A month at 0 two years back and 40 last year yields "n.c.". Both at 0 yields "0",
            // and 25.000 yields "25.0".
            string percentuale = string.Empty;
            decimal variazione = PercentualeMeseAP_APP(IdMese);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;
        }


        /// <summary>
        /// Totali dei valori
        /// </summary>
        public decimal PercentualeMeseAC_APTotale()
        {
            // Works on the yearly totals from ValoriTotali instead of one month. It rounds to one
            // decimal here rather than three, so the second rounding in the matching string
            // property changes nothing.
            decimal variazione = 0;
            if (AnnoPrecedente.ValoriTotali.Valore == 0)
            {
                if (AnnoCorrente.ValoriTotali.Valore == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else 
            {
                // Example: a previous total of 1000 and a current total of 1150 give 150/1000*100
                // = 15.0. Totals of 0 and 1150 give decimal.MaxValue instead.
                variazione = Math.Round((AnnoCorrente.ValoriTotali.Valore - AnnoPrecedente.ValoriTotali.Valore) / Math.Abs(AnnoPrecedente.ValoriTotali.Valore) * 100, 1);
            }
            return variazione;
        }
        /// <summary>
        /// Totali dei valori
        /// </summary>
        public decimal PercentualeMeseAC_APPTotale()
        {
            // Current-year total against the total two years back, with the same zero and marker
            // handling as the monthly version.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTotali.Valore == 0)
            {
                if (AnnoCorrente.ValoriTotali.Valore == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoCorrente.ValoriTotali.Valore - Anno2Precedente.ValoriTotali.Valore) / Math.Abs(Anno2Precedente.ValoriTotali.Valore) * 100, 1);
            }
            return variazione;
        }
        /// <summary>
        /// Totali dei valori
        /// </summary>
        public decimal PercentualeMeseAP_APPTotale()
        {
            // Previous-year total against the total two years back; the current year is not read.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTotali.Valore == 0)
            {
                if (AnnoPrecedente.ValoriTotali.Valore == 0)
                {
                    variazione = 0;
                }
                else
                { 
                    variazione = decimal.MaxValue;
                }
            }
            else 
            {
                variazione = Math.Round((AnnoPrecedente.ValoriTotali.Valore - Anno2Precedente.ValoriTotali.Valore) / Math.Abs(Anno2Precedente.ValoriTotali.Valore) * 100, 1);
            }
            return variazione;
        }

        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMeseAC_APTotale{
            // As a property it is recomputed from ValoriTotali on every read, including each read
            // by data binding or a serializer that walks public getters.
            get
            {
                string percentuale = string.Empty;
                decimal variazione = PercentualeMeseAC_APTotale();
                if (variazione == decimal.MaxValue)
                {
                    percentuale = "n.c.";
                }
                else
                {
                    percentuale = Math.Round(variazione, 1).ToString();
                }
                return percentuale;
            }
        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMeseAC_APPTotale{
            // Text form of the current-versus-two-years-back total change, with "n.c." for the
            // marker.
            get
            {
                string percentuale = string.Empty;
                decimal variazione = PercentualeMeseAC_APPTotale();
                if (variazione == decimal.MaxValue)
                {
                    percentuale = "n.c.";
                }
                else
                {
                    percentuale = Math.Round(variazione, 1).ToString();
                }
                return percentuale;
            }
        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMeseAP_APPTotale
        {
            // Text form of the previous-versus-two-years-back total change, with "n.c." for the
            // marker.
            get
            {
                string percentuale = string.Empty;
                decimal variazione = PercentualeMeseAP_APPTotale();
                if (variazione == decimal.MaxValue)
                {
                    percentuale = "n.c.";
                }
                else
                {
                    percentuale = Math.Round(variazione, 1).ToString();
                }
                return percentuale;
            }
        }


        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeTraMesiAC_AP(int MeseIniziale, int MeseFinale)
        {
            // MeseIniziale and MeseFinale are passed unchanged to ValoriTraMesi, which produces
            // the range total. How bounds, their order and inclusiveness are treated is decided
            // there.
            decimal variazione = 0;
            // ValoriTraMesi is called again for each use, up to three times per year in this
            // method. The calls agree only while the year data does not change between them.
            if (AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0) {
                if (AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0) {
                    variazione = 0;
                } else {
                    variazione = decimal.MaxValue;
                }
            }
            else 
            {
                // Same formula as the single-month version applied to range totals, rounded to one
                // decimal. March to May totals of 300 last year and 270 this year give -30/300*100
                // = -10.0.
                variazione = Math.Round((AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore - AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore) / Math.Abs(AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore) * 100, 1);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeTraMesiAC_APP(int MeseIniziale, int MeseFinale)
        {
            // Current-year range total against the same range two years back.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0) {
                if (AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0) {
                    variazione = 0;
                } else {
                    variazione = decimal.MaxValue;
                }
            } else {
                variazione = Math.Round((AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore - Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore) / Math.Abs(Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore) * 100, 1);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeTraMesiAP_APP(int MeseIniziale, int MeseFinale)
        {
            // Previous-year range total against the same range two years back; the current year is
            // not read.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0) {
                if (AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore == 0) {
                    variazione = 0;
                } else {
                    variazione = decimal.MaxValue;
                }
            } else {
                variazione = Math.Round((AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore - Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore) / Math.Abs(Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Valore) * 100, 1);
            }
            return variazione;
        }

        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeTraMesiAC_AP(int MeseIniziale, int MeseFinale)
        {
            // Text form of the range change against last year. The value is already at one
            // decimal, so only the "n.c." substitution and culture formatting matter.
            string percentuale = string.Empty;
            decimal variazione = PercentualeTraMesiAC_AP(MeseIniziale, MeseFinale);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;

        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeTraMesiAP_APP(int MeseIniziale, int MeseFinale)
        {
            // Text form of the previous-versus-two-years-back range change.
            string percentuale = string.Empty;
            decimal variazione = PercentualeTraMesiAP_APP(MeseIniziale, MeseFinale);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;
        }

        



        public string CodiceCliente { get; set; }
        public string RagioneSociale { get; set; }
        /// <summary>
        /// True selects the Cognome/Nome form in DescrizioneCliente; false selects RagioneSociale.
        /// </summary>
        public bool isPersonaFisicaOGiuridica { get; set; }
        public string Nome { get; set; }
        public string Cognome { get; set; }

        public string DescrizioneCliente
        {
            get
            {
                // Builds a person's name as "Cognome Nome", pads and cuts it to exactly 50
                // characters, then trims it. A 60-character name loses its last 10 characters, and
                // a short one comes back without the padding. A null part formats as empty, and
                // Trim removes the space it leaves behind.
                if (isPersonaFisicaOGiuridica)
                    return string.Format("{0} {1}", Cognome, Nome).PadRight(50).Substring(0, 50).Trim();
                else
                    return RagioneSociale;
            }
        }

        public string CAP { get; set; }

        public string Provincia { get; set; }

        public string IndirizzoEsteso { get; set; }

        public string Citta { get; set; }

        public string Comune { get; set; }

        public string Regione { get; set; }

        public string Nazione {get;set;}

        public bool IsSedeLegale { get; set; }

        public string CodiceInternoAgente { get; set; }
        public string CodiceAgente { get; set; }
        public string RagioneSocialeAgente { get; set; }
        /// <summary>
        /// Chooses between the name form and RagioneSocialeAgente in DescrizioneAgente, just as
        /// isPersonaFisicaOGiuridica does for the customer.
        /// </summary>
        public bool isPersonaFisicaOGiuridicaAgente { get; set; }
        public string NomeAgente { get; set; }
        public string CognomeAgente { get; set; }

        public string DescrizioneAgente
        {
            get
            {
                // Same 50-character cut and trim as DescrizioneCliente, applied to the agent's
                // surname and first name.
                if (isPersonaFisicaOGiuridicaAgente)
                    return string.Format("{0} {1}", CognomeAgente, NomeAgente).PadRight(50).Substring(0, 50).Trim();
                else
                    return RagioneSocialeAgente;
            }
        }

        public string NrTelefono { get; set; }

        public string DescrizioneIndirizzo { get; set; }

        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeMarginiMeseAC_AP(int IdMese)
        {
            // Uses each month entry's Margine instead of its Valore, giving the relative change of
            // a margin figure. A margin moving from 20 to 25 reports 25.000, not a 5-point
            // difference.
            decimal variazione = 0;
            // A zero base margin is handled like a zero base value: 0 if the current margin is
            // also zero, the MaxValue marker otherwise.
            if (AnnoPrecedente.Fatturato[IdMese].Margine == 0)
            {
                if (AnnoCorrente.Fatturato[IdMese].Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                // If either margin is already the decimal.MaxValue marker, the result is the
                // marker before any arithmetic. The marker then reaches the string methods as
                // "n.c." instead of being divided.
                variazione = (AnnoCorrente.Fatturato[IdMese].Margine == decimal.MaxValue || AnnoPrecedente.Fatturato[IdMese].Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round((AnnoCorrente.Fatturato[IdMese].Margine - AnnoPrecedente.Fatturato[IdMese].Margine) / Math.Abs(AnnoPrecedente.Fatturato[IdMese].Margine) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeMarginiMeseAC_APP(int IdMese)
        {
            // Current-year month margin against the same month two years back, with the zero
            // checks above and three-decimal rounding.
            decimal variazione = 0;
            if (Anno2Precedente.Fatturato[IdMese].Margine == 0)
            {
                if (AnnoCorrente.Fatturato[IdMese].Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoCorrente.Fatturato[IdMese].Margine - Anno2Precedente.Fatturato[IdMese].Margine) / Math.Abs(Anno2Precedente.Fatturato[IdMese].Margine) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile
        /// </summary>
        public decimal PercentualeMarginiMeseAP_APP(int IdMese)
        {
            // Previous-year month margin against two years back; the current year is not read.
            decimal variazione = 0;
            if (Anno2Precedente.Fatturato[IdMese].Margine == 0)
            {
                if (AnnoPrecedente.Fatturato[IdMese].Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoPrecedente.Fatturato[IdMese].Margine - Anno2Precedente.Fatturato[IdMese].Margine) / Math.Abs(Anno2Precedente.Fatturato[IdMese].Margine) * 100, 3);
            }
            return variazione;
        }

        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiMeseAC_AP(int IdMese)
        {
            // Shows the marker as "n.c." and otherwise rounds the three-decimal margin change to
            // one decimal, e.g. 25.125 becomes 25.1.
            string percentuale = string.Empty;
            decimal variazione = PercentualeMarginiMeseAC_AP(IdMese);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;

        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiMeseAC_APP(int IdMese)
        {
            // Text form of the current-versus-two-years-back monthly margin change.
            string percentuale = string.Empty;
            decimal variazione = PercentualeMarginiMeseAC_APP(IdMese);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;
        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiMeseAP_APP(int IdMese)
        {
            // Text form of the previous-versus-two-years-back monthly margin change.
            string percentuale = string.Empty;
            decimal variazione = PercentualeMarginiMeseAP_APP(IdMese);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;
        }


        /// <summary>
        /// Totali dei valori
        /// </summary>
        public decimal PercentualeMarginiMeseAC_APTotale()
        {
            // Works on margins from ValoriTotali and keeps three decimals, unlike the value
            // totals. Here the one-decimal rounding in the string property does change the result.
            decimal variazione = 0;
            if (AnnoPrecedente.ValoriTotali.Margine == 0)
            {
                if (AnnoCorrente.ValoriTotali.Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                // A total margin equal to the marker on either side yields the marker, so a year
                // whose total margin could not be computed shows as "n.c.".
                variazione = (AnnoCorrente.ValoriTotali.Margine == decimal.MaxValue || AnnoPrecedente.ValoriTotali.Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round((AnnoCorrente.ValoriTotali.Margine - AnnoPrecedente.ValoriTotali.Margine) / Math.Abs(AnnoPrecedente.ValoriTotali.Margine) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Totali dei valori
        /// </summary>
        public decimal PercentualeMarginiMeseAC_APPTotale()
        {
            // Current-year total margin against the total margin two years back.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTotali.Margine == 0)
            {
                if (AnnoCorrente.ValoriTotali.Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoCorrente.ValoriTotali.Margine - Anno2Precedente.ValoriTotali.Margine) / Math.Abs(Anno2Precedente.ValoriTotali.Margine) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Totali dei valori
        /// </summary>
        public decimal PercentualeMarginiMeseAP_APPTotale()
        {
            // Previous-year total margin against the total margin two years back.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTotali.Margine == 0)
            {
                if (AnnoPrecedente.ValoriTotali.Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoPrecedente.ValoriTotali.Margine - Anno2Precedente.ValoriTotali.Margine) / Math.Abs(Anno2Precedente.ValoriTotali.Margine) * 100, 3);
            }
            return variazione;
        }

        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiMeseAC_APTotale
        {
            // Recomputed on each read from PercentualeMarginiMeseAC_APTotale; the marker becomes
            // "n.c.".
            get
            {
                string percentuale = string.Empty;
                decimal variazione = PercentualeMarginiMeseAC_APTotale();
                if (variazione == decimal.MaxValue)
                {
                    percentuale = "n.c.";
                }
                else
                {
                    percentuale = Math.Round(variazione, 1).ToString();
                }
                return percentuale;
            }
        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiMeseAC_APPTotale
        {
            // Text form of the current-versus-two-years-back total margin change.
            get
            {
                string percentuale = string.Empty;
                decimal variazione = PercentualeMarginiMeseAC_APPTotale();
                if (variazione == decimal.MaxValue)
                {
                    percentuale = "n.c.";
                }
                else
                {
                    percentuale = Math.Round(variazione, 1).ToString();
                }
                return percentuale;
            }
        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiMeseAP_APPTotale
        {
            // Text form of the previous-versus-two-years-back total margin change.
            get
            {
                string percentuale = string.Empty;
                decimal variazione = PercentualeMarginiMeseAP_APPTotale();
                if (variazione == decimal.MaxValue)
                {
                    percentuale = "n.c.";
                }
                else
                {
                    percentuale = Math.Round(variazione, 1).ToString();
                }
                return percentuale;
            }
        }


        public string CategoriaAttivita { get; set; }
        public string CategoriaStatistica { get; set; }
        public bool IsClienteBloccato { get; set; }
        public bool IsInseribileInOrdine { get; set; }

        public string CodiceZona { get; set; }

        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile, per il margine
        /// </summary>
        public decimal PercentualeMarginiTraMesiAC_AP(int MeseIniziale, int MeseFinale)
        {
            // Range margins come from ValoriTraMesi with the month bounds passed unchanged, and
            // the marker rules match the monthly margin version.
            decimal variazione = 0;
            if (AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == 0)
            {
                if (AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                // Both range margins are checked for the marker before dividing, and the method
                // calls ValoriTraMesi again for every operand it needs.
                variazione = (AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == decimal.MaxValue || AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == decimal.MaxValue) ? decimal.MaxValue : Math.Round((AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine - AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine) / Math.Abs(AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile, per il margine
        /// </summary>
        public decimal PercentualeMarginiTraMesiAC_APP(int MeseIniziale, int MeseFinale)
        {
            // Current-year range margin against the same range two years back, rounded to three
            // decimals.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == 0)
            {
                if (AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoCorrente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine - Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine) / Math.Abs(Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine) * 100, 3);
            }
            return variazione;
        }
        /// <summary>
        /// Calcolo la % di variazione, decimal.MaxValue se non calcolabile, per il margine
        /// </summary>
        public decimal PercentualeMarginiTraMesiAP_APP(int MeseIniziale, int MeseFinale)
        {
            // Previous-year range margin against the same range two years back; the current year
            // is not read.
            decimal variazione = 0;
            if (Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == 0)
            {
                if (AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine == 0)
                {
                    variazione = 0;
                }
                else
                {
                    variazione = decimal.MaxValue;
                }
            }
            else
            {
                variazione = Math.Round((AnnoPrecedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine - Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine) / Math.Abs(Anno2Precedente.ValoriTraMesi(MeseIniziale, MeseFinale).Margine) * 100, 3);
            }
            return variazione;
        }

        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiTraMesiAC_AP(int MeseIniziale, int MeseFinale)
        {
            // Text form of the range margin change against last year, with "n.c." for the marker.
            string percentuale = string.Empty;
            decimal variazione = PercentualeMarginiTraMesiAC_AP(MeseIniziale, MeseFinale);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;

        }
        /// <summary>
        /// Nel caso di variazione = decimal.MaxValue, considero 'n.c.'
        /// </summary>
        public string StringPercentualeMarginiTraMesiAP_APP(int MeseIniziale, int MeseFinale)
        {
            // Text form of the previous-versus-two-years-back range margin change.
            string percentuale = string.Empty;
            decimal variazione = PercentualeMarginiTraMesiAP_APP(MeseIniziale, MeseFinale);
            if (variazione == decimal.MaxValue)
            {
                percentuale = "n.c.";
            }
            else
            {
                percentuale = Math.Round(variazione, 1).ToString();
            }
            return percentuale;
        }

        

        

        #region Per il cliente: mi serve quello della sede legale




        /// <summary>
        /// Maps each of the three handled TipoQtaXStatisticaOrdinato cases to a three-letter
        /// suffix. Any other value, such as an undefined integer cast to the enum, throws a plain
        /// Exception, so a new enum member needs its own case here.
        /// </summary>
        public static string GetSuffissoFromtipoQtaXStatisticaOrdinato(TipoQtaXStatisticaOrdinato tpq)
        {
            switch (tpq)
            {
                case TipoQtaXStatisticaOrdinato.QtaOrdinata: return "ORI";
                case TipoQtaXStatisticaOrdinato.QtaResidua: return "RES";
                case TipoQtaXStatisticaOrdinato.QtaSaldata: return "SAL";
                default: throw new Exception("Caso non previsto");
            }
        }

        #endregion



        #region Mi ritorna i valori di vendita negli ultimi n mesi indietro, in base ai valori di vendita precalcolati degli altri anni


        /// <summary>
        /// Adds sales Valore over about the last nrMesi months, reading the system clock and
        /// choosing by how many calendar years the window spans. Whenever the window starts in an
        /// earlier year, the whole current-year total is taken.
        /// </summary>
        public decimal GetVendutiUltimiNMesi(int nrMesi)
        {
            // AddMonths clamps to the last valid day, so one month back from 31 March is the end
            // of February. Only the Month and Year of DataInizio are used afterwards.
            DateTime DataInizio = DateTime.Now.AddMonths(-nrMesi);
            DateTime DataFine = DateTime.Now;

            decimal risultato = 0;
            // Example in June: nrMesi 3 starts in March and reads current-year months 3 to 6, so
            // the current month is included. nrMesi 0 reads just month 6.
            if (DataInizio.Year == DataFine.Year)
            {
                //1. Se anno uguale -> restituisci quello che hai in anno, ultimi n mesi indietro
                risultato = AnnoCorrente.ValoriTraMesi(DataInizio.Month, DataFine.Month).Valore;
            }
            else if (DataInizio.Year == DataFine.Year - 1)
            {
                //2. Se anno diverso per 1, ti prendi la somma degli anni: tutto AnnoCorrente + n mesi da fine anno in AnnoPrec 
                decimal da1 = AnnoCorrente.ValoriTotali.Valore;
                // Example in June with nrMesi 8: the start is October of last year, so the result
                // is the full current-year total plus previous-year months 10 to 12.
                decimal da2 = AnnoPrecedente.ValoriTraMesi(DataInizio.Month, 12).Valore;
                risultato = da1 + da2;
            }
            else if (DataInizio.Year == DataFine.Year - 2)
            {
                //3. Se anno diverso per due, ti prendi la somma degli anni: tutto AnnoCorrente + tutto AnnoPrec + n mesi da fine anno in Anno2Prec 
                decimal da1 = AnnoCorrente.ValoriTotali.Valore;
                // Example in June with nrMesi 20: the start is October two years back, so both
                // newer years count whole and the oldest year adds months 10 to 12.
                decimal da2 = AnnoPrecedente.ValoriTotali.Valore;
                decimal da3 = Anno2Precedente.ValoriTraMesi(DataInizio.Month, 12).Valore;
                risultato = da1 + da2 + da3;
            }
            else
            {
                //4. Se anno diverso per più di due, restituisci la somma di tutti tre gli anni
                decimal da1 = AnnoCorrente.ValoriTotali.Valore;
                // Only three years are stored, so a longer window is capped at the sum of all
                // three totals. A start year later than the current one, as a large negative
                // nrMesi produces, also lands in this branch.
                decimal da2 = AnnoPrecedente.ValoriTotali.Valore;
                decimal da3 = Anno2Precedente.ValoriTotali.Valore;
                risultato = da1 + da2 + da3;
            }

            return risultato;
            
        }

        #endregion
    }

    /// <summary>
    /// Carries one quantity with its sale value and its cost value. The derived getters are
    /// recomputed on every read and return decimal.MaxValue rather than divide by zero.
    /// </summary>
    public class CoppiaQuantitaValore
    {
         public decimal Quantita { get; set; }
         public decimal Valore { get; set; }
         
         /// <summary>
         /// Mi ritorna il costo unitario su base valorizzazione di magazzino
         /// </summary>
         public decimal CostoUnitario {
             get
             {
                 // A zero quantity returns the marker. Otherwise the unit cost keeps five
                 // decimals: ValoreAlCosto 80 over Quantita 3 gives 26.66667.
                 if (Quantita == 0) return decimal.MaxValue;
                 return Math.Round(ValoreAlCosto/ Quantita,5);
             }
         }

         /// <summary>
         /// Es se vendo a 10 e il valore di magazzino è 8, valore al costo è 8*quantità
         /// </summary>
         public decimal ValoreAlCosto { get; set; }
         /// <summary>
         /// Mi ritorna il Valore - ValoreAlCosto
         /// </summary>
         public decimal ValoreMargine
         {
             get
             {
                 // Absolute margin in currency units. Selling for 100 at a cost of 80 gives 20,
                 // and a sale below cost gives a negative number.
                 return Valore - ValoreAlCosto; ;
             }
         }
         /// <summary>
         /// Mi ritorna la percentuale del margine rispeto al valore di vendita
         /// </summary>
         public decimal Margine
         {
             get
             {
                 // Margin as a percentage of the sale value, rounded to one decimal: 100 sold at
                 // cost 80 gives 20.0, and 50 at cost 60 gives -20.0. A zero Valore returns the
                 // marker even when a cost is recorded.
                 if (Valore != 0)
                 {
                     return Math.Round((Valore - ValoreAlCosto) *100/ Valore, 1);
                 }
                 else
                 { return decimal.MaxValue; }
             }
         }
         /// <summary>
         /// Margine con cleaning di decimal.MaxValue (dovuto a divisioni per zero)
         /// </summary>
         public string StringMargine
         {
             get
             {
                 string t = string.Empty;

                 // Margine is already rounded to one decimal, so the second rounding leaves it
                 // unchanged; only the marker needs special text.
                 if (Margine == decimal.MaxValue)
                 {
                     t = "n.c.";
                 }
                 else
                 {
                     t = Math.Round(Margine, 1).ToString();
                 }
                 return t;
             }
         }

        public override string ToString()
        {
            // Shows only quantity and value, each formatted with the current culture, such as
            // "Qta: 3; Val: 12.50"; cost and margin are left out.
            return string.Format("Qta: {0}; Val: {1}", Quantita.ToString(), Valore.ToString());
        }

        public decimal QuantitaInUMAlternativa { get; set; }

        /// <summary>
        /// Ritorna true se sia Quantita e Valore sono diversi da 0.
        /// </summary>
        public bool IsConValori()
        {
            // Both must be nonzero. Quantity 5 with value 0, or value 10 with quantity 0, returns
            // false, while negative amounts still count as values.
            return Quantita != 0 && Valore != 0;
        }
    }

}
