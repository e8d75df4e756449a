/*
 * Builds a thin black divider view for a LinearLayout: it fills the parent's width, is one pixel
 * tall and has a left margin of 10 passed through ToDp.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using ixdaNix.Activities;

namespace ixdaNix.Utils
{
	public class ContextUtils
	{
		public static View GenerateDivider(Context context)
		{
			var divider = new View(context);
			divider.Background = new ColorDrawable(Color.Black);
			var layoutParams = new LinearLayout.LayoutParams(0, 0);
			layoutParams.LeftMargin = 10.ToDp();
			layoutParams.Width = LinearLayout.LayoutParams.MatchParent;
			layoutParams.Height = 1;
			divider.LayoutParameters = layoutParams;

			return divider;
		}
	}
}
