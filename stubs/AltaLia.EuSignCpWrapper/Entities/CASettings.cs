// Stand-in for the maker's signing-library wrapper, which can't be had here.
// CASettings: one entry of the fixed list of known certificate authorities (CAInformation).

namespace AltaLia.EuSignCpWrapper.Entities
{
    /// <summary>
    /// A known certificate authority.
    /// </summary>
    public class CASettings
    {
        /// <summary>Index the code looks the CA up by.</summary>
        public int Index { get; set; }

        /// <summary>Name of the CA (its certificate's CN).</summary>
        public string Name { get; set; }
    }
}
