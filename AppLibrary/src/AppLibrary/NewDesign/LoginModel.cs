using System;
using System.Threading.Tasks;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Util;
using AppLibrary.ViewModels;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Signs the user in and out over LoginHelper and tells the login screen where to go next. It
    /// is shared through Current.
    /// </summary>
    public class LoginModel
    {
        private static LoginModel _current;

        public static LoginModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new LoginModel();
                }
                return _current;
            }
        }

        /// <summary>
        /// Server message id of a login refused because of too many failed attempts.
        /// </summary>
        private const int TooManyFailedLoginAttemptsMessageId = 429;
        private const string DeviceIdentifierKey = "device_identifier";

        public enum StartingPageSetting
        {
            Projects,
            GlobalTasks,
            EquipmentAdministration
        }

        public class LoginResult
        {
            public bool LoggedIn { get; set; }
            public string Message { get; set; }
            public StartingPageSetting StartingPage { get; set; }
        }

        private LoginModel()
        {
        }

        public string TextTooManyFailedLoginAttempts => TextManager.Current.Get("App.Login", "TooManyFailedLoginAttempts");
        public string TextCustomerId => TextManager.Current.Get("App.Login", "CustomerId");
        public string TextUsername => TextManager.Current.Get("App.Login", "Username");
        public string TextPassword => TextManager.Current.Get("App.Login", "Password");
        public string TextLogin => TextManager.Current.Get("App.Login", "Login");

        /// <summary>
        /// The user's groups grant editing Office documents (Excel sheets) in the app.
        /// </summary>
        public bool CanEditOffice => Helper.Current.HasRights(Constants.CAN_EDIT_EDIT_OFFICE);

        public bool IsLoggedIn => LoginHelper.Current.User != null;
        public int UserId => LoginHelper.Current.UserId;
        public string CompanyId => LoginHelper.Current.CompanyId;
        public string Username => LoginHelper.Current.Username;
        public string Password => LoginHelper.Current.Password;

        /// <summary>
        /// Made once per installation and kept in the preferences, so login, logout and push token
        /// updates name the same device.
        /// </summary>
        public string DeviceIdentifier
        {
            get
            {
                string id = PrefUtil.Get<string>(DeviceIdentifierKey);
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                    PrefUtil.Save(DeviceIdentifierKey, id);
                }
                return id;
            }
        }

        /// <summary>
        /// Without a network, a user stored with offline mode on is checked against the local
        /// login; otherwise the server decides. An empty firebaseToken sends the stored one.
        /// </summary>
        public async Task<LoginResult> Login(string companyId, string username, string password, string versionNr, string firebaseToken)
        {
            Result result;
            if (!branoVik.NetworkManager.IsConnected && LoginHelper.Current.SetExisting(username))
            {
                result = LoginHelper.Current.OfflineLogin(companyId, username, password);
                if (!result.Success)
                {
                    LoginHelper.Current.ClearStoredLogin();
                    result.Message = result.Message ?? TextManager.Current.Get("App.Login", "WrongLogin");
                }
                return new LoginResult { LoggedIn = result.Success, Message = result.Message };
            }

            result = await LoginHelper.Current.Login(companyId, username, password, Android.OS.Build.Manufacturer, Android.OS.Build.Model, versionNr,
                Android.OS.Build.VERSION.Release, DeviceIdentifier, string.IsNullOrEmpty(firebaseToken) ? PushMessageController.FirebaseDeviceToken : firebaseToken);

            Model.LoginResult loginResult = result.Data as Model.LoginResult;
            return new LoginResult
            {
                LoggedIn = result.Success && loginResult != null && (loginResult.LoginMessage == null || !loginResult.LoginMessage.MustUpdate),
                Message = result.MessageId == TooManyFailedLoginAttemptsMessageId ? TextTooManyFailedLoginAttempts : result.Message,
                StartingPage = loginResult != null ? (StartingPageSetting)loginResult.StartingPage : StartingPageSetting.Projects
            };
        }

        /// <summary>
        /// Tells the server that this device logs out, then forgets the stored login at once, so
        /// the login screen does not sign in again, and the chosen project and function.
        /// </summary>
        public void LogOut()
        {
            LoginHelper.Current.Logout(DeviceIdentifier);
            LoginHelper.Current.ClearStoredLogin();
            ProjectModel.Current.CleanUp(true);
            MenuItemModel.Current.CleanUp();
        }
    }
}
