/*
 * Keeps track of the signed-in user and handles online login, offline login, password change and
 * logout. One shared instance, reached through Current, caches the user. The User getter loads the
 * active stored user from LoginDBHandler when none is cached, and the other user properties read
 * through it. A successful online login without a forced update builds a user from the server
 * response, runs Prepare and then StoreLoginData. Prepare saves the user, prepares every local
 * data manager, reloads settings and starts push messages. StoreLoginData then replaces the cached
 * reference data, so each manager it clears and fills has already been prepared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.Service;

namespace AppLibrary
{
    using Task = System.Threading.Tasks.Task;
    public class LoginHelper
    {
        public bool LoggedIn
        {
            get
            {
                // Reads the field directly rather than User, so it stays false until something
                // loads or sets the user, even if an active user is already stored.
                return mUser != null;
            }
        }
        public BranoVikUser User
        {
            get
            {
                // Loads the stored active user on first read. If GetActive fails, the field stays
                // null and the lookup is repeated on the next read.
                if (mUser == null)
                {
                    Result result = LoginDBHandler.Current.GetActive();
                    if (result.Success)
                    {
                        mUser = (BranoVikUser) result.Data;
                    }
                }
                return mUser;
            }
            set
            {
                mUser = value;
            }
        }
        public int UserId
        {
            get
            {
                // Reading User here may trigger the database lookup. It returns 0 when no user is
                // available.
                if (User != null)
                {
                    return User.UserId;
                }
                return 0;
            }
        }
        internal string ApiKey
        {
            get
            {
                if (User != null)
                {
                    return User.ApiKey;
                }
                return null;
            }
        }
        public string Name
        {
            get
            {
                if (User != null)
                {
                    return User.Name;
                }
                return null;
            }
        }
        public string Company
        {
            get
            {
                if (User != null)
                {
                    return User.CompanyName;
                }
                return null;
            }
        }
        public string CompanyId
        {
            get
            {
                if (User != null)
                {
                    return User.CompanyId;
                }
                return null;
            }
        }
        internal string Username
        {
            get
            {
                if (User != null)
                {
                    return User.Username;
                }
                return null;
            }
        }
        internal string Password
        {
            get
            {
                if (User != null)
                {
                    return User.Password;
                }
                return null;
            }
        }
        public bool IsPrepared
        {
            get
            {
                // Reading this property has a side effect. When no user can be loaded, it wipes
                // any stored login and settings before returning false.
                if (User == null)
                {
                    ClearStoredLogin();
                    return false;
                }
                return true;
            }
        }

        private BranoVikUser mUser;
        private static LoginHelper cCurrentInstance;

        public static LoginHelper Current
        {
            get
            {
                // Created on first access and reused after that; nothing here replaces the
                // instance.
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new LoginHelper();
                }
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Stays at -1 until a successful online login copies DeviceWarningsLeft from the server
        /// response.
        /// </summary>
        public int QueuedWarnings = -1;

        /// <summary>
        /// Returns the service result unchanged, so callers inspect Success and LoginMessage
        /// themselves. Local state changes only on success with no required update.
        /// </summary>
        public async Task<Result> Login(string companyId, string userName, string password, string phoneBrand, string phoneModel,
            string versionNr, string phoneOS, string deviceIdentifier, string firebaseDeviceToken)
        {
            Result result = await LoginService.Current.Login(companyId, userName, password, 
                phoneBrand, phoneModel, versionNr, phoneOS, deviceIdentifier, firebaseDeviceToken).ConfigureAwait(false);
            if (result.Success)
            {
                LoginResult loginResult = (LoginResult) result.Data;
                // When the server demands an update (MustUpdate), the result still reports
                // success, but no user is built, saved or prepared.
                if (loginResult.LoginMessage == null || !loginResult.LoginMessage.MustUpdate)
                {
                    BranoVikUser user = new BranoVikUser();
                    user.ActiveUser = true;
                    user.ApiKey = loginResult.ApiKey;
                    user.CompanyId = loginResult.CompanyNumber;
                    user.CompanyName = loginResult.CompanyName;
                    user.Name = loginResult.User.Name;
                    // The password as typed is kept on the stored user. UpdatePassword later keeps
                    // this copy in step with the server.
                    user.Password = password;
                    user.UserId = loginResult.User.Id;
                    user.Username = userName;
                    user.ProjectOverviewHeadline = loginResult.ProjectOverviewHeadline;
                    user.ColorTheme = loginResult.ColorTheme;
                    user.TimeRegMode = loginResult.User.TimeRegMode;
                    user.OneTimePassword = loginResult.User.OneTimePassword;
                    // Prepare runs before StoreLoginData, so the manager databases are set up
                    // before they are cleared and refilled.
                    await Prepare(user);
                    await StoreLoginData(loginResult, userName, password);
                }
            }
            return result;
        }

        public async Task<Result> UpdatePassword(string newPassword)
        {
            // Only changes the local copy after the server accepts the change. A null or failed
            // result leaves the stored user untouched.
            Result result = await LoginService.Current.UpdatePassword(newPassword);
            if (result != null && result.Success)
            {
                // User may be loaded from the database here if it was not cached yet.
                User.Password = newPassword;
                LoginDBHandler.Current.Save(User);
            }
            return result;
        }
        
        public Task<Result> Logout(string deviceId)
        {
            // Only informs the service. Clearing the local login is done separately by
            // ClearStoredLogin.
            return LoginService.Current.Logout(deviceId);
        }

        public bool SetExisting(string username)
        {
            // Marks a previously stored user as active and caches it, whether or not offline mode
            // is on. The return value is true only when the user exists and offline mode is
            // enabled.
            BranoVikUser user = LoginDBHandler.Current.GetByUsername(username);
            if (user != null)
            {
                user.ActiveUser = true;
                LoginDBHandler.Current.Save(user);
                mUser = user;
            }
            return user != null && SettingsHelper.Current.OfflineModeEnabled;
        }

        public Result OfflineLogin(string companyId, string userName, string password)
        {
            // Checks the credentials against the local login database only, with no network call.
            Result result = LoginDBHandler.Current.Login(companyId, userName, password);
            if (result.Success)
            {
                // The Task from Prepare is not awaited, so the result can reach the caller while
                // setup is still running.
                Prepare((BranoVikUser)result.Data);
            }
            return result;        
        }

        /// <summary>
        /// Most sections follow the pattern "clear, then save if the response has data", so data
        /// left by a previous user is removed even when the response has none.
        /// EquipmentFieldValues, SchemeFolders, TimeRegActivities and EntrepriseProjectExceptions
        /// are saved without a clear here.
        /// </summary>
        private async Task StoreLoginData(LoginResult loginResult, string username, string password)
        {
            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
            timer.Start();

            ProjectMenuManager.ProjectMenuClear();
            TaskTextFieldManager.ClearFields();

            if (loginResult.MenuItems != null && loginResult.MenuItems.Count > 0)
            {
                ProjectMenuManager.ProjectMenuSave(loginResult.MenuItems);
            }

            TaskManager.Current.TaskStatusClear();

            if (loginResult.TaskStatuses != null && loginResult.TaskStatuses.Count > 0)
            {
                TaskManager.Current.TaskStatusSave(loginResult.TaskStatuses);
            }

            if(loginResult.TaskStatusSchemes != null)
            {
                // Schemes are saved on the thread pool with an empty project list. The task is not
                // awaited, so this method can finish before the schemes are stored.
                Task.Run(() =>
                {
                    SchemeManager.Current.SchemesSave(loginResult.TaskStatusSchemes, new List<SchemeProject>());
                });
            }

            EntrepriseManager.Current.EntreprisesClear();

            if (loginResult.Entrepriser != null && loginResult.Entrepriser.Count > 0)
            {
                foreach (Entreprise ent in loginResult.Entrepriser)
                {
                    // Flags the entreprises listed in the user's EntrepriseIds by setting Me. For
                    // example, with ids [3, 7], only entreprises 3 and 7 get Me = true before all
                    // are saved.
                    if(loginResult.User.EntrepriseIds.Contains(ent.Id))
                    {
                        ent.Me = true;
                    }
                }
                EntrepriseManager.Current.EntreprisesSave(loginResult.Entrepriser);
            }

            if (loginResult.UserGroups != null && loginResult.UserGroups.Count > 0)
            {
                foreach (UserGroup ug in loginResult.UserGroups)
                {
                    // Same Me marking as above, using the user's UserGroupIds.
                    if (loginResult.User.UserGroupIds.Contains(ug.Id))
                    {
                        ug.Me = true;
                    }
                }
                // User groups are cleared only when the response contains groups, so an empty list
                // keeps the previously stored groups.
                UserGroupManager.Current.UserGroupClear();
                UserGroupManager.Current.UserGroupSave(loginResult.UserGroups);
            }

            OtherUserManager.Current.OtherUserClear();

            if (loginResult.OtherUsers != null && loginResult.OtherUsers.Count > 0)
            {
                // Other users are cleared synchronously above but saved on a background task that
                // is not awaited.
                Task.Run(() =>
                {
                    OtherUserManager.Current.OtherUserSave(loginResult.OtherUsers);
                });
            }

            ExtraModuleManager.Current.ExtraModuleTypeClear();

            if (loginResult.ModuleList != null && loginResult.ModuleList.Count > 0)
            {
                ExtraModuleManager.Current.ExtraModuleTypeSave(loginResult.ModuleList);
            }

            PhraseManager.Current.PhrasesClear();

            // Phrases and TaskLists are read without a null check, unlike most other collections
            // here.
            if (loginResult.Phrases.Count > 0)
            {
                PhraseManager.Current.PhrasesSave(loginResult.Phrases);
            }
            TaskManager.Current.TaskListClear();

            if (loginResult.TaskLists.Count > 0)
            {
                TaskManager.Current.TaskListClear();
                TaskManager.Current.TaskListCreate(loginResult.TaskLists);
            }

            TaskManager.Current.PrioritiesClear();
            if(loginResult.Priorities != null)
            {
                TaskManager.Current.SavePriorities(loginResult.Priorities);
            }

            SchemeValidationManager.Current.Clear();
            if (loginResult.SchemeValidationRules != null && loginResult.SchemeValidationRules.Count > 0)
            {
                SchemeValidationManager.Current.SaveRules(loginResult.SchemeValidationRules);
            }

            if (loginResult.EquipmentFieldValues != null && loginResult.EquipmentFieldValues.Count > 0)
            {
                ProductManager.Current.SaveEquipmentFieldValues(loginResult.EquipmentFieldValues);
            }

            if (loginResult.SchemeFolders != null)
            {
                SchemeManager.Current.SaveSchemeFolders(loginResult.SchemeFolders);
            }

            if (loginResult.TimeRegActivities != null && loginResult.TimeRegActivities.Count > 0)
            {
                TimeRegManager.Current.SaveActivities(loginResult.TimeRegActivities);
            }

            ProductManager.Current.EquipmentFieldListtClear();
            if (loginResult.EquipmentFieldLists != null)
            {
                ProductManager.Current.SaveEquipmentFieldLists(loginResult.EquipmentFieldLists);
            }

            ProductManager.Current.StorageEqTaskEventClear();
            if (loginResult.StorageEqTaskEvents != null)
            {
                ProductManager.Current.SaveStorageEqTaskEvents(loginResult.StorageEqTaskEvents);
            }

            if (loginResult.ProductRoot != null)
            {
                // Delete and save run inside one task, so the old product tree is removed before
                // the new root is written, even though the task itself is not awaited.
                Task.Run(() =>
                {
                    ProductManager.Current.DeleteProductsAndGroups();
                    ProductManager.Current.SaveProductRoot(loginResult.ProductRoot);
                });
            }

            if (loginResult.EntrepriseProjectExceptions != null)
            {
                EntrepriseManager.Current.SaveExceptions(loginResult.EntrepriseProjectExceptions);
            }

            // Settings are stored as strings. The bool ShowUpdateBar becomes "True" or "False"
            // through ToString.
            SettingsManager.Current.Save("CurrentAppVersion", loginResult.CurrentSystemAppVersion);
            SettingsManager.Current.Save("ShowUpdateBar", loginResult.ShowUpdateBar.ToString());

            QueuedWarnings = loginResult.DeviceWarningsLeft;

            timer.Stop();
        }

        public async Task Prepare(BranoVikUser user)
        {
            // Caching the user through the setter first means User needs no database read during
            // the setup steps that follow.
            User = user;
            LoginDBHandler.Current.Save(user);
            await SetUpDB();
            // Runs after SetUpDB, so the settings store has been prepared before the save mode is
            // reloaded.
            await SettingsValues.ReloadStandardSaveMode();
            await ViewModels.PushMessageController.Init();
        }

        public void CreateLoginDatabase()
        {
            LoginDBHandler.Current.CreateDatabase();
        }

        /// <summary>
        /// Prepares every local data manager in turn, awaiting the asynchronous ones.
        /// DBUpdater.Update runs last, after all managers are prepared.
        /// </summary>
        public async Task SetUpDB()
        {
            PushMessageDatabaseManager.Prepare();
            ContactManager.Current.Prepare();
            DocumentationManager.Current.Prepare();
            DocumentManager.Current.Prepare();
            DrawingManager.Current.Prepare();
            await PredefinedCheckpointManager.CreateDatabase();
            EntrepriseManager.Current.Prepare();
            ExtraModuleManager.Current.Prepare();
            OtherUserManager.Current.Prepare();
            PhraseManager.Current.Prepare();
            ProjectManager.Current.Prepare();
            ProjectMenuManager.Prepare();
            ProductManager.Current.Prepare();
            SchemeManager.Current.Prepare();
            SettingsManager.Current.Prepare();
            TaskManager.Current.Prepare();
            UserGroupManager.Current.Prepare();
            MapDrawingManager.Current.Prepare();
            SchemeValidationManager.Current.Prepare();
            TimeRegManager.Current.Prepare();
            TaskTextFieldManager.Prepare();
            await TaskStatusDefinableManager.Prepare();

            DBUpdater.Update();
        }

        /// <summary>
        /// Deactivates the stored login, clears settings and drops the cached user. The next read
        /// of User queries LoginDBHandler again.
        /// </summary>
        public void ClearStoredLogin()
        {
            LoginDBHandler.Current.Logout();
            SettingsHelper.Current.Clear();
            User = null;
        }
    }
}
