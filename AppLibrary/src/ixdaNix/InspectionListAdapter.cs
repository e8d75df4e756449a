/*
 * Shows inspections grouped under section headers in a RecyclerView. The data list mixes
 * SectionedAdapterSection headers and InspectionAdapterItem rows. GetItemViewType tells them
 * apart, OnCreateViewHolder inflates the matching layout and OnBindViewHolder fills it. Item rows
 * carry their Id in the view Tag, and the click and long-click handlers attached at creation
 * forward that Id through OnItemClick and OnItemLongClick; section rows get no handlers. SetData
 * replaces the whole list and redraws.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7;
using Android.Support.V7.Widget;
using static AppLibrary.Model.Equipment;
using AppLibrary;

namespace ixdaNix
{
    public class InspectionListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Marker interface that lets headers and items share one list.
        /// </summary>
        public interface ISectionedAdapterItem { }

        int padding_16dp;

        const int ViewType_Section = 1;
        const int ViewType_Item = 2;

        Android.Content.Context context;
        Android.Views.LayoutInflater inflater;
        List<ISectionedAdapterItem> data;

        public InspectionListAdapter(Android.Content.Context context, List<ISectionedAdapterItem> data)
        {
            this.context = context;

            inflater = Android.Views.LayoutInflater.From(context);

            this.data = data;

            var px = context.Resources.DisplayMetrics.Density;
            padding_16dp = (int)(16 * px + 0.5f);
        }

        public void SetData(List<ISectionedAdapterItem> data)
        {
            this.data = data;

            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get { return data.Count; }
        }

        public override int GetItemViewType(int position)
        {
            // Anything that is not a section counts as an item, so every other entry must be an
            // InspectionAdapterItem or the cast in OnBindViewHolder fails.
            if (data[position] is SectionedAdapterSection)
                return ViewType_Section;

            return ViewType_Item;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Branches on the holder type, which OnCreateViewHolder chose from GetItemViewType for
            // the same position.
            if (holder is SectionViewHolder)
            {
                var item = (SectionedAdapterSection)data[position];
                var _holder = holder as SectionViewHolder;
                _holder.TxtTitle.Text = item.Title;
                return;
            }

            var _item = (InspectionAdapterItem)data[position];
            var _cell = holder as InspectionViewHolder;
            _cell.Title.Text = _item.Title;
            _cell.Description.Text = _item.Details;
            // Details are red when DetailsRed is set, otherwise light grey.
            _cell.Description.SetTextColor(_item.DetailsRed ? Color.Red : Color.ParseColor("#BABABA"));

            // A null, empty or whitespace StatusColor gives a transparent strip.
            _cell.ImgStatusColor.SetBackgroundColor(string.IsNullOrWhiteSpace(_item.StatusColor) ? Color.Transparent : Color.ParseColor(_item.StatusColor));
            _cell.ItemView.Tag = _item.Id;

            // The remark icon shows only when ShowRemark is set and HasResponse is null; once
            // there is a response, the indicator is shown in its place.
            _cell.ImgRemark.Visibility = !_item.ShowRemark || _item.HasResponse.HasValue ? ViewStates.Gone : ViewStates.Visible;

            // SHOW RESPONSE INDICATOR
            _cell.TxtResponseIndicator.Visibility = _item.HasResponse.HasValue ? ViewStates.Visible : ViewStates.Gone;
            if (_item.HasResponse.HasValue)
            {
                // HasResponse true shows ✓ and false shows X.
                _cell.TxtResponseIndicator.Text = !_item.HasResponse.Value ? "X" : "✓";
            }

            // SHOW DATA FIELDS
            _cell.LinearLayoutHighlightedFields.RemoveAllViews();
            // The rows are cleared and re-inflated on every bind because holders are reused;
            // HighlightedFields must not be null, or the foreach throws.
            foreach (HighlightDataItem highlightedField in _item.HighlightedFields)
            {
                // Inflated without a parent, so the layout params come from AddView on the
                // LinearLayout.
                View datafieldItem = inflater.Inflate(Resource.Layout.recyclerview_cell_datafield_item, null);

                var header = datafieldItem.FindViewById<TextView>(Resource.Id.dataField_Header);
                var value = datafieldItem.FindViewById<TextView>(Resource.Id.dataField_Value);

                header.Text = highlightedField.Header;
                value.Text = highlightedField.Value;

                _cell.LinearLayoutHighlightedFields.AddView(datafieldItem);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            if (viewType == ViewType_Section)
            {
                View sectionCell = inflater.Inflate(Resource.Layout.recyclerview_cell_section, parent, false);
                var sectionViewHolder = new SectionViewHolder(sectionCell);
                return sectionViewHolder;
            }

            View view = inflater.Inflate(Resource.Layout.recyclerview_cell_exercise, parent, false);
            var holder = new InspectionViewHolder(view);

            // Handlers are attached once when the holder is created, so rebinding a recycled
            // holder adds no duplicates.
            holder.ItemView.Click += ItemClick;
            holder.ItemView.LongClick += ItemLongClick;

            return holder;
        }

        #region SectionedAdapter classes

        public class SectionedAdapterSection : ISectionedAdapterItem
        {
            public string Title { get; set; }
        }

        public class InspectionAdapterItem : ISectionedAdapterItem
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string Details { get; set; }
            public bool DetailsRed { get; set; }
            public string StatusColor { get; set; }

            public bool ShowRemark { get; set; }

            public bool Clickable { get; set; } = true;

            public List<HighlightDataItem> HighlightedFields { get; set; }

            /// <summary>
            /// Null means no response and hides the indicator; true and false choose the symbol.
            /// </summary>
            public bool? HasResponse { get; set; }
        }

        #endregion

        #region Click Handling

        public event EventHandler<int> OnItemClick;
        public event EventHandler<int> OnItemLongClick;

        void ItemClick(object sender, EventArgs e)
        {
            // The cast of Tag to int relies on OnBindViewHolder having stored the item Id there.
            OnItemClick?.Invoke(sender, (int)((View)sender).Tag);
        }

        void ItemLongClick(object sender, EventArgs e)
        {
            OnItemLongClick?.Invoke(sender, (int)((View)sender).Tag);
        }

        #endregion
    }
}
