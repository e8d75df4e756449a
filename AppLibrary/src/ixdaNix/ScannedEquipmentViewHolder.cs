/*
 * Holds a scanned equipment row's name and remove button, so the adapter can bind the text and
 * wire the button.
 */
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;
using Android.Graphics;
using Android.Content;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class ScannedEquipmentViewHolder : RecyclerView.ViewHolder
		{
			public TextView NameText { get; set; }

			public Button RemoveButton { get; set; }

			public ScannedEquipmentViewHolder(View v): base(v)
			{
				NameText = v.FindViewById<TextView>(Resource.Id.scannedequipment_listitem_name);
				RemoveButton = (Button)v.FindViewById<Button>(Resource.Id.scannedequipment_button_remove);
			}
		}
	}
}
