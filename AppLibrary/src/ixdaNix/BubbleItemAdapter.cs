/*
 * Shows a list of removable text chips in a RecyclerView and keeps it in step with shared models.
 * Each bound view stores its row position in Tag, which the click handlers read back to find the
 * entry. For order tasks the deals in TaskModel.Current are the source: removing deletes a deal
 * and rebuilds the chips from the remaining deals, and tapping a title opens that deal for
 * editing. For other tasks ResponsibleViewModel.Current holds the observer or assignee names,
 * chosen by isObserverList, and after a removal the parent CreateTaskView is asked to update its
 * bubble visibility.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using System.Collections.Generic;
using System.Linq;
using ixdaNix.CustomViews;
using AppLibrary.Model;
using AppLibrary.Localization;
using System;

namespace ixdaNix
{
    public class BubbleItemAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
	{
		CreateTaskView taskViewParent;

		Context context;
		LayoutInflater inflater;
		List<BubbleContentItem> items;

		/// <summary>
		/// Set by the owner after construction; RemoveClick and EditField choose their data source
		/// by it.
		/// </summary>
		public TaskType taskType;
		/// <summary>
		/// Chooses between the observer and assignee lists for removals; only read when taskType is
		/// not Order.
		/// </summary>
		public bool isObserverList;

		public BubbleItemAdapter(Context context, List<BubbleContentItem> data, CreateTaskView taskView)
		{
			this.context = context;
			this.inflater = LayoutInflater.From(context);
			this.taskViewParent = taskView;

			this.items = data;
		}

		public void SetData(List<BubbleContentItem> data)
		{
			this.items = data;
			NotifyDataSetChanged();
		}

		public override int ItemCount => items.Count;

		public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			if (holder is BubbleItemViewHolder)
			{
				var data = items[position];
				var itemHolder = holder as BubbleItemViewHolder;

				itemHolder.Txt_Title.Text = data.LeftText;

				// Tags hold the position, so they are rewritten on every bind; a recycled view
				// would otherwise report its old row.
				itemHolder.Img_Remove.Tag = position;
				itemHolder.Txt_Title.Tag = position;

				// A row with right-hand text shows that text in place of the remove icon, so it
				// offers no remove tap.
				if (!string.IsNullOrWhiteSpace(data.RightText))
				{
					itemHolder.Txt_Right.Text = data.RightText;
					itemHolder.Img_Remove.Visibility = ViewStates.Gone;
					itemHolder.Txt_Right.Visibility = ViewStates.Visible;
				}
				else
				{
					itemHolder.Img_Remove.Visibility = ViewStates.Visible;
					itemHolder.Txt_Right.Visibility = ViewStates.Gone;
				}
				
			}
		}

		public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemView = inflater.Inflate(Resource.Layout.SpeechBubbleItemView, parent, false);
			var viewHolder = new BubbleItemViewHolder(itemView);

			// Handlers are attached once per created holder, not per bind, so recycled views do
			// not collect duplicate handlers.
			viewHolder.Txt_Title.Click += EditField;
			viewHolder.Img_Remove.Click += RemoveClick;

			return viewHolder;
		}

		void RemoveClick(object sender, EventArgs e)
		{
			BubbleContentItem data = new BubbleContentItem();

			if (taskType == TaskType.Order)
			{
				// The tag position indexes taskDeals directly, which relies on the chips being
				// built from taskDeals in the same order. Rebuilt chips get no RightText, so each
				// shows its remove icon.
				TaskModel.Current.taskDeals.RemoveAt((int)((View)sender).Tag);
				List<BubbleContentItem> items = new List<BubbleContentItem>();
				foreach (var taskDeal in TaskModel.Current.taskDeals)
				{
					BubbleContentItem bubbleContentItem = new BubbleContentItem();
					bubbleContentItem.LeftText = taskDeal.Text + " " + taskDeal.Quantity + TextManager.Current.Get("App.AddTask", "OrderPCS");
					items.Add(bubbleContentItem);
				}

				this.items = items;
				NotifyDataSetChanged();

				if (taskViewParent != null) taskViewParent.ShowHideTaskDealSpeechbubble();
			}
			else
			{
				// The tapped chip is taken from this adapter's own list. RemoveById edits the list of
				// the selected type, so this list's type is selected first.
				data = this.items[(int)((View)sender).Tag];
				ResponsibleViewModel.Current.SelectType(isObserverList ? ResponsibleViewModel.OBSERVER_INDEX : -1);
				if (isObserverList)
				{
					ResponsibleViewModel.Current.RemoveById(data.Id, data.TypeId);
					this.items = ResponsibleViewModel.Current.ObserverNames;
					NotifyDataSetChanged();

					if (taskViewParent != null) taskViewParent.ShowHideObserverSpeechbubble();
				}
				else
				{
					ResponsibleViewModel.Current.RemoveById(data.Id, data.TypeId);
					this.items = ResponsibleViewModel.Current.ResponsibleNames;
					NotifyDataSetChanged();

					if (taskViewParent != null) taskViewParent.ShowHideAssigneeSpeechbubble();
				}
			}
		}

		void EditField(object sender, EventArgs e)
		{
			if (taskType == TaskType.Order)
			{
				// Only order chips are editable; the dialog gets both the deal and its index.
				var index = (int)((View)sender).Tag;
				var data = TaskModel.Current.taskDeals[index];

				taskViewParent.OpenCreateDealDialog(data, index);

				NotifyDataSetChanged();
			}
		}
	}

	public class BubbleItemViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
	{
		public TextView Txt_Title { get; set; }
		public TextView Txt_Right { get; set; }
		public ImageView Img_Remove { get; set; }


		public BubbleItemViewHolder(View v) : base(v)
		{
			Txt_Title = v.FindViewById<TextView>(Resource.Id.Speechbubble_Title);
			Txt_Right = v.FindViewById<TextView>(Resource.Id.Speechbubble_Right);
			Img_Remove = v.FindViewById<ImageView>(Resource.Id.Speechbubble_Remove);
		}
	}
}
