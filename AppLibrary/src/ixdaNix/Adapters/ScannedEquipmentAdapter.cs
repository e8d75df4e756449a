/*
 * Lists scanned equipment by name, each row with a remove button. Each remove button's Tag holds
 * its row position, and a tap raises OnRemoveClicked with that position. Every button wired in
 * OnCreateViewHolder is recorded so that RemoveAllEvents can later unsubscribe them all.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.Adapters.ViewHolders;
using static Android.Support.V7.Widget.RecyclerView;

namespace ixdaNix.Adapters
{
    public class ScannedEquipmentAdapter : Adapter {
        private Context _context;
        private LayoutInflater _layoutInflater;

        /// <summary>
        /// Holds every remove button that has had the click handler attached; the list is created
        /// on first use.
        /// </summary>
        private List<Button> _buttonList;

        public override int ItemCount {
            get { return _equipment?.Count ?? 0; }
        }

        private List<EquipmentMinimal> _equipment;
        public List<EquipmentMinimal> Equipment {
            set {
                _equipment = value;
                NotifyDataSetChanged();
            }
        }

        public event System.Action<int> OnRemoveClicked;

        public ScannedEquipmentAdapter(Context context)
        {
            _context = context;
            _layoutInflater = LayoutInflater.FromContext(context);
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var item = _equipment[position];

            var castHolder = holder as ScannedEquipmentViewHolder;
            
            // The Tag is refreshed on every bind so a recycled button reports its current row.
            castHolder.RemoveButton.Tag = position;

            castHolder.RemoveButton.Text = GeneralTexts.TextRemove;

            castHolder.NameText.Text = item.Name;
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var v = _layoutInflater.Inflate(Resource.Layout.element_equipmentadmin_scanned_equipment_item, parent , false);

            var vh = new ScannedEquipmentViewHolder(v);
            
            AddEventToButton(vh.RemoveButton, RemoveButton_Click);

            return vh;
        }

        /// <summary>
        /// Subscribes RemoveButton_Click to the button and records the button in _buttonList, so
        /// RemoveAllEvents can detach the same handler.
        /// </summary>
        void AddEventToButton(Button button , Action<object , EventArgs> e)
        {
            button.Click += RemoveButton_Click;
            //Save to remove them later
            if (_buttonList == null) {
                _buttonList = new List<Button>();
            }

            _buttonList.Add(button);
        }

        void RemoveButton_Click(object sender , EventArgs e)
        {
            int position = (int)(sender as View).Tag;
            OnRemoveClicked?.Invoke(position);
        }

        /// <summary>
        /// After this call, recorded buttons no longer raise OnRemoveClicked. The list itself is
        /// kept, and buttons created later are wired and recorded again.
        /// </summary>
        public void RemoveAllEvents()
        {
            if (_buttonList != null) {
                foreach (var b in _buttonList) {
                    if (b != null) {
                        b.Click -= RemoveButton_Click;
                    }
                }
            }
        }
    }
}
