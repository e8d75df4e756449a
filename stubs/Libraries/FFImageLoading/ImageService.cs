// Stand-in for FFImageLoading (Xamarin.FFImageLoading, .Transformations): ImageService reads an image from the app's
// assets (ApplicationBundle), its drawables (CompiledResource) or a stream, applies the transformations and sets it into
// the ImageViewAsync on the UI thread. The loading placeholder is shown first and stays when the image can't be read.
// Bitmaps of the Android stand-in hold their bytes; nothing is decoded to pixels, so DownSample and FadeAnimation change nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        public TaskParameter LoadFileFromApplicationBundle(string filepath) => new TaskParameter(ImageSource.ApplicationBundle, filepath, null);

        public TaskParameter LoadStream(Func<CancellationToken, Task<Stream>> stream) => new TaskParameter(ImageSource.Stream, null, stream);
    }
}

namespace FFImageLoading.Work
{
    public enum ImageSource { Filepath, Url, ApplicationBundle, CompiledResource, Stream }

    public interface ITransformation
    {
        Bitmap Transform(Bitmap source);
    }

    public class TaskParameter
    {
        readonly ImageSource source;
        readonly string path;
        readonly Func<CancellationToken, Task<Stream>> stream;
        readonly List<ITransformation> transformations = new List<ITransformation>();
        string placeholderPath;
        ImageSource placeholderSource;

        internal TaskParameter(ImageSource source, string path, Func<CancellationToken, Task<Stream>> stream)
        {
            this.source = source;
            this.path = path;
            this.stream = stream;
        }

        public TaskParameter LoadingPlaceholder(string path, ImageSource source = ImageSource.Filepath)
        {
            placeholderPath = path;
            placeholderSource = source;
            return this;
        }

        public TaskParameter DownSample(int width = 0, int height = 0) => this;

        public TaskParameter Transform(ITransformation transformation)
        {
            transformations.Add(transformation);
            return this;
        }

        public TaskParameter FadeAnimation(bool enabled) => this;

        public void Into(ImageViewAsync imageView)
        {
            // Placeholder and image are both read on the calling thread with no cache, before
            // anything is posted; FFImageLoading loads on worker threads and keeps decoded images
            // in memory and disk caches.
            var placeholder = placeholderPath != null ? Load(placeholderSource, placeholderPath, null) : null;
            var image = Load(source, path, stream);
            if (image != null)
                foreach (var transformation in transformations)
                    image = transformation.Transform(image);
            imageView.Post(() =>
            {
                if (placeholder != null)
                    imageView.SetImageBitmap(placeholder);
                if (image != null)
                    imageView.SetImageBitmap(image);
            });
        }

        static Bitmap Load(ImageSource source, string path, Func<CancellationToken, Task<Stream>> stream)
        {
            try
            {
                var context = Application.Context;
                switch (source)
                {
                    case ImageSource.Stream:
                        using (var s = stream(CancellationToken.None).Result)
                            return BitmapFactory.DecodeStream(s);
                    case ImageSource.ApplicationBundle:
                        using (var s = context.Assets.Open(path))
                            return BitmapFactory.DecodeStream(s);
                    case ImageSource.CompiledResource:
                        var id = context.Resources.GetIdentifier(System.IO.Path.GetFileNameWithoutExtension(path), "drawable", context.PackageName);
                        return id != 0 ? BitmapFactory.DecodeResource(context.Resources, id) : null;
                    default:
                        // Filepath and Url both land here, so a Url is opened as a local file
                        // path, not downloaded as FFImageLoading does.
                        return BitmapFactory.DecodeFile(path);
                }
            }
            catch (Exception e)
            {
                Log.Debug("FFImageLoading", "Image not loaded: " + e.Message);
                return null;
            }
        }
    }
}

namespace FFImageLoading.Views
{
    public class ImageViewAsync : Android.Widget.ImageView
    {
        public ImageViewAsync(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>Named by an alias in the app and never used.</summary>
    public class CircleTransformation
    {
    }

    public class RotateTransformation : ITransformation
    {
        readonly double degrees;

        public RotateTransformation(double degrees) { this.degrees = degrees; }

        public Bitmap Transform(Bitmap source)
        {
            if (degrees % 360 == 0)
                return source;
            var matrix = new Matrix();
            matrix.PostRotate((float)degrees);
            return Bitmap.CreateBitmap(source, 0, 0, source.Width, source.Height, matrix, true);
        }
    }
}
