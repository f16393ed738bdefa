/*
 * Wraps one Scadenza as a schedule cell, computing every display property once in the constructor
 * from the entity and the ambienteCorrente parameters. The entity's TipoVisualizzazione picks the
 * branch that runs. A total cell gets an exclusion flag and a status icon. A document-detail cell
 * gets a document key, labels and a flag for showing collection info. An end-of-row cell gets only
 * its flag. Properties the chosen branch does not set keep their defaults of null or false.
 */
using static Login.BraneLio.Ambiente;
using Login.BraneLio.Entity;
using System.Linq;

namespace BraneLio.Forms.StatoEconomico.Scadenziario
{
    public class CellScadenzaViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public CellScadenzaViewModel(Scadenza scadenza)
        {
            Scadenza = scadenza;
            var incassiXscadenza = Scadenza.IncassiXScadenza;
            // A null collection and an empty one both give false, so the later checks can use
            // hasIncassi without a null test.
            bool hasIncassi = incassiXscadenza != null && incassiXscadenza.Any();
            // All three flags compare the same value, so at most one is true; an unrecognised
            // TipoVisualizzazione leaves all three false and both branches skipped.
            IsCellaTotaleScadenza = Scadenza.TipoVisualizzazione == (int)StatoEconomicoTipoVisualizzazione.TOTALE_SCADENZA;
            IsCellaDettaglioDocumento = Scadenza.TipoVisualizzazione == (int)StatoEconomicoTipoVisualizzazione.DETTAGLIO_DOCUMENTO;
            IsFineRiga = Scadenza.TipoVisualizzazione == (int)StatoEconomicoTipoVisualizzazione.FINE_RIGA;

            if (this.IsCellaTotaleScadenza)
            {
                IsScadenzaDaEscludere = Scadenza.CodiceTipoScadenza == ambienteCorrente.ParametriDAL.CodiceTipoScadenzaDaNonContare;
                // Due today or later counts as on time (green) even if partly collected; once past
                // due, any collection makes it partly paid (yellow), none makes it overdue (red).
                // The date is compared to DateTime.Today, so a due date at midnight today still
                // counts as on time.
                IconTypeScadenza = Scadenza.DataScadenza >= System.DateTime.Today ? "ball_green_300.png" : (hasIncassi) ? "ball_yellow_72.png" : "ball_red_300.png";
            }

            if (this.IsCellaDettaglioDocumento)
            {
                ChiaveDocumento = new ChiaveDocumento(Scadenza.CodiceFattura, Scadenza.AnnoFattura, Scadenza.NumeroFattura);
                // With the external-number setting on, the label is CodiceFattura alone, or null
                // when CodiceFattura is null; otherwise it is the full code/year/number key.
                LabelChiaveDocumento = ambienteCorrente.ParametriDAL.IsAbilitataVisualizzazioneNumeroDocumentoEsterno ? Scadenza.CodiceFattura?.ToString() : ChiaveDocumento.ToString();
                CodiceFattura = Scadenza.CodiceFattura?.ToString();
                IsVisibleInfoIncasso = hasIncassi;
                LabelIncassoDocumento = "Incasso 12345 del " + System.DateTime.Now.ToString("dd/MMMM/yyyy");
            }
        }

        public Scadenza Scadenza { get; private set; }

        #region CELLA_DOCUMENTO

        public ChiaveDocumento ChiaveDocumento { get; private set; }
        public string CodiceFattura { get; private set; }

        public bool IsScadenzaDaEscludere { get; private set; }

        #endregion

        public string IconTypeScadenza { get; private set; }

        public bool IsVisibleInfoIncasso { get; private set; }

        public string LabelChiaveDocumento { get; private set; }
        public string LabelIncassoDocumento { get; private set; }

        public bool IsCellaTotaleScadenza { get; private set; }
        public bool IsCellaDettaglioDocumento { get; private set; }
        public bool IsFineRiga { get; private set; }
    }
}
