/*
 * Lets the user name a new storage and choose which statuses it allows, then saves both through
 * EquipmentAdministrationCreateStorageViewModel. OnCreate builds an empty list and awaits the view
 * model's Initialize; after that the status label and rows appear. ShowStatuses rebuilds every row
 * from the view model's Statuses and ActiveStatuses arrays, which share indexes, and it runs again
 * after each toggle. The save handler is attached only while the screen is resumed, and the screen
 * closes only when the view model reports Saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// Creates the storage the caller asked for: a name, and for a main storage the statuses its
    /// equipment may have. Needs a connection, which the callers check.
    /// </summary>
    [Activity(Label = "")]
    public class EquipmentAdministrationCreateStorageActivity : BaseActivity
    {
        /// <summary>
        /// Holds the status list, the ticked flags and the save logic; the activity keeps no status
        /// state of its own.
        /// </summary>
        EquipmentAdministrationCreateStorageViewModel _viewModel;
        EditText _editName;
        SelectableAdapter _adapter;
        Button _btnSave;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityEquipmentAdministrationCreateStorage, EquipmentAdministrationCreateStorageViewModel.TextCreateStorage);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _editName = FindViewById<EditText>(Resource.Id.edit_text_name);
            var statusesLabel = FindViewById<TextView>(Resource.Id.statusLabelText);
            var list = FindViewById<RecyclerView>(Resource.Id.list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            // The adapter starts empty and is filled by ShowStatuses once Initialize has finished.
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            _adapter.OnItemClick += Adapter_OnItemClick;
            list.SetAdapter(_adapter);
            _btnSave = FindViewById<Button>(Resource.Id.btn_save);

            _editName.Hint = EquipmentAdministrationCreateStorageViewModel.TextName;
            statusesLabel.Text = EquipmentAdministrationCreateStorageViewModel.TextStatuses;
            _btnSave.Text = GeneralTexts.TextSave;

            _viewModel = new EquipmentAdministrationCreateStorageViewModel();
            // Until this await completes, the list stays empty and the status label stays visible.
            await _viewModel.Initialize();

            // The label is hidden when there are no statuses to choose.
            statusesLabel.Visibility = _viewModel.Statuses.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            ShowStatuses();
        }

        /// <summary>
        /// The allowed statuses are ticked; a tap on a status toggles it.
        /// </summary>
        void ShowStatuses()
        {
            _adapter.SetData(_viewModel.Statuses.Select((status, i) => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
            {
                // The Id is the status's index in Statuses, so a tap hands ToggleStatus the right
                // entry; for example, the third status has Id 2 and shows a tick when
                // ActiveStatuses[2] is true.
                Id = i,
                Title = status.Name,
                Details = _viewModel.ActiveStatuses[i] ? "✓" : null,
                Clickable = false,
                TextColor = Color.Black
            }).ToList());
        }

        void Adapter_OnItemClick(object sender, int index)
        {
            // The whole list is rebuilt after each toggle, so the tick column always mirrors
            // ActiveStatuses.
            _viewModel.ToggleStatus(index);
            ShowStatuses();
        }

        protected override void OnResume()
        {
            base.OnResume();
            _btnSave.Click += BtnSave_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _btnSave.Click -= BtnSave_Click;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Home closes the screen without saving or asking for confirmation.
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        async void BtnSave_Click(object sender, EventArgs e)
        {
            // A blank or whitespace-only name is refused before the view model is called; the
            // alert text comes from the creation view model.
            if (string.IsNullOrWhiteSpace(_editName.Text))
            {
                ShowAlert(EquipmentAdministrationCreationViewModel.TextAlertMissingName);
                return;
            }

            StartSpinner();
            var action = await _viewModel.Save(_editName.Text);
            StopSpinner();

            // Any result other than Saved shows a generic error and leaves the screen open, so the
            // user can try again.
            if (action == EquipmentAdministrationCreateStorageViewModel.ActionType.Saved)
            {
                Finish();
            }
            else
            {
                ShowAlert(GeneralTexts.TextError);
            }
        }
    }
}
