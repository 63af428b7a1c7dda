/*
 * Lets an object carry a read-write integer index of its own.
 */
namespace AltaLia.Prro.Documents.Interfaces
{
	public interface IIndexedObject
	{
		int Index { get; set; }
	}
}
