/*
 * Builds the data behind a customer status popup. The constructor does all the loading once: it
 * forms a "code - description" label, reads exposure and administrative figures, turns turnover
 * pairs into percentage strings, takes credit minus exposure, and sums the residual quantity of
 * open orders. The visibility flags are not stored; each read asks the current environment's
 * parameters again. The command makes an exposure PDF and passes a viewer for it to whichever
 * subscriber listens on MessagingCenter.
 */
using System;
using System.IO;
using System.Linq;
using Login.BraneLio;
using Login.BraneLio.Entity;
using Login.BraneLio.BLL;
using Xamarin.Forms;
using BraneLio.Forms.UtilityMvvm.PopUp;
using BraneLio.Forms.CruscottoMvvm.Bacheca.VisualizzatoreAllegato;

namespace BraneLio.Forms.PopUpMvvm
{
    /// <summary>
    /// Sizing and RaisePropertyChanged come from PopUpBaseViewModel.
    /// </summary>
    public class StatoClientePopUpViewModel : PopUpBaseViewModel
    {
        /// <summary>
        /// Kept so the PDF command works on the same customer the popup was opened for.
        /// </summary>
        private readonly Login.BraneLio.Entity.Cliente _clienteSelezionato;

        /// <summary>
        /// The customer is dereferenced at once, so it must not be null; the size defaults to 900
        /// by 600.
        /// </summary>
        public StatoClientePopUpViewModel(Login.BraneLio.Entity.Cliente clienteSelezionato, int width = 900, int height = 600)
        {
            WidthRequest = width;
            HeightRequest = height;
            _clienteSelezionato = clienteSelezionato;
            OpenPdfEsposizioneCommand = new Command(OpenPdfEsposizione);
            Cliente = clienteSelezionato.Codice + " - " + clienteSelezionato.Descrizione;
            DataAnnoCorrente = DateTime.Today;
            DataAnnoPrecedente = DateTime.Today.AddYears(-1);
            Data2nniPrecedente = DateTime.Today.AddYears(-2);

            // The agent list is read once and passed to both the administrative query and the
            // order query, so both use the same agent filter.
            var agenti = GestioneUtility.GetListaAgentiSelezionatiCache(Ambiente.ambienteCorrente);
            Esposizione = Ambiente.ambienteCorrente.AmministrazioneEStatisticheDAL.GetEsposizione(clienteSelezionato.CodiceInterno);
            // Only the first row is used. If there is none, the four percentage strings stay null
            // and Differenza stays 0.
            DatiAmministrativiCliente = GestioneAmministrazioneEStatistiche.GetDatiAmministrativiCliente(Ambiente.ambienteCorrente, clienteSelezionato.CodiceInterno, null, null, agenti,
                false, false, false, false, null, null, null, null, null, null, false).FirstOrDefault();
            if (DatiAmministrativiCliente != null)
            {
                // The "Montante" figures compare against the prior year up to today, and the
                // "Incremento" figures compare against the whole prior year. For example, 1,200
                // now against 1,000 for the prior year to date gives "20.00".
                PercentualeMontanteAC = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAC, DatiAmministrativiCliente.FatturatoTotaleAPAdOggi);
                PercentualeIncrementoAC = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAC, DatiAmministrativiCliente.FatturatoTotaleAP);
                PercentualeMontanteAP = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAPAdOggi, DatiAmministrativiCliente.FatturatoTotaleA2PAdOggi);
                PercentualeIncrementoAP = GetPercentualeFromVenduto(DatiAmministrativiCliente.FatturatoTotaleAP, DatiAmministrativiCliente.FatturatoTotaleA2P);
                // A negative value means exposure is above credit. For example, 10,000 - 12,500 =
                // -2,500.
                Differenza = DatiAmministrativiCliente.FidoTotale - DatiAmministrativiCliente.EsposizioneTotale;
            }

            // Only orders whose first residual quantity total is above zero are kept, so index 0
            // must exist in each order's totals.
            var ordini = GestioneDocumento.GetListaOrdiniInoltrati(Ambiente.ambienteCorrente, TipoDocumento.OrdineCliente, false, true, "T", null, 0, 0,
                clienteSelezionato.CodiceInterno, null, null, null, null, null, agenti, "S").Where(o => o.TotaliDocumentoQuantitaResidua[0] > 0).ToList();
            // Orders are grouped per customer and the first residual total of each group is added
            // up. An empty list gives 0.
            ResiduoCliente = GestioneDocumento.GetListaTotaliTestateOrdineRaggruppateXCliente(ordini, null).Sum(i => i.TotaliDocumentoQuantitaResidua[0]);
        }

        #region Binding

        public Command OpenPdfEsposizioneCommand { get; private set; }

        public string Cliente { get; private set; }

        public DatiAmministrativiCliente DatiAmministrativiCliente { get; private set; }

        public Esposizione Esposizione { get; private set; }

        public DateTime DataAnnoCorrente { get; private set; }

        public DateTime DataAnnoPrecedente { get; private set; }


        public DateTime Data2nniPrecedente { get; private set; }

        /// <summary>
        /// Read from parameters on every binding get and never cached, so a parameter change shows
        /// only when the binding reads this again.
        /// </summary>
        public bool IsVisibiliDatiInsoluti => GestioneParametri.IsAbilitataVisualizzazioneInsolutiStatoCliente(Ambiente.ambienteCorrente);

        public bool IsVisibleStampaPDF { get; private set; }

        public bool IsVisibilePrebolleNonEvase => GestioneParametri.IsAbilitataVisualizzazionePrebolleNonEvase(Ambiente.ambienteCorrente);

        public bool IsVisibileCaparre => GestioneParametri.IsAbilitataVisualizzazioneCaparre(Ambiente.ambienteCorrente);

        public bool IsVisibileAccontiFatturati => GestioneParametri.IsAbilitataVisualizzazioneAccontiFatturati(Ambiente.ambienteCorrente);

        public bool IsVisibileFidoAssicurato => GestioneParametri.IsAbilitataVisualizzazioneFidoAssicurato(Ambiente.ambienteCorrente);

        public bool IsVisibileFidoInterno => GestioneParametri.IsAbilitataVisualizzazioneFidoInterno(Ambiente.ambienteCorrente);

        private string _percentualeIncrementoAC;
        /// <summary>
        /// These setters notify the view. In this class they are set only in the constructor.
        /// </summary>
        public string PercentualeIncrementoAC
        {
            get => _percentualeIncrementoAC;
            set
            {
                _percentualeIncrementoAC = value;
                RaisePropertyChanged("PercentualeIncrementoAC");
            }
        }

        private string _percentualeIncrementoAP;
        public string PercentualeIncrementoAP
        {
            get => _percentualeIncrementoAP;
            set
            {
                _percentualeIncrementoAP = value;
                RaisePropertyChanged("PercentualeIncrementoAP");
            }
        }

        private string _percentualeMontanteAC;
        public string PercentualeMontanteAC
        {
            get => _percentualeMontanteAC;
            set
            {
                _percentualeMontanteAC = value;
                RaisePropertyChanged("PercentualeMontanteAC");
            }
        }

        private string _percentualeMontanteAP;
        public string PercentualeMontanteAP
        {
            get => _percentualeMontanteAP;
            set
            {
                _percentualeMontanteAP = value;
                RaisePropertyChanged("PercentualeMontanteAP");
            }
        }

        private decimal _differenza;
        public decimal Differenza
        {
            get => _differenza;
            set
            {
                _differenza = value;
                RaisePropertyChanged("Differenza");
            }
        }

        private decimal _residuoCliente;
        public decimal ResiduoCliente
        {
            get => _residuoCliente;
            set
            {
                _residuoCliente = value;
                RaisePropertyChanged("ResiduoCliente");
            }
        }

        #endregion Binding

        #region Private

        /// <summary>
        /// Returns "0" when both values are 0. Returns "n.c." when only the previous value is 0,
        /// which avoids dividing by zero. Otherwise it returns the relative change in percent, so
        /// 900 against 1,000 gives "-10.00", with separators taken from the current culture.
        /// </summary>
        private string GetPercentualeFromVenduto(decimal valore, decimal valorePrecedente)
        {
            if (valore == 0 && valorePrecedente == 0)
            {
                return "0";
            }
            else if (valorePrecedente == 0)
            {
                return "n.c.";
            }
            else
            {
                var res = (valore - valorePrecedente) / valorePrecedente * 100;
                return res.ToString("#,0.00");
            }
        }

        #endregion Private

        #region Metodi

        /// <summary>
        /// The generator returns a path without extension, which is combined with the base
        /// directory before ".pdf" is added.
        /// </summary>
        private void OpenPdfEsposizione()
        {
            var pathPdf = Ambiente.ambienteCorrente.Platform.GeneraPDF().PDFEsposizione(_clienteSelezionato, null);

            pathPdf = Path.Combine(Ambiente.ambienteCorrente.baseDirectory, pathPdf + ".pdf");
            // A missing e-mail address becomes an empty string, but the legal address itself must
            // exist.
            var indirizzoCliente = _clienteSelezionato.IndirizzoSedeLegale.EMailAddress ?? string.Empty;

            // The same localized label serves as the viewer title and goes into the mail
            // references.
            var titolo = TranslateHelper.GetLabel("StatoClientePopUp.ScadenziarioClienti");
            var visualizzatore = new VisualizzatoreAllegatoViewModel(titolo, pathPdf);
            visualizzatore.SetRiferimentiMail(new string[] {indirizzoCliente}, null, titolo, string.Empty);

            // A subscriber must listen for "openAllegatoBacheca" with a
            // VisualizzatoreAllegatoViewModel sender. If none does, nothing opens.
            MessagingCenter.Send(visualizzatore, "openAllegatoBacheca");
        }

        #endregion Metodi
    }
}
