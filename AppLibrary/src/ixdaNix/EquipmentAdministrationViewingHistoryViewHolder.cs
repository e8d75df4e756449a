/*
 * Caches the views of a viewing-history row and lets the adapter mark it clickable. Setting
 * CanClick stores the flag and swaps the row icon between the normal and the disabled small arrow.
 */
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;
using Android.Support.V4.Content;
using Android.Graphics;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class EquipmentAdministrationViewingHistoryViewHolder : RecyclerView.ViewHolder
		{
			bool _canClick;

			public View StatusColorView { get; set; }

			public ImageView Icon { get; set; }

			public TextView TopText { get; set; }

			public TextView BottomText { get; set; }

			public bool CanClick
			{
				get { return _canClick; }
				// The drawable is swapped on every assignment, even when the value is unchanged.
				set
				{
					_canClick = value;
					if (_canClick)
					{
						Icon.SetImageDrawable(
							ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.right_arrow_small));
					}
					else
					{
						Icon.SetImageDrawable(
							ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.right_arrow_small_disabled));
					}
				}
			}

			/// <summary>
			/// The icon is tinted black once at creation, before CanClick has been set.
			/// </summary>
			public EquipmentAdministrationViewingHistoryViewHolder(View v) : base(v)
			{
				StatusColorView = v.FindViewById<View>(Resource.Id.equipment_administration_viewing_history_status_color);
				Icon = v.FindViewById<ImageView>(Resource.Id.toggle_icon);
				TopText = v.FindViewById<TextView>(Resource.Id.equipmenttopie_id);
				BottomText = v.FindViewById<TextView>(Resource.Id.equipmenttopie_description);
				Icon.SetColorFilter(Color.Black);
			}
		}
	}
}
