/*
 * Holds the section header text of the equipment list, looked up once.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class EquipmentListTypeViewHolder : RecyclerView.ViewHolder
		{
			public TextView SectionText { get; set; }

			public EquipmentListTypeViewHolder(View v) : base(v)
			{
				SectionText = v.FindViewById<TextView>(Resource.Id.equipmentlist_item_section_header);
			}
		}
	}
}
