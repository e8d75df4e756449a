/*
 * Lists a storage manager's contact details as a RecyclerView of UserData entries: a name header
 * followed by email and phone rows. Each row's view type is the integer value of its UserDataType,
 * and OnCreateViewHolder casts it back to pick a layout, so GetItemViewType and OnCreateViewHolder
 * must agree on that mapping. Only email and phone rows are clickable. A tap looks the entry up
 * again by the position stored in its Tag and raises OnClick with the entry's type and value.
 * Labels such as TextStorageManager, TextEmail and TextPhone come from the view model through the
 * static using.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters.ViewHolders;
using static Android.Support.V7.Widget.RecyclerView;
using static AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.EquipmentAdministrationStorageManagerViewModel;
using Context = Android.Content.Context;
using View = Android.Views.View;
using ViewHolder = Android.Support.V7.Widget.RecyclerView.ViewHolder;

namespace ixdaNix.Adapters
{
    public class EquipmentAdministrationStorageResponsibleAdapter : Adapter
    {

  
        private List<UserData> _items;
        private Context _context;
        private LayoutInflater _layoutInflater;

        public event System.Action<UserDataType , string> OnClick;

        /// <summary>
        /// A null list counts as empty, so the adapter can be attached before Items is set.
        /// </summary>
        public override int ItemCount => _items?.Count ?? 0;

        public List<UserData> Items {
            set {
                _items = value;
                NotifyDataSetChanged();
            }
        }

        public EquipmentAdministrationStorageResponsibleAdapter(Context context)
        {
            _context = context;
            _layoutInflater = LayoutInflater.FromContext(context);
        }

        public override void OnBindViewHolder(ViewHolder holder, int position)
        {
            var userData = _items[position];

            var type = userData.Type;

            // The holder cast depends on the case: OnCreateViewHolder built Name rows as
            // EquipmentListTypeViewHolder and Email and PhoneNumber rows as
            // EquipmentAdministrationStorageResponsibleViewHolder.
            switch (type) {
                case UserDataType.Name:
                    {
                        var castHolder = holder as EquipmentListTypeViewHolder;
                        // For a Value of X, the header reads the TextStorageManager label, a colon
                        // and a space, then X.
                        castHolder.SectionText.Text = TextStorageManager + ": " + userData.Value;
                        

                        castHolder.ItemView.Tag = position;
                        break;
                    }
                case UserDataType.Email:
                    {
                        var castHolder = holder as EquipmentAdministrationStorageResponsibleViewHolder;
                        castHolder.LeftText.Text = TextEmail;
                        castHolder.RightText.Text = userData.Value;

                        castHolder.ItemView.Tag = position;
                        break;
                    }
                case UserDataType.PhoneNumber:
                    {
                        var castHolder = holder as EquipmentAdministrationStorageResponsibleViewHolder;
                        castHolder.LeftText.Text = TextPhone;
                        castHolder.RightText.Text = userData.Value;

                        castHolder.ItemView.Tag = position;
                        break;
                    }
            }
        }

        public override int GetItemViewType(int position)
        {

            // The enum value doubles as the view type. For example, an Email entry reports
            // (int)UserDataType.Email, which OnCreateViewHolder casts back to UserDataType.Email.
            return (int)_items[position].Type;
        }

        public override ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            ViewHolder viewHolder = null;
            UserDataType type = (UserDataType)viewType;
            switch (type) {
                case UserDataType.Name:
                    {
                        var sectionView = _layoutInflater.Inflate(Resource.Layout.d_list_type, parent, false);
                        var sectionVH = new EquipmentListTypeViewHolder(sectionView);
                        // Header styling is applied once at creation because it is the same for
                        // every Name row; binding only changes the text.
                        sectionVH.SectionText.SetTextColor(Color.White);
                        
                        sectionVH.ItemView.Background = new ColorDrawable(new Color(Android.Support.V4.Content.ContextCompat.GetColor(_context, Resource.Color.lightGray)));
                        viewHolder = sectionVH;
                        break;
                    }
                case UserDataType.Email:
                case UserDataType.PhoneNumber:
                    {
                        var scanView = _layoutInflater.Inflate(
                            Resource.Layout.element_equipment_administration_responsible,
                            parent, false);
                        var viewHolder2 = new EquipmentAdministrationStorageResponsibleViewHolder(scanView);
                        // Only these rows get a click handler, so the Name header never raises
                        // OnClick.
                        viewHolder2.ItemView.Click += ItemView_Click;
                        viewHolder = viewHolder2;
                        break;
                    }
            }

            return viewHolder;
        }

        private void ItemView_Click(object sender , System.EventArgs e)
        {
            int position = (int)(sender as View).Tag;
            // The entry is read from _items at tap time, so the reported type and value are those
            // of the current list at that position.
            var userData = _items[position];
            OnClick.Invoke(userData.Type, userData.Value);
        }
    }
}
