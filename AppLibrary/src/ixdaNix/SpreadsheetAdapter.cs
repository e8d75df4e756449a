/*
 * Defines two RecyclerView holders. One caches the row's root as a LinearLayout plus its txtInfo
 * label; the other caches only a title label.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ixdaNix
{
      public class SpreadsheetViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout View { get; set; }

        public TextView Txt_Info { get; set; }

        public SpreadsheetViewHolder(View v) : base(v)
        {
            // The as cast leaves View null if the inflated root is not a LinearLayout.
            View = v as LinearLayout;

            Txt_Info = v.FindViewById<TextView>(Resource.Id.txtInfo);
        }
    }

    public class EmptyViewHolder : RecyclerView.ViewHolder
    {
        public TextView Title { get; set; }

        public EmptyViewHolder(View v) : base(v)
        {
            Title = v.FindViewById<TextView>(Resource.Id.txt_Title);
        }
    }
}
