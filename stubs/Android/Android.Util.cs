// Stand-in for the Android platform: Android.Util (log lines go to standard error).
using System;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            var line = "D/" + tag + ": " + msg;
            Console.Error.WriteLine(line);
            return line.Length;
        }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
    }
}
