/*
 * Handles two header promotions: a discount unlocked by a minimum amount, and switching the
 * document to the CodicePortoFranco port above an order total. GetDatiXTestataImportoMinimoSconto
 * values the whole order with the participating lines priced as if the promotion's discounts were
 * already applied, and GetImportiXTestataImportoMinimoSconto exposes that value and the promotion
 * row. For the port promotion, the check compares the stored document total with the minimum,
 * applying writes the configured port code, and removing writes back the customer's own port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;

/// <summary>
/// Classe di gestione dei documenti
/// </summary>
namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        #region Promozioni di testata su importo minimo e porto franco

        /// <summary>
        /// The value covers every order line, not only the participating ones, so the minimum is
        /// measured on the whole order as priced with the promotion.
        /// </summary>
        internal static Boolean GetDatiXTestataImportoMinimoSconto(Interface.IAmbiente Ambiente, TestataOrdine to, ref List<RigaOrdine> ListaRigheOrdineCompleta, Entity.TestataPromozione tp,
                                                                        ref Listino ListinoBase,
                                                                        ref decimal ValoreAttualeXPromozione, 
                                                                        ref List<RigaOrdine> ListaRighePartecipantiAPromozione,
                                                                        ref RigaPromozione RigaPromozioneXImportoMinimo)
        {
            Boolean Valito = false;
            ValoreAttualeXPromozione = 0;

            ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;

            //Recupero la riga relativa all'importo miniimo...
            TestataPromozione[] ltpPromozioni_ = new TestataPromozione[] { tp };
            List<TestataPromozione> lst_TestataPromozione_ = new List<TestataPromozione>(ltpPromozioni_.ToList());

            Articolo ArticoloFilter = new Articolo() { CodiceInterno = "0", CodiceTipoArticolo = "0", CodiceMarca = "0", CodiceCategoriaScontoVendita = "0" };

            RigaPromozioneXImportoMinimo = GestioneListino.GetRighePromozione(Ambiente, lst_TestataPromozione_, ArticoloFilter, false).FirstOrDefault();

            if (RigaPromozioneXImportoMinimo == null)
            {
                // Without a promotion row the method returns false before any line is valued,
                // leaving the value at 0 and the row output null.
                return false;
            }

            //Cerco le righe partecipanti alla promozione
            ListaRighePartecipantiAPromozione = GetRighePromozionabiliXTestataImportoMinimoSconto(Ambiente, to, tp, ListaRigheOrdineCompleta, ref ListinoBase);

            //Recupero le prezzature delle righe in cui non partecipano alla promo...
            decimal valoreRiga = 0;
            foreach (RigaOrdine ro in ListaRigheOrdineCompleta)
            {
                // A line counts as participating when its IdRiga matches a participating line; any
                // other non-gift line adds quantity × imputed net price, and gift lines outside
                // the list add nothing.
                if (ListaRighePartecipantiAPromozione.Where(x => x.IdRiga == ro.IdRiga).Count() <= 0)
                {
                    if (ro.IsRigaOmaggio == false)
                    {
                        valoreRiga = ro.QuantitaImputata * ro.PrezzaturaImputata.PrezzoNettoXVisualizzazione;
                        ValoreAttualeXPromozione += valoreRiga;
                    }
                }
                else
                {
                    // Participating lines are revalued from a clone of the standard pricing with
                    // the row's discounts 1 to 3 appended, so their own imputed discounts are
                    // ignored and the stored pricing is left untouched; this branch adds them
                    // whether or not they are gift lines.
                    Prezzatura p = ro.PrezzaturaStandard.Clone() as Prezzatura;
                    p.ScontiORicariche.AccodaSconto(RigaPromozioneXImportoMinimo.ScontoORicarica1);
                    p.ScontiORicariche.AccodaSconto(RigaPromozioneXImportoMinimo.ScontoORicarica2);
                    p.ScontiORicariche.AccodaSconto(RigaPromozioneXImportoMinimo.ScontoORicarica3);
                    valoreRiga = ro.QuantitaImputata * p.PrezzoNettoXVisualizzazione;
                    ValoreAttualeXPromozione += valoreRiga;
                }
            }

            //Controllo se riesco a recuperare il valore necessario a raggiungere il minimo previsto...
            ValoreAttualeXPromozione = Math.Round(ValoreAttualeXPromozione, to.PagamentoDoc.ValutaModalitaDiPagamento.NumeroDecimaliXValore);

            // After rounding to the payment currency's decimals, the total must reach the minimum
            // and at least one line must participate; e.g. 480 against a minimum of 500 returns
            // false even with participating lines.
            if (ValoreAttualeXPromozione < tp.AmmontareImportoMinimo)
            {
                Valito = false;
            }
            else
            {
                //Verifico che vi siano dei prodotti candidati alla promozione...
                if (ListaRighePartecipantiAPromozione != null && ListaRighePartecipantiAPromozione.Count() > 0)
                {
                    Valito = true;
                }
            }

            return Valito;
        }

        /// <summary>
        /// rp is passed straight to the data step, so it receives the promotion row found there, or
        /// null when there is none; the boolean result is dropped.
        /// </summary>
        public static void GetImportiXTestataImportoMinimoSconto(Interface.IAmbiente Ambiente, TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro, 
                                                                    ref decimal ValoreAttualeXPromozione,
                                                                    ref Entity.RigaPromozione  rp)
        {
            Listino ListinoBase = null;
            
            ValoreAttualeXPromozione = 0;

            List<RigaOrdine> ListaRighePartecipantiAPromozione = null;

            rp = null;

            GetDatiXTestataImportoMinimoSconto(Ambiente, to,ref lro, tp, ref ListinoBase, ref ValoreAttualeXPromozione, ref ListaRighePartecipantiAPromozione, ref rp);
        }



        /// <summary>
        /// A document already on the configured port code makes the promotion not applicable, so it
        /// is not reapplied.
        /// </summary>
        internal static Boolean IsTestataPortoFrancoSuMinimoOrdineApplicabile(Interface.IAmbiente Ambiente, Entity.TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro)
        {
            string PortoFranco = Ambiente.ParametriDAL.CodicePortoFranco;
            if (to.CodicePorto == PortoFranco) { return false; /* Operazione non necessaria visto che sono gia su porto franco */ }

            // The total comes from GetTotaleDocumento over the stored document keys, not from lro;
            // with a minimum of 300, 299.99 fails and 300.00 passes.
            decimal ImportoTotale = GetTotaleDocumento(Ambiente, false, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo);
            if (ImportoTotale < tp.AmmontareImportoMinimo) { return false; }
            return true;
        }
        internal static void ApplicaPromozioneTestataPortoFrancoSuMinimoOrdine(Interface.IAmbiente Ambiente, Entity.TestataOrdine to, Entity.TestataPromozione tp, List<RigaOrdine> lro)
        {
            string PortoFranco = Ambiente.ParametriDAL.CodicePortoFranco;
            // The port is set on the in-memory header as well as in storage, so a later check on
            // the same object sees it and returns false.
            to.CodicePorto = PortoFranco;
            Ambiente.DocumentoDAL.UpdatePortoTestata(to.IDElaborazione, to.ProgressivoElaborazione, PortoFranco);
        }
        /// <summary>
        /// Removal writes back the customer's own port; only the stored header is updated, and
        /// to.CodicePorto keeps its current value in memory.
        /// </summary>
        internal static void EliminaPromozioneTestataPortoFrancoSuMinimoOrdine(Interface.IAmbiente Ambiente, Entity.TestataOrdine to, Entity.TestataPromozione tp)
        {
            //Recupero un minimo di dati utili per la definizione del porto preferenziale a cui fare rientro

            Cliente c = BLL.GestioneSoggetto.GetClienteFromCodiceInterno(Ambiente, to.ClienteDoc.CodiceInterno, false);
            Indirizzo i = BLL.GestioneSoggetto.GetIndirizzoCliente(Ambiente, to.ClienteDoc.CodiceInterno, to.IndirizzoDoc.Codice, false);

            bool IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente = Ambiente.ParametriDAL.IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente;
            string CodicePortoFranco = Ambiente.ParametriDAL.CodicePortoFranco;

            string Porto = string.Empty;

            // With the legal-seat parameter on, the legal seat's port is used; otherwise the
            // document address's port, falling back to the legal seat's port when the address port
            // is not valorised.
            if (IsPrezzaturaDaSedeLegaleODaIndirizzoCorrente)
            { Porto = c.IndirizzoSedeLegale.Porto; }
            else
            {
                Porto = Utility.IsCodiceValorizzato(i.Porto) ? i.Porto : c.IndirizzoSedeLegale.Porto;
            }

            //Applico il porto preferenziale...
            Ambiente.DocumentoDAL.UpdatePortoTestata(to.IDElaborazione, to.ProgressivoElaborazione, Porto);
        }
        #endregion

    }
}
