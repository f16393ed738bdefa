/*
 * Wraps one customer delivery address for a popup cell and exposes display strings built from the
 * address, its agent and three price lists. The constructor looks up the base, custom and
 * promotional price lists once through the current environment's price-list data access, so the
 * labels show them as they were at construction. The visibility flag instead reads the environment
 * parameters on every access.
 */
using System;
using GalaSoft.MvvmLight;
using Login.BraneLio.Entity;


namespace BraneLio.Forms.PopUpMvvm.AnagraficaCliente.Destinazioni
{
    public class CellaDestinazioneClientePopUpViewModel : ViewModelBase
    {
        public CellaDestinazioneClientePopUpViewModel(Login.BraneLio.Entity.Indirizzo indirizzo)
        {
            // A null address is rejected here, so every property can dereference Indirizzo without
            // a check.
            Indirizzo = indirizzo ?? throw new ArgumentNullException(nameof(indirizzo));

            listinoBase = Login.BraneLio.Ambiente.ambienteCorrente.ListinoDAL.GetListino(Indirizzo?.ListinoBase.Tipo, Indirizzo?.ListinoBase.Codice);
            listinoPersonalizzato = Login.BraneLio.Ambiente.ambienteCorrente.ListinoDAL.GetListino(Indirizzo?.ListinoPersonalizzato.Tipo, Indirizzo?.ListinoPersonalizzato.Codice);
            listinoPromozionale = Login.BraneLio.Ambiente.ambienteCorrente.ListinoDAL.GetListino(Indirizzo?.ListinoPromozionale.Tipo, Indirizzo?.ListinoPromozionale.Codice);


        }

        public Indirizzo Indirizzo { get; private set; }
        /// <summary>
        /// The address agent's code and description.
        /// </summary>
        public string Agente => $"{TranslateHelper.GetLabel("CellaDestinazioneClientePopUp.Agente")} {Indirizzo.AgenteXIndirizzo.Codice} - {Indirizzo.AgenteXIndirizzo.Descrizione}";
        /// <summary>
        /// True only when pricing is not taken from the registered office or current address and
        /// price-list display in the customer record is enabled.
        /// </summary>
        public bool IsVisibileListinoSuIndirizzo => !Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente && Login.BraneLio.Ambiente.ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneListiniInAnagraficaCliente;
        public string IndirizzoCompleto => Indirizzo.IndirizzoCompleto;
        /// <summary>
        /// If the lookup returned null, the label is followed by just " - ", with code and
        /// description empty.
        /// </summary>
        public string ListinoBaseXIndirizzo => $"{TranslateHelper.GetLabel("CellaDestinazioneClientePopUp.ListinoBase:")} {listinoBase?.Codice} - {listinoBase?.Descrizione}";
        public string ListinoPersonalizzatoXIndirizzo => $"{TranslateHelper.GetLabel("CellaDestinazioneClientePopUp.ListinoPers:")} {listinoPersonalizzato?.Codice} - {listinoPersonalizzato?.Descrizione}";
        public string ListinoPromozionaleXIndirizzo => $"{TranslateHelper.GetLabel("CellaDestinazioneClientePopUp.ListinoPromo:")} {listinoPromozionale?.Codice} - {listinoPromozionale?.Descrizione}";


        /// <summary>
        /// Set once in the constructor and read only by the three price-list labels.
        /// </summary>
        private Listino listinoBase;
        private Listino listinoPersonalizzato;
        private Listino listinoPromozionale;
    }
}
