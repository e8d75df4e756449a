/*
 * Shows equipment as a flat RecyclerView list of storage rows, each followed by its own equipment
 * cells when it is expanded. LoadList rebuilds the flat _items list from the storage data and the
 * OpenSections map, and ItemCount, GetItemViewType and OnBindViewHolder all index into that one
 * list. Tapping a storage row toggles its entry in OpenSections and calls LoadList again, so
 * expanded state outlives a new Items assignment as long as storage ids stay the same. Row views
 * carry an id in ItemView.Tag, which the click handlers read back to raise OnItemClick and
 * OnItemLongClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters.ViewHolders;

namespace ixdaNix.Adapters
{
    public class EquipmentAdministrationListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The integer values of these members are what GetItemViewType returns and what
        /// OnCreateViewHolder switches on.
        /// </summary>
        public enum EquipmentListViewHolderType
        {
            StorageSection,
            TypeSection,
            Item
        }

        public event System.EventHandler<int> OnItemClick;
        public event System.EventHandler<int> OnItemLongClick;
        /// <summary>
        /// Keyed by storage id, where true means expanded and a missing key counts as collapsed;
        /// entries are never removed here, so a toggled id keeps its state across reloads.
        /// </summary>
        public Dictionary<int, bool> OpenSections { get; private set; }

        /// <summary>
        /// Has only a setter: assigning replaces the storage data and rebuilds the rows at once,
        /// raising a full data-set change.
        /// </summary>
        public List<EquipmentAdministrationListViewModel.EquipmentListData> Items { set { _internalList = value; LoadList();} }
        /// <summary>
        /// Counts flattened rows rather than storages, and is zero until a row list exists.
        /// </summary>
        public override int ItemCount => _items?.Count ?? 0;

        private int _count;
        private List<EquipmentAdministrationListViewModel.EquipmentListData> _internalList;
        private List<IEquipmentCell> _items;
        LayoutInflater inflater;
        private Context _context;

        public EquipmentAdministrationListAdapter(Context context, List<EquipmentAdministrationListViewModel.EquipmentListData> items)
        {
            _context = context;
            OpenSections = new Dictionary<int, bool>();
            inflater = LayoutInflater.From(context);
            _internalList = items;
            LoadList();
        }

        /// <summary>
        /// Each storage entry becomes one row, followed by all of its Equipment cells only when
        /// OpenSections holds true for its id. For example, storage 1 with three cells and storage
        /// 2, with OpenSections {1: true}, give rows S1, c1, c2, c3, S2, so ItemCount is 5. A null
        /// source gives an empty list, and the whole adapter is refreshed rather than just the
        /// changed range.
        /// </summary>
        private void LoadList()
        {
            if (_items == null)
            {
                _items = new List<IEquipmentCell>();
            }
            else
            {
                _items.Clear();
            }

            if (_internalList != null)
            {
                foreach (var i in _internalList)
                {
                    _items.Add(i);
                    if (OpenSections.ContainsKey(i.Id) && 
                        OpenSections[i.Id] )
                    {
                        _items.AddRange(i.Equipment);
                    }
                }
            }

            NotifyDataSetChanged();
        }

        /// <summary>
        /// The storage check runs first; any row that is neither a storage entry nor an
        /// EquipmentSection is treated as an equipment item.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var row = _items[position];
            if (row is EquipmentAdministrationListViewModel.EquipmentListData)
            {
                return (int) EquipmentListViewHolderType.StorageSection;
            }
            else if (row is EquipmentSection)
            {
                return (int) EquipmentListViewHolderType.TypeSection;
            }

            return (int) EquipmentListViewHolderType.Item;
        }

        /// <summary>
        /// Handlers are attached once here at creation rather than at bind time, so a recycled
        /// holder does not collect extra subscriptions; they read the Tag set during binding to
        /// find the current id.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == (int)EquipmentListViewHolderType.StorageSection)
            {
                var view = inflater.Inflate(Resource.Layout.folder_item, parent, false);
                var viewHolder = new EquipmentStorageSectionViewHolder(view);
                viewHolder.ItemView.Click += OnStorageSectionClick;
                viewHolder.ItemView.LongClick += OnStorageSectionLongClick;
                return viewHolder;
            }
            else if (viewType == (int)EquipmentListViewHolderType.TypeSection)
            {
                var view = inflater.Inflate(Resource.Layout.equipment_type_header, parent, false);
                var viewHolder = new EquipmentListTypeViewHolder(view);
                // Type headers get only a long click, and it reuses the storage handler; since
                // their Tag is the owning StorageId, a long press on a type header reports that
                // storage's id. With no Click handler, tapping a header toggles nothing.
                viewHolder.ItemView.LongClick += OnStorageSectionLongClick;
                return viewHolder;
            }
            var view2 = inflater.Inflate(Resource.Layout.projects_equipment_item, parent, false);
            var viewHolder2 = new EquipmentListItemViewHolder(view2);
            viewHolder2.ItemView.Click += ItemClick;
            return viewHolder2;
        }

        /// <summary>
        /// Each branch sets visibility, text and color explicitly for both the shown and the hidden
        /// case, because a recycled holder keeps whatever the previous row left on it.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var row = _items[position];
            if (row is EquipmentAdministrationListViewModel.EquipmentListData rowAsList)
            {
                var viewHolder = holder as EquipmentStorageSectionViewHolder;
                // The bracketed count includes only EquipmentMinimal entries, so type headers
                // inside Equipment are not counted.
                viewHolder.TopText.Text = $"{rowAsList.Name} ({rowAsList.Equipment.Count(x => x is EquipmentMinimal)})";
                viewHolder.Id = rowAsList.Id;
                // OnStorageSectionClick and OnStorageSectionLongClick read this Tag back to find
                // the storage.
                viewHolder.ItemView.Tag = rowAsList.Id; 
                if (OpenSections.ContainsKey(viewHolder.Id))
                {
                    viewHolder.SetOpen(OpenSections[viewHolder.Id]);
                }
                else
                {
                    viewHolder.SetOpen(false);
                }

                // Each of the three badge labels is hidden when its count is zero or less and
                // otherwise shows the number.
                if (rowAsList.InspectionOverdueCount > 0)
                {
                    viewHolder.FirstLabel.Text = $"{rowAsList.InspectionOverdueCount}";
                    viewHolder.FirstLabel.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.FirstLabel.Visibility = ViewStates.Gone;
                }
                if (rowAsList.InspectionCloseCount > 0)
                {
                    viewHolder.SecondLabel.Text = $"{rowAsList.InspectionCloseCount}";
                    viewHolder.SecondLabel.Visibility = ViewStates.Visible;

                    viewHolder.SecondLabel.Background.SetColorFilter(Android.Graphics.Color.Orange, PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    viewHolder.SecondLabel.Visibility = ViewStates.Gone;
                }

                if (rowAsList.SubmissionCount > 0)
                {
                    viewHolder.ThirdLabel.Text = $"{rowAsList.SubmissionCount}";
                    viewHolder.ThirdLabel.Visibility = ViewStates.Visible;
                    viewHolder.ThirdLabel.Background.SetColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(_context, Resource.Color.midnight_blue)), PorterDuff.Mode.SrcAtop);
                }
                else
                {
                    viewHolder.ThirdLabel.Visibility = ViewStates.Gone;
                }
            }
            else if (row is EquipmentMinimal rowAsItem)
            {
                var viewHolder = holder as EquipmentListItemViewHolder;
                viewHolder.ItemView.Tag = rowAsItem.Id; 
                viewHolder.TopText.Text = rowAsItem.Name;
                // Without a status, both colors become transparent and the text is cleared, so a
                // recycled row cannot keep an earlier status.
                if (rowAsItem.Status == null)
                {
                    viewHolder.StatusText.BackgroundColor = Android.Graphics.Color.Transparent;
                    viewHolder.StatusText.TextColor = Android.Graphics.Color.Transparent;
                    viewHolder.StatusText.Text = "";
                    viewHolder.ShowDivider = true;
                }
                else
                {
                    viewHolder.StatusText.BackgroundColor = Android.Graphics.Color.ParseColor(rowAsItem.Status.Color);
                    viewHolder.StatusText.TextColor = Android.Graphics.Color.Red;
                    viewHolder.StatusText.Text = rowAsItem.Status.Name;
                }

                // Get two images to be able to use different alpha on alert text and background
                var textDrawable = ContextCompat.GetDrawable(_context, Resource.Mipmap.tag);
                var backgroundDrawable = ContextCompat.GetDrawable(_context, Resource.Mipmap.tag);

                (string description, Android.Graphics.Color textColor, bool isClickable) = EquipmentAdministrationListViewModel.AlertColorAndTextForEquipment(_context, rowAsItem);
                if (string.IsNullOrWhiteSpace(description))
                {
                    viewHolder.AlertText.Visibility = ViewStates.Gone;
                    viewHolder.AlertTextBack.Visibility = ViewStates.Gone;
                }
                else
                {
                    viewHolder.AlertText.Text = description;
                    viewHolder.AlertTextBack.Text = description;
            
                    // Multiply mode tints the drawable's pixels by the color while keeping its
                    // shape and transparency.
                    textDrawable.SetColorFilter(new PorterDuffColorFilter(textColor, PorterDuff.Mode.Multiply));
                    viewHolder.AlertText.Background = textDrawable;
                    viewHolder.AlertText.Visibility = ViewStates.Visible;


                    if (isClickable)
                    {
                        backgroundDrawable.SetColorFilter(new PorterDuffColorFilter(new Android.Graphics.Color(ContextCompat.GetColor(_context, Resource.Color.midnight_blue)), PorterDuff.Mode.Multiply));
                        viewHolder.AlertTextBack.Background = backgroundDrawable;

                        viewHolder.AlertTextBack.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        viewHolder.AlertTextBack.Visibility = ViewStates.Gone;
                    }
                }

                viewHolder.TopText.SetTextColor(Android.Graphics.Color.Black);

                // Only fields flagged Show are passed on, as label and value pairs in their
                // original order.
                var fieldsToPresent = rowAsItem.FieldValues.Where(x => x.Show).Select(x => new ValueTuple<string, string>(x.Label, x.Value)).ToList();
                
                if (fieldsToPresent.Count > 0)
                {
                    viewHolder.BottomText.Visibility = ViewStates.Visible;
                    viewHolder.BottomText.TextFormatted = SetupTextForEquipmentCell(fieldsToPresent);
                    
                    // Asks for a new layout pass, as the multi-line text can change the row's
                    // height.
                    viewHolder.ItemView.RequestLayout();
                }
                else
                {
                    viewHolder.BottomText.Visibility = ViewStates.Gone;
                }

                viewHolder.ItemView.Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White);
            }
            else if (row is EquipmentSection rowAsType)
            {
                var viewHolder = holder as EquipmentListTypeViewHolder;
                // Type headers are tagged with the id of the storage they belong to, not an id of
                // their own.
                viewHolder.ItemView.Tag = rowAsType.StorageId; 
                viewHolder.SectionText.Text = rowAsType.SectionName;

                viewHolder.SectionText.SetTextColor(Android.Graphics.Color.White);
                viewHolder.ItemView.Background = new Android.Graphics.Drawables.ColorDrawable(new Android.Graphics.Color(ContextCompat.GetColor(_context, Resource.Color.midnight_blue)));
            }
        }

        /// <summary>
        /// Only positive ids raise OnItemClick; a Tag of zero or less is ignored.
        /// </summary>
        private void ItemClick(object sender, System.EventArgs e)
        {
            var id = (int)((View)sender).Tag;
            if (id > 0)
            {
                OnItemClick?.Invoke(sender, id);
            }
        }

        /// <summary>
        /// Works in two passes. The first joins "label: value" pairs with newlines; the second
        /// walks the same pairs and rebuilds each label the same way, so the span offsets line up
        /// with the text. Labels are bold black and values normal gray, all at 80% size. For
        /// ("Type", "Drill") and ("Serial", null) the text is "Type: Drill\nSerial: ", with label
        /// spans 0–6 and 11–20 and value spans 6–11 and 20–20. An empty list gives an empty string
        /// with no spans.
        /// </summary>
        public static Android.Text.SpannableString SetupTextForEquipmentCell(List<ValueTuple<string, string>> labelValues)
        {
            string totalText = "";
            for(int i = 0; i < labelValues.Count; i++)
            {
                var fieldAndValue = labelValues[i];
                var label = fieldAndValue.Item1;
                var value = fieldAndValue.Item2;
                if (i == 0)
                {
                    label = $"{label}: ";
                }
                else
                {
                    label = $"\n{label}: ";
                }
                
                totalText = $"{totalText}{label}{value}";
            }

            var spanText = new Android.Text.SpannableString(totalText);

            var position = 0;
            for (int i = 0; i < labelValues.Count; i++)
            {
                var fieldAndValue = labelValues[i];
                var label = fieldAndValue.Item1;
                var value = fieldAndValue.Item2 ?? "";

                if (i == 0)
                {
                    label = $"{label}: ";
                }
                else
                {
                    // The leading newline is part of the label, so it falls inside the label's
                    // spans.
                    label = $"\n{label}: ";
                }

                spanText.SetSpan(new Android.Text.Style.ForegroundColorSpan(Android.Graphics.Color.Black), position, position + label.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                spanText.SetSpan(new Android.Text.Style.RelativeSizeSpan(0.8f), position, position + label.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                spanText.SetSpan(new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Bold), position, position + label.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                position += label.Length;

                // A null value counts as empty here, as it was concatenated as empty in the
                // first pass.
                spanText.SetSpan(new Android.Text.Style.ForegroundColorSpan(Android.Graphics.Color.Gray), position, position + value.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                spanText.SetSpan(new Android.Text.Style.RelativeSizeSpan(0.8f), position, position + value.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                spanText.SetSpan(new Android.Text.Style.StyleSpan(Android.Graphics.TypefaceStyle.Normal), position, position + value.Length, Android.Text.SpanTypes.ExclusiveExclusive);
                
                position += value.Length;
            }
            return spanText;
        }

        /// <summary>
        /// The first tap on a storage adds it as open, and later taps flip the stored value; the
        /// full rebuild in LoadList then inserts or removes its cells.
        /// </summary>
        private void OnStorageSectionClick(object sender, System.EventArgs e)
        {
            var id = (int)((View)sender).Tag;
            if (OpenSections.ContainsKey(id))
            {
                OpenSections[id] = !OpenSections[id];
            }
            else
            {
                OpenSections.Add(id, true);
            }
            LoadList();
        }

        /// <summary>
        /// Raised for both storage rows and type headers; ids of zero or less are ignored.
        /// </summary>
        private void OnStorageSectionLongClick(object sender, System.EventArgs e)
        {
            var id = (int)((View)sender).Tag;
            if (id > 0)
            {
                OnItemLongClick?.Invoke(sender, id);
            }
        }


    }
}
