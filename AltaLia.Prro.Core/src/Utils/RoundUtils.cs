/*
 * Rounds a decimal to two places with midpoints away from zero, so 2.345 becomes 2.35 and -2.345
 * becomes -2.35.
 */
using System;

namespace AltaLia.Prro.Core.Utils
{
    public static class RoundUtils
    {
        public static decimal Round2(this decimal d)
        {
            return Math.Round(d, 2, MidpointRounding.AwayFromZero);
        }
    }
}
