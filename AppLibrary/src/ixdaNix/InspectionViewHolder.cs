/*
 * Holds the child views of one inspection row, found by id once when the holder is created, so
 * InspectionListAdapter can fill them on each bind without further lookups. The remark icon is
 * tinted orange here, once per holder.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace ixdaNix
{
    public class InspectionViewHolder : RecyclerView.ViewHolder
    {
        public TextView Title { get; set; }
        public TextView Description { get; set; }

        public ImageView ImgStatusColor { get; set; }
        public ImageView ImgRemark { get; set; }

        public TextView TxtResponseIndicator { get; set; }

        public LinearLayout LinearLayoutHighlightedFields { get; set; }

        public InspectionViewHolder(View itemView) : base(itemView)
        {
            Title = itemView.FindViewById<TextView>(Resource.Id.itemTitle);
            Description = itemView.FindViewById<TextView>(Resource.Id.itemDescription);

            ImgStatusColor = itemView.FindViewById<ImageView>(Resource.Id.imgStatusColor);
            ImgRemark = itemView.FindViewById<ImageView>(Resource.Id.imgRemark);
            // SrcAtop keeps the icon's shape and alpha while replacing its colour.
            ImgRemark.SetColorFilter(Color.Orange, PorterDuff.Mode.SrcAtop);

            TxtResponseIndicator = itemView.FindViewById<TextView>(Resource.Id.response_indicator);

            LinearLayoutHighlightedFields = itemView.FindViewById<LinearLayout>(Resource.Id.datafields_highlights);
        }
    }
}
