namespace Login.BraneLio.Entity
{
    /// <summary>
    /// Stato d'inoltro di un ticket (InfoIntoltro.Stato): 10 e' l'inoltro interrotto o finito in errore.
    /// </summary>
    public enum EnumTestataTicket
    {
        TicketInoltratoConErrori = 10,
    }
}
