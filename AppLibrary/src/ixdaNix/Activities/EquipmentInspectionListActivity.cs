using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.Activities.EquipmentAdministration;
using Newtonsoft.Json;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// The equipment of an inspection task (the equipment-administration kind), split into not
    /// inspected and inspected. A tap opens the equipment's inspection actions; the menu finds
    /// equipment by barcode, registers new equipment at the task's storage and completes the
    /// inspection. Extras: currentStorageId and currentTaskId.
    /// </summary>
    [Activity(Label = "EquipmentInspectionListActivity")]
    public class EquipmentInspectionListActivity : BaseActivity
    {
        RecyclerView _recyclerView;
        InspectionListAdapter _adapter;
        InspectionListViewModel _viewModel;
        bool _loaded;

        IEnumerable<Equipment> AllEquipment => InspectionViewModel.Current.EquipmentLists.SelectMany(x => x.Equipment);

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityInspectionList, InspectionViewModel.Current.TextTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new InspectionListAdapter(this, new List<InspectionListAdapter.ISectionedAdapterItem>());
            _recyclerView.SetAdapter(_adapter);
            _viewModel = new InspectionListViewModel();
        }

        /// <summary>
        /// The list is built from the equipment the caller loaded; after an inspection or a new
        /// equipment it is loaded again, from the device when there is no connection.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            _adapter.OnItemClick += Adapter_OnItemClick;

            if (_loaded)
            {
                StartSpinner();
                await InspectionViewModel.Current.UpdateEquipmentAndInspections(!branoVik.NetworkManager.IsConnected);
                StopSpinner();
            }
            _loaded = true;

            _adapter.SetData(InspectionListActivity.ToAdapterItems(_viewModel.GenerateEquipmentInspectionItem()));
        }

        /// <summary>
        /// Leaving the list ends the task that the task list opened it with, as leaving TaskViewActivity does, so what
        /// follows (a documentation) no longer takes that task's project and function.
        /// </summary>
        public override void Finish()
        {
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
            menu.FindItem(Resource.Id.menu_add).SetTitle(InspectionListViewModel.TextCreateEquipment);
            menu.FindItem(Resource.Id.menu_info).SetVisible(false);
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_add)
            {
                var bundle = new Bundle();
                bundle.PutBoolean("fromInspection", true);
                bundle.PutInt("currentStorageId", Intent.GetIntExtra("currentStorageId", 0));
                bundle.PutInt("currentTaskId", Intent.GetIntExtra("currentTaskId", 0));
                StartNewActivity(typeof(EquipmentAdministrationCreationActivity), bundle);
            }
            InspectionListActivity.OnInspectionMenu(this, item);
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            InspectionListActivity.OnBarcodeResult(this, requestCode, resultCode, data, _viewModel.SearchForEquipmentFromBarcodeNew, OpenEquipment);
        }

        void Adapter_OnItemClick(object sender, int equipmentId)
        {
            OpenEquipment(AllEquipment.First(x => x.Id == equipmentId));
        }

        void OpenEquipment(Equipment equipment)
        {
            var taskId = InspectionViewModel.Current.CurrentTask.Id;
            var response = equipment.CombinedTaskEquipmentResponses.FirstOrDefault(x => x.TaskId == taskId && (x.Done || x.IsUploaded));

            InspectionViewModel.Current.CurrentEquipment = equipment;

            var bundle = new Bundle();
            bundle.PutString("currentEquipment", JsonConvert.SerializeObject(equipment));
            bundle.PutString("title", equipment.Name);
            bundle.PutBoolean("isInspected", response != null);
            bundle.PutBoolean("hasLocalInspection", response != null && !response.IsUploaded);
            StartNewActivity(typeof(EquipmentInspectionActivity), bundle);
        }
    }
}
