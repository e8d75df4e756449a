using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Pdf;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AppLibrary;
using UK.CO.Senab.Photoview;
using SharedModel;
using Bitmap = Android.Graphics.Bitmap;
using Color = Android.Graphics.Color;
using Drawable = Android.Graphics.Drawables.Drawable;
using ImageView = Android.Widget.ImageView;
using Matrix = Android.Graphics.Matrix;
using Point = System.Drawing.Point;

namespace ixdaNix.Widgets
{
    public class CustomPhotoView : ImageView, PhotoViewAttacher.IOnMatrixChangedListener
    {
        /// <summary>
        /// Receives the distinct Ids of markings with a pin near the tap.
        /// </summary>
        public event Action<List<int>> OnMarkerTouch;

        /// <summary>
        /// Attacher used to make the photoview zoomable
        /// you can call methods on the attacher which will
        /// be passed to this instance
        /// </summary>
        private CustomPhotoViewAttacher attacher;
        /// <summary>
        /// The coordinates to be drawn in x and y points
        /// </summary>
        private List<MarkingData> coordinates;

        private MarkingData currentMarkings;

        /// <summary>
        /// When cleaned, no drawing is done
        /// </summary>
        private bool clean;

        /// <summary>
        /// The point to draw a highlighted marker to notify the user. This will be the point on the screen
        /// considered to be close to the tap of the finger. This reflects the x and y coordinates of the tap on the screen
        /// not relative to the photo size. So scaling is done in order to make this ratio correct.
        /// </summary>
        private Android.Graphics.Point closeTo;

        /// <summary>
        /// The bounds of the image drawn. Essentialy showing us when we are reaching the end of the photo
        /// Useful for making conversions
        /// </summary>
        private float left;
        private float right;
        private float top;
        private float bottom;

        /// <summary>
        /// Whether to draw the lines or not
        /// </summary>
        private bool drawLines;
        /// <summary>
        /// Size of the bitmap
        /// </summary>
        private int width;
        private int height;
        /// <summary>
        /// Scale device based between the controll size and photo size
        /// </summary>
        private float scale;

        /// <summary>
        /// Size of the marker
        /// </summary>
        private float markerSize;

        /// <summary>
        /// We use this width to calculate the actual screen marker size optimized for all screen sizes.
        /// </summary>
        private const float MARKER_SIZE_IN_DP = 16f;

        /// <summary>
        /// Size of the drawn line connecting points
        /// </summary>
        private float lineWidth;

        /// <summary>
        /// We use this width to calculate the actual screen line size optimized for all screen sizes.
        /// </summary>
        private const float LINE_WIDTH_IN_DP = 1f;
        /// <summary>
        /// The size of the letter text in the marker
        /// </summary>
        private float textSize;
        /// <summary>
        /// We use this width to calculate the actual screen text size optimized for all screen sizes.
        /// </summary>
        private const float TEXT_SIZE_IN_DP = 17f;
        /// <summary>
        /// A distance we have to accept when calculting if the user tapped on the same spot in order to 
        /// connect that spot.
        /// </summary>
        private const float DISTANCE_BETWEEN_POINTS_IN_DP = 50f;
        /// <summary>
        /// Color of the marker
        /// </summary>
        private Color markerColor;

        /// <summary>
        /// Paint used for lines and text
        /// </summary>
        private Paint strokePaint;
        private Paint textPaint;
        private Bitmap bitmap;

        private BitmapRegionDecoder regionDecoder;

        BitmapFactory.Options options;
        private int newWidth;
        private int newHeight;
        private PdfRenderer renderer;
        private PdfRenderer.Page page;

        private float ScaleToJpeg = 1;

        public Android.Graphics.Point JpegSize
        {
            set
            {
                if (value.X != 0)
                    ScaleToJpeg = width / (float)value.X;

            }
        }

        /// <summary>
        /// When the user taps the tap needs to be pretty close to the point in order to connect it.
        /// This value is used for this check. It is calculated based on the DISTANCE_BETWEEN_POINTS_IN_DP width
        /// and the current zoom and photo scale.
        /// </summary>
        private float DistanceBetweenPoints => Resources.DisplayMetrics.Density * DISTANCE_BETWEEN_POINTS_IN_DP / attacher.Scale * scale;

        /// <summary>
        /// Determines if the device is landscape or portrait
        /// </summary>
        public bool InLandscape { get; set; }

