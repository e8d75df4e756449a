/*
 * Holds the views of a collapsible section header in an expandable RecyclerView: a title, a themed
 * background and a tinted arrow. All styling is applied once in the constructor, and the enabled
 * and selection callbacks from the expandable list are left empty.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix.Adapters.ViewHolders
{
    public class SectionHeaderViewHolder : ParentViewHolder
    {
        public TextView Txt_Title { get; set; }
        public SectionHeaderViewHolder(View itemView) : base(itemView)
        {
            Txt_Title = itemView.FindViewById<TextView>(Resource.Id.txt_title);

            var fl_listTouchArea = itemView.FindViewById<RelativeLayout>(Resource.Id.fl_listTouchArea);
            // The TALBEVIA theme uses the purple stars background. Any other theme uses the green
            // one.
            int backgroundResource = ColorThemeConstants.Theme == ColorTheme.TALBEVIA ? Resource.Drawable.stariconspurple : Resource.Drawable.ListBackgroundStarsGreen;
            fl_listTouchArea.SetBackgroundResource(backgroundResource);

            
            var imgView = itemView.FindViewById<ImageView>(Resource.Id.imageViewArrow);

            // The arrow is tinted with the theme's MainColor; SrcAtop keeps the arrow's shape.
            imgView.SetColorFilter(ColorThemeConstants.MainColor, PorterDuff.Mode.SrcAtop);
        }

        /// <summary>
        /// This override is empty, so enabling or disabling the header does not change its
        /// appearance.
        /// </summary>
        public override void SetEnabled(bool enabled)
        {
          
        }

        public override void SetSelected(bool expanded)
        {

        }
    }
}
