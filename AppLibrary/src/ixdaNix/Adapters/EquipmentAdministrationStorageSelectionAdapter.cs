/*
 * Shows a storage picker whose list mixes plain strings, drawn as section headers, with
 * EquipmentStorage objects, drawn as selectable rows. GetItemViewType classifies each item by its
 * runtime type, OnCreateViewHolder inflates the matching layout, and OnBindViewHolder fills it.
 * Only storage rows get a click handler, and a tap raises OnItemClick with the storage Id kept in
 * the row's Tag.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AppLibrary.Model;
using FFImageLoading;
using FFImageLoading.Transformations;
using ixdaNix.Adapters.ViewHolders;
using static Android.Support.V7.Widget.RecyclerView;
using ViewHolder = Android.Support.V7.Widget.RecyclerView.ViewHolder;

namespace ixdaNix.Adapters
{
    public class EquipmentAdministrationStorageSelectionAdapter : Adapter {
        /// <summary>
        /// Items are typed as object so headers and storages can share one ordered list; list order
        /// is display order, so a header string appears above the storages that follow it.
        /// </summary>
        private List<object> _items;

        private Context _context;
        private LayoutInflater _layoutInflater;
        public enum ViewHolderType {
            Section,
            Storage
        }

        public override int ItemCount { get { return _items?.Count ?? 0; } }

        public List<object> Items {
            set {
                _items = value;
                NotifyDataSetChanged();
            }
        }

        public event System.Action<int> OnItemClick;

        public EquipmentAdministrationStorageSelectionAdapter
            (Context context, List<object> items)
        {
            _items = items;
            _context = context;
            _layoutInflater = LayoutInflater.FromContext(context);
        }

        public override int GetItemViewType(int position)
        {
            var itemModel = _items[position];
            // Any item that is not an EquipmentStorage, strings included, is treated as a section
            // header.
            if (itemModel is EquipmentStorage)
            {
                return (int) ViewHolderType.Storage;
            }
            return (int) ViewHolderType.Section;
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == (int)ViewHolderType.Section)
            {
                var sectionView = _layoutInflater.Inflate(Resource.Layout.d_list_type, parent , false);
                var sectionVH = new EquipmentListTypeViewHolder(sectionView);
                return sectionVH;
            }
            else
            {
                var scanView = _layoutInflater.Inflate(
                    Resource.Layout.element_equipment_administration_choose_list_item, parent, false);
                var viewHolder = new EquipmentAdministrationStorageSelectionViewHolder(scanView);
                viewHolder.ItemView.Click += ItemView_Click;
                return viewHolder;
            }
        }

        public override void OnBindViewHolder(ViewHolder holder,
            int position)
        {
            var model = _items[position];

            if (model is string stringModel)
            {
                var castHolder = holder as EquipmentListTypeViewHolder;
                // Headers get Tag -1, but they have no click handler, so ItemView_Click never
                // reads it.
                castHolder.ItemView.Tag = -1;
                castHolder.SectionText.Text = stringModel;
                castHolder.SectionText.SetTextColor(Color.White);
                // The header colours are set on every bind: white text on the standardDarkPurple
                // background.
                castHolder.ItemView.Background = new ColorDrawable(new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.standardDarkPurple))); 
            }
            else if (model is EquipmentStorage storageModel)
            {
                var castHolder = holder as EquipmentAdministrationStorageSelectionViewHolder;

                // The Tag is the storage Id, not the position, so OnItemClick subscribers receive
                // an Id.
                castHolder.ItemView.Tag = storageModel.Id;
                castHolder.Text.Text = storageModel.Name;

            }
        }

        private void ItemView_Click(object sender , EventArgs e)
        {
            OnItemClick?.Invoke((int)(sender as View).Tag);
        }
    }
}
