using Android.Content;
using Android.Util;
using Android.Widget;

namespace ixdaNix.CustomViews
{
    /// <summary>
    /// A grid that takes the height of all its rows, for use inside a scroll view.
    /// </summary>
    public class GridViewAutoHeight : GridView
    {
        public GridViewAutoHeight(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, MeasureSpec.MakeMeasureSpec(int.MaxValue >> 2, Android.Views.MeasureSpecMode.AtMost));
        }
    }
}
