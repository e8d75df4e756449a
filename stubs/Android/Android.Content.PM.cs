// Stand-in for the Android platform: Android.Content.PM. Every permission is granted; one viewer app (the host) takes any
// intent that names an action; the version comes from the app's AndroidManifest.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.App;

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, Locale = 0x4, ScreenSize = 0x400 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, ReverseLandscape = 8 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string Name { get; internal set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; internal set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        /// <summary>
        /// Any package name gets the version from the app's manifest, or 1.0 and 1 when there is
        /// none. packageName only echoes back, flags are ignored and NameNotFoundException is never
        /// thrown, while Android throws it for a package that is not installed.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Path.Combine(Application.AppDirectory, "AndroidManifest.xml");
            var root = File.Exists(manifest) ? XDocument.Load(manifest).Root : new XElement("manifest");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = (string)root.Attribute(android + "versionName") ?? "1.0",
                VersionCode = (int?)root.Attribute(android + "versionCode") ?? 1,
            };
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.Action == null ? new List<ResolveInfo>() : new List<ResolveInfo> { new ResolveInfo { ActivityInfo = new ActivityInfo { PackageName = "host.viewer", Name = "host.viewer.Viewer" } } };

    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string Camera = "android.permission.CAMERA";
            public const string Nfc = "android.permission.NFC";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string RecordAudio = "android.permission.RECORD_AUDIO";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
            public const int Content = 16908290;
            public const int Title = 16908310;
            public const int Message = 16908299;
            public const int List = 16908298;
            public const int Text1 = 16908308;
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleDropDownItem1Line = 17367050;
            public const int SelectDialogItem = 17367057;
        }
    }
}
