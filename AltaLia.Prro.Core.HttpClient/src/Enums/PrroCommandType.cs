namespace AltaLia.Prro.Core.HttpClient.Enums
{
    /// <summary>
    /// Kind of a fiscal server command; it selects the endpoint and how the answer is decoded.
    /// </summary>
    public enum PrroCommandType
    {
        /// <summary>JSON command to /fs/cmd, JSON answer.</summary>
        Json,

        /// <summary>JSON command to /fs/cmd whose answer is decoded as windows-1251 text.</summary>
        JsonToXml,

        /// <summary>Single signed XML document to /fs/doc.</summary>
        XmlSingle,

        /// <summary>Packet of offline documents to /fs/pck.</summary>
        XmlPacket,

        /// <summary>Alias of <see cref="XmlPacket"/>.</summary>
        XmlMulti = XmlPacket
    }
}
