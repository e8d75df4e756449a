/*
 * Builds the equipment form as one flat list of rows. Each row is paired by index with an action
 * in _rowActions, and the whole list is rebuilt from the view model after every change. OnCreate
 * copies the inspection extras into the view model, awaits Initialize, and builds the rows if
 * loading succeeded. OnResume builds them again, because choices made on the storage, scheme,
 * document and video screens come back through the view model. Row taps dispatch by item Id to the
 * stored action. The dialogs and pickers those actions open write into the view model. Save hands
 * over to the view model, whose result decides between closing the screen and showing an alert.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using Newtonsoft.Json;
using ActionType = AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.EquipmentAdministrationCreationViewModel.ActionType;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// Creates equipment, or edits the equipment sent through EquipmentAdministrationCreationViewModel's
    /// message: storage, original storage, status, type and the type's fields, schemes for statuses, economy and
    /// inspections. From an inspection the extras fromInspection, currentStorageId, currentTaskId
    /// and, for editing, currentEquipment (JSON) and Title are used instead.
    /// </summary>
    [Activity(Label = "")]
    public class EquipmentAdministrationCreationActivity : BaseActivity
    {
        EquipmentAdministrationCreationViewModel _viewModel;
        SelectableAdapter _adapter;
        /// <summary>
        /// Indexed by adapter item Id, and rebuilt together with the rows in BuildRows; a tap on
        /// row n runs _rowActions[n].
        /// </summary>
        List<Action> _rowActions;
        Button _btnSave;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = new EquipmentAdministrationCreationViewModel();
            // The inspection extras are only read when fromInspection is set; missing ids default
            // to 0.
            if (Intent.GetBooleanExtra("fromInspection", false))
            {
                _viewModel.FromInspection = true;
                _viewModel.InspectionStorageId = Intent.GetIntExtra("currentStorageId", 0);
                _viewModel.InspectionTaskId = Intent.GetIntExtra("currentTaskId", 0);
                var currentEquipment = Intent.GetStringExtra("currentEquipment");
                // A missing or blank currentEquipment leaves CurrentEquipment unset, so the screen
                // creates new equipment rather than editing.
                if (!string.IsNullOrWhiteSpace(currentEquipment))
                {
                    _viewModel.CurrentEquipment = JsonConvert.DeserializeObject<EquipmentMinimal>(currentEquipment);
                }
            }

            // The title starts empty and is set once Initialize has finished.
            SetContentView(Resource.Layout.ActivityEquipmentAdministrationCreation, "");
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var list = FindViewById<RecyclerView>(Resource.Id.list);
            list.SetLayoutManager(new LinearLayoutManager(this));
            _adapter = new SelectableAdapter(this, new List<SelectableAdapter.ISectionedAdapterItem>());
            list.SetAdapter(_adapter);
            _btnSave = FindViewById<Button>(Resource.Id.btn_save);
            _btnSave.Text = GeneralTexts.TextSave;

            StartSpinner();
            var loaded = await _viewModel.Initialize();
            StopSpinner();

            // A Title extra from the caller takes precedence over the view model's own title.
            SupportActionBar.Title = Intent.GetStringExtra("Title") ?? _viewModel.GetTitle();
            // When loading fails, the list stays empty and Save is still reachable.
            if (loaded)
            {
                BuildRows();
            }
        }

        /// <summary>
        /// Storage choices come back from the storage screen through the view model.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            _btnSave.Click += BtnSave_Click;
            _adapter.OnItemClick += Adapter_OnItemClick;
            // OnCreate returns at its first await, so OnResume can run before Initialize finishes;
            // Loaded keeps rows from being built too early.
            if (_viewModel.Loaded)
            {
                BuildRows();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            _btnSave.Click -= BtnSave_Click;
            _adapter.OnItemClick -= Adapter_OnItemClick;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                OnBackPressed();
            }

            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            // The confirmation appears only when something was edited; Yes closes the screen and
            // No keeps it open.
            if (_viewModel.HasEdited)
            {
                ShowConfirm(GeneralTexts.TextInfo, EquipmentAdministrationCreationViewModel.TextAlertSureToExit, GeneralTexts.TextYes, GeneralTexts.TextNo, (s, e) => Finish(), null, true);
            }
            else
            {
                Finish();
            }
        }

        /// <summary>
        /// One list row per value; a tap on a row runs its action.
        /// </summary>
        void BuildRows()
        {
            var rows = new List<SelectableAdapter.ISectionedAdapterItem>();
            // Both lists are rebuilt from scratch on every call, so Ids and actions cannot drift
            // apart.
            _rowActions = new List<Action>();

            void AddRow((string Label, string Value) data, Action onClick)
            {
                // The Id is the number of actions added so far, so it still indexes _rowActions
                // after section headers, which add no action; for example, a header after six rows
                // leaves the next row with Id 6.
                rows.Add(new SelectableAdapter.SelectableSectionedAdapterItem { Id = _rowActions.Count, Title = data.Label, Details = data.Value, Clickable = onClick != null, TextColor = Color.Black });
                _rowActions.Add(onClick);
            }

            AddRow(_viewModel.StorageData, () => SelectStorage(false));
            AddRow(_viewModel.OriginStorageData, () => SelectStorage(true));

            var status = _viewModel.StatusData;
            // The status row is always tappable, but it does nothing while CanSelectStatus is
            // false.
            AddRow((status.Label, status.Value), () =>
            {
                if (_viewModel.CanSelectStatus)
                    ShowOptionDialog(index => Execute(_viewModel.SelectStatus(index)), _viewModel.StatusOptions);
            });

            AddRow(_viewModel.TypeData, () =>
            {
                if (_viewModel.CanSelectType)
                    ShowOptionDialog(SelectType, _viewModel.TypeOptions);
            });

            for (int i = 0; i < _viewModel.FieldCount; i++)
            {
                // The loop variable is copied so each lambda keeps its own index; the for variable
                // itself is shared by every iteration.
                var row = i;
                var field = _viewModel.CurrentFields[i];
                AddRow((field.Field.Name, field.CurrentValue), () => SelectField(row));
            }

            if (EquipmentAdministrationCreationViewModel.SubmissionSchemesEnabled && _viewModel.Statuses.Length > 0)
            {
                rows.Add(new SelectableAdapter.SelectableSectionedAdapterSection { Title = EquipmentAdministrationCreationViewModel.TextSchemesForStatuses });
                for (int i = 0; i < _viewModel.Statuses.Length; i++)
                {
                    var row = i;
                    AddRow((_viewModel.Statuses[i].Status.Name, _viewModel.Statuses[i].SchemeName), () => SelectStatusScheme(row));
                }
            }

            if (EquipmentAdministrationCreationViewModel.EconomyEnabled)
            {
                // Text that does not parse is ignored, and AskText still rebuilds the rows, so the
                // old value stays shown.
                AddRow(_viewModel.PriceData, () => AskText(_viewModel.PriceData.Label, text =>
                {
                    if (double.TryParse(text, out var price))
                        _viewModel.UpdatePrice(price);
                }));
                AddRow(_viewModel.DeprecationPeriodData, () => AskText(_viewModel.DeprecationPeriodData.Label, text =>
                {
                    if (int.TryParse(text, out var months))
                        _viewModel.UpdateDeprecationPeriod(months);
                }));
            }

            void AddDocumentRows(bool enabled, string title, EquipmentDocumentType type, EquipmentDocument[] documents)
            {
                if (!enabled)
                    return;
                // A "+" row adds a document of this type, followed by one row per existing
                // document showing its file name and video link.
                AddRow((title, "+"), () => AddDocument(type));
                for (int i = 0; i < documents.Length; i++)
                {
                    var index = i;
                    AddRow((documents[i].Filename, documents[i].VideoLink), () => DocumentTapped(index, type));
                }
            }

            AddDocumentRows(EquipmentAdministrationCreationViewModel.EnableManuals, EquipmentAdministrationCreationViewModel.TextManuals, EquipmentDocumentType.Document, _viewModel.GetDocuments());
            AddDocumentRows(EquipmentAdministrationCreationViewModel.EnableReceipts, EquipmentAdministrationCreationViewModel.TextReceipts, EquipmentDocumentType.Receipt, _viewModel.GetReceipts());

            if (EquipmentAdministrationCreationViewModel.EnableInspection)
            {
                for (int i = 0; i < _viewModel.EquipmentInspectionsData.Count; i++)
                {
                    // The view model counts three rows per inspection; the middle one is passed.
                    var row = 3 * i + 1;
                    var inspection = _viewModel.EquipmentInspectionsData[i];
                    // The picker opens at today's date, and the chosen date is stored for this
                    // inspection before the rows are rebuilt.
                    AddRow(inspection.LastInspectedData, () => ShowDatePicker(date =>
                    {
                        _viewModel.UpdateLastInspected(date, row);
                        BuildRows();
                    }, DateTime.Now, true));
                    // Item1 is the row label, reused as the dialog title; non-numeric input is
                    // ignored.
                    AddRow(inspection.InspectionFrequencyData, () => AskText(inspection.InspectionFrequencyData.Item1, text =>
                    {
                        if (int.TryParse(text, out var frequency))
                            _viewModel.UpdateInspectionFrequency(frequency, row);
                    }));
                    AddRow(inspection.InspectionSchemeData, () =>
                    {
                        _viewModel.SelectSchemeForInspection(row);
                        // The scheme is picked on another screen, and OnResume rebuilds the rows
                        // when it returns.
                        StartNewActivity(typeof(EquipmentAdministrationCreationSchemeSelectionActivity));
                    });
                }
            }

            _adapter.SetData(rows);
        }

        /// <summary>
        /// A manual or receipt from the document library, a photo from the camera or the camera roll or a video
        /// link; they are uploaded when the equipment is saved.
        /// </summary>
        void AddDocument(EquipmentDocumentType type)
        {
            // The type is given to the view model before the option dialog, and the later add
            // choices are resolved by it.
            _viewModel.OnAdd(type);
            ShowOptionDialog(index =>
            {
                switch (_viewModel.SelectAddOption(index))
                {
                    case ActionType.SelectFromExisting:
                        StartNewActivity(typeof(EquipmentSelectDocumentActivity));
                        break;
                    case ActionType.SelectPhotoOption:
                        ShowOptionDialog(photoIndex =>
                        {
                            var action = _viewModel.SelectPhotoOption(photoIndex);
                            // Both flags are false for any other action; a camera roll pick comes
                            // back through OnActivityResult.
                            EquipmentAdministrationViewingActivity.StartPhotoSource(this, action == ActionType.TakePhoto, action == ActionType.SelectFromCameraRoll);
                        }, _viewModel.PhotoOptions);
                        break;
                    case ActionType.AddYouTubeVideo:
                        ShowTextAlert(EquipmentAdministrationViewingViewModel.TextEnterYouTubeLink, texts =>
                        {
                            // texts[0] is the name and texts[1] the URL, matching the order of the
                            // placeholders.
                            _viewModel.AddYouTubeLink(texts[0], texts[1]);
                            BuildRows();
                        }, null, new TextAlertSettings { Placeholders = new[] { EquipmentAdministrationViewingViewModel.TextName, EquipmentAdministrationViewingViewModel.TextUrl } });
                        break;
                }
            }, _viewModel.AddOptions);
        }

        /// <summary>
        /// A video is watched or removed; another document is removed.
        /// </summary>
        void DocumentTapped(int index, EquipmentDocumentType type)
        {
            void Remove() => ShowConfirm(GeneralTexts.TextInfo, EquipmentAdministrationCreationViewModel.TextAlertDeleteDocument, GeneralTexts.TextDelete, GeneralTexts.TextCancel, (s, e) =>
            {
                _viewModel.RemoveDocument(index, type);
                BuildRows();
            }, null, true);

            // A document that is not a video goes straight to the delete confirmation.
            if (!_viewModel.IsVideo(index, type))
            {
                Remove();
                return;
            }
            ShowOptionDialog(option =>
            {
                // Option 1 is the second label, Delete; option 0 watches the video.
                if (option == 1)
                {
                    Remove();
                    return;
                }
                _viewModel.SelectVideo(index, type);
                StartNewActivity(typeof(EquipmentAdministrationYouTubeViewingActivity));
            }, AppLibrary.Localization.TextManager.Current.Get("App.EquipmentAdministration", "WatchVideo"), GeneralTexts.TextDelete);
        }

        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only an Ok result from the camera roll with a content URI is handled; the picked
            // file is copied whole into memory and added as bytes.
            if (requestCode == EquipmentAdministrationViewingActivity.REQUEST_CAMERA_ROLL && resultCode == Android.App.Result.Ok && data?.Data != null)
            {
                using (var stream = ContentResolver.OpenInputStream(data.Data))
                using (var memory = new System.IO.MemoryStream())
                {
                    stream.CopyTo(memory);
                    _viewModel.AddPhoto(memory.ToArray());
                }
                BuildRows();
            }
        }

        void Adapter_OnItemClick(object sender, int row)
        {
            // The null-conditional skips rows that have no action.
            _rowActions[row]?.Invoke();
        }

        void AskText(string title, Action<string> onText)
        {
            // Only the first entered text is used, and the rows are rebuilt after the callback
            // whether or not the value was accepted.
            ShowTextAlert(title, texts =>
            {
                onText(texts[0]);
                BuildRows();
            });
        }

        void SelectStorage(bool origin)
        {
            if (origin)
                _viewModel.SelectOriginStorage();
            else
                _viewModel.SelectStorage();

            StartNewActivity(typeof(EquipmentAdministrationStorageSelectionActivity));
        }

        /// <summary>
        /// A status without a scheme opens the scheme chooser; one with a scheme offers to choose
        /// another or to remove it.
        /// </summary>
        void SelectStatusScheme(int row)
        {
            void Choose()
            {
                _viewModel.SelectSchemeForStatusInRow(row);
                StartNewActivity(typeof(EquipmentAdministrationCreationSchemeSelectionActivity));
            }

            // A SchemeId of 0 means the status has no scheme yet, so the chooser opens without
            // asking.
            if (_viewModel.Statuses[row].SchemeId == 0)
            {
                Choose();
                return;
            }
            ShowOptionDialog(option =>
            {
                // Option 0 picks another scheme; option 1 removes the current one.
                if (option == 0)
                {
                    Choose();
                    return;
                }
                _viewModel.RemoveSchemeForStatusInRow(row);
                BuildRows();
            }, AppLibrary.NewDesign.SchemeModel.Current.TextSelectScheme, GeneralTexts.TextRemove);
        }

        /// <summary>
        /// A new type without inspections gets the type's default inspection when it has a
        /// default scheme, and always when the item is registered from an inspection task (the
        /// user then picks the scheme the type doesn't give), so it joins the task's list.
        /// </summary>
        void SelectType(int index)
        {
            // Inspection data changes only when the type change needs a new layout and inspections
            // are enabled; existing inspections are updated, otherwise a new one is set when
            // coming from an inspection or when the type gives a scheme other than the TextSelect
            // placeholder.
            if (_viewModel.SelectType(index) == ActionType.UpdateLayout && EquipmentAdministrationCreationViewModel.EnableInspection)
            {
                if (_viewModel.EquipmentInspectionsData.Count > 0)
                    _viewModel.UpdateInspectionSchemeAndFrequency();
                else if (_viewModel.FromInspection || _viewModel.InspectionSchemeData.Value != EquipmentAdministrationCreationViewModel.TextSelect)
                    _viewModel.SetInspectionSchemeAndFrequency();
            }

            BuildRows();
        }

        void SelectField(int row)
        {
            switch (_viewModel.SelectField(row))
            {
                case ActionType.ShowList:
                    ShowOptionDialog(index =>
                    {
                        // The list's "other" choice asks for free text using that field's label;
                        // any other choice just rebuilds the rows.
                        if (_viewModel.SelectListOption(index) == ActionType.ShowOtherOption)
                            AskText(_viewModel.OtherOptionTextForFieldWithIndex(row), text => _viewModel.UpdateField(row, text));
                        else
                            BuildRows();
                    }, _viewModel.CurrentListOptions);
                    break;
                case ActionType.ShowDatepicker:
                    ShowDatePicker(date =>
                    {
                        // Dates are stored as text in year-month-day form, with a four-digit year
                        // and two-digit month and day.
                        _viewModel.UpdateField(row, date.ToString("yyyy-MM-dd"));
                        BuildRows();
                    }, DateTime.Now);
                    break;
                default:
                    // Fields that are neither lists nor dates are edited as plain text.
                    AskText(_viewModel.CurrentFields[row].Field.Name, text => _viewModel.UpdateField(row, text));
                    break;
            }
        }

        void Execute(ActionType action)
        {
            // Any other action leaves the rows as they are.
            if (action == ActionType.UpdateLayout)
            {
                BuildRows();
            }
        }

        async void BtnSave_Click(object sender, EventArgs e)
        {
            StartSpinner();
            var action = await _viewModel.Save();
            StopSpinner();

            // A missing value shows the view model's own message; any other failure shows a
            // generic error, and the screen stays open in both cases.
            switch (action)
            {
                case ActionType.Saved:
                    Finish();
                    break;
                case ActionType.MissingValue:
                    ShowAlert(GeneralTexts.TextInfo, _viewModel.MissingValueInfo.ErrorMessage);
                    break;
                default:
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextError);
                    break;
            }
        }
    }
}
