using Login.BraneLio.Entity;
using Login.BraneLio.Interface;

namespace Login.BraneLio.BLL
{
    public static class AmbienteExtensions
    {
        public static Cliente GetClienteFromCodiceInterno(this IAmbiente ambiente, string codiceInternoCliente, bool IsProvvisorioODefinitivo = false)
        {
            return GestioneSoggetto.GetClienteFromCodiceInterno(ambiente, codiceInternoCliente, IsProvvisorioODefinitivo);
        }
    }
}
