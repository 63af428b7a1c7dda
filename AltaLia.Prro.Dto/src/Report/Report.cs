using System;

namespace AltaLia.Prro.Dto.Report
{
    /// <summary>
    /// A report (registration form) sent to the tax office.
    /// </summary>
    public class Report
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public DateTime CreatedAt { get; set; }
        public string FileName { get; set; }
        public string Xml { get; set; }
        public int Type { get; set; }
    }
}
