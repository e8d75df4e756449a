/*
 * Shows the equipment of the current inspection task as sectioned rows, and opens an equipment's
 * screen on a tap or a barcode match. The rows are rebuilt from InspectionListViewModel on every
 * resume, so returning from an equipment screen shows its new state. Menu handling, barcode
 * results, completion and row conversion are public statics that take the activity as a parameter,
 * so another inspection list can share them. The current inspection, equipment and task live in
 * shared Current view models, which this screen sets and clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.Activities.Cameras;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// The equipment of the inspection task in InspectionViewModel, split into not inspected and
    /// inspected. A tap opens the equipment's actions; the menu finds equipment by barcode and
    /// completes the inspection.
    /// </summary>
    [Activity(Label = "InspectionListActivity")]
    public class InspectionListActivity : BaseActivity
    {
        /// <summary>
        /// Shared by OnInspectionMenu and OnBarcodeResult, so any activity using both has to pass
        /// its scanner results to OnBarcodeResult.
        /// </summary>
        const int REQUEST_BARCODE = 0;

        RecyclerView _recyclerView;
        InspectionListAdapter _adapter;
        InspectionListViewModel _viewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityInspectionList, InspectionViewModel.Current.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // Starts empty; OnResume supplies the rows.
            _adapter = new InspectionListAdapter(this, new List<InspectionListAdapter.ISectionedAdapterItem>());
            _recyclerView.SetAdapter(_adapter);
            _viewModel = new InspectionListViewModel();
        }

        protected override void OnResume()
        {
            base.OnResume();

            _adapter.OnItemClick += Adapter_OnItemClick;
            // Building the rows here rather than in OnCreate picks up changes made on the screens
            // opened from this list.
            _adapter.SetData(ToAdapterItems(_viewModel.GenerateItems()));
        }

        /// <summary>
        /// Leaving the list ends the task that the task list opened it with, as leaving TaskViewActivity does, so what
        /// follows (a documentation) no longer takes that task's project and function.
        /// </summary>
        public override void Finish()
        {
            // The task is cleared before base.Finish runs. Home and completion both close the list
            // through this method.
            AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.Clear();
            base.Finish();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar_inspection, menu);
            menu.FindItem(Resource.Id.menu_save_checkmark).SetTitle(InspectionListViewModel.TextComplete);
            // The shared inspection menu has an add item, which this list hides.
            menu.FindItem(Resource.Id.menu_add).SetVisible(false);
            menu.FindItem(Resource.Id.menu_info).SetTitle(InspectionViewModel.Current.TextTitleRemarks);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_info)
            {
                StartNewActivity(typeof(EquipmentRemarkActivity));
            }
            // Runs for every item, including menu_info, whose id matches none of its cases.
            OnInspectionMenu(this, item);
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The view model's barcode search and OpenEquipment are passed in, and the shared
            // handler does the rest.
            OnBarcodeResult(this, requestCode, resultCode, data, _viewModel.SearchForEquipmentFromBarcode, OpenEquipment);
        }

        void Adapter_OnItemClick(object sender, int equipmentId)
        {
            // The adapter reports the equipment id as the row; First throws if the current list
            // has no equipment with that id.
            OpenEquipment(InspectionViewModel.Current.CurrentEquipmentList.Equipment.First(x => x.Id == equipmentId));
        }

        void OpenEquipment(Equipment equipment)
        {
            // Both the current and the selected equipment are set to the same item before the
            // equipment screen opens.
            InspectionViewModel.Current.CurrentEquipment = equipment;
            InspectionViewModel.Current.SelectedEquipment = equipment;
            StartNewActivity(typeof(EquipmentActivity));
        }

        /// <summary>
        /// The menu items both inspection lists share: back, find by barcode and complete.
        /// </summary>
        public static void OnInspectionMenu(BaseActivity activity, IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    activity.Finish();
                    break;
                case Resource.Id.menu_barcode:
                    // The scanner's result comes back through the calling activity's
                    // OnActivityResult with REQUEST_BARCODE.
                    activity.StartNewActivityForResult(typeof(BarcodeScanner), REQUEST_BARCODE);
                    break;
                case Resource.Id.menu_save_checkmark:
                    CompleteInspection(activity);
                    break;
            }
        }

        /// <summary>
        /// Opens the equipment a scanned barcode finds, or says that none was found.
        /// </summary>
        public static void OnBarcodeResult(BaseActivity activity, int requestCode, Result resultCode, Intent data, Func<string, BarcodeSearchResult> find, Action<Equipment> open)
        {
            if (requestCode == REQUEST_BARCODE && resultCode == Result.Ok)
            {
                // The scanned text is read from the data extra and handed to the search function.
                var search = find(data.GetStringExtra("data"));
                if (search.WasFound)
                {
                    open(search.Equipment);
                }
                else
                {
                    activity.ShowAlert(TextManager.Current.Get("App.EquipmentAdministration", "EquipmentNotFound"));
                }
            }
        }

        /// <summary>
        /// Uploads everything pending and completes the task on the server, then closes the list.
        /// </summary>
        public static async void CompleteInspection(BaseActivity activity)
        {
            // Completing needs a network connection; when offline, nothing is uploaded and the
            // list stays open.
            if (!branoVik.NetworkManager.IsConnected)
            {
                activity.ShowAlert(GeneralTexts.TextWarning, TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
                return;
            }

            activity.StartSpinner(GeneralTexts.TextUploadingLocalData);
            var result = await InspectionViewModel.Current.CompleteInspection();
            activity.StopSpinner();

            // Only success closes the activity; on failure the result's message is shown and the
            // list stays open.
            if (result.Success)
            {
                activity.Finish();
            }
            else
            {
                activity.ShowAlert(GeneralTexts.TextError, result.Message);
            }
        }

        /// <summary>
        /// Turns the view model's section and inspection rows into adapter rows.
        /// </summary>
        public static List<InspectionListAdapter.ISectionedAdapterItem> ToAdapterItems(List<IListItem> items)
        {
            // Every item that is not a SectionItem is cast to InspectionItem, so any other kind
            // would make the cast throw. For example, a section followed by two inspections gives
            // one header and two rows.
            return items.Select(x => x is SectionItem section
                    ? (InspectionListAdapter.ISectionedAdapterItem)new InspectionListAdapter.SectionedAdapterSection { Title = section.Title }
                    : ToAdapterItem((InspectionItem)x))
                .ToList();
        }

        static InspectionListAdapter.InspectionAdapterItem ToAdapterItem(InspectionItem item)
        {
            // A field-by-field copy that keeps the view model's Id, so a click can find the
            // equipment again.
            return new InspectionListAdapter.InspectionAdapterItem
            {
                Id = item.Id,
                Title = item.Title,
                Details = item.Details,
                DetailsRed = item.DetailsRed,
                StatusColor = item.StatusColor,
                ShowRemark = item.ShowRemark,
                HasResponse = item.HasResponse,
                HighlightedFields = item.HighlightedFields
            };
        }
    }
}
