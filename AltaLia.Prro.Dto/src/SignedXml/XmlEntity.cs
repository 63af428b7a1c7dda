namespace AltaLia.Prro.Dto.SignedXml
{
    /// <summary>
    /// A stored document kept as the XML of its internal model.
    /// </summary>
    public class XmlEntity
    {
        public string Xml { get; set; }
    }
}
