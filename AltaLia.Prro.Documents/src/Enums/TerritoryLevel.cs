namespace AltaLia.Prro.Documents.Enums
{
	/// <summary>
	/// Levels are numbered 1–5 with no XmlEnum, so XML writes member names and 0 is undefined.
	/// </summary>
	public enum TerritoryLevel
	{
		Region = 1,
		District = 2,
		Community = 3,
		City = 4,
		CityDistrict = 5,

		/// <summary>Alias of Region: the top level of the KATOTTG codifier.</summary>
		Area = Region
	}
}
