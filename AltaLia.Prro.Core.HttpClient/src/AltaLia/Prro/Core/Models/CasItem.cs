/*
 * Describes one signing server; CasHttpClient.GetStatus reads its Url and MethodType to probe it.
 */
using AltaLia.Prro.Core.Enums;
using System;

namespace AltaLia.Prro.Core.Models
{
    public class CasItem
    {
        public int Index { get; set; }
        public string Url { get; set; }
        public CasMethodType MethodType { get; set; }
        public bool IsOffline { get; set; }
        public int CountRegistrar { get; set; }
    }
}
