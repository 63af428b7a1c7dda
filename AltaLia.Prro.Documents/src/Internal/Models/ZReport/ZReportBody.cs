/*
 * Holds the ZREPBODY section of a Z-report, with two Decimal2 service amounts and a vehicle
 * registration number, and ToViewModel assigns each of the three values to the view model property
 * of the same name.
 */
using System;
using System.Xml.Serialization;

using AltaLia.Prro.Documents.Internal.Types;

namespace AltaLia.Prro.Documents.Internal.Models.ZReport
{
    [Serializable]
    public class ZReportBody
    {
        [XmlElement("SERVICEINPUT")] public Decimal2 ServiceInput { get; set; }

        [XmlElement("SERVICEOUTPUT")] public Decimal2 ServiceOutput { get; set; }

        [XmlElement("VEHICLERN")] public LimitedString64 VehicleRegistrationNumber { get; set; }

        public Documents.Models.ZReport.ZReportBody ToViewModel() => new Documents.Models.ZReport.ZReportBody
        {
            ServiceInput = ServiceInput,
            ServiceOutput = ServiceOutput,
            VehicleRegistrationNumber = VehicleRegistrationNumber
        };
    }
}
