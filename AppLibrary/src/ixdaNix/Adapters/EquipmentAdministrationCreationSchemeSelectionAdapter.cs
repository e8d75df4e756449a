/*
 * Binds a list of equipment schemes to a RecyclerView as tappable rows, each showing the scheme
 * name and a theme-tinted right arrow. The owner assigns Items, which refreshes the whole list.
 * OnCreateViewHolder wires each new row's click to ItemView_Click, and OnBindViewHolder stores the
 * scheme's Id in the row's Tag. A tap reads that Tag back and raises OnItemClick with it, so
 * subscribers receive the scheme Id rather than the row position.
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

namespace ixdaNix.Adapters
{
    public class EquipmentAdministrationCreationSchemeSelectionAdapter : Adapter
    {
        private List<EquipmentSchemeData> _items;

        private Context _context;
        private LayoutInflater _layoutInflater;

        public event System.Action<int> OnItemClick;

        /// <summary>
        /// Setting the list replaces it wholesale and calls NotifyDataSetChanged, so every visible
        /// row is rebound; there is no per-item change notification.
        /// </summary>
        public List<EquipmentSchemeData> Items {
            get => _items;
            set {
                _items = value;
                NotifyDataSetChanged();
            }
        }

        public override int ItemCount => _items.Count;
      
        private enum ViewType {
            Header,
            Scheme
        }

        public EquipmentAdministrationCreationSchemeSelectionAdapter(Context context)
        {
            _context = context;
            _layoutInflater = LayoutInflater.FromContext(context);
        }

        public override int GetItemViewType(int position)
        {
            // Every row reports the Scheme view type, so a single holder layout serves the whole
            // list.
            return (int)ViewType.Scheme;
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var scanView = _layoutInflater.Inflate(Resource.Layout.element_equipment_administration_choose_list_item, parent, false);

            
            var viewHolder = new NameAndBadgesViewHolder(scanView);
            // The click handler is attached once per holder here, not in OnBindViewHolder, so
            // recycled holders do not collect duplicate subscriptions; the row's identity comes
            // from the Tag set at bind time.
            viewHolder.ItemView.Click += ItemView_Click;

            return viewHolder;
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var scheme = _items[position];
            
            var castHolder = holder as NameAndBadgesViewHolder;
            
            // This Tag carries the scheme Id, and ItemView_Click reads it back as the value passed
            // to OnItemClick.
            castHolder.ItemView.Tag = scheme.Id;

            castHolder.TxtName.Text = scheme.Name;
           
               castHolder.Icon.Visibility = ViewStates.Visible;
               castHolder.Icon.SetImageResource(Resource.Drawable.ArrowRight);
               // The arrow tint follows the theme: standardPurple for TALBEVIA, standardDarkPurple
               // otherwise. SrcAtop tints only the arrow's drawn pixels.
               castHolder.Icon.SetColorFilter(_context.Resources.GetColor( AppLibrary.ColorThemeConstants.Theme == AppLibrary.Model.ColorTheme.TALBEVIA ? Resource.Color.standardPurple : Resource.Color.standardDarkPurple), PorterDuff.Mode.SrcAtop);
        }

        private void ItemView_Click(object sender , EventArgs e)
        {
            int position = (int)(sender as View).Tag;
            OnItemClick?.Invoke(position);
        }
    }
}
