/*
 * Bitmap helpers. One picks a power-of-two downsampling factor for decoding; the others capture a
 * view's drawing cache as a bitmap, either returned directly or written as a JPEG to external
 * storage. Capture failures are swallowed: one method returns null, the other returns an error
 * text instead of a path.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using System;
using System.IO;

namespace ixdaNix.Utils
{
    public class ImageHelper
    {
        /// <summary>
        /// Reads OutWidth and OutHeight, which a bounds-only decode fills. Example: for a 4000x3000
        /// image and a 1000x1000 target, the halves are 2000 and 1500. With a factor of 1 both
        /// exceed 1000, so it doubles to 2. Then 750 is not above 1000, so the loop stops and 2 is
        /// returned.
        /// </summary>
        public static int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
        {
            // Raw height and width of image
            float height = options.OutHeight;
            float width = options.OutWidth;
            double inSampleSize = 1D;

            // An image already within both limits returns 1, which means no downsampling.
            if (height > reqHeight || width > reqWidth)
            {
                int halfHeight = (int)(height / 2);
                int halfWidth = (int)(width / 2);

                // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                // height and width larger than the requested height and width.
                while ((halfHeight / inSampleSize) > reqHeight
                        && (halfWidth / inSampleSize) > reqWidth)
                {
                    inSampleSize *= 2;
                }
            }

            // The factor only ever doubles from 1, so the result is always a power of two.
            return (int)inSampleSize;
        }

        public static Bitmap GetViewAsBitmap(View view)
        {
            DateTime appStart = DateTime.Now;
            try
            {
                view.DrawingCacheEnabled = true;
                var bitmap = Bitmap.CreateBitmap(view.DrawingCache);
                view.DrawingCacheEnabled = false;

                return bitmap;
            }
            catch (Exception e)
            {
                // Any failure while capturing yields null instead of an exception.
                return null;
            }
        }


        public static string SaveViewAsImage(View view)
        {
            DateTime appStart = DateTime.Now;
            try
            {
                string filepath = Android.OS.Environment.ExternalStorageDirectory.Path + "/";
                view.DrawingCacheEnabled = true;
                var bitmap = Bitmap.CreateBitmap(view.DrawingCache);
                view.DrawingCacheEnabled = false;
                // The file is named by the capture time in yyyy-MM-dd_HH-mm-ss format, so two
                // saves within the same second go to the same file, and FileMode.Create overwrites
                // it.
                var output = System.IO.Path.Combine(filepath, appStart.ToString("yyyy-MM-dd_HH-mm-ss") + ".jpg");
                var stream = new FileStream(output, FileMode.Create);
                // A quality of 100 is the highest JPEG quality setting.
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, stream);
                stream.Close();

                return output;
            }
            catch (Exception e)
            {
                // On failure the return value is this message rather than a file path.
                return "ERROR: Could not save view to disk";
            }
        }
    }
}
