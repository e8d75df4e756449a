/*
 * Binds a two-level expandable list in which parent rows show an AdapterParent title, and child
 * rows show either a TaskMinimal task or a DateSection heading inside the same child layout. Each
 * child row's view Tag carries the task Id, or 0 for a heading, and the click handlers read that
 * Tag back to know which task was touched. In edit mode a click adds or removes that Id in
 * CheckedIds instead of raising OnItemClick. SetEditMode switches between the two modes and starts
 * a new empty selection.
 */
using Android.Views;
using System;
using System.Collections.Generic;
using XamDroid.ExpandableRecyclerView;
using System.Linq;
using AppLibrary.Model;
using ixdaNix.Adapters.ViewHolders;
using Android.Content;
using Android.Widget;
using Android.Support.V7.Widget;
using ixdaNix.Adapters.ViewModels;
namespace ixdaNix
{
	public class TaskListAdapter : ExpandableRecyclerAdapter<SectionHeaderViewHolder, TaskListItemViewHolder>
	{
		LayoutInflater inflater;
		public event EventHandler<int> OnItemClick;
		public event EventHandler<int> OnItemLongClick;
		public Context context;

		private bool mInEditMode = false;
		public bool InEditMode => mInEditMode;
		/// <summary>
		/// Ids of the tasks ticked in edit mode; each bind reads it to set the row's checkbox.
		/// </summary>
		public List<int> CheckedIds { get; private set; }

		public TaskListAdapter(Context context, List<IParentObject> itemList) : base(context, itemList)
		{
			inflater = LayoutInflater.From(context);
			this.context = context;
			this.CheckedIds = new List<int>();
		}

		/// <summary>
		/// Expands the parent at index by passing null as the first argument of the base overload.
		/// </summary>
		public void ExpandParent(int index)
		{
			this.ExpandParent(null, index);
		}

		public override void OnBindChildViewHolder(TaskListItemViewHolder childViewHolder, int position, object childObject)
		{
			// Task rows hide the section container and show the task container, and DateSection
			// rows do the reverse, because both kinds share one TaskListItemViewHolder layout.
			if (childObject is TaskMinimal task)
			{
				childViewHolder.Container_Section.Visibility = ViewStates.Gone;
				childViewHolder.Container_Task.Visibility = ViewStates.Visible;

				childViewHolder.Txt_Text1.Text = task.Title;
				childViewHolder.Txt_ProjectBreadcrumb.Text = task.ProjectString;

				childViewHolder.Txt_Deadline_Label.Text = task.DateStringLabel;
				childViewHolder.Txt_Deadline.Text = task.DateString;

				// Without an app function name, the padding view takes the place of that label.
				if(string.IsNullOrWhiteSpace(task.AppFunctionName))
				{
					childViewHolder.Txt_AppFunction.Visibility = ViewStates.Gone;
					childViewHolder.View_Padding.Visibility = ViewStates.Visible;
				}
				else
				{
					childViewHolder.Txt_AppFunction.Visibility = ViewStates.Visible;
					childViewHolder.Txt_AppFunction.Text = task.AppFunctionName;
					childViewHolder.View_Padding.Visibility = ViewStates.Gone;
				}
			
				// The deadline block is hidden whenever the label is blank, even if DateString has
				// text.
				childViewHolder.Container_Deadline.Visibility = string.IsNullOrWhiteSpace(task.DateStringLabel) ? ViewStates.Gone : ViewStates.Visible;

				// All three colours are set on every bind, so a reused holder never keeps the
				// accent colour of an earlier delayed task.
				if (task.IsDelayed)
				{
					childViewHolder.Icon_Calendar.SetColorFilter(context.Resources.GetColor(Resource.Color.accent));
					childViewHolder.Txt_Deadline.SetTextColor(context.Resources.GetColor(Resource.Color.accent));
					childViewHolder.Txt_Deadline_Label.SetTextColor(context.Resources.GetColor(Resource.Color.accent));
				}
				else
				{
					childViewHolder.Icon_Calendar.SetColorFilter(context.Resources.GetColor(Resource.Color.grey));
					childViewHolder.Txt_Deadline.SetTextColor(context.Resources.GetColor(Resource.Color.grey));
					childViewHolder.Txt_Deadline_Label.SetTextColor(context.Resources.GetColor(Resource.Color.grey));
				}


				// The divider shows only when another item follows and that item is not a
				// DateSection; for example, at position 3 in a list of 4 items, 4 > 4 is false, so
				// the divider is hidden.
				if (_itemList.Count > position + 1)
				{
					var nextItem = _itemList[position + 1];
					if (nextItem is DateSection)
					{
						childViewHolder.Divider.Visibility = ViewStates.Gone;
					}
					else
					{
						childViewHolder.Divider.Visibility = ViewStates.Visible;
					}
				}
				else
				{
					childViewHolder.Divider.Visibility = ViewStates.Gone;
				}

				childViewHolder.CheckBox.Visibility = this.InEditMode ? ViewStates.Visible : ViewStates.Gone;
				childViewHolder.CheckBox.Checked = this.CheckedIds.Contains(task.Id);

				childViewHolder.ItemView.Tag = task.Id;
			}
			else
			{
				// Any child that is not a TaskMinimal is cast to DateSection, so any other type
				// throws InvalidCastException here.
				DateSection dateSection = (DateSection)childObject;
				childViewHolder.Container_Section.Visibility = ViewStates.Visible;
				childViewHolder.Container_Task.Visibility = ViewStates.Gone;

				childViewHolder.Txt_Setion_Title.Text = dateSection.SectionTitle;
				childViewHolder.Divider.Visibility = ViewStates.Gone;
				// Tag 0 marks a heading row, which ItemClick ignores.
				childViewHolder.ItemView.Tag = 0;
			}
		}

