// Stand-in for Xamarin.Controls.SignaturePad: SignaturePadView, a pad that takes a signature from the finger, with a
// background image, a signature line, a caption below it and a clear label. Its views are built in code; the strokes
// are the points of the touches it gets (the clear label, shown once there is a stroke, removes them). GetImage gives a
// bitmap of the signature's size (the whole pad, or only the strokes when cropping); the stand-in draws no pixels.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Xamarin.Controls
{
    public class SignaturePadView : RelativeLayout
    {
        readonly List<List<PointF>> strokes = new List<List<PointF>>();

        public SignaturePadView(Context context) : base(context)
        {
            BackgroundImageView = new ImageView(context);
            SignatureLine = new View(context);
            Caption = new TextView(context);
            ClearLabel = new TextView(context) { Text = "Clear", Visibility = ViewStates.Gone };
            ClearLabel.Click += (sender, e) =>
            {
                strokes.Clear();
                ClearLabel.Visibility = ViewStates.Gone;
            };
            AddView(BackgroundImageView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            AddView(SignatureLine, new LayoutParams(ViewGroup.LayoutParams.MatchParent, 1));
            AddView(Caption, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
            AddView(ClearLabel, new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
        }

        public float StrokeWidth { get; set; } = 2f;
        public Color StrokeColor { get; set; } = Color.Black;
        public Color BackgroundColor { get; set; } = Color.Transparent;
        public ImageView BackgroundImageView { get; }
        public View SignatureLine { get; }
        public TextView Caption { get; }
        public TextView ClearLabel { get; }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down || strokes.Count == 0)
                strokes.Add(new List<PointF>());
            strokes[strokes.Count - 1].Add(new PointF(e.GetX(), e.GetY()));
            ClearLabel.Visibility = ViewStates.Visible;
            return true;
        }

        public Bitmap GetImage(Color strokeColor, Color fillColor, bool shouldCrop, bool keepAspectRatio)
        {
            var points = strokes.SelectMany(s => s).ToList();
            if (!shouldCrop || points.Count == 0)
                return Bitmap.CreateBitmap(Math.Max(Width, 1), Math.Max(Height, 1), Bitmap.Config.Argb8888);
            return Bitmap.CreateBitmap((int)(points.Max(p => p.X) - points.Min(p => p.X) + StrokeWidth) + 1, (int)(points.Max(p => p.Y) - points.Min(p => p.Y) + StrokeWidth) + 1, Bitmap.Config.Argb8888);
        }
    }
}
