// ReSharper disable once CheckNamespace
namespace AltaLia.Prro.Core.Utils
{
    public static class ContainsUtils
    {
        public static bool ContainsIgnoreCase(this string data, string value)
        {
            // Both sides are lowered with the current culture. A null on either side throws, and
            // an empty value always matches.
            return data.ToLower().Contains(value.ToLower());
        }
    }
}
