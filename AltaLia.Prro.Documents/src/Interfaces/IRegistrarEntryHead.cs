/*
 * Header data of a registrar entry: tax numbers, organisation and point of sale, date and time,
 * document numbers, cashier, offline hash and flags. Json.NET can't construct an interface, so
 * JsonIRegistrarEntryHeadConverter handles it.
 */
using System;
using AltaLia.Prro.Documents.Utils;
using Newtonsoft.Json;

namespace AltaLia.Prro.Documents.Interfaces
{
	[JsonConverter(typeof(JsonIRegistrarEntryHeadConverter))]
	public interface IRegistrarEntryHead
	{
		bool IsZReport { get; }

		Guid UniqueId { get; set; }

		string Tin { get; set; }

		string Ipn { get; set; }

		string OrganizationName { get; set; }

		string PointName { get; set; }

		string PointAddress { get; set; }

		DateTime Date { get; set; }

		DateTime Time { get; set; }

		long OrderNumber { get; set; }

		long LocalrroNumber { get; set; }

		long FiscalrroNumber { get; set; }

		string FiscalNumber { get; set; }

		string CashierName { get; set; }

		bool Offline { get; set; }

		string PreviousDocumentOfflineHash { get; set; }

		/// <summary>
		/// Nullable, so an unset value stays distinct from false.
		/// </summary>
		bool? Revoked { get; set; }

		bool? TestMode { get; set; }
	}
}
