/*
 * Shift open or closed state, written to XML as "0" or "1".
 */
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums;

public enum ShiftState
{
    [XmlEnum("0")]
    Closed = 0,
    [XmlEnum("1")]
    Opened = 1,
}
