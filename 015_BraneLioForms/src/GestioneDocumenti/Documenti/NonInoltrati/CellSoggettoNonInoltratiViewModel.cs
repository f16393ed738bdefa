/*
 * Drives the row for one customer or subject in the unsent-documents view, on top of the shared
 * subject-cell base. The constructor switches the base into unsent mode and wires one command per
 * category button. Each handler sets TipologiaDocumento to its category only when that category is
 * not already selected, then raises ButtonQuantitaClicked so the listener can react. SetSelezione
 * replaces the all-sent choice with the first category that has documents.
 */
using System;
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using Login.BraneLio.Entity;

namespace BraneLio.Forms.GestioneDocumenti.Documenti.NonInoltrati
{
    public class CellSoggettoNonInoltratiViewModel : CellSoggettoBaseViewModel
    {
        public CellSoggettoNonInoltratiViewModel(InfoDocumentiXSoggetto infoDocumenti, bool isCellaCliente) : base(infoDocumenti, isCellaCliente)
        {
            // Marks the shared base as working in unsent-document mode, set before any command is
            // wired.
            this.IsGestioneNonInoltrati = true;
            this.ProvvisoriSelectedCommand = new Command(this.ProvvisoriSelected);
            this.InAnomaliaSelectedCommand = new Command(this.InAnomaliaSelected);
            this.InErroreSelectedCommand = new Command(this.InErroreSelected);
            this.DefinitiviSelectedCommand = new Command(this.DefinitiviSelected);
            this.NonInoltratiSelectedCommand = new Command(this.NonInoltratiSelected);
        }

        /// <summary>
        /// Raised with a null sender and null arguments, so subscribers can rely only on the event
        /// firing, not on its parameters.
        /// </summary>
        public override event EventHandler<EventArgs> ButtonQuantitaClicked;

        /// <summary>
        /// Acts only while the choice is TuttiGliInoltrati. It picks the first non-zero count in
        /// this order: cart (Provvisorio), anomaly, error, then to-send (Definitivo). For example,
        /// counts of 0, 2 and 5 for cart, anomaly and error give InAnomalia. When all counts are
        /// zero the choice is left unchanged.
        /// </summary>
        public override void SetSelezione()
        {
            if (this.TipologiaDocumento == FunctionDocumentiBaseViewModel.TipologiaDocumento.TuttiGliInoltrati && this.InfoDocumentiPerSoggetto.NrDocInCarrello != 0)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
            }
            else if (this.TipologiaDocumento == FunctionDocumentiBaseViewModel.TipologiaDocumento.TuttiGliInoltrati && this.InfoDocumentiPerSoggetto.NrDocInAnomalia != 0)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia;
            }
            else if (this.TipologiaDocumento == FunctionDocumentiBaseViewModel.TipologiaDocumento.TuttiGliInoltrati && this.InfoDocumentiPerSoggetto.NrDocInErrore != 0)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore;
            }
            else if (this.TipologiaDocumento == FunctionDocumentiBaseViewModel.TipologiaDocumento.TuttiGliInoltrati && this.InfoDocumentiPerSoggetto.NrDocDaInviare != 0)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo;
            }
        }

        private void ProvvisoriSelected()
        {
            // Skips the work when the category is already selected, so a repeated tap raises no
            // event.
            if (!this.IsSelectedProvvisori)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Provvisorio;
                this.ButtonQuantitaClicked?.Invoke(null, null);
            }
        }

        private void InAnomaliaSelected()
        {
            // Unlike the other handlers, this one acts only when there are anomalous documents.
            if (this.InfoDocumentiPerSoggetto.NrDocInAnomalia != 0 && !this.IsSelectedInAnomalia)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.InAnomalia;
                this.ButtonQuantitaClicked?.Invoke(null, null);
            }
        }

        private void InErroreSelected()
        {
            if (!this.IsSelectedInErrore)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.InErrore;
                this.ButtonQuantitaClicked?.Invoke(null, null);
            }
        }

        private void DefinitiviSelected()
        {
            if (!this.IsSelectedDefinitivi)
            {
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.Definitivo;
                this.ButtonQuantitaClicked?.Invoke(null, null);
            }
        }

        private void NonInoltratiSelected()
        {
            // This checks whether the unsent category is already selected.
            if (!this.IsSelectedNonInoltrati)
            {
                // Switches to the combined unsent category and notifies the listener, as the
                // single-category handlers do.
                this.TipologiaDocumento = FunctionDocumentiBaseViewModel.TipologiaDocumento.NonInoltrato;
                this.ButtonQuantitaClicked?.Invoke(null, null);
            }
        }
    }
}
