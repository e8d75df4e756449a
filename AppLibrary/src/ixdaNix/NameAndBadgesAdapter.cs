/*
 * Binds a list of items to rows showing a name, an optional detail line, an optional tinted icon
 * and up to three badge counts. The badge counts are fetched asynchronously from an optional
 * listener. At bind time each row's Tag is set to the item Id. Click and long-click events read
 * that Tag to report the Id. The asynchronous badge fill also compares against the Tag to notice
 * when a row has been recycled for another item. SetData swaps the list and redraws every row.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using ixdaNix.CustomViews;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix
{
	public class NameAndBadgesAdapter : RecyclerView.Adapter
	{
        /// <summary>
        /// Source of badge counts. When it is null, the three badges are hidden but the badge
        /// container's visibility is left unchanged.
        /// </summary>
        public IBadgeListener mBadgeObserver;
		Context _context;
        LayoutInflater _inflater;
		List<NameAndBadgeItem> _items;

		/// <summary>
		/// When false, the badge container is hidden and no counts are requested.
		/// </summary>
		private bool _hasBadges = true;
        int _padding_16dp;
        /// <summary>
        /// Labels placed before each count, by badge index. A missing entry gives an empty label;
        /// for example, with two labels, badge 3 reads " 5" for a count of 5.
        /// </summary>
        private string[] _badgeTexts;

		public event EventHandler<int> OnItemClick;
		public event EventHandler<int> OnItemLongClick;
		public bool HasItemClickEvent => OnItemClick != null;

		public NameAndBadgesAdapter(Context context, List<NameAndBadgeItem> items, IBadgeListener badgeObserver = null, bool hasBadges = true, string[] badgeTexts = null)
		{
            _context = context;
			_badgeTexts = badgeTexts;
			_inflater = LayoutInflater.From(context);
			_items = items;
			_hasBadges = hasBadges;
            mBadgeObserver = badgeObserver;
			var density = context.Resources.DisplayMetrics.Density;
			// Converts 16 dp to pixels, rounded to the nearest pixel; for example, density 1.5
			// gives 24 + 0.5 = 24.5, which truncates to 24.
			_padding_16dp = (int)(16 * density + 0.5f);
		}

		public void SetData(List<NameAndBadgeItem> items)
		{
			// The list is kept by reference, not copied, so later edits to it appear after the
			// next notify.
			_items = items;
			NotifyDataSetChanged();
		}

		public override int ItemCount => _items.Count;



		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var item = _items[position];
            var viewHolder = holder as NameAndBadgesViewHolder;
            viewHolder.TxtName.Text = item.Name;
            viewHolder.TxtDetails.Text = item.Detail;
            // A blank or whitespace-only detail hides the detail line.
            var visibility = string.IsNullOrWhiteSpace(item.Detail) ? ViewStates.Gone : ViewStates.Visible;
            if (visibility != viewHolder.TxtDetails.Visibility)
            {
                viewHolder.TxtDetails.Visibility = visibility;
            }
			// The boxed Id is cast back to int by the click handlers and compared as a string by
			// SetBadges.
			viewHolder.ItemView.Tag = item.Id;
            
			// Without a detail line the row has a single text line, so it gets 16 dp of padding at
			// the bottom as well as at the top.
			if (!string.IsNullOrWhiteSpace(item.Detail))
			{
				viewHolder.TxtIconContainer.SetPadding(0, _padding_16dp, 0, 0);
			}
			else
			{
				viewHolder.TxtIconContainer.SetPadding(0, _padding_16dp, 0, _padding_16dp);
			}

            // Icon resource 0 means no icon. Otherwise the tint is yellow for the NWP theme and
            // blue for any other theme.
            if (item.IconResource != 0)
            {
				viewHolder.Icon.Visibility = ViewStates.Visible;
                viewHolder.Icon.SetImageResource(item.IconResource);
                viewHolder.Icon.SetColorFilter(_context.Resources.GetColor(AppLibrary.ColorThemeConstants.Theme == AppLibrary.Model.ColorTheme.NWP ? Resource.Color.appYellowColor : Resource.Color.appBlueColor), PorterDuff.Mode.SrcAtop);

                if (item.IconColor.HasValue)
                {
                    viewHolder.Icon.Background.SetColor(item.IconColor.Value);
                }
            }
			else if(viewHolder.Icon.Visibility != ViewStates.Gone)
            {
				viewHolder.Icon.Visibility = ViewStates.Gone;
            }


			if (_hasBadges)
			{
				SetBadges(viewHolder, item.Id);
			}
            else if(viewHolder.Container_First_Badges.Visibility != ViewStates.Gone)
			{
				viewHolder.Container_First_Badges.Visibility = ViewStates.Gone;
			}
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
            var itemView = _inflater.Inflate(Resource.Layout.list_item_icon_2label_badge, parent, false);

			var viewHolder = new NameAndBadgesViewHolder(itemView);
			// Handlers are attached once, when the holder is created, so rebinding a recycled row
			// does not stack them.
			viewHolder.ItemView.Click += ItemClick;
			viewHolder.ItemView.LongClick += ItemLongClick;
            
			return viewHolder;
		}

		/// <summary>
		/// Hides all three badges first, so a recycled row never shows the previous item's counts
		/// while waiting. After the await, the row is left alone if its Tag no longer matches
		/// itemId. The returned array must have at least three entries. Any non-zero count,
		/// negative included, shows its badge with its own tint and its label. For example, counts
		/// {2,0,0} with labels {"Open"} show only "Open 2", and the container is made visible.
		/// </summary>
		async void SetBadges(NameAndBadgesViewHolder viewHolder, int itemId)
		{
			viewHolder.Left_Badge_1.Visibility = ViewStates.Gone;
			viewHolder.Left_Badge_2.Visibility = ViewStates.Gone;
			viewHolder.Left_Badge_3.Visibility = ViewStates.Gone;	
			

			if (mBadgeObserver != null)
			{
				var badgeCounts = await mBadgeObserver.GetBadgeCount(itemId);

				// make sure still correct
                if(  !viewHolder.ItemView.Tag.ToString().Equals(itemId+""))
				{
					return;
				}

				// badge 1
				if (badgeCounts[0] != 0)
				{
					var badgeBackground = (GradientDrawable)viewHolder.Left_Badge_1.Background;
					badgeBackground.SetColorFilter(_context.Resources.GetColor(Resource.Color.bpBadgeBackground1), PorterDuff.Mode.SrcAtop);

					var badgeText = _badgeTexts != null && _badgeTexts.Length > 0 ? _badgeTexts[0] : "";
					viewHolder.Left_Badge_1.Text = badgeText + " " + badgeCounts[0];
					viewHolder.Left_Badge_1.Visibility = ViewStates.Visible;
				}

				// badge 2
				if (badgeCounts[1] != 0)
				{
					var badgeBackground = (GradientDrawable)viewHolder.Left_Badge_2.Background;
					badgeBackground.SetColorFilter(_context.Resources.GetColor(Resource.Color.bpBadgeBackground2), PorterDuff.Mode.SrcAtop);

					var badgeText = _badgeTexts != null && _badgeTexts.Length > 1 ? _badgeTexts[1] : "";
					viewHolder.Left_Badge_2.Text = badgeText + " " + badgeCounts[1];
					viewHolder.Left_Badge_2.Visibility = ViewStates.Visible;
				}

				// badge 3
				if (badgeCounts[2] != 0)
				{
					var badgeBackground = (GradientDrawable)viewHolder.Left_Badge_3.Background;
					badgeBackground.SetColorFilter(_context.Resources.GetColor(Resource.Color.bpBadgeBackground3), PorterDuff.Mode.SrcAtop);

					var badgeText = _badgeTexts != null && _badgeTexts.Length > 2 ? _badgeTexts[2] : "";
					viewHolder.Left_Badge_3.Text = badgeText + " " + badgeCounts[2];
					viewHolder.Left_Badge_3.Visibility = ViewStates.Visible;
				}

                // hide container if all 3 are gone
                if (viewHolder.Left_Badge_1.Visibility == ViewStates.Gone &&
				    viewHolder.Left_Badge_2.Visibility == ViewStates.Gone &&
				    viewHolder.Left_Badge_3.Visibility == ViewStates.Gone)
                {
                    viewHolder.Container_First_Badges.Visibility = ViewStates.Gone;
				}
				else
                {
                    viewHolder.Container_First_Badges.Visibility = ViewStates.Visible;
                }
			}
		}


		/// <summary>
		/// Row data. Id doubles as the row tag that click events report and that badge lookups are
		/// keyed on.
		/// </summary>
		public struct NameAndBadgeItem
        {
			public int Id { get; set; }
			public string Name { get; set; }
			public string Detail { get; set; }
            public int IconResource { get; set; }
            public Color? IconColor { get; set; }
		}

		public void ItemClick(object sender, EventArgs e)
		{
			// The sender is the row view, and its tag is unboxed to the item Id.
			OnItemClick?.Invoke(sender, (int)((View)sender).Tag);
		}

		public void ItemLongClick(object sender, EventArgs e)
		{
			OnItemLongClick?.Invoke(sender, (int)((View)sender).Tag);
		}

		/// <summary>
		/// Supplies badge counts for an item; entries 0 to 2 feed badges 1 to 3, and later entries
		/// are ignored.
		/// </summary>
		public interface IBadgeListener
        {
			Task<int[]> GetBadgeCount(int itemId);
        }
	}
}
