namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Descrizione aggiuntiva di una riga di documento.
    /// </summary>
    public class RigaDescrizioneAggiuntiva
    {
        public int IDElaborazione { get; set; }
        public int ProgressivoElaborazione { get; set; }
        public ChiaveDocumento PkDocDefinitivo { get; set; }
        public int IdRiga { get; set; }
        public int IdRigaDescrizioneAggiuntiva { get; set; }
        public string TipoDescrizioneAggiuntiva { get; set; }
        public string Descrizione { get; set; }

        /// <summary>
        /// Caratteri per riga di descrizione aggiuntiva; nessun parametro li configura.
        /// </summary>
        public static int GetMaxLengthDescrizioneAggiuntiva(Login.BraneLio.Interface.IAmbiente ambiente)
        {
            return 40;
        }
    }
}
