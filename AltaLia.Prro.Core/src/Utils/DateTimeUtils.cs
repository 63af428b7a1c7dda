/*
 * Calendar helpers that trim a DateTime to day or month bounds and split a range into per-month
 * intervals. Each bound is rebuilt from the date parts, so the time of day is dropped and Kind
 * becomes Unspecified; end bounds stop at 23:59:59.999.
 */
using System.Collections.Generic;
using System;

namespace AltaLia.Prro.Core.Utils
{
    public static class DateTimeUtils
    {
        public static IEnumerable<Tuple<DateTime, DateTime>> GetEndOfMonthIntervals(this DateTime from, DateTime to)
        {
            DateTime currentFrom = from.StartOfDay();
            DateTime currentTo = currentFrom.EndOfMonth();

            // Month-aligned pieces are yielded lazily. A range from mid-month to the tenth of the
            // month two months later gives three pieces: the start day to that month's end, the
            // whole middle month, and the first to the tenth. A range ending within its first
            // month gives a single pair.
            while (currentTo < to.EndOfDay())
            {
                yield return Tuple.Create(currentFrom, currentTo);

                currentFrom = currentTo.AddDays(1).StartOfDay();
                currentTo = currentFrom.EndOfMonth();
            }

            yield return Tuple.Create(currentFrom, to.EndOfDay());
        }

        public static DateTime EndOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month), 23, 59, 59, 999);
        }

        public static DateTime StartOfMonth(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime StartOfDay(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day);
        }

        public static DateTime EndOfDay(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
        }
    }
}
