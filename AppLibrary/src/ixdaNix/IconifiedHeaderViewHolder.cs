/*
 * Holds the header row of an expandable list: an optional icon and a title, styled from
 * ColorThemeConstants. The constructor looks up both views, tints the icon and applies the theme's
 * header background. SetSelected switches between a filled main-colour look with white text and
 * the default background with dark text. SetEnabled greys the whole row out or restores it.
 */
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

using AppLibrary;
using AppLibrary.Model;

using XamDroid.ExpandableRecyclerView;

namespace ixdaNix
{
	public class IconifiedHeaderViewHolder : ParentViewHolder
    {
        public ImageView Icon { get; set; }

        public TextView Txt_Title { get; set; }

        public IconifiedHeaderViewHolder(View itemView) : base(itemView)
        {
            Icon = itemView.FindViewById<ImageView>(Resource.Id.img_icon);
            Txt_Title = itemView.FindViewById<TextView>(Resource.Id.txt_header_title);

            // The layout may lack an icon, so every icon access is null-checked.
            if (Icon != null)
            {
                Icon.SetColorFilter(ColorThemeConstants.MainColor);
            }

            itemView.FindViewById<RelativeLayout>(Resource.Id.container_header).SetBackgroundResource(HeaderBackgroundResource);
        }

        private static int HeaderBackgroundResource
        {
            get
            {
                // The TALBEVIA theme uses the alternate header drawable; every other theme uses
                // the default one.
                return ColorThemeConstants.Theme == ColorTheme.TALBEVIA ? Resource.Drawable.header_background_alternate : Resource.Drawable.header_background;
            }
        }

        public override void SetEnabled(bool enabled)
        {
            if (enabled)
            {
                // Clearing the layer type drops the desaturating paint set by the disabled branch.
                ItemView.Alpha = 1f;
                ItemView.SetLayerType(LayerType.None, null);
                return;
            }

            // Show disabled headers greyed out
            ItemView.Alpha = 0.8f;
            // A saturation of 0 makes the row greyscale; the paint only takes effect through the
            // hardware layer it is attached to.
            var matrix = new ColorMatrix();
            matrix.SetSaturation(0f);
            var paint = new Paint();
            paint.SetColorFilter(new ColorMatrixColorFilter(matrix));
            ItemView.SetLayerType(LayerType.Hardware, paint);
        }

        public override void SetSelected(bool expanded)
        {
            if (expanded)
            {
                ItemView.SetBackgroundColor(ColorThemeConstants.MainColor);
                Txt_Title.SetTextColor(Color.White);
                if (Icon != null)
                {
                    Icon.SetColorFilter(Application.Context.Resources.GetColor(Resource.Color.white));
                }
            }
            else
            {
                // Restores the theme background on the header container and the icon's main-colour
                // tint, reversing the expanded branch.
                ItemView.FindViewById<RelativeLayout>(Resource.Id.container_header).SetBackgroundResource(HeaderBackgroundResource);
                Txt_Title.SetTextColor(Application.Context.Resources.GetColor(Resource.Color.text_dark));
                if (Icon != null)
                {
                    Icon.SetColorFilter(ColorThemeConstants.MainColor);
                }
            }
        }
    } // End of class
} // End of namespace
