/*
 * Reads device facts for layout and per-vendor handling: a tablet check from physical screen size,
 * the manufacturer mapped to a small enum, and the raw device name.
 */
using System;
using Android.Content;
using Android.Util;
using Java.Lang;

namespace ixdaNix.Utils
{
    public class GeneralUtils
    {
        public enum DeviceManufacturer
        {
            Unknown,Samsung,OnePlus,Sony,Huawei
        }
        public static bool IsTablet(Android.App.Activity activity)
        {
            DisplayMetrics metrics = new DisplayMetrics();
            // Obtaining display metrics for an Activity
            activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

            // When xdpi = ydpi = 160, it means 1pixel = 1dp
            // We calculate physical screen size using this ratio

            float yInches = metrics.HeightPixels / metrics.Ydpi;

            float xInches = metrics.WidthPixels / metrics.Xdpi;

            // Inches per axis are pixels over dots per inch, e.g. 1080/420 and 1920/420 give about
            // 2.57 and 4.57, a diagonal near 5.2, which is below 6.5 and so not a tablet.
            double diagonalInches = System.Math.Sqrt((xInches * xInches) + (yInches * yInches));

            return diagonalInches >= 6.5;
        }

        public static DeviceManufacturer Manufacturer
        {
            get
            {
                // The manufacturer is lowercased and compared exactly, so only these four names
                // match and any other string, including variants, maps to Unknown.
                string Manufacturer = Android.OS.Build.Manufacturer.ToLower();
                if (Manufacturer.Equals("samsung"))
                {
                    return DeviceManufacturer.Samsung;
                }
                else if (Manufacturer.Equals("oneplus"))
                {
                    return DeviceManufacturer.OnePlus;
                }
                else if (Manufacturer.Equals("sony"))
                {
                    return DeviceManufacturer.Sony;
                }
                else if (Manufacturer.Equals("huawei"))
                {
                    return DeviceManufacturer.Huawei;
                }
                else
                {
                    return DeviceManufacturer.Unknown;
                }
            }
        }

        public static string Device
        {
            get
            {
                return Android.OS.Build.Device;
            }
        }
    }
}
