/*
 * Binds a scheme list cell: a text and a right-hand icon that switches between an arrow and a
 * check mark.
 */
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V4.Content;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class EquipmentAdministrationSchemeListViewHolder : RecyclerView.ViewHolder
		{
			public enum IconMode
			{
				/// <summary>
				/// Check is an alias of Checkmark, so the two compare equal.
				/// </summary>
				Arrow,
				Checkmark,
				Check = Checkmark
			}

			public TextView SchemeText { get; set; }

			public ImageView RightIcon { get; set; }

			/// <summary>
			/// Write-only: Arrow shows the right arrow, and every other value, Checkmark or Check,
			/// shows the check drawable.
			/// </summary>
			public IconMode CurrentIconMode
			{
				set
				{
					if (value == IconMode.Arrow)
						RightIcon.SetImageDrawable(ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.right_arrow));
					else
						RightIcon.SetImageDrawable(ContextCompat.GetDrawable(ItemView.Context, Resource.Drawable.plan_selector_check));
				}
			}

			public EquipmentAdministrationSchemeListViewHolder(View view) : base(view)
			{
				SchemeText = view.FindViewById<TextView>(Resource.Id.equipmentadministration_schemes_listcell_scheme);
				RightIcon = view.FindViewById<ImageView>(Resource.Id.equipmentadministration_schemes_listcell_icon);
			}
		}
	}
}
