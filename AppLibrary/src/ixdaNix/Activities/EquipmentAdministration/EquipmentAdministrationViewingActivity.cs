/*
 * Shows one piece of equipment in two tabs, an info fragment and a history fragment that read the
 * same view model, and routes every user action through that view model. OnCreate builds the tabs
 * and starts loading. Once loading succeeds, UpdateUI refreshes the title, the move button and
 * both fragments, and the options menu is rebuilt from the view model's actions. The info fragment
 * calls back through the delegate methods to add, open or delete documents and videos. Most of
 * these paths end by reloading metadata and refreshing the UI. OnResume uploads queued photos and
 * reloads data that was changed on other screens.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AppLibrary.Helpers.NewArchitecture;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Fragments.EquipmentAdministration;
using ActionType = AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration.EquipmentAdministrationViewingViewModel.ActionType;
using Result = Android.App.Result;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// One piece of equipment, chosen through EquipmentAdministrationViewingViewModel's message:
    /// its info with manuals and receipts, and its history. It can be moved, and the menu changes
    /// its status, edits or deletes it.
    /// </summary>
    [Activity(Label = "")]
    public class EquipmentAdministrationViewingActivity : BaseActivity, EquipmentAdministrationViewingInfoFragment.IViewingInfoFragmentDelegate
    {
        /// <summary>
        /// Request code for the camera roll picker; StartPhotoSource sends it and OnActivityResult
        /// only handles results that carry it.
        /// </summary>
        internal const int REQUEST_CAMERA_ROLL = 0;

        EquipmentAdministrationViewingViewModel _viewModel;
        EquipmentAdministrationViewingInfoFragment _infoFragment;
        EquipmentAdministrationViewingHistoryFragment _historyFragment;
        Button _moveButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.ActivityEquipmentAdministrationViewing, "");
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            _viewModel = new EquipmentAdministrationViewingViewModel();
            // Both fragments are created once and given the same view model, so UpdateUI only has
            // to tell each one to re-read it.
            _infoFragment = new EquipmentAdministrationViewingInfoFragment(_viewModel) { Delegate = this };
            _historyFragment = new EquipmentAdministrationViewingHistoryFragment(_viewModel);

            var pager = FindViewById<ViewPager>(Resource.Id.viewpager);
            pager.Adapter = new ViewingPagerAdapter(SupportFragmentManager, _infoFragment, _historyFragment);
            FindViewById<TabLayout>(Resource.Id.tabLayout).SetupWithViewPager(pager);

            _moveButton = FindViewById<Button>(Resource.Id.moveButton);
            _moveButton.Text = EquipmentAdministrationViewingViewModel.TextMove;
            // Hidden until the loaded data says whether moving is allowed.
            _moveButton.Visibility = ViewStates.Gone;

            // Not awaited: OnCreate returns while the data loads, and the UI and menu are filled
            // in once loading completes.
            Initialize();
        }

        async void Initialize()
        {
            StartSpinner();
            // A fresh token is made before loading; OnDestroy cancels the view model's tasks only
            // when Loaded is set.
            _viewModel.GenerateCancellationToken();

            // On failure the screen keeps its empty title, hidden move button and empty menu, and
            // only the spinner is stopped.
            if (await _viewModel.Initialize())
            {
                UpdateUI();
                // The menu was created before any data existed, so it is rebuilt now that
                // ActionData is filled.
                InvalidateOptionsMenu();
            }

            StopSpinner();
        }

        /// <summary>
        /// Photos taken meanwhile are uploaded, and data changed on other screens (edit, schemes,
        /// documents) is loaded again.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();

            _moveButton.Click += MoveButton_Click;

            // Before the first load there is nothing to upload or reload, and Initialize does the
            // first fill.
            if (!_viewModel.Loaded)
                return;

            // Any one of these flags triggers both the upload of queued images and the full
            // reload, in that order.
            if (_viewModel.HasImagesToUpload || _viewModel.ShouldReloadMetadata || _viewModel.ReloadUI)
            {
                StartSpinner();
                await _viewModel.UploadEnqueueImages();
                await _viewModel.ReloadAllData();
                StopSpinner();
                UpdateUI();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            _moveButton.Click -= MoveButton_Click;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_viewModel.Loaded)
            {
                _viewModel.CancelTasks();
            }
        }

        void UpdateUI()
        {
            SupportActionBar.Title = _viewModel.Title;
            _moveButton.Visibility = _viewModel.ShowMoveButton ? ViewStates.Visible : ViewStates.Gone;
            _infoFragment.UpdateData();
            _historyFragment.UpdateData();
        }

        /// <summary>
        /// One item per action the view model offers; the item id is the action's index.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The Loaded check is part of the loop condition, so the menu stays empty before
            // loading. The item id, order and index into ActionData are all i.
            for (int i = 0; _viewModel.Loaded && i < _viewModel.ActionData.Length; i++)
            {
                menu.Add(0, i, i, _viewModel.ActionData[i].Item1);
            }

            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
            }
            else if (item.ItemId >= 0 && item.ItemId < _viewModel.Actions.Length)
            {
                switch (_viewModel.Actions[item.ItemId])
                {
                    case ActionType.ChangeStatus:
                        // The chosen status index goes to the view model, and the action it
                        // returns decides what happens next.
                        ShowOptionDialog(async index =>
                        {
                            StartSpinner();
                            var action = await _viewModel.SelectStatus(index);
                            StopSpinner();
                            ExecuteAction(action);
                        }, _viewModel.StatusOptions);
                        break;
                    case ActionType.EditEquipment:
                        // The view model is told first, then the creation screen is opened.
                        _viewModel.Edit();
                        StartNewActivity(typeof(EquipmentAdministrationCreationActivity));
                        break;
                    case ActionType.DeleteEquipment:
                        // The equipment is deleted only after the user confirms, and the screen
                        // closes only once the deletion has been awaited.
                        ShowConfirm(GeneralTexts.TextInfo, EquipmentAdministrationViewingViewModel.TextSureToDelete, GeneralTexts.TextDelete, GeneralTexts.TextCancel,
                            async (s, e) =>
                            {
                                StartSpinner();
                                await _viewModel.DeleteEquipment();
                                StopSpinner();
                                Finish();
                            }, null, true);
                        break;
                }
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Carries out what a status change or a scheme answer asked for. It can run again through
        /// the confirm dialog, whose buttons pass the result of AnswerSchemes or DontAnswerSchemes
        /// back in.
        /// </summary>
        void ExecuteAction(ActionType action)
        {
            switch (action)
            {
                case ActionType.ReloadUI:
                    UpdateUI();
                    break;
                case ActionType.AskIfSchemesShouldBeAnsweredOnStatusChange:
                    // The UI shows the new status before the user is asked whether the schemes
                    // should be answered.
                    UpdateUI();
                    ShowConfirm(GeneralTexts.TextInfo, EquipmentAdministrationViewingViewModel.TextAlertReturnSchemes, EquipmentAdministrationViewingViewModel.TextAnswer, GeneralTexts.TextSkip,
                        async (s, e) => ExecuteAction(await _viewModel.AnswerSchemes()),
                        (s, e) => ExecuteAction(_viewModel.DontAnswerSchemes()));
                    break;
                case ActionType.FinishWithScheme:
                    StartNewActivity(typeof(CreateEditSchemeActivity));
                    break;
                case ActionType.Error:
                    ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextError);
                    break;
            }
        }

        void MoveButton_Click(object sender, EventArgs e)
        {
            // Moving needs a network connection; when offline, only a warning is shown and nothing
            // changes.
            if (branoVik.NetworkManager.IsConnected)
            {
                _viewModel.Move();
                StartNewActivity(typeof(EquipmentAdministrationStorageSelectionActivity));
            }
            else
            {
                ShowAlert(GeneralTexts.TextWarning, AppLibrary.Localization.TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a successful camera roll pick that returns a content URI is handled; a
            // cancelled pick has no data.
            if (requestCode == REQUEST_CAMERA_ROLL && resultCode == Result.Ok && data?.Data != null)
            {
                StartSpinner();
                // The picked content is read completely into memory and passed on as a byte array,
                // and both streams are disposed afterwards.
                using (var stream = ContentResolver.OpenInputStream(data.Data))
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    await _viewModel.AddPhoto(memory.ToArray());
                }
                // Metadata is reloaded after the photo is added, so UpdateUI reads the updated
                // data.
                await _viewModel.ReloadMetadata();
                StopSpinner();
                UpdateUI();
            }
        }

        /// <summary>
        /// The camera for equipment or the camera roll, as the chosen photo option says (the edit screen's too); a
        /// camera roll picture comes back to the activity's OnActivityResult.
        /// </summary>
        internal static void StartPhotoSource(BaseActivity activity, bool takePhoto, bool fromCameraRoll)
        {
            // takePhoto wins when both flags are set, and with neither flag nothing starts.
            if (takePhoto)
            {
                var bundle = new Bundle();
                bundle.PutBoolean("for_equipment", true);
                activity.StartNewActivity(typeof(CameraViewActivity), bundle);
            }
            else if (fromCameraRoll)
            {
                var intent = new Intent(Intent.ActionGetContent);
                intent.SetType("image/*");
                // The result goes to the given activity's OnActivityResult with
                // REQUEST_CAMERA_ROLL, so that activity has to handle this code.
                activity.StartActivityForResult(intent, REQUEST_CAMERA_ROLL);
            }
        }

        #region IViewingInfoFragmentDelegate

        public void OnAddDocument(EquipmentDocumentType type)
        {
            // The type goes to the view model first, and SelectAddOption then turns the dialog
            // index into an action.
            _viewModel.OnAdd(type);
            ShowOptionDialog(index =>
            {
                switch (_viewModel.SelectAddOption(index))
                {
                    case ActionType.SelectFromExisting:
                        StartNewActivity(typeof(EquipmentSelectDocumentActivity));
                        break;
                    case ActionType.SelectPhotoOption:
                        // A second dialog picks the photo source. Its index becomes an action, and
                        // any action other than TakePhoto or SelectFromCameraRoll starts nothing.
                        ShowOptionDialog(photoIndex =>
                        {
                            var action = _viewModel.SelectPhotoOption(photoIndex);
                            StartPhotoSource(this, action == ActionType.TakePhoto, action == ActionType.SelectFromCameraRoll);
                        }, EquipmentAdministrationHelper.PhotoOptions);
                        break;
                    case ActionType.AddYouTubeVideo:
                        ShowTextAlert(EquipmentAdministrationViewingViewModel.TextEnterYouTubeLink, async texts =>
                        {
                            StartSpinner();
                            // The dialog's two fields arrive in placeholder order: texts[0] holds
                            // the name and texts[1] the URL.
                            await _viewModel.AddYouTubeLink(texts[0], texts[1]);
                            await _viewModel.ReloadMetadata();
                            StopSpinner();
                            UpdateUI();
                        }, null, new TextAlertSettings { Placeholders = new[] { EquipmentAdministrationViewingViewModel.TextName, EquipmentAdministrationViewingViewModel.TextUrl } });
                        break;
                }
            }, _viewModel.AddOptions);
        }

        /// <summary>
        /// The document is loaded to its file and handed to a viewer app.
        /// </summary>
        public async void OnDocumentTapped(EquipmentDocument document)
        {
            StartSpinner();
            await _viewModel.GetDocument(document);
            StopSpinner();

            // GetDocument is awaited first so the file is at FilePath. The file is then shared
            // through the FileProvider with a read grant, because a viewer app cannot open this
            // app's private path directly.
            var file = new Java.IO.File(document.FilePath);
            file.SetReadable(true);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Support.V4.Content.FileProvider.GetUriForFile(this, "dk.melrotia.branovik.fileprovider", file),
                MimeTypeMap.Singleton.GetMimeTypeFromExtension(document.Extension?.TrimStart('.')));
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);

            try
            {
                StartActivity(intent);
            }
            catch (ActivityNotFoundException)
            {
                ShowAlert(GeneralTexts.TextInfo, GeneralTexts.TextNoApp);
            }
        }

        public void OnVideoTapped(EquipmentDocumentType type)
        {
            StartNewActivity(typeof(EquipmentAdministrationYouTubeViewingActivity));
        }

        public void OnDocumentDelete(int index, EquipmentDocumentType type, bool isVideo)
        {
            ShowConfirm(GeneralTexts.TextInfo,
                isVideo ? EquipmentAdministrationViewingViewModel.TextAlertDeleteVideo : EquipmentAdministrationViewingViewModel.TextAlertDeleteDocument,
                GeneralTexts.TextDelete, GeneralTexts.TextCancel,
                async (s, e) =>
                {
                    StartSpinner();
                    // The fragment does the removal, then metadata is reloaded before the UI is
                    // refreshed.
                    if (isVideo)
                        await _infoFragment.RemoveVideo(index, type);
                    else
                        await _infoFragment.RemoveDocument(index, type);
                    await _viewModel.ReloadMetadata();
                    StopSpinner();
                    UpdateUI();
                }, null, true);
        }

        #endregion

        /// <summary>
        /// Tab 0 is the info, tab 1 the history.
        /// </summary>
        class ViewingPagerAdapter : FragmentPagerAdapter
        {
            /// <summary>
            /// Fragments in tab order; GetItem uses the position directly as an index into this
            /// array.
            /// </summary>
            readonly Android.Support.V4.App.Fragment[] _fragments;

            public ViewingPagerAdapter(Android.Support.V4.App.FragmentManager manager, params Android.Support.V4.App.Fragment[] fragments) : base(manager)
            {
                _fragments = fragments;
            }

            public override int Count => _fragments.Length;

            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                return _fragments[position];
            }

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
            {
                // Any position other than 0 is given the history title.
                return new Java.Lang.String(position == 0 ? EquipmentAdministrationViewingViewModel.TextMasterData : EquipmentAdministrationViewingViewModel.TextHistory);
            }
        }
    }
}
