// Stand-in for UK.CO.Senab.Photoview (the Xamarin binding of PhotoView): PhotoViewAttacher takes the touches of an
// ImageView to zoom and pan it. The host sends taps only, never pinches or drags, so the image stays at scale 1 where
// the layout put it and the matrix never changes; touches are taken and passed to OnTouch.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace UK.CO.Senab.Photoview
{
    public class PhotoViewAttacher : Java.Lang.Object, View.IOnTouchListener
    {
        public PhotoViewAttacher(ImageView imageView)
        {
            ImageView = imageView;
            imageView.SetOnTouchListener(this);
        }

        public ImageView ImageView { get; }

        public float Scale => 1f;

        public float MaximumScale { get; set; } = 3f;

        public void SetOnMatrixChangeListener(IOnMatrixChangedListener listener) { }

        public virtual bool OnTouch(View v, MotionEvent e) => true;

        public interface IOnMatrixChangedListener : IJavaObject
        {
            void OnMatrixChanged(RectF rect);
        }
    }

    public class PhotoView : ImageView
    {
        readonly PhotoViewAttacher attacher;

        public PhotoView(Context context, IAttributeSet attrs) : base(context, attrs) { attacher = new PhotoViewAttacher(this); }
    }
}