		public override void OnBindParentViewHolder(SectionHeaderViewHolder parentViewHolder, int position, object parentObject)
		{
			AdapterParent parent = (AdapterParent)parentObject;
			parentViewHolder.Txt_Title.Text = parent.Title;
		}

		public override TaskListItemViewHolder OnCreateChildViewHolder(ViewGroup childViewGroup)
		{
			var itemView = inflater.Inflate(Resource.Layout.tasklist_listitem, childViewGroup, false);
			var holder = new TaskListItemViewHolder(itemView);
			// Handlers are attached once per created holder rather than per bind, so a reused
			// holder keeps a single subscription.
			holder.ItemView.Click += ItemClick;
			holder.ItemView.LongClick += ItemLongClick;

			return holder;
		}

		public override SectionHeaderViewHolder OnCreateParentViewHolder(ViewGroup parentViewGroup)
		{
			var itemView = inflater.Inflate(Resource.Layout.section_header_listitem, parentViewGroup, false);
			return new SectionHeaderViewHolder(itemView);
		}

		public void ItemClick(object sender, EventArgs e)
		{
			int id = (int) (sender as View).Tag;

			if (id == 0)
				return;

			if (mInEditMode)
			{
				// Only the Id list changes here; the visible checkbox is flipped by the holder's
				// own click handler.
				if (CheckedIds.Contains(id))
				{
					CheckedIds.Remove(id);
				}
				else
				{
					CheckedIds.Add(id);
				}
			} else
			{
				OnItemClick?.Invoke(sender, id);
			}
		}

		public void ItemLongClick(object sender, EventArgs e)
		{
			// A long press does nothing in edit mode.
			if (!this.InEditMode)
			{
				OnItemLongClick?.Invoke(sender, (int)(sender as View).Tag);
			}
		}

		/// <summary>
		/// Rebinds every row so the checkboxes appear or disappear, and drops any selection from
		/// the previous mode.
		/// </summary>
		public void SetEditMode(bool editMode)
		{
			mInEditMode = editMode;
			NotifyDataSetChanged();
			this.CheckedIds = new List<int>();
		}
	}
}
