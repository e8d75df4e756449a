/*
 * Holds a remark row's name, user and remark text views, looked up once when the holder is
 * created.
 */
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class EquipmentRemarkViewHolder : RecyclerView.ViewHolder
		{
			public TextView TxtName { get; set; }

			public TextView TxtUser { get; set; }

			public TextView TxtRemark { get; set; }

			public EquipmentRemarkViewHolder(View v): base(v)
			{
				TxtName = v.FindViewById<TextView>(Resource.Id.equipmentremark_name);
				TxtUser = v.FindViewById<TextView>(Resource.Id.equipmentremark_user);
				TxtRemark = v.FindViewById<TextView>(Resource.Id.equipmentremark_description);
			}
		}
	}
}
