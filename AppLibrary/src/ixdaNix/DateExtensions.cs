/*
 * Converts DateTime values to milliseconds since the Unix epoch and rounds them to fixed intervals
 * by tick arithmetic, keeping the input's Kind.
 */
using System;

namespace ixdaNix
{
    public static class DateExtensions
    {
        /// <summary>
        /// Unix epoch as UTC. Subtracting it from a DateTime compares ticks and ignores Kind, so
        /// local times are converted to UTC before subtracting.
        /// </summary>
        private static readonly System.DateTime mJan1T1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        public static long CurrentTimeMillis()
        {
            return (long)(System.DateTime.UtcNow - mJan1T1970).TotalMilliseconds;
        }

        /// <summary>
        /// Local times are converted first; Utc and Unspecified values are used as they are, so an
        /// Unspecified value is read as UTC.
        /// </summary>
        public static long CurrentTimeMillis(this System.DateTime date)
        {
            return (long)((date.Kind == System.DateTimeKind.Local ? date.ToUniversalTime() : date) - mJan1T1970).TotalMilliseconds;
        }

        public static DateTime RoundUp(this DateTime dt, TimeSpan d)
        {
            // The outer modulo returns an aligned time unchanged. With d = 15 min, 10:07 gives
            // (15-7)%15 = 8 min and so 10:15, while 10:15 gives (15-0)%15 = 0.
            var delta = (d.Ticks - (dt.Ticks % d.Ticks)) % d.Ticks;
            return new DateTime(dt.Ticks + delta, dt.Kind);
        }

        public static DateTime RoundDown(this DateTime dt, TimeSpan d)
        {
            var delta = dt.Ticks % d.Ticks;
            return new DateTime(dt.Ticks - delta, dt.Kind);
        }

        public static DateTime RoundToNearest(this DateTime dt, TimeSpan d)
        {
            var delta = dt.Ticks % d.Ticks;

            // The test is strictly greater, so an exact midpoint rounds down: 10:07:30 with a
            // 15-minute span has a delta equal to half and gives 10:00.
            bool roundUp = delta > d.Ticks / 2;

            if (!roundUp)
                return dt.RoundDown(d);

            return dt.RoundUp(d);
        }

        public static DateTime RoundToNearest(this DateTime dt, int interval)
        {
            // interval is in minutes.
            var span = TimeSpan.FromMinutes(interval);
            return dt.RoundToNearest(span);
        }
    }
}
