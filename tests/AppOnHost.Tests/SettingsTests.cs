/*
 * Drives the app through text commands on a host session and checks its settings, offline work,
 * upload queue, push messages, time registrations and links from other apps against the
 * preferences, the app's static state and the server's data. All tests share one session, one
 * preference store and one server data set. Each test therefore starts with LogIn to reach a fresh
 * project list from wherever the previous test stopped. Tests that change settings, preference
 * keys or server rows put them back in finally blocks, so later tests see the defaults. Row turns
 * a shown row's text into the index that the item and longclick commands take.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using AppLibrary;
using AppLibrary.ViewModels;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Opened again on every access in private mode; tests read and write its keys directly to
        /// set up or check what the app stores there.
        /// </summary>
        static ISharedPreferences Prefs => AppOnHost.Session.App.GetSharedPreferences("Melrotia", FileCreationMode.Private);

        /// <summary>
        /// Finds the first shown row whose text contains the given text, so a text that also
        /// appears in an earlier row picks that earlier row.
        /// </summary>
        static int Row(string text, string list = "list")
        {
            var shown = AppOnHost.Run("show");
            // Matches lines such as "  [4] Havnehuset ..." in multiline mode; for the text
            // "Havnehuset" the method returns 4.
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            // The failure message carries the whole shown screen, so a wrong row text can be seen
            // in the test output.
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Back to the project list (or login) and logged in anew, with no dialog open.</summary>
        static void LogIn(string user = "anna", string password = "Anna2024!")
        {
            // Dialogs are closed first, one back each, and the loop stops after 8 tries so a
            // dialog that never closes cannot hang the test.
            for (int i = 0; i < 8 && AppOnHost.Session.Dialog != null; i++) AppOnHost.Run("back");
            // Then backs out, at most 8 times, until the login or project screen is in front,
            // because the login command is run from one of those.
            for (int i = 0; i < 8 && !(AppOnHost.Session.Activity is ixdaNix.Activities.LoginActivity) && !(AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity); i++)
                AppOnHost.Run("back");
            AppOnHost.LogIn(user, password);
            // Waits until the list has rows, since the Row calls that follow read the shown list
            // right away.
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity && !AppOnHost.Run("show").Contains("(empty list)"));
        }

        /// <summary>Long-presses the project (row containing the text, folder Boligbyggeri opened when needed) and opens its time registrations.</summary>
        static void OpenTimeRegistrations(string project)
        {
            // A project that is not on the first level is looked for inside the Boligbyggeri
            // folder, which is opened by its row.
            if (!AppOnHost.Run("show").Contains(project)) AppOnHost.Run("item list " + Row("Boligbyggeri"));
            // Run executes its commands in order: the long press opens a dialog, and the second
            // command presses its Time registrations button.
            AppOnHost.Run("longclick list " + Row(project), "dialog Time registrations");
            Assert.IsType<ixdaNix.TimeRegistrationListActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>The host command delivering a push message of the type, naming its id, with the texts of the key and their arguments.</summary>
        static string Push(int type, string id, string key, params string[] args) => "push " + new JObject { ["messageType"] = type.ToString(), ["id"] = id, ["title_loc_key"] = key + "_TITLE",
            ["body_loc_key"] = key + "_BODY", ["body_loc_args"] = new JArray(args).ToString(Newtonsoft.Json.Formatting.None), ["identifier"] = "push-g9-" + type + "-" + string.Join(",", args) }.ToString(Newtonsoft.Json.Formatting.None);

        /// <summary>
        /// Returns a snapshot, so it must be called again after an action to see new or removed
        /// rows.
        /// </summary>
        static JObject[] ServerTimeRegs(int projectId) => AppOnHost.Server.Items("TimeRegs").Where(t => (int)t["ProjectId"] == projectId).ToArray();

        /// <summary>
        /// Changes every setting, checks where each is stored, switches the language both ways and
        /// then puts every setting back.
        /// </summary>
        [Fact]
        public void SettingsAreKeptAndTheLanguageChangesTheTexts()
        {
            LogIn();
            // Per the asserts below, tabImageQuality 2 stores an image size of 1280,
            // tabStandardSaveMode 1 means always local, and tabCamera 1 sets useDefaultCamera.
            AppOnHost.Run("click drawer_settings_btn", "click toggle_image_copy", "click toggle_project_address", "item tabImageQuality 2", "item tabStandardSaveMode 1",
                "click toggle_project_getall", "click toggle_disable_suggestions", "click toggle_disable_latestprojects", "item tabCamera 1");
            Assert.True(SettingsHelper.Current.StoreImageLocal);
            Assert.True(SettingsHelper.Current.DisableLatestProjects);
            Assert.True(Prefs.GetBoolean("useDefaultCamera", false));
            Assert.True(SettingsHelper.Current.ShowAddressInProjectView);
            Assert.Equal(1280, Prefs.GetInt("ImageMaxSize", 0));
            Assert.Equal(SettingsValues.SaveMode.AlwaysLocal, SettingsValues.StandardSaveMode);

            // Language tab 0 stores the culture da-DK, and both the settings screen and the
            // project list's search hint change to Danish.
            AppOnHost.Run("item tabLanguage 0");
            Assert.Equal("da-DK", Prefs.GetString("app_culture", ""));
            Assert.Contains("Gem billeder på enheden", AppOnHost.Run("show"));
            Assert.Contains("search_bar EditText \"\" hint \"Søg\"", AppOnHost.Run("back", "show"));
            // Language tab 1 switches back to English, which every later test relies on, since
            // they match English texts.
            AppOnHost.Run("click drawer_settings_btn", "item tabLanguage 1");
            Assert.Contains("Save images on the device", AppOnHost.Run("show"));
            // The toggles still show checked after the language change, so the redrawn screen
            // reads the stored values and not the defaults.
            var shown = AppOnHost.Run("show");
            foreach (var toggle in new[] { "image_copy", "project_getall", "disable_suggestions", "disable_latestprojects" })
                Assert.Contains("toggle_" + toggle + " ToggleButton \"\" checked", shown);
            Assert.Contains("[1] \"Standard camera\"*", shown);
            // Every toggle is clicked once more and every tab set to its first choice, which
            // restores the defaults for the other tests.
            AppOnHost.Run("click toggle_image_copy", "click toggle_project_address", "item tabImageQuality 1", "item tabStandardSaveMode 0",
                "click toggle_project_getall", "click toggle_disable_suggestions", "click toggle_disable_latestprojects", "item tabCamera 0", "back");
        }

        [Fact]
        public void OfflineWorkIsUploadedWhenBackOnline()
        {
            // Works offline in a project, then checks that the queued registration reaches the
            // server only after going back online and pressing the upload bar.
            LogIn();
            try
            {
                // Seen online first, so the project's time registration settings are on the device.
                OpenTimeRegistrations("Boligblok Vest");
                // Switching offline on asks for confirmation twice and then returns to the project
                // list.
                AppOnHost.Run("back", "click drawer_settings_btn", "click toggle_offline", "dialog OK", "dialog OK");
                AppOnHost.WaitFor(() => AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity);
                Assert.True(SettingsHelper.Current.OfflineModeEnabled);
                // Project 3's server count is taken here so that the checks below can show that
                // nothing arrives while offline.
                int before = ServerTimeRegs(3).Length;
                // The drawings of another project still open offline and list Arkitekt, so they
                // are read from the device.
                Assert.Contains("Arkitekt", AppOnHost.Run("longclick list " + Row("Ny skole med"), "dialog Drawings", "show"));
                AppOnHost.Run("back");

                OpenTimeRegistrations("Boligblok Vest");
                // 2 hours and 30 minutes are stored as 150 minutes, which is checked on the server
                // after the upload.
                AppOnHost.Run("menu overviewMenuAddButton", "type hours 2", "type minutes 30", "type etDescription Offline i dag", "click btn_save");
                // The new row is marked (Local) and the server count is unchanged.
                Assert.Contains("(Local)", AppOnHost.Run("show"));
                Assert.Equal(before, ServerTimeRegs(3).Length);

                // Switching offline off asks for no confirmation here.
                AppOnHost.Run("back", "click drawer_settings_btn", "click toggle_offline", "back");
                Assert.False(SettingsHelper.Current.OfflineModeEnabled);
                // In the shown text a visible view ends right after its name, while a hidden one
                // ends with "gone"; carriage returns are removed so the newline match holds for
                // either line ending.
                Assert.Contains("UploadBar UploadBar\n", AppOnHost.Run("show").Replace("\r", ""));
                AppOnHost.Run("click UploadBar");
                Assert.Equal(before + 1, ServerTimeRegs(3).Length);
                Assert.Equal(150, (int)ServerTimeRegs(3).Last()["Minutes"]);
                Assert.Contains("UploadBar UploadBar gone", AppOnHost.Run("show"));
            }
            finally
            {
                // Clearing the date is how these tests leave offline mode (see Options below), so
                // a failed assert above cannot leave later tests offline.
                SettingsHelper.Current.OfflineModeDate = null;
            }
        }

        /// <summary>
        /// Queues a status comment and then a time registration on the device and checks from the
        /// logged calls that the comment is sent first.
        /// </summary>
        [Fact]
        public void WaitingDataIsUploadedInItsOrderCommentsBeforeTimeRegistrations()
        {
            LogIn();
            var comment = new AppLibrary.Model.TaskComment { TaskId = 108, StatusId = 43, ProjectId = 11, UserId = 1, UserName = "Anna Holm", Comment = "Tætnet igen" };
            // Creating and then updating the comment on the device puts it in the upload queue;
            // the create result's Data is its new id.
            comment.Id = (int)Helper.Current.TaskCommentCreate(comment).Data;
            Helper.Current.TaskCommentUpdate(comment);
            // Saved after the comment, so the queue holds the comment first even though its upload
            // order is still checked below.
            TimeRegHelper.Current.SaveResponseLocal(new AppLibrary.Model.TimeRegModel.TimeReg { ProjectId = 1, Start = DateTime.Today.AddHours(6), Minutes = 45, Description = "Dør 108" });
            // Logs in again so the project list is built anew and shows the upload bar for the
            // waiting data.
            LogIn();
            Assert.Contains("UploadBar UploadBar\n", AppOnHost.Run("show").Replace("\r", ""));

            // The stand-in server logs each call it answers on the console.
            var calls = new StringWriter();
            // The console is swapped only around the click and restored in finally, so other
            // tests' output is not captured when the click throws.
            var console = Console.Out;
            Console.SetOut(calls);
            try { AppOnHost.Run("click UploadBar"); }
            finally { Console.SetOut(console); }
            // IndexOf returns -1 for a call that was not made, so the assert needs both calls
            // present and the comment's call first.
            int commentAt = calls.ToString().IndexOf("/Task/ChangeStatus/?taskId=108"), timeAt = calls.ToString().IndexOf("/TimeReg/CreateMultiple");
            Assert.True(commentAt >= 0 && timeAt > commentAt, calls.ToString());
            Assert.Contains(AppOnHost.Server.Items("TaskComments"), c => (int)c["TaskId"] == 108 && (string)c["Comment"] == "Tætnet igen");
            Assert.Contains(ServerTimeRegs(1), r => (string)r["Description"] == "Dør 108");
            Assert.False(AppLibrary.NewDesign.UploadModel.Current.HasDataForUpload);
        }

        [Fact]
        public void DatabasesGoToSupportAndComeBackAsTheDebugDatabase()
        {
            LogIn();
            // Sends the databases from the database settings, then fetches the debug database,
            // which leads back to the login screen.
            AppOnHost.Run("click drawer_settings_btn", "click btn_database_settings", "click btnSend");
            Assert.Contains("The database has been sent.", AppOnHost.Run("show"));
            // The sent files land in the server's databases folder; both the login database and
            // the user's data database must be there.
            var sent = Directory.GetFiles(Path.Combine(AppOnHost.Server.DataDir, "databases")).Select(Path.GetFileName).ToList();
            Assert.Contains(sent, n => n.StartsWith("Login_"));
            Assert.Contains(sent, n => n.StartsWith("branoVikDB_nordbyg-4711-7c1e9a_1_"));

            // The login screen opens with the debug database's active user (its password replaced), who then logs in by hand.
            Assert.Contains("RootBtn Button \"Get debug database\"", AppOnHost.Run("dialog OK", "show"));
            AppOnHost.Run("click btnGetDebugDB");
            Assert.IsType<ixdaNix.Activities.LoginActivity>(AppOnHost.Session.Activity);
            var shown = AppOnHost.Run("show");
            Assert.Contains("mEditText EditText \"anna\"", shown);
            Assert.Contains("mEditText EditText \"DEBUG_PASSWORD_PLACEHOLDER\"", shown);
            // Logs in by the normal route, which must reach the project list after the database
            // has been replaced.
            LogIn();
            Assert.IsType<ixdaNix.Activities.ProjectActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void ClearingTheDatabaseRebuildsItFromTheServer()
        {
            LogIn();
            // A locally saved registration makes the upload queue non-empty, so clearing can be
            // seen to drop it.
            TimeRegHelper.Current.SaveResponseLocal(new AppLibrary.Model.TimeRegModel.TimeReg { ProjectId = 1, Start = DateTime.Today.AddHours(6), Minutes = 30, Description = "Slettes" });
            Assert.True(AppLibrary.NewDesign.UploadModel.Current.HasDataForUpload);
            // Clearing asks for confirmation, then rebuilds the data from the server while the app
            // returns to the settings screen.
            AppOnHost.Run("click drawer_settings_btn", "click btn_database_settings", "click btnClear", "dialog OK");
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is ixdaNix.Activities.SettingsActivity);
            Assert.False(AppLibrary.NewDesign.UploadModel.Current.HasDataForUpload);
            // The activity Murerarbejde can only have come from the server after the clear.
            Assert.Contains((System.Collections.Generic.List<AppLibrary.Model.TimeRegModel.TimeRegActivity>)TimeRegHelper.Current.GetActivities().Data, a => a.Name == "Murerarbejde");
            AppOnHost.Run("back");
        }

        [Fact]
        public void ANewVersionIsOfferedOnceADay()
        {
            // A server version above the app's makes the offer show; the finally block restores
            // 1.0 and forgets when the user was last asked.
            AppOnHost.Server.Company["CurrentAppVersion"] = "9.9";
            try
            {
                // Removing the stored time of the last offer lets it show on this login.
                Prefs.Edit().Remove("last_asked_for_update").Commit();
                LogIn();
                var shown = AppOnHost.Run("show");
                Assert.Contains("Remind me tomorrow", shown);
                AppOnHost.Run("dialog Update");
                // Update starts an activity whose data is the app store link for the app.
                Assert.Equal("market://details?id=dk.melrotia.branovik", Android.App.Activity.Started.Last().Data.ToString());
                // Leaving the list and coming back does not offer the update again, since the time
                // of the offer is now stored.
                AppOnHost.Run("click drawer_notifications", "back");
                Assert.DoesNotContain("Remind me tomorrow", AppOnHost.Run("show"));
            }
            finally
            {
                AppOnHost.Server.Company["CurrentAppVersion"] = "1.0";
                Prefs.Edit().Remove("last_asked_for_update").Commit();
            }
        }

        /// <summary>
        /// Sends the app's show-project intent with the id in PROJECT_ID and returns the screen
        /// shown afterwards.
        /// </summary>
        static string OpenFromOtherApp(string id) => AppOnHost.Run("intent dk.branovik.SHOW_PROJECT_INFO PROJECT_ID=" + id, "show");

        [Fact]
        public void AProjectOrTaskOpensFromAnotherAppByItsId()
        {
            LogIn();
            // The same extra takes both kinds of id: 3 opens a project's functions and 108 opens a
            // task.
            Assert.Contains("MainToolBar Toolbar title \"Boligblok Vest\"", OpenFromOtherApp("3"));
            Assert.IsType<ixdaNix.Activities.AppFunctionActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Tætningsliste ved hoveddør", OpenFromOtherApp("108"));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back");
        }

        [Fact]
        public void UnknownAndForbiddenIdsFromAnotherAppAreAnswered()
        {
            // The user bo has no access to project 3, and 999999 is no project or task.
            LogIn("bo", "Bo2024!!");
            Assert.Contains(AppLibrary.Util.UrlSchemeHandler.AlertNotFound, OpenFromOtherApp("999999"));
            // dialog 0 presses the alert's first button to close it before the next intent.
            AppOnHost.Run("dialog 0");
            Assert.Contains(AppLibrary.Util.UrlSchemeHandler.AlertNoAccess, OpenFromOtherApp("3"));
            AppOnHost.Run("dialog 0");
        }

        [Fact]
        public void TheChatOpensForTheUserAndItsUnreadCountIsOnTheDrawer()
        {
            LogIn();
            // The drawer shows an unread chat count of 2 for the logged-in user.
            Assert.Matches("menu_communication TextView \"2\"", AppOnHost.Run("show"));
            AppOnHost.Run("click drawer_communication");
            var web = (Android.Webkit.WebView)AppOnHost.Session.Activity.FindViewById(ixdaNix.Resource.Id.activityCommunication_Browser);
            // The chat page's address carries the user's id and the customer ident.
            Assert.Equal("https://admin.chatportal.example/v3/Chat/WebView?UserId=1&CustomerIdent=4711", web.Url);
            AppOnHost.Run("back");
        }

        [Fact]
        public void APushMessageIsStoredAndOpensItsTask()
        {
            LogIn();
            // body_loc_args is itself a JSON array written as a string, hence the escaped quotes;
            // the body text is built from TASK_ASSIGNED_BODY and its one argument.
            AppOnHost.Run("push {\"messageType\":\"1\",\"id\":\"103\",\"title_loc_key\":\"TASK_ASSIGNED_TITLE\",\"body_loc_key\":\"TASK_ASSIGNED_BODY\",\"body_loc_args\":\"[\\\"Revne i væg\\\"]\",\"identifier\":\"push-103\"}");
            Assert.True(PushMessageController.UnreadNotifications > 0);
            AppOnHost.Run("click drawer_notifications");
            AppOnHost.Run("item list " + Row("You have been assigned the task Revne i væg"));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
            // Opening the message from the inbox marks it read, so the unread count drops to zero.
            Assert.Equal(0, PushMessageController.UnreadNotifications);
            AppOnHost.Run("back", "back");
        }

        /// <summary>A new start (with the values a new process starts with) reads the stored default save mode and counts the unread messages on the device.</summary>
        [Fact]
        public void ANewStartReadsTheDefaultSaveModeAndTheUnreadMessages()
        {
            LogIn();
            // Push adds _TITLE and _BODY to the key and builds the identifier from the type and
            // arguments, so pushes with different arguments differ.
            AppOnHost.Run(Push(1, "103", "TASK_ASSIGNED", "Revne i loft"), "click drawer_settings_btn", "item tabStandardSaveMode 1", "back");
            try
            {
                // Reflection sets the static values back to what a new process starts with, so the
                // restart can only show the right values by reading them from storage.
                typeof(SettingsValues).GetProperty("StandardSaveMode").SetValue(null, SettingsValues.SaveMode.BothOptions);
                typeof(PushMessageController).GetProperty("UnreadNotifications").SetValue(null, 0);
                // The count on the main screen must be between 1 and 9 after the restart, so the
                // unread message was counted from the device.
                Assert.Matches("txt_notification_count_main TextView \"[1-9]", AppOnHost.Run("restart", "show"));
                Assert.Equal(SettingsValues.SaveMode.AlwaysLocal, SettingsValues.StandardSaveMode);
            }
            finally
            {
                // Puts the save mode back to its first choice for later tests, even when an assert
                // fails.
                AppOnHost.Run("click drawer_settings_btn", "item tabStandardSaveMode 0", "back");
            }
        }

        /// <summary>Pushes that arrive while the app's own camera is in front wait in the preferences; a new start opens the
        /// project list and replays them into the inbox.</summary>
        [Fact]
        public void PushesWhileTheCameraIsInFrontAreInTheInboxAfterANewStart()
        {
            LogIn();
            // Adding a picture as a drawing brings the app's own camera to the front, and both
            // pushes then wait under the messages key.
            AppOnHost.Run("longclick list " + Row("Skolen i Nordby"), "dialog Add picture as drawing", Push(1, "110", "TASK_CREATED", "Kloak tilsluttes"), Push(1, "107", "TASK_CREATED", "Rør lagt"));
            Assert.Contains("Rør lagt", Prefs.GetString("messages", ""));
            AppOnHost.Run("restart");
            // After the restart the project list must be filled before the inbox is opened.
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity && AppOnHost.Run("show").Contains("Skolen i Nordby"));
            var inbox = AppOnHost.Run("click drawer_notifications", "show");
            Assert.Contains("Kloak tilsluttes", inbox);
            Assert.Contains("Rør lagt", inbox);
            AppOnHost.Run("back");
        }

        [Fact]
        public void ANewPushTokenIsSentToTheServer()
        {
            LogIn();
            // The token is put where the app keeps it, then sent on a worker thread that is waited
            // on for up to 10 seconds.
            Prefs.Edit().PutString("FirebaseToken", "token-42").Commit();
            System.Threading.Tasks.Task.Run(() => PushMessageController.UpdateTokenOnServer()).Wait(10000);
            // The server's device list for anna must hold the token afterwards.
            Assert.Contains("token-42", AppOnHost.Server.FindUser("anna")["Devices"].ToString());
        }

        [Fact]
        public void TimeIsRegisteredEditedAndDeletedByTheProjectsSettings()
        {
            LogIn();
            OpenTimeRegistrations("Havnehuset");
            int before = ServerTimeRegs(2).Length;
            // The registration is added on the server only, so the app shows it once the list is
            // opened again.
            var reg = new JObject { ["Id"] = 0, ["ProjectId"] = 2, ["Start"] = DateTime.Today.AddHours(7), ["Minutes"] = 60, ["Description"] = "Kaj", ["Responses"] = new JArray() };
            ((JArray)AppOnHost.Server.Data["TimeRegs"]).Add(new JObject(reg) { ["Id"] = 500, ["ServerId"] = 500, ["UserId"] = 1 });
            AppOnHost.Run("back");
            OpenTimeRegistrations("Havnehuset");
            // The row of 60 minutes shows as "Duration: 1 hour"; editing its break and description
            // is saved straight to the server row 500.
            AppOnHost.Run("item recyclerView " + Row("Duration: 1 hour", "recyclerView"), "dialog Edit", "type etBreak 15", "type etDescription Kaj og trapper", "click btn_save");
            Assert.Equal("Kaj og trapper", (string)AppOnHost.Server.Find("TimeRegs", 500)["Description"]);
            // Delete is confirmed twice, after which row 500 is gone and the count is back where
            // it started.
            AppOnHost.Run("item recyclerView " + Row("Duration: 1 hour", "recyclerView"), "dialog Delete", "dialog Delete");
            Assert.Null(AppOnHost.Server.Find("TimeRegs", 500));
            Assert.Equal(before, ServerTimeRegs(2).Length);
            AppOnHost.Run("back");
        }

        [Fact]
        public void TimeIsRegisteredByTheStartAndEndSetOnThePickers()
        {
            LogIn();
            OpenTimeRegistrations("Havnehuset");
            // Each picker takes a date and then a time, each closed with OK, for both the start
            // and the end.
            AppOnHost.Run("menu overviewMenuAddButton", "click etStartTime", "pick 2025-03-03", "dialog OK", "pick 07:00", "dialog OK",
                "click etEndTime", "pick 2025-03-03", "dialog OK", "pick 15:30", "dialog OK", "type etBreak 30", "type etDescription Kajkant støbt", "click btn_save");
            // Picked by its description, since other registrations of the project may come later
            // in the list.
            var reg = ServerTimeRegs(2).Last(r => (string)r["Description"] == "Kajkant støbt");
            Assert.Equal(new DateTime(2025, 3, 3, 7, 0, 0), (DateTime)reg["Start"]);
            // 07:00 to 15:30 is 8 hours 30 minutes, that is 510 minutes, so the 30 minute break is
            // not subtracted from Minutes.
            Assert.Equal(510, (int)reg["Minutes"]);
            AppOnHost.Run("back");
        }

        /// <summary>A project that clocks in and out offers clocking in from its long press; the time bar and the project's
        /// clock-in mark show until the same entry clocks out, which registers the time.</summary>
        [Fact]
        public void ClockingInFromTheProjectShowsTheTimeBarAndClockingOutRegistersTheTime()
        {
            LogIn();
            // Clocking in from the project's long press saves a clock-in without a time
            // registration yet.
            AppOnHost.Run("longclick list " + Row("Ny skole med"), "dialog Time registrations", "dialog Clock in", "click btn_save");
            Assert.Contains("TimeRegBar TimeRegBar\n", AppOnHost.Run("show").Replace("\r", ""));
            var list = AppOnHost.Session.Activity.FindViewById<Android.Support.V7.Widget.RecyclerView>(ixdaNix.Resource.Id.list);
            // The row number from show is used as the child index of the laid-out rows, and that
            // row's clock-in mark must be visible.
            Assert.Equal(Android.Views.ViewStates.Visible, list.GetChildAt(Row("Ny skole med")).FindViewById(ixdaNix.Resource.Id.project_timereg).Visibility);

            int before = ServerTimeRegs(1).Length;
            // An hour has gone by.
            var clockIn = TimeRegHelper.Current.ClockIn;
            // Moving the clock-in an hour back makes the clock-out below register 60 minutes.
            clockIn.Date = clockIn.Date.AddHours(-1);
            AppOnHost.Run("longclick list " + Row("Ny skole med"), "dialog Time registrations", "dialog Clock out", "click btn_save");
            // The clock-out form requires an activity, marked with a star, so the first save shows
            // that field.
            Assert.Contains("Activity *", AppOnHost.Run("show"));
            // Closes the alert, picks the first activity from its list and saves again.
            AppOnHost.Run("dialog 0", "click etActivity", "dialog 0", "click btn_save");
            Assert.Equal(before + 1, ServerTimeRegs(1).Length);
            Assert.Equal(60, (int)ServerTimeRegs(1).Last()["Minutes"]);
            // After clocking out no clock-in is left, and the time bar is hidden.
            Assert.Null(TimeRegHelper.Current.ClockIn);
            Assert.Contains("TimeRegBar TimeRegBar gone", AppOnHost.Run("show"));
        }

        [Fact]
        public void TheServerRefusesTimeOnBlockedOrForeignRegistrations()
        {
            LogIn();
            OpenTimeRegistrations("Boligblok Vest");
            // The delete of the dated registration is refused, so server row 2 is still there.
            AppOnHost.Run("item recyclerView " + Row("07-05-2024", "recyclerView"), "dialog Delete", "dialog Delete");
            Assert.NotNull(AppOnHost.Server.Find("TimeRegs", 2));
            AppOnHost.Run("back");
            var service = AppLibrary.Service.TimeRegService.Current;
            // Calls the service directly on a worker thread and blocks on its result, which
            // bypasses any check in the screens.
            bool Created(int projectId, int minutes) => System.Threading.Tasks.Task.Run(() => service.CreateResponse(new System.Collections.Generic.List<AppLibrary.Model.TimeRegModel.TimeReg>
                { new AppLibrary.Model.TimeRegModel.TimeReg { ProjectId = projectId, Minutes = minutes } })).Result.Success;
            // Project 90 is not the user's, and a registration of zero minutes is refused too.
            Assert.False(Created(90, 30));
            Assert.False(Created(1, 0));
        }

        [Fact]
        public void ChosenMasterDataIsDownloadedAgain()
        {
            LogIn();
            // A new user group and trade are added on the server; the finally block removes both
            // from their arrays.
            var group = new JObject { ["Id"] = 90, ["Name"] = "Stilladsfolk", ["Roles"] = new JArray() };
            var trade = new JObject { ["Id"] = 90, ["Name"] = "Stillads", ["ProjectId"] = 0 };
            ((JArray)AppOnHost.Server.Data["UserGroups"]).Add(group);
            ((JArray)AppOnHost.Server.Data["Entreprises"]).Add(trade);
            try
            {
                // Everything is chosen at first; the trades are left out.
                AppOnHost.Run("click drawer_settings_btn", "click btn_update_settings", "dialog Trades", "dialog OK");
                AppOnHost.WaitFor(() => AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity);
                // The new group arrives on the device, while the new trade does not because trades
                // were not chosen.
                Assert.Contains((System.Collections.Generic.List<AppLibrary.Model.UserGroup>)Helper.Current.UserGroupGet().Data, g => g.Name == "Stilladsfolk");
                Assert.DoesNotContain((System.Collections.Generic.List<AppLibrary.Model.Entreprise>)Helper.Current.EntrepriseGetAll().Data, e => e.Name == "Stillads");
            }
            finally
            {
                group.Remove();
                trade.Remove();
            }
        }

        [Fact]
        public void APushMessageReceivedInTheBackgroundIsReplayedOnResume()
        {
            LogIn();
            // With the app marked as in the background, the push is kept under the messages key
            // instead of going straight to the inbox.
            ixdaNix.App.InBackground = true;
            AppOnHost.Run(Push(1, "103", "TASK_ASSIGNED", "Fuge i bad"));
            Assert.Contains("Fuge i bad", Prefs.GetString("messages", ""));
            // Back in the app: the next screen that resumes takes the waiting messages in.
            AppOnHost.Run("click drawer_settings_btn", "back");
            Assert.Equal("", Prefs.GetString("messages", ""));
            AppOnHost.Run("click drawer_notifications");
            AppOnHost.Run("item list " + Row("You have been assigned the task Fuge i bad"));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back", "back");
        }

        [Fact]
        public void PushMessagesOpenTheTasksDrawingOrDocumentsTheyName()
        {
            LogIn();
            // A task close to its deadline, hidden from the lists.
            var task = new JObject { ["Id"] = 990, ["ProjectId"] = 1, ["MenuItemId"] = 4, ["StatusId"] = 41, ["Text1"] = "Gelænder på trappe", ["Deadline"] = DateTime.Today.AddDays(2), ["RealDeadline"] = DateTime.Today.AddDays(2), ["UserIds"] = new JArray(1), ["Hidden"] = true };
            ((JArray)AppOnHost.Server.Data["Tasks"]).Add(task);
            try
            {
                // Type 6 names two task ids separated by a comma with a count of 2; type 3 names a
                // drawing and type 4 a document count, each with the project name.
                AppOnHost.Run(Push(6, "990,105", "TASKS_CLOSE_TO_DEADLINE", "2"), Push(3, "1", "DRAWING_ADDED", "A-101 Stueplan", "Skolen i Nordby"), Push(4, "1", "MULTIPLE_DOCUMENTS_ADDED", "3", "Skolen i Nordby"));
                AppOnHost.Run("click drawer_notifications");
                // The deadline message opens a list of the tasks it names, which shows the other
                // task alongside the one added above.
                AppOnHost.Run("item list " + Row("2 tasks are close to their deadline"));
                Assert.IsType<ixdaNix.Activities.Tasks.TaskNotificationListActivity>(AppOnHost.Session.Activity);
                Assert.Contains("Fugtmåling i kælder, opgang A", AppOnHost.Run("show"));
                // The added task opens from that list even though it is hidden from the normal
                // lists.
                AppOnHost.Run("item recyclerView " + Row("Gelænder på trappe", "recyclerView"));
                Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
                AppOnHost.Run("back", "back");
                AppOnHost.Run("item list " + Row("A-101 Stueplan has been added"));
                Assert.IsType<ixdaNix.Activities.Drawings.DrawingActivity>(AppOnHost.Session.Activity);
                AppOnHost.Run("back");
                AppOnHost.Run("item list " + Row("3 documents have been added"));
                Assert.IsType<ixdaNix.Activities.DocumentListActivity>(AppOnHost.Session.Activity);
                Assert.Contains("Udbud", AppOnHost.Run("show"));
                AppOnHost.Run("back", "back");
            }
            finally
            {
                task.Remove();
            }
        }

        [Fact]
        public void TheSaveModeAndOfflineModeDecideWhereAStatusChangeCanBeSaved()
        {
            LogIn();
            // Sets the save mode through the screen, sets offline mode by its date, and reads the
            // choices a new status change model offers.
            string Options(int tab, bool offline)
            {
                AppOnHost.Run("click drawer_settings_btn", "item tabStandardSaveMode " + tab, "back");
                SettingsHelper.Current.OfflineModeDate = offline ? DateTime.Now : (DateTime?)null;
                return string.Join("|", new AppLibrary.NewDesign.TaskCommentModel().SaveOptions);
            }
            try
            {
                // First choice: both places online, only local when offline; second: only local;
                // third: only the server online and only local offline.
                Assert.Equal("Save locally|Save on server", Options(0, false));
                Assert.Equal("Save locally", Options(0, true));
                Assert.Equal("Save locally", Options(1, false));
                Assert.Equal("Save on server", Options(2, false));
                Assert.Equal("Save locally", Options(2, true));
            }
            finally
            {
                SettingsHelper.Current.OfflineModeDate = null;
                AppOnHost.Run("click drawer_settings_btn", "item tabStandardSaveMode 0", "back");
            }
        }

        [Fact]
        public void TheUpdateOfferWaitsADayAndNeedsANewerVersion()
        {
            try
            {
                // With no stored time and the server's version not newer, no offer appears.
                Prefs.Edit().Remove("last_asked_for_update").Commit();
                LogIn();
                Assert.DoesNotContain("Remind me tomorrow", AppOnHost.Run("show"));
                AppOnHost.Server.Company["CurrentAppVersion"] = "9.9";
                // Asked 23 hours ago is under a day, so the newer version is not offered; the time
                // is stored in the sortable "s" format.
                Prefs.Edit().PutString("last_asked_for_update", DateTime.Now.AddHours(-23).ToString("s")).Commit();
                LogIn();
                Assert.DoesNotContain("Remind me tomorrow", AppOnHost.Run("show"));
                // Asked 25 hours ago is over a day, and the offer shows when the project list is
                // shown again, without a new login.
                Prefs.Edit().PutString("last_asked_for_update", DateTime.Now.AddHours(-25).ToString("s")).Commit();
                Assert.Contains("Remind me tomorrow", AppOnHost.Run("click drawer_notifications", "show"));
                // Remind me tomorrow closes the offer; the finally block removes the stored time
                // and the newer version.
                AppOnHost.Run("dialog \"Remind me tomorrow\"", "back");
            }
            finally
            {
                AppOnHost.Server.Company["CurrentAppVersion"] = "1.0";
                Prefs.Edit().Remove("last_asked_for_update").Commit();
            }
        }

        [Fact]
        public void ATimeRegistrationAsksForWhatTheProjectRequires()
        {
            LogIn();
            // Havnehuset registers by duration for now, and its question has no default answer.
            var settings = AppOnHost.Server.Items("TimeRegSettings").First(s => (int)s["ProjectId"] == 2);
            var question = (JObject)settings["TimeRegQuestions"][0];
            settings["Mode"] = 2;
            question["YesNoDefault"] = 0;
            try
            {
                OpenTimeRegistrations("Havnehuset");
                int before = ServerTimeRegs(2).Length;
                AppOnHost.Run("menu overviewMenuAddButton");
                // By duration the end time field is hidden.
                Assert.Matches("etEndTime EditText .* gone", AppOnHost.Run("show"));
                string Missing(params string[] commands)
                {
                    // Runs the commands, saves, and takes the alert's message from the shown text,
                    // giving an empty string when no alert showed; an open alert is then closed.
                    var alert = Regex.Match(AppOnHost.Run(commands) + AppOnHost.Run("click btn_save", "show"), "message \"(.*)\"").Groups[1].Value;
                    if (AppOnHost.Session.Dialog != null) AppOnHost.Run("dialog 0");
                    return alert;
                }
                // Each call fills one more field, so each save names the next field that is still
                // required, ending with the question.
                Assert.Equal("Please enter a valid time.", Missing());
                Assert.Equal("Break (minutes) *", Missing("type hours 1"));
                Assert.Equal("Description *", Missing("type etBreak 15"));
                Assert.Equal("Kørsel i egen bil", Missing("type etDescription Trapper"));
                // Answering the first question Yes lets the save through, which the server stores
                // as the value "1".
                Assert.Equal("", Missing("item list 0", "dialog Yes"));
                Assert.Equal(before + 1, ServerTimeRegs(2).Length);
                var reg = ServerTimeRegs(2).Last();
                Assert.Equal(60, (int)reg["Minutes"]);
                Assert.Equal("1", (string)reg["Responses"][0]["Value"]);
                // Removes the new row from the server data so the project's registrations are as
                // before for later tests.
                reg.Remove();
                AppOnHost.Run("back");
            }
            finally
            {
                settings["Mode"] = 1;
                question["YesNoDefault"] = 2;
            }
        }

        [Fact]
        public void ATappedNotificationOpensItsTaskButNotWhileSomethingIsBeingCreated()
        {
            LogIn();
            // The host's notification manager keeps the posted notifications, so the test can find
            // one by its title and text.
            var notifications = (Android.App.NotificationManager)AppOnHost.Session.App.GetSystemService(Context.NotificationService);
            AppOnHost.Run(Push(1, "103", "TASK_ASSIGNED", "Fuge ved vindue"));
            Assert.Contains(notifications.Posted.Values, n => n.Title == "Task assigned" && n.Text == "You have been assigned the task Fuge ved vindue");
            void Tap() => AppOnHost.Run("notification \"Fuge ved vindue\"");

            OpenTimeRegistrations("Boligblok Vest");
            AppOnHost.Run("menu overviewMenuAddButton");
            // While a new registration is open the tap is refused with a message, and the creation
            // screen stays in front.
            Tap();
            Assert.Contains("Please finish what you are creating before opening the notification.", AppOnHost.Run("show"));
            Assert.IsType<ixdaNix.Activities.TimeRegistration.TimeRegActivity>(AppOnHost.Session.Activity);
            // Closes the message and backs out of the creation screen and the list before tapping
            // again.
            AppOnHost.Run("dialog 0", "back", "back");
            Tap();
            // This time the tap opens the task, and the notification is removed.
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
            Assert.DoesNotContain(notifications.Posted.Values, n => n.Text == "You have been assigned the task Fuge ved vindue");
            AppOnHost.Run("back");
        }

        [Fact]
        public void AFailedUploadIsReportedAndTheRestIsStillUploaded()
        {
            LogIn();
            // Task 99999 does not exist, so this queued comment fails on upload.
            var comment = new AppLibrary.Model.TaskComment { TaskId = 99999, StatusId = 43, ProjectId = 11, UserId = 1, UserName = "Anna Holm", Comment = "Opgaven findes ikke" };
            comment.Id = (int)Helper.Current.TaskCommentCreate(comment).Data;
            Helper.Current.TaskCommentUpdate(comment);
            try
            {
                // Queued after the failing comment, and it must still reach the server.
                TimeRegHelper.Current.SaveResponseLocal(new AppLibrary.Model.TimeRegModel.TimeReg { ProjectId = 1, Start = DateTime.Today.AddHours(6), Minutes = 15, Description = "Efter fejlen" });
                LogIn();
                // The failure is reported in an alert carrying the server's message.
                Assert.Contains("message \"Fejl: The task or the status does not exist. - \"", AppOnHost.Run("click UploadBar", "show"));
                Assert.Contains(ServerTimeRegs(1), r => (string)r["Description"] == "Efter fejlen");
            }
            finally
            {
                // Closes the error alert and any other dialog, then deletes the queued comment so
                // later uploads do not meet it again.
                for (int i = 0; i < 8 && AppOnHost.Session.Dialog != null; i++) AppOnHost.Run("back");
                Helper.Current.TaskCommentDelete(comment.Id);
            }
        }
    }
}
