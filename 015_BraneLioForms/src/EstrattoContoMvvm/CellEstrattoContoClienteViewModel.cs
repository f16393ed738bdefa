using Login.BraneLio.Entity;

namespace BraneLio.Forms.EstrattoContoMvvm
{
    /// <summary>
    ///  Modello di vista che racchiude le informazioni della riga della partita del cliente nell Estratto Conto
    /// </summary>
    public class CellEstrattoContoClienteViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Riga della partita del cliente nell Estratto Conto
        /// </summary>
        public RigaEstrattoConto RigaEstrattoConto { get; private set; }

        #region Property

        /// <summary>
        /// Booleano che indica se la vista è visibile oppure no
        /// </summary>
        public bool IsVisible { get; set; } = true;

        #endregion Property

        #region Costruttore

        /// <summary>
        /// Costruttore del modello di vista <see cref="CellEstrattoContoClienteViewModel"/>
        /// </summary>
        /// <param name="rigaEstrattoConto">La riga dell'estratto conto</param>
        public CellEstrattoContoClienteViewModel(RigaEstrattoConto rigaEstrattoConto)
        {
            // The row is only held, not formatted. This cell exposes the entity itself, and only
            // IsVisible of its own, for the view to bind.
            RigaEstrattoConto = rigaEstrattoConto;
        }

        #endregion Costruttore
    }
}
