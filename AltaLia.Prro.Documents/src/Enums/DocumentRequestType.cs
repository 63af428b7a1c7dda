using System.Xml.Serialization;

namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Ordinals equal the XmlEnum codes 0–5. Inserting a member mid-list would shift casts from int
	/// but not the XML codes.
	/// </summary>
	public enum DocumentRequestType
	{
		/// <summary>
		/// Проверка доступности документа. В случае доступности возвращается код 0
		/// </summary>
		[XmlEnum("0")]
		Availability,

		/// <summary>
		/// Исходный (подписанный отправителем) XML-документ который был отправлен при регистрации
		/// </summary>
		[XmlEnum("1")]
		OriginalXml,

		/// <summary>
		/// XML-документ с подписью сервера. Документ подписанный открытым ключом ЦА
		/// </summary>
		[XmlEnum("2")]
		SignedByServerXml,

		/// <summary>
		/// XML-визуализации документа. Используется для простмотра документов на клиенте
		/// </summary>
		[XmlEnum("3")]
		Visualization,

		[XmlEnum("4")]
		SignedBySenderXml,

		/// <summary>
		/// Документ подписанный отправителем и подписью сервера ЦА
		/// </summary>
		[XmlEnum("5")]
		SignedBySenderAndServerXml,

		/// <summary>Alias of SignedBySenderXml: the document as the sender signed and sent it (no XmlEnum: it writes SignedBySenderXml's code).</summary>
		XmlInserted = SignedBySenderXml
	}
}
