/*
 * Shows a list of task history entries in a RecyclerView, one row per entry. OnCreateViewHolder
 * inflates the row layout and attaches one click handler to each holder. OnBindViewHolder fills
 * the texts and stores the row's position in the item view's Tag. ItemClick reads that Tag back
 * and raises OnItemClick with the position.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using static AppLibrary.ViewModels.NewDesign.TaskViewModel;
using SharedModel;
using Android.Support.V7.Widget;
using AppLibrary.ViewModels.NewDesign;
using ixdaNix.Adapters.ViewHolders;

namespace ixdaNix
{
    public class TaskHistoryAdapter : RecyclerView.Adapter
    {
        public event EventHandler<int> OnItemClick;

        public bool HasItemClickEvent => OnItemClick != null;
        
        Context context;
        LayoutInflater inflater;
        /// <summary>
        /// Holds the caller's list by reference, so ItemCount reflects later changes to that list.
        /// </summary>
        private List<TaskHistoryItem> items;

        public override int ItemCount => items.Count;

        public TaskHistoryAdapter(Context context, List<TaskHistoryItem> items)
        {
            this.context = context;
            this.inflater = LayoutInflater.From(context);
            this.items = items;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            TaskHistoryItem item = items[position];
            TaskHistoryViewHolder viewHolder = holder as TaskHistoryViewHolder;

            viewHolder.TxtDocCount.Text = item.DocString;
            
            viewHolder.TxtStatus.Text = item.StatusName;
            viewHolder.TxtComment.Text = item.Comment;
            viewHolder.TxtByUser.Text = item.UserString;
            
            // Hidden only when the image, text and file counts are all zero or less; any one
            // positive count shows it.
            viewHolder.AccessoryView.Visibility = (item.ImageCount <= 0 && item.TextCount <= 0 && item.FileCount <= 0) ? ViewStates.Gone : ViewStates.Visible;

            // Rewritten on every bind, so a recycled holder reports the position it currently
            // shows, not the one it was created for.
            viewHolder.ItemView.Tag = position;
        }
            
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.TaskHistoryAdapter, parent, false);
            TaskHistoryViewHolder viewHolder = new TaskHistoryViewHolder(view);

            viewHolder.ItemView.Click += ItemClick;

            return viewHolder;
        }
        
        public void ItemClick(object sender, EventArgs e)
        {
            OnItemClick?.Invoke(sender, (int) ((View) sender).Tag);
        }
    }
}
