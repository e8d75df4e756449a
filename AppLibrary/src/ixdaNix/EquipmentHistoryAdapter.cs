/*
 * Displays equipment history entries in a RecyclerView, one row per EquipmentHistoryItem, showing
 * its name, its detail and a status colour strip. Each bound row stores its item's Id in the view
 * Tag. The click handler attached when the holder is created reads that Tag, so OnItemClick
 * reports the Id rather than the list position. SetData swaps the list and redraws every row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using static AppLibrary.Model.Equipment;
using ixdaNix.Adapters.ViewHolders;

namespace ixdaNix
{
    public class EquipmentHistoryAdapter : RecyclerView.Adapter
    {
        public event System.EventHandler<int> OnItemClick;
        public bool HasItemClickEvent { get { return (OnItemClick != null); } }

        int padding_16dp;
        Context context;
        LayoutInflater inflater;

        List<EquipmentHistoryItem> items;

        public EquipmentHistoryAdapter(Context context, List<EquipmentHistoryItem> items)
        {
            this.context = context;
            inflater = LayoutInflater.From(context);

            this.items = items;

            float px = context.Resources.DisplayMetrics.Density;
            // Converts 16 dp to pixels with rounding; at density 2.0 this gives 32.
            padding_16dp = (int)(16 * px + 0.5f);
        }

        public override int ItemCount
        {
            get { return items.Count; }
        }

        #region EquipmentHistoryItem

        public struct EquipmentHistoryItem
        {
            public int Id { get; set; }

            public string Name { get; set; }
            public string Detail { get; set; }
            public string Color { get; set; }
            public bool OnlyLocal { get; set; }
        }
        /// <summary>
        /// Looks up by Id, not by position; an unknown Id returns the default struct, with Id 0 and
        /// null strings.
        /// </summary>
        public EquipmentHistoryItem this[int i]
        {
            get
            {
                return items.FirstOrDefault(x => x.Id == i);
            }
        }

        #endregion

        public void SetData(List<EquipmentHistoryItem> items)
        {
            this.items = items;

            NotifyDataSetChanged();
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = items[position];

            var _holder = holder as EquipmentHistoryViewHolder;

            _holder.TxtName.Text = item.Name;
            _holder.TxtDetail.Text = item.Detail;
            // A null or empty Color leaves the strip transparent; otherwise it must be a string
            // Color.ParseColor accepts, such as "#RRGGBB".
            _holder.ImgStatusColor.SetBackgroundColor(string.IsNullOrEmpty(item.Color) ? Android.Graphics.Color.Transparent : Android.Graphics.Color.ParseColor(item.Color));

            _holder.ItemView.Tag = item.Id;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.equipment_history, parent, false);
            var holder = new EquipmentHistoryViewHolder(view);

            // Attached once per holder here rather than on each bind, so recycled rows never
            // collect extra subscriptions.
            holder.ItemView.Click += ItemClick;

            return holder;
        }

        void ItemClick(object sender, System.EventArgs e)
        {
            OnItemClick?.Invoke(sender, (int)((View)sender).Tag);
        }
    }
}
