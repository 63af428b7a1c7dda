namespace AltaLia.Prro.Dto.Enums
{
    /// <summary>
    /// Kind of a tax office reply to a submitted report.
    /// </summary>
    public enum DocumentTicketType
    {
        Request = 0,
        Response = 1
    }
}
