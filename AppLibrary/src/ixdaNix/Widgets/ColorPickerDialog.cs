/*
 * Provides two touch widgets: a dialog with a colour ring, and an image view that can be drawn on.
 * ColorPickerDialog builds its layout in OnCreate and hosts a ColorPickerView. It raises
 * ColorChanged with a colour when the picker's centre is tapped or its button is pressed, then
 * dismisses itself. FreehandImageView keeps an editable copy of the assigned bitmap. It maps
 * touches through the inverse of its display matrix, so strokes and circles land in bitmap pixels.
 * In Zoom mode it edits that matrix for pinch, pan and double-tap zoom. Strokes are only stored
 * once DrawBitmap has been assigned, because the drawing canvas is created there.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using ixdaNix.Activities;

using Exception = System.Exception;
using Math = System.Math;

namespace ixdaNix.Widgets
{
	public class ColorPickerDialog : Dialog
	{
		/// <summary>
		/// Raised with the chosen colour by PickerColorChanged or by the button, just before the
		/// dialog dismisses itself.
		/// </summary>
		public event Action<Color> ColorChanged;
		/// <summary>
		/// Static, so every instance shares it: OnCreate builds the picker from whatever value the
		/// most recent constructor stored.
		/// </summary>
		static Color _mInitialColor;
		ColorPickerView _mPicker;

		public ColorPickerDialog(Context context, Color initialColor) : base(context)
		{
			_mInitialColor = initialColor;
		}

		protected ColorPickerDialog (IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		
			// This constructor wraps an existing Java object and has no colour argument, so black
			// is stored as the starting colour.
			_mInitialColor = Color.Black;

		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			var layout = new LinearLayout(Context);
			var linLayoutparam = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			layout.LayoutParameters = linLayoutparam;
			layout.Orientation = Orientation.Vertical;

			// Converts 20 dp to pixels for the current screen density; the result is used as the
			// picker's margin on all four sides.
			int padding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 20, Context.Resources.DisplayMetrics);
			_mPicker = new ColorPickerView(Context, _mInitialColor);
			// The root layout holds this same params object, so these margins are set on it too;
			// the button below gets a fresh instance without margins.
			linLayoutparam.SetMargins(padding, padding, padding, padding);
			_mPicker.LayoutParameters = linLayoutparam;

			var btn = new Button(Context);
			linLayoutparam = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
			btn.LayoutParameters = linLayoutparam;
			btn.Text = "Anvend farve";
			
			layout.AddView(_mPicker);
			layout.AddView(btn);
			
			SetContentView (layout);
			
			SetTitle ("Vælg en farve");
			
			_mPicker.ColorChanged += PickerColorChanged;
			
			btn.Click += Click;

		}

		/// <summary>
		/// Runs when a press that began in the centre circle is released inside it; IsShowing
		/// prevents dismissing a dialog that is already closed.
		/// </summary>
		void PickerColorChanged(Color obj)
		{
			ColorChanged?.Invoke(obj);
			if (IsShowing)
				Dismiss ();
		}

		void Click(object sender, EventArgs e)
		{
			// Reads the centre circle's colour, which follows the last drag around the ring even
			// if the centre was never tapped.
			ColorChanged?.Invoke(_mPicker.Color);
			if (IsShowing)
				Dismiss();
		}

		/// <summary>
		/// Draws a 360-by-360-pixel ring whose colour sweeps through _mColors, with a filled centre
		/// circle that shows the current pick. Dragging anywhere outside the centre sets the colour
		/// from the angle around the centre; a press and release inside the centre raises
		/// ColorChanged.
		/// </summary>
		public class ColorPickerView : View
		{
			readonly Paint _mPaint;
			/// <summary>
			/// Fill paint for the centre circle; its colour is the picked colour, and OnDraw
			/// briefly switches it to stroke to draw the halo.
			/// </summary>
			Paint _mCenterPaint;
			readonly int[] _mColors;
			/// <summary>
			/// Set when a press starts inside the centre circle; while it is set, moves toggle the
			/// halo instead of changing the colour.
			/// </summary>
			bool _mTrackingCenter;
			/// <summary>
			/// Chooses the halo's alpha: 255 while the finger is still in the centre, 128 once it
			/// has left.
			/// </summary>
			bool _mHighlightCenter;
			public event Action<Color> ColorChanged;
			public Color Color
			{
				get => _mCenterPaint.Color;
				// Replaces the paint instead of recolouring it, so the style returns to the
				// default fill and the width to 5.
				set => _mCenterPaint = new Paint(PaintFlags.AntiAlias) { Color = value, StrokeWidth = 5 };
			}

			/// <summary>
			/// Centre of the view in pixels; OnMeasure makes the view twice these sizes, so the
			/// ring reaches the view edges.
			/// </summary>
			const int CenterX = 180;
			const int CenterY = 180;
			const int CenterRadius = 60;
			const float Pi = 3.1415926f;

			public ColorPickerView(Context c, Color color) : base(c)
			{

			    // Black at both ends, so the sweep closes without a seam; InterpColor reads this
			    // same array, so the picked colour matches the drawn ring.
			    _mColors = new[]{
					new Color(0, 0, 0).ToArgb(),
					new Color(255, 0, 0).ToArgb(),
					new Color(255, 0, 255).ToArgb(),
					new Color(0, 0, 255).ToArgb(),
					new Color(0, 255, 255).ToArgb(),
					new Color(0, 255, 0).ToArgb(),
					new Color(255, 255, 0).ToArgb(),
					new Color(255, 255, 255).ToArgb(),
					new Color(0, 0, 0).ToArgb()
				};
			
				// The gradient is centred at 0,0 because OnDraw translates the canvas to the view
				// centre before drawing.
				using (Shader s = new SweepGradient(0, 0, _mColors, null))
				{

					_mPaint = new Paint(PaintFlags.AntiAlias);
					_mPaint.SetShader(s);
					_mPaint.SetStyle(Paint.Style.Stroke);
					_mPaint.StrokeWidth = 60;
				}

				_mCenterPaint = new Paint(PaintFlags.AntiAlias) { Color = color, StrokeWidth = 5 };

			}

			protected override void OnDraw(Canvas canvas)
			{
				//translate everything to center
				var r = CenterX - (_mPaint.StrokeWidth * 0.5f);

				// The outer edge of the stroke sits at CenterX: with a width of 60, r is 150 and
				// the band covers radii 120 to 180.
				canvas.Translate(CenterX, CenterY);

				canvas.DrawOval(new RectF(-r, -r, r, r), _mPaint);

				canvas.DrawCircle(0, 0, CenterRadius, _mCenterPaint);

				if (_mTrackingCenter)
				{
					var c = _mCenterPaint.Color;
					_mCenterPaint.SetStyle(Paint.Style.Stroke);
					_mCenterPaint.Alpha = _mHighlightCenter ? 255 : 128;

					canvas.DrawCircle(0, 0, CenterRadius + _mCenterPaint.StrokeWidth, _mCenterPaint);

					_mCenterPaint.SetStyle(Paint.Style.Fill);
					// Restoring the colour also restores the alpha, which was changed for the
					// halo.
					_mCenterPaint.Color = c;
				}
			}

			protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
			{
				// Fixed pixel size, whatever measure specs the parent offers.
				SetMeasuredDimension(CenterX * 2, CenterY * 2);
			}

			private static int Ave(int s, int d, float p)
			{
				// Rounded linear blend from s to d; for example s 255, d 0, p 0.4 gives 255 +
				// round(-102) = 153.
				return (int)(s + System.Math.Round(p * (d - s)));
			}

			/// <summary>
			/// Maps unit to a colour by blending the two neighbouring entries channel by channel;
			/// values at or past 0 or 1 return the first or last entry.
			/// </summary>
			private static int InterpColor(System.Collections.Generic.IList<int> colors, float unit)
			{
				if (unit <= 0)
				{
					return colors[0];
				}

				if (unit >= 1)
				{
					return colors[colors.Count - 1];
				}

				// With nine colours, unit 0.3 gives p 2.4, so entries 2 and 3 (magenta and blue)
				// are blended with weight 0.4, giving red 153, green 0 and blue 255.
				float p = unit * (colors.Count - 1);
				int i = (int)p;
				p -= i;
          
				int c0 = colors[i];
				int c1 = colors[i + 1];
				int a = Ave(Color.GetAlphaComponent(c0), Color.GetAlphaComponent(c1), p);
				int r = Ave(Color.GetRedComponent(c0), Color.GetRedComponent(c1), p);
				int g = Ave(Color.GetGreenComponent(c0), Color.GetGreenComponent(c1), p);
				int b = Ave(Color.GetBlueComponent(c0), Color.GetBlueComponent(c1), p);
				    
				return Color.Argb(a, r, g, b);
			}

			public override bool OnTouchEvent(MotionEvent e)
			{
				float x = e.GetX() - CenterX;     
				float y = e.GetY() - CenterY;   
			    
				// Coordinates are relative to the view centre; the distance decides whether the
				// touch is on the centre circle.
				bool inCenter = System.Math.Sqrt(x * x + y * y) <= CenterRadius;

				switch (e.Action)
				{
				case MotionEventActions.Down:
					// A press outside the centre only clears tracking; the colour changes on the
					// moves that follow.
					_mTrackingCenter = inCenter;
					if (inCenter)
					{
						_mHighlightCenter = true;
						Invalidate();
					}
					break;
				case MotionEventActions.Move:
					if (_mTrackingCenter)
					{
						if (_mHighlightCenter != inCenter)
						{
							_mHighlightCenter = inCenter;
							Invalidate();
						}
					}
					else
					{
						// Atan2 returns -π to π with y pointing down, so angles grow clockwise
						// like the sweep, and adding 1 moves negative units into 0 to 1. A touch
						// straight below the centre gives π/2 and unit 0.25, which selects entry
						// 2.
						var angle = (float)System.Math.Atan2(y, x);
						var unit = angle / (2 * Pi);
						if (unit < 0)
						{
							unit += 1;
						}

						_mCenterPaint.Color = new Color(InterpColor(_mColors, unit));
						Invalidate();
					}
					break;
				case MotionEventActions.Up:
					if (_mTrackingCenter)
					{
						if (inCenter)
						{
							// Only a release still inside the centre commits; sliding out of the
							// circle before lifting cancels.
							ColorChanged?.Invoke(Color);
						}
						_mTrackingCenter = false;    // so we draw w/o halo
						Invalidate();
						GC.Collect();
					}
					break;
				}
				return true;
			}
		}
	}

	/// <summary>
	/// Free Hand Image View
	/// </summary>
	public class FreehandImageView : ImageView
	{
		/// <summary>
		/// Selects the handler OnTouchEvent uses; Initialize sets FreehandDraw.
		/// </summary>
		public enum Mode
		{
			Zoom,
			FreehandDraw,
			CircelDraw
		}



		#region Attributes 

		private Mode mMode;

		/// <summary>
		/// Canvas backed by mBitmap; strokes and circles are committed through it in bitmap pixel
		/// coordinates.
		/// </summary>
		private Canvas mCanvas;
		private Bitmap mOrigImg;
		private Bitmap mBitmap;
		private Color mColor;
		private readonly Paint mPaint = new Paint();
		private float mStrokeWidth = 5;
		private float mX, mY;
		private readonly Path mPath = new Path();

		/// <summary>
		/// After Initialize this is the ImageView's ImageMatrix; edits are pushed back by assigning
		/// ImageMatrix.
		/// </summary>
		private Matrix mMatrix;
		private int mWidth;
		private int mHeight;
		private int mIntrinsicWidth;
		private int mIntrinsicHeight;
		/// <summary>
		/// Fit-to-view scale from SetFrame; mMinScale keeps it as the zoom-out limit.
		/// </summary>
		private float mScale;
		private readonly float mMaxScale = 20;
		private float mMinScale;
		/// <summary>
		/// Longest gap between two single-finger presses that still counts as a double tap, in the
		/// unit of DateTimeExtensions.CurrentTimeMillis.
		/// </summary>
		private readonly int mDoubleTapSecond = 400;
		private long mLastTime;
		private bool mIsDoubleTap;
		private int mDoubleTapX, mDoubleTapY;

		/// <summary>
		/// Scratch buffer that every GetValue call overwrites.
		/// </summary>
		private readonly float[] mMatrixValues = new float[9]; 
		private float mPrevDistance;
		private bool mIsScaling;
		/// <summary>
		/// Smallest change on either axis, in bitmap pixels, before a move extends the stroke.
		/// </summary>
		private static readonly float TOUCH_TOLERANCE = 4f;

		/// <summary>
		/// Last single-finger position in view pixels; used for pan deltas, the move threshold and
		/// double-tap proximity.
		/// </summary>
		private int mPrevMoveX, mPrevMoveY;

		#endregion

		#region Defaults
		public Mode DrawMode
		{
			set => mMode = value;
			get => mMode;
		}

		/// <summary>
		/// ImageView drawableに設定するImageを指定する．
		/// </summary>
		/// <value>
		/// The draw bitmap.
		/// </value>
		public Bitmap DrawBitmap
		{
			set 
			{
				if (value != null)
				{
					mOrigImg = value;
					// Rgb565 has no alpha channel, so the editable copy is fully opaque.
					mBitmap = Bitmap.CreateBitmap (mOrigImg.Width, mOrigImg.Height, Bitmap.Config.Rgb565);
					var canvas = new Canvas ();
					canvas.SetBitmap (mBitmap);
					if (mOrigImg != null)
						canvas.DrawBitmap (mOrigImg, 0, 0, null);
					mCanvas = canvas;
					mCanvas.SetBitmap(mBitmap);

					mIntrinsicWidth = mBitmap.Width;
					mIntrinsicHeight = mBitmap.Height;
					
      
					// Reuses the bounds from the last SetFrame, so the fit and the matrix are
					// recomputed for the new bitmap's size.
					SetFrame(l, t, r, b);
					Invalidate();               
					// mOrigImg keeps an unmarked copy for Clear and Rotate; the passed bitmap is released.
					mOrigImg = mBitmap.Copy(mBitmap.GetConfig(), false);
					// The caller's bitmap is recycled here, so it must not be used after it is
					// assigned.
					value.Recycle();
				} else {
					try 
					{
						// Null clears both bitmaps; any failure, such as no bitmap having been
						// set, is ignored.
						mBitmap.Recycle ();
						mBitmap = null;

						mOrigImg.Recycle ();
						mOrigImg = null;
					} catch { }
				}
			}
			get { return mBitmap; }
		}

		/// <summary>
		/// 自由線を引くための色
		/// </summary>
		/// <value>
		/// The color of the paint.
		/// </value>
		public Color PaintColor
		{
			get => mColor;
			set
			{
				mColor = value;
				mPaint.Color = mColor;
			}
		}

		/// <summary>
		/// 自由線の太さを指定する
		/// </summary>
		/// <value>
		/// The width of the stroke.
		/// </value>
		public float StrokeWidth
		{
			get => mStrokeWidth;
			set
			{
				mStrokeWidth = value;
				mPaint.StrokeWidth = mStrokeWidth;
			}
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="FreehandImageView"/> class.
		/// </summary>
		/// <param name='context'>
		/// Context.
		/// </param>
		/// <param name='attrs'>
		/// Attrs.
		/// </param>
		public FreehandImageView (Context context, IAttributeSet attrs):
			base(context, attrs)
		{
			Initialize ();
		} 



		#region Initializer
		/// <summary>
		/// Initialize this instance.
		/// </summary>
		private void Initialize()
		{
			mPaint.AntiAlias = true;
			// Set through the property so that mColor and the paint stay in step.
			PaintColor = Color.Red;
			mPaint.SetStyle (Paint.Style.Stroke);
			mPaint.StrokeJoin = Paint.Join.Round;
			mPaint.StrokeWidth = mStrokeWidth;

			// With the Matrix scale type, the view draws through ImageMatrix, which SetFrame,
			// ZoomTo and Cutting update.
			SetScaleType (ScaleType.Matrix);
			mMatrix = ImageMatrix;
			mMode = Mode.FreehandDraw;
		}
		#endregion


		/// <summary>
		/// Rotate the specified degress.
		/// </summary>
		/// <param name='degress'>
		/// Degrees.
		/// </param>
		public void Rotate(int degress)
		{
			var rotation = new Matrix();
			rotation.PostRotate(degress);
			// Rotates the unmarked image, so strokes drawn so far are dropped; the setter then
			// refits the result and recycles the rotated bitmap after copying it.
			DrawBitmap = Bitmap.CreateBitmap(mOrigImg, 0, 0, mOrigImg.Width, mOrigImg.Height, rotation, true);
		}



		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
			try {
				mPath.Reset();
				// The current bitmap is recycled first; the setter then copies mOrigImg into a new
				// editable bitmap, takes a new unmarked copy and recycles the old one.
				DrawBitmap.Recycle();
				mCanvas.Dispose();
				DrawBitmap = mOrigImg;
				Invalidate();
			} catch {
				
			}
		}

		#region Event Overrides
		/// <summary>
		/// Ons the draw.
		/// </summary>
		/// <param name='canvas'>
		/// Canvas.
		/// </param>
		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);
			if(DrawBitmap != null)
				canvas.DrawBitmap(DrawBitmap, mMatrix, null);
		}

		/// <summary>
		/// Ons the touch event.
		/// </summary>
		/// <returns>
		/// The touch event.
		/// </returns>
		/// <param name='e'>
		/// E.
		/// </param>
		public override bool OnTouchEvent(MotionEvent e)
		{
			var result = false;

			switch(mMode)
			{
			case Mode.FreehandDraw:
				result = OnDrawEvent(e);
				break;
			case Mode.CircelDraw:
				result = OnCircelTouch(e);
				break;
			case Mode.Zoom:
				result = OnZoomTouch(e);
				break;
			}
			return result;
		}
        
        
		/// <summary>
		/// 丸の描き込みを行う
		/// </summary>
		/// <param name="e">MotionEventパラメータ。</param>
		public bool OnCircelTouch(MotionEvent e)
		{
			MotionEventActions actionMasked = e.Action;
			// Only a single-finger release draws, but every event returns true so that the release
			// is delivered.
			if (actionMasked == MotionEventActions.Up && e.PointerCount == 1)
			{
				// Inverting the display matrix turns the view-space touch into bitmap pixels, so
				// the circle lands on the same image spot at any zoom.
				var invertMat = new Matrix();
				mMatrix.Invert(invertMat);
				var pts = new[] {e.GetX(), e.GetY()};
				invertMat.MapPoints(pts);

				// draw
				var r = new RectF(pts[0] - (mStrokeWidth * 4), 
					pts[1] - (mStrokeWidth * 4), 
					pts[0] + (mStrokeWidth * 4), 
					pts[1] + (mStrokeWidth * 4));

				// The box is 8 stroke widths across: at width 5 the circle has radius 20 and is
				// drawn 2.5 wide, then the stroke width is restored.
				mPaint.StrokeWidth = mStrokeWidth / 2f;
				mCanvas?.DrawOval(r, mPaint);
				mPaint.StrokeWidth = mStrokeWidth;

				Invalidate();
			}

			return true;
		}

		private void touch_start(float x, float y) {
			mPath.Reset();
			mPath.MoveTo(x, y);
			mX = x;
			mY = y;
		}
		
		private void touch_move(float x, float y) {
			var dx = System.Math.Abs(x - mX);
			var dy = System.Math.Abs(y - mY);
			if (dx >= TOUCH_TOLERANCE || dy >= TOUCH_TOLERANCE) {
				// Smooths the stroke with a curve whose control point is the previous sample and
				// whose end is the midpoint; moving from (0,0) to (10,0) ends the segment at
				// (5,0).
				mPath.QuadTo(mX, mY, (x + mX) / 2, (y + mY) / 2);
				mX = x;
				mY = y;
			}
		}
		
		private void touch_up() {
			// Each QuadTo stopped at a midpoint, so the line finishes the stroke at the last
			// accepted point.
			mPath.LineTo(mX, mY);
			// commit the path to our offscreen
			mCanvas?.DrawPath(mPath, mPaint);
			// kill this so we don't double draw
			mPath.Reset();
		}

		/// <summary>
		/// OnTouchの処理を行う
		/// </summary>
		/// <param name="e">MotionEventパラメータ。</param>
		public bool OnDrawEvent(MotionEvent e)
		{
			// Mappin(invert of mMatrix) for avoid dealing with zoomed coordinate.
			var invertMat = new Matrix();
			mMatrix.Invert(invertMat);
			var pts = new[] {e.GetX(), e.GetY()};
			invertMat.MapPoints(pts);
			var x = pts[0];
			var y = pts[1];

			switch(e.Action)
			{
			case MotionEventActions.Down:
				touch_start(x, y);
				Invalidate();
				break;
			case MotionEventActions.Move:
				touch_move(x, y);
				Invalidate();
				break;
			case MotionEventActions.Up:
				touch_up();
				Invalidate();
				break;
			default: 
				return false; // end when up it's action is not insatance of line or free-hand.
			}

			// Draws the path into the bitmap on every handled event, so the stroke shows while the
			// finger moves; after Up the path is empty.
			mCanvas?.DrawPath(mPath, mPaint);
			return true;
		}

		/// <summary>
		/// Bounds from the latest SetFrame, kept so that the DrawBitmap setter can redo the fit.
		/// </summary>
		private int l, t, r, b;
		/// <summary>
		/// Reloads the view
		/// </summary>
		/// <returns>The frame.</returns>
		/// <param name="l">L.</param>
		/// <param name="t">T.</param>
		/// <param name="r">R.</param>
		/// <param name="b">B.</param>
		protected override bool SetFrame(int l, int t, int r, int b)
		{
			this.l = l;
			this.t = t;
			this.r = r;
			this.b = b;


			this.mWidth = r - l;
			this.mHeight = b - t;
			Console.WriteLine(string.Format("Width: {0}, Height {1}", mWidth, mHeight));

			mMatrix?.Reset();
			
				
			// Image scaling.
			this.mScale = (float)mWidth / (float)this.mIntrinsicWidth;
			int translateY = 0;
			int translateX = 0;
			// Width-fit comes first, and height-fit is used if the image would be taller than the
			// view; a 2000x1000 image in a 1000x800 view keeps 0.5, since 500 fits in 800.
			if(this.mScale * this.mIntrinsicHeight > this.mHeight)
			{
				this.mScale = (float)this.mHeight / (float)this.mIntrinsicHeight;
				mMatrix?.PostScale(this.mScale, this.mScale);
				translateX = (r - this.mWidth) / 2;
				translateY = 0;
			}
			else
			{
				mMatrix?.PostScale(this.mScale, this.mScale);
				translateY = (b - this.mHeight) / 2;
				translateX = 0;
			}

			// Image position is on the center of this view.
			mMatrix?.PostTranslate(translateX, translateY);

			// Update ImageView matrix.
			if (mMatrix != null)
				ImageMatrix = mMatrix;
			this.mMinScale = this.mScale;
				
			// Revice image to fit ImageView size.
			ZoomTo(1f, mWidth / 2, mHeight / 2);
			// Cutting clamps and centres the result; in the example above, the 500-pixel-tall
			// image moves down by (800 - 500) / 2 = 150.
			Cutting();
			Invalidate();    

			return base.SetFrame(l, t, r, b);
		}

		/// <summary>
		/// Matrix変換の現在の値を取得する。
		/// </summary>
		/// <param name="matrix"></param>
		/// <param name="whichValue"></param>
		/// <returns></returns>
		protected float GetValue(Matrix matrix, int whichValue) {
			// Copies all nine matrix entries into the shared buffer and returns the entry at
			// whichValue, such as Matrix.MscaleX.
			matrix.GetValues(mMatrixValues);
			return mMatrixValues[whichValue];
		}

		/// <summary>
		/// 画像の現在の拡大率を取得する。
		/// </summary>
		/// <returns></returns>
		protected float GetScale() {
			return GetValue(mMatrix, Matrix.MscaleX);
		}

		/// <summary>
		/// 画像の現在のX座標(左端)を取得する。
		/// </summary>
		/// <returns></returns>
		protected float GetTranslateX() {
			return GetValue(mMatrix, Matrix.MtransX);
		}

		/// <summary>
		/// 画像の現在のY座標(上端)を取得する。
		/// </summary>
		/// <returns></returns>
		protected float GetTranslateY() {
			return GetValue(mMatrix, Matrix.MtransY);
		}

		protected void MaxZoomTo(int x, int y) 
		{
			// Double-tap toggle: if zoomed more than 0.1 past the fit scale, zoom back to it;
			// otherwise zoom to mMaxScale. Factors are ratios, so from 0.5 a factor of 20 / 0.5 =
			// 40 reaches 20.
			if (this.mMinScale != GetScale() && GetScale() - mMinScale > .1f) {
				var scale = this.mMinScale / GetScale();
				ZoomTo(scale, x, y);
			} else {
				var scale = this.mMaxScale / GetScale();
				ZoomTo(scale, x, y);
			}
		}

		/// <summary>
		/// 指定した中央位置と拡大率を指定して、画像を表示する。
		/// </summary>
		/// <param name="scale"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public void ZoomTo(float scale, int x, int y) {
			if (mMatrix != null) {

				// Refuses factors that would go below the fit scale, and enlargement past
				// mMaxScale; a factor under 1 passes even when above the maximum.
				if (GetScale() * scale < mMinScale) {
					return;
				}
				if (scale >= 1 && GetScale() * scale > mMaxScale) {
					return;
				}
			
				mMatrix.PostScale (scale, scale);
				// Scaling about the origin moves the view centre, and this shift puts it back; for
				// example, width 1000 at factor 2 shifts by -500. The next two shifts move the
				// content at (x, y) to the view centre.
				mMatrix.PostTranslate (-(mWidth * scale - mWidth) / 2, 
					-(mHeight * scale - mHeight) / 2);
				mMatrix.PostTranslate (-(x - mWidth / 2) * scale, 0);
				mMatrix.PostTranslate (0, -(y - mHeight / 2) * scale);
				ImageMatrix = mMatrix;
				Invalidate ();
			}
		}


		/// <summary>
		/// Keeps the image covering the view: the translation on each axis is clamped between
		/// -(image size - view size) and 0, and an image smaller than the view is centred. For a
		/// 600-wide image in a 1000-wide view, tx goes 0 to 400, back to 0, then +200.
		/// </summary>
		public void Cutting()
		{
			if (mMatrix != null)
			{
				int width = (int) (mIntrinsicWidth*GetScale());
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
				Invalidate();
			}
		}





		/// <summary>
		/// Arguments come as both x values, then both y values.
		/// </summary>
		private float Distance(float x0, float x1, float y0, float y1) {
			var x = x0 - x1;
			var y = y0 - y1;
			return (float)Math.Sqrt(x * x + y * y);
		}

		/// <summary>
		/// The view diagonal, used to normalise pinch distance changes.
		/// </summary>
		private float DispDistance() {
			return (float)Math.Sqrt(mWidth * mWidth + mHeight * mHeight);
		}





		/// <summary>
		/// OnTouchの処理を行う
		/// </summary>
		/// <param name="e">MotionEventパラメータ。</param>
		public bool OnZoomTouch(MotionEvent e) {
			var pointerCount = e.PointerCount;
			float distance;
			switch (e.Action) {
			case MotionEventActions.Down:
			case MotionEventActions.PointerDown:
			case MotionEventActions.Pointer2Down:
				// Two or more pointers start a pinch; mPrevDistance is the baseline for the next
				// move.
				if (pointerCount >= 2) {
					distance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
					mPrevDistance = distance;
					mIsScaling = true;
				} else {
					// A single-finger press that comes within mDoubleTapSecond of the last one,
					// and less than 30 pixels (x plus y difference) from it, marks a double tap
					// here.
					if(DateTimeExtensions.CurrentTimeMillis() <= mLastTime + mDoubleTapSecond
						&& 30 > (System.Math.Abs(mPrevMoveX - e.GetX()) + System.Math.Abs(mPrevMoveY - e.GetY()))) {
						mIsDoubleTap = true; 
						mDoubleTapX = (int)e.GetX();
						mDoubleTapY = (int)e.GetY();
					}
					mLastTime = DateTimeExtensions.CurrentTimeMillis();
					mPrevMoveX = (int)e.GetX();
					mPrevMoveY = (int)e.GetY();
				}
				break;
			case MotionEventActions.Move:
				// Moves of 10 pixels or less on both axes from the last single-finger position are
				// ignored; a pinch does not update that position.
				if (System.Math.Abs(e.GetX() - mPrevMoveX) > 10 || System.Math.Abs(e.GetY() - mPrevMoveY) > 10) {
					if (pointerCount >= 2 && mIsScaling) {
						distance = Distance(e.GetX(0), e.GetX(1), e.GetY(0), e.GetY(1));
						// The change in spread is divided by the diagonal, then 1 is added and the
						// result squared: in a 1000x800 view (diagonal about 1281), a 64-pixel
						// spread gives 1.05 squared, about 1.10.
						var scale = (distance - mPrevDistance) / DispDistance();
						mPrevDistance = distance;
						scale += 1;
						scale = scale * scale;
						ZoomTo(scale, mWidth / 2, mHeight / 2);
						Cutting();
					} else if (!mIsScaling){
						var moveX = mPrevMoveX - (int)e.GetX();
						var moveY = mPrevMoveY - (int)e.GetY();
						mPrevMoveX = (int)e.GetX();
						mPrevMoveY = (int)e.GetY();
                    
						mMatrix.PostTranslate(-1 * moveX, -1 * moveY);
						Cutting();
						Invalidate();
					}
				} else {
					e.Action = MotionEventActions.Down;
				}
            
				break;
			case MotionEventActions.Up:
			case MotionEventActions.PointerUp:
			case MotionEventActions.Pointer2Up:
				// Scaling ends only once at most one pointer remains.
				if (pointerCount <= 1) {
					mIsScaling = false;
					// The double-tap zoom fires only if the release is within 30 pixels of the
					// second press.
					if (mIsDoubleTap && 30 > (System.Math.Abs(mDoubleTapX - e.GetX()) + System.Math.Abs(mDoubleTapY - e.GetY()))) {
						MaxZoomTo(mDoubleTapX, mDoubleTapY);
						Cutting();
						Invalidate();
					}
				}
				// Cleared on every release, so the flag cannot carry into a later gesture.
				mIsDoubleTap = false;
				break;
			case MotionEventActions.Cancel:
				break;
			case MotionEventActions.Outside:
				break;
			}

			// Every event is consumed so that move and release events keep arriving.
			return true;
		}
		#endregion
	}
}