        /// <summary>
        /// These are the coordinates of the markings on the pdf that match the coordinates
        /// that we are getting from android. We need to scale the ones we are receiving from the android
        /// to this in the setter
        /// </summary>
        public List<MarkingData> Coordinates
        {
            get
            {
                var result = new List<MarkingData>();

                foreach (var markings in coordinates)
                {
                    List<Point> list = new List<Point>();
                    foreach (var p in markings.Points)
                        list.Add(new Point((int)(p.X / ScaleToJpeg), (int)(p.Y / ScaleToJpeg)));

                    // Only Points is carried over. Id, Color, Letter and DrawLines keep their
                    // defaults on the returned copies.
                    var m = new MarkingData();
                    m.Points = list;

                    result.Add(m);
                }

                return result;
            }
            set
            {
                for (int i = 0; i < value.Count; i++)
                {
                    var list = new List<Point>();
                    foreach (var p in value[i].Points)
                        list.Add(new Point((int)(p.X * ScaleToJpeg), (int)(p.Y * ScaleToJpeg)));

                    // Replaces Points on the caller's own MarkingData objects with the scaled
                    // copies. Only the outer list is copied.
                    value[i].Points = list;
                }

                coordinates = value.ToList();
                Invalidate();
            }
        }

        public List<Point> CurrentCoordinates
        {
            get
            {
                var list = new List<Point>();
                foreach (var p in currentMarkings.Points)
                    list.Add(new Point((int)(p.X / ScaleToJpeg), (int)(p.Y / ScaleToJpeg)));

                return list;
            }
            set
            {
                var list = new List<Point>();
                foreach (var p in value)
                    list.Add(new Point((int)(p.X * ScaleToJpeg), (int)(p.Y * ScaleToJpeg)));

                currentMarkings.Points = list;
            }
        }

        public MarkingData CurrentMarkingData
        {
            get { return currentMarkings; }
            set { currentMarkings = value; }
        }
        /// <summary>
        /// Whether to draw the lines or not
        /// </summary>
        public bool DrawLines
        {
            get { return drawLines; }
            set
            {
                drawLines = value;
                // Writes onto the current MarkingData object. Assigning CurrentMarkingData later
                // does not carry this value over.
                currentMarkings.DrawLines = value;
                Invalidate();
            }
        }

        /// <summary>
		/// Size of the marker
		/// </summary>
		public float MarkerSize
        {
            // Takes a size in dp and stores it in screen pixels.
            set { markerSize = value * Resources.DisplayMetrics.Density; }
        }

        /// <summary>
        /// Size of the drawn line connecting points
        /// </summary>
        public float LineWidth
        {
            // Takes a width in dp and stores it in screen pixels.
            set { lineWidth = value * Resources.DisplayMetrics.Density; }
        }

        /// <summary>
        /// Color of the marker
        /// </summary>
        public Color MarkerColor
        {
            set { markerColor = value; }
        }

        public bool CanPlaceMarkers { get; set; }

        #region Public methods
        public void ReloadCoordinates()
        {
            var currentCoords =
                new List<Point>(currentMarkings.Points);
            currentMarkings.Color = System.Drawing.Color.Red;
        }

        public CustomPhotoView(Context context, IAttributeSet attrs) :
            base(context, attrs)
        {
            attacher = new CustomPhotoViewAttacher(this);
            attacher.SetOnMatrixChangeListener(this);
            //This makes it so that the user can't zoom so much that he will lose track of where the markings are
            attacher.MaximumScale = attacher.MaximumScale * 10;
            coordinates = new List<MarkingData>();
            currentMarkings = new MarkingData { Color = System.Drawing.Color.Red, Points = new List<Point>() };
            markerSize = (Resources.DisplayMetrics.Density) * MARKER_SIZE_IN_DP;
            lineWidth = Resources.DisplayMetrics.Density * LINE_WIDTH_IN_DP;
            textSize = Resources.DisplayMetrics.Density * TEXT_SIZE_IN_DP;
            markerColor = Color.Red;
            attacher.OnTap += OnTap;
            attacher.OnReleasedFinger += OnReleasedFinger;
            strokePaint = new Paint { Color = Color.Black };
            strokePaint.SetStyle(Paint.Style.Stroke);
            strokePaint.StrokeWidth = Resources.DisplayMetrics.Density;
            strokePaint.StrokeJoin = Paint.Join.Round;
            strokePaint.StrokeCap = Paint.Cap.Round;
            textPaint = new Paint { Color = Color.Black };
            textPaint.StrokeWidth = Resources.DisplayMetrics.Density;
            textPaint.StrokeJoin = Paint.Join.Round;
            textPaint.StrokeCap = Paint.Cap.Round;
            textPaint.TextSize = textSize;
            textPaint.SetTypeface(Typeface.DefaultBold);
            textPaint.SetStyle(Paint.Style.Fill);
            Background = new ColorDrawable(Color.White);
        }

        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];
            int bytesRead;
            // Copies in 8 KB blocks until Read returns 0. Neither stream is flushed or rewound.
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        public byte[] RawImageData { set 
            {
            }
        }

