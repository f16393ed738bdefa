/*
 * Implements two order-header promotions on the stored lines of an order: a free-cartons
 * promotion, where each required number of whole cartons bought earns gift cartons, and a discount
 * granted on reaching a minimum amount. For cartons,
 * GetDatiXRigheOmaggioXTestataQuantitaCartoniOmaggioInerente counts whole cartons on promotable
 * lines, works out the gift count and spreads it over lines ordered by carton value. The apply
 * method turns that plan into gift lines through DocumentoDAL, and the remove method merges gift
 * quantities back and clears promotion tags. The discount promotion removes itself before
 * re-reading lines and applying standard price plus three promotion discounts. Most updated lines
 * get their commission reset and, when parameters enable it, recalculated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public partial class GestioneDocumento
    {
    /// <summary>
    /// Applies the free-cartons plan to stored lines. Each planned line falls into one of two
    /// cases. If the whole quantity is a gift, the line itself becomes the gift line. If only part
    /// is a gift, a cloned gift line is inserted and the original keeps the rest. Lines with no
    /// gift share only get the promotion tag and a recalculated commission. The lro argument is not
    /// read; lines come from the plan.
    /// </summary>
    internal static void ApplicaPromozioneTestataQuantitaCartoniOmaggioInerente(
      IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro)
    {
      Listino ListinoBase = null;
      int IdImballoXscatola = 0;
      int NrCartoniOmaggio = 0;
      RigaPromozione RigaPromozioneConQtaCartoni = null;
      bool IsAbilitatoCalcoloProvvigione = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
      bool IsProvvigioneSoloAPromo = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
      string TipoRigaOmaggio = string.Empty;
      // Any exception from the causale-based lookup falls back to the parameter default gift line
      // type. An empty result from either source aborts with an exception.
      try
      {
        TipoRigaOmaggio = GestioneDocumento.GetTipoRigaOmaggio(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
      }
      catch (Exception)
      {
        TipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
      }
      if (string.IsNullOrEmpty(TipoRigaOmaggio))
        throw new Exception("Errore reperimento Tipo Riga Omaggio ");
      List<RigaOrdineXCalcoloOmaggio> righeXCalcoloOmaggio = GestioneDocumento.GetDatiXRigheOmaggioXTestataQuantitaCartoniOmaggioInerente(Ambiente, to, tp, ref ListinoBase, ref IdImballoXscatola, ref NrCartoniOmaggio, ref RigaPromozioneConQtaCartoni);
      // No gift cartons, or a promotion without exactly one carton-quantity row, ends here with
      // nothing changed.
      if (NrCartoniOmaggio <= 0 || righeXCalcoloOmaggio == null)
        return;
      foreach (RigaOrdineXCalcoloOmaggio row in righeXCalcoloOmaggio)
      {
        // Whole line is a gift: it is converted in place, with zero price, discounts cleared, no
        // reference line and an empty commission. Its NuovaQuantitaRiga is 0, so the final block
        // below skips it.
        if (row.QuantitaOmaggio == row.RigaOriginale.QuantitaImputata)
        {
          row.RigaOriginale.CodicePromozione = tp.Codice;
          row.RigaOriginale.IdRigaPromozione = new int?(RigaPromozioneConQtaCartoni.IdRiga);
          row.RigaOriginale.TipoRiga = TipoRigaOmaggio;
          row.RigaOriginale.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
          row.RigaOriginale.IsRigaOmaggio = true;
          row.RigaOriginale.IdRigaDiRiferimento = new int?();
          row.RigaOriginale.PrezzaturaImputata.PrezzoInValuta = Decimal.Zero;
          row.RigaOriginale.Provvigione = new RigaProvvigioneXRigaOrdine();
          Ambiente.DocumentoDAL.UpdateRiga(row.RigaOriginale);
        }
        else if (row.QuantitaOmaggio > Decimal.Zero && row.NuovaQuantitaRiga > Decimal.Zero)
        {
          RigaOrdine riga = row.RigaOriginale.Clone() as RigaOrdine;
          // IdRiga is zeroed before insert, and the id assigned by InsertRiga comes back through
          // the ref argument.
          riga.IdRiga = 0;
          riga.QuantitaImputata = row.QuantitaOmaggio;
          riga.CodicePromozione = tp.Codice;
          riga.IdRigaPromozione = new int?(RigaPromozioneConQtaCartoni.IdRiga);
          riga.TipoRiga = TipoRigaOmaggio;
          riga.PrezzaturaImputata.ScontiORicariche.AzzeraSconti();
          riga.IsRigaOmaggio = true;
          riga.IdRigaDiRiferimento = new int?(row.RigaOriginale.IdRiga);
          riga.PrezzaturaImputata.PrezzoInValuta = Decimal.Zero;
          riga.Provvigione = new RigaProvvigioneXRigaOrdine();
          int idNuovaRiga = 0;
          Ambiente.DocumentoDAL.InsertRiga(riga, ref idNuovaRiga);
          riga.IdRiga = idNuovaRiga;
        }
        // Runs for partial-gift lines and for participant lines with no gift share. It writes the
        // reduced quantity, or the unchanged one, and tags the line with the promotion.
        if (row.NuovaQuantitaRiga > Decimal.Zero)
        {
          row.RigaOriginale.CodicePromozione = tp.Codice;
          row.RigaOriginale.IdRigaPromozione = new int?(RigaPromozioneConQtaCartoni.IdRiga);
          row.RigaOriginale.QuantitaImputata = row.NuovaQuantitaRiga;
          row.RigaOriginale.IdRigaDiRiferimento = new int?();
          row.RigaOriginale.Provvigione = new RigaProvvigioneXRigaOrdine();
          if (IsAbilitatoCalcoloProvvigione || IsProvvigioneSoloAPromo)
            row.RigaOriginale.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente, to, row.RigaOriginale, IsProvvigioneSoloAPromo);
          Ambiente.DocumentoDAL.UpdateRiga(row.RigaOriginale);
        }
      }
    }

    /// <summary>
    /// Undoes the free-cartons promotion. First, each gift line with a reference adds its quantity
    /// back to the referenced line, but only if that line has the same article code. The gift line
    /// is deleted whether or not a match was found. The lines are then re-read so that later steps
    /// see the deletions and updates. Remaining gift lines without a reference, which are whole
    /// lines converted earlier, return to the causale's default type and standard price. All lines
    /// for this promotion lose the tag and get their commission recalculated.
    /// </summary>
    internal static void EliminaPromozioneTestataQuantitaCartoniOmaggioInerente(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp)
    {
      bool IsAbilitatoCalcoloProvvigione = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
      bool IsProvvigioneSoloAPromo = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
      string causaleDocumento = to.PkDocDefinitivo.CausaleDocumento;
      // Default line type for the document's causale; whole-line gifts go back to this type.
      string TipoRigaDefaultXCausaleDocumento = GestioneDocumento.GetTipoRigaDefaultXCausaleDocumento(Ambiente, causaleDocumento);
      string TipoRigaOmaggio = string.Empty;
      try
      {
        TipoRigaOmaggio = GestioneDocumento.GetTipoRigaOmaggio(Ambiente, to.PkDocDefinitivo.CausaleDocumento);
      }
      catch (Exception)
      {
        TipoRigaOmaggio = Ambiente.ParametriDAL.TipoRigaDefaultOmaggio;
      }
      if (string.IsNullOrEmpty(TipoRigaOmaggio))
        throw new Exception("Errore reperimento Tipo Riga Omaggio ");
      List<RigaOrdine> righeConPromozione = GestioneDocumento.GetRighe(Ambiente, to, false, null).Where<RigaOrdine>(x => x.CodicePromozione == tp.Codice).ToList<RigaOrdine>();
      List<RigaOrdine> righeOmaggioConRiferimento = righeConPromozione.Where<RigaOrdine>(x => x.IdRigaDiRiferimento.HasValue && x.IdRigaDiRiferimento.Value != 0 && x.IsRigaOmaggio).ToList<RigaOrdine>();
      foreach (RigaOrdine roOmaggio in righeOmaggioConRiferimento)
      {
        RigaOrdine rigaDiRiferimento = righeConPromozione.Where<RigaOrdine>(x => x.IdRiga == roOmaggio.IdRigaDiRiferimento && roOmaggio.art.CodiceInterno == x.art.CodiceInterno).FirstOrDefault<RigaOrdine>();
        if (rigaDiRiferimento != null)
        {
          rigaDiRiferimento.QuantitaImputata = rigaDiRiferimento.QuantitaImputata + roOmaggio.QuantitaImputata;
          Ambiente.DocumentoDAL.UpdateRiga(rigaDiRiferimento);
        }
        Ambiente.DocumentoDAL.DeleteRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, roOmaggio.IdRiga);
      }
      // Lines are read again here rather than reusing righeConPromozione, because the loop above
      // deleted and updated rows in storage.
      foreach (RigaOrdine riga in GestioneDocumento.GetRighe(Ambiente, to, false, null).Where<RigaOrdine>(x => x.CodicePromozione == tp.Codice).ToList<RigaOrdine>())
      {
        bool HasRigaDiRiferimento = riga.IdRigaDiRiferimento.HasValue && riga.IdRigaDiRiferimento.Value != 0;
        // Any gift line with a reference still present after the first pass is deleted without
        // restoring quantity.
        if (HasRigaDiRiferimento && riga.IsRigaOmaggio)
        {
          Ambiente.DocumentoDAL.DeleteRighe(to.IsDefinitivoOProvvisorio, to.IDElaborazione, to.ProgressivoElaborazione, to.PkDocDefinitivo, riga.IdRiga);
          continue;
        }
        if (!HasRigaDiRiferimento && riga.IsRigaOmaggio)
        {
          riga.TipoRiga = TipoRigaDefaultXCausaleDocumento;
          riga.IsRigaOmaggio = false;
          // Quantity is left as is; only type, flag and pricing revert, so a line converted whole
          // keeps its full original quantity.
          riga.PrezzaturaImputata = riga.PrezzaturaStandard.Clone() as Prezzatura;
          riga.IdRigaDiRiferimento = new int?();
        }
        // Commission is recalculated after pricing is restored and the promotion code is
        // cleared.
        riga.CodicePromozione = string.Empty;
        riga.IdRigaPromozione = new int?();
        riga.Provvigione = new RigaProvvigioneXRigaOrdine();
        if (IsAbilitatoCalcoloProvvigione || IsProvvigioneSoloAPromo)
          riga.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente, to, riga, IsProvvigioneSoloAPromo);
        Ambiente.DocumentoDAL.UpdateRiga(riga);
      }
    }

    /// <summary>
    /// Builds the gift plan and returns promotion settings through the ref arguments. It returns an
    /// empty list unless the promotion has exactly one carton-quantity row. Example: QtaNecessaria
    /// 10, QtaOmaggio 1 and 23 whole cartons give a multiplier of floor(2.3) = 2, so 2 gift
    /// cartons.
    /// </summary>
    internal static List<RigaOrdineXCalcoloOmaggio> GetDatiXRigheOmaggioXTestataQuantitaCartoniOmaggioInerente(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, ref Listino ListinoBase, ref int IdImballoXscatola, ref int NrCartoniOmaggio, ref RigaPromozione RigaPromozioneConQtaCartoni)
    {
      List<RigaOrdineXCalcoloOmaggio> calcoloOmaggioList = new List<RigaOrdineXCalcoloOmaggio>();
      ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
      IdImballoXscatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
      // Reset so that callers see 0 whenever the list of promotable lines is null or empty.
      NrCartoniOmaggio = 0;
      List<RigaOrdine> lstRo = GestioneDocumento.GetRighe(Ambiente, to, false, null);
      List<RigaPromozione> righeQuantitaCartoni = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice).Where<RigaPromozione>(x => x.TipoRiga == TipoRigaPromozione.QuantitaCartoni).ToList<RigaPromozione>();
      if (righeQuantitaCartoni.Count != 1)
        return calcoloOmaggioList;
      RigaPromozioneConQtaCartoni = righeQuantitaCartoni.First<RigaPromozione>();
      RigaPromozioneXVisualizzazione promozioneXvisualizzazione = new RigaPromozioneXVisualizzazione()
      {
        testata = tp,
        riga = RigaPromozioneConQtaCartoni
      };
      // Passes a null bool? as the last argument.
      List<RigaOrdine> righePromozionabili = GestioneDocumento.GetRighePromozionabiliXTestataQuantitaCartoniOmaggioInerente(Ambiente, to, promozioneXvisualizzazione, lstRo, ListinoBase, IdImballoXscatola, new bool?());
      if (righePromozionabili != null && righePromozionabili.Count != 0)
      {
        decimal totaleCartoni = 0.0M;
        foreach (RigaOrdine riga in righePromozionabili)
        {
          decimal qtaXimballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, riga.art, new int?(IdImballoXscatola));
          if (qtaXimballoCartone > Decimal.Zero)
          {
            // Only whole cartons count. For example, quantity 30 with 12 per carton gives
            // floor(2.5) = 2 cartons. Articles without a carton size are skipped.
            decimal cartoniRiga = Math.Floor(riga.QuantitaImputata / qtaXimballoCartone);
            totaleCartoni += (int) cartoniRiga;
          }
        }
        decimal moltiplicatore = 0.0M;
        if (promozioneXvisualizzazione.riga.QtaNecessaria > Decimal.Zero)
        {
          moltiplicatore = Math.Floor(totaleCartoni / promozioneXvisualizzazione.riga.QtaNecessaria);
        }
        else
        {
          // A zero minimum quantity would make the multiplier undefined, so it is rejected with an
          // exception.
          throw new Exception("La riga promozione ha Qta minima = 0");
        }
        if (moltiplicatore <= 0.0M)
          NrCartoniOmaggio = 0;
        else
          NrCartoniOmaggio = (int) Math.Floor(promozioneXvisualizzazione.riga.QtaOmaggio * moltiplicatore);
      }
      // NrCartoniOmaggio can only be positive if righePromozionabili was non-empty above, so the
      // ordering below has lines to work on.
      if (NrCartoniOmaggio > 0)
      {
        int NrCartoniOmaggioResidui = NrCartoniOmaggio;
        int IdImballoXscatolaPerOrdinamento = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
        // Sorted ascending by net price times units per carton, then by quantity. Gift cartons
        // therefore go first to the lines whose carton is worth least.
        List<RigaOrdine> righeOrdinatePerValore = righePromozionabili.OrderBy<RigaOrdine, Decimal>(x => x.PrezzaturaImputata.PrezzoNettoXVisualizzazione * GestioneArticolo.GetQtaXImballoCartone(Ambiente, x.art, new int?(IdImballoXscatolaPerOrdinamento))).ThenBy<RigaOrdine, Decimal>(x => x.QuantitaImputata).ToList<RigaOrdine>();
        foreach (RigaOrdine riga in righeOrdinatePerValore)
        {
          decimal qtaXimballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, riga.art, new int?(IdImballoXscatola));
          // No zero guard here: every line in righePromozionabili also passed through the promotable filter, but
          // a line whose article has no carton size would divide by zero; the first pass skipped
          // such lines with a > 0 check.
          decimal cartoniRiga = Math.Floor(riga.QuantitaImputata / qtaXimballoCartone);
          // Lines with less than one whole carton are left out of the plan and are not tagged by
          // the apply method.
          if (cartoniRiga > Decimal.Zero)
          {
            RigaOrdineXCalcoloOmaggio calcoloOmaggio = new RigaOrdineXCalcoloOmaggio()
            {
              RigaOriginale = riga,
              NuovaQuantitaRiga = riga.QuantitaImputata,
              QuantitaOmaggio = 0.0M
            };
            // After the residue reaches 0, later lines are still added with QuantitaOmaggio 0 and
            // unchanged quantity, so the apply method tags them as participants.
            if (NrCartoniOmaggioResidui > 0)
            {
              // Fewer cartons left than the line holds, so only part of the line becomes a gift.
              // Example: residue 2, 12 per carton, quantity 40 (3 cartons) gives a gift of 24 and
              // 16 remaining, and the residue drops to 0.
              if (NrCartoniOmaggioResidui < cartoniRiga)
              {
                calcoloOmaggio.QuantitaOmaggio = NrCartoniOmaggioResidui * qtaXimballoCartone;
                if (calcoloOmaggio.QuantitaOmaggio > calcoloOmaggio.RigaOriginale.QuantitaImputata)
                  throw new Exception("Errore nel calcolo cartoni omaggio riga " + calcoloOmaggio.RigaOriginale.IdRiga.ToString() + " Qta Omaggio Calcolata: " + calcoloOmaggio.QuantitaOmaggio.ToString() + "; Qta Originale: " + calcoloOmaggio.RigaOriginale.QuantitaImputata.ToString());
                calcoloOmaggio.NuovaQuantitaRiga = calcoloOmaggio.RigaOriginale.QuantitaImputata - calcoloOmaggio.QuantitaOmaggio;
                NrCartoniOmaggioResidui = 0;
              }
              else
              {
                // Otherwise the entire quantity becomes a gift, including units beyond whole
                // cartons. Example: quantity 15 with 12 per carton counts as 1 carton against the
                // residue but gives 15 free units.
                calcoloOmaggio.QuantitaOmaggio = calcoloOmaggio.RigaOriginale.QuantitaImputata;
                calcoloOmaggio.NuovaQuantitaRiga = 0.0M;
                NrCartoniOmaggioResidui = NrCartoniOmaggioResidui - (int) cartoniRiga;
              }
            }
            calcoloOmaggioList.Add(calcoloOmaggio);
          }
        }
      }
      return calcoloOmaggioList;
    }

    /// <summary>
    /// Sums whole cartons per participant line, skipping articles with no carton size. Quantities
    /// 30 and 5, with 12 and 6 per carton, give 2 + 0 = 2.
    /// </summary>
    internal static int GetNumeroCartoniUtilizzabiliXPromozioneFromRighe(IAmbiente Ambiente, int IdImballoXscatola, List<RigaOrdine> ListaRighePartecipanti)
    {
      decimal totaleCartoni = 0.0M;
      foreach (RigaOrdine partecipante in ListaRighePartecipanti)
      {
        decimal qtaXimballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, partecipante.art, new int?(IdImballoXscatola));
        if (qtaXimballoCartone > Decimal.Zero)
        {
          decimal cartoniRiga = Math.Floor(partecipante.QuantitaImputata / qtaXimballoCartone);
          totaleCartoni += (int) cartoniRiga;
        }
      }
      return (int) totaleCartoni;
    }

    /// <summary>
    /// Reports how many whole cartons in the document count toward the promotion, with the same
    /// counting as the first pass of the gift plan. It returns 0 when the promotion lacks exactly
    /// one carton-quantity row or no line is promotable.
    /// </summary>
    public static int GetNumeroCartoniXDocumentoUtilizzabiliXPromozione(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp)
    {
      List<RigaOrdine> lstRo = GestioneDocumento.GetRighe(Ambiente, to, false, null);
      int IdImballoXscatola = Ambiente.ParametriDAL.IdImballoDefinitoXScatola;
      Listino ListinoBase = Ambiente.ParametriDAL.ListinoBaseXPromozioni;
      List<RigaPromozione> righeQuantitaCartoni = Ambiente.ListinoDAL.GetRighePromozioneFromCodiceTestata(tp.Codice).Where<RigaPromozione>(x => x.TipoRiga == TipoRigaPromozione.QuantitaCartoni).ToList<RigaPromozione>();
      if (righeQuantitaCartoni.Count != 1)
        return 0;
      RigaPromozione riga = righeQuantitaCartoni.First<RigaPromozione>();
      RigaPromozioneXVisualizzazione promozioneXvisualizzazione = new RigaPromozioneXVisualizzazione()
      {
        testata = tp,
        riga = riga
      };
      List<RigaOrdine> righePromozionabili;
      if ((righePromozionabili = GestioneDocumento.GetRighePromozionabiliXTestataQuantitaCartoniOmaggioInerente(Ambiente, to, promozioneXvisualizzazione, lstRo, ListinoBase, IdImballoXscatola, new bool?())).Count == 0)
        return 0;
      decimal totaleCartoni = 0.0M;
      foreach (RigaOrdine rigaPromozionabile in righePromozionabili)
      {
        decimal qtaXimballoCartone = GestioneArticolo.GetQtaXImballoCartone(Ambiente, rigaPromozionabile.art, new int?(IdImballoXscatola));
        if (qtaXimballoCartone > Decimal.Zero)
        {
          decimal cartoniRiga = Math.Floor(rigaPromozionabile.QuantitaImputata / qtaXimballoCartone);
          totaleCartoni += (int) cartoniRiga;
        }
      }
      return (int) totaleCartoni;
    }

    /// <summary>
    /// Delegates to GetDatiXTestataImportoMinimoSconto and returns its result together with the
    /// promotion row. The other outputs are discarded, and any replacement of lro by the callee
    /// affects only the local parameter.
    /// </summary>
    internal static bool IsTestataImportoMinimoScontoApplicabile(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro, ref RigaPromozione rigaPromozione)
    {
      Listino ListinoBase = null;
      decimal ValoreAttualeXPromozione = 0.0M;
      List<RigaOrdine> ListaRighePartecipanti = null;
      RigaPromozione riga = null;
      bool result = GestioneDocumento.GetDatiXTestataImportoMinimoSconto(Ambiente, to, ref lro, tp, ref ListinoBase, ref ValoreAttualeXPromozione, ref ListaRighePartecipanti, ref riga);
      rigaPromozione = riga;
      return result;
    }

    /// <summary>
    /// Collects candidate lines for the minimum-amount discount. Lines already tagged with this
    /// promotion are always included. Other lines must be non-gift, non-text, untagged, without a
    /// promotion row id, have ScontoORicaricaGlobale equal to 1.0 and have a positive quantity
    /// times net price. ListinoBase is read but never reassigned.
    /// </summary>
    internal static List<RigaOrdine> GetRighePromozionabiliXTestataImportoMinimoSconto(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro, ref Listino ListinoBase)
    {
      List<RigaOrdine> lst = new List<RigaOrdine>();
      foreach (RigaOrdine riga in lro)
      {
        if (riga.CodicePromozione == tp.Codice)
        {
          lst.Add(riga);
        }
        else if (!riga.IsRigaOmaggio && !riga.IsRigaTesto && string.IsNullOrEmpty(riga.CodicePromozione))
        {
          if (riga.IdRigaPromozione.HasValue && riga.IdRigaPromozione.Value != 0)
            continue;
          if (riga.PrezzaturaImputata.ScontiORicariche.ScontoORicaricaGlobale == 1.0M)
          {
            // With a base list configured, the line must also be priced from that list at its
            // standard price in currency. Without one, a positive value is enough.
            if (Listino.isValorizzato(ListinoBase) && riga.PrezzaturaImputata.ListinoUtilizzato == ListinoBase && riga.PrezzaturaImputata.PrezzoInValuta == riga.PrezzaturaStandard.PrezzoInValuta && riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione > Decimal.Zero || !Listino.isValorizzato(ListinoBase) && riga.QuantitaImputata * riga.PrezzaturaImputata.PrezzoNettoXVisualizzazione > Decimal.Zero)
              lst.Add(riga);
          }
        }
      }
      return lst;
    }

    /// <summary>
    /// Applies the minimum-amount discount. It first strips the promotion, then re-reads the lines
    /// so that the eligibility check sees them at standard price and untagged. It returns without
    /// changes if GetDatiXTestataImportoMinimoSconto reports the promotion as not applicable.
    /// </summary>
    internal static void ApplicaPromozioneTestataImportoMinimoSconto(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp, List<RigaOrdine> lro)
    {
      bool IsAbilitatoCalcoloProvvigione = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
      bool IsProvvigioneSoloAPromo = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
      GestioneDocumento.EliminaPromozioneTestataImportoMinimoSconto(Ambiente, to, tp);
      List<RigaOrdine> righeOrdine = GestioneDocumento.GetRighe(Ambiente, to, false, null);
      Listino ListinoBase = null;
      decimal ValoreAttualeXPromozione = 0.0M;
      List<RigaOrdine> righePartecipanti = null;
      RigaPromozione riga = null;
      if (!GestioneDocumento.GetDatiXTestataImportoMinimoSconto(Ambiente, to, ref righeOrdine, tp, ref ListinoBase, ref ValoreAttualeXPromozione, ref righePartecipanti, ref riga))
        return;
      foreach (RigaOrdine rigaPartecipante in righePartecipanti)
      {
        // Pricing restarts from a clone of the standard price, so the three promotion discounts
        // are queued onto a clean price rather than piled onto earlier ones.
        rigaPartecipante.PrezzaturaImputata = rigaPartecipante.PrezzaturaStandard.Clone() as Prezzatura;
        rigaPartecipante.PrezzaturaImputata.ScontiORicariche.AccodaSconto(riga.ScontoORicarica1);
        rigaPartecipante.PrezzaturaImputata.ScontiORicariche.AccodaSconto(riga.ScontoORicarica2);
        rigaPartecipante.PrezzaturaImputata.ScontiORicariche.AccodaSconto(riga.ScontoORicarica3);
        rigaPartecipante.CodicePromozione = tp.Codice;
        rigaPartecipante.IdRigaPromozione = new int?(riga.IdRiga);
        rigaPartecipante.Provvigione = new RigaProvvigioneXRigaOrdine();
        if (IsAbilitatoCalcoloProvvigione || IsProvvigioneSoloAPromo)
          rigaPartecipante.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente, to, rigaPartecipante, IsProvvigioneSoloAPromo);
        Ambiente.DocumentoDAL.UpdateRiga(rigaPartecipante);
      }
    }

    /// <summary>
    /// Removes the minimum-amount discount: each line tagged with this promotion gets its standard
    /// price back, loses the tag and has its commission recalculated when enabled. With no tagged
    /// lines it returns without writing.
    /// </summary>
    internal static void EliminaPromozioneTestataImportoMinimoSconto(IAmbiente Ambiente, TestataOrdine to, TestataPromozione tp)
    {
      bool IsAbilitatoCalcoloProvvigione = Ambiente.ParametriDAL.IsAbilitatoCalcoloProvvigioneSuRiga;
      bool IsProvvigioneSoloAPromo = Ambiente.ParametriDAL.IsProvvigioneCalcolataSoloSePresentePromozione;
      List<RigaOrdine> lst = GestioneDocumento.GetRighe(Ambiente, to, false, null).Where<RigaOrdine>(x => x.CodicePromozione == tp.Codice).ToList<RigaOrdine>();
      if (lst == null || lst.Count <= 0)
        return;
      foreach (RigaOrdine riga in lst)
      {
        riga.PrezzaturaImputata = riga.PrezzaturaStandard.Clone() as Prezzatura;
        riga.CodicePromozione = string.Empty;
        riga.IdRigaPromozione = new int?();
        riga.Provvigione = new RigaProvvigioneXRigaOrdine();
        if (IsAbilitatoCalcoloProvvigione || IsProvvigioneSoloAPromo)
          riga.Provvigione = GestioneDocumento.GetScaglioneProvvigioneRiga(Ambiente, to, riga, IsProvvigioneSoloAPromo);
        Ambiente.DocumentoDAL.UpdateRiga(riga);
      }
    }
    }
}
