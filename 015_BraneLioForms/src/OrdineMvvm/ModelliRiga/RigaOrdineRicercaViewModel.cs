/*
 * Holds the display state of one order row in a search result list, on top of the shared row base:
 * a child-article count label, extended descriptions split into model and packaging text,
 * price-unit visibility flags and last-ordered figures. The constructor fixes most of this state,
 * and the base calls the LoadDescrizioniEstese override. Callers then apply data they have
 * gathered through LoadUnitaPrezzo and LoadUltimoOrdinatoArticolo. Only the three price-unit flags
 * raise change notifications; the other properties have private setters that raise none.
 */
using GalaSoft.MvvmLight;
using Login.BraneLio;
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace BraneLio.Forms.OrdineMvvm.ModelliRiga
{
    public class RigaOrdineRicercaViewModel : RigaOrdineViewModelBase, IDisposable
    {
        public int ContatorePosizione { get; private set; }
        public int NumeroFigliInerenti;
        /// <summary>
        /// Stays null when the constructor is called without a list of child codes.
        /// </summary>
        public List<string> ListaCodiciFigli;

        public RigaOrdineRicercaViewModel(RigaOrdine rigaOrdine, bool isPrezzaturaMancante, string descrizioneMarca, bool isVisibleCodiceLungo, bool isPrezzaturaOmogeneaFigli, int numeroFigliInerenti, bool isOrdineDiReso, Guid conversationId, int contatorePosizione = 0, string codiceOrdinamento = null, List<string> listaCodiciFigli = null) : base(rigaOrdine, descrizioneMarca, isOrdineDiReso, codiceOrdinamento, conversationId)
        {
            IsPrezzaturaMancante = isPrezzaturaMancante;
            IsVisibleCodiceLungo = isVisibleCodiceLungo;
            ContatorePosizione = contatorePosizione;
            IsPrezzaturaOmogeneaFigli = isPrezzaturaOmogeneaFigli;
            ListaCodiciFigli = listaCodiciFigli;
            NumeroFigliInerenti = numeroFigliInerenti;

            // Shows "inherent / total" only when the inherent count is nonzero and differs from
            // the article's own child count. For example, 3 and 12 give "3 / 12", while 0 or 12
            // give "12". The "#,0" format adds culture group separators, so 1234 becomes "1,234"
            // under an English culture.
            NumeroArticoliFigli = NumeroFigliInerenti != 0 && NumeroFigliInerenti != RigaOrdine.art.NumeroArticoliFigli
                ? NumeroFigliInerenti.ToString("#,0") + " / " + RigaOrdine.art.NumeroArticoliFigli.ToString("#,0")
                : RigaOrdine.art.NumeroArticoliFigli.ToString("#,0");
        }

        #region "Dichiarazione proprietà"
        public bool IsVisibleCodiceLungo { get; private set; }
        public bool IsPrezzaturaOmogeneaFigli { get; private set; }
        public string NumeroArticoliFigli { get; private set; }

        public bool IsVisiblePezzoAggiuntivoRigaDescrizioni { get; private set; }
        public string DescrizioneModelArticolo { get; protected set; }
        public string DescrizioneImballoArticolo { get; protected set; }
        #endregion

        #region "Dichiarazione metodi"
        protected override void LoadDescrizioniEstese()
        {
            // The richer description layout is used only when the environment parameter enables it
            // and the article is not a variant parent.
            IsVisiblePezzoAggiuntivoRigaDescrizioni = GestioneParametri.IsRicercaUltimiOrdiniSuTabellaUltimiArticoliOrdinati(Ambiente.ambienteCorrente) && !RigaOrdine.art.IsArticoloPadreVarianti();
            if (IsVisiblePezzoAggiuntivoRigaDescrizioni)
            {
                List<CoppiaStringhe> listDescrizioni = GestioneProprietaEstese.GetListProprietaEsteseArticolo(Ambiente.ambienteCorrente, RigaOrdine.art, true, true);
                DescrizioniArticolo = string.Empty;
                // The "model" and "Imballi" entries are kept out of the joined text and get their
                // own properties below. Each other value has tags removed by the lazy "<.*?>"
                // pattern, and the values are joined with newlines, so "<b>Red</b>" and "Cotton"
                // give "Red\nCotton".
                foreach (CoppiaStringhe campo in listDescrizioni.Where(i => i.Valore1 != "model" && i.Valore1 != "Imballi"))
                {
                    DescrizioniArticolo += ((!string.IsNullOrEmpty(DescrizioniArticolo) ? ("\n" + Regex.Replace(campo.Valore2, "<.*?>", string.Empty)) : Regex.Replace(campo.Valore2, "<.*?>", string.Empty)));
                }

                // These two values are taken as-is, without tag stripping, and are null when the
                // key is absent.
                DescrizioneModelArticolo = listDescrizioni.FirstOrDefault(i => i.Valore1 == "model")?.Valore2;
                DescrizioneImballoArticolo = listDescrizioni.FirstOrDefault(i => i.Valore1 == "Imballi")?.Valore2;
            }
            else
            {
                // Falls back to the base descriptions and sets the two split fields to empty
                // strings rather than null.
                base.LoadDescrizioniEstese();
                DescrizioneModelArticolo = string.Empty;
                DescrizioneImballoArticolo = string.Empty;
            }
        }
        #endregion

        #region "Dichiarazione metodi proprietà"
        private bool _isAttivaUnitaPrezzo;
        public bool IsAttivaUnitaPrezzo
        {
            get { return _isAttivaUnitaPrezzo; }
            set
            {
                _isAttivaUnitaPrezzo = value;
                RaisePropertyChanged(nameof(IsAttivaUnitaPrezzo));
            }
        }

        private bool _isVisibleLordoUnitaPrezzo;
        public bool IsVisibleLordoUnitaPrezzo
        {
            get { return _isVisibleLordoUnitaPrezzo; }
            set
            {
                _isVisibleLordoUnitaPrezzo = value;
                RaisePropertyChanged(nameof(IsVisibleLordoUnitaPrezzo));
            }
        }

        private bool _isVisibleNettoUnitaPrezzo;
        public bool IsVisibleNettoUnitaPrezzo
        {
            get { return _isVisibleNettoUnitaPrezzo; }
            set
            {
                _isVisibleNettoUnitaPrezzo = value;
                RaisePropertyChanged(nameof(IsVisibleNettoUnitaPrezzo));
            }
        }

        public void LoadUnitaPrezzo(bool isActiveUnitaDiPrezzo, bool isAbilitataVisualizzazioneUnitaDiPrezzo, bool isVisualizzaLordo, bool isVisualizzaNetto)
        {
            // The price unit is active only when both flags are set and the multiplied-quantity
            // price is above zero. Both the gross and the net flag depend on it, so they are false
            // whenever that price is zero.
            IsAttivaUnitaPrezzo = isActiveUnitaDiPrezzo && isAbilitataVisualizzazioneUnitaDiPrezzo && this.RigaOrdine.PrezzaturaImputata.PrezzoXQtaMoltiplicata > 0;
            IsVisibleLordoUnitaPrezzo = IsAttivaUnitaPrezzo && isVisualizzaLordo;
            IsVisibleNettoUnitaPrezzo = IsAttivaUnitaPrezzo && isVisualizzaNetto;
        }
        #endregion
        #region Ultimo ordinato selezione riga
        /// <summary>
        /// Not set here; it is left for the owner of the row to assign.
        /// </summary>
        public Command ShowUltimoOrdinatoCommand { get; set; }
        public DateTime DataRegistrazioneUltimoOrdinato { get; private set; }
        public decimal QuantitaUltimoOrdinato { get; private set; }
        public decimal QuantitaUltimoSaldato { get; private set; }
        public bool IsVisibleUltimoOrdinato { get; private set; }
        public bool IsVisibleQtaUltimoOrdinato { get; private set; }
        public bool IsVisibleQtaUltimoSaldato { get; private set; }
        
        public void LoadUltimoOrdinatoArticolo(List<RigaOrdineUltimoOrdinato> righeUltimoOrdinato)
        {
            // A variant parent aggregates every last-ordered row whose parent code matches this
            // article. It takes the latest registration date and sums the quantities, so variants
            // ordered 5 and 3 with 2 settled give 8 ordered and 2 settled. A null or unmatched
            // list hides the section, and the date and quantities keep the values they held
            // before.
            if (IsRigaPadreVarianti)
            {
                List<RigaOrdineUltimoOrdinato> righeUltimoOrdinatoVarianti = righeUltimoOrdinato?.Where(i => i.CodicePadreVarianti == RigaOrdine.art.CodiceInterno).ToList();
                IsVisibleUltimoOrdinato = righeUltimoOrdinatoVarianti != null && righeUltimoOrdinatoVarianti.Any();
                if (IsVisibleUltimoOrdinato)
                {
                    DataRegistrazioneUltimoOrdinato = righeUltimoOrdinatoVarianti.Max(i => i.DataRegistrazione);
                    QuantitaUltimoOrdinato = righeUltimoOrdinatoVarianti.Sum(i => i.QuantitaOrdinata);
                    QuantitaUltimoSaldato = righeUltimoOrdinatoVarianti.Sum(i => i.QuantitaSaldata);
                    IsVisibleQtaUltimoSaldato = QuantitaUltimoSaldato != 0;
                    // The settled quantity takes priority: the ordered quantity is shown only when
                    // nothing is settled and the ordered total is nonzero.
                    IsVisibleQtaUltimoOrdinato = !IsVisibleQtaUltimoSaldato && QuantitaUltimoOrdinato != 0;
                }
            }
            else
            {
                // Other rows use the first entry matching the article's own internal code, with no
                // aggregation.
                RigaOrdineUltimoOrdinato rigaUltimoOrdinato = righeUltimoOrdinato?.FirstOrDefault(i => i.art_CodiceInterno == RigaOrdine.art.CodiceInterno);
                IsVisibleUltimoOrdinato = rigaUltimoOrdinato != null;
                if (IsVisibleUltimoOrdinato)
                {
                    DataRegistrazioneUltimoOrdinato = rigaUltimoOrdinato.DataRegistrazione;
                    QuantitaUltimoOrdinato = rigaUltimoOrdinato.QuantitaOrdinata;
                    QuantitaUltimoSaldato = rigaUltimoOrdinato.QuantitaSaldata;
                    IsVisibleQtaUltimoSaldato = QuantitaUltimoSaldato != 0;
                    IsVisibleQtaUltimoOrdinato = !IsVisibleQtaUltimoSaldato && QuantitaUltimoOrdinato != 0;
                }
            }
        }
        #endregion

        public CarrelloArticoliViewModel NewAppearenceModel { get; set; }
    }
}
