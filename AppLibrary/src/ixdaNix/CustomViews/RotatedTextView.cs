/*
 * Draws its text turned a quarter turn counterclockwise around the view's centre, so it reads
 * bottom to top, with a text size taken from the view's width.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// A narrow label whose text runs bottom to top.
    /// </summary>
    public class RotatedTextView : View
    {
        string _text = "";
        Color _backgroundColor;
        Color _textColor = Color.Black;

        public string Text
        {
            get { return _text; }
            // Null is stored as empty text so OnDraw always has a string; Invalidate redraws it.
            set { _text = value ?? ""; Invalidate(); }
        }

        public Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; SetBackgroundColor(value); }
        }

        public Color TextColor
        {
            get { return _textColor; }
            set { _textColor = value; Invalidate(); }
        }

        public RotatedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // Text height follows the width: a 50 px wide view draws 30 px text.
            var paint = new Paint { Color = _textColor, AntiAlias = true, TextSize = Width * 0.6f, TextAlign = Paint.Align.Center };
            canvas.Save();
            canvas.Rotate(-90, Width / 2f, Height / 2f);
            // Adding a third of the text size moves the baseline down so the letters sit about on
            // the centre line instead of above it.
            canvas.DrawText(_text, Width / 2f, Height / 2f + paint.TextSize / 3, paint);
            canvas.Restore();
        }
    }
}
