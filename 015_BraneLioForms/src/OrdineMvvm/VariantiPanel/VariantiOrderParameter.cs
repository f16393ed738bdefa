namespace BraneLio.Forms.OrdineMvvm.VariantiPanel
{
    /// <summary>
    /// Sort columns of the variants panel; TipoOrdinamento stores one of these with its sign as the direction, so none is 0.
    /// </summary>
    public enum VariantiOrderParameter
    {
        Codice = 1,
        DescrizioneArticolo,
        UnitaMisura,
        Quantita,
        PrezzoLordo,
        PrezzoSconti,
        PrezzoNetto,
        ValoreRiga,
        Promozione,
        Disponibilita,
        UltimoOrdinato,
        Nuovo
    }
}
