/*
 * Turns a picked or captured image into a size-capped, upright JPEG byte array and can store it as
 * documentation media. LoadAndResizeBitmap reads the image bounds first and derives a target size
 * from the ImageMaxSize preference and a subsample factor. It then decodes at that factor, reads
 * the EXIF orientation and capture time, rotates the bitmap to match and compresses it. The stored
 * record uses the current documentation header and the capture time when one was found.
 * LoadAndResizeMultipleBitmaps runs these steps one image at a time, and GetOrientation and
 * GetRealPathFromURI look up MediaStore columns for an image.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Provider;
using ixdaNix.Activities;
using Math = System.Math;
using File = Java.IO.File;
using Uri = Android.Net.Uri;

namespace ixdaNix.Utils
{
    public class ImageHandling
    {
        /// <summary>
        /// EXIF orientation codes handled here are mapped to clockwise rotations in
        /// LoadAndResizeBitmap; 306 is the EXIF DateTime tag number.
        /// </summary>
        private const int ORIENTATION_NORMAL = 1;
        private const int ORIENTATION_180 = 3;
        private const int ORIENTATION_270 = 8;
        private const int ORIENTATION_90 = 6;
        private const int TAG_TYPE_DATETIME = 306;

        /// <summary>
        /// Looks up the MediaStore orientation column for the row whose _data path equals the URI
        /// path, and returns -1 unless exactly one row matches.
        /// </summary>
        private static int GetOrientation(Context context, Uri photoUri)
        {
            ICursor cursor = context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, new[] { "orientation" }, "_data=?", new[] { photoUri.Path.Replace("file:///", "") }, null);

            if (cursor.Count != 1)
            {
                cursor.Close();
                return -1;
            }

            cursor.MoveToFirst();
            int orientation = cursor.GetInt(0);
            cursor.Close();
            cursor = null;

            return orientation;
        }

        /// <summary>
        /// Takes the part after the colon in the document id, e.g. "image:42" gives "42", and
        /// queries MediaStore for that row's file path; returns an empty string when no row is
        /// found.
        /// </summary>
        public static string GetRealPathFromURI(BaseActivity activity, Uri contentUri)
        {
            string docId = DocumentsContract.GetDocumentId(contentUri);
            string id = docId.Split(':')[1];
            string[] proj = { MediaStore.Images.Media.InterfaceConsts.Data };
            string whereClause = "_id=?";
            ICursor cursor = activity.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, proj, whereClause, new[] { id }, null);
            string result = "";
            int file_ColumnIndex = cursor.GetColumnIndex(proj[0]);

            if (cursor.MoveToFirst())
            {
                result = cursor.GetString(file_ColumnIndex);
            }

            cursor.Close();

            return result;
        }

#pragma warning disable 1998
        public static async Task<byte[]> LoadAndResizeBitmap(BaseActivity activity, Android.Net.Uri selectedImage, bool fromGallery, bool branovikCamera, bool save = true)
        {
            GC.Collect();
            DateTime? date = null;
            try
            {
                // The first pass decodes only the dimensions into options, so no pixel memory is
                // allocated.
                BitmapFactory.Options options = new BitmapFactory.Options { InJustDecodeBounds = true };
                int scale = 1;
                float width = 0, height = 0;

                using (var imageStream = activity.ContentResolver.OpenInputStream(selectedImage))
                {
                    await BitmapFactory.DecodeStreamAsync(imageStream, null, options);

                    int imageHeight = options.OutHeight;
                    int imageWidth = options.OutWidth;
                    // Cap for the longer side, 900 when the preference is unset.
                    int size = activity.SharedPreferences.GetInt("ImageMaxSize", 900);

                    // The longer side is scaled down to the cap keeping the aspect ratio, e.g.
                    // 3000x2000 with size 900 gives ratio 0.3 and 900x600; images already within
                    // the cap keep their size.
                    if (imageWidth > imageHeight)
                    {
                        if (imageWidth > size)
                        {
                            float ratio2 = (float)size / (float)imageWidth;
                            width = size;
                            height = (imageHeight * ratio2);
                        }
                        else
                        {
                            width = imageWidth;
                            height = imageHeight;
                        }
                    }
                    else if (imageHeight > size)
                    {
                        float ratio2 = (float)size / (float)imageHeight;
                        height = size;
                        width = (imageWidth * ratio2);
                    }
                    else
                    {
                        height = imageHeight;
                        width = imageWidth;
                    }

                    // ImageHelper turns the target size and the bounds held in options into the
                    // sample factor used by the second decode.
                    scale = ImageHelper.CalculateInSampleSize(options, (int)width, (int)height);
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] img = null;
                    // A second stream is opened because the bounds pass consumed the first one.
                    using (var imageStream = activity.ContentResolver.OpenInputStream(selectedImage))
                    {
                        options.InSampleSize = scale;
                        options.InJustDecodeBounds = false;
                        var bitmap = await BitmapFactory.DecodeStreamAsync(imageStream, null, options);
                        
                        try
                        {
                            var orientation = 0;
                            try
                            {
                                string date2 = "";
                                //Samsung and OnePlus and Sony use the Android ExifInterface
                                if (GeneralUtils.Manufacturer == GeneralUtils.DeviceManufacturer.Samsung || GeneralUtils.Device.Equals("OnePlus6", StringComparison.OrdinalIgnoreCase) || GeneralUtils.Manufacturer == GeneralUtils.DeviceManufacturer.Sony)
                                {
                                    // Camera images are opened by file path and default to
                                    // orientation 1; gallery images are opened by URI string, and
                                    // a missing orientation tag makes int.Parse throw, which the
                                    // catch below swallows, leaving orientation 0 and no date.
                                    if (!fromGallery)
                                    {
                                        ExifInterface exif = new ExifInterface(selectedImage.Path);
                                        orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, 1);
                                    }
                                    else
                                    {
                                        ExifInterface exif = new ExifInterface(selectedImage.ToString());
                                        orientation = int.Parse(exif.GetAttribute(ExifInterface.TagOrientation));
                                        date2 = exif.GetAttribute(ExifInterface.TagDatetime);
                                    }
                                }

                                else
                                {
                                    // Only the date is read here: the inner break stops at the
                                    // first tag 306 in a directory, but a later directory can
                                    // overwrite date2, and orientation stays 0 so these images are
                                    // not rotated.
                                    var mddir = MetadataExtractor.ImageMetadataReader.ReadMetadata(selectedImage.ToString());
                                    foreach (var d in mddir)
                                    {
                                        foreach (var tag in d.Tags)
                                        {
                                            if (tag.Type == TAG_TYPE_DATETIME)
                                            {
                                                date2 = tag.Description;
                                                break;
                                            }
                                        }
                                    }
                                }

                                DateTime dt;
                                // The EXIF date uses colons in its date part and is parsed
                                // exactly; an unparseable value leaves date null.
                                if (!string.IsNullOrWhiteSpace(date2) && DateTime.TryParseExact(date2, @"yyyy:MM:dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt))
                                    date = dt;
                            }
                            catch (Exception)
                            {
                            }

                            int rotate = 0;

                            // Codes outside the four handled ones, including 0 and -1, fall to the
                            // default and keep rotate at 0.
                            switch (orientation)
                            {
                                case ORIENTATION_NORMAL:
                                    rotate = 0;
                                    break;
                                case ORIENTATION_90:
                                    rotate = 90;
                                    break;
                                case ORIENTATION_180:
                                    rotate = 180;
                                    break;
                                case ORIENTATION_270:
                                    rotate = 270;
                                    break;
                                default:
                                    break;
                            }

                            var matrix = new Matrix();
                            matrix.PostRotate(rotate);

                            // The rotated copy is compressed at quality 100 into ms, and those
                            // bytes become the return value.
                            using (Bitmap bm = Bitmap.CreateBitmap(bitmap, 0, 0,
                                    bitmap.Width, bitmap.Height,
                                    matrix, true))
                            {
                                bm.Compress(Bitmap.CompressFormat.Jpeg, 100, ms);
                                img = ms.ToArray();
                                bm.Recycle();
                            }
                        }
                        finally
                        {
                            bitmap?.Dispose();
                        }

                        if (save)
                        {
                            // The media record is created on the UI thread with img and date
                            // captured by the lambda, and the method returns img without waiting
                            // for it.
                            activity.RunOnUiThread(() =>
                            {
                                var result = AppLibrary.Helper.Current.DocumentationMediaCreate(new AppLibrary.Model.DocumentationImage()
                                {
                                    Content = img,
                                    Extension = "jpg",
                                    Description = string.Empty,
                                    DocumentationHeaderId = AppLibrary.NewDesign.DocumentationModel.Current.CurrentDocId,
                                    Type = "image"
                                }, date);
                            });
                        }
                        return img;
                    }      

                }
            }
            catch (Exception e)
            {
                // Any failure shows an alert with the exception text, and the method then returns
                // null.
                activity.RunOnUiThread(() =>
                {
                    activity.ShowAlert("Fejl!", e.ToString() + " , " + e.StackTrace);
                });
            }
            finally
            {
                GC.Collect();
            }
            return null;
        }
#pragma warning restore 1998

#pragma warning disable 1998
        /// <summary>
        /// Images run in order, each awaited before the next and treated as gallery images; a
        /// failed one adds null, so the list has one entry per URI.
        /// </summary>
        public static async Task<List<byte[]>> LoadAndResizeMultipleBitmaps(BaseActivity activity, List<Uri> uris, bool save = true)
        {
            List<byte[]> bytes = new List<byte[]>();

            foreach (var uri in uris)
            {
                bytes.Add(await LoadAndResizeBitmap(activity, uri, true, false, save));
            }

            return bytes;
        }

#pragma warning restore 1998

    }
}
