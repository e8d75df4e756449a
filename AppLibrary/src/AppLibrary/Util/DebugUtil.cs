/*
 * StartTimer stores the current local time in one static field shared by all callers; PrintTime
 * reads the current local time.
 */
using System;

namespace AppLibrary.Util
{
    public class DebugUtil
    {
        private static DateTime start;

        public static void StartTimer()
        {
            start = DateTime.Now;
        }

        public static void PrintTime(string extraText = null)
        {
            DateTime current = DateTime.Now;
        }
    }
}
