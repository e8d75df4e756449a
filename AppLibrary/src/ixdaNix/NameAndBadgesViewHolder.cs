/*
 * Finds the row's child views in the inflated layout once, when the holder is created, and exposes
 * them as properties. Any view missing from the layout comes back null; the two badge titles are
 * null-checked before being given black text. Tapping the row toggles the checkbox. Through
 * IOnBadgeViewProvider the holder also hands out a list and a stack of text views and the badge
 * tag container. The list and stack start empty, are never filled here, and are shared by
 * reference with whoever calls the getters.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ixdaNix.Adapters.ViewHolders;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix
{
    public class NameAndBadgesViewHolder : ChildViewHolder, IOnBadgeViewProvider
    {
        /// <summary>
        /// Created empty here and returned by reference from GetViews and GetUnusedViews, so
        /// callers own what goes into them.
        /// </summary>
        private List<TextView> _views;
        private Stack<TextView> _unusedViews;

        public LinearLayout Container { get; set; }

        public LinearLayout TxtIconContainer { get; set; }
        public TextView TxtName { get; set; }
        public ImageView Icon { get; set; }
        public ImageView ImgAccessory { get; set; }
		public CheckBox CheckBox { get; set; }
		public TextView TxtDetails { get; set; }
        public LinearLayout Container_First_Badges { get; set; }
        public TextView Left_Badge_Title { get; set; }
        public TextView Right_Badge_Title { get; set; }
        public TextView Left_Badge_1 { get; set; }
        public TextView Left_Badge_2 { get; set; }
        public TextView Left_Badge_3 { get; set; }
        public TextView Left_Badge_4 { get; set; }

		public TextView Right_Badge_1 { get; set; }
		public TextView Right_Badge_2 { get; set; }
		public TextView Right_Badge_3 { get; set; }
		public TextView Right_Badge_4 { get; set; }

        public CustomViews.BadgeTagViewLayout TaskBadgeContainer { get; set; }

        public NameAndBadgesViewHolder(View v) : base(v)
        {
            _views = new List<TextView>();
            _unusedViews = new Stack<TextView>();

            Container = v.FindViewById<LinearLayout>(Resource.Id.container);

            TxtName = v.FindViewById<TextView>(Resource.Id.txt_name);
            TxtIconContainer = v.FindViewById<LinearLayout>(Resource.Id.IconContainer);

			Icon = (ImageView)v.FindViewById(Resource.Id.icon);
			ImgAccessory = (ImageView)v.FindViewById(Resource.Id.img_accessory);
			CheckBox = (CheckBox)v.FindViewById(Resource.Id.selectstatus);

			TxtDetails = v.FindViewById<TextView>(Resource.Id.txt_details);
            Container_First_Badges = v.FindViewById<LinearLayout>(Resource.Id.container_first_badges);
            Left_Badge_Title = v.FindViewById<TextView>(Resource.Id.left_badge_title);
			Left_Badge_1 = v.FindViewById<TextView>(Resource.Id.left_badge_1);
			Left_Badge_2 = v.FindViewById<TextView>(Resource.Id.left_badge_2);
			Left_Badge_3 = v.FindViewById<TextView>(Resource.Id.left_badge_3);
            Left_Badge_4 = v.FindViewById<TextView>(Resource.Id.left_badge_4);
            Right_Badge_Title = v.FindViewById<TextView>(Resource.Id.right_badge_title);
			Right_Badge_1 = v.FindViewById<TextView>(Resource.Id.right_badge_1);
            Right_Badge_2 = v.FindViewById<TextView>(Resource.Id.right_badge_2);
            Right_Badge_3 = v.FindViewById<TextView>(Resource.Id.right_badge_3);
            Right_Badge_4 = v.FindViewById<TextView>(Resource.Id.right_badge_4);
			// Null-conditional calls, because a layout without badge titles still yields a usable
			// holder.
			Left_Badge_Title?.SetTextColor(Android.Graphics.Color.Black);
			Right_Badge_Title?.SetTextColor(Android.Graphics.Color.Black);

			TaskBadgeContainer = v.FindViewById<CustomViews.BadgeTagViewLayout>(Resource.Id.TaskBadgeContainer);


			// When NameAndBadgesAdapter creates this holder it adds its own click handler, so a
			// tap both toggles the checkbox and raises the adapter's OnItemClick.
			this.ItemView.Click += ItemView_Click;
        }

        private void ItemView_Click(object sender, EventArgs e)
        {
            // Needs the layout to contain the selectstatus checkbox; otherwise a tap throws a
            // NullReferenceException.
            CheckBox.Checked = !CheckBox.Checked;
        }

        public List<TextView> GetViews()
        {
            return _views;
        }

        public Stack<TextView> GetUnusedViews()
        {
            return _unusedViews;
        }

        public CustomViews.BadgeTagViewLayout GetBadgeContainer()
        {
            // May be null when the layout has no TaskBadgeContainer.
            return TaskBadgeContainer;
        }
    }
}
