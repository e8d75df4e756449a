/*
 * Shows and edits the app's user settings through switches, tab strips and action rows bound to
 * SharedPreferences in _prefs, to SettingsHelper.Current and to the async key-value store
 * SettingsManager.Current. OnCreate finds the views, sets the localized labels, writes defaults
 * for image size and culture when they are absent, and selects each control from the stored
 * values. OnResume attaches the change handlers only after that, so the synchronous selections
 * made in OnCreate write nothing back. Each handler then saves its change, and the language tab
 * also switches culture and restarts the screens. The sync actions ask through dialogs what to
 * fetch, run AppLibrary.Helper.Current.GetOfflineContent on a thread-pool thread, and get progress
 * back in CompleteDone, which closes the activity on success or failure.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;

using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Util;
using Android.Net;
using Android.Support.Design.Widget;
using Android.Runtime;


using AppLibrary;
using AppLibrary.Model;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using AppLibrary.Database;
using AndroidUri = Android.Net.Uri;


namespace ixdaNix.Activities
{
    /// <summary>
    /// Settings screen that relies on BaseActivity for _prefs, StartSpinner, SetProgress,
    /// StopSpinner, ShowAlert and StartNewActivity, since none of them is declared here.
    /// </summary>
    [Android.App.Activity(Label = "SettingsActivity")]
    public class SettingsActivity : BaseActivity
    {

        /// <summary>
        /// These are tab positions in _tabStandardSaveMode. SetupSaveMode maps the stored strings
        /// both, local and server onto them, and OnStandardSaveModeSelected maps positions 0 to 2
        /// back by number.
        /// </summary>
        private const int STANDARD_SAVE_MODE_BOTH_OPTIONS = 0;
        private const int STANDARD_SAVE_MODE_ALWAYS_SAVE_LOCALLY = 1;
        private const int STANDARD_SAVE_MODE_ALWAYS_SAVE_ON_SERVER = 2;

        ToggleButton _toggleOffline;
        ToggleButton _toggleImageCopy;
        ToggleButton _toggleProjectAddress;
        ToggleButton _toggleAlwaysGetAllProjects;
        ToggleButton _toggleDisableSuggestions;
        ToggleButton _toggleDisableLatestProjects;

        LinearLayout _btnUpdateSettings;
        LinearLayout _btnDatabaseSettings;
        LinearLayout _btnNewVersion;

        TabLayout _tabCamera;
        TabLayout _tabImageQuality;
        TabLayout _tabLanguage;
        TabLayout _tabStandardSaveMode;
        TextView _txtOffline;
        TextView _txtImageCopy;
        TextView _txtProjectAddress;
        TextView _txtProjectGetAll;
        TextView _txtDisableSuggestions;
        TextView _txtUpdateSettings;
        TextView _txtDisableLatestProjects;
        TextView _txtDatabaseSettings;
        TextView _txtNewVersion;

        TextView _txtCamera;
        TextView _txtImageSize;
        TextView _txtLanguage;
        TextView _txtStandardSaveMode;

        /// <summary>
        /// Labels for the sync dialog. Their order fixes each item's index, and UpdateSettings maps
        /// checked indexes onto its flags by that same order, so inserting or reordering an entry
        /// shifts every mapping.
        /// </summary>
        List<string> _options;
        /// <summary>
        /// Set on the worker thread just before a download starts and read in CompleteDone on the
        /// UI thread. It is true for the offline-mode download and false for a manual settings
        /// update, so only the offline download stamps OfflineModeDate on success.
        /// </summary>
        private bool _updateForOffline = false;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.settings_layout,NavigationMenuModel.Current.TextSettings);
				// The up arrow this enables is handled in OnOptionsItemSelected as a Back press.
				SupportActionBar.SetDisplayHomeAsUpEnabled(true);

				_toggleOffline = FindViewById<ToggleButton>(Resource.Id.toggle_offline);
				_toggleImageCopy = FindViewById<ToggleButton>(Resource.Id.toggle_image_copy);
				_toggleProjectAddress = FindViewById<ToggleButton>(Resource.Id.toggle_project_address);
            _toggleAlwaysGetAllProjects = FindViewById<ToggleButton>(Resource.Id.toggle_project_getall);
				_toggleDisableSuggestions = FindViewById<ToggleButton>(Resource.Id.toggle_disable_suggestions);
				_toggleDisableLatestProjects = FindViewById < ToggleButton>(Resource.Id.toggle_disable_latestprojects);

				_btnUpdateSettings = FindViewById<LinearLayout>(Resource.Id.btn_update_settings);
				_btnDatabaseSettings = FindViewById<LinearLayout>(Resource.Id.btn_database_settings);
				_btnNewVersion = FindViewById<LinearLayout>(Resource.Id.btn_new_version);

				_tabCamera = FindViewById<TabLayout>(Resource.Id.tabCamera);
				_tabImageQuality = FindViewById<TabLayout>(Resource.Id.tabImageQuality);
				_tabLanguage = FindViewById<TabLayout>(Resource.Id.tabLanguage);
            _tabStandardSaveMode = FindViewById<TabLayout>(Resource.Id.tabStandardSaveMode);


				_txtOffline = FindViewById<TextView>(Resource.Id.lbl_offline);
				_txtImageCopy = FindViewById<TextView>(Resource.Id.lbl_image_copy);
				_txtProjectAddress = FindViewById<TextView>(Resource.Id.lbl_project_address);
            _txtProjectGetAll = FindViewById<TextView>(Resource.Id.lbl_project_getall);
				_txtDisableSuggestions = FindViewById<TextView>(Resource.Id.lbl_disable_suggestions);
				_txtUpdateSettings = FindViewById<TextView>(Resource.Id.lbl_update_settings);
				_txtDatabaseSettings = FindViewById<TextView>(Resource.Id.lbl_database_settings);

				_txtNewVersion = FindViewById<TextView>(Resource.Id.lbl_newversion);

				_txtCamera = FindViewById<TextView>(Resource.Id.lbl_camera);
				_txtImageSize = FindViewById<TextView>(Resource.Id.lbl_imagequality);
				_txtLanguage = FindViewById<TextView>(Resource.Id.lbl_language);
            _txtStandardSaveMode = FindViewById<TextView>(Resource.Id.lbl_standard_save_mode);
				_txtDisableLatestProjects = FindViewById<TextView>(Resource.Id.lbl_disable_latestprojects);
				//Text labels
				_txtOffline.Text = GeneralTexts.TextOffline;
				_txtImageCopy.Text = GeneralTexts.TextSaveImageLocally;
				_txtProjectAddress.Text = GeneralTexts.TextShowProjectAddress;
				_txtUpdateSettings.Text = GeneralTexts.TextUpdateSettings;
				_txtDatabaseSettings.Text = GeneralTexts.TextDatabaseSettings;

				_txtNewVersion.Text = GeneralTexts.TextNewVersion;

				_txtCamera.Text = GeneralTexts.TextCamera;
				_txtImageSize.Text = GeneralTexts.TextImageSize;
				_txtLanguage.Text = GeneralTexts.TextLanguage;
            _txtProjectGetAll.Text = GeneralTexts.TextAlwaysGetAllProjects;
				_txtDisableSuggestions.Text = GeneralTexts.TextDisableTextSuggestions;
				_txtDisableLatestProjects.Text = GeneralTexts.TextDisableLatestProjects;

            _txtStandardSaveMode.Text = GeneralTexts.TextDefaultSavingOfRegistrations;

            // Texts are set by position, so positions 0, 1 and 2 line up with the
            // STANDARD_SAVE_MODE constants used when selecting and saving.
            _tabStandardSaveMode.GetTabAt(0).SetText(GeneralTexts.TextBothSaveOptions);
            _tabStandardSaveMode.GetTabAt(1).SetText(GeneralTexts.TextAlwaysSaveLocally);
            _tabStandardSaveMode.GetTabAt(2).SetText(GeneralTexts.TextAlwaysSaveOnServer);


            // Called without await, so it returns at its first await and selects the tab later. If
            // it resumes after OnResume has attached the handlers, that selection can also fire
            // OnStandardSaveModeSelected.
            SetupSaveMode();

				//Camera

				_tabCamera.SelectTab(1);

				// A true useDefaultCamera selects tab 1, and false or absent selects tab 0.
				// OnTabSelected flips this same flag on each change, so it depends on this
				// pairing.
				if (_prefs.GetBoolean("useDefaultCamera", false))
					_tabCamera.SelectTab(1);
				else
					_tabCamera.SelectTab(0);

				_tabCamera.GetTabAt(0).SetText(GeneralTexts.TextBranovikCamera);
				_tabCamera.GetTabAt(1).SetText(GeneralTexts.TextDefaultCamera);
				_tabCamera.SetSelectedTabIndicatorColor(Resources.GetColor(
					ColorThemeConstants.Theme == ColorTheme.NWP ? Resource.Color.app_theme_accent_dark_nwp : Resource.Color.app_theme_accent_dark_sah));


				//ImageQuality
				if (_prefs.GetInt("ImageMaxSize", -1) == -1)
				{
					var ed = _prefs.Edit();
					ed.PutInt("ImageMaxSize", 900);
					ed.Commit();
				}


				_tabImageQuality.GetTabAt(0).SetText(GeneralTexts.TextSmallSize);
				_tabImageQuality.GetTabAt(1).SetText(GeneralTexts.TextMediumSize);
				_tabImageQuality.GetTabAt(2).SetText(GeneralTexts.TextLargeSize);
				_tabImageQuality.SetSelectedTabIndicatorColor(Resources.GetColor(
					ColorThemeConstants.Theme == ColorTheme.NWP ? Resource.Color.app_theme_accent_dark_nwp : Resource.Color.app_theme_accent_dark_sah));

				// Stored sizes map to tabs as 600 to 0, 900 to 1 and 1280 to 2. Any other value,
				// say 1024, shows tab 0 and leaves the stored value unchanged.
				switch (_prefs.GetInt("ImageMaxSize", 900))
				{
					case 900:
						_tabImageQuality.SelectTab(1);
						break;
					case 1280:
						_tabImageQuality.SelectTab(2);
						break;
					case 600:
					default:
						_tabImageQuality.SelectTab(0);
						break;
				}

				//Language
				if (string.IsNullOrWhiteSpace(_prefs.GetString("app_culture", "")))
				{
					var ed = _prefs.Edit();
					ed.PutString("app_culture", "da-DK");
					ed.Apply();
				}


				// Only the exact string en-GB selects the English tab. Every other stored value
				// shows Danish.
				if (_prefs.GetString("app_culture", "").Equals("en-GB"))
					_tabLanguage.SelectTab(1);
				else
					_tabLanguage.SelectTab(0);

				_tabLanguage.GetTabAt(0).SetText(GeneralTexts.TextDanish);
				_tabLanguage.GetTabAt(1).SetText(GeneralTexts.TextEnglish);
				_tabLanguage.SetSelectedTabIndicatorColor(Resources.GetColor(
					ColorThemeConstants.Theme == ColorTheme.NWP ? Resource.Color.app_theme_accent_dark_nwp : Resource.Color.app_theme_accent_dark_sah));

				//Local settings items - gets overwritten from database afterwards
				_toggleOffline.Checked = SettingsHelper.Current.OfflineModeEnabled;
				_toggleImageCopy.Checked = SettingsHelper.Current.StoreImageLocal;
				_toggleProjectAddress.Checked = SettingsHelper.Current.ShowAddressInProjectView;
				_toggleDisableLatestProjects.Checked = SettingsHelper.Current.DisableLatestProjects;

				_options = new List<string>();

				// Index 0 (Projects) gets no flag in UpdateSettings. Indexes 1 to 12 follow in the
				// order of its switch cases, for example index 9 is Drawings and 10 is
				// DrawingsOffline.
				_options.Add(TextManager.Current.Get("App.SyncContent", "Projects"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "Schemes"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "Entrepriser"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "UserGroups"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "Users"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "Wordbook"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "MenuItems"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "TaskStatus"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "DocumentationFolders"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "Drawings"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "DrawingsOffline"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "ExtraModules"));
				_options.Add(TextManager.Current.Get("App.SyncContent", "TaskLists"));

				// Also called without await, so the three switches get their stored values after
				// this method returns. If that happens after OnResume, each changed Checked value
				// fires its handler and saves the value back.
				UpdateFromDatabase();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Handlers are attached here and removed again in OnPause, so each resume adds exactly
            // one subscription per event, and values set in OnCreate trigger no saves.
            _toggleOffline.CheckedChange += ToggleOffline_Click;
            _toggleImageCopy.CheckedChange += ToggleImageCopy_Click;
            _toggleProjectAddress.CheckedChange += ToggleProjectAddress_Click;
            _toggleDisableSuggestions.CheckedChange += ToggleDisableSuggestions;
            _toggleAlwaysGetAllProjects.CheckedChange += ToggleGetAllProjects;
            _toggleDisableLatestProjects.CheckedChange += ToggleDisableLatestProjects;

            _btnUpdateSettings.Click += BtnUpdateSettings_Click;
            _btnDatabaseSettings.Click += BtnDatabaseSettings_Click;
            _btnNewVersion.Click += BtnNewVersion_Click;
            _tabCamera.TabSelected += OnTabSelected;
            _tabImageQuality.TabSelected += OnTabSelected;
            _tabLanguage.TabSelected += OnTabSelected;
            _tabStandardSaveMode.TabSelected += OnStandardSaveModeSelected;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _toggleOffline.CheckedChange -= ToggleOffline_Click;
            _toggleImageCopy.CheckedChange -= ToggleImageCopy_Click;
            _toggleProjectAddress.CheckedChange -= ToggleProjectAddress_Click;
            _toggleDisableSuggestions.CheckedChange -= ToggleDisableSuggestions;
            _toggleAlwaysGetAllProjects.CheckedChange -= ToggleGetAllProjects;
            _toggleDisableLatestProjects.CheckedChange -= ToggleDisableLatestProjects;


            _btnUpdateSettings.Click -= BtnUpdateSettings_Click;
            _btnDatabaseSettings.Click -= BtnDatabaseSettings_Click;
            _btnNewVersion.Click -= BtnNewVersion_Click;
            _tabCamera.TabSelected -= OnTabSelected;
            _tabImageQuality.TabSelected -= OnTabSelected;
            _tabLanguage.TabSelected -= OnTabSelected;
            _tabStandardSaveMode.TabSelected -= OnStandardSaveModeSelected;
        }

		/// <summary>
		/// Selects the save-mode tab from SAVE_MODE_KEY. An unrecognized string leaves the layout's
		/// own selection. A null value stores both as the default without selecting a tab. In every
		/// case SettingsValues.ReloadStandardSaveMode is awaited last, after the store has been
		/// read or written.
		/// </summary>
		private async void SetupSaveMode()
		{
			var option = await SettingsManager.Current.GetValueForKey<string>(SettingsValues.SAVE_MODE_KEY);
			if (option != null)
			{
				switch (option)
				{
					case "both": 
						_tabStandardSaveMode.SelectTab(STANDARD_SAVE_MODE_BOTH_OPTIONS);
						break;
					case "local": 
						_tabStandardSaveMode.SelectTab(STANDARD_SAVE_MODE_ALWAYS_SAVE_LOCALLY);
						break;
					case "server":
						_tabStandardSaveMode.SelectTab(STANDARD_SAVE_MODE_ALWAYS_SAVE_ON_SERVER);
						break;
				}
			}
			else
			{
				await SettingsManager.Current.SaveValue(SettingsValues.SAVE_MODE_KEY,"both");
			}

			await SettingsValues.ReloadStandardSaveMode();
		}

		private void BtnDatabaseSettings_Click(object sender, EventArgs e)
        {
            StartNewActivity(typeof(DatabaseSettingsActivity));
        }

        private void BtnNewVersion_Click(object sender, EventArgs e)
        {
            // Hands a fixed address to whatever app the system picks for ACTION_VIEW.
            Intent browserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://play.google.com/store/apps/details?id=dk.melrotia.branovik"));
            StartActivity(browserIntent);
        }

		private void ToggleImageCopy_Click(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// Writes only to SettingsHelper, which OnCreate reads for the switch's starting state.
			// There is no SettingsManager write here.
			SettingsHelper.Current.StoreImageLocal = e.IsChecked;
		}

		private void ToggleProjectAddress_Click(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			SettingsHelper.Current.ShowAddressInProjectView = e.IsChecked;
		}

		private async void ToggleDisableSuggestions(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// Stores only in SettingsManager, under the disable_suggestions key that
			// UpdateFromDatabase reads back.
			await SettingsManager.Current.SaveValue("disable_suggestions", e.IsChecked);
		}

		private async void ToggleDisableLatestProjects(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// Writes both stores: SettingsManager for the value UpdateFromDatabase reads, and
			// SettingsHelper for the value OnCreate uses first.
			await SettingsManager.Current.SaveValue("disable_latestprojects", e.IsChecked);
			SettingsHelper.Current.DisableLatestProjects = e.IsChecked;
		}

		private async void ToggleGetAllProjects(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			await SettingsManager.Current.SaveValue("get_all_projects", e.IsChecked);
            // This is the same flag CompleteDone sets after a sync finishes.
            ProjectModel.Current.ReloadForSettings = true;
		}

        /// <summary>
        /// Reads the three SettingsManager values one after another and overwrites whatever state
        /// the switches had from OnCreate.
        /// </summary>
        private async void UpdateFromDatabase()
        {
            _toggleDisableSuggestions.Checked = await SettingsManager.Current.GetValueForKey<bool>("disable_suggestions");
            _toggleAlwaysGetAllProjects.Checked = await SettingsManager.Current.GetValueForKey<bool>("get_all_projects");
            _toggleDisableLatestProjects.Checked = await SettingsManager.Current.GetValueForKey<bool>("disable_latestprojects");
        }

        /// <summary>
        /// Turning the switch on only opens a confirmation, and the download starts from the dialog
        /// chain. This handler never writes OfflineModeEnabled. It clears OfflineModeDate when the
        /// switch turns off, and CompleteDone sets the date after a successful offline download.
        /// </summary>
        private void ToggleOffline_Click(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			//Alert if somebody is interested in enabling offline mode:  
			if (e.IsChecked)
			{
				var alert = new Android.App.AlertDialog.Builder(this);
				alert.SetTitle(TextManager.Current.Get("App.Settings", "AlertTitleGetOfflineContent"));
				alert.SetMessage(TextManager.Current.Get("App.Settings", "AlertDescriptionGetOfflineContent"));

				alert.SetPositiveButton(TextManager.Current.Get("App.General", "Ok"), (a, b) =>
					{
						// Opens a second dialog that decides whether drawings are included.
						GetOfflineContent();
						alert.Dispose();
					});

			 alert.SetNegativeButton(TextManager.Current.Get("App.General", "Cancel"), delegate
				{
					// Unchecking from code fires this handler again with IsChecked false, so the
					// else branch clears OfflineModeDate a second time.
					_toggleOffline.Checked = false;
					SettingsHelper.Current.OfflineModeDate = null;
					alert.Dispose();
				});

				alert.Show();
			}
			else
				SettingsHelper.Current.OfflineModeDate = null;
		}


		/// <summary>
		/// Both buttons start the download. OK includes drawings, and the neutral Cancel still
		/// downloads, just without drawings. Only the first dialog can abort.
		/// </summary>
		private void GetOfflineContent()
        {
            var alert = new Android.App.AlertDialog.Builder(this);
            alert.SetTitle(TextManager.Current.Get("App.Alerts", "TitleObs"));
            alert.SetMessage(TextManager.Current.Get("App.Settings", "AlertSyncDrawings"));

            alert.SetPositiveButton(TextManager.Current.Get("App.General", "Ok"), (a, b) =>
            {
                DownloadOfflineContent(true);
            });

            alert.SetNeutralButton(TextManager.Current.Get("App.General", "Cancel"), delegate
            {
                DownloadOfflineContent(false);
            });

            alert.Show();
        }

        private void DownloadOfflineContent(bool includeDrawings)
        {
            // The spinner starts on the UI thread before any work is queued.
            StartSpinner();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Set before the request so CompleteDone knows this run should stamp
                // OfflineModeDate.
                _updateForOffline = true;
                string version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
                // The flags are positional, in the same order as the UpdateSettings call. Every
                // flag is true except the tenth and twelfth, which take includeDrawings and sit
                // where UpdateSettings passes drawings and allDrawings. CompleteDone receives
                // state and progress, and moves all work to the UI thread itself.
                Result result = AppLibrary.Helper.Current.GetOfflineContent(CompleteDone, version, Android.OS.Build.Manufacturer, true, true, true, true, true, true, true, true, true, includeDrawings, true, includeDrawings, true);
            });
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returns true without inflating a menu, so the action bar holds only the up arrow.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    OnBackPressed();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            Finish();
        }

		/// <summary>
		/// One handler serves three tab strips, told apart by sender. TabSelected fires only when
		/// the selection changes, not when the current tab is tapped again.
		/// </summary>
		protected async void OnTabSelected(object sender, TabLayout.TabSelectedEventArgs e)
		{
			if (sender == _tabCamera)
			{
				// Flips the flag instead of reading the position. With two tabs, every change
				// means the other tab, so tab 0 ends as false and tab 1 as true, which matches
				// OnCreate.
				if (_prefs.GetBoolean("useDefaultCamera", false))
				{
					var ed = _prefs.Edit();
					ed.PutBoolean("useDefaultCamera", false);
					ed.Apply();
				}
				else
				{
					var ed = _prefs.Edit();
					ed.PutBoolean("useDefaultCamera", true);
					ed.Apply();
				}
			}

			if (sender == _tabImageQuality)
			{   
					// Positions 0, 1 and 2 store 600, 900 and 1280, the inverse of the mapping in
					// OnCreate. Any other position stores nothing.
					switch (e.Tab.Position)
					{
						case 0:
							{
								var ed = _prefs.Edit();
								ed.PutInt("ImageMaxSize", 600);
								ed.Apply();
							}
							break;
						case 1:
							{
								var ed = _prefs.Edit();
								ed.PutInt("ImageMaxSize", 900);
								ed.Apply();
							}
							break;
						case 2:
							{
								var ed = _prefs.Edit();
								ed.PutInt("ImageMaxSize", 1280);
								ed.Apply();
							}
							break;
				}
			}
			if (sender == _tabLanguage)
			{
				// Position 0 means Danish and any other position means English. When this matches
				// the current culture, for example tab 1 giving en while the culture is en-GB, the
				// method returns without restarting.
				string lang = e.Tab.Position == 0 ? "da" : "en";
				if (lang == TextManager.Current.CurrentCulture.TwoLetterISOLanguageName.ToLower())
					return;

				var ed = _prefs.Edit();
				Java.Util.Locale myLocale = null;

				switch (lang)
				{
					case "da":
						TextManager.Current.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("da-DK");
						ed.PutString("app_culture", "da-DK");
						myLocale = new Java.Util.Locale("da");
						break;
					case "en":
					default:
						TextManager.Current.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-GB");
						ed.PutString("app_culture", "en-GB");
						myLocale = new Java.Util.Locale("en");
						break;
				}

				// Commit writes synchronously, so app_culture is saved before the activities
				// restart.
				ed.Commit();
				Android.Content.Res.Configuration config = new Android.Content.Res.Configuration();
				config.Locale = myLocale;
				// Updates the locale of this context's resources, so Android resource strings
				// follow the chosen language.
				BaseContext.Resources.UpdateConfiguration(config, BaseContext.Resources.DisplayMetrics);
				// Restart order: this screen finishes, the selected project is cleared, and
				// ProjectActivity starts with ClearTop and NewTask. This activity then starts
				// again on top, so the user stays in settings in the new language. The zero
				// transitions hide the swap.
				Finish();
				ProjectModel.Current.SelectedProject = null;
				Intent intent = new Intent(this, typeof(ProjectActivity));
				intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
				StartActivity(intent);
				OverridePendingTransition(0, 0);
				StartActivity(GetType());
				OverridePendingTransition(0, 0);
         }
        }

        /// <summary>
        /// Saves the chosen position as both, local or server under standard_save_mode. A position
        /// beyond 2 saves nothing but still reloads. ReloadStandardSaveMode is awaited after the
        /// save.
        /// </summary>
        private async void OnStandardSaveModeSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            string key = "standard_save_mode";
            switch (e.Tab.Position)
            {
                case 0:
                    await SettingsManager.Current.SaveValue(key, "both");
                    break;
                case 1:
                    await SettingsManager.Current.SaveValue(key, "local");
                    break;
                case 2:
                    await SettingsManager.Current.SaveValue(key, "server");
                    break;
            }
            await SettingsValues.ReloadStandardSaveMode();
        }


        /// <summary>
        /// Builds a multi-choice dialog with every _options entry checked at the start. The
        /// item-click delegate is empty because the positive button reads the final state from the
        /// dialog's ListView instead.
        /// </summary>
        private void BtnUpdateSettings_Click(object sender, EventArgs e)
        {
            // Declared before the builder so the button delegates capture it. It is assigned by
            // Create below, before any button can be pressed.
            Android.App.AlertDialog dialog = null;
            var alert = new Android.App.AlertDialog.Builder(this);

            alert.SetTitle(ResponsibleViewModel.Current.Title)
                .SetMultiChoiceItems(_options.ToArray(), _options.Select(x => true).ToArray(),
                                        delegate (object inner, DialogMultiChoiceClickEventArgs args)
                                        {
                                        })
        .SetPositiveButton(GeneralTexts.TextOk, delegate (object dsharedPrefsender, DialogClickEventArgs evt)
        {
                dialog.Dismiss();

                List<int> list = new List<int>();
                // CheckedItemPositions can keep entries whose value is false after the user
                // unchecks an item, so only true values are collected. For example, unchecking
                // Users leaves index 4 with the value false, and it is skipped.
                SparseBooleanArray checkedItems = ((Android.App.AlertDialog)dsharedPrefsender).ListView.CheckedItemPositions;
                for (int i = 0; i < checkedItems.Size(); ++i)
                {
                    int key = checkedItems.KeyAt(i);
                    bool value = checkedItems.Get(key);

                    if (value)
                        list.Add(key);
                }
                UpdateSettings(list);
            }).SetNegativeButton(GeneralTexts.TextCancel, delegate (object dsharedPrefsender, DialogClickEventArgs evt)
            {
                dialog.Dismiss();
            });


            dialog = alert.Create();

            dialog.Show();
        }

        /// <summary>
        /// Turns dialog indexes into named flags. Index 0 has no case and is ignored, and a
        /// duplicate index only sets its flag again. For example, the list {0, 1, 9} sets schemes
        /// and drawings and leaves every other flag false.
        /// </summary>
        private void UpdateSettings(List<int> list)
        {
            StartSpinner();

            bool schemes = false;
            bool entreprises = false;
            bool userGroups = false;
            bool otherUsers = false;
            bool inputPhrases = false;
            bool menuItems = false;
            bool taskStatus = false;
            bool documentationFolders = false;
            bool drawings = false;
            bool allDrawings = false;
            bool extraModules = false;
            bool taskLists = false;

            for (int i = 0; i < list.Count; i++)
            {
                switch (list[i])
                {
                    case 1:
                        schemes = true;
                        break;
                    case 2:
                        entreprises = true;
                        break;
                    case 3:
                        userGroups = true;
                        break;
                    case 4:
                        otherUsers = true;
                        break;
                    case 5:
                        inputPhrases = true;
                        break;
                    case 6:
                        menuItems = true;
                        break;
                    case 7:
                        taskStatus = true;
                        break;
                    case 8:
                        documentationFolders = true;
                        break;
                    case 9:
                        drawings = true;
                        break;
                    case 10:
                        allDrawings = true;
                        break;
                    case 11:
                        extraModules = true;
                        break;
                    case 12:
                        taskLists = true;
                        break;
                }
            }

            // Runs the download on a thread-pool thread. _updateForOffline is reset first, so a
            // settings update never stamps OfflineModeDate.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                _updateForOffline = false;
                string version = PackageManager.GetPackageInfo(PackageName, 0).VersionName;
                // The arguments are positional and in a different order from the flag declarations
                // above, so a new flag has to be placed by its position in this call, not by its
                // place in that list.
                Result result = AppLibrary.Helper.Current.GetOfflineContent(CompleteDone, version, Android.OS.Build.Manufacturer, entreprises, userGroups, otherUsers, menuItems
                , taskStatus, documentationFolders, schemes, extraModules, inputPhrases, drawings, taskLists, allDrawings, true);
            });
        }

        /// <summary>
        /// Progress callback for GetOfflineContent. Everything runs through RunOnUiThread because
        /// it touches views and can finish the activity.
        /// </summary>
        private void CompleteDone(AppLibrary.Helper.DownloadState state, double progress)
        {
            RunOnUiThread(() =>
            {
                try
                {
                    switch (state)
                    {
                        case AppLibrary.Helper.DownloadState.Downloading:
                            // A progress of 0 marks the start of a phase, so the spinner is
                            // started again before progress is shown.
                            if (progress == 0.0)
                            {
                                StartSpinner();
                            }
                            SetProgress(progress, TextManager.Current.Get("App.Alerts", "PleaseWait"), TextManager.Current.Get("App.Alerts", "ProgressGettingOfflineContent"));
                            break;
                        case AppLibrary.Helper.DownloadState.Storing:
                            // Storing reports no progress, so only the spinner is shown.
                            StartSpinner();
                            break;
                        case AppLibrary.Helper.DownloadState.DownloadingDrawings:
                            if (progress == 0.0)
                            {
                                StartSpinner();
                            }
                            SetProgress(progress, "", TextManager.Current.Get("App.SyncContent", "ProgressDownloadDrawings"));
                            break;

                        // Success and Failed both set ReloadForSettings and close the screen. Only
                        // Success records the current time as OfflineModeDate, and only for the
                        // offline-mode download.
                        case AppLibrary.Helper.DownloadState.Success:
                            StopSpinner();
                            ProjectModel.Current.ReloadForSettings = true;
                            if (_updateForOffline)
                                SettingsHelper.Current.OfflineModeDate = DateTime.Now;

                            Finish();
                            break;
                        case AppLibrary.Helper.DownloadState.Failed:
                            StopSpinner();
                            ProjectModel.Current.ReloadForSettings = true;
                            ShowAlert(TextManager.Current.Get("App.Alerts", "TitleError"), TextManager.Current.Get("App.Settings", "AlertErrorGettingOfflineContent"));
                            Finish();
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the UI work are printed to the console and not rethrown.
                    System.Console.WriteLine("Error: " + ex);
                }
            });
        }
    }
}
