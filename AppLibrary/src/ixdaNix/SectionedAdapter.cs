/*
 * Shows a flat list that mixes section headers and items in a RecyclerView. GetItemViewType picks
 * a header layout for SectionedAdapterSection entries and an item layout for everything else, and
 * OnBindViewHolder casts each entry to the matching class, so the list may hold only these two
 * kinds. Item taps raise OnItemClick with the item's Id, read from the view's Tag.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;

namespace ixdaNix
{
	public partial class SectionedAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
	{
		/// <summary>
		/// Marker interface so headers and items can share one list.
		/// </summary>
		public interface ISectionedAdapterItem { }

		public class SectionedAdapterSection : ISectionedAdapterItem
		{
			public string Title { get; set; }
			public int Index { get; set; }
		}

		public class SectionedAdapterItem : ISectionedAdapterItem
		{
			public int Id { get; set; }
			public string Title { get; set; }
			public string Details { get; set; }
			public bool Clickable { get; set; } = true;
			public string ExtraData { get; set; }
			public int Type { get; set; }
		}


		int padding_16dp;
		const int ViewType_Section = 1;
		const int ViewType_Item = 2;

		Context context;
		LayoutInflater inflater;
		List<ISectionedAdapterItem> data;


		public SectionedAdapter(Context context, List<ISectionedAdapterItem> data)
		{
			this.context = context;
			this.inflater = LayoutInflater.From(context);
			this.data = data;
			var scale = context.Resources.DisplayMetrics.Density;
			// Converts 16dp to pixels with rounding; at density 2.0 it gives 16*2+0.5 = 32.5,
			// truncated to 32, and at 1.5 it gives 24.
			padding_16dp = (int)(16 * scale + 0.5f);
		}


		public ISectionedAdapterItem this[int index]
		{
			get { return data[index]; }
		}


		public void SetData(List<ISectionedAdapterItem> data)
		{
			this.data = data;
			NotifyDataSetChanged();
		}


		public override int ItemCount => data.Count;


		public override int GetItemViewType(int position)
		{
			if (data[position] is SectionedAdapterSection)
				return ViewType_Section;

			return ViewType_Item;
		}

		public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			if (holder is SectionViewHolder)
			{
				var sectionItem = ((SectionedAdapterSection)data[position]);
				var sectionHolder = holder as SectionViewHolder;
				sectionHolder.TxtTitle.Text = sectionItem.Title;
			}
			else
			{
				var nameItem = ((SectionedAdapterItem)data[position]);
				var nameHolder = holder as NameAndBadgesViewHolder;

				nameHolder.TxtName.Text = nameItem.Title;
				nameHolder.TxtDetails.Visibility = string.IsNullOrWhiteSpace(nameItem.Details) ? ViewStates.Gone : ViewStates.Visible;
				nameHolder.TxtDetails.Text = string.IsNullOrWhiteSpace(nameItem.Details) ? "" : nameItem.Details;
				// With details, only the top gets 16dp padding; without them, both top and bottom
				// get it.
				if (!string.IsNullOrWhiteSpace(nameItem.Details))
				{
					nameHolder.TxtIconContainer.SetPadding(0, padding_16dp, 0, 0);
				}
				else
				{
					nameHolder.TxtIconContainer.SetPadding(0, padding_16dp, 0, padding_16dp);
				}
				// Clickable only hides the accessory icon; the click handler is attached to every
				// item view regardless.
				nameHolder.ImgAccessory.Visibility = nameItem.Clickable ? ViewStates.Visible : ViewStates.Gone;

				// The Id is stored rather than the position, so OnItemClick receives the item Id.
				nameHolder.ItemView.Tag = nameItem.Id;
			}
		}

		public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			if (viewType == ViewType_Section)
			{
				var view = inflater.Inflate(Resource.Layout.RecyclerSectionView, parent, false);
				SectionViewHolder sectionHolder = new SectionViewHolder(view);

				return sectionHolder;
			}
			else
			{
				var view = inflater.Inflate(Resource.Layout.RecyclerNameAndIconView, parent, false);
				NameAndBadgesViewHolder nameHolder = new NameAndBadgesViewHolder(view);


				// Badges are hidden once at creation; binding never shows them.
				nameHolder.Container_First_Badges.Visibility = ViewStates.Gone;

				nameHolder.ItemView.Click += ItemClick;

				return nameHolder;
			}
		}

		public event EventHandler<int> OnItemClick;
		void ItemClick(object sender, EventArgs e)
		{
			if (OnItemClick != null)
				OnItemClick.Invoke(sender, (int)((View)sender).Tag);
		}
	}
}
