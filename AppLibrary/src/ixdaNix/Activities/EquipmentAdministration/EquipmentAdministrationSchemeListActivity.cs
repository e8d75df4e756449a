/*
 * Shows a list of equipment, each paired with a flag saying whether it already has a scheme.
 * OnCreate attaches an empty adapter and starts an async load; when the load succeeds, the view
 * model's list fills the adapter. OnResume fills it again and subscribes to item clicks, and
 * OnPause unsubscribes. Tapping an item with no scheme prepares one, then opens the scheme editor.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters;
using System;

namespace ixdaNix.Activities.EquipmentAdministration
{
    [Activity(Label = "", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class EquipmentAdministrationSchemeListActivity : BaseActivity
    {
        private EquipmentAdministrationSchemeListViewModel _viewModel = null!;
        private RecyclerView _recyclerView = null!;
        private EquipmentAdministrationSchemeListAdapter _adapter = null!;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_equipment_administration_scheme_list, EquipmentAdministrationSchemeListViewModel.TextReturnSchemes);
            SupportActionBar!.SetDisplayHomeAsUpEnabled(true);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.rvEquipment)!;
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter starts with no items until Initialize or OnResume assigns them.
            _adapter = new EquipmentAdministrationSchemeListAdapter(this, null);
            _recyclerView.SetAdapter(_adapter);

            _viewModel = new EquipmentAdministrationSchemeListViewModel();
            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Paired with the removal in OnPause, so only one handler is attached and clicks are
            // handled only while the activity is resumed.
            _adapter.OnItemClick += Adapter_OnItemClick;
            // Before the first load finishes, Loaded is false and Initialize fills the list
            // instead.
            if (_viewModel.Loaded)
            {
                _adapter.Items = _viewModel.EquipmentWithSchemes;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
                OnBackPressed();
            // Returns true for every item, so no selection reaches the base implementation.
            return true;
        }

        private async void Initialize()
        {
            var result = await _viewModel.Initialize();
            if (result)
            {
                _adapter.Items = _viewModel.EquipmentWithSchemes;
            }
        }

        private async void Adapter_OnItemClick(int index)
        {
            var (equipment, hasScheme) = _viewModel.EquipmentWithSchemes[index];
            // Tapping an item that already has a scheme does nothing.
            if (!hasScheme)
            {
                // The editor starts only after preparation completes.
                await _viewModel.PrepareScheme(index);
                RunOnUiThread(() =>
                {
                    StartNewActivity(typeof(CreateEditSchemeActivity));
                });
            }
        }
    }
}
