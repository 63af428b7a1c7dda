/*
 * Empty type for the head's LINKED_DOCS element; a null value leaves the element out.
 */
namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  public class LinkedDocuments
  {
    public LinkedDocuments()
    {
    }
  }
}
