/*
 * Feeds a RecyclerView a flat list of tasks, section headers and load-more rows, and chooses each
 * row's type from the item's runtime class. Each bind stores identifying data in the row view's
 * Tag: a TaskId, a section index, or a load-more section number. The click handlers read that Tag
 * back and raise section, task, long-press or load-more events to the owner. In edit mode, rows
 * show checkboxes and a tap toggles the task id in CheckedIds instead of raising OnTaskClick. Data
 * arrives only through the write-only Items setter, and until it is set ItemCount is zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture.Task;
using Android.App;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using ixdaNix.Adapters.ViewHolders;
using Java.Lang;

namespace ixdaNix
{
    public class NewTaskListAdapter : RecyclerView.Adapter
    {
        private List<TaskListItem> _items;
        private Android.Content.Context _context;
        private LayoutInflater _inflater;
        private bool _inEditMode;
        private TaskListViewModel _viewModel;

        #region Custom Types
        public enum ViewType
        {
            Task,
            Section,
            LoadMore
        }

        /// <summary>
        /// Wraps a task's identity in a Java object so it can be stored in View.Tag. Section and
        /// Index are what the click events report, and Id is what edit mode checks.
        /// </summary>
        public class TaskId : Java.Lang.Object
        {
            public int Id;
            public int Index;
            public int Section;

            public TaskId(int id, int index, int section)
            {
                Id = id;
                Index = index;
                Section = section;
            }
        }
        #endregion

        #region EventHandlers
        /// <summary>
        /// Receives the section index stored in the header row's Tag.
        /// </summary>
        public event Action<int> OnSectionClick;
        public event Action<int, int> OnTaskClick; //TaskSection, TaskIndex
        public event Action<int, int> OnTaskLongClick; //TaskSection, TaskIndex
        public event Action<int> OnLoadMore;
        #endregion

        #region Properties

        public bool InEditMode { get { return _inEditMode; } }

        /// <summary>
        /// Ids of tasks ticked in edit mode. ItemClick toggles them, and SetEditMode replaces this
        /// with a new empty list, so a reference read earlier no longer reflects later ticks.
        /// </summary>
        public List<int> CheckedIds { get; private set; }

        public List<TaskListItem> Items
        {
            // Write-only. Each assignment rebinds every row through NotifyDataSetChanged.
            set { _items = value; NotifyDataSetChanged(); }
        }

        public override int ItemCount { get { return _items?.Count ?? 0; } }

        #endregion


        public NewTaskListAdapter(Android.Content.Context context, TaskListViewModel viewModel)
        {
            _context = context;
            _viewModel = viewModel;
            _inflater = LayoutInflater.FromContext(context);
            CheckedIds = new List<int>();
        }


        /// <summary>
        /// TaskMinimal maps to Task and LoadMoreTasksItem to LoadMore. Any other item falls through
        /// to Section, which OnBindViewHolder then casts to TaskListSection.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = _items[position];

            if (item is TaskMinimal)
                return (int)ViewType.Task;
            if (item is LoadMoreTasksItem)
                return (int)ViewType.LoadMore;
            else
                return (int)ViewType.Section;
        }


        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var type = (ViewType)viewType;
            if (type == ViewType.Task)
            {
                var view = _inflater.Inflate(Resource.Layout.TaskListRow, parent, false);
                TaskListItemViewHolder vh = new TaskListItemViewHolder(view);
                // Handlers are attached once per created holder, not on every bind, so recycled
                // rows keep them and find their current item through the Tag set at bind time.
                vh.ItemView.Click += ItemClick;
                vh.ItemView.LongClick += ItemLongClick;
                return vh;
            }
            else if (type == ViewType.LoadMore)
            {
                var view = _inflater.Inflate(Resource.Layout.TaskListLoadMore, parent, false);
                TaskListLoadMoreListItemViewHolder vh = new TaskListLoadMoreListItemViewHolder(view);
                vh.ItemView.Click += LoadMoreClick;
                return vh;
            }
            else if (type == ViewType.Section)
            {
                var view = _inflater.Inflate(Resource.Layout.TaskSectionRow, parent, false);
                TaskTypeSectionViewHolder vh = new TaskTypeSectionViewHolder(view);
                // Section rows get a delegate instead of a Click handler. It returns a bool saying
                // whether the section is open after the event was raised.
                vh.OnClickDelegate = TypeViewHolder_OnClick;
                return vh;
            }
            // Only reached for a viewType outside the three enum values.
            return null;
        }


        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _items[position];
            if (holder is TaskListItemViewHolder taskHolder)
            {
                var task = (TaskMinimal)item;
                // The task layout also contains a section container, which is hidden here so only
                // the task part shows.
                taskHolder.Container_Section.Visibility = ViewStates.Gone;
                taskHolder.Container_Task.Visibility = ViewStates.Visible;
                taskHolder.Txt_Text1.Text = task.Title;
                taskHolder.Txt_ProjectBreadcrumb.Text = task.ProjectString;
                taskHolder.Txt_ProjectAddress.Text = task.ProjectAddress;
                taskHolder.Txt_Deadline_Label.Text = task.DateStringLabel;
                taskHolder.Txt_Deadline.Text = task.DateString;

                // Without an app function name the label is hidden and a padding view takes its
                // space. With a name, the label shows and the padding is removed.
                if(string.IsNullOrWhiteSpace(task.AppFunctionName))
                {
                    taskHolder.Txt_AppFunction.Visibility = ViewStates.Gone;
                    taskHolder.View_Padding.Visibility = ViewStates.Visible;
                } else
                {
                    taskHolder.Txt_AppFunction.Visibility = ViewStates.Visible;
                    taskHolder.Txt_AppFunction.Text = task.AppFunctionName;
                    taskHolder.View_Padding.Visibility = ViewStates.Gone;
                }

                taskHolder.Container_Deadline.Visibility = string.IsNullOrWhiteSpace(task.DateStringLabel) ? ViewStates.Gone : ViewStates.Visible;

                // Both branches set all three colors because holders are recycled. Without the
                // else, a row could keep the delayed color from a task bound to it earlier.
                if (task.IsDelayed)
                {
                    taskHolder.Icon_Calendar.SetColorFilter(_context.Resources.GetColor(Resource.Color.delayed));
                    taskHolder.Txt_Deadline.SetTextColor(_context.Resources.GetColor(Resource.Color.delayed));
                    taskHolder.Txt_Deadline_Label.SetTextColor(_context.Resources.GetColor(Resource.Color.delayed));
                }
                else
                {
                    taskHolder.Icon_Calendar.SetColorFilter(_context.Resources.GetColor(Resource.Color.text_standard));
                    taskHolder.Txt_Deadline.SetTextColor(_context.Resources.GetColor(Resource.Color.text_standard));
                    taskHolder.Txt_Deadline_Label.SetTextColor(_context.Resources.GetColor(Resource.Color.text_standard));
                }

                // Checkbox visibility and state are derived from edit mode and CheckedIds on every
                // bind, so a rebind after SetEditMode updates them.
                taskHolder.CheckBox.Visibility = InEditMode ? ViewStates.Visible : ViewStates.Gone;
                taskHolder.CheckBox.Checked = CheckedIds.Contains(task.Id);

                taskHolder.ItemView.Tag = new TaskId(task.Id, task.Index, task.Section);
            }
            else if (holder is TaskListLoadMoreListItemViewHolder theLoadMoreItemViewHolder)
            {
                var loadMoreItem = _items[position] as LoadMoreTasksItem;

                // The section index is stored in the Tag here and unboxed again in LoadMoreClick.
                theLoadMoreItemViewHolder.ItemView.Tag = loadMoreItem.SectionIndex;
            }
            else if (holder is TaskTypeSectionViewHolder typeVh)
            {
                var sect = (TaskListSection)item;
                typeVh.ToggleIcon(sect.Open);
                typeVh.ItemView.Tag = sect.Index;
                typeVh.Title.Text = sect.Name;
                // Color.ParseColor accepts forms such as #RRGGBB or #AARRGGBB and throws for any
                // other string.
                typeVh.StatusColor = Color.ParseColor(sect.HexColor);
                typeVh.Count.Text = $"{sect.TotalCount}";
            }
        }


        /// <summary>
        /// The open state is read from the view model only after the OnSectionClick handlers have
        /// run, so it reflects any toggle they make.
        /// </summary>
        private bool TypeViewHolder_OnClick(View view)
        {
            var section = (int)view.Tag;
            var position = section;
            OnSectionClick?.Invoke(position);

            return _viewModel.IsSectionOpen(section);
        }


        public void LoadMoreClick(object sender, System.EventArgs e)
        {
            var view = sender as View;
            var section = (int)view.Tag;

            OnLoadMore?.Invoke(section);
        }


        public void ItemClick(object sender, System.EventArgs e)
        {
            var view = sender as View;
            var taskId = view.Tag as TaskId;

            // In edit mode a tap adds the id if it is absent and removes it if present, so
            // CheckedIds holds each id at most once.
            if(taskId.Id != 0) //Ignore clicks on task list items without id
            {
                if (_inEditMode)
                {
                    if (CheckedIds.Contains(taskId.Id))
                    {
                        CheckedIds.Remove(taskId.Id);
                    }
                    else
                    {
                        CheckedIds.Add(taskId.Id);
                    }
                }
                else
                {
                    OnTaskClick?.Invoke(taskId.Section, taskId.Index);
                }
            }
        }


        public void ItemLongClick(object sender, System.EventArgs e)
        {
            var taskId = (sender as View).Tag as TaskId;

            // Long presses are ignored in edit mode. Unlike ItemClick there is no Id check here,
            // so rows whose Id is 0 still raise OnTaskLongClick.
            if (!InEditMode)
            {
                OnTaskLongClick?.Invoke(taskId.Section, taskId.Index);
            }
        }


        public void SetEditMode(bool editMode)
        {
            _inEditMode = editMode;
            // NotifyDataSetChanged only requests a rebind, so the rows bind after the list below
            // has been replaced and show no ticks.
            NotifyDataSetChanged();
            CheckedIds = new List<int>();
        }
    }
}
