/*
 * Lists ongoing scheme responses in a RecyclerView and reports taps through three events: opening
 * an item, continuing or uploading it, and deleting it. Each row shows the name, answered and
 * total question counts, and a last-updated line built from SchemeModel texts. Click handlers are
 * wired once when a holder is created, while the bound item's Id is written to each tappable
 * view's Tag on every bind; the handlers read that Tag back, so subscribers receive the item Id
 * rather than the row position.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using XamDroid.ExpandableRecyclerView;
using AppLibrary.NewDesign;
using FFImageLoading;
using FFImageLoading.Transformations;

namespace ixdaNix
{
    public class SchemeOngoingAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
	{
		Context context;
		LayoutInflater inflater;
		List<AppLibrary.NewDesign.HeaderItem> items;
		/// <summary>
		/// Each event is raised with the tapped view as sender and the item Id from its Tag; the
		/// Has... properties let callers check for subscribers.
		/// </summary>
		public event EventHandler<int> OnItemClick;
		public bool HasItemClickEvent { get { return OnItemClick != null; } }
		public event EventHandler<int> OnContinueUploadClick;
		public bool HasContinueUploadClickEvent { get { return OnContinueUploadClick != null; } }
		public event EventHandler<int> OnDeleteClick;
		public bool HasDeleteClickEvent { get { return OnDeleteClick != null; } }


		public SchemeOngoingAdapter(Context context, List<AppLibrary.NewDesign.HeaderItem> items)
		{
			this.context = context;
			this.inflater = LayoutInflater.From(context);
			this.items = items;
		}

		public void SetData(List<AppLibrary.NewDesign.HeaderItem> items)
		{
			this.items = items;
			NotifyDataSetChanged();
		}

		public override int ItemCount => items.Count;

		public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder holder, int position)
		{
			var result = items[position];

			var itemHolder = holder as OngoingSchemeResponseViewHolder;

			itemHolder.TxtSchemeName.Text = result.Name;
			itemHolder.TxtQuestionsAnswered.Text = (result.AnsweredQuestions).ToString() ?? "";
			itemHolder.TxtQuestionsCount.Text = (result.TotalQuestions).ToString() ?? "";
			itemHolder.TxtQuestionsDone.Text = AppLibrary.NewDesign.SchemeModel.Current.TextQuestionsAnswered;
			// The result reads as the label, the long date, a space and the short time, then a new
			// line with the modified-by label and name.
			itemHolder.TxtLastUpdated.Text = AppLibrary.NewDesign.SchemeModel.Current.TextLastUpdated + ": " + result.LastModified.ToLongDateString() + " " + result.LastModified.ToShortTimeString() + "\n"
				+ AppLibrary.NewDesign.SchemeModel.TextLastModifiedBy + " " + result.LastModifiedBy;

			// HasForUpload switches both the label and the icon: pending uploads offer upload to
			// server, others offer to continue the response.
			itemHolder.TxtContinueUpload.Text = !result.HasForUpload ? AppLibrary.NewDesign.SchemeModel.Current.TextContinueResponse : AppLibrary.NewDesign.GeneralTexts.TextUploadToServer;

			if (result.HasForUpload)
			{
				itemHolder.ImgContinueUpload.SetImageResource(Resource.Drawable.upload_Icon);
			}
			else
			{
				itemHolder.ImgContinueUpload.SetImageResource(Resource.Drawable.Icon_Continue_Single);
			}

			// Ids, not positions, are stored here, so the handlers pass the response Id to
			// subscribers.
			itemHolder.ContainerScheme.Tag = result.Id;
			itemHolder.ContainerContinueUpload.Tag = result.Id;
			itemHolder.ImgDelete.Tag = result.Id;
		}

		public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			var itemView = inflater.Inflate(Resource.Layout.ScheduleOnGoingView, parent, false);
			var viewHolder = new OngoingSchemeResponseViewHolder(itemView);

			// Subscribed once per new holder; recycled holders keep these handlers and only get
			// fresh tags in OnBindViewHolder.
			viewHolder.ContainerScheme.Click += ItemClick;
			viewHolder.ContainerContinueUpload.Click += ContainerContinueUpload_Click;
			viewHolder.ImgDelete.Click += ImgDelete_Click;

			return viewHolder;
		}

		public void ItemClick(object sender, EventArgs e)
		{
			// Raised only when a subscriber exists; the Tag is unboxed as int, so it must have
			// been set by a bind first.
			if (OnItemClick != null)
				OnItemClick.Invoke(sender, (int)((View)sender).Tag);
		}

		private void ContainerContinueUpload_Click(object sender, EventArgs e)
		{
			if (OnContinueUploadClick != null)
				OnContinueUploadClick.Invoke(sender, (int)((View)sender).Tag);
		}

		private void ImgDelete_Click(object sender, EventArgs e)
		{
			if (OnDeleteClick != null)
				OnDeleteClick.Invoke(sender, (int)((View)sender).Tag);
		}
	}

	/// <summary>
	/// Holds the row's views, found once at creation, so each bind reuses them instead of searching
	/// the layout.
	/// </summary>
	public class OngoingSchemeResponseViewHolder : ChildViewHolder
	{
		public TextView TxtSchemeName { get; set; }
		public TextView TxtQuestionsAnswered { get; set; }
		public TextView TxtQuestionsCount { get; set; }
		public TextView TxtQuestionsDone { get; set; }
		public TextView TxtLastUpdated { get; set; }
		public LinearLayout ContainerScheme { get; set; }
		public LinearLayout ContainerContinueUpload { get; set; }
		public ImageView ImgContinueUpload { get; set; }
		public TextView TxtContinueUpload { get; set; }
		public ImageView ImgDelete { get; set; }


		public OngoingSchemeResponseViewHolder(View v) : base(v)
		{
			TxtSchemeName = v.FindViewById<TextView>(Resource.Id.TxtSchemeName);
			TxtQuestionsAnswered = v.FindViewById<TextView>(Resource.Id.TxtQuestionsAnsweredCount);
			TxtQuestionsCount = v.FindViewById<TextView>(Resource.Id.TxtQuestionsCount);
			TxtQuestionsDone = v.FindViewById<TextView>(Resource.Id.Txt_QuestionsDone);
			TxtLastUpdated = v.FindViewById<TextView>(Resource.Id.TxtLastUpdated);
			ContainerScheme = v.FindViewById<LinearLayout>(Resource.Id.ContainerScheme);
			ContainerContinueUpload = v.FindViewById<LinearLayout>(Resource.Id.ContainerContinueUpload);
			ImgContinueUpload = v.FindViewById<ImageView>(Resource.Id.ImgContinueUploadIcon);
			TxtContinueUpload = v.FindViewById<TextView>(Resource.Id.TxtContinueUploadLabel);
			ImgDelete = v.FindViewById<ImageView>(Resource.Id.ImgDelete);
		}
	}
}
