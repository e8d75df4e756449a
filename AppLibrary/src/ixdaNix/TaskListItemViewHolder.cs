/*
 * Holds the views of one child row, whose layout contains both a task container and a section
 * container; TaskListAdapter shows only one of them on each bind. A click on the row flips the
 * CheckBox, alongside the adapter's own click handler that updates CheckedIds.
 */
using System;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using XamDroid.ExpandableRecyclerView;
namespace ixdaNix
{
	public class TaskListItemViewHolder : ChildViewHolder
	{
		public View Divider { get; set; }
        public LinearLayout Container_Task { get; set; }
        public TextView Txt_AppFunction { get; set; }
        public View View_Padding { get; set; }
        public TextView Txt_Text1 { get; set; }
		public TextView Txt_ProjectBreadcrumb { get; set; }
        public TextView Txt_ProjectAddress { get; set; }
        public LinearLayout Container_Deadline { get; set; }
		public ImageView Icon_Calendar { get; set; }
		public TextView Txt_Deadline_Label { get; set; }
		public TextView Txt_Deadline { get; set; }

		public CheckBox CheckBox { get; set; }

		public LinearLayout Container_Section { get; set; }
		public TextView Txt_Setion_Title { get; set; }

		/// <summary>
		/// Looks up each view once from the inflated row layout; some property names differ from
		/// their resource ids, for example Txt_ProjectBreadcrumb comes from Txt_Text3 and
		/// Txt_ProjectAddress from Txt_Text2.
		/// </summary>
		public TaskListItemViewHolder (View itemView) : base(itemView)
		{
			Divider = itemView.FindViewById<View>(Resource.Id.View_Divider);

			Container_Task = itemView.FindViewById<LinearLayout>(Resource.Id.Container_Task);
			Txt_Text1 = itemView.FindViewById<TextView> (Resource.Id.Txt_Text1);
            Txt_AppFunction = itemView.FindViewById<TextView>(Resource.Id.Txt_AppFunctionName);
            View_Padding = itemView.FindViewById<View>(Resource.Id.View_RightPadding);
            Txt_ProjectBreadcrumb = itemView.FindViewById<TextView> (Resource.Id.Txt_Text3);
            Container_Deadline = itemView.FindViewById<LinearLayout>(Resource.Id.Container_Date);
            Icon_Calendar = itemView.FindViewById<ImageView>(Resource.Id.Icon_Deadline);
			Txt_Deadline_Label = itemView.FindViewById<TextView> (Resource.Id.Txt_Deadline_Label);
			Txt_Deadline = itemView.FindViewById<TextView> (Resource.Id.Txt_Deadline);

            Txt_ProjectAddress = itemView.FindViewById<TextView>(Resource.Id.Txt_Text2);

            CheckBox = itemView.FindViewById<CheckBox>(Resource.Id.Cbx_Select);

			Container_Section = itemView.FindViewById<LinearLayout>(Resource.Id.Container_Section);
			Txt_Setion_Title = itemView.FindViewById<TextView>(Resource.Id.Txt_Title);

			// Attached once per holder, next to the ItemClick and ItemLongClick handlers that
			// TaskListAdapter adds after creating the holder.
			this.ItemView.Click += ItemView_Click;
		}

		/// <summary>
		/// Flips the checkbox on every click, even outside edit mode where the adapter hides it;
		/// the next bind sets Checked from CheckedIds again.
		/// </summary>
		void ItemView_Click(object sender, EventArgs e)
		{
			this.CheckBox.Checked = !this.CheckBox.Checked;
		}
	}
}
