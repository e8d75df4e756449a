/*
 * Loads the current equipment's field list from InspectionViewModel. It keeps the values in an
 * array that runs parallel to the fields and redraws every row after each edit. Save checks that
 * required fields are filled, then stores the non-blank values on NewEquipment. It then awaits
 * NewEquipmentDone, passing the current equipment's id in edit mode and 0 otherwise. On success it
 * returns Ok to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using EquipmentAdministrationCreationViewModel = AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.EquipmentAdministrationCreationViewModel;
using Result = Android.App.Result;

namespace ixdaNix.Activities
{
    /// <summary>
    /// Edits the field values of the equipment in InspectionViewModel (product and field list
    /// chosen by the caller), one row per field. Saving creates the equipment anew in place of the
    /// old one, so the result carries "deleted" = true to close the old equipment's screen. Extra:
    /// editMode.
    /// </summary>
    [Activity(Label = "CreateEquipmentActivity")]
    public class CreateEquipmentActivity : BaseActivity
    {
        List<EquipmentField> _fields;
        string[] _values;
        SelectableAdapter _adapter;
        Button _btnSave;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            var model = InspectionViewModel.Current;
            SetContentView(Resource.Layout.ActivityCreateEquipment, model.ProductTitle);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var list = FindViewById<RecyclerView>(Resource.Id.list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            list.SetAdapter(_adapter);
            _btnSave = FindViewById<Button>(Resource.Id.btn_save);
            _btnSave.Text = GeneralTexts.TextSave;

            // A missing field list leaves no rows, and Save then succeeds with no field values.
            _fields = model.CurrentEquipmentFieldList?.EquipmentFields ?? new List<EquipmentField>();
            // Each value is the equipment's stored value for that field if it has one, otherwise
            // the field's default. _values[i] always belongs to _fields[i].
            _values = _fields.Select(field => model.CurrentEquipment?.FieldValues?.FirstOrDefault(x => x.EquipmentFieldId == field.Id)?.Value ?? field.DefaultValue).ToArray();
            ShowFields();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Handlers are attached on resume and removed on pause. Each resume/pause pair leaves
            // exactly one subscription.
            _adapter.OnItemClick += Adapter_OnItemClick;
            _btnSave.Click += BtnSave_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _adapter.OnItemClick -= Adapter_OnItemClick;
            _btnSave.Click -= BtnSave_Click;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }

            return base.OnOptionsItemSelected(item);
        }

        void ShowFields()
        {
            // The whole list is rebuilt on each change. Id is the field's index, which the click
            // handler uses to index _fields and _values.
            _adapter.SetData(_fields.Select((field, i) => (SelectableAdapter.ISectionedAdapterItem)new SelectableAdapter.SelectableSectionedAdapterItem
            {
                Id = i,
                Title = field.Name + (field.Required ? " *" : ""),
                Details = _values[i],
                TextColor = Color.Black
            }).ToList());
        }

        /// <summary>
        /// A list field takes one of its options; any other field is typed.
        /// </summary>
        void Adapter_OnItemClick(object sender, int index)
        {
            var field = _fields[index];

            // A list field with a null or empty option list falls through to free text entry.
            if (field.AnswerType == EquipmentFieldAnswerType.List && field.ValueOptions?.Count > 0)
            {
                // Options are sorted by OrderBy first, so the chosen index refers to this sorted
                // array, not to ValueOptions.
                var options = field.ValueOptions.OrderBy(x => x.OrderBy).Select(x => x.Value).ToArray();
                ShowOptionDialog(option =>
                {
                    _values[index] = options[option];
                    ShowFields();
                }, options);
            }
            else
            {
                ShowTextAlert(field.Name, texts =>
                {
                    // Only the first entered text is used.
                    _values[index] = texts[0];
                    ShowFields();
                });
            }
        }

        async void BtnSave_Click(object sender, EventArgs e)
        {
            // Only the first blank required field is reported, in field order.
            var missing = _fields.Where((field, i) => field.Required && string.IsNullOrWhiteSpace(_values[i])).FirstOrDefault();
            if (missing != null)
            {
                ShowAlert(GeneralTexts.TextInfo, $"'{missing.Name}' {EquipmentAdministrationCreationViewModel.TextAlertMissingField}");
                return;
            }

            var model = InspectionViewModel.Current;
            // Blank values are left out, so clearing a field stores nothing for it.
            model.NewEquipment.FieldValues = _fields
                .Select((field, i) => new EquipmentFieldValue { EquipmentFieldId = field.Id, FieldName = field.Name, Value = _values[i] })
                .Where(x => !string.IsNullOrWhiteSpace(x.Value))
                .ToList();

            StartSpinner();
            // Edit mode passes the existing equipment's id; creation passes 0.
            var result = await model.NewEquipmentDone(Intent.GetBooleanExtra("editMode", false) ? model.CurrentEquipment.Id : 0);
            StopSpinner();

            if (result.Success)
            {
                var data = new Intent();
                // "deleted" is set on every successful save, in both modes.
                data.PutExtra("deleted", true);
                SetResult(Result.Ok, data);
                Finish();
            }
            else
            {
                ShowAlert(GeneralTexts.TextError, result.Message);
            }
        }
    }
}
