/*
 * Drives the app's login, logout and start-page flows through the host's text commands, and checks
 * both the printed screen and the in-process server's records. Each test starts with
 * ToLoginScreen, so it can follow any test that left the app on some screen. TryLogIn and
 * AppOnHost.LogIn then fill in the login form. Server data and app state last for the whole test
 * process, so tests that change server data put it back, mostly in finally blocks: extra users,
 * the minimum version, failed-login counts and created projects. Row turns a row's text into the
 * index that "item list" commands need.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AppLibrary;
using AppLibrary.NewDesign;
using ixdaNix.Activities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Tests write through the returned object to change what the server sees on its next
        /// request, such as a password or the failed-login counter.
        /// </summary>
        static JObject ServerUser(string name) => AppOnHost.Server.FindUser(name);

        /// <summary>The index of the first row of the list (as show prints it) that contains the text.</summary>
        static int Row(string text)
        {
            var shown = AppOnHost.Run("show");
            // Matches lines printed as "[n] text", optionally indented, and takes the first one
            // whose text contains the argument. For example, "  [2] Skolen i Nordby | ..." looked
            // up with "Skolen" gives 2. Only the first match counts, so callers add a suffix such
            // as " |" to skip earlier rows that merely contain the text.
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            // The failure message carries the whole screen, so a missing row can be seen in the
            // test output.
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Goes back to a screen with the drawer and logs out, so the login screen is empty.</summary>
        static void ToLoginScreen()
        {
            // Backs out at most eight times, stopping at a screen with the logout drawer: login,
            // project list or a project's functions. The limit ends the loop when back can't leave
            // a screen.
            for (int i = 0; i < 8 && !(AppOnHost.Session.Activity is LoginActivity) && !(AppOnHost.Session.Activity is ProjectActivity) && !(AppOnHost.Session.Activity is AppFunctionActivity); i++)
                AppOnHost.Run("back");
            if (!(AppOnHost.Session.Activity is LoginActivity) && !(AppOnHost.Session.Activity is ProjectActivity) && !(AppOnHost.Session.Activity is AppFunctionActivity))
                AppOnHost.Run("restart"); // a screen that a test before left open and back doesn't leave
            // Only the three drawer screens get this far. Logging out from the project or
            // functions screen is clicked and confirmed, so the login fields start empty.
            if (!(AppOnHost.Session.Activity is LoginActivity))
                AppOnHost.Run("click drawer_logout_btn", "dialog Yes");
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>
        /// Ends with "show", so the returned text holds the screen after the attempt. Callers
        /// search it for error dialogs, a disabled button or the new-password dialog.
        /// </summary>
        static string TryLogIn(string company, string user, string password) =>
            AppOnHost.Run("type login_editcompanyId " + company, "type login_editusername " + user, "type login_editpassword " + password, "click login_btnlogin", "show");

        [Fact]
        public void LoggingInOpensTheProjectListAndStoresTheUser()
        {
            ToLoginScreen();
            AppOnHost.LogIn();
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            Assert.Equal("anna", LoginHelper.Current.User.Username);
            // The API key is the one the server issued for this user, so the assert shows that the
            // server's login answer was stored on the device.
            Assert.Equal("nordbyg-4711-7c1e9a", LoginHelper.Current.User.ApiKey);
            var shown = AppOnHost.Run("show");
            Assert.Contains("Nordbyg A/S", shown);
            Assert.Contains("Skolen i Nordby", shown);
            // A successful login registers this device under the server user's Devices, keyed by
            // the device identifier.
            Assert.NotNull(ServerUser("anna")["Devices"][LoginModel.Current.DeviceIdentifier]);

            // A user name with a plus reaches the server as typed.
            var kim = new JObject(ServerUser("carl")) { ["Id"] = 97, ["Username"] = "kim+vagt", ["Password"] = "Kim2024!", ["OneTimePassword"] = false, ["ProjectIds"] = new JArray() };
            ((JArray)AppOnHost.Server.Data["Users"]).Add(kim);
            try
            {
                ToLoginScreen();
                TryLogIn("4711", "kim+vagt", "Kim2024!");
                Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
                // Logs the temporary user out before it disappears from the server.
                ToLoginScreen();
            }
            finally
            {
                kim.Remove();
            }
        }

        [Fact]
        public void LoginIsRefusedForAShortCompanyNumberAWrongPasswordAndAnOldVersion()
        {
            ToLoginScreen();
            // A three-digit company number leaves the login button marked disabled in the show
            // output, and the login screen stays.
            Assert.Contains("disabled", TryLogIn("471", "anna", "Anna2024!"));
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);

            Assert.Contains("message \"Wrong company number, user name or password.\"", TryLogIn("4711", "anna", "wrong"));
            AppOnHost.Run("dialog OK");
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
            Assert.Null(LoginHelper.Current.User);
            // Resets the counter the wrong password raised, so it doesn't add to the lockout
            // counted in the failed-logins test.
            ServerUser("anna")["FailedLogins"] = 0;

            // A minimum above the app's own version (the about screen shows 1.0) makes the login
            // fail with the too-old message. finally puts back 1.0 so later logins succeed.
            AppOnHost.Server.Company["MinimumAppVersion"] = "9.0";
            try
            {
                Assert.Contains("This version of the app is too old", TryLogIn("4711", "anna", "Anna2024!"));
                AppOnHost.Run("dialog OK");
                Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
                Assert.Null(LoginHelper.Current.User);
            }
            finally
            {
                AppOnHost.Server.Company["MinimumAppVersion"] = "1.0";
            }
        }

        [Fact]
        public void AOneTimePasswordMustBeReplacedBeforeTheStartPage()
        {
            ToLoginScreen();
            Assert.Contains("dialog AlertDialog \"Create new password\"", TryLogIn("4711", "carl", "Start123"));
            // A change the server refuses keeps the dialog open with an error.
            ServerUser("carl")["Password"] = "Start124";
            AppOnHost.Run("type \"New password\" Carl2024!", "type \"Repeat password\" Carl2024!", "dialog Save");
            // The change request completes in the background, so the test waits for the error
            // instead of reading the screen at once.
            AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("message \"Error\""));
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
            ServerUser("carl")["Password"] = "Start123";
            // Restores the password and restarts the app to leave the open dialog, then tries
            // again from the login screen.
            AppOnHost.Run("restart");
            Assert.Contains("dialog AlertDialog \"Create new password\"", TryLogIn("4711", "carl", "Start123"));
            // Different values in the two fields give the mismatch message, and the dialog stays
            // open for another try.
            Assert.Contains("The passwords do not match.", AppOnHost.Run("type \"New password\" Carl2024!", "type \"Repeat password\" Carl2025!", "dialog Save", "show"));
            AppOnHost.Run("type \"New password\" Carl2024!", "type \"Repeat password\" Carl2024!", "dialog Save");

            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            Assert.Equal("Carl2024!", (string)ServerUser("carl")["Password"]);
            Assert.False((bool)ServerUser("carl")["OneTimePassword"]);
            // The assert expects User, read again after being cleared, to hold the new password,
            // which shows the device stored the changed user.
            LoginHelper.Current.User = null;
            Assert.Equal("Carl2024!", LoginHelper.Current.User.Password);
            Assert.Contains("Skolen i Nordby", AppOnHost.Run("show"));
        }

        [Fact]
        public void TooManyFailedLoginsOfferAOneTimePasswordByMail()
        {
            ToLoginScreen();
            // Fails one time fewer than the company's MaxFailedLogins and dismisses each error.
            // With 5, the loop fails four times and the fifth try below reaches the limit.
            for (int i = 1; i < (int)AppOnHost.Server.Company["MaxFailedLogins"]; i++)
            {
                TryLogIn("4711", "bo", "wrong");
                AppOnHost.Run("dialog OK");
            }
            Assert.Contains("Too many failed login attempts", TryLogIn("4711", "bo", "wrong"));
            AppOnHost.Run("dialog \"Send one-time password\"");

            // The server appends each mail as a line of outbox.txt. The last line is the newest,
            // and its last space-separated word is the one-time password.
            var mail = File.ReadAllLines(Path.Combine(AppOnHost.Server.DataDir, "outbox.txt")).Last();
            var password = mail.Substring(mail.LastIndexOf(' ') + 1);
            Assert.Contains("user bo:", mail);
            Assert.Equal(password, (string)ServerUser("bo")["Password"]);
            // Logging in with a one-time password leads to the new-password dialog before the
            // start page.
            Assert.Contains("Create new password", TryLogIn("4711", "bo", password));
            AppOnHost.Run("type \"New password\" Bo2024!!", "type \"Repeat password\" Bo2024!!", "dialog Save");
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void TheResetLinkOpensThePasswordPortal()
        {
            ToLoginScreen();
            // The reset button opens a page whose URL appears in the show output.
            Assert.Contains("PasswordReset.aspx", AppOnHost.Run("click login_btnResetPassword", "show"));
            AppOnHost.Run("back");
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void BackOnTheLoginScreenWithAStoredSessionLogsInAgainByItself()
        {
            ToLoginScreen();
            AppOnHost.LogIn();
            var device = ServerUser("anna")["Devices"][LoginModel.Current.DeviceIdentifier];
            var before = (DateTime)device["LastLogin"];
            // Waits a little so the next login's timestamp is strictly later than the one
            // recorded.
            System.Threading.Thread.Sleep(20);
            // Back from the project list ends on the project list again. The later LastLogin on
            // this device shows that a server login happened in between without typing.
            AppOnHost.Run("back");
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            Assert.True((DateTime)ServerUser("anna")["Devices"][LoginModel.Current.DeviceIdentifier]["LastLogin"] > before);
        }

        [Fact]
        public void TheProjectListOpensFoldersAndSubProjects()
        {
            ToLoginScreen();
            AppLibrary.SettingsHelper.Current.DisableLatestProjects = true; // projects opened by earlier tests stay out
            AppOnHost.LogIn();
            var shown = AppOnHost.Run("show");
            // Switched back on right after the list is read, so later tests see their latest
            // projects again.
            AppLibrary.SettingsHelper.Current.DisableLatestProjects = false;
            // Projects inside a folder or marked as templates are absent from the top level and
            // appear only after their folder row is opened.
            Assert.DoesNotContain("Havnehuset", shown);
            Assert.DoesNotContain("Skabelon: Boligbyggeri", shown);
            Assert.Contains("Havnehuset", AppOnHost.Run("item list " + Row("Boligbyggeri"), "show"));
            AppOnHost.Run("back");
            shown = AppOnHost.Run("item list " + Row("Skolen i Nordby"), "show");
            Assert.Contains("Skolen - Byggefelt A", shown);
            Assert.Contains("Skolen - Udearealer", shown);
        }

        [Fact]
        public void AProjectIsCreatedFromATemplateAndListed()
        {
            ToLoginScreen();
            AppOnHost.LogIn();
            // The template entry may be missing from the add menu when the list first shows, so
            // the test waits for it.
            AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("menu: addnewitem \"Create project from template\""));
            try
            {
                AppOnHost.Run("menu addnewitem", "dialog \"Skabelon: Boligbyggeri\"", "type \"Project name\" Rækkehuse Syd", "dialog Save");
                AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("Rækkehuse Syd | Skabelon for nye boligprojekter"));
            }
            finally
            {
                // Removes every project this test created, copied with ToList first because
                // removing tokens while enumerating their array would break the enumeration.
                foreach (var project in AppOnHost.Server.Items("Projects").Where(p => (string)p["Name"] == "Rækkehuse Syd").ToList())
                    project.Remove();
            }
        }

        /// <summary>Sub-project 131 gets checkpoints on the server: the functions show them as badges, a
        /// refresh shows a new one, and switching project goes back to the first opened level.</summary>
        [Fact]
        public void AProjectsFunctionsShowTheirBadgesRefreshAndSwitchProject()
        {
            Assert.NotNull(AppOnHost.Session); // starts the server when this test runs first
            var scheme = AppOnHost.Server.Items("Schemes").FirstOrDefault(s => (int?)s["MenuItemId"] == 2);
            Assert.NotNull(scheme);
            // Creates the checkpoint array when the seed has none. The checkpoints added here are
            // left on the server.
            var checkpoints = AppOnHost.Server.Data["PredefinedCheckpoints"] as JArray ?? (JArray)(AppOnHost.Server.Data["PredefinedCheckpoints"] = new JArray());
            // Builds an open checkpoint (Done null) on project 131 for the scheme of menu item 2,
            // due on the given date.
            JObject Checkpoint(int id, DateTime deadline) => new JObject { ["Id"] = id, ["SchemeId"] = scheme["Id"], ["ProjectId"] = 131, ["Deadline"] = deadline, ["Done"] = null };
            // One checkpoint is due in 30 days and the next one three days ago.
            checkpoints.Add(Checkpoint(9131, DateTime.Today.AddDays(30)));
            checkpoints.Add(Checkpoint(9132, DateTime.Today.AddDays(-3)));

            ToLoginScreen();
            AppOnHost.LogIn();
            AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("Skolen i Nordby"));
            // Opens three levels in turn: the project, one of its sub-projects and that
            // sub-project's own sub-project, ending on its functions screen.
            foreach (var project in new[] { "Skolen i Nordby", "Skolen - Udearealer |", "Udearealer - Legeplads" })
                AppOnHost.Run("item list " + Row(project));
            Assert.IsType<AppFunctionActivity>(AppOnHost.Session.Activity);
            // The asserts imply two counts on the function's row: the future checkpoint and the
            // overdue one read 1 | 1, and adding another future one below gives 2 | 1 after a
            // refresh.
            Assert.Contains("Kvalitetssikring | 1 | 1\n", AppOnHost.Run("show"));

            checkpoints.Add(Checkpoint(9133, DateTime.Today.AddDays(10)));
            Assert.Contains("Kvalitetssikring | 2 | 1\n", AppOnHost.Run("menu refresh", "show"));

            // Switching project returns to the project list at the level of the first project
            // opened, showing its sub-projects.
            AppOnHost.Run("menu switch_project");
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Skolen - Byggefelt A", AppOnHost.Run("show"));
        }

        [Fact]
        public void TheDrawerOpensTheMainAreasAndAbout()
        {
            ToLoginScreen();
            AppOnHost.LogIn();
            AppOnHost.Run("click drawer_notifications");
            Assert.IsType<NotificationActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back", "click drawer_global_tasks");
            Assert.IsType<AppFunctionActivity>(AppOnHost.Session.Activity);
            // The global-tasks entry puts the shared menu model in Global mode.
            Assert.Equal(MenuItemModelMode.Global, MenuItemModel.Current.Mode);
            AppOnHost.Run("click drawer_settings_btn");
            Assert.IsType<SettingsActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back", "click drawer_all_docs");
            Assert.IsType<DocumentListActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Firmahåndbog", AppOnHost.Run("show"));
            AppOnHost.Run("back", "click drawer_projects");
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            // The about screen shows the app version 1.0, the same value the old-version test
            // restores on the server.
            Assert.Contains("activity_about_text_view_version_value TextView \"1.0\"", AppOnHost.Run("click drawer_about_btn", "show"));
            AppOnHost.Run("back");
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void TheAllTasksStartPageOffersSettingsAndLogOutInItsDrawer()
        {
            ToLoginScreen();
            // This user's start page is the all-tasks list instead of the project list, and its
            // drawer still has settings and logout.
            AppOnHost.LogIn("dorte", "Dorte2024");
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("click drawer_settings_btn");
            Assert.IsType<SettingsActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back", "click drawer_logout_btn", "dialog Yes");
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void LoggingOutForgetsTheSessionAndTellsTheServer()
        {
            ToLoginScreen();
            AppOnHost.LogIn();
            AppOnHost.Run("click drawer_logout_btn", "dialog Yes");
            Assert.IsType<LoginActivity>(AppOnHost.Session.Activity);
            Assert.Null(LoginHelper.Current.User);
            // Logging out removes this device's entry from the server user.
            Assert.Null(ServerUser("anna")["Devices"][LoginModel.Current.DeviceIdentifier]);
        }
    }
}
