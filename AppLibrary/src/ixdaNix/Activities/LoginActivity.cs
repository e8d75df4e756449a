/*
 * Runs the launcher screen: it collects a company id, username and password, enables the login
 * button only while all three fields report valid, and on success opens the starting page named in
 * the login result. Event handlers are attached in OnResume and detached in OnPause, so they are
 * live only while the screen is in the foreground. When the shared LoginModel already reports a
 * logged-in user and every permission is granted, OnResume fills in the stored credentials and
 * starts the login itself. The _loggingIn flag keeps a second login from starting while one is in
 * progress.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using ixdaNix.CustomViews;
using AppLibrary.ViewModels.NewDesign;
using AppLibrary;
using AppLibrary.NewDesign;

namespace ixdaNix.Activities
{
	/// <summary>
	/// SingleTop sends a relaunch of this screen, while it is on top, to OnNewIntent instead of
	/// creating a second instance. The listed configuration changes (orientation and screen size)
	/// are handled without recreating the activity.
	/// </summary>
	[Activity(MainLauncher = true, Icon = "@drawable/ic_launcher", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public class LoginActivity : BaseActivity
	{
		public AnimatedEditText _editCompanyId;
		public AnimatedEditText _editUsername;
		public AnimatedEditText _editPassword;
		public DefaultButton _btnLogin;
		public Button _btnForgotPassword;
		/// <summary>
		/// True from the moment a login starts until its result has been handled; Btn_Login_Click
		/// ignores calls while it is set.
		/// </summary>
		bool _loggingIn = false;
		/// <summary>
		/// Assigned only in SetupDebugTools; while it is null, OnResume and OnPause skip the tab
		/// handler.
		/// </summary>
		Android.Support.Design.Widget.TabLayout _tabLayout;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Permissions are only requested here; creation continues whether or not they are
			// granted, and Btn_Login_Click checks them again.
			if (!CheckPermissions(this))
			{
				AskPermissions(this);
			}

			// When other activities already sit below this one in its task, this instance closes
			// instead of showing a second login screen.
			if (!IsTaskRoot)
			{
				Finish();
				return;
			}

			SetContentView(Resource.Layout.login_activity, "");

			// SetStatusBarColor exists from API level 21 on, so older devices keep the default
			// status bar colour.
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				this.Window.SetStatusBarColor(this.Resources.GetColor(Resource.Color.color_main_blue));
			}

			_editCompanyId = FindViewById<AnimatedEditText>(Resource.Id.login_editcompanyId);
			_editUsername = FindViewById<AnimatedEditText>(Resource.Id.login_editusername);
			_editPassword = FindViewById<AnimatedEditText>(Resource.Id.login_editpassword);
			_btnLogin = FindViewById<DefaultButton>(Resource.Id.login_btnlogin);
			_btnForgotPassword = FindViewById<Button>(Resource.Id.login_btnResetPassword);



			this._editCompanyId.Label = AppLibrary.NewDesign.LoginModel.Current.TextCustomerId;
			this._editCompanyId.SetIcon(Resource.Drawable.discount);
			this._editCompanyId.InputType = Android.Text.InputTypes.ClassNumber;
			this._editCompanyId.RequiredCharacters = 4;

			this._editUsername.Label = AppLibrary.NewDesign.LoginModel.Current.TextUsername;
			this._editUsername.SetIcon(Resource.Drawable.username);

			this._editPassword.Label = AppLibrary.NewDesign.LoginModel.Current.TextPassword;
			this._editPassword.SetIcon(Resource.Drawable.login_password);
			this._editPassword.InputType = Android.Text.InputTypes.TextVariationPassword;

			this._btnLogin.Text = AppLibrary.NewDesign.LoginModel.Current.TextLogin;
			// Starts disabled; Edit_OnValidChange enables it once all three fields are valid.
			_btnLogin.SetEnabled(false);

			this._btnForgotPassword.Text = AppLibrary.Localization.TextManager.Current.Get("App.Login", "ForgotPassword");
		}

		void SetupDebugTools()
		{
			_tabLayout = FindViewById<Android.Support.Design.Widget.TabLayout>(Resource.Id.tabLayout);
			_tabLayout.Visibility = ViewStates.Visible;
			// Restores the choice saved by TabLayout_TabSelected, defaulting to non-production;
			// tab 0 stands for production and tab 1 for the other setting.
			AppLibrary.Constants.Production = _prefs.GetBoolean("isProduction", false);
			_tabLayout.SelectTab(AppLibrary.Constants.Production ? 0 : 1);
		}

		protected override void OnResume()
		{
			base.OnResume();

            // Reset to false on every resume, whether or not a login follows.
            TemplateProjectViewModel.HasCheckedForTemplates = false;

			// Subscribing here and unsubscribing in OnPause keeps each handler attached exactly
			// once per foreground period.
			_btnLogin.Click += Btn_Login_Click;
			_editCompanyId.OnValidChange += Edit_OnValidChange;
			_editUsername.OnValidChange += Edit_OnValidChange;
			_editPassword.OnValidChange += Edit_OnValidChange;
			_editPassword.OnDone += Edit_Password_OnDone;
			_btnForgotPassword.Click += Btn_ResetPassword_Click;

			if (_tabLayout != null)
				_tabLayout.TabSelected += TabLayout_TabSelected;

			// Auto-login: the stored credentials are shown in locked fields and the login runs at
			// once. It is called with a null sender and null args, which Btn_Login_Click never
			// reads.
			if (LoginModel.Current.IsLoggedIn && CheckPermissions(this))
			{
				_editCompanyId.Text = LoginModel.Current.CompanyId;
				_editUsername.Text = LoginModel.Current.Username;
				_editPassword.Text = LoginModel.Current.Password;
				_editCompanyId.Enabled = false;
				_editUsername.Enabled = false;
				_editPassword.Enabled = false;
				_btnLogin.SetEnabled(true);
				Btn_Login_Click(null, null);
			}
		}

		protected override void OnPause()
		{
			base.OnPause();
			_btnLogin.Click -= Btn_Login_Click;
			_editCompanyId.OnValidChange -= Edit_OnValidChange;
			_editUsername.OnValidChange -= Edit_OnValidChange;
			_editPassword.OnDone -= Edit_Password_OnDone;
			_editPassword.OnValidChange -= Edit_OnValidChange;
			_btnForgotPassword.Click -= Btn_ResetPassword_Click;

			if (_tabLayout != null)
				_tabLayout.TabSelected -= TabLayout_TabSelected;
		}

        void TabLayout_TabSelected(object sender, Android.Support.Design.Widget.TabLayout.TabSelectedEventArgs e)
		{
			// Any tab other than position 0 selects the non-production setting; the choice is
			// saved under isProduction so SetupDebugTools can restore it.
			AppLibrary.Constants.Production = e.Tab.Position == 0;
			_prefs.Edit().PutBoolean("isProduction", AppLibrary.Constants.Production).Apply();
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);
			// Because of SingleTop, a new launch of this screen while it is on top arrives here,
			// and the form is emptied and unlocked.
			Reset();
		}

		/// <summary>
		/// Clears and unlocks the three fields but does not change the login button.
		/// </summary>
		public void Reset()
		{
			_editCompanyId.Text = "";
			_editUsername.Text = "";
			_editPassword.Text = "";
			_editCompanyId.Enabled = true;
			_editUsername.Enabled = true;
			_editPassword.Enabled = true;
		}

		void Edit_Password_OnDone(object sender, System.EventArgs e)
		{
			// Finishing input in the password field acts like tapping the login button, including
			// the permission and _loggingIn checks.
			Btn_Login_Click(sender, e);
		}

		void Edit_OnValidChange(object sender, System.EventArgs e)
		{
			// Runs on each validity change of any field, so the button always reflects the current
			// state of all three.
			_btnLogin.SetEnabled(_editCompanyId.IsValid && _editUsername.IsValid && _editPassword.IsValid);
		}

		void Btn_ResetPassword_Click(object sender, System.EventArgs e)
		{
			StartActivity(typeof(ResetPasswordActivity));
		}

		/// <summary>
		/// An event handler, hence async void. The flow: check permissions, lock the form and show
		/// progress, await the login, then either navigate or unlock the form and report the
		/// message.
		/// </summary>
		async void Btn_Login_Click(object sender, System.EventArgs e)
		{
			// Without all eight permissions no login is attempted and the permission request is
			// shown again.
			bool permissionCheck = CheckPermissions(this);
            if (permissionCheck)
			{
                if (!_loggingIn)
				{
					_loggingIn = true;
					_editCompanyId.Enabled = false;
					_editUsername.Enabled = false;
					_editPassword.Enabled = false;
					_btnLogin.Enabled = false;
					this._btnLogin.StartProgress();
					// The installed app's version name is sent along with the three field values.
					LoginModel.LoginResult result = await LoginModel.Current.Login(_editCompanyId.Text, _editUsername.Text, _editPassword.Text, PackageManager.GetPackageInfo(PackageName, 0).VersionName, "");
					if (result.LoggedIn)
					{
						this._btnLogin.StopProgress();
						// On success the fields and button stay locked. Project data is cleared
						// and the navigation menu is loaded before any new screen opens.
						ProjectModel.Current.CleanUp(true);

						await AppLibrary.NewDesign.NavigationMenuModel.Current.Load();
						// A user flagged for a one-time password gets the change-password alert,
						// which receives the starting page and a minimum-length text with 8 filled
						// in.
						if (LoginHelper.Current.User != null && LoginHelper.Current.User.OneTimePassword)
						{
							string minimumPasswordLength = string.Format(GeneralTexts.TextPasswordMinimumCharacters, "8");
							ShowChangePasswordAlert(result.StartingPage, minimumPasswordLength);
						}
						else
							StartActivity(result.StartingPage);
					}
					else
					{
						_editUsername.Enabled = _editCompanyId.Enabled = _editPassword.Enabled = true;
						_btnLogin.Enabled = true;
						this._btnLogin.StopProgress();
                        // The lockout case is detected by comparing the message with the model's
                        // lockout text. The confirm action sends a one-time password for the
                        // company id and username still in the fields.
                        if (result.Message == LoginModel.Current.TextTooManyFailedLoginAttempts)
						{
                            ShowConfirm(result.Message, GeneralTexts.TextLoginLockedGetOneTimePassword, GeneralTexts.TextSendOneTimePassword, GeneralTexts.TextCancel, async (s, evt) =>
							{
								await AppLibrary.Helper.Current.SendOneTimePassword(_editCompanyId.Text, _editUsername.Text);
							},
                                null);
						}
						else
							ShowAlert(result.Message);
					}
					// Reached after both outcomes, so a failed login can be retried.
					_loggingIn = false;
				}
			}
			else
			{
				AskPermissions(this);
			}

		}

		/// <summary>
		/// Overload taking a starting-page setting. GlobalTasks and EquipmentAdministration clear
		/// menu and project state before opening their screens; any other value opens
		/// ProjectActivity.
		/// </summary>
		async void StartActivity(LoginModel.StartingPageSetting page)
		{
			if (page == LoginModel.StartingPageSetting.GlobalTasks)
			{
				MenuItemModel.Current.CleanUp();
				ProjectModel.Current.CleanUp(true);
				MenuItemModel.Current.Mode = MenuItemModelMode.Global;
				// Filters are initialised for the selected menu item's id, or -1 when none is
				// selected, before the task list opens.
				await AppLibrary.TaskListHelper.InitFilters(MenuItemModel.Current.SelectedMenuItem != null ? MenuItemModel.Current.SelectedMenuItem.Id : -1, false);
				StartNewActivity(typeof(Tasks.NewTaskListActivity));
			}
			else if (page == LoginModel.StartingPageSetting.EquipmentAdministration)
			{
				MenuItemModel.Current.CleanUp();
				ProjectModel.Current.CleanUp(true);
				StartNewActivity(typeof(EquipmentAdministration.EquipmentAdministrationListActivity));
			}
			else
			{
				StartNewActivity(typeof(ProjectActivity));
			}
			
		}

		/// <summary>
		/// Empty override, so pressing back does nothing on this screen.
		/// </summary>
		public override void OnBackPressed()
		{
		}

		/// <summary>
		/// Returns true only when all eight permissions are granted. The loop does not stop early,
		/// and a single missing permission makes it return false.
		/// </summary>
		bool CheckPermissions(Activity activity)
		{
			bool result = true;
            string[] permissions = { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadPhoneState, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.RecordAudio, Android.Manifest.Permission.Nfc };
			foreach (var item in permissions)
			{
				if (ContextCompat.CheckSelfPermission(activity, item) != Permission.Granted)
				{
					result = false;
				}
			}
			return result;
		}

		void AskPermissions(Activity activity)
		{
            string[] permissions = { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadPhoneState, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage, Android.Manifest.Permission.AccessFineLocation, Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.RecordAudio, Android.Manifest.Permission.Nfc };
			// Requests the same eight permissions in one dialog, with request code 0.
			ActivityCompat.RequestPermissions(activity, permissions, 0);
		}
	}
}
