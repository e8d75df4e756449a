/*
 * Shows one tab of storages with their equipment, built from the view model's main or project
 * storages. Searches, barcode and NFC taps and storage long clicks go out through Listener with
 * this tab's storage type. The view model does the selection work, and the fragment tells the
 * listener only when it succeeds. UpdateData refills the list and checks again which search
 * buttons to show, so it must come after OnCreateView.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters;

namespace ixdaNix.Fragments.EquipmentAdministration
{
    /// <summary>
    /// One tab of the equipment administration: the storages of one type with their equipment,
    /// a search field and barcode and NFC search. The host gets the user's actions through
    /// Listener.
    /// </summary>
    public class EquipmentAdministrationListFragment : Fragment
    {
        /// <summary>
        /// Callbacks the host implements; the storage type tells it which tab the action came from.
        /// </summary>
        public interface IEquipmentListFragmentListener
        {
            void OnSearched(string text, StorageType type);
            void OnBarcodeSearch(StorageType type);
            void OnNFCSearch(StorageType type);
            void OnStorageLongClick();
            void OnEquipmentSelected();
        }

        public IEquipmentListFragmentListener Listener { get; set; }

        /// <summary>
        /// The fragment's view; null until OnCreateView has run.
        /// </summary>
        public View view { get; private set; }

        /// <summary>
        /// Storage type of this tab; it picks the storage list and is passed with every search.
        /// </summary>
        readonly StorageType _type;
        /// <summary>
        /// Given by the host; its ShowQR and ShowNFC decide which search buttons show.
        /// </summary>
        readonly EquipmentAdministrationListViewModel _viewModel;
        EquipmentAdministrationListAdapter _adapter;
        View _scanButton;
        View _nfcButton;

        public EquipmentAdministrationListFragment(StorageType type, EquipmentAdministrationListViewModel viewModel)
        {
            _type = type;
            _viewModel = viewModel;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Kept in the view property so the host can reach it once it exists.
            view = inflater.Inflate(Resource.Layout.FragmentEquipmentAdministrationList, container, false);

            var searchBar = view.FindViewById<EditText>(Resource.Id.searchBar);
            var list = view.FindViewById<RecyclerView>(Resource.Id.list);
            _scanButton = view.FindViewById(Resource.Id.scanButton);
            _nfcButton = view.FindViewById(Resource.Id.nfcButton);

            searchBar.Hint = EquipmentAdministrationListViewModel.TextSearchForEquipment;
            // Raised on every text change, so the listener sees each keystroke.
            searchBar.TextChanged += (sender, e) => Listener?.OnSearched(searchBar.Text, _type);
            _scanButton.Click += (sender, e) => Listener?.OnBarcodeSearch(_type);
            _nfcButton.Click += (sender, e) => Listener?.OnNFCSearch(_type);

            // The main tab shows MainStorages, and any other type shows ProjectStorages.
            _adapter = new EquipmentAdministrationListAdapter(Activity, _type == StorageType.Main ? _viewModel.MainStorages : _viewModel.ProjectStorages);
            _adapter.OnItemClick += Adapter_OnItemClick;
            _adapter.OnItemLongClick += Adapter_OnItemLongClick;
            list.SetLayoutManager(new LinearLayoutManager(Activity));
            list.SetAdapter(_adapter);

            UpdateSearchButtons();

            return view;
        }

        public void UpdateData(List<EquipmentAdministrationListViewModel.EquipmentListData> data)
        {
            // The adapter's items are replaced as a whole.
            _adapter.Items = data;
            UpdateSearchButtons();
        }

        // The view model knows the QR and NFC settings only once it has loaded.
        void UpdateSearchButtons()
        {
            _scanButton.Visibility = _viewModel.ShowQR ? ViewStates.Visible : ViewStates.Gone;
            _nfcButton.Visibility = _viewModel.ShowNFC ? ViewStates.Visible : ViewStates.Gone;
        }

        async void Adapter_OnItemClick(object sender, int id)
        {
            // The listener hears only of a selection that the view model reports as OK.
            if (await _viewModel.SelectEquipmentById(id) == EquipmentAdministrationListViewModel.ActionType.OK)
            {
                Listener?.OnEquipmentSelected();
            }
        }

        void Adapter_OnItemLongClick(object sender, int id)
        {
            // A long click notifies the listener only when the view model shows the responsibles
            // for that storage.
            if (_viewModel.ShowStorageResponsiblesById(id, _type))
            {
                Listener?.OnStorageLongClick();
            }
        }
    }
}
