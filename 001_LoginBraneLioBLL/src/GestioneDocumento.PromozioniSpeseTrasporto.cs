/*
 * Handles header-level promotions on a TestataOrdine for a given TestataPromozione: checking
 * whether they apply, applying them and removing them, plus clearing the gift rows and promotion
 * links that one promotion row produced. Each Is...Applicabile method is a thin wrapper over a
 * GetDati... method and returns only its boolean. Each Applica... method first calls its matching
 * Elimina... method to reset the header, then recomputes the data and throws if no band matches.
 * Only then does it write the result into the header and save it with UpdateTestataOrdine. The
 * header changes reach the caller because the order is passed by ref.
 */
#region Using Directives

using Login.BraneLio.Entity;
using Login.BraneLio.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
        internal static void EliminaPromozioneRigheOmaggioXRigaQuantitaOmaggioCompresoInerenteConQtaMinimeXGrigliaSconti(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, int IdRigaPromozione)
        {
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; 
            bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            // TipoRigaDefault comes from the document's CausaleDocumento and is not changed by
            // anything later in this method.
            string TipoRigaDefault = GetTipoRigaDefaultXCausaleDocumento(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
            string tipoRiga = string.Empty;
            try
            {
                // If reading the gift row type throws, the value falls back to
                // ParametriDAL.TipoRigaDefaultOmaggio. The method only goes on when one of the two
                // sources yields a non-empty value.
                tipoRiga = GetTipoRigaOmaggio(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
            }
            catch (Exception)
            {
                tipoRiga = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
            }
            if (string.IsNullOrEmpty(tipoRiga))
            {
                throw new Exception("Errore reperimento Tipo Riga Omaggio ");
            }
            // Deletes the gift rows tied to the promotion row: those whose IdRigaDiRiferimento
            // equals IdRigaPromozione, whose CodiceCategoriaOmaggi is not blank and whose
            // QuantitaCompilata is positive. The rows are materialised before the loop, so
            // deleting does not disturb the enumeration.
            foreach (RigaOrdine ro in GetRighe(Ambiente, to).Where(x => x.IdRigaDiRiferimento == IdRigaPromozione).ToList().Where(x => x.CodiceCategoriaOmaggi.Trim() != string.Empty && x.QuantitaCompilata > 0).ToList())
            {
                Ambiente.DocumentoDAL.DeleteRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, ro.IdRiga);
            }
            // Rows are read again after the deletions, so rows already deleted are never updated.
            // Every row still linked through IdRigaPromozione loses its promotion code and link
            // and gets its provision recalculated.
            foreach (RigaOrdine ro in GetRighe(Ambiente, to).Where(x => x.IdRigaPromozione == IdRigaPromozione).ToList())
            {
                ro.Provvigione = new RigaProvvigioneXRigaOrdine();
                // The provision starts empty and is recalculated from the scaglione only when
                // either parameter flag is set. Otherwise the row is saved with an empty
                // RigaProvvigioneXRigaOrdine.
                if (isAbilitatoCalcoloProvvigioneSuRiga | isProvvigioneCalcolataSoloSePresentePromozione) ro.Provvigione = GetScaglioneProvvigioneRiga(Ambiente, to, ro, isProvvigioneCalcolataSoloSePresentePromozione);
                ro.CodicePromozione = string.Empty;
                ro.IdRigaPromozione = null;
                Ambiente.DocumentoDAL.UpdateRiga(ro);
            }
        }	
       
        public static bool IsTestataPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedioApplicabile(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro)
        {
            RigaPromozione rigaPromozioneScaglioneScontoMedio = null;
            decimal ScontoMedio = 0;
            decimal AmmontareSpeseDiTrasporto = 0;
            decimal totaleDocumento = 0;
            decimal ImportoMinimoRichiesto = 0;
            List<RigaPromozione> ListaRighePromozione = new List<RigaPromozione>();
            // All the out values are discarded. The result is true only when a band matches both
            // the average discount and the net amount range.
            return GestioneDocumento.GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente, to, ref lro, null, tp, out rigaPromozioneScaglioneScontoMedio, out ScontoMedio, out AmmontareSpeseDiTrasporto, out ListaRighePromozione, out totaleDocumento, out ImportoMinimoRichiesto);
        }
       
        public static void ApplicaPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedio(IAmbiente Ambiente, ref TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro)
        {
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            // Resetting first zeroes AmmontareSpeseDiTrasporto and saves the header. If no band is
            // found below, the exception leaves the header already saved with zero.
            EliminaPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente, ref to, tp);
            List<RigaOrdine> ListaRigheOrdineCorrenteCompleta = GetRighe(Ambiente, to);
            RigaPromozione rigaPromozioneScaglioneScontoMedio = null;
            List<RigaPromozione> ListaRighePromozione = new List<RigaPromozione>();
            decimal ScontoMedio = 0;
            decimal AmmontareSpeseDiTrasporto = 0;
            decimal totaleDocumento = 0;
            decimal ImportoMinimoRichiesto = 0;
            // When lro is null, the calculation reads the rows from the order itself.
            GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(Ambiente, to, ref lro, null, tp,out rigaPromozioneScaglioneScontoMedio, out ScontoMedio, out AmmontareSpeseDiTrasporto, out ListaRighePromozione, out totaleDocumento, out ImportoMinimoRichiesto);
            if (rigaPromozioneScaglioneScontoMedio == null) throw new Exception("Nessun Scaglione di Promozione. Impossibile proseguire");
            List<Porto> listaPorti = new List<Porto>();
            listaPorti = Ambiente.ListinoDAL.GetListaPorti();
            Porto porto = null;
            string codicePorto = to.CodicePorto;
            // The Porto is looked up only when the header has a code. A Porto with IsPortoFranco
            // set forces the amount to zero, while an unknown code leaves the band's amount as it
            // is.
            if (!string.IsNullOrEmpty(codicePorto)) porto = listaPorti.Where(x => x.Codice == codicePorto).FirstOrDefault();
            if (porto != null)
                if (porto.IsPortoFranco) AmmontareSpeseDiTrasporto = 0;
            to.AmmontareSpeseDiTrasporto = AmmontareSpeseDiTrasporto;
            UpdateTestataOrdine(Ambiente, to);
        }

        internal static void EliminaPromozioneTestataMinimoOrdineESpeseTrasportoXScontoMedio(IAmbiente Ambiente, ref TestataOrdine to, TestataPromozione tp)
        {
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            // The Elimina step resets only the header: it zeroes AmmontareSpeseDiTrasporto and
            // saves, leaving the rows as they are.
            List<RigaOrdine> righeSconti = GetRighe(Ambiente, to).Where(x => x.CodicePromozione == tp.Codice).ToList();
            to.AmmontareSpeseDiTrasporto = 0;
            UpdateTestataOrdine(Ambiente, to);
        }

        public static bool GetDatiXTestataMinimoOrdineESpeseTrasportoXScontoMedio(IAmbiente Ambiente, TestataOrdine to, 
            ref List<RigaOrdine> ListaRigheOrdineCorrente,List<RigaOrdine> ListaRigheNonInseriteInCarrello,
            TestataPromozione tp,out RigaPromozione RigaPromozioneScaglioneScontoMedio,out decimal ScontoMedio,out decimal AmmontareSpeseDiTrasporto,out List<RigaPromozione> ListaRighePromozione,out decimal totaleDocumento,out decimal ImportoMinimoRichiesto)
        {
            bool retValue = false;
            RigaPromozioneScaglioneScontoMedio = null;
            List<RigaOrdine> ListaRigheOrdineCompleta = null;
            AmmontareSpeseDiTrasporto = 0;
            // Without a caller list the rows are read from the order. A given list is copied, so
            // adding ListaRigheNonInseriteInCarrello below does not change the caller's list.
            if (ListaRigheOrdineCorrente == null)
            {
                ListaRigheOrdineCompleta = GetRighe(Ambiente, to);
            }
            else
            {
                ListaRigheOrdineCompleta = new List<RigaOrdine>();
                foreach (RigaOrdine r in ListaRigheOrdineCorrente)
                {
                    ListaRigheOrdineCompleta.Add(r);
                }
            }
            if (ListaRigheNonInseriteInCarrello != null)
            {
                foreach (RigaOrdine r in ListaRigheNonInseriteInCarrello)
                {
                    ListaRigheOrdineCompleta.Add(r);
                }
            }
            //elimino le righe di omaggio
            ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => !x.IsRigaOmaggio).ToList();
            // controllo righe con taglie
            List<RigaOrdine> lrMammeConFiglie = ListaRigheOrdineCompleta.Where(x => x.IdRigaDiRiferimento == null && ListaRigheOrdineCompleta.Any(y => y.IdRigaDiRiferimento == x.IdRiga && y.IsRigaConTagliaOColore)).ToList();
            // Parent rows that have at least one size or colour child are dropped, so only their
            // children enter the totals.
            ListaRigheOrdineCompleta = ListaRigheOrdineCompleta.Where(x => !lrMammeConFiglie.Any(y => x.IdRiga == y.IdRiga)).ToList();
            // The gross total uses PrezzaturaStandard.PrezzoInValuta and the net total uses
            // PrezzaturaImputata.PrezzoNettoXVisualizzazione, both times QuantitaImputata.
            decimal ValoreTotaleDocumento = ListaRigheOrdineCompleta.Sum(x => x.PrezzaturaStandard.PrezzoInValuta * x.QuantitaImputata);
            decimal ValoreTotaleDocumentoNetto = ListaRigheOrdineCompleta.Sum(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione * x.QuantitaImputata);

            decimal _ScontoMedio = 0;
            // The zero check avoids dividing by zero, for example when no rows remain after
            // filtering.
            if (ValoreTotaleDocumento == 0) _ScontoMedio = 0;
            else
            {
                // The average discount is the percent change from gross to net, rounded to two
                // decimals. For a gross total of 200 and a net total of 170 this gives
                // 100*(170-200)/200 = -15.00. Because of this, the band checks compare absolute
                // values.
                _ScontoMedio = 100 * (ValoreTotaleDocumentoNetto - ValoreTotaleDocumento) / ValoreTotaleDocumento;
                _ScontoMedio = Math.Round(_ScontoMedio, 2);
            }
            List<RigaPromozione> lrp_Totale = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice);
            // A band matches when the absolute discount is at most ScontoMAXXInnescoPromozione and
            // above ScontoMinXInnescoPromozione, with a zero minimum accepting any discount. The
            // net total must also lie in [AmmontareImportoMinimo, AmmontareImportoMinimo_2). With
            // a discount of 15, the band min 10 / max 20 and the range 150 to 300 match a net
            // total of 170. The first match in list order wins.
            RigaPromozione rigaPromozioneScaglioneSpese = lrp_Totale.Where(x => x.TipoRiga == TipoRigaPromozione.TestataMinimOrdineCON_spese_di_trasporto
                                                                                && Math.Abs(_ScontoMedio) <= Math.Abs(x.ScontoMAXXInnescoPromozione)
                                                                                && (Math.Abs(_ScontoMedio) > Math.Abs(x.ScontoMinXInnescoPromozione) || (Math.Abs(x.ScontoMinXInnescoPromozione) == 0))
                                                                                && ValoreTotaleDocumentoNetto >= x.AmmontareImportoMinimo
                                                                                && ValoreTotaleDocumentoNetto < x.AmmontareImportoMinimo_2
                                                                                ).FirstOrDefault();
            // This uses the same discount test but ignores the amount range. As a result,
            // ImportoMinimoRichiesto can be reported even when the net total has not reached any
            // band.
            RigaPromozione rigaPromozioneScaglioneImportoMinimo = lrp_Totale.Where(x => x.TipoRiga == TipoRigaPromozione.TestataMinimOrdineCON_spese_di_trasporto
                                                                                && Math.Abs(_ScontoMedio) <= Math.Abs(x.ScontoMAXXInnescoPromozione)
                                                                                && (Math.Abs(_ScontoMedio) > Math.Abs(x.ScontoMinXInnescoPromozione) || (Math.Abs(x.ScontoMinXInnescoPromozione) == 0))
                                                                                ).FirstOrDefault();
            if (rigaPromozioneScaglioneSpese != null)
            {
                retValue = true;
                // A fixed amount takes priority over the percentage. With
                // PercentualeSpeseDiTrasporto 5 and a net total of 170, the amount is 5/100*170 =
                // 8.5. If both values are zero, the amount stays 0 while the result is still true.
                if (rigaPromozioneScaglioneSpese.AmmontareSpeseDiTrasporto > 0)
                    AmmontareSpeseDiTrasporto = rigaPromozioneScaglioneSpese.AmmontareSpeseDiTrasporto;
                else if (rigaPromozioneScaglioneSpese.PercentualeSpeseDiTrasporto > 0)
                    AmmontareSpeseDiTrasporto = rigaPromozioneScaglioneSpese.PercentualeSpeseDiTrasporto / 100 * ValoreTotaleDocumentoNetto;
            }
            ImportoMinimoRichiesto = 0;
            if (rigaPromozioneScaglioneImportoMinimo != null)
            {
                ImportoMinimoRichiesto = rigaPromozioneScaglioneImportoMinimo.AmmontareImportoMinimo;
            }
            totaleDocumento = ValoreTotaleDocumentoNetto;
            RigaPromozioneScaglioneScontoMedio = rigaPromozioneScaglioneSpese;
            ScontoMedio = _ScontoMedio;
            ListaRighePromozione = lrp_Totale;
            return retValue;
        }		
		
        public static bool IsTestataMinimaQuantitaXApplicarePromozioneDiRigaApplicabile(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro,
            ref RigaPromozione rigaPromozione,ref decimal QtaRaggiunta)
        {
            bool retValue = false;
            // A null or empty list is replaced by a fresh read, so only a list with rows
            // is used as passed.
            if (lro == null || lro.Count() == 0)
            {
                // Rows are read with an extra true argument, unlike the other GetRighe calls here.
                lro = GetRighe(Ambiente, to, true);
            }
            List<TestataPromozione> ltp = new List<TestataPromozione>();
            ltp.Add(tp);
            Articolo a = new Articolo();
            a.CodiceInterno = "0";
            // The promotion row is fetched by passing a one-element list holding tp and an
            // Articolo whose CodiceInterno is "0". The first row returned is used.
            rigaPromozione = Ambiente.ListinoDAL.GetRighePromozione(ltp, a).FirstOrDefault();
            string CodicePromozioniDiRiga = tp.CodicePromozioneCollegata;
            decimal QtaNecessaria = rigaPromozione.QtaNecessaria;
            // Only rows carrying the code of the linked row promotion
            // (tp.CodicePromozioneCollegata) are counted.
            List<RigaOrdine> ListaRigheOrdineDiRiga = lro.Where(x => x.CodicePromozione == CodicePromozioniDiRiga).ToList();
            if (ListaRigheOrdineDiRiga == null || ListaRigheOrdineDiRiga.Count() == 0)
            {
                // With no linked rows the check passes at once and QtaRaggiunta is left unchanged.
                // rigaPromozione has already been set for the caller at this point.
                return true;
            }
            // Quantities are summed over the linked rows. With QtaNecessaria 10 and rows of 4 and
            // 7, Qta is 11 and the check passes. The reached quantity goes both to QtaRaggiunta
            // and into the promotion row's QtaMAXXInnescoPromozione, which the caller sees through
            // the ref parameter.
            decimal Qta = ListaRigheOrdineDiRiga.Sum(x => x.QuantitaImputata);
            if (Qta >= QtaNecessaria)
            {
                retValue = true;
            }
            QtaRaggiunta = Qta;
            rigaPromozione.QtaMAXXInnescoPromozione = QtaRaggiunta;
            return retValue;
        }
		
        internal static void EliminaTestataMinimaQuantitaXApplicarePromozioneDiRiga(IAmbiente Ambiente, ref TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro = null)
        {
            string CodicePromozioniDiRiga = tp.CodicePromozioneCollegata;
            List<RigaOrdine> ListaRigheOrdineDiRiga = new List<RigaOrdine>();
            if (lro == null)
            {
                lro = GetRighe(Ambiente, to);
            }
            // For each row carrying the linked promotion code, the display row of its promotion is
            // rebuilt, and that row-level promotion is removed from the row. The list is
            // materialised before the loop.
            foreach (RigaOrdine ro in lro.Where(x => x.CodicePromozione == CodicePromozioniDiRiga).ToList())
            {
                RigaPromozioneXVisualizzazione rpxv = GetRigaPromozioneDaRigaOrdine(Ambiente, to, ro);
                EliminaPromozioneDiRiga(Ambiente, to, rpxv, ro);
            }
        }		
        public static bool IsTestataMinimoOrdineSpeseDiTrasportoGGSpedizioneApplicabile(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro, ref RigaPromozione rp)
        {
            RigaPromozione rigaPromozioneScaglioneSpese = null;
            decimal ImportoMinimoRichiesto = 0;
            decimal totDocumento = 0;
            decimal AmmontareSpeseDiTrasporto = 0;
            List<RigaPromozione> ltp = new List<RigaPromozione>();
            // The matched band is returned through rp, and only the boolean result is passed back.
            bool Result = GetDatiXTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(Ambiente, to, ref lro, null, tp, out rigaPromozioneScaglioneSpese, out ImportoMinimoRichiesto, out ltp, out totDocumento, out AmmontareSpeseDiTrasporto);
            rp = rigaPromozioneScaglioneSpese;
            return Result;
        }
        public static void ApplicaPromozioneTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(IAmbiente Ambiente, ref TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro)
        {
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            // Resetting first zeroes the charges and moves DataConsegna to the first usable day
            // from today, then saves. If no band matches below, that reset stays saved when the
            // exception is thrown.
            EliminaPromozioneTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(Ambiente, ref to, tp);
            List<RigaOrdine> ListaRigheOrdineCorrenteCompleta = GetRighe(Ambiente, to);
            RigaPromozione rigaPromozioneScaglioneSpese = null;
            decimal ImportoMinimoRichiesto = 0;
            decimal totDocumento = 0;
            decimal AmmontareSpeseDiTrasporto = 0;
            List<RigaPromozione> ltp = new List<RigaPromozione>();
            GetDatiXTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(Ambiente, to, ref lro, null, tp, out rigaPromozioneScaglioneSpese, out ImportoMinimoRichiesto, out ltp, out totDocumento, out AmmontareSpeseDiTrasporto);
            if (rigaPromozioneScaglioneSpese == null) throw new Exception("Nessun Scaglione di Promozione. Impossibile proseguire");
            // calcolo data consegna
            DateTime dataUltimaSpedizione = DateTime.Now.Date;
            DateTime dataPromozione;
            // The delivery base date is today plus the band's NumeroGiorniDiConsegna, or one day
            // when that value is null. With 3 days the base is today+3, and
            // GetPrimoGiornoUtileXconsegna then picks the first usable day for the store and the
            // delivery round.
            if (rigaPromozioneScaglioneSpese.NumeroGiorniDiConsegna != null) dataPromozione = dataUltimaSpedizione.AddDays(rigaPromozioneScaglioneSpese.NumeroGiorniDiConsegna.Value);
            else dataPromozione = dataUltimaSpedizione.AddDays(1);
            to.DataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente, dataPromozione, to.CodicPuntoVendita, to.GiroDiConsegna.Codice);
            // The promotion's code and description are stored as the document anomaly.
            to.CodiceAnomaliaDocumento = tp.Codice;
            to.DescrizioneAnomaliaDocumento = tp.Descrizione;
            // The charge is set only when the delivery address has FlagAddebitoSpeseSpedizione
            // equal to "S", and it takes the ImportoMinimoRichiesto out value. Otherwise it stays
            // at the zero set by the reset.
            if (to.IndirizzoDoc.FlagAddebitoSpeseSpedizione == "S")
                to.AmmontareSpeseDiTrasporto = ImportoMinimoRichiesto;
            UpdateTestataOrdine(Ambiente, to);
        }
        internal static void EliminaPromozioneTestataMinimoOrdineSpeseDiTrasportoGGSpedizione(IAmbiente Ambiente, ref TestataOrdine to, TestataPromozione tp)
        {
            bool isAbilitatoCalcoloProvvigioneSuRiga = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga; bool isProvvigioneCalcolataSoloSePresentePromozione = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
            List<RigaOrdine> righeSconti = GetRighe(Ambiente, to).Where(x => x.CodicePromozione == tp.Codice).ToList();
            to.AmmontareSpeseDiTrasporto = 0;
            // The reset puts the delivery date back to the first usable day counted from today,
            // not from a previously stored date.
            to.DataConsegna = GestioneDocumento.GetPrimoGiornoUtileXconsegna(Ambiente, DateTime.Now.Date, to.CodicPuntoVendita, to.GiroDiConsegna.Codice);
            UpdateTestataOrdine(Ambiente, to);
        }

 }
}
