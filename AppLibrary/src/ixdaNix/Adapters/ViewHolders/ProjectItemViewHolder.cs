/*
 * Lets an adapter fill project rows. BadgeExtensions works on any IOnBadgeViewProvider through its
 * GetBadgeContainer, clearing it or adding coloured tag labels. ProjectItemViewHolder is such a
 * provider: it looks up all of a project cell's views once and exposes its badge container and two
 * TextView collections.
 */
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using XamDroid.ExpandableRecyclerView;
using ixdaNix.CustomViews;
using Android.Graphics;

namespace ixdaNix.Adapters.ViewHolders
{
	public static class BadgeExtensions
	{
		/// <summary>
		/// Passes an empty array to ReplaceTags, which leaves the container with no tags.
		/// </summary>
		public static void ClearViews(this IOnBadgeViewProvider provider)
		{
			provider.GetBadgeContainer().ReplaceTags(new string[0]);
		}

		/// <summary>
		/// A null label is added as an empty string, so the container always gets a non-null text.
		/// </summary>
		public static void AddBadgeView(this IOnBadgeViewProvider provider, string label, Color color)
		{
			provider.GetBadgeContainer().AddTagView(label ?? "", color);
		}

		/// <summary>
		/// The hex string is parsed before the badge is added; a null or empty one gives a gray badge.
		/// </summary>
		public static void AddBadgeView(this IOnBadgeViewProvider provider, string label, string hexColor)
		{
			AddBadgeView(provider, label, string.IsNullOrEmpty(hexColor) ? Color.Gray : Color.ParseColor(hexColor));
		}
	}
}

namespace ixdaNix
{
	namespace Adapters.ViewHolders
	{
        /// <summary>
        /// Implementing IOnBadgeViewProvider lets the BadgeExtensions methods work directly on this
        /// holder.
        /// </summary>
        public class ProjectItemViewHolder : ChildViewHolder, IOnBadgeViewProvider
		{
			/// <summary>
			/// Both collections are created empty for each holder and are handed out only through
			/// GetViews and GetUnusedViews.
			/// </summary>
			List<TextView> _views;
			Stack<TextView> _unusedViews;

			public ImageView Img_Folder { get; set; }

			public TextView Txt_ProjectName { get; set; }

			public TextView Txt_ProjectDescription { get; set; }

			public ImageView Img_Accessory { get; set; }

			public ImageView Img_Accessory_Timereg { get; set; }

			public LinearLayout Container_First_Badges { get; set; }

			public TextView First_Badge_Title { get; set; }

			public BadgeTagViewLayout BadgeContainer { get; private set; }

			public LinearLayout Container_Second_Badges { get; set; }

			public TextView Second_Badge_Title { get; set; }

			public TextView Second_Badge_1 { get; set; }

			public TextView Second_Badge_2 { get; set; }

			public TextView Second_Badge_3 { get; set; }

			public View FillerView { get; set; }

			/// <summary>
			/// Every view is looked up once here by id; the properties then hold those references
			/// for the adapter to bind on each reuse.
			/// </summary>
			public ProjectItemViewHolder(View itemView)
				: base(itemView)
			{
				 _views = new List<TextView>();
				 _unusedViews = new Stack<TextView>();

				Txt_ProjectName = itemView.FindViewById<TextView>(Resource.Id.equipmenthistory_name);
				Img_Folder = itemView.FindViewById<ImageView>(Resource.Id.project_folder_icon);
				Txt_ProjectDescription = itemView.FindViewById<TextView>(Resource.Id.project_description);
				Img_Accessory = itemView.FindViewById<ImageView>(Resource.Id.project_accessory);
				Img_Accessory_Timereg = itemView.FindViewById<ImageView>(Resource.Id.project_timereg);

				Container_First_Badges = itemView.FindViewById<LinearLayout>(Resource.Id.project_container_badges_first);
				First_Badge_Title = itemView.FindViewById<TextView>(Resource.Id.project_title_badges_first);
				BadgeContainer = itemView.FindViewById<BadgeTagViewLayout>(Resource.Id.project_layout_badges);

				Container_Second_Badges = itemView.FindViewById<LinearLayout>(Resource.Id.project_container_badges_second);
				Second_Badge_Title = itemView.FindViewById<TextView>(Resource.Id.project_title_badges_second);
				Second_Badge_1 = itemView.FindViewById<TextView>(Resource.Id.project_badge_label_1);
				Second_Badge_2 = itemView.FindViewById<TextView>(Resource.Id.project_badge_label_2);
				Second_Badge_3 = itemView.FindViewById<TextView>(Resource.Id.project_badge_label_3);
				FillerView = itemView.FindViewById<View>(Resource.Id.project_filler);
			}

			/// <summary>
			/// Returns the holder's own list object, so changes made by a caller persist in the
			/// holder.
			/// </summary>
			public List<TextView> GetViews()
			{
				return _views;
			}

			/// <summary>
			/// Returns the holder's own stack object, so pushes and pops by a caller persist across
			/// binds.
			/// </summary>
			public Stack<TextView> GetUnusedViews()
			{
				return _unusedViews;
			}

			/// <summary>
			/// Satisfies IOnBadgeViewProvider; the badge extension methods reach the container
			/// through this.
			/// </summary>
			public BadgeTagViewLayout GetBadgeContainer()
			{
                return BadgeContainer;
			}

		}
	}
}
