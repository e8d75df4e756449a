/*
 * Lists the users responsible for a storage and hands a tapped contact detail to an outside app.
 * E-mail addresses open a mail chooser, and phone numbers offer a call or an SMS. The view model
 * loads the users in groups, which are joined into one list for the adapter. Nothing is listed if
 * loading fails.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Adapters;
using static AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.EquipmentAdministrationStorageManagerViewModel;
using Uri = Android.Net.Uri;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// The managers of the storage chosen in the equipment list, with phone and e-mail; a phone
    /// number can be called or sent an SMS, an address gets an e-mail.
    /// </summary>
    [Activity(Label = "")]
    public class EquipmentAdministrationStorageResponsibleActivity : BaseActivity
    {
        EquipmentAdministrationStorageManagerViewModel _viewModel;
        EquipmentAdministrationStorageResponsibleAdapter _adapter;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityEquipmentAdministrationStorageResponsible, TextStorageManagers);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var recyclerView = FindViewById<RecyclerView>(Resource.Id.list);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new EquipmentAdministrationStorageResponsibleAdapter(this);
            _adapter.OnClick += Adapter_OnClick;
            recyclerView.SetAdapter(_adapter);

            _viewModel = new EquipmentAdministrationStorageManagerViewModel();
            // The spinner covers the whole load and stops whether or not Initialize reports
            // success.
            StartSpinner();
            if (await _viewModel.Initialize())
            {
                // Users is a sequence of groups, and SelectMany joins them in order; for example,
                // groups of 2 and 3 users give 5 rows.
                _adapter.Items = _viewModel.Users.SelectMany(x => x).ToList();
            }
            StopSpinner();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        void Adapter_OnClick(UserDataType type, string value)
        {
            if (type == UserDataType.Email)
            {
                // ActionSendto with a mailto URI narrows the choice to mail apps, and the chooser
                // lets the user pick one each time.
                var intent = new Intent(Intent.ActionSendto, Uri.Parse("mailto:" + value));
                StartActivity(Intent.CreateChooser(intent, TextChooseEmailProgram));
            }
            else if (type == UserDataType.PhoneNumber)
            {
                ShowOptionDialog(index =>
                {
                    // Index 0 means calling and any other index means SMS, matching the order in
                    // which TextCallOption and TextSmsOption are passed below.
                    var call = index == 0;
                    try
                    {
                        // ActionDial only fills in the dialer rather than placing the call, and
                        // smsto opens a messaging app addressed to the number.
                        StartActivity(new Intent(call ? Intent.ActionDial : Intent.ActionSendto, Uri.Parse((call ? "tel:" : "smsto:") + value)));
                    }
                    catch (ActivityNotFoundException)
                    {
                        // StartActivity throws when no app handles the intent, so the failure is
                        // caught and reported to the user.
                        ShowAlert(call ? TextCannotCall : TextCannotSms);
                    }
                }, TextCallOption, TextSmsOption);
            }
        }
    }
}
