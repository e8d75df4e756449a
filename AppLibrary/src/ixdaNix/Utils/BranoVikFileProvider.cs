/*
 * Subclasses the support library FileProvider without adding or overriding any behavior.
 */
using System.IO;
using Android.Content;
using Android.Net;
using Android.Util;
using Android.Webkit;
using Java.IO;
using Android.Support.V4.Content;
using File = Java.IO.File;

namespace ixdaNix.Utils
{
    public class BranoVikFileProvider : FileProvider
    {

    }
}
