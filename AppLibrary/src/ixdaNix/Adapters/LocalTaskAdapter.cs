/*
 * Binds tasks from a LocalTaskViewModel into task list rows, reading each row by position through
 * GetTaskForIndex and the row count through Count. Each row stores its task id in the view's Tag,
 * so a tap can raise OnItemClick with that id; Reload only refreshes all rows from the current
 * model.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewDesign;

namespace ixdaNix.Adapters
{
	public class LocalTaskAdapter: RecyclerView.Adapter
	{
		private Context _context;
		private LayoutInflater _inflater;

		private bool _hasBadges;

		private int _padding16dp;

		private string[] _badgeTexts;

		private LocalTaskViewModel _model;
		public event System.EventHandler<int> OnItemClick;


		public LocalTaskAdapter(Context context, LocalTaskViewModel model)
		{
			_context = context;
			_inflater = LayoutInflater.From(context);

			_model = model;

			var scale = context.Resources.DisplayMetrics.Density;
			// Converts 16 dp to pixels, with the added 0.5 rounding to the nearest pixel; at
			// density 2.0 this gives 32.
			_padding16dp = (int)(16 * scale + 0.5f);

		}

		public void Reload()
		{
			this.NotifyDataSetChanged();
		}

		public override int ItemCount
		{
			get
			{
				return _model.Count;
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var task = _model.GetTaskForIndex(position);
			TaskListItemViewHolder viewHolder = holder as TaskListItemViewHolder;

			viewHolder.Icon_Calendar.SetColorFilter(_context.Resources.GetColor(Resource.Color.orange));
			viewHolder.Txt_Deadline.SetTextColor(_context.Resources.GetColor(Resource.Color.orange));
			viewHolder.Txt_Deadline_Label.SetTextColor(_context.Resources.GetColor(Resource.Color.orange));

			viewHolder.Container_Section.Visibility = ViewStates.Gone;
			viewHolder.Container_Task.Visibility = ViewStates.Visible;

			var deadlineLabel = "";
			// A start time or a deadline selects the scheduled label, and RealDeadline selects the
			// deadline label only when both are missing; with none of the three set, the deadline
			// texts are cleared and the container is hidden.
			if (task.StartDatetime.HasValue || task.Deadline.HasValue)
			{
				deadlineLabel = LocalTaskViewModel.TextSingularScheduled;
			}
			else if (task.RealDeadline.HasValue)
			{
				deadlineLabel = LocalTaskViewModel.TextDeadline;
			}

			if (!string.IsNullOrWhiteSpace(deadlineLabel))
			{
				viewHolder.Txt_Deadline_Label.Text = deadlineLabel;
				viewHolder.Txt_Deadline.Text = TaskListHelper.GetDateStringFromTask(task.StartDatetime, task.Deadline, task.RealDeadline);
			}
			else
			{
				viewHolder.Txt_Deadline_Label.Text = "";
				viewHolder.Txt_Deadline.Text = "";
			}

			viewHolder.Txt_Text1.Text = task.Text1;
			viewHolder.Txt_AppFunction.Text = "";
			viewHolder.Container_Deadline.Visibility = string.IsNullOrWhiteSpace(deadlineLabel) ? ViewStates.Gone : ViewStates.Visible;

			// Every row shows the name of the currently selected project, not a value taken from
			// the task.
			viewHolder.Txt_ProjectBreadcrumb.Text = ProjectModel.Current.SelectedProject.Name;

            viewHolder.ItemView.Tag = task.Id;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View view = _inflater.Inflate(Resource.Layout.tasklist_item, parent, false);
			TaskListItemViewHolder viewHolder = new TaskListItemViewHolder(view);

			// Subscribed once at creation; the handler reads the Tag that binding sets.
			viewHolder.ItemView.Click += ItemClick;
			return viewHolder;
		}

		public void ItemClick(object sender, System.EventArgs e)
		{
			if (OnItemClick != null)
			{
				OnItemClick(sender, (int)((View)sender).Tag);
			}
		}
	}
}
