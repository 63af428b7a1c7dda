namespace AltaLia.Prro.Dto.Enums
{
    /// <summary>
    /// State of a register's shift. The server and the storage speak of it as On/Off, the
    /// registrar as Opened/Closed: both names stand for one value.
    /// </summary>
    public enum ShiftState
    {
        Closed = 0,
        Off = Closed,
        Opened = 1,
        On = Opened
    }
}
