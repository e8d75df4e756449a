using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using AppLibrary;
using Java.IO;
using System;
using File = Java.IO.File;
using Environment = Android.OS.Environment;

namespace ixdaNix.Utils
{
    public class Storage
    {
        public static Context context;
        public static string GetStoragePath(bool forCamera = false)
        {
            // Discards the out-of-space flag.
            return GetStoragePath(out bool x, forCamera);
        }

        public static string GetStoragePath(out bool outOfSpace, bool forCamera = false)
        {
            outOfSpace = false;
            var path = "";
            double sdAvailSize = 0.0;
            double availableInternal = 0.0;
            StatFs stat = new StatFs(Environment.DataDirectory.Path);
            double blockSize = stat.BlockSize;
            double availableBlocks = stat.AvailableBlocks;
            // Sizes are in MiB. For example, 262144 available blocks of 4096 bytes give 262144 ×
            // 4096 / 1048576 = 1024.
            availableInternal = availableBlocks * blockSize / 1048576;
            // When external storage isn't mounted, sdAvailSize stays 0, so internal space alone
            // decides.
            bool exsistingSDCard = Environment.MediaMounted.Equals(Android.OS.Environment.ExternalStorageState);
            if (exsistingSDCard)
            {
                stat = new StatFs(Environment.ExternalStorageDirectory.Path);
                blockSize = stat.BlockSize;
                availableBlocks = stat.AvailableBlocks;
                sdAvailSize = availableBlocks * blockSize / 1048576;
            }

            // outOfSpace is set only when both locations are at or below MIN_SPACE_REQUIRED. path
            // then stays empty and the result is "/branoVik/".
            if (availableInternal <= Constants.MIN_SPACE_REQUIRED && sdAvailSize <= Constants.MIN_SPACE_REQUIRED)
            {
                //Either MMC/External Storage is used
                //OR Internal Storage is used
                //but there is no space in the device.
                outOfSpace = true;
            }
            else
            {
                outOfSpace = false;
                // Enough external space wins, even when internal storage has more.
                if (sdAvailSize >= Constants.MIN_SPACE_REQUIRED_FOR_FORCED_INTERNAL_STORAGE)
                {
                    //Use external storage irrespective of the available space in the storage location.
                    path = forCamera? Environment.ExternalStorageDirectory.Path:  ContextCompat.GetExternalFilesDirs(App.GetAppContext(), null)[0].AbsolutePath;
                }
                else
                {
                    //MMC/SD Card if available space is greater than Internal Storage
                    //else Internal Storage
                    if (availableInternal >= sdAvailSize)
                    {
                        //Internal Storage
                        path = App.GetAppContext().FilesDir.AbsolutePath;
                    }
                    else
                    {
                        //MMC/SD
                        path = Environment.ExternalStorageDirectory.Path;
                    }
                }

                // Mkdir creates only the last level, so path itself must already exist.
                File dir = new File(path + "/branoVik");

                if (!dir.Exists())
                    dir.Mkdir();
            }

            // Always ends with a slash, so callers can append a file name.
            return path + "/branoVik/";

        }
    }
}
