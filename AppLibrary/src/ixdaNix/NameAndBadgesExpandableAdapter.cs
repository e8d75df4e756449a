/*
 * Binds a two-level list in which parent objects become section headers showing a title, and child
 * objects become rows with a name, an optional detail line, an optional icon and left and right
 * rows of coloured count badges. Each child bind stores the item id in the row's view tag. The
 * click handlers read that tag, and the asynchronous badge load checks it to drop results for a
 * row that was recycled meanwhile. Edit mode combines a flag with CheckedIds: SetEditMode redraws
 * the rows so checkboxes appear or vanish, taps then toggle ids in CheckedIds, and each bind
 * restores its checkbox from that list. Badge titles and counts come from an optional
 * IBadgeListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using ixdaNix.Adapters.ViewHolders;
using ixdaNix.Adapters.ViewModels;
using XamDroid.ExpandableRecyclerView;

namespace ixdaNix
{
    /// <summary>
    /// Grouped list with section headers, a selection mode and left and right badge rows of up to
    /// four each.
    /// </summary>
    public class NameAndBadgesExpandableAdapter : ExpandableRecyclerAdapter<SectionHeaderViewHolder, NameAndBadgesViewHolder>
    {
        private Context _applicationContext;
        private LayoutInflater _inflater;

        private bool _hasBadges = true;
        int _padding16dp;
        /// <summary>
        /// Written only by SetEditMode; read by the bind and both click handlers.
        /// </summary>
        private bool _inEditMode = false;

        public bool InEditMode => _inEditMode;

        /// <summary>
        /// Ids selected in edit mode; replaced with a fresh list whenever the mode changes.
        /// </summary>
        public List<int> CheckedIds { get; private set; }

        public event EventHandler<int> OnItemClick;
        public event EventHandler<int> OnItemLongClick;
        public bool HasItemClickEvent => OnItemClick != null;

        /// <summary>
        /// When null, SetBadges hides every badge and the container and never fills them.
        /// </summary>
        private IBadgeListener _badgeObserver;

        /// <summary>
        /// With hasBadges false, every child bind hides the badge container and no badge counts are
        /// requested.
        /// </summary>
        public NameAndBadgesExpandableAdapter(Context context, List<IParentObject> itemList,
            IBadgeListener badgeObserver = null, bool hasBadges = true) : base(context, itemList)
        {
            _inflater = LayoutInflater.From(context);
            _applicationContext = context;
            _hasBadges = hasBadges;
            _badgeObserver = badgeObserver;

            var density = context.Resources.DisplayMetrics.Density;
            // Converts 16dp to pixels rounded to nearest; for example, density 3 gives 48.5, which
            // truncates to 48.
            _padding16dp = (int)(16 * density + 0.5f);
            CheckedIds = new List<int>();
        }

        /// <summary>
        /// Expands the section at that index without animation.
        /// </summary>
        public void ExpandParent(int index)
        {
            ExpandParent(null, index, false);
        }

        public override void OnBindChildViewHolder(NameAndBadgesViewHolder childViewHolder, int position, object childObject)
        {
            // The unboxing cast requires every child object to be this adapter's own
            // NameAndBadgeItem struct; any other type throws InvalidCastException.
            var item = (NameAndBadgeItem)childObject;
            childViewHolder.TxtName.Text = item.Name;
            // Formatted detail text takes precedence over the plain Detail string.
            if (item.SpannableDetailText != null)
            {
                childViewHolder.TxtDetails.TextFormatted = item.SpannableDetailText;
                // In this branch the detail line is shown even if the spannable text is empty.
                childViewHolder.TxtDetails.Visibility = item.SpannableDetailText == null ? ViewStates.Gone : ViewStates.Visible;
            }
            else
            {
                childViewHolder.TxtDetails.Text = item.Detail;
                // A null, empty or whitespace-only Detail hides the line.
                childViewHolder.TxtDetails.Visibility = string.IsNullOrWhiteSpace(item.Detail) ? ViewStates.Gone : ViewStates.Visible;
            }

            // The boxed int is unboxed again by the click handlers, and its string form is
            // compared by SetBadges against the id it requested.
            childViewHolder.ItemView.Tag = item.Id;

            // Bottom padding is dropped whenever either kind of detail line is shown, matching the
            // visibility rules above.
            if (!string.IsNullOrWhiteSpace(item.Detail) || item.SpannableDetailText != null)
            {
                childViewHolder.TxtIconContainer.SetPadding(0, _padding16dp, 0, 0);
            }
            else
            {
                childViewHolder.TxtIconContainer.SetPadding(0, _padding16dp, 0, _padding16dp);
            }

            // Only positive resource ids count as icons, unlike the flat adapter which accepts any
            // non-zero.
            if (item.IconResource > 0)
            {
                childViewHolder.Icon.Visibility = ViewStates.Visible;
                childViewHolder.Icon.SetImageResource(item.IconResource);
            }
            else
            {
                childViewHolder.Icon.Visibility = ViewStates.Gone;
            }

            if (_hasBadges)
            {
                // SetBadges is async void, so this returns before the counts arrive.
                SetBadges(childViewHolder, item.Id);
            }
            else
            {
                childViewHolder.Container_First_Badges.Visibility = ViewStates.Gone;
            }


            // Checkbox state is restored from CheckedIds because recycled rows would otherwise
            // keep the old tick.
            childViewHolder.CheckBox.Visibility = InEditMode ? ViewStates.Visible : ViewStates.Gone;

            childViewHolder.CheckBox.Checked = CheckedIds.Contains(item.Id);
        }

        /// <summary>
        /// Any exception during badge loading is swallowed, leaving the row without badges.
        /// </summary>
        async void SetBadges(NameAndBadgesViewHolder viewHolder, int itemId)
        {
            try
            {
                // Hidden up front so stale badges never show while the counts load.
                viewHolder.Container_First_Badges.Visibility = ViewStates.Gone;

                // Index 0 to 3 in each list maps to badge 1 to 4, so the loops below address views
                // by badge position.
                var txtLeftBadges = new List<TextView> { viewHolder.Left_Badge_1, viewHolder.Left_Badge_2, viewHolder.Left_Badge_3, viewHolder.Left_Badge_4, };
                var txtRightBadges = new List<TextView> { viewHolder.Right_Badge_1, viewHolder.Right_Badge_2, viewHolder.Right_Badge_3, viewHolder.Right_Badge_4, };


                txtLeftBadges.ForEach(x =>
                {
                    x.Visibility = ViewStates.Gone;
                });

                txtRightBadges.ForEach(x =>
                {
                    x.Visibility = ViewStates.Gone;
                });

                if (_badgeObserver != null)
                {
                    // If the listener throws or returns null, the exception ends in the catch
                    // below and the row keeps no badges.
                    var badgeCounts = await _badgeObserver.GetBadgeCount(itemId);

                    // make sure still correct
                    if (!viewHolder.ItemView.Tag.ToString().Equals(itemId + ""))
                    {
                        return;
                    }

                    // Titles are written even when no badge shows; they are then hidden along with
                    // the container.
                    viewHolder.Left_Badge_Title.Text = badgeCounts.LeftTitle;
                    viewHolder.Right_Badge_Title.Text = badgeCounts.RightTitle;


                    // Left badges
                    for (int i = 0; i < (badgeCounts.LeftBadges?.Count ?? 0); i++)
                    {
                        var badge = badgeCounts.LeftBadges[i];
                        // Any non-zero count, including a negative one, shows its badge.
                        if (badge.Count != 0)
                        {
                            // More than four badges on a side would index past the four views and
                            // end in the catch.
                            var txtView = txtLeftBadges[i];
                            var badgeBackground = (GradientDrawable)txtView.Background;
                            badgeBackground.SetColorFilter(badge.Color, PorterDuff.Mode.SrcAtop);

                            // A title "Open" with count 3 gives "Open 3"; a null or empty title
                            // gives just "3".
                            txtView.Text = string.IsNullOrEmpty(badge.Title) ? badge.Count + "" : badge.Title + " " + badge.Count;
                            txtView.Visibility = ViewStates.Visible;
                        }
                    }

                    // Right badges
                    for (int i = 0; i < (badgeCounts.RightBadges?.Count ?? 0); i++)
                    {
                        var badge = badgeCounts.RightBadges[i];
                        if (badge.Count != 0)
                        {
                            // The right side follows the same four-view limit and index mapping as
                            // the left.
                            var txtView = txtRightBadges[i];
                            var badgeBackground = (GradientDrawable)txtView.Background;
                            badgeBackground.SetColorFilter(badge.Color, PorterDuff.Mode.SrcAtop);

                            txtView.Text = string.IsNullOrEmpty(badge.Title) ? badge.Count + "" : badge.Title + " " + badge.Count;
                            txtView.Visibility = ViewStates.Visible;
                        }
                    }

                    // hide container if all badges are gone
                    if ((badgeCounts.LeftBadges != null && badgeCounts.LeftBadges.Any(x => x.Count > 0)) ||
                        (badgeCounts.RightBadges != null && badgeCounts.RightBadges.Any(x => x.Count > 0)))
                    {
                        viewHolder.Container_First_Badges.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.Container_First_Badges.Visibility = ViewStates.Gone;
                    }

                }
            }
            catch (Exception)
            {
            }
        }


        public struct NameAndBadgeItem
        {
            public int Id { get; set; }
            public int IconResource { get; set; }

            public string Name { get; set; }

            public string Detail { get; set; }

            public SpannableString SpannableDetailText { get; set; }

        }

        /// <summary>
        /// Attached to every child row in OnCreateChildViewHolder; the sender is the row view
        /// carrying the id tag.
        /// </summary>
        public void ItemClick(object sender, EventArgs e)
        {
            var id = (int)((View)sender).Tag;

            // Id 0 always goes to OnItemClick, even in edit mode, and is never selectable.
            if (id == 0)
            {
                OnItemClick?.Invoke(sender, id);
                return;
            }

            // In edit mode a tap only toggles selection; the row checkbox itself is toggled by the
            // view holder.
            if (_inEditMode)
            {
                // Toggles membership; for example, with CheckedIds [4], tapping 4 empties the
                // list, while tapping 9 gives [4, 9].
                if (CheckedIds.Contains(id))
                {
                    CheckedIds.Remove(id);
                }
                else
                {
                    CheckedIds.Add(id);
                }
            }
            else
            {
                OnItemClick?.Invoke(sender, id);
            }

        }

        public void ItemLongClick(object sender, EventArgs e)
        {
            // Long press is ignored while selecting.
            if (!InEditMode)
            {
                // Unboxes the tag the same way ItemClick does.
                OnItemLongClick?.Invoke(sender, (int)((View)sender).Tag);
            }
        }

        public interface IBadgeListener
        {
            Task<AppLibrary.Model.BadgeContainer> GetBadgeCount(int itemId);
        }

        public override void OnBindParentViewHolder(SectionHeaderViewHolder parentViewHolder, int position, object parentObject)
        {
            // Parent objects must be AdapterParent, or this cast throws.
            AdapterParent parent = (AdapterParent)parentObject;
            parentViewHolder.Txt_Title.Text = parent.Title;
        }

        public override NameAndBadgesViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup)
        {
            // Child rows use the same layout as the flat adapter, so the view holder finds the
            // same badge and checkbox views.
            View itemView = _inflater.Inflate(Resource.Layout.list_item_icon_2label_badge, childViewGroup, false);

            var viewHolder = new NameAndBadgesViewHolder(itemView);
            viewHolder.ItemView.Click += ItemClick;
            viewHolder.ItemView.LongClick += ItemLongClick;

            return viewHolder;
        }

        public override SectionHeaderViewHolder OnCreateParentViewHolder(ViewGroup parentViewGroup)
        {
            // Headers get no click handlers, so taps on them never reach OnItemClick or the
            // selection.
            View itemView = _inflater.Inflate(Resource.Layout.navigation_item_title, parentViewGroup, false);

            return new SectionHeaderViewHolder(itemView);
        }

        /// <summary>
        /// Redraws first so checkboxes show or hide, then clears the selection.
        /// </summary>
        public void SetEditMode(bool editMode)
        {
            _inEditMode = editMode;

            NotifyDataSetChanged();

            // The list is replaced rather than cleared, so a reference to CheckedIds taken earlier
            // keeps the old selection.
            CheckedIds = new List<int>();
        }
    }
}
