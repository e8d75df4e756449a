/*
 * Lists equipment remarks in a RecyclerView. Each EquipmentRemarkItem's name, user and remark text
 * are bound into a row built from the equipment_remark layout, and the row view is tagged with the
 * item's Id. Rows are bound by position from the list given to the constructor. An optional
 * IBadgeListener passed in is kept in mBadgeObserver.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using AppLibrary;
using ixdaNix.Adapters.ViewHolders;

namespace ixdaNix
{
    public class EquipmentRemarkAdapter : RecyclerView.Adapter
    {
        public IBadgeListener mBadgeObserver;

        public event System.EventHandler<int> OnItemClick;
        public bool HasItemClickEvent { get { return (OnItemClick != null); } }

        int padding_16dp;
        Context context;
        LayoutInflater inflater;
        List<EquipmentRemarkItem> items;

        public EquipmentRemarkAdapter(Context context, List<EquipmentRemarkItem> items, IBadgeListener badgeObserver = null, bool hasBadges = true)
        {
            this.context = context;
            inflater = LayoutInflater.From(context);

            this.items = items;

            this.mBadgeObserver = badgeObserver;

            float px = context.Resources.DisplayMetrics.Density;
            // Converts 16 dp to pixels with rounding; at density 2.0 this gives 32.
            padding_16dp = (int)(16 * px + 0.5f);
        }

        public override int ItemCount
        {
            get { return items.Count; }
        }

        #region EquipmentRemarkItem

        public struct EquipmentRemarkItem
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string User { get; set; }
            public string Remark { get; set; }
        }

        #region BadgeListener

        /// <summary>
        /// Asynchronously supplies an array of badge counts for the item with the given Id.
        /// </summary>
        public interface IBadgeListener
        {
            Task<int[]> GetBadgeCount(int itemId);
        }

        #endregion

        #endregion

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // position indexes the list directly, so it must be below ItemCount.
            var item = items[position];

            var _holder = holder as EquipmentRemarkViewHolder;

            _holder.TxtName.Text = item.Name;
            _holder.TxtUser.Text = item.User;
            _holder.TxtRemark.Text = item.Remark;

            _holder.ItemView.Tag = item.Id;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            View view = inflater.Inflate(Resource.Layout.equipment_remark, parent, false);
            var holder = new EquipmentRemarkViewHolder(view);

            return holder;
        }
    }
}
