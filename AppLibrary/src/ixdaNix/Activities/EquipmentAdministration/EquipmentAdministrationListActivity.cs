/*
 * Shows two tabbed lists, one of main storages and one of project storages, both fed from one
 * shared view model, plus a floating options button that fans out creation shortcuts. OnCreate
 * wires the views and the pager adapter. Initialize then loads data asynchronously and fills both
 * list fragments through the adapter, and Reload and the search callbacks refresh them the same
 * way. The fragments report searches, scan requests and selections back through the listener
 * interface, which OnResume attaches and OnPause detaches along with the button click handlers.
 * Barcode results and NFC tag intents both go through the view model's FindEquipment, which opens
 * the viewing screen when it finds a match.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewArchitecture.EquipmentAdministration;
using ixdaNix.Activities.Cameras;
using ixdaNix.CustomViews;
using ixdaNix.Extensions;
using ixdaNix.Fragments.EquipmentAdministration;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using ixdaNix.Utils;
using Android.Views;
using System;
using System.Collections.Generic;
using Android.Widget;
using AppLibrary.Localization;
using AppLibrary.ViewModels;
using AppLibrary.NewDesign;
using Java.Lang;
using Result = Android.App.Result;

namespace ixdaNix.Activities.EquipmentAdministration
{
    /// <summary>
    /// Because the activity declares that it handles screen size and orientation changes itself,
    /// Android keeps this instance across rotation rather than recreating it, so the view model and
    /// fragment instances survive. The NDEF_DISCOVERED filter lets NFC tag intents reach the
    /// activity, where OnNewIntent reads them.
    /// </summary>
    [Activity(Label = "", WindowSoftInputMode = SoftInput.StateHidden, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    [IntentFilter(new[] { "android.nfc.action.NDEF_DISCOVERED", "android.intent.category.DEFAULT" })]
    public class EquipmentAdministrationListActivity: BaseActivity, EquipmentAdministrationListFragment.IEquipmentListFragmentListener
    {

        // The request code passed with the barcode scanner launch, which OnActivityResult matches
        // on.
        const int REQUEST_BARCODE = 0;

        // #################################################################

        #region Variables

        private EquipmentAdministrationListViewModel _viewModel;

        private TabLayout _tabLayout;

        private ViewPager _listPager;

        // Owns both list fragments. Every data refresh goes through its UpdateData.
        private EquipmentAdministrationListPagerAdapter _pagerAdapter;

        private DefaultButton _moveButton;

        private FloatingActionButton _optionsButton;

        private FloatingActionButton _createEquipmentButton;

        private FloatingActionButton _createMainStorageButton;

        private LinearLayout _createEquipmentContainer;

        private LinearLayout _createMainStorageContainer;

        private LinearLayout _createProjectStorageContainer;

        private TextView _createEquipmentText;

        private TextView _createMainStorageText;

        private TextView _createProjectStorageText;

        // True while the creation shortcuts are fanned out. ToggleCreationOptions flips it on
        // every options tap.
        private bool _extraOptionsOpen;

        // The containers and labels to animate, in the order of the view model's CreateOptions. An
        // entry's position sets how far it slides. Null until ReloadCreationButtons runs.
        private List<(LinearLayout View, TextView Text)> _animatedButtons;

        // Opened both from the inbox menu item and from the inbox item's custom badge view.
        private DrawerLayout _drawerLayout;

        #endregion

        #region Life cycle

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_equipment_administration_list, NavigationMenuModel.Current.TextEquipmentAdministration);

            SupportActionBar.SetDisplayHomeAsUpEnabled(false);

            //North
            _leftMenu = FindViewById<Android.Support.V7.Widget.ActionMenuView>(Resource.Id.bottom_app_bar);

            //Center
            _drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            _tabLayout = FindViewById<TabLayout>(Resource.Id.equipment_administration_list_tab);
            _listPager = FindViewById<ViewPager>(Resource.Id.equipment_administration_list_pager);
            _moveButton = FindViewById<DefaultButton>(Resource.Id.equipment_administration_list_move_button);

            _optionsButton = FindViewById<FloatingActionButton>(Resource.Id.equipment_administration_list_button_bar_options_button);
            _createEquipmentButton = FindViewById<FloatingActionButton>(Resource.Id.equipment_administration_list_button_bar_create_button);
            _createMainStorageButton = FindViewById<FloatingActionButton>(Resource.Id.equipment_administration_list_button_bar_create_storage_button);
            _createEquipmentContainer = FindViewById<LinearLayout>(Resource.Id.equipment_administration_list_button_bar_create_container);
            _createMainStorageContainer = FindViewById<LinearLayout>(Resource.Id.equipment_administration_list_button_bar_create_storage_container);
            _createProjectStorageContainer = FindViewById<LinearLayout>(Resource.Id.equipment_administration_list_button_bar_create_external_storage_container);
            _createEquipmentText = FindViewById<TextView>(Resource.Id.equipment_administration_list_button_bar_create_text);
            _createMainStorageText = FindViewById<TextView>(Resource.Id.equipment_administration_list_button_bar_create_storage_text);
            _createProjectStorageText = FindViewById<TextView>(Resource.Id.equipment_administration_list_button_bar_create_external_storage_text);

            // Adjust touchability of layout parents to group elements in a touchable class
            _createEquipmentButton.Clickable = true;
            _createEquipmentContainer.Clickable = true;
            _createMainStorageButton.Clickable = true;
            _createMainStorageContainer.Clickable = true;
            _createProjectStorageContainer.Clickable = true;

            // Default text for buttons
            _createEquipmentText.Text = EquipmentAdministrationListViewModel.TextCreateEquipment;
            _createMainStorageText.Text = EquipmentAdministrationListViewModel.TextCreateStorage;
            _createProjectStorageText.Text = EquipmentAdministrationListViewModel.TextCreateExternalStorage;

            // Default invisible
            _createEquipmentText.Alpha = 0f;
            _createMainStorageText.Alpha = 0f;
            _createProjectStorageText.Alpha = 0f;
            _extraOptionsOpen = false;

            // Default creation for management mode
            _viewModel = new EquipmentAdministrationListViewModel();

            // Set tab pager
            _pagerAdapter = new EquipmentAdministrationListPagerAdapter(SupportFragmentManager, _viewModel);
            // SetupWithViewPager builds one tab per adapter page and takes the tab titles from
            // GetPageTitleFormatted, so the adapter must be set first.
            _listPager.Adapter = _pagerAdapter;

            _tabLayout.SetupWithViewPager(_listPager);

            // Move button
            _moveButton.Text = EquipmentAdministrationListViewModel.TextMove;

            // Initialize is async void, so OnCreate returns before loading finishes. OnResume can
            // therefore run while the view model is not yet Loaded.
            Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Listeners are attached here so that fragment callbacks reach the activity only while
            // it is in the foreground. OnPause clears them again.
            _pagerAdapter.MainStorageListFragment.Listener = this;
            _pagerAdapter.ProjectStorageListFragment.Listener = this;

            // Refreshes both tabs only when the view model is loaded and reports ReloadUI. On the
            // first resume after OnCreate, loading is usually still pending, and Initialize fills
            // the tabs itself.
            if (_viewModel.Loaded && _viewModel.ReloadUI)
            {
                _pagerAdapter.UpdateData(StorageType.Main, _viewModel.MainStorages);
                _pagerAdapter.UpdateData(StorageType.Project, _viewModel.ProjectStorages);
            }

            // Handlers are added on every resume and removed in OnPause. The pairs must stay
            // matched, otherwise each resume would add another subscription and a single tap would
            // fire a handler several times.
            _optionsButton.Click += OptionsButton_Click;
            _createEquipmentButton.Click += CreateEquipmentButton_Click;
            _createMainStorageButton.Click += CreateMainStorageButton_Click;
            _moveButton.Click += MoveButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // NFC foreground dispatch is stopped whenever the activity leaves the foreground.
            this.StopForegroundDispatchForNfc();

             _pagerAdapter.MainStorageListFragment.Listener = null;
             _pagerAdapter.ProjectStorageListFragment.Listener = null;

            _optionsButton.Click -= OptionsButton_Click;
            _createEquipmentButton.Click -= CreateEquipmentButton_Click;
            _createMainStorageButton.Click -= CreateMainStorageButton_Click;
            _moveButton.Click -= MoveButton_Click;
        }

        #endregion

        #region Overrides

        // Only the reload and inbox items have an effect, but every item, recognised or not, is
        // reported as consumed because the method returns true.
        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.mainMenuReload:
                    Reload();
                    break;
            }

            if (item.ItemId == Resource.Id.mainMenuInbox)
            {
                _drawerLayout.OpenDrawer(GravityCompat.Start);
            }

            return true;
        }

        // Inflates the reload action into the toolbar. When the bottom bar exists, it also
        // inflates the module menu there, hides the show entry and shows the inbox entry with a
        // badge.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_reload_with_icon, menu);

            if (_leftMenu != null)
            {
                MenuInflater.Inflate(Resource.Menu.menu_drawer_toggle_modules, _leftMenu.Menu);

                var mainMenuShow = _leftMenu.Menu.FindItem(Resource.Id.mainMenuShow);
                mainMenuShow.SetVisible(false);
                var mainMenuInbox = _leftMenu.Menu.FindItem(Resource.Id.mainMenuInbox);
                mainMenuInbox.SetVisible(true);

                // The custom action view replaces the item's normal rendering, so it needs its own
                // Click handler to open the drawer.
                MenuItemCompat.SetActionView(mainMenuInbox, Resource.Layout.custom_action_menu_notification);
                var notifView = (RelativeLayout)MenuItemCompat.GetActionView(mainMenuInbox);
                notifView.Click += (sender, e) =>
                {   // Handle clicks here.
                    _drawerLayout.OpenDrawer(GravityCompat.Start);
                };

                NotificationText = (TextView)notifView.FindViewById(Resource.Id.actionbar_notifcation_textview);

                // The badge shows the sum of both unread counters. For example, 3 push
                // notifications plus 2 communication messages gives the text "5". A total of zero
                // or below hides the badge.
                int numNotifications = PushMessageController.UnreadNotifications;
                numNotifications += PushMessageController.UnreadCommunicationPlusNotifications;

                if (numNotifications > 0)
                {
                    NotificationText.Text = numNotifications + "";
                    NotificationText.Visibility = ViewStates.Visible;
                }
                else
                {
                    NotificationText.Visibility = ViewStates.Gone;
                }

                // Every bottom bar item reports its clicks to this activity as the menu item click
                // listener.
                for (int i = 0; i < _leftMenu.Menu.Size(); i++)
                {
                    var item = _leftMenu.Menu.GetItem(i);
                    item.SetOnMenuItemClickListener(this);
                }
            }

            return true;
        }

        // Lookup for NFC codes. It shows a spinner while the view model searches, then opens the
        // viewing screen on OK or shows an alert on NotFound. Any other action result only stops
        // the spinner.
        private async void FindEquipment(string code)
        {
            StartSpinner();

            var action = await _viewModel.FindEquipment(code);
            StopSpinner();

            if (action == EquipmentAdministrationListViewModel.ActionType.OK)
            {
                StartNewActivity(typeof(EquipmentAdministrationViewingActivity), null, false, false);
            }
            else if (action == EquipmentAdministrationListViewModel.ActionType.NotFound)
            {
                ShowAlert(EquipmentAdministrationListViewModel.TextEquipmentNotFound);
            }
        }

        // Reads the NDEF messages carried by the intent. A null code means the payload could not
        // be read, so nothing is searched and the NFC dialog stays open.
        protected override void OnNewIntent(Intent intent)
        {
            var parcels = intent.GetParcelableArrayExtra(Android.Nfc.NfcAdapter.ExtraNdefMessages);
            var code = NfcUtils.GetPayloadFromTagIntent(parcels);

            if (code != null)
            {
                FindEquipment(code);
                this.DismissNfcDialog();
            }
        }

        // Acts only on successful results for the barcode request code. Cancelled results and any
        // other request code do nothing.
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                switch (requestCode)
                {
                    case REQUEST_BARCODE:

                        // The scanned code arrives under the "data" extra of the result intent.
                        var code = data.GetStringExtra("data");
                        StartSpinner();

                        var action = await _viewModel.FindEquipment(code);

                        // Unlike FindEquipment, this alert passes an info title along with the
                        // not-found text.
                        if (action == EquipmentAdministrationListViewModel.ActionType.NotFound)
                        {
                            RunOnUiThread(() =>
                            {
                                ShowAlert(GeneralTexts.TextInfo, EquipmentAdministrationListViewModel.TextEquipmentNotFound);
                            });
                        }
                        else if (action == EquipmentAdministrationListViewModel.ActionType.OK)
                        {
                            RunOnUiThread(() =>
                            {
                                StartNewActivity(typeof(EquipmentAdministrationViewingActivity), null, false, false);
                            });
                        }

                        StopSpinner();

                        break;
                }
            }
        }

        #endregion

        #region Methods

        // Fetches the data again through the view model. On success it rebuilds the shortcut list
        // and pushes fresh data to both tabs. On failure the lists keep their current contents.
        // The spinner stops in both cases.
        private async void Reload()
        {
            StartSpinner();
            var success = await _viewModel.Reload();
            if (success)
            {
                ReloadCreationButtons();

                _pagerAdapter.UpdateData(StorageType.Main, _viewModel.MainStorages);
                _pagerAdapter.UpdateData(StorageType.Project, _viewModel.ProjectStorages);
            }
            StopSpinner();
        }

        // Rebuilds _animatedButtons from CreateOptions, in order. Containers whose option is not
        // listed are never added, so they never move. Example: with options [CreateMainStorage,
        // CreateEquipment], the storage container sits at index 0 and slides least, and the
        // equipment container sits at index 1 and slides twice as far.
        private void ReloadCreationButtons()
        {
            _animatedButtons = new List<(LinearLayout View, TextView Text)>();
            for (int i = 0; i < _viewModel.CreateOptions.Length; i++)
            {
                switch (_viewModel.CreateOptions[i])
                {
                    case EquipmentAdministrationListViewModel.CreateOption.CreateEquipment:
                        _animatedButtons.Add((_createEquipmentContainer, _createEquipmentText));
                        break;

                    case EquipmentAdministrationListViewModel.CreateOption.CreateMainStorage:
                        _animatedButtons.Add((_createMainStorageContainer, _createMainStorageText));
                        break;

                    case EquipmentAdministrationListViewModel.CreateOption.CreateProjectStorage:
                        _animatedButtons.Add((_createProjectStorageContainer, _createProjectStorageText));
                        break;
                }
            }
        }

        // Called once from OnCreate. After a successful load it prepares the creation shortcuts,
        // shows the move button only when QR or NFC scanning is enabled, and fills both tabs if
        // the view model reports Loaded. On failure the shortcuts stay null, so the options button
        // stays inert.
        private async void Initialize()
        {
            StartSpinner();

            var success = await _viewModel.Initialize();

            if (success)
            {
                ReloadCreationButtons();

                if (_viewModel.ShowQR || _viewModel.ShowNFC)
                {
                    _moveButton.Visibility = ViewStates.Visible;
                }
                else
                {
                    _moveButton.Visibility = ViewStates.Gone;
                }

                if (_viewModel.Loaded)
                {
                    _pagerAdapter.UpdateData(StorageType.Main, _viewModel.MainStorages);
                    _pagerAdapter.UpdateData(StorageType.Project, _viewModel.ProjectStorages);
                }
            }

            StopSpinner();
        }

        // Stores the search text on the view model, then reads MainStorages back, so the tab shows
        // whatever list the view model returns for that text.
        void MainStorageListFragment_OnSearched(string text)
        {
            _viewModel.SearchStringMainStorages = text;
            _pagerAdapter.UpdateData(StorageType.Main, _viewModel.MainStorages);
        }

        // Same as the main storage search, but uses the project search string and the
        // ProjectStorages list.
        void ProjectStorageListFragment_OnSearched(string text)
        {
            _viewModel.SearchStringProjectStorages = text;
            _pagerAdapter.UpdateData(StorageType.Project, _viewModel.ProjectStorages);
        }

        #endregion

        #region Fragment Listener

        // Any type other than Main is handled as Project.
        public void OnSearched(string text, StorageType type)
        {
            if (type == StorageType.Main)
            {
                MainStorageListFragment_OnSearched(text);
            }
            else
            {
                ProjectStorageListFragment_OnSearched(text);
            }
        }

        // Both tabs share one request code, so a scan is handled the same way whichever tab
        // started it.
        public void OnBarcodeSearch(StorageType type)
        {
            StartNewActivityForResult(typeof(BarcodeScanner), REQUEST_BARCODE, null);
        }

        // Tag intents that arrive while this dialog is shown are handled in OnNewIntent.
        public void OnNFCSearch(StorageType type)
        {
            this.ShowNfcDialog();
        }

        public void OnStorageLongClick()
        {
            StartNewActivity(typeof(EquipmentAdministrationStorageResponsibleActivity), null, false, false);
        }

        public void OnEquipmentSelected()
        {
            StartNewActivity(typeof(EquipmentAdministrationViewingActivity), null, false, false);
        }

        #endregion

        #region Button handlers

        // Moving needs a connection. When online, the view model's MovePressed runs before the
        // storage selection screen opens. When offline, a warning alert is shown and nothing else
        // happens.
        private void MoveButton_Click(object sender, EventArgs e)
        {
            if (branoVik.NetworkManager.IsConnected == true)
            {
                _viewModel.MovePressed();

                StartNewActivity(typeof(EquipmentAdministrationStorageSelectionActivity), null, false, false);
            }
            else
            {
                ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }
        }

        // Marks the touch event as handled so it is treated as consumed here.
        private void CreateButton_Touch(object sender, View.TouchEventArgs e)
        {
            e.Handled = true;
        }

        private void OptionsButton_Click(object sender, EventArgs e)
        {
            ToggleCreationOptions();
        }

        // Collapses the shortcuts first so they are closed on return, then tells the view model
        // which option was chosen before opening the creation screen. Offline, only the warning is
        // shown and the shortcuts stay as they are.
        private void CreateEquipmentButton_Click(object sender, EventArgs e)
        {
            if (branoVik.NetworkManager.IsConnected == true)
            {
                ToggleCreationOptions();
                var action = _viewModel.SelectCreateOption(EquipmentAdministrationListViewModel.CreateOption.CreateEquipment);
                StartNewActivity(typeof(EquipmentAdministrationCreationActivity), null, false, false);
            }
            else
            {
                ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }
        }

        // Same flow as creating equipment, but it selects the main storage option and opens the
        // storage creation screen.
        private void CreateMainStorageButton_Click(object sender, EventArgs e)
        {
            if (branoVik.NetworkManager.IsConnected == true)
            {
                ToggleCreationOptions();
                var action = _viewModel.SelectCreateOption(EquipmentAdministrationListViewModel.CreateOption.CreateMainStorage);
                StartNewActivity(typeof(EquipmentAdministrationCreateStorageActivity), null, false, false);
            }
            else
            {
                ShowAlert(TextManager.Current.Get("App.General", "Warning"), TextManager.Current.Get("App.Alerts", "AlertRequiresInternet"));
            }
        }
        // This must not run before Initialize or Reload has succeeded, because _animatedButtons is
        // only set by ReloadCreationButtons. Tapping the options button before then does
        // nothing, because ToggleCreationOptions returns while the list is null.
        private void Animate(int animateUp, float alpha)
        {
            // Each entry slides by animateUp times its position plus one, so the entries stack
            // above the options button. Example: with a 150 px options button,
            // ToggleCreationOptions passes -175, which moves three entries to -175, -350 and -525.
            // Passing 0 returns them all to rest. Labels fade to alpha over the same 200 ms.
            for (int i = 0; i < _animatedButtons.Count; i++)
            {
                var buttons = _animatedButtons[i];
                var layout = buttons.View;
                var text = buttons.Text;

                layout.Animate().SetDuration(200).TranslationY(animateUp * (i + 1));
                text.Animate().SetDuration(200).Alpha(alpha);
            }
        }

        // Opening lifts the shortcuts by the options button height plus a 25 px gap per step and
        // fades the labels in. Closing drops them back to translation 0 and alpha 0. Because the
        // state flips on every call, each tap alternates between the two.
        private void ToggleCreationOptions()
        {
            if (_animatedButtons == null)
            {
                return;
            }
            _extraOptionsOpen = !_extraOptionsOpen;
            if (_extraOptionsOpen == true)
            {
                Animate(-(_optionsButton.Height + 25), 1);
            }
            else
            {
                Animate(0, 0);
            }
        }

        #endregion

        #region Adapters

        // Supplies exactly two pages, using fragment instances created once in the constructor so
        // the activity can reach them directly through the properties.
        public class EquipmentAdministrationListPagerAdapter : FragmentStatePagerAdapter
        {
            public EquipmentAdministrationListFragment MainStorageListFragment
            {
                get; private set;
            }

            public EquipmentAdministrationListFragment ProjectStorageListFragment
            {
                get; private set;
            }

            public override int Count => 2;

            public EquipmentAdministrationListPagerAdapter(Android.Support.V4.App.FragmentManager manager, EquipmentAdministrationListViewModel viewModel) : base(manager)
            {
                MainStorageListFragment = new EquipmentAdministrationListFragment(StorageType.Main, viewModel);
                ProjectStorageListFragment = new EquipmentAdministrationListFragment(StorageType.Project, viewModel);
            }

            /// <summary>
            /// Position 0 is the main storage list. Every other position returns the project
            /// storage list.
            /// </summary>
            public override Android.Support.V4.App.Fragment GetItem(int position)
            {
                if (position == 0)
                {
                    return MainStorageListFragment;
                }
                else
                {
                    return ProjectStorageListFragment;
                }
            }

            /// <summary>
            /// Tab titles come from the view model's static texts, main storages first, matching
            /// GetItem's order.
            /// </summary>
            public override ICharSequence GetPageTitleFormatted(int position)
            {
                if (position == 0)
                {
                    return new Java.Lang.String(EquipmentAdministrationListViewModel.TextMainStorages);
                }
                else
                {
                    return new Java.Lang.String(EquipmentAdministrationListViewModel.TextProjectStorages);
                }
            }

            /// <summary>
            /// Data is applied only to a fragment whose view field is already set. Otherwise the
            /// call does nothing, and a later resume, reload, Initialize or search push supplies
            /// the data.
            /// </summary>
            public void UpdateData(StorageType storageType, List<EquipmentAdministrationListViewModel.EquipmentListData> data)
            {
                if (storageType == StorageType.Main)
                {
                    if (MainStorageListFragment.view != null)
                    {
                        MainStorageListFragment.UpdateData(data);
                    }
                }
                else
                {
                    if (ProjectStorageListFragment.view != null)
                    {
                        ProjectStorageListFragment.UpdateData(data);
                    }
                }
            }
        }

        #endregion
    }
}
