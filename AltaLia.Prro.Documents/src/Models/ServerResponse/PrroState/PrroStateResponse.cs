/*
 * Carries the state that a server reports for a Prro, read from JSON with Newtonsoft.Json and
 * written back the same way. Two property names differ between JSON and C#: the JSON key "Closed"
 * fills IsPrroWasDeletedWithOpenedShift, and "TaxObject" fills BusinessUnit. Equality is by value
 * across every property declared here. GetHashCode feeds the same properties into one HashCode, so
 * two responses that compare equal also hash equal, as long as BusinessUnit keeps its own Equals
 * and hash in step.
 */
using AltaLia.Prro.Documents.Models.ServerResponse.AvailableBusinessUnits;
using AltaLia.Prro.Dto.Enums;
using Newtonsoft.Json;
using System;

namespace AltaLia.Prro.Documents.Models.ServerResponse.PrroState
{
    public class PrroStateResponse : UniqueIdentifiedResponse
    {
        public ShiftState ShiftState { get; set; }

        public long ShiftId { get; set; }

        public string? OpenShiftFiscalNum { get; set; }

        public bool ZRepPresent { get; set; }

        public string? Name { get; set; }

        public string? SubjectKeyId { get; set; }

        public long FirstLocalNum { get; set; }

        public long NextLocalNum { get; set; }

        public string? LastFiscalNum { get; set; }

        public bool OfflineSupported { get; set; }

        public bool ChiefCashier { get; set; }

        /// <summary>
        /// The Offline values are nullable, so a missing JSON value stays null rather than becoming
        /// zero, and Equals tells a null apart from 0.
        /// </summary>
        public long? OfflineSessionId { get; set; }

        public long? OfflineSeed { get; set; }

        public long? OfflineNextLocalNum { get; set; }

        public long? OfflineSessionDuration { get; set; }

        public long? OfflineSessionsMonthlyDuration { get; set; }

        [JsonProperty("Closed")]
        public bool IsPrroWasDeletedWithOpenedShift { get; set; }

        [JsonProperty(PropertyName = "TaxObject")]
        public BusinessUnit? BusinessUnit { get; set; }

        /// <summary>
        /// Does not call base.Equals, so members inherited from UniqueIdentifiedResponse play no
        /// part. Strings compare by ordinal value, and nullable longs match only when both are null
        /// or both hold the same number. The static Equals on BusinessUnit treats two nulls as
        /// equal and a single null as unequal before it calls BusinessUnit's own Equals.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is not PrroStateResponse comp)
                return false;

            return
                this.ShiftState == comp.ShiftState
                && this.ShiftId == comp.ShiftId
                && this.OpenShiftFiscalNum == comp.OpenShiftFiscalNum
                && this.ZRepPresent == comp.ZRepPresent
                && this.Name == comp.Name
                && this.SubjectKeyId == comp.SubjectKeyId
                && this.FirstLocalNum == comp.FirstLocalNum
                && this.NextLocalNum == comp.NextLocalNum
                && this.LastFiscalNum == comp.LastFiscalNum
                && this.OfflineSupported == comp.OfflineSupported
                && this.ChiefCashier == comp.ChiefCashier
                && this.OfflineSessionId == comp.OfflineSessionId
                && this.OfflineSeed == comp.OfflineSeed
                && this.OfflineNextLocalNum == comp.OfflineNextLocalNum
                && this.OfflineSessionDuration == comp.OfflineSessionDuration
                && this.OfflineSessionsMonthlyDuration == comp.OfflineSessionsMonthlyDuration
                && this.IsPrroWasDeletedWithOpenedShift == comp.IsPrroWasDeletedWithOpenedShift
                && Equals(this.BusinessUnit, comp.BusinessUnit);
        }

        public override int GetHashCode()
        {
            HashCode hashCode = new HashCode();
            hashCode.Add(this.ShiftState);
            hashCode.Add(this.ShiftId);
            hashCode.Add(this.OpenShiftFiscalNum);
            hashCode.Add(this.ZRepPresent);
            hashCode.Add(this.Name);
            hashCode.Add(this.SubjectKeyId);
            hashCode.Add(this.FirstLocalNum);
            hashCode.Add(this.NextLocalNum);
            hashCode.Add(this.LastFiscalNum);
            hashCode.Add(this.OfflineSupported);
            hashCode.Add(this.ChiefCashier);
            hashCode.Add(this.OfflineSessionId);
            hashCode.Add(this.OfflineSeed);
            hashCode.Add(this.OfflineNextLocalNum);
            hashCode.Add(this.OfflineSessionDuration);
            hashCode.Add(this.OfflineSessionsMonthlyDuration);
            hashCode.Add(this.IsPrroWasDeletedWithOpenedShift);
            hashCode.Add(this.BusinessUnit);
            return hashCode.ToHashCode();
        }

        /// <summary>
        /// The null test uses the is pattern rather than ==, which would call this operator again.
        /// With a non-null left and a null right, Equals fails its type test and returns false.
        /// </summary>
        public static bool operator ==(PrroStateResponse? left, PrroStateResponse? right)
        {
            if (left is null)
            {
                return right is null;
            }

            return left.Equals(right);
        }

        public static bool operator !=(PrroStateResponse? left, PrroStateResponse? right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Returns null when the text is the JSON literal null; malformed text makes
        /// Newtonsoft.Json throw rather than return null.
        /// </summary>
        public static PrroStateResponse? FromJson(string json)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PrroStateResponse>(json);
        }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
    }
}
