/*
 * Makes a ViewPager as tall as its tallest child instead of filling its parent. Each measure pass
 * first measures normally, then measures every child with the pager's own specs and measures again
 * with an exact height equal to the largest child height.
 */
using Android.Content;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace ixdaNix
{
    public class ChildHeightAdaptingViewPager : ViewPager
    {
        View mCurrentView;

        public ChildHeightAdaptingViewPager(Context context) : base(context) { }

        public ChildHeightAdaptingViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            int maximumMeasuredHeight = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                // Children of 120 and 300 pixels give an exact height of 300. With no children the
                // height becomes exactly 0.
                child.Measure(widthMeasureSpec, heightMeasureSpec);
                if (child.MeasuredHeight > maximumMeasuredHeight)
                {
                    maximumMeasuredHeight = child.MeasuredHeight;
                }
            }

            base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(maximumMeasuredHeight, MeasureSpecMode.Exactly));
        }

        public void MeasureCurrentView(View view)
        {

        }
    }
}