        public override void SetImageBitmap(Bitmap bm)
        {
            base.SetImageBitmap(bm);

            // A null bitmap keeps the previous size and scale.
            if (bm != null)
            {
                width = bm.Width;
                height = bm.Height;
                scale = width / (float)attacher.ImageView.Width;
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return base.OnTouchEvent(e);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if (bitmap != null)
                canvas.DrawBitmap(bitmap, ImageMatrix, new Paint { Color = Color.White });
            else
                base.OnDraw(canvas);

            // ToScreenPoint divides by scale, which is 0 until a bitmap is set. Skipping here also
            // covers a view that has not been laid out yet.
            if (clean || width == 0 || Width == 0)
                return;

            if (coordinates != null)
            {
                foreach (var markings in coordinates)
                {
                    var color = markings.Color.HasValue ? markings.Color.Value.ToAndroidColor() : markerColor;

                    for (int i = 1; i < markings.Points.Count; i++)
                    {
                        if (markings.DrawLines)
                            DrawConnection(canvas, markings.Points[i - 1], markings.Points[i], color);
                    }

                    // Pins are drawn after all lines so they sit on top of the connections.
                    foreach (var p in markings.Points)
                        DrawMarker(canvas, ToScreenPoint(p), color, markings.Letter);
                }
            }

            // Saved markings fall back to markerColor, but the in-progress marking falls back to
            // gray. Its lines follow the drawLines field, not its own DrawLines flag.
            var currentColor = currentMarkings.Color.HasValue ? currentMarkings.Color.Value.ToAndroidColor() : Color.Gray;

            for (int i = 1; i < currentMarkings.Points.Count; i++)
            {
                if (drawLines)
                    DrawConnection(canvas, currentMarkings.Points[i - 1], currentMarkings.Points[i], currentColor);
            }

            foreach (var p in currentMarkings.Points)
                DrawMarker(canvas, ToScreenPoint(p), currentColor, "");
        }

        public void OnReleasedFinger()
        {
            // The old bitmap is recycled before the new render, so it must not be drawn again
            // after this point.
            if (page == null) return;
            bitmap.Recycle();
            Bitmap bitmap2 = Bitmap.CreateBitmap(page.Width, page.Height, Bitmap.Config.Argb4444);
            Point offset = new Point((int)(-left / attacher.Scale), (int)(-top / attacher.Scale));

            int startX, startY;

            // Clamping keeps the render rect from starting before the page edge when the image
            // edge is on screen.
            startX = Math.Max(0, offset.X);
            startY = Math.Max(0, offset.Y);

            int endX = startX + (int)(width / attacher.Scale);
            int endY = startY + (int)(height / attacher.Scale);

            page.Render(bitmap2, new Rect(startX, startY, endX, endY), ImageMatrix, PdfRenderMode.ForPrint);
            bitmap = bitmap2;
            Invalidate();
        }

        public void OnTap(float x, float y)
        {
            Point point;

            // Maps a screen tap to bitmap pixels: subtract the displayed image's origin, undo the
            // zoom, then apply the bitmap-to-view scale. For example, a 2000 px bitmap in a 1000
            // px view gives scale 2; at zoom 2 with left -100, a tap at x 300 gives (300 + 100) /
            // 2 * 2 = 400.
            point = new Point((int)((x - left) / attacher.Scale * scale), (int)((y - top) / attacher.Scale * scale));

            // Taps outside the image bounds are ignored in both modes.
            if (point.X >= 0 && point.X <= width && point.Y >= 0 && point.Y <= height)
            {
                if (CanPlaceMarkers)
                {
                    closeTo = null;

                    // This is a per-axis box check, not a circle. The first stored point inside
                    // the box wins, and the tap snaps onto its exact coordinates so a shape can be
                    // closed on an earlier pin.
                    foreach (var p in currentMarkings.Points)
                        if (Math.Abs(p.X - point.X) < DistanceBetweenPoints && Math.Abs(p.Y - point.Y) < DistanceBetweenPoints)
                        {
                            closeTo = new Android.Graphics.Point(p.X, p.Y);
                            break;
                        }

                    if (closeTo == null)
                    {
                        currentMarkings.Points.Add(point);
                    }
                    else
                    {
                        //these are the same points as last one
                        if (!(closeTo.X == currentMarkings.Points[currentMarkings.Points.Count - 1].X && closeTo.Y == currentMarkings.Points[currentMarkings.Points.Count - 1].Y))
                            currentMarkings.Points.Add(new Point(closeTo.X, closeTo.Y));
                    }

                    Invalidate();
                }
                else
                {
                    List<int> list = new List<int>();
                    foreach (MarkingData data in coordinates)
                        foreach (Point marker in data.Points)
                            if (PointIsWithinCircle(markerSize / attacher.Scale * 7, marker.X, marker.Y - markerSize / attacher.Scale * 5, point.X, point.Y) && !list.Contains(data.Id))
                                list.Add(data.Id);

                    // Raised only when at least one marking was hit.
                    if (list.Count > 0 && OnMarkerTouch != null)
                        OnMarkerTouch(list);
                }
            }
        }

        public static bool PointIsWithinCircle(double circleRadius, double circleCenterPointX, double circleCenterPointY, double pointToCheckX, double pointToCheckY)
        {
            // Compares squared distances, so no square root is needed. A point exactly on the edge
            // counts as outside.
            return Math.Pow(pointToCheckX - circleCenterPointX, 2) + Math.Pow(pointToCheckY - circleCenterPointY, 2) < Math.Pow(circleRadius, 2);
        }


        public void OnMatrixChanged(RectF rect)
        {
            // The displayed image rect in screen pixels. OnTap and ToScreenPoint use left and top
            // as the image origin.
            left = rect.Left;
            right = rect.Right;
            top = rect.Top;
            bottom = rect.Bottom;

            if (attacher.ImageView.Height != 0)
            {
                // The view width can change after layout, so scale is recomputed on every matrix
                // change.
                scale = width / (float)attacher.ImageView.Width;
            }
        }

        public void Undo()
        {
            // Does nothing when there are no points.
            if (currentMarkings.Points.Count != 0)
            {
                currentMarkings.Points.RemoveAt(currentMarkings.Points.Count - 1);
                Invalidate();
            }
        }

        public void CleanUp()
        {
            // A null bitmap leaves width and height unchanged. The clean flag is what stops
            // markers from being drawn.
            SetImageBitmap(null);
            clean = true;
            Invalidate();
            // Only the tap handler is detached here. OnReleasedFinger stays subscribed.
            attacher.OnTap -= OnTap;
        }
        #endregion

        /// <summary>
        /// Converts a point on the photo to a point on the screen
        /// </summary>
        private Android.Graphics.Point ToScreenPoint(Point point)
        {
            // Inverse of the mapping in OnTap. For example, bitmap x 400 at zoom 2 and scale 2
            // with left -100 gives 400 * 2 / 2 - 100 = 300. The int casts truncate, so a round
            // trip can drift by a pixel.
            return new Android.Graphics.Point((int)(point.X * attacher.Scale / scale + left), (int)(point.Y * attacher.Scale / scale + top));
        }

        private void DrawConnection(Canvas canvas, Point from, Point to, Color color)
        {
            var start = ToScreenPoint(from);
            var end = ToScreenPoint(to);
            canvas.DrawLine(start.X, start.Y, end.X, end.Y, new Paint { Color = color, StrokeWidth = lineWidth, StrokeCap = Paint.Cap.Round });
        }

        private void DrawMarker(Canvas canvas, Android.Graphics.Point point, Android.Graphics.Color color, string letter = "")
        {
            // The marker head is centred 2.3 marker sizes above the point. The triangle below it
            // runs from the tip at the point up to 2 marker sizes.
            canvas.DrawCircle(point.X, point.Y - markerSize * 2.3f, markerSize, new Paint { Color = color });
            canvas.DrawCircle(point.X, point.Y - markerSize * 2.3f, markerSize, strokePaint);
            Android.Graphics.Path path = new Android.Graphics.Path();
            path.SetFillType(Android.Graphics.Path.FillType.EvenOdd);
            path.MoveTo(point.X, point.Y);
            path.LineTo(point.X - markerSize + 1, point.Y - markerSize * 2);
            path.LineTo(point.X + markerSize - 1, point.Y - markerSize * 2);
            path.Close();
            canvas.DrawPath(path, new Paint { Color = color });
            canvas.DrawLine(point.X, point.Y, point.X - markerSize, point.Y - markerSize * 2, strokePaint);
            canvas.DrawLine(point.X, point.Y, point.X + markerSize, point.Y - markerSize * 2, strokePaint);

            if (!string.IsNullOrWhiteSpace(letter))
            {
                canvas.DrawCircle(point.X, point.Y - markerSize * 2.3f, markerSize * 0.75f, new Paint { Color = Color.White });
                char[] letters = letter.ToCharArray();
                // Only the first character of the letter is drawn, over a white inner circle three
                // quarters of the head's size.
                canvas.DrawText(letters, 0, 1, point.X - textSize / 2.5f, point.Y - markerSize * 1.8f, textPaint);
            }
        }

    }
}
