using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace ixdaNix
{
    /// <summary>
    /// Pager whose height follows its first child rather than filling its parent.
    /// </summary>
    public class HeightWrappingViewPager : ViewPager
    {
        View mCurrentView;

        public HeightWrappingViewPager(Context context) : base(context) { }

        public HeightWrappingViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            // An empty pager keeps the size from the first measure pass, because GetChildAt(0)
            // returns null when there are no children.
            View firstChild = GetChildAt(0);
            if (firstChild == null)
                return;
            firstChild.Measure(widthMeasureSpec, heightMeasureSpec);

            // The second measure pass fixes the height to the first child's measured height.
            base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(firstChild.MeasuredHeight, MeasureSpecMode.Exactly));
        }

        public void MeasureCurrentView(View view)
        {

        }
    }
}
