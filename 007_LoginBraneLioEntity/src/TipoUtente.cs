namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Roles go up in steps of 10, with Supervisore at 35. Empty (9999) is a sentinel and not a
    /// role.
    /// </summary>
    public enum TipoUtente
    {
        SoloUtente = 0,
        UtenteGenerico = 0,

        Cliente = 10,
        ClienteUtente = 10,
        CLIENTE = 10,

        Agente = 20,
        AgenteUtente = 20,
        AGENTE = 20,

        Capoarea = 30,
        CapoAreaUtente = 30,
        AgenteCapoArea = 30,
        CapoArea = 30,

        Supervisore = 35,

        SuperAdmin = 40,
        SuperUser = 40,
        Amministratore = 40,

        Tecnico = 50,
        
        // Ruoli che il codice confronta ma non assegna: valori nuovi dopo Tecnico.
        Promoter = 60,
        Operatore = 70,
        Subfornitore = 80,
        Rappresentante = 90,
        Subagente = 100,
        SubAgente = 100,
        IsAngetRegistrato = 110,
        SoloConsultazione = 120,
        Anonimo = 130,
        AgenteLoginCliente = 140,
        AgenteLoginUnico = 150,
        AgenteSede = 160,
        ClienteSede = 170,
        SubDistributore = 180,
        RappresentanteCall = 190,
        AreaMan = 200,
        AgentePlurimandatario = 210,
        AgenteUnicoMandatario = 220,
        Funzionario = 230,
        AgenteSediSecondarie = 240,
        ResponsabileRete = 250,
        AgenteRiservato = 260,
        AssegnatarioClienti = 270,
        BackOfficeUtente = 280,
        AgenteResponsabileRete = 290,
        EX_AGENTE_ORDINI = 300,
        EX_AGENTE_ORDINI_CANCELLAZIONE = 310,
        EX_SUPERMOB = 320,
        EX_CLIENTE_ORDINI = 330,
        ADDETTO_ALLE_VENDITE_DEL_GRUPPO_AGENTI = 340,
        ADDETTO_ALLE_VENDITE_INTERNO = 350,
        FARMACISTA = 360,
        SuperAgente = 370,
        Empty = 9999
    }
}
