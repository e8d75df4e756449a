/*
 * Bare child holder wrapping a custom view, adding nothing to its base.
 */
using Android.Widget;
using Android.Views;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix
{
    public class LocationViewHolder : ChildViewHolder
    {
        public LocationViewHolder(View v) : base(v)
        {
        }
    }
}
