/*
 * Binds a list of priorities to rows showing a colour swatch and a name. A tap on any row raises
 * Click with that row's position and priority Id. Each row view keeps a PriorityViewHolder in its
 * Tag. GetView rewrites the holder each time the view is bound, and the tap handler reads it at
 * tap time.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AppLibrary;

namespace ixdaNix
{
    /// <summary>
    /// Priority rows with their colour for a picker dialog; a tapped row raises Click with its
    /// position and priority id.
    /// </summary>
    public class PriorityAdapter : BaseAdapter
    {
        readonly Context _context;
        /// <summary>
        /// The list is kept as passed, and Count reads it each time it is asked.
        /// </summary>
        readonly List<ServicePriorityColor> _priorities;

        public event Action<PriorityClickArgs> Click;

        public PriorityAdapter(Context context, List<ServicePriorityColor> priorities)
        {
            _context = context;
            _priorities = priorities;
        }

        public override int Count => _priorities.Count;

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Gives the priority's own Id, not the position.
            return _priorities[position].Id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(_context).Inflate(Resource.Layout.ListItem_Priority, parent, false);
            var holder = view.Tag as PriorityViewHolder;

            // The holder is only missing on a newly inflated view, so Row_Click is attached once
            // per view, never again on reuse.
            if (holder == null)
            {
                holder = new PriorityViewHolder
                {
                    ColorView = view.FindViewById<ImageView>(Resource.Id.priority_color),
                    NameView = view.FindViewById<TextView>(Resource.Id.priority_name_label),
                    BottomLine = view.FindViewById(Resource.Id.bottom_line)
                };
                view.Tag = holder;
                view.Click += Row_Click;
            }

            var priority = _priorities[position];
            // A reused view still carries the previous row's values, so Position and Id must be
            // reset here for taps to report the right row.
            holder.Position = position;
            holder.Id = priority.Id;
            // Color.ParseColor needs a colour string such as "#FF0000" and throws on an unparsable
            // value.
            holder.ColorView.SetBackgroundColor(Color.ParseColor(priority.Color));
            holder.NameView.Text = priority.Name;
            // With three rows, the separator shows under positions 0 and 1 and is hidden under
            // position 2.
            holder.BottomLine.Visibility = position == _priorities.Count - 1 ? ViewStates.Gone : ViewStates.Visible;

            return view;
        }

        void Row_Click(object sender, EventArgs e)
        {
            // The sender is the row view whose Tag was set in GetView.
            var holder = (PriorityViewHolder)((View)sender).Tag;
            Click?.Invoke(new PriorityClickArgs { Index = holder.Position, Id = holder.Id });
        }
    }
}
