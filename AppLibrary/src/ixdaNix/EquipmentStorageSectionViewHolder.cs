/*
 * Binds a storage section header with three labels and an arrow icon that SetOpen rotates to show
 * whether the section is expanded. The item view's context is kept for converting the icon size to
 * pixels.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Text;
using Android.Text.Style;
using Android.Support.V4.Content;

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
		public class EquipmentStorageSectionViewHolder : RecyclerView.ViewHolder
		{
			Android.Content.Context _context;

			/// <summary>
			/// Not set here; the adapter assigns it when binding.
			/// </summary>
			public int Id { get; set; }

			public TextView TopText { get; set; }

			public ImageView Icon { get; set; }

			public TextView FirstLabel { get; set; }

			public TextView SecondLabel { get; set; }

			public TextView ThirdLabel { get; set; }

			public EquipmentStorageSectionViewHolder(View itemView) : base(itemView)
			{
				TopText = (TextView)itemView.FindViewById(Resource.Id.equipmenttopie_id);
				FirstLabel = (TextView)itemView.FindViewById(Resource.Id.equipmentstorage_section_header_title_label);
				SecondLabel = (TextView)itemView.FindViewById(Resource.Id.equipmentstorage_section_header_explain_label);
				ThirdLabel = (TextView)itemView.FindViewById(Resource.Id.equipmentstorage_section_header_quantifier);
				Icon = itemView.FindViewById<ImageView>(Resource.Id.toggle_icon);
				_context = itemView.Context;
				// The toggle icon is tinted black once at creation.
				Icon.SetColorFilter(Android.Graphics.Color.Black);
			}

			/// <summary>
			/// Pivots the icon about the centre of a 20 dp square: at density 2.0 that is 40 px,
			/// giving a pivot of (20, 20). The icon then turns 180 degrees when open and back to 0
			/// when closed.
			/// </summary>
			public void SetOpen(bool open)
			{
				const float iconSize = 20;
				float px = iconSize * _context.Resources.DisplayMetrics.Density;
				Icon.PivotX = px * 0.5f;
				Icon.PivotY = px * 0.5f;
				Icon.Rotation = open ? 180 : 0;
				if (open)
					Icon.Rotation = 180;
				else
					Icon.Rotation = 0;
			}
		}
	}
}
