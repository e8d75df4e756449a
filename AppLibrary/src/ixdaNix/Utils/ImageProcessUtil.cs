/*
 * Runs two background queues of documentation images: one rotates each image by its Rotation
 * value, the other recompresses it, both as JPEG at quality 80. The enqueue methods create their
 * queue on first use, add the image and start a drain loop if that queue's running flag is clear.
 * The loop dequeues and awaits one image at a time until the queue is empty, then clears the flag.
 * Each step decodes the file at TempImagePath as RGB565, puts the JPEG bytes in Content, saves
 * through DocumentationManager, drops Content and deletes the temp file.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;
using Android.Graphics;
using System.IO;

namespace ixdaNix.Utils
{
    using Task = System.Threading.Tasks.Task;
    public class ImageProcessUtil
    {
        /// <summary>
        /// The running flags keep one drain loop per queue; an image enqueued while a loop runs is
        /// picked up by that loop.
        /// </summary>
        private static bool _rotationIsRunning = false;
        private static ConcurrentQueue<DocumentationImage> _imageRotationQueue;

        private static bool _compressionIsRunning = false;
        private static ConcurrentQueue<DocumentationImage> _compressionQueue;

        public static void EnqueueImageForRotation(DocumentationImage image)
        {
            if (_imageRotationQueue == null)
                _imageRotationQueue = new ConcurrentQueue<DocumentationImage>();

            _imageRotationQueue.Enqueue(image);

            if (!_rotationIsRunning)
                StartRotationQueue();
        }

        public static void EnqueueImageForCompression(DocumentationImage image)
        {
            if (_compressionQueue == null)
                _compressionQueue = new ConcurrentQueue<DocumentationImage>();

            _compressionQueue.Enqueue(image);

            if (!_compressionIsRunning)
                StartCompressionQueue();
        }

        private static async void StartRotationQueue()
        {
            _rotationIsRunning = true;

            while (_imageRotationQueue.Count > 0)
            {
                DocumentationImage image = null;
                // A failed TryDequeue leaves image null, which the next check skips.
                _imageRotationQueue.TryDequeue(out image);

                if (image != null)
                {
                    try
                    {
                        await Rotate(image);
                    }
                    catch (Exception)
                    {
                        // An image that cannot be processed is skipped so the rest of the queue still runs.
                    }
                }
            }

            _rotationIsRunning = false;
        }

        private static async void StartCompressionQueue()
        {
            _compressionIsRunning = true;

            while (_compressionQueue.Count > 0)
            {
                DocumentationImage image = null;
                _compressionQueue.TryDequeue(out image);

                if (image != null)
                {
                    try
                    {
                        await Compress(image);
                    }
                    catch (Exception)
                    {
                        // An image that cannot be processed is skipped so the rest of the queue still runs.
                    }
                }
            }

            _compressionIsRunning = false;
        }

        private static async Task Rotate(DocumentationImage image)
        {
            // Decoding, rotating and compressing run on a pool thread through Task.Run.
            await Task.Run(async () =>
            {
                string path = image.TempImagePath;

                var opts = new BitmapFactory.Options
                {
                    InPremultiplied = false,
                    InPreferredConfig = Bitmap.Config.Rgb565
                };
                using (var bitmap = await BitmapFactory.DecodeFileAsync(path, opts))
                {
                    Matrix matrix = new Matrix();
                    // Rotation is applied in degrees and reset to 0 before saving, so the saved
                    // record carries already rotated pixels and no pending turn.
                    matrix.PreRotate(image.Rotation);

                    using (var rotatedImg = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            await rotatedImg.CompressAsync(Bitmap.CompressFormat.Jpeg, 80, ms);
                            image.Content = ms.ToArray();
                            image.Rotation = 0;

                            // The second argument is false here and true in Compress; its effect
                            // is decided inside DocumentationManager.
                            await DocumentationManager.Current.UpdateImageWithRotation(image, false);

                            // Content is cleared after saving so the JPEG bytes are not kept on
                            // the queued object.
                            image.Content = null;
                        }
                    }
                }

                // The temp file is removed only after a successful save; an exception before this
                // leaves it on disk while the queue moves on.
                File.Delete(image.TempImagePath);
                image = null;
            });
        }

        private static async Task Compress(DocumentationImage image)
        {
            await Task.Run(async () =>
            {
                string path = image.TempImagePath;

                var opts = new BitmapFactory.Options
                {
                    InPremultiplied = false,
                    InPreferredConfig = Bitmap.Config.Rgb565
                };
                using (var bitmap = await BitmapFactory.DecodeFileAsync(path, opts))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // No matrix here: the decoded bitmap is re-encoded as is, and Rotation
                        // keeps its value.
                        await bitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, 80, ms);
                        image.Content = ms.ToArray();

                        await DocumentationManager.Current.UpdateImageWithRotation(image, true);

                        image.Content = null;
                    }
                }

                File.Delete(image.TempImagePath);
                image = null;
            });
        }
    }
}
