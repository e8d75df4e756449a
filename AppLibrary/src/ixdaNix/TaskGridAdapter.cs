/*
 * Fills a grid of title and value cells from a list of TaskGridItem and raises OnGridItemClick
 * with the tapped item's Id. Values can be read or changed by Id, and a change refreshes the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Graphics;

namespace ixdaNix
{
	public class TaskGridAdapter : BaseAdapter
	{
		public class TaskGridItem
		{
			public int Id { get; set; }
			public string Title { get; set; }
			public string Value { get; set; }
			public Color? ValueColor { get; set; }
			public bool SmallText { get; set; }
		}
		
		Context context;
		LayoutInflater inflater;
		public List<TaskGridItem> data;


		public TaskGridAdapter(Context context, List<TaskGridItem> data)
		{
			this.context = context;
			this.data = data;
			this.inflater = LayoutInflater.From(context);
		}


		public override int Count
		{
			get
			{
				return data.Count;
			}
		}


		public override Java.Lang.Object GetItem(int position)
		{
			return null;
		}


		public override long GetItemId(int position)
		{
			return 0L;
		}


		public string GetValue(int id)
		{
			// Returns null when no item has this Id; with duplicate Ids only the first counts.
			var result = data.FirstOrDefault(x => x.Id == id);
			return result?.Value;
		}


		public void SetValue(int id, string value)
		{
			var result = data.FirstOrDefault(x => x.Id == id);
			if (result != null)
			{
				result.Value = value;
				// An edited value is drawn in black instead of the dark gray used while ValueColor
				// is null.
				result.ValueColor = Color.Black;
			}
			// Notifies even when no item matched.
			NotifyDataSetChanged();
		}


		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			LinearLayout gridItemContainer;

			if (convertView == null)
			{
				gridItemContainer = (LinearLayout)inflater.Inflate(Resource.Layout.GridItemView, null);
				// The click handler is added only to newly inflated cells, so reused cells keep
				// the one they already have.
				gridItemContainer.Click += GridItem_Click;
			}
			else
			{
				gridItemContainer = (LinearLayout)convertView;
			}

			var data = this.data[position];

			var title = gridItemContainer.FindViewById<TextView>(Resource.Id.Grid_TitleLabel);
			title.Text = data.Title;

			var value = gridItemContainer.FindViewById<TextView>(Resource.Id.Grid_Value);
			value.Text = data.Value;

			if (data.ValueColor == null)
			{
				value.SetTextColor(context.Resources.GetColor(Resource.Color.Icon_darkGray));
			}
			else
			{
				value.SetTextColor(data.ValueColor.Value);

				// SmallText only applies when a ValueColor is set.
				if (data.SmallText)
				{
					value.TextSize = 14;
				}
			}

			// Clicks find the item through this Id, since GetItem and GetItemId give no data.
			gridItemContainer.Tag = data.Id;

			return gridItemContainer;
		}

		private void GridItem_Click(object sender, EventArgs e)
		{
			OnGridItemClick?.Invoke(sender, (int)((LinearLayout)sender).Tag);
		}

		public event EventHandler<int> OnGridItemClick;
	}
}
