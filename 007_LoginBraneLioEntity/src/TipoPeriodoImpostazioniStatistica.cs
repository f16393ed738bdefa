namespace Login.BraneLio.Entity
{
    /// <summary>
    /// I diversi possibili periodi di calcolo delle statistiche impostabili dall'agente
    /// </summary>
    public enum TipoPeriodoImpostazioniStatistica
    {
        // The settings save a period as the code ("0".."8") of the list row it was picked from and read it
        // back as this number, so the names they use stand beside the member of the same code.
        AnnoInteroRiepilogo = 0,
        /// <summary>
        /// Quarters and halves are interleaved by position in the year, so the values are not
        /// grouped by period length.
        /// </summary>
        AnnoIntero = 0,
        MeseCorrente = 0,
        OGGI = 0,

        DataOdierna = 1,
        MesePrecedenteTuttoIlMese = 1,
        SETTIMANA = 1,

        CalcoloAPeriodo = 2,
        MensileDal1 = 2,
        MESE = 2,

        PrimoTrimestre = 3,
        InsoluteCommerciali = 3,

        Bimestre = 4,
        PrimoSemestre = 4,

        SecondoTrimestre = 5,
        Trimestre = 5,

        SecondoSemestre = 6,
        Quadrimestre = 6,

        Semestre = 7,
        TerzoTrimestre = 7,

        QuaroTrimestre = 8,
        Annuale = 8,
    }
}
