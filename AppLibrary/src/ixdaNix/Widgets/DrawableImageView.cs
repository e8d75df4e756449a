/*
 * Shows a zoomable, pannable photo and lets the user drop marker icons on it by tapping. OrigImg
 * must be assigned before DrawBitmap: the DrawBitmap setter copies OrigImg into that mutable
 * bitmap and re-runs Initialize, which reads OrigImg's size and registers the touch listener.
 * Markers are kept in image pixel coordinates, and Draw paints them, plus any CreatedCoordinates
 * in green, onto mCanvas without clearing it, so callers repaint OrigImg first. OnDraw shows
 * mDrawBitmap through mMatrix, which SetFrame fits to the view and ZoomTo, panning and Cutting
 * adjust. OnTouchEvent handles pinch, pan and double-tap zoom, while OnTouch adds a marker on a
 * plain tap.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using ixdaNix.Activities;
using SharedModel;
namespace ixdaNix.Widgets
{
    /// <summary>
    /// Implements IOnTouchListener so it can register itself; Initialize does so only when OrigImg
    /// is already set.
    /// </summary>
    public class DrawableImageView : ImageView, View.IOnTouchListener
    {
        /// <summary>
        /// Set when a Down or Move reaching OnTouch has more than one pointer. While it is set,
        /// taps add no markers, and the next single-pointer Up that is not a pan clears it.
        /// </summary>
        private bool hasMultiplePointers;
        private Bitmap marker;
        private Paint markerPaint;
        private Paint extraMarkerPaint;
        /// <summary>
        /// Set by a pan step of more than 1 pixel in OnTouchEvent and consumed by the next Up in
        /// OnTouch, which then adds no marker.
        /// </summary>
        bool hasPanned;
        bool mDrawLines;
        int touchedX;
        int touchedY;
        Point closeTo;
        bool mDisableDrawing;
        private float mDrawRadius = 30;
        public event Action<float> OnZoom;
        public bool DrawLines
        {
            get { return mDrawLines; }
            set
            {
                // Repaints OrigImg over the canvas to erase the old markers and lines, then
                // redraws them with or without connecting lines. If OrigImg is null, the old
                // drawing is not erased first.
                mDrawLines = value; if (OrigImg != null) { mCanvas.DrawBitmap(OrigImg, 0, 0, null); }
                Draw();
                Invalidate();
            }
        }
        public bool DisableDrawing
        {
            get { return mDisableDrawing; }
            set { mDisableDrawing = value; }
        }
        public Bitmap OrigImg { get; set; }
        Canvas mCanvas;
        Bitmap mDrawBitmap;
       
        Paint mPaint;
        Color mColor;
        List<System.Drawing.Point> coordinates;
        /// <summary>
        /// Extra marker groups that Draw paints in green alongside the user's coordinates; each
        /// MarkingData supplies its own Points and DrawLines.
        /// </summary>
        public List<MarkingData> createdCoordinates;
        Point mDrawingPoint;
        public Bitmap DrawBitmap
        {
            get { return mDrawBitmap; }
            set
            {
                // A null value is ignored, so the previous bitmap and canvas stay in place. A
                // non-null value needs OrigImg already set, because OrigImg is drawn onto the new
                // canvas. Initialize then replaces coordinates with an empty list, which drops any
                // existing markers.
                if (value != null)
                {
                    mCanvas = new Canvas();
                    mDrawBitmap = value;
                    mCanvas.SetBitmap(mDrawBitmap);
                    mCanvas.DrawBitmap(OrigImg, 0, 0, new Paint(PaintFlags.FilterBitmap | PaintFlags.AntiAlias) { AntiAlias = true, FilterBitmap = true });
                    Initialize();
                    Invalidate();
                }
            }
        }
        public float DrawRadius
        {
            get { return mDrawRadius; }
            set { mDrawRadius = value; }
        }
        public Color PaintColor
        {
            get { return mColor; }
            set { mColor = value; mPaint.Color = mColor; }
        }
        public List<System.Drawing.Point> Coordinates
        {
            get { return coordinates; }
            // Only invalidates; the new markers reach mDrawBitmap at the next Draw call.
            set { coordinates = value; Invalidate(); }
        }
        public List<MarkingData> CreatedCoordinates
        {
            get { return createdCoordinates; }
            set { createdCoordinates = value; Invalidate(); }
        }
        Point mPoint;
        public Point DrawPoint
        {
            get { return mPoint; }
            private set { mPoint = value; }
        }

        public DrawableImageView(Context context) :
            this(context, null)
        {

        }
        /// <summary>
        /// Initialize runs here before OrigImg can be set, so the intrinsic size and touch listener
        /// are set only when DrawBitmap later calls Initialize again.
        /// </summary>
        public DrawableImageView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        Matrix mMatrix;
        RectF orignalRect;
        int mWidth;
        int mHeight;
        int mIntrinsicWidth;
        int mIntrinsicHeight;
        float mScale;
        float mMinScale;
        /// <summary>
        /// Upper zoom limit as a matrix scale factor; the lower limit, mMinScale, is the fitted
        /// scale from SetFrame.
        /// </summary>
        readonly float mMaxScale = 3;
        long mLastTime;
        bool mIsDoubleTap;
        /// <summary>
        /// Milliseconds allowed between two downs for them to count as a double tap.
        /// </summary>
        readonly int mDoubleTapSecond = 400;
        int mDoubleTapX;
        int mDoubleTapY;
        readonly float mStokeWidth = 5f;
        /// <summary>
        /// Shared 3x3 buffer that every GetValue call refills.
        /// </summary>
        readonly float[] mMatrixValues = new float[9];
        float mPrevDistance;
        bool mIsScaling;
        int mPrevMoveX;
        int mPrevMoveY;
        /// <summary>
        /// Called from the constructor and from the DrawBitmap setter, so each call resets the
        /// paints, the marker icon, mMatrix and the coordinates list.
        /// </summary>
        public void Initialize()
        {
            // Uses a hardware layer from API 11 on, where SetLayerType exists.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 11)
                SetLayerType(LayerType.Hardware, null);
            coordinates = new List<System.Drawing.Point>();
            var bitmap = BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.video_flag);
            // The marker icon is drawn at half the resource's decoded size.
            marker = Bitmap.CreateScaledBitmap(bitmap, bitmap.Width / 2, bitmap.Height / 2, false);
            markerPaint = new Paint();
            markerPaint.Color = Color.Red;
            markerPaint.StrokeWidth = 3f;
            markerPaint.AntiAlias = true;
            markerPaint.FilterBitmap = true;
            hasPanned = false;

            extraMarkerPaint = new Paint();
            extraMarkerPaint.Color = Color.Green;
            extraMarkerPaint.StrokeWidth = 3f;
            extraMarkerPaint.AntiAlias = true;
            extraMarkerPaint.FilterBitmap = true;
            // SrcIn turns every opaque icon pixel green, so markers drawn with extraMarkerPaint
            // appear as solid green shapes. For bitmaps, markerPaint's red is used only by the
            // connecting lines.
            extraMarkerPaint.SetColorFilter(
            new PorterDuffColorFilter(Color.Green, PorterDuff.Mode.SrcIn));



            // The Matrix scale type makes ImageView draw through ImageMatrix, which this class
            // keeps assigned from mMatrix.
            SetScaleType(ScaleType.Matrix);
            mMatrix = ImageMatrix;
            mColor = Color.Red;
            mPaint = new Paint();
            mPaint.Color = mColor;
            mPaint.SetStyle(Paint.Style.Stroke);
            mPaint.StrokeWidth = mStokeWidth;
            if (OrigImg != null)
            {
                mIntrinsicWidth = OrigImg.Width;
                mIntrinsicHeight = OrigImg.Height;
                SetOnTouchListener(this);
            }
        }
        /// <summary>
        /// After the base draws the ImageView's own bitmap, mDrawBitmap is drawn on top through the
        /// same mMatrix. Nothing extra is drawn while OrigImg is null, and exceptions are logged
        /// and swallowed.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                base.OnDraw(canvas);
                if (OrigImg != null)
                {
                    canvas.DrawBitmap(mDrawBitmap, mMatrix, new Paint(PaintFlags.FilterBitmap | PaintFlags.AntiAlias) { AntiAlias = true, FilterBitmap = true });

                }
            }
            catch (Exception ex) 
            {
                Console.WriteLine($"Exception: {ex.Message}"); 
            }
        }
        /// <summary>
        /// Drops the most recent marker, if any, then repaints OrigImg and the remaining markers.
        /// </summary>
        public void Undo()
        {
            if (coordinates.Count != 0)
                coordinates.RemoveAt(coordinates.Count - 1);



            if (OrigImg != null) { mCanvas.DrawBitmap(OrigImg, 0, 0, null); }

            Draw();
            Invalidate();
        }
        /// <summary>
        /// Decodes into a mutable bitmap (InMutable) so mCanvas can draw on it, then shows it.
        /// OrigImg must be set first, because the DrawBitmap setter draws it. On any exception,
        /// including a null img, the method forces a garbage collection and returns false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SetImageByte(byte[] img)
        {

            BitmapFactory.Options options = new BitmapFactory.Options();
            options.InPurgeable = true;
            options.InMutable = true;
            try
            {



                DrawBitmap = await BitmapFactory.DecodeByteArrayAsync(img, 0, img.Length, options);

                SetImageBitmap(DrawBitmap);

                return true;
            }
            catch
            {
                System.GC.Collect();
                return false;
            }
        }
        /// <summary>
        /// Recycles both bitmaps. Assigning null to DrawBitmap does nothing, so mDrawBitmap still
        /// refers to the recycled bitmap. Any exception, such as DrawBitmap or OrigImg already
        /// being null, is swallowed and stops the remaining steps.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                DrawBitmap.Recycle();
                DrawBitmap = null;
                OrigImg.Recycle();
                OrigImg = null;
            }
            catch
            {

            }
        }
        /// <summary>
        /// Each layout resets the zoom. The image is scaled to fit by the tighter of width and
        /// height, that scale becomes mMinScale, and Cutting centers the result. E.g. a 4000x3000
        /// image in a 1080x1920 view: 1080/4000 = 0.27, and 0.27*3000 = 810 fits in 1920, so the
        /// scale stays 0.27 and Cutting puts the image's top at (1920-810)/2 = 555.
        /// </summary>
        protected override bool SetFrame(int l, int t, int r, int b)
        {
            mWidth = r - l;
            mHeight = b - t;
            System.Console.WriteLine(string.Format("Width: {0}, Height {1}", mWidth, mHeight));
            mMatrix.Reset();
            mScale = (float)mWidth / (float)mIntrinsicWidth;
            int dx = 0;
            int dy = 0;
            if (mScale * mIntrinsicHeight > mHeight)
            {
                mScale = (float)mHeight / (float)mIntrinsicHeight;
                mMatrix.PostScale(mScale, mScale);
                dx = (r - mWidth) / 2;
                dy = 0;
            }
            else
            {
                mMatrix.PostScale(mScale, mScale);
                dy = (b - mHeight) / 2;
                dx = 0;
            }

            mMatrix.PostTranslate(dx, dy);
            ImageMatrix = mMatrix;

            mMinScale = mScale;
            // A factor of 1 is applied to a matrix that already has mScale in it, so the fitted
            // scale is kept.
            ZoomTo(1f, mWidth / 2, mHeight / 2);
            Cutting();
            Draw();
            Invalidate();

            return base.SetFrame(l, t, r, b);
        }

        /// <summary>
        /// Reads one entry of the matrix's 3x3 values. GetScale reads only the X scale, which
        /// equals the Y scale because every PostScale here is uniform.
        /// </summary>
        protected float GetValue(Matrix matrix, int whichValue)
        {
            matrix.GetValues(mMatrixValues);
            return mMatrixValues[whichValue];
        }
        protected float GetScale()
        {
            return GetValue(mMatrix, Matrix.MscaleX);
        }
        protected float GetTranslateX()
        {
            return GetValue(mMatrix, Matrix.MtransX);
        }
        protected float GetTranslateY()
        {
            return GetValue(mMatrix, Matrix.MtransY);
        }
        /// <summary>
        /// Works as a toggle. If the current scale is more than 0.1 above mMinScale, the view zooms
        /// back to the fitted scale; otherwise it zooms to mMaxScale. The factor passed is the
        /// target divided by the current scale, e.g. about 11.1 when going from 0.27 to 3.
        /// </summary>
        protected void MaxZoomTo(int x, int y)
        {
            if (mMinScale != GetScale() && (GetScale() - mMinScale) > 0.1f)
            {
                float scale = mMinScale / GetScale();
                ZoomTo(scale, x, y);
            }
            else
            {
                float scale = mMaxScale / GetScale();
                ZoomTo(scale, x, y);
            }
        }
        /// <summary>
        /// OnZoom receives the requested factor before the limits are checked, so it also fires for
        /// refused zooms. A factor that would go below mMinScale is refused, as is a factor of at
        /// least 1 that would exceed mMaxScale. The translations then scale about the view center
        /// and move the screen point (x, y) to the center; for x = mWidth/2 there is no extra
        /// horizontal shift.
        /// </summary>
        public void ZoomTo(float scale, int x, int y)
        {
            OnZoom?.Invoke(scale);
            if (GetScale() * scale < mMinScale)
            {
                return;
            }

            if (scale >= 1 && GetScale() * scale > mMaxScale)
            {
                return;
            }
            mMatrix.PostScale(scale, scale);
            mMatrix.PostTranslate(-(mWidth * scale - mWidth) / 2, -(mHeight * scale - mHeight) / 2);
            mMatrix.PostTranslate(-(x - (mWidth / 2)) * scale, 0);
            mMatrix.PostTranslate(0, -(y - (mHeight / 2)) * scale);
            ImageMatrix = mMatrix;
            Draw();
            Invalidate();
        }

        /// <summary>
        /// Clamps the translation so a zoomed image leaves no gap at any edge, then centers the
        /// image on any axis where it is smaller than the view. E.g. an image 2000 pixels wide in a
        /// 1080 view with translateX = -1000 exceeds the limit of -(2000-1080) = -920, so it moves
        /// right by 80.
        /// </summary>
        public void Cutting()
        {
            int width = (int)(mIntrinsicWidth * GetScale());
            int height = (int)(mIntrinsicHeight * GetScale());

            if (GetTranslateX() < -(width - mWidth))
            {
                mMatrix.PostTranslate(-(GetTranslateX() + width - mWidth), 0);
            }
            if (GetTranslateX() > 0)
            {
                mMatrix.PostTranslate(-GetTranslateX(), 0);
            }
            if (GetTranslateY() < -(height - mHeight))
            {
                mMatrix.PostTranslate(0, -(GetTranslateY() + height - mHeight));
            }
            if (GetTranslateY() > 0)
            {
                mMatrix.PostTranslate(0, -GetTranslateY());
            }
            if (width < mWidth)
            {
                mMatrix.PostTranslate((mWidth - width) / 2, 0);
            }
            if (height < mHeight)
            {
                mMatrix.PostTranslate(0, (mHeight - height) / 2);
            }
            ImageMatrix = mMatrix;
        }

        private float Distance(float x0, float x1, float y0, float y1)
        {
            float x = x0 - x1;
            float y = y0 - y1;
            return (float)Math.Sqrt(x * x + y * y);
        }

        /// <summary>
        /// Length of the view's diagonal, used to normalize changes in finger distance during a
        /// pinch.
        /// </summary>
        private float DispDistance()
        {
            return (float)Math.Sqrt(mWidth * mWidth + mHeight * mHeight);
        }

        /// <summary>
        /// Returns true for every event, so all events of a gesture keep arriving here.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            int pointerCount = e.PointerCount;

            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                case MotionEventActions.Pointer2Down:
                    {
                        // Two or more pointers start a pinch from the current finger distance; a
                        // single pointer is checked for a double tap instead.
                        if (pointerCount >= 2)
                        {
                            float distance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
                            mPrevDistance = distance;
                            mIsScaling = true;
                        }
                        else
                        {



                            // A second down within 400 ms of the previous one and less than 30
                            // pixels away (horizontal plus vertical distance) counts as a double
                            // tap.
                            if (DateTimeExtensions.CurrentTimeMillis() <= (mLastTime + mDoubleTapSecond) && 30 > Math.Abs(mPrevMoveX - e.GetX()) + Math.Abs(mPrevMoveY - e.GetY()))
                            {
                                mIsDoubleTap = true;
                                mDoubleTapX = (int)e.GetX();
                                mDoubleTapY = (int)e.GetY();
                                // The first tap of the double tap placed a marker; it is taken back.
                                if (coordinates.Count > 0)
                                    coordinates.RemoveAt(coordinates.Count - 1);
                            }

                            mLastTime = DateTimeExtensions.CurrentTimeMillis();
                            mPrevMoveX = (int)e.GetX();
                            mPrevMoveY = (int)e.GetY();
                        }
                    }
                    break;
                case MotionEventActions.Move:
                    {
                        // A movement of 10 pixels or less on both axes from the last recorded
                        // point is not treated as a pan or pinch.
                        if (Math.Abs(e.GetX() - mPrevMoveX) > 10 || Math.Abs(e.GetY() - mPrevMoveY) > 10)
                        {
                            if (pointerCount >= 2 && mIsScaling)
                            {
                                float distance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
                                // The factor grows with the change in finger distance relative to
                                // the diagonal and is then squared. E.g. on a 1080x1920 view
                                // (diagonal about 2203), fingers spreading 110 pixels give 1.05,
                                // squared to about 1.10.
                                float scale = (distance - mPrevDistance) / DispDistance();
                                mPrevDistance = distance;
                                scale += 1;
                                scale = scale * scale;
                                ZoomTo(scale, mWidth / 2, mHeight / 2);
                                Cutting();
                            }
                            else if (!mIsScaling)
                            {
                                // The pan is the finger's movement since the last point, in view
                                // pixels, applied after the existing transform; Cutting then stops
                                // it at the image edges.
                                int moveX = mPrevMoveX - (int)e.GetX();
                                int moveY = mPrevMoveY - (int)e.GetY();
                                mPrevMoveX = (int)e.GetX();
                                mPrevMoveY = (int)e.GetY();

                                mMatrix.PostTranslate(-moveX, -moveY);
                                Cutting();
                                Draw();
                                Invalidate();
                                if (Math.Abs(moveX) > 1 || Math.Abs(moveY) > 1)
                                    hasPanned = true;
                            }
                        }
                        else
                        {
                            // The small move is passed to OnTouch relabelled as Down, where, with
                            // drawing enabled, it can only set the multi-pointer flag.
                            e.Action = MotionEventActions.Down;
                            OnTouch(null, e);

                        }
                    }
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                case MotionEventActions.Pointer2Up:
                    {
                        // Only the last finger's Up ends the pinch. A double tap zooms only if
                        // this Up lands within 30 pixels of where the second down did.
                        if (pointerCount <= 1)
                        {
                            mIsScaling = false;
                            if (mIsDoubleTap)
                            {
                                if (30 > Math.Abs(mDoubleTapX - e.GetX()) + Math.Abs(mDoubleTapY - e.GetY()))
                                {
                                    MaxZoomTo(mDoubleTapX, mDoubleTapY);
                                    Cutting();
                                    if (OrigImg != null) { mCanvas.DrawBitmap(OrigImg, 0, 0, null); }
                                    Draw();
                                    Invalidate();
                                }
                            }
                        }
                        mIsDoubleTap = false;
                    }
                    break;
                case MotionEventActions.Outside:
                    {
                    }
                    break;
                case MotionEventActions.Cancel:
                    {
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// Adds a marker when a single-pointer Up ends a tap that was not a pan, a multi-pointer
        /// gesture or a double tap. With DisableDrawing set, it only forwards the event to the base
        /// handler.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            if (DisableDrawing)
                return base.OnTouchEvent(e);


            switch (e.Action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.Move:

                    if (e.PointerCount > 1)
                        hasMultiplePointers = true;

                    break;
                case MotionEventActions.Up:

                    if (hasPanned)
                        hasPanned = false;
                    else
                    {
                        if (!hasMultiplePointers && !mIsDoubleTap)
                        {

                            if (e.PointerCount == 1)
                            {
                                var inversedMatrix = new Matrix();
                                // The screen point is mapped back through the inverse of mMatrix,
                                // so markers are stored in image pixels and stay on the same spot
                                // when the image is zoomed or panned.
                                mMatrix.Invert(inversedMatrix);
                                float[] realLoaction = { e.GetX(), e.GetY() };
                                inversedMatrix.MapPoints(realLoaction);
                                touchedX = (int)realLoaction[0];
                                touchedY = (int)realLoaction[1];
                                closeTo = null;


                                if (OrigImg != null) { mCanvas.DrawBitmap(OrigImg, 0, 0, null); }
                                // A tap within 30 image pixels of an existing marker on both axes
                                // adds a copy of that marker's point instead of the tapped point.
                                // E.g. with a marker at (100, 200), a tap mapped to (120, 215)
                                // adds another (100, 200); the first close marker in list order
                                // wins.
                                foreach (System.Drawing.Point p in coordinates)
                                {
                                    if (Math.Abs(p.X - touchedX) < 30 && Math.Abs(p.Y - touchedY) < 30)
                                    {
                                        closeTo = new Point() { X = p.X, Y = p.Y };
                                        break;
                                    }
                                }
                                if (closeTo == null)
                                {
                                    coordinates.Add(new System.Drawing.Point() { X = touchedX, Y = touchedY });
                                }
                                else
                                {
                                    coordinates.Add(new System.Drawing.Point() { X = closeTo.X, Y = closeTo.Y });
                                }
                                mPaint.StrokeWidth = mStokeWidth / mScale;

                                Draw();
                                Invalidate();
                            }
                        }
                        else if (e.PointerCount == 1)
                        {
                            hasMultiplePointers = false;
                        }
                    }
                    break;
            }
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Paints onto mCanvas, so the markers are stored in mDrawBitmap until the canvas is
        /// repainted with OrigImg. When mDrawLines is set, lines join consecutive points in list
        /// order.
        /// </summary>
        internal void Draw()
        {

            for (int i = 0; i < coordinates.Count; i++)
            {
                if (i != 0 && mDrawLines)
                    mCanvas.DrawLine(coordinates[i - 1].X, coordinates[i - 1].Y, coordinates[i].X, coordinates[i].Y, markerPaint);

                // The offsets put the icon's bottom center on the point, e.g. a 40x60 icon at
                // (100, 200) is drawn from (80, 140).
                mCanvas.DrawBitmap(marker, coordinates[i].X - marker.Width / 2, coordinates[i].Y - marker.Height, markerPaint);
            }
            if (CreatedCoordinates != null)
            {
                foreach (var ob in CreatedCoordinates)
                {
                    for (int i = 0; i < ob.Points.Count; i++)
                    {
                        if (i != 0 && ob.DrawLines)
                            mCanvas.DrawLine(ob.Points[i - 1].X, ob.Points[i - 1].Y, ob.Points[i].X, ob.Points[i].Y, extraMarkerPaint);

                        mCanvas.DrawBitmap(marker, ob.Points[i].X - marker.Width / 2, ob.Points[i].Y - marker.Height, extraMarkerPaint);
                    }
                }
            }
        }
    }

}
