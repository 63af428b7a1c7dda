using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Types
{
    /// <summary>
    /// The mark of a chosen option in a tax form: the element that XmlChoiceIdentifier picks is
    /// written with the text "1", e.g. &lt;M041&gt;1&lt;/M041&gt;.
    /// </summary>
    public class Choice
    {
        /// <summary>
        /// The element text; 1 marks the option as chosen.
        /// </summary>
        [XmlText]
        public int Value { get; set; } = 1;
    }
}
