/*
 * String and byte conversions in Windows-1251 or UTF-8; the Windows-1251 pair goes through
 * GlobalEncoding, so both sides share one code page.
 */
using System.Text;

namespace AltaLia.Prro.Documents.Utils
{
    public static class EncodingHelper
    {
        public static byte[] ToW1251(this string text) => GlobalEncoding.GetBytes(text);

        public static string FromW1251(this byte[] bytes) => GlobalEncoding.GetString(bytes);

        public static byte[] ToUtf8(this string text) => Encoding.UTF8.GetBytes(text);

        public static string FromUtf8(this byte[] bytes) => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// The encoding is looked up by name on every access; on .NET Core this code page must be
        /// registered through an encoding provider first, or the lookup throws.
        /// </summary>
        public static Encoding GlobalEncoding => Encoding.GetEncoding("Windows-1251");
    }
}
