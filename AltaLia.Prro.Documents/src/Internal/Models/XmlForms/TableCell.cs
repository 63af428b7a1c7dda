/*
 * One cell of a table column: Index is written as the ROWNUM attribute and Value as the element's
 * text.
 */
using AltaLia.Prro.Documents.Interfaces;
using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Internal.Models.XmlForms
{
  [System.Serializable]
  public class TableCell<T>: IIndexedObject
  {
    [XmlAttribute("ROWNUM")]
    public int Index { set; get; }

    [XmlText]
    public T Value { set; get; }

    public TableCell(T value)
    {
      Value = value;
    }

    public TableCell()
    {

    }
  }
}
