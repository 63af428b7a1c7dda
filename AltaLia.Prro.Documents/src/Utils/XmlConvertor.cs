/*
 * Turns objects into indented XML that declares Windows-1251 and drops nil elements, and reads XML
 * back into a given type.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Utils
{
    public class XmlConvertor
    {
        public static string Serialize(object o)
        {
            var settings = new XmlWriterSettings()
            {
                OmitXmlDeclaration = false, 
                Encoding = EncodingHelper.GlobalEncoding,
                Indent = true
            };
            var serializer = new XmlSerializer(o.GetType());

            // A plain StringWriter reports UTF-16, so overriding Encoding makes the declaration
            // name windows-1251, even though the result is still a .NET string.
            var strWithEncoding = new StringWriterWithEncoding(settings.Encoding);
            using (var writer = XmlWriter.Create(strWithEncoding, settings))
            {
                serializer.Serialize(writer, o);
                // Removes each self-closing nil element together with its leading whitespace, for
                // example a line holding <Sum xsi:nil="true" />.
                return Regex.Replace(strWithEncoding.ToString(), @"\s+<\w+ xsi:nil=""true"" \/>", string.Empty);
            }
        }

        public static T Deserialize<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            // The encoding in the XML declaration is ignored here, because the text is read from a
            // string.
            return (T)serializer.Deserialize(new StringReader(xml));
        }
    }

    public class StringWriterWithEncoding : StringWriter
    {
        public override Encoding Encoding { get; }

        public StringWriterWithEncoding(Encoding encoding)
        {
            Encoding = encoding;
        }
    }
}
