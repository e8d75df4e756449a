/*
 * Selects a tab by index; an index with no tab does nothing.
 */
using Android.Content;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;


namespace ixdaNix
{
    public static class TabLayoutExtension
	{
		public static void SelectTab(this TabLayout tabLayout, int index)
		{
			var tab = tabLayout.GetTabAt(index);
			tab?.Select();
		}
	}
}
