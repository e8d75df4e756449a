/*
 * Caches the views of an equipment list cell: its container, top and bottom texts, two alert
 * labels, a rotated status label and a divider. Only ShowDivider changes a view itself, hiding or
 * showing the divider.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using ixdaNix.CustomViews;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
        public class EquipmentListItemViewHolder : RecyclerView.ViewHolder
        {
            public LinearLayout CellContainer { get; private set; }

            public TextView TopText { get; private set; }

            public TextView BottomText { get; private set; }

            public TextView AlertText { get; private set; }

            public TextView AlertTextBack { get; private set; }

            public RotatedTextView StatusText { get; private set; }

            /// <summary>
            /// Write-only. Gone also removes the divider from layout, so a hidden divider takes up
            /// no space in the cell.
            /// </summary>
            public bool ShowDivider
            {
                set
                {
                    Divider.Visibility = value ? ViewStates.Visible : ViewStates.Gone;
                }
            }

            /// <summary>
            /// Private, so callers reach the divider only through ShowDivider.
            /// </summary>
            View Divider { get; set; }

            public EquipmentListItemViewHolder(View v) : base(v)
            {
                CellContainer = v.FindViewById<LinearLayout>(Resource.Id.equipmentlist_item);
                TopText = v.FindViewById<TextView>(Resource.Id.equipmenttopie_id);
                BottomText = v.FindViewById<TextView>(Resource.Id.equipmenttopie_description);
                AlertText = v.FindViewById<TextView>(Resource.Id.equipment_topie_alert_label);
                AlertTextBack = v.FindViewById<TextView>(Resource.Id.equipment_topie_alert_label_1);
                StatusText = v.FindViewById<RotatedTextView>(Resource.Id.equipmenttopie_status_color_label);
                Divider = v.FindViewById<View>(Resource.Id.list_item_divider);
            }
        }
	}
}
