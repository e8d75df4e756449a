/*
 * Shows the current equipment with its latest remark and a list of actions, and routes the chosen
 * action to the matching screen. The actions come from InspectionViewModel as plain texts whose
 * list positions become item Ids. A click passes that position to SelectEquipmentFeature, which
 * returns the event to handle. Child screens are started with request codes, and OnActivityResult
 * closes this screen after a successful delete, remark save, inspection or skip. The adapter's
 * click handler is attached only between resume and pause.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Widget;
using AppLibrary;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using ixdaNix.Utils;
using System;
using System.Linq;
using System.Threading;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    [Activity(Label = "EquipmentActivity")]
    public class EquipmentActivity : BaseActivity
    {
        /// <summary>
        /// These request codes are sent to child activities and matched again in OnActivityResult.
        /// The edit screen is also started with REQUEST_DELETE, so its Ok result with a true
        /// "deleted" extra closes this screen too.
        /// </summary>
        const int REQUEST_DELETE = 0;
        const int REQUEST_REMARK = 1;
        const int REQUEST_INSPECT = 2;
        const int REQUEST_SKIP = 3;

        LinearLayout _remarkContainer;
        TextView _txtTitle;
        TextView _txtRemark;
        TextView _txtUser;

        RecyclerView _recyclerView;
        SelectableAdapter _adapter;
        AlertDialog _alertDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_equipment, InspectionViewModel.Current.CurrentEquipment.Name);

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            _remarkContainer = FindViewById<LinearLayout>(Resource.Id.remarkContainer);
            _txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            _txtRemark = FindViewById<TextView>(Resource.Id.txtRemark);
            _txtUser = FindViewById<TextView>(Resource.Id.txtUser);

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this));

            // The adapter starts empty and is filled and attached by LoadData.
            _adapter = new SelectableAdapter(this, new System.Collections.Generic.List<SelectableAdapter.ISectionedAdapterItem>());
            LoadData();
        }

        private void LoadData()
        {
            // Remarks is searched by the current equipment's Id. An entry whose EquipmentId is the
            // default value means no remark was found, and the remark panel keeps the visibility
            // the layout gives it.
            var remark = InspectionListViewModel.Remarks.FirstOrDefault(x => x.EquipmentId == InspectionViewModel.Current.CurrentEquipment.Id);

            if (remark.EquipmentId != default)
            {
                _remarkContainer.Visibility = Android.Views.ViewStates.Visible;
                _txtTitle.Text = remark.EquipmentName;
                _txtRemark.Text = remark.Remark;
                _txtUser.Text = remark.User;
            }

            var adapterList = new System.Collections.Generic.List<SelectableAdapter.ISectionedAdapterItem>();

            // The Select lambda captures idcounter and increments it as ToList enumerates, so Ids
            // follow list order. Texts [Start, Skip, Delete] become Ids 0, 1 and 2, and only the
            // item whose title equals the localized Delete text is marked Destructable.
            var idcounter = 0;
            // NoHistory picks the alternate list of button texts; both branches build their items
            // the same way.
            if (InspectionViewModel.Current.NoHistory)
            {
                adapterList = InspectionViewModel.Current.NoHistoryInspectionButtonTexts
                .Select(x => new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = idcounter++,
                    Title = x,
                    Destructable = x.Equals(TextManager.Current.Get("App.Inspection", "Delete"))
                })
                .ToList<SelectableAdapter.ISectionedAdapterItem>();
            }
            else
            {
                adapterList = InspectionViewModel.Current.InspectionButtonTexts
                .Select(x => new SelectableAdapter.SelectableSectionedAdapterItem
                {
                    Id = idcounter++,
                    Title = x,
                    Destructable = x.Equals(TextManager.Current.Get("App.Inspection", "Delete"))
                })
                .ToList<SelectableAdapter.ISectionedAdapterItem>();
            }

            _adapter.SetData(adapterList);
            _recyclerView.SetAdapter(_adapter);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Attached on resume and detached on pause, keeping one subscription while the screen
            // is visible.
            _adapter.OnItemClick += Adapter_OnItemClick;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // Returning true with no items inflated keeps the options menu empty, while the home
            // button is still handled below.
            return true;
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    Finish();
                    break;                
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only Result.Ok is acted on; a cancelled child, such as the remark screen left
            // through its home button, leaves this screen open.
            if (resultCode == Result.Ok)
            {
                if (requestCode == REQUEST_DELETE)
                {
                    // Only a true "deleted" extra closes this screen; an Ok result without it
                    // keeps the equipment view open.
                    if (data.GetBooleanExtra("deleted", false))
                        Finish();
                }
                else if (requestCode == REQUEST_REMARK)
                {
                    // The save runs on a thread-pool thread, so the spinner and Finish are posted
                    // back to the UI thread. CurrentSaveMode chooses between the local and the
                    // online save; any other mode saves nothing and keeps the screen open.
                    ThreadPool.QueueUserWorkItem(async _ =>
                    {
                        if (InspectionViewModel.Current.CurrentSaveMode == SaveMode.Local)
                        {
                            RunOnUiThread(() => StartSpinner());
                            // Before a local save, the response is detached from any header (id 0)
                            // and bound to the current equipment's Id.
                            InspectionViewModel.Current.CurrentResponse.SchemeResponseHeaderId = 0;
                            InspectionViewModel.Current.CurrentResponse.EquipmentId = InspectionViewModel.Current.CurrentEquipment.Id;
                            InspectionViewModel.Current.SaveTaskEquipmentResponse();
                            RunOnUiThread(() =>
                            {
                                StopSpinner();
                                Finish();
                            });
                        }
                        else if (InspectionViewModel.Current.CurrentSaveMode == SaveMode.Server)
                        {
                            RunOnUiThread(() => StartSpinner());
                            await InspectionViewModel.Current.SaveTaskEquipmentResponseOnline();
                            RunOnUiThread(() =>
                            {
                                StopSpinner();
                                Finish();
                            });
                        }
                    });
                }
                else if (requestCode == REQUEST_INSPECT || requestCode == REQUEST_SKIP)
                {
                    Finish();
                }
            }
        }

        private void Adapter_OnItemClick(object sender, int index)
        {
            // The clicked position is the item Id built in LoadData, which SelectEquipmentFeature
            // turns into an event; events not listed here are ignored.
            switch(InspectionViewModel.Current.SelectEquipmentFeature(index))
            {
                case InspectionViewModel.EquipmentEvent.StartInspection:
                    OnStartInspection();
                    break;
                case InspectionViewModel.EquipmentEvent.Skip:
                    OnSkip();
                    break;
                case InspectionViewModel.EquipmentEvent.ViewHistory:
                    StartNewActivity(typeof(EquipmentHistoryActivity));
                    break;
                case InspectionViewModel.EquipmentEvent.Delete:
                    StartNewActivityForResult(typeof(DeleteEquipmentActivity), REQUEST_DELETE); break;
                case InspectionViewModel.EquipmentEvent.Edit:
                    OnEdit();
                    break;
            }
        }

        private async void OnStartInspection()
        {
            // All of the following happens before the inspection screen opens: inspection mode is
            // set, the product's scheme is saved under the product's name and selected, and the
            // response session begins. CurrentEquipment is preferred, and SelectedEquipment is
            // used when it is null.
            QuestionResponseViewModel.Current.InInspectionMode = true;
            var product = ProductManager.Current.GetProduct(InspectionViewModel.Current.CurrentEquipment == null ? InspectionViewModel.Current.SelectedEquipment.ProductId : InspectionViewModel.Current.CurrentEquipment.ProductId);
            var scheme = product.Scheme;
            scheme.Name = product.Name;
            SchemeManager.Current.SchemesSave(new System.Collections.Generic.List<Scheme> { scheme }, new System.Collections.Generic.List<SchemeProject>(), false);
            await SchemeModel.Current.SelectScheme(new MinimalSchemeData(scheme));
            await QuestionResponseViewModel.Current.Begin();

            StartNewActivityForResult(typeof(CreateEditSchemeActivity), REQUEST_INSPECT);
        }

        private void OnSkip()
        {
            // CreateEquipmentRemarkActivity returns Ok after saving the remark, which the
            // REQUEST_SKIP branch turns into closing this screen.
            StartActivityForResult(typeof(CreateEquipmentRemarkActivity), REQUEST_SKIP);
        }

        private void OnEdit()
        {
            // The editMode flag, along with the product, start-out product and field list set in
            // InspectionViewModel, prepares CreateEquipmentActivity to edit the existing
            // equipment.
            var extras = new Bundle();
            extras.PutBoolean("editMode", true);
            var product = ProductManager.Current.GetProduct(InspectionViewModel.Current.CurrentEquipment.ProductId);
            InspectionViewModel.Current.CurrentProduct = product;
            InspectionViewModel.Current.StartOutProduct = product;
            InspectionViewModel.Current.CurrentEquipmentFieldList = ProductManager.Current.GetFieldList(product.EquipmentFieldListId);
            StartNewActivityForResult(typeof(CreateEquipmentActivity), REQUEST_DELETE, extras);
        }

        private void ChooseActionModeClick(object sender, DialogClickEventArgs e)
        {

        }

    }
}
