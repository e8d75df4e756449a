/*
 * Reports the current UTC time as milliseconds elapsed since midnight 1 January 1970 UTC, the Unix
 * epoch.
 */
using System;

namespace ixdaNix.Activities
{
    static public class DateTimeExtensions
    {
        public static long CurrentTimeMillis()
        {
            // The cast drops fractional milliseconds, and UtcNow matters because DateTime
            // subtraction ignores Kind, so local time would add the zone offset.
            return (long) (DateTime.UtcNow - mJan1T1970).TotalMilliseconds;
        }

        // Based on the old Javascript convention
        // http://stackoverflow.com/questions/3024718/what-is-the-equivalent-of-javas-system-currenttimemillis-in-c
        // http://stackoverflow.com/questions/2883576/how-do-you-convert-epoch-time-in-c
        private static readonly DateTime mJan1T1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
