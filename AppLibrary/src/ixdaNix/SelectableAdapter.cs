/*
 * Shows a sectioned RecyclerView list whose item rows can switch into a selection mode with
 * checkboxes. Section headers and SelectableSectionedAdapterItem rows share one list and are told
 * apart by GetItemViewType. Outside edit mode, a row click raises OnItemClick with the item's Id;
 * inside it, checkbox changes toggle Ids in CheckedIds, which SetEditMode empties on each call.
 * Click and checkbox handlers are attached on bind and removed when a holder is recycled. Every
 * row stores its Id in both the row Tag and the checkbox Tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7;
using Android.Support.V7.Widget;
using Java.Lang;
using AppLibrary;
using AppLibrary.Model;
using static AppLibrary.Model.Equipment;

namespace ixdaNix
{
    public class SelectableAdapter : RecyclerView.Adapter
    {
        public interface ISectionedAdapterItem { }

        bool _inEditMode;

        const int VIEWTYPE_SECTION = 1;
        const int VIEWTYPE_ITEM = 2;

        /// <summary>
        /// Ids of the checked rows. SetEditMode replaces this with a new empty list on every call,
        /// so a selection must be read before the mode changes.
        /// </summary>
        public List<int> CheckedIds { get; private set; }

        public event System.EventHandler<int> OnItemClick;

        public bool InEditMode { get { return _inEditMode; } }

        int _padding16Dp;
        Android.Content.Context _context;
        Android.Views.LayoutInflater _inflater;
        List<ISectionedAdapterItem> _data;

        public SelectableAdapter(Android.Content.Context context, List<ISectionedAdapterItem> data)
        {
            _context = context;

            _inflater = Android.Views.LayoutInflater.From(context);

            _data = data;

            var px = context.Resources.DisplayMetrics.Density;
            _padding16Dp = (int)(16 * px + 0.5f);

            CheckedIds = new List<int>();
        }

        public void SetData(List<ISectionedAdapterItem> data)
        {
            _data = data;

            NotifyDataSetChanged();
        }

        public override int ItemCount
        {
            get { return _data.Count; }
        }

        public override int GetItemViewType(int position)
        {
            // Every non-section entry is cast to SelectableSectionedAdapterItem in
            // OnBindViewHolder.
            if (_data[position] is SelectableSectionedAdapterSection)
                return VIEWTYPE_SECTION;

            return VIEWTYPE_ITEM;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (holder is SectionViewHolder)
            {
                var item = (SelectableSectionedAdapterSection)_data[position];
                var _holder = holder as SectionViewHolder;
                _holder.TxtTitle.Text = item.Title;
                return;
            }

            var _item = (SelectableSectionedAdapterItem)_data[position];
            var _cell = holder as NameAndBadgesViewHolder;

            // Sets the name colour; the TextColor check further down sets it again.
            if (_item.Destructable)
                _cell.TxtName.SetTextColor(Color.Red);
            else
                _cell.TxtName.SetTextColor(Color.Black);

            #region Icon

            // An IconResource of 0 means no icon and hides the view; otherwise the icon is tinted
            // with a colour chosen by ColorThemeConstants.Theme.
            if (_item.IconResource != 0)
            {
                _cell.Icon.Visibility = ViewStates.Visible;
                _cell.Icon.SetImageResource(_item.IconResource);
                _cell.Icon.SetColorFilter(_context.Resources.GetColor(ColorThemeConstants.Theme == ColorTheme.TALBEVIA ? Resource.Color.talbevia_icon_green : Resource.Color.themedefault), PorterDuff.Mode.SrcAtop);
            }
            else
                _cell.Icon.Visibility = ViewStates.Gone;

            #endregion

            // The background is set on every bind, white when unset, so a recycled holder never
            // keeps the previous row's background.
            if (_item.BackgroundColor != null)
                _cell.Container.Background = new Android.Graphics.Drawables.ColorDrawable(_item.BackgroundColor.Value);
            else
                _cell.Container.Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White);

            var textColor = _item.Destructable ? Android.Graphics.Color.Red : Android.Graphics.Color.Black;
            // TextColor, when set, overwrites both the black default and the red colour set for
            // Destructable above.
            if (_item.TextColor.ToArgb() != 0)
                textColor = _item.TextColor;
            _cell.TxtName.SetTextColor(textColor);

            _cell.TxtName.Text = _item.Title;

            if (_item.SpannableText != null)
            {
                _cell.TxtDetails.TextFormatted = _item.SpannableText;
                _cell.TxtDetails.Visibility = ViewStates.Visible;
            }
            else if (!System.String.IsNullOrWhiteSpace(_item.Details))
            {
                _cell.TxtDetails.Text = _item.Details;
                _cell.TxtDetails.Visibility = ViewStates.Visible;
            }
            else
                _cell.TxtDetails.Visibility = ViewStates.Gone;

            // With a details line the bottom padding is dropped, leaving 16 dp only on top; a
            // title alone gets 16 dp above and below.
            if (!System.String.IsNullOrWhiteSpace(_item.Details) || _item.SpannableText != null)
                _cell.TxtIconContainer.SetPadding(0, _padding16Dp, 0, 0);
            else
                _cell.TxtIconContainer.SetPadding(0, _padding16Dp, 0, _padding16Dp);

            // Clickable only controls the accessory image; click handlers are still wired for
            // every item row.
            _cell.ImgAccessory.Visibility = _item.Clickable ? ViewStates.Visible : ViewStates.Gone;
            _cell.CheckBox.Visibility = _inEditMode ? ViewStates.Visible : ViewStates.Gone;

            // BIND CLICK LISTENERS
            _cell.ItemView.Click -= ItemClick;
            // Paired with the removal just above, this leaves exactly one ItemClick subscription
            // when the same holder is bound again.
            _cell.ItemView.Click += ItemClick;

            _cell.ItemView.Tag = _item.Id;
            _cell.CheckBox.Tag = _item.Id;
            // The listener is detached while Checked is restored from CheckedIds; otherwise
            // setting it would call OnCheckedChanged and toggle the Id again.
            _cell.CheckBox.CheckedChange -= OnCheckedChanged;
            _cell.CheckBox.Checked = CheckedIds.Contains(_item.Id);
            _cell.CheckBox.CheckedChange += OnCheckedChanged;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(Android.Views.ViewGroup parent, int viewType)
        {
            if (viewType == VIEWTYPE_SECTION)
            {
                View sectionCell = _inflater.Inflate(Resource.Layout.recyclerview_cell_section, parent, false);
                var sectionViewHolder = new SectionViewHolder(sectionCell);
                return sectionViewHolder;
            }

            View view = _inflater.Inflate(Resource.Layout.recyclerview_cell_name_and_badges, parent, false);
            var holder = new NameAndBadgesViewHolder(view);
            // The first badge container is hidden for every holder this adapter creates.
            holder.Container_First_Badges.Visibility = ViewStates.Gone;

            return holder;
        }

        void RemoveEvents(Java.Lang.Object holder)
        {
            NameAndBadgesViewHolder _holder = holder as NameAndBadgesViewHolder;
            if (_holder != null)
            {
                _holder.CheckBox.CheckedChange -= OnCheckedChanged;
                _holder.ItemView.Click -= ItemClick;
            }
        }

        public override void OnViewDetachedFromWindow(Java.Lang.Object holder)
        {
            base.OnViewDetachedFromWindow(holder);
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            base.OnViewRecycled(holder);
            // Drops both handlers when a holder goes back to the pool; OnBindViewHolder reattaches
            // them.
            RemoveEvents(holder);
        }

        void OnCheckedChanged(object sender, CompoundButton.CheckedChangeEventArgs args)
        {
            // Toggles rather than reading the new checked state, so it stays correct only while
            // each call matches one real change; the detach in OnBindViewHolder ensures that. For
            // example, checking Id 7 adds it and unchecking removes it.
            int cid = (int)((View)sender).Tag;

            if (CheckedIds.Contains(cid))
                CheckedIds.Remove(cid);
            else
                CheckedIds.Add(cid);
        }

        /// <summary>
        /// Notifies before replacing CheckedIds. The rebind that RecyclerView schedules runs later
        /// and sees the new empty list, so every box shows unchecked.
        /// </summary>
        public void SetEditMode(bool editMode)
        {
            _inEditMode = editMode;

            NotifyDataSetChanged();

            CheckedIds = new List<int>();
        }

        #region SectionedListAdapterItem

        public class SelectableSectionedAdapterSection : ISectionedAdapterItem
        {
            public string Title { get; set; }
        }

        public class SelectableSectionedAdapterItem : ISectionedAdapterItem
        {
            public int Id { get; set; }

            public string Title { get; set; }
            public string Details { get; set; }

            public bool Clickable { get; set; } = true;
            public int IconResource { get; set; }
            public Android.Text.SpannableStringBuilder SpannableText { get; set; }

            public bool Destructable { get; set; }

            public Color? BackgroundColor { get; set; }

            /// <summary>
            /// The default value has ARGB 0, which OnBindViewHolder reads as unset, so fully
            /// transparent black cannot be chosen as a text colour.
            /// </summary>
            public Color TextColor { get; set; }
        }

        #endregion

        #region Click handling
        void ItemClick(object sender, EventArgs e)
        {
            // Resets the row background to white on every click; in edit mode nothing else happens
            // and OnItemClick is not raised.
            var id = (int)((View)sender).Tag;
            var itemView = ((View)sender);
            var container = itemView.FindViewById<LinearLayout>(Resource.Id.DCContainer);
            container.Background = new Android.Graphics.Drawables.ColorDrawable(Color.White);

            if (!_inEditMode && OnItemClick != null)
                OnItemClick(sender, id);
        }
        #endregion
    }
}
