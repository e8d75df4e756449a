/*
 * Holds a history row's status dot, name and detail text, looked up once when the holder is
 * created.
 */
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
        public class EquipmentHistoryViewHolder : RecyclerView.ViewHolder
        {
            public ImageView ImgStatusColor { get; set; }

            public TextView TxtName { get; set; }

            public TextView TxtDetail { get; set; }

            public EquipmentHistoryViewHolder(View v) : base(v)
            {
                // Uses the untyped lookup and a cast, where the other two use the generic form.
                ImgStatusColor = (ImageView)v.FindViewById(Resource.Id.equipmenthistory_status_color_dot);
                TxtName = v.FindViewById<TextView>(Resource.Id.equipmenthistory_name);
                TxtDetail = v.FindViewById<TextView>(Resource.Id.equipmenthistory_description);
            }
        }
	}
}
