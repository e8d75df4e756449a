/*
 * Caches the text and toggle icon of a selectable storage row, so the adapter can bind them
 * without searching the layout again.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Content;

namespace ixdaNix.Adapters.ViewHolders
{
	public class EquipmentAdministrationStorageSelectionViewHolder : RecyclerView.ViewHolder
	{
		public TextView Text {get; private set;}

		public ImageView Icon { get; set; }

		public EquipmentAdministrationStorageSelectionViewHolder(View v) : base(v)
		{
			Text = v.FindViewById<TextView>(Resource.Id.text);
			Icon = v.FindViewById<ImageView>(Resource.Id.toggle_icon);
		}
	}
}
