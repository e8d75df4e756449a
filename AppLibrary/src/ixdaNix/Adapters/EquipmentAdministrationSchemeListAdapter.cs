/*
 * Shows equipment schemes as rows that pair each EquipmentMinimal with a flag saying whether it
 * has already been scanned. A scanned scheme gets a check icon and a disabled row, while an
 * unscanned one gets an arrow and stays tappable. Each row's Tag holds its position, and a tap
 * raises OnItemClick with that index into Items.
 */
using AppLibrary.Model;
using ixdaNix.Adapters.ViewHolders;
using static Android.Support.V7.Widget.RecyclerView;
using ViewHolder = Android.Support.V7.Widget.RecyclerView.ViewHolder;
using Context = Android.Content.Context;
using ViewGroup = Android.Views.ViewGroup;
using View = Android.Views.View;
using LayoutInflater = Android.Views.LayoutInflater;

namespace ixdaNix.Adapters
{
    public class EquipmentAdministrationSchemeListAdapter : Adapter {
        /// <summary>
        /// Each tuple is the scheme and its already-scanned flag; the constructor turns a null
        /// argument into an empty array so ItemCount works before Items is set.
        /// </summary>
        private (EquipmentMinimal, bool)[] _items;
        private Context _context;
        private LayoutInflater _layoutInflater;

        public override int ItemCount { get { return _items.Length; } }

        public (EquipmentMinimal , bool)[] Items {
            set {
                _items = value;
                NotifyDataSetChanged();
            }
        }

        public event System.Action<int> OnItemClick;

        public EquipmentAdministrationSchemeListAdapter(Context context , (EquipmentMinimal , bool)[] items = null)
        {
            if (items == null) {
                _items = new (EquipmentMinimal, bool)[0];
            }
            else {
                _items = items;
            }

            _context = context;
            _layoutInflater = LayoutInflater.FromContext(_context);
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = _layoutInflater.Inflate(Resource.Layout.element_equipment_administration_schemelist_item , parent, false);
            var vh = new EquipmentAdministrationSchemeListViewHolder(v);
            vh.ItemView.Click += this.ItemView_Click;
            return vh;
        }

        public override void OnBindViewHolder(ViewHolder holder,
            int position) {
            var castHolder = holder as EquipmentAdministrationSchemeListViewHolder;
            var tuple = _items[position];
            var scheme = tuple.Item1;
            bool alreadyScanned = tuple.Item2;
            castHolder.SchemeText.Text = scheme.Name;
            castHolder.CurrentIconMode =
                alreadyScanned
                    ? EquipmentAdministrationSchemeListViewHolder.IconMode.Check
                    : EquipmentAdministrationSchemeListViewHolder.IconMode.Arrow;
            // A disabled view does not fire its click listener, so taps on scanned schemes never
            // reach OnItemClick.
            castHolder.ItemView.Enabled = !alreadyScanned;


            // The Tag here is the list position, so OnItemClick reports an index into the tuple
            // array, unlike the scheme-selection adapter that reports an Id.
            castHolder.ItemView.Tag = position;
        }

        private void ItemView_Click(object sender, System.EventArgs e) {
            int position = (int)(sender as View).Tag;
            this.OnItemClick?.Invoke(position);
        }
    }
}
