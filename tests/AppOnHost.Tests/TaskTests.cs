/*
 * Drives the app through AppOnHost's text commands (show, click, item, dialog, type, back and
 * others) to check how tasks are listed, opened, answered, created, filtered, downloaded and
 * mailed. Each outcome is read from the screen dump that show prints, from AppOnHost.Server's JSON
 * collections, or from the device database. The static helpers stack: Row turns the dump into a
 * row index, LogIn brings the session to a known screen, and OpenSchool, OpenDefects, OpenTask,
 * OpenGlobalTask, OpenProject and NewDefect build on them so each test navigates afresh. All tests
 * share one session and one server data set, so helpers first walk back from whatever screen was
 * left open, and tests that add server data first check whether it is already there.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    /// <summary>
    /// Holds no state of its own. Tests find server tasks by id or by a text they typed themselves,
    /// so tasks added by other tests do not change what they look up.
    /// </summary>
    public class TaskTests
    {
        /// <summary>
        /// Looks up one task in the server's Tasks collection by id. The delete test treats a null
        /// result as proof that the id is gone.
        /// </summary>
        static JObject ServerTask(int id) => AppOnHost.Server.Find("Tasks", id);

        /// <summary>The index of the first row of list ID (as show prints it) that contains the text.</summary>
        static int Row(string text, string list = "list")
        {
            // Reads the current screen each time, so the index always fits the list as it is shown
            // now.
            var shown = AppOnHost.Run("show");
            // Matches every line of the form "[n] text", with optional leading spaces; Multiline
            // lets ^ and $ work per line. Group 1 is the index and group 2 the rest of the line,
            // and the first line containing the text wins. Example: the line "  [3] Mangler | 5"
            // with text "Mangler" gives 3.
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            // Puts the whole dump into the failure message, so a missing row shows what was
            // actually on screen.
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            // Group 1 matched only digits, so the parse succeeds.
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Goes back to a screen with the drawer (task screens have none), then logs in as anna or, when she
        /// is logged in already, opens the list of projects anew through the drawer.</summary>
        static void LogIn()
        {
            // Presses back up to eight times until the screen is a login, project list or function
            // list, or there is no screen. The cap ends the loop if back never reaches one of
            // them.
            for (int i = 0; i < 8 && AppOnHost.Session.Activity != null && !(AppOnHost.Session.Activity is ixdaNix.Activities.LoginActivity)
                && !(AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity) && !(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity); i++)
                AppOnHost.Run("back");
            // Logs in again when the login form is up or the signed-in user's name is missing from
            // the dump. Otherwise it switches the drawer to global tasks and back to projects, so
            // the project list is opened anew instead of reused.
            if (AppOnHost.Session.Activity is ixdaNix.Activities.LoginActivity || !AppOnHost.Run("show").Contains("Anna Holm"))
                AppOnHost.LogIn();
            else
                AppOnHost.Run("click drawer_global_tasks", "click drawer_projects");
            // The list of projects keeps the folder it showed last; back goes up to the top.
            for (int i = 0; i < 3 && AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity && !Regex.IsMatch(AppOnHost.Run("show"), @"\[\d+\] Boligbyggeri"); i++)
                AppOnHost.Run("back");
        }

        /// <summary>Logs in and opens the functions of project 1 (Skolen i Nordby).</summary>
        static void OpenSchool()
        {
            LogIn();
            // Taps the school project's row, retrying up to three times while the function screen
            // is not yet current. Row runs again on each pass, so the index follows whatever list
            // is shown.
            for (int i = 0; i < 3 && !(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity); i++)
                AppOnHost.Run("item list " + Row("Ny skole med"));
        }

        /// <summary>Logs in, opens project 1 (Skolen i Nordby), taps its function Mangler and picks the option.</summary>
        static void OpenDefects(string option)
        {
            OpenSchool();
            // Taps the Mangler function and answers its option dialog with the given text. The
            // assertion after it holds only for options that open a task list, such as Show own
            // and Show all.
            AppOnHost.Run("item list " + Row("Mangler"), "dialog " + option);
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>Opens the task list's section (by status name) and returns its row of the task.</summary>
        static int OpenTaskRow(string status, string task)
        {
            // Section rows read "status | count", for example "Afvist | 1". The trailing " |"
            // keeps a status name from matching a task text that contains it. After the tap the
            // section's tasks are listed, and Row finds the task among them.
            AppOnHost.Run("item list " + Row(status + " |"));
            return Row(task);
        }

        [Fact]
        public void OwnDefectsAreListedByStatusAndALongPressDeletesOne()
        {
            OpenDefects("Show own");
            var shown = AppOnHost.Run("show");
            // With Show own, the section rows report exactly one own defect each under Afvist and
            // Udbedret.
            Assert.Contains("Afvist | 1", shown);
            Assert.Contains("Udbedret | 1", shown);
            // Opening Oprettet in the own view must not list Fuge mangler, which the priority
            // filter test finds under Show all.
            Assert.DoesNotContain("Fuge mangler", AppOnHost.Run("item list " + Row("Oprettet |")));

            // A long press opens the context dialog, Delete picks the action, and Yes confirms it.
            // Afterwards the server must no longer hold task 110.
            AppOnHost.Run("longclick list " + OpenTaskRow("Afvist", "Maling skallet af"), "dialog Delete", "dialog Yes");
            Assert.Null(ServerTask(110));
            // The deleted row is also gone from the list on screen, without reopening the list.
            Assert.DoesNotContain("Maling skallet af", AppOnHost.Run("show"));
        }

        [Fact]
        public void TakingAnUnassignedTaskWithADateMakesItTheUsers()
        {
            OpenDefects("Show all");
            // Taking an unassigned task leads to the date screen before anything is saved.
            AppOnHost.Run("longclick list " + OpenTaskRow("Oprettet", "Loftplade mangler"), "dialog Take task");
            Assert.IsType<ixdaNix.Activities.ChangeDateActivity>(AppOnHost.Session.Activity);
            // Accepts the date dialog's default and saves. The checks below expect the assignees
            // to become exactly [1] and the deadline to be today.
            AppOnHost.Run("click changeDate_txt_btn_from", "dialog OK", "click btnSave");
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
            Assert.Equal(new[] { 1 }, ServerTask(107)["UserIds"].Values<int>());
            // The cast compares the whole DateTime, time included, so the stored deadline must be
            // exactly midnight of today. The new-defect test, in contrast, compares only .Date.
            Assert.Equal(System.DateTime.Today, (System.DateTime)ServerTask(107)["Deadline"]);
        }

        /// <summary>Opens a task of the list of all defects from its status section.</summary>
        static void OpenTask(string status, string task)
        {
            // Always starts from the all-defects listing of project 1, so only defects open this
            // way; tasks of other functions go through OpenGlobalTask.
            OpenDefects("Show all");
            AppOnHost.Run("item list " + OpenTaskRow(status, task));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void ATaskShowsItsFieldsAssigneesStatusAndHistoryEntries()
        {
            OpenTask("Udbedret", "Dør til redskabsrum");
            // The dump prints each view as its id, its type and its text in quotes, and the checks
            // below match that form literally.
            var shown = AppOnHost.Run("show");
            Assert.Contains("Skolen i Nordby / Skolen - Byggefelt B", shown);
            Assert.Contains("Users : Carl Nielsen", shown);
            Assert.Contains("txtPriority TextView \"Høj\"", shown);
            Assert.Contains("txtStatus TextView \"Udbedret\"", shown);

            // Tab 1 of the tablayout holds the history, whose rows read "status | kind".
            Assert.Contains("Oprettet | Comment", AppOnHost.Run("item tablayout 1", "show"));
            // Opening a history entry shows its own screen, with the author's name followed by " -
            // ".
            AppOnHost.Run("item recyclerView " + Row("Hængsler justeret", "recyclerView"));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewHistoryActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Carl Nielsen - ", AppOnHost.Run("show"));
        }

        [Fact]
        public void ACommentSavedOnTheServerIsAddedToTheTaskHistory()
        {
            OpenTask("Udbedret", "Dør til redskabsrum");
            // Answer opens a dialog listing Comment and the allowed statuses. Comment adds text
            // without choosing a status, and "Save on server" sends it at once, returning to the
            // task list.
            AppOnHost.Run("click btnAnswer", "dialog Comment", "type txt_comment Døren er tjekket igen", "click btn_save", "dialog Save on server");
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
            // Last() relies on the new comment being appended at the end of the server collection.
            var comment = AppOnHost.Server.Items("TaskComments").Last();
            Assert.Equal(102, (int)comment["TaskId"]);
            Assert.Equal("Døren er tjekket igen", (string)comment["Comment"]);
            // A plain comment must leave the task's StatusId at 42.
            Assert.Equal(42, (int)ServerTask(102)["StatusId"]);
        }

        [Fact]
        public void ACommentWithAPhotoShowsThePictureInItsHistoryEntry()
        {
            OpenTask("Udbedret", "Dør til redskabsrum");
            // The quick camera button followed by take picture attaches a photo before the text is
            // typed.
            AppOnHost.Run("click btnAnswer", "dialog Comment", "click btn_camera_quick", "click btn_take_picture", "type txt_comment Karm malet, se foto", "click btn_save", "dialog Save on server");
            // Filters by task id, so comments that other tests appended do not get in the way.
            var comment = AppOnHost.Server.Items("TaskComments").Last(x => (int)x["TaskId"] == 102);
            Assert.Equal("Karm malet, se foto", (string)comment["Comment"]);
            // The comment links to a documentation header through DocumentationHeaderId, and that
            // header's first item must be an image.
            Assert.Equal("image", (string)AppOnHost.Server.Find("Documentations", (int)comment["DocumentationHeaderId"])["Items"][0]["Type"]);
            // After saving, the list can come back with the Udbedret section closed, so the
            // section is opened only when the task is not already shown.
            if (!AppOnHost.Run("show").Contains("Dør til redskabsrum"))
                AppOnHost.Run("item list " + Row("Udbedret |"));
            AppOnHost.Run("item list " + Row("Dør til redskabsrum"), "item tablayout 1");
            // Opens the new history entry by its text, which then shows a Pictures headline for
            // its photo.
            AppOnHost.Run("item recyclerView " + Row("Karm malet", "recyclerView"));
            Assert.Contains("txtDocImgHeadline TextView \"Pictures\"", AppOnHost.Run("show"));
            // Tapping the picture must open the photo viewer.
            AppOnHost.Run("click listItemImg");
            Assert.IsType<ixdaNix.Activities.Photo.PhotoViewActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>Opens a task from the list of all tasks of a function in the drawer's global tasks.</summary>
        static void OpenGlobalTask(string function, string status, string task)
        {
            LogIn();
            var output = AppOnHost.Run("click drawer_global_tasks");
            // Passes the click's output as the failure message, so a wrong screen shows what the
            // click printed.
            Assert.True(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity, output);
            // Function rows read "name | count". Show all lists every task of the function, not
            // only the user's own.
            AppOnHost.Run("item list " + Row(function + " |"), "dialog Show all");
            AppOnHost.Run("item list " + OpenTaskRow(status, task));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void ADefinableStatusAsksForItsRequiredTextFieldAndCommentThenChangesOnTheServer()
        {
            OpenGlobalTask("Tilsyn", "I gang", "Fugtmåling i badeværelse");
            // The answer dialog lists Comment first and then the statuses this task may move to;
            // the exact string fixes their order.
            Assert.Contains("[0] \"Comment\"  [1] \"Ny\"  [2] \"Målt\"", AppOnHost.Run("click btnAnswer", "show"));
            AppOnHost.Run("dialog Målt");
            // Choosing Målt first asks for a required text field, before the comment screen opens.
            Assert.IsType<ixdaNix.Activities.Tasks.MissingTextFieldsActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type limitEditText 14", "click editButton");
            // The value reaches the server as soon as editButton is pressed, before any comment is
            // written. TaskMultiFieldId 801 is the field the test checks.
            Assert.Equal("14", (string)ServerTask(106)["TaskTextFieldValues"].First(x => (int)x["TaskMultiFieldId"] == 801)["Value"]);
            Assert.IsType<ixdaNix.Activities.Tasks.TaskCommentActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type txt_comment Målt 14 %", "click btn_save", "dialog Save on server");
            // After saving, the server holds the new StatusId 83, and the status it came from, 82,
            // as PreviousStatusId.
            Assert.Equal(83, (int)ServerTask(106)["StatusId"]);
            Assert.Equal(82, (int)ServerTask(106)["PreviousStatusId"]);
        }

        // The rules the status change rests on: the fixed workflow, a status's required comment, and the save mode.
        [Fact]
        public void AFixedWorkflowOffersApproveOrRejectForADoneTaskAndRejectingNeedsAComment()
        {
            OpenGlobalTask("Opgaver", "Udført", "Afløb i gården");
            // A done task in the fixed workflow offers only Godkendt and Afvist besides Comment.
            Assert.Contains("[0] \"Comment\"  [1] \"Godkendt\"  [2] \"Afvist\"", AppOnHost.Run("click btnAnswer", "show"));
            // Saves the rejection without typing a comment, which must raise a message dialog
            // instead of saving.
            AppOnHost.Run("dialog Afvist", "click btn_save");
            Assert.Contains("message", AppOnHost.Run("show"));
            // "dialog 0" presses the dialog's first button. The comment screen then stays open,
            // and the server status stays at 52.
            AppOnHost.Run("dialog 0");
            Assert.IsType<ixdaNix.Activities.Tasks.TaskCommentActivity>(AppOnHost.Session.Activity);
            Assert.Equal(52, (int)ServerTask(109)["StatusId"]);
            // Leaves the unsaved comment screen so the next test does not start on it.
            AppOnHost.Run("back");
        }

        [Fact]
        public void AStatusThatRequiresDocumentationIsRefusedWithOnlyAComment()
        {
            OpenTask("Oprettet", "Afdækning af gulv");
            // The comment text is typed, but with no documentation attached the Udbedret status is
            // refused.
            AppOnHost.Run("click btnAnswer", "dialog Udbedret", "type txt_comment Afdækket", "click btn_save");
            Assert.Contains("A comment or documentation is required.", AppOnHost.Run("show"));
            AppOnHost.Run("dialog 0");
            Assert.IsType<ixdaNix.Activities.Tasks.TaskCommentActivity>(AppOnHost.Session.Activity);
            // The refusal leaves the server task at StatusId 41.
            Assert.Equal(41, (int)ServerTask(103)["StatusId"]);
            AppOnHost.Run("back");
        }

        [Fact]
        public void AStatusChangeSavedLocallyStaysOnTheDeviceAndLeavesTheServerTask()
        {
            OpenGlobalTask("Opgaver", "Udført", "Afløb i gården");
            // "Save locally" keeps the status change on the device only.
            AppOnHost.Run("click btnAnswer", "dialog Godkendt", "type txt_comment Fint", "click btn_save", "dialog Save locally");
            // The server still shows the old status 52, while the local comment below carries the
            // new status 53.
            Assert.Equal(52, (int)ServerTask(109)["StatusId"]);
            // Reads the device's comments for task 109. Data is cast to the list type, so the cast
            // throws if the database hands back another type.
            var local = (System.Collections.Generic.List<AppLibrary.Model.TaskComment>)AppLibrary.Database.TaskManager.Current.GetTaskComments(109).Data;
            Assert.Contains(local, x => x.StatusId == 53 && x.Comment == "Fint");
        }

        /// <summary>Logs in and opens the functions of a project in the folder Boligbyggeri.</summary>
        static void OpenProject(string name)
        {
            LogIn();
            // If the project's name is already shown, the folder is open; otherwise the
            // Boligbyggeri folder row is tapped first.
            if (!AppOnHost.Run("show").Contains(name))
                AppOnHost.Run("item list " + Row("Boligbyggeri"));
            AppOnHost.Run("item list " + Row(name));
            Assert.IsType<ixdaNix.Activities.AppFunctionActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>Creates a defect in project 1 in the task list given: types its location and text.</summary>
        static void NewDefect(string taskList, string place, string text)
        {
            OpenSchool();
            // Create opens a chooser of task lists instead of a task form.
            AppOnHost.Run("item list " + Row("Mangler"), "dialog Create");
            Assert.IsType<ixdaNix.Activities.CreateTaskListActivity>(AppOnHost.Session.Activity);
            // Picks the task list by its name in recyclerView1, which opens the task form.
            AppOnHost.Run("item recyclerView1 " + Row(taskList, "recyclerView1"));
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            // Types the placement, then btnDone moves on so the main text can be typed. The task
            // stays unsaved, so each test picks its own way of saving.
            AppOnHost.Run("type editPlacement " + place, "click btnDone", "type create_task_text_one " + text);
        }

        /// <summary>
        /// Finds the newest server task whose Text1 equals the text. LastOrDefault picks the latest
        /// when a text was created more than once, and gives null when there is none.
        /// </summary>
        static JObject ServerTask(string text) => AppOnHost.Server.Items("Tasks").Cast<JObject>().LastOrDefault(t => (string)t["Text1"] == text);

        [Fact]
        public void ANewDefectWithPriorityAssigneeAndDateIsCreatedOnTheServerInItsTaskList()
        {
            NewDefect("1. sal", "Gang ved trappe", "Revne i væg ved trappe");
            // Sets priority Høj, adds one assignee through the speech bubble's Users dialog,
            // accepts the default date, and saves to the server.
            AppOnHost.Run("click create_task_priority_container", "click Høj", "click speechbubble_btn", "dialog Users", "dialog Bo Madsen", "dialog OK",
                "click \"Choose date\"", "dialog OK", "click btnSave", "dialog Save on server");
            Assert.IsType<ixdaNix.Activities.AppFunctionActivity>(AppOnHost.Session.Activity);
            var task = ServerTask("Revne i væg ved trappe");
            Assert.Equal("Gang ved trappe", (string)task["Name"]);
            // Checks project 1, menu item 4, task list 2 (the "1. sal" list), status 41 and
            // priority 1 in one array, so a failure shows all five values.
            Assert.Equal(new[] { 1, 4, 2, 41, 1 }, new[] { (int)task["ProjectId"], (int)task["MenuItemId"], (int)task["TaskListId"], (int)task["StatusId"], (int)task["PriorityId"] });
            Assert.Equal(new[] { 2 }, task["UserIds"].Values<int>());
            // Compares only the date part, so the time of day stored with the deadline does not
            // matter.
            Assert.Equal(System.DateTime.Today, ((System.DateTime)task["Deadline"]).Date);
        }

        /// <summary>
        /// Answers the scheme's first question with Yes and saves the response. It is used both
        /// when creating a task and when changing a status requires the scheme.
        /// </summary>
        static void AnswerFugttjek() =>
            AppOnHost.Run("click \"1. Er måleren kalibreret?\"", "click btn_answer_picker", "dialog Yes", "click btn_save", "click \"Save response\"");

        /// <summary>
        /// Finds the one response header of scheme 8 whose given field equals the id. The nullable
        /// cast gives null where the field is missing, so such headers simply do not match.
        /// SingleOrDefault throws if two headers match, so a duplicate upload fails the test.
        /// </summary>
        static JObject Response(string field, int id) => AppOnHost.Server.Items("SchemeResponseHeaders").Cast<JObject>().SingleOrDefault(h => (int)h["SchemeId"] == 8 && (int?)h[field] == id);

        [Fact]
        public void ANewTaskWhoseStatusRequiresASchemeIsSentWithItsAnswerAndCustomField()
        {
            OpenProject("Boligblok Vest");
            AppOnHost.Run("item list " + Row("Tilsyn"), "dialog Create");
            // task_text_input fills the function's custom field. Saving to the server opens the
            // scheme first instead of sending the task.
            AppOnHost.Run("type editPlacement Opgang C", "click btnDone", "type create_task_text_one Fugt i opgang C", "type task_text_input 12", "click btnSave", "dialog \"Save on server\"");
            Assert.IsType<ixdaNix.Activities.CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            // Nothing reaches the server until the scheme is answered.
            Assert.Null(ServerTask("Fugt i opgang C"));
            AnswerFugttjek();
            Assert.IsType<ixdaNix.Activities.AppFunctionActivity>(AppOnHost.Session.Activity);
            var task = ServerTask("Fugt i opgang C");
            // Single requires exactly one value for field 801, and it must hold the typed "12".
            Assert.Equal("12", (string)task["TaskTextFieldValues"].Single(x => (int)x["TaskMultiFieldId"] == 801)["Value"]);
            // Creating the task must produce exactly one comment. Its id is then used to find the
            // scheme response.
            var comment = AppOnHost.Server.Items("TaskComments").Single(x => (int)x["TaskId"] == (int)task["Id"]);
            Assert.NotNull(Response("TaskId", (int)comment["Id"]));
        }

        [Fact]
        public void AStatusThatRequiresASchemeIsReachedAfterAnsweringIt()
        {
            OpenGlobalTask("Tilsyn", "Ny", "Fugtmåling i kælder");
            AppOnHost.Run("click btnAnswer", "dialog \"I gang\"");
            Assert.IsType<ixdaNix.Activities.SelectSchemeFromTaskActivity>(AppOnHost.Session.Activity);
            // The toolbar's info menu shows the task's fields, such as its room. Back then returns
            // to the picker.
            Assert.Contains("[2] Rum | Kælder A", AppOnHost.Run("menu action_tasktoolbar_info", "show"));
            AppOnHost.Run("back");
            AppOnHost.Run("item RecyclerView " + Row("Fugttjek", "RecyclerView"));
            AnswerFugttjek();
            // After answering, the comment screen lists the answered scheme, which is sent along
            // with the status change.
            Assert.Contains("[0] Answered schemes", AppOnHost.Run("show"));
            AppOnHost.Run("click btnSave", "dialog \"Save on server\"");
            Assert.Equal(82, (int)ServerTask(105)["StatusId"]);
            // The newest comment of task 105 carries the status change, and a scheme response must
            // point to it through TaskCommentId.
            var comment = AppOnHost.Server.Items("TaskComments").Last(x => (int)x["TaskId"] == 105);
            Assert.NotNull(Response("TaskCommentId", (int)comment["Id"]));
        }

        [Fact]
        public void AnOrderIsSentWithItsOrderLines()
        {
            OpenProject("Boligblok Vest");
            AppOnHost.Run("item list " + Row("Ordrer"), "dialog Create");
            // Adds one agreement line: amount 2 at price 40. The dialog's OK adds it to the order.
            AppOnHost.Run("type editPlacement Opgang D", "click btnDone", "type create_task_text_one Rør til opgang D", "click \"Add agreement line\"",
                "type editTaskName Rør 22 mm", "type editTaskAmount 2", "type editTaskPrice 40", "dialog OK");
            Assert.Contains("Rør 22 mm 2 pcs.", AppOnHost.Run("show"));
            AppOnHost.Run("click btnSave", "dialog \"Save on server\"");
            // Order lines travel as a JSON string in the value of field 901, holding an Orders
            // array and a Total. Here 2 × 40 gives the expected total of 80.
            var lines = JObject.Parse((string)ServerTask("Rør til opgang D")["TaskTextFieldValues"].Single(x => (int)x["TaskMultiFieldId"] == 901)["Value"]);
            Assert.Equal("Rør 22 mm", (string)lines["Orders"][0]["Text"]);
            Assert.Equal(80m, (decimal)lines["Total"]);
            // An order saved on the device shows its own lines when it is reopened, and sends them.
            AppOnHost.Run("item list " + Row("Ordrer"), "dialog Create");
            // Creates a second order with one line of 3 at 5 and saves it on the device only.
            AppOnHost.Run("type editPlacement Opgang E", "click btnDone", "type create_task_text_one Rør til opgang E", "click \"Add agreement line\"",
                "type editTaskName Fittings", "type editTaskAmount 3", "type editTaskPrice 5", "dialog OK", "click btnSave", "dialog \"Save locally\"");
            // "Local tasks" lists the device's unsent tasks of the function.
            AppOnHost.Run("item list " + Row("Ordrer"), "dialog \"Local tasks\"");
            AppOnHost.Run("item list_content " + Row("Rør til opgang E", "list_content"));
            // btnDone passes the placement step, and the reopened order must still show its own
            // line.
            Assert.Contains("Fittings 3 pcs.", AppOnHost.Run("click btnDone", "show"));
            AppOnHost.Run("click btnSave", "dialog \"Save on server\"");
            lines = JObject.Parse((string)ServerTask("Rør til opgang E")["TaskTextFieldValues"].Single(x => (int)x["TaskMultiFieldId"] == 901)["Value"]);
            // Single: the sent order must carry only its own line, not the line of the first
            // order.
            Assert.Equal("Fittings", (string)lines["Orders"].Single()["Text"]);
            // Leaves the screen so the next test starts from a list.
            AppOnHost.Run("back");
        }

        [Fact]
        public void ATaskCreatedFromASchemeResponseIsKeptOnTheDevice()
        {
            OpenSchool();
            AppOnHost.Run("item list " + Row("Kvalitetssikring"));
            var activity = AppOnHost.Session.Activity;
            Assert.IsType<ixdaNix.Activities.SchemeOverviewActivity>(activity);
            // Starts the task picker straight from the scheme overview with a plain intent. "wait
            // 0" then lets the app handle the start before the next command.
            activity.StartActivity(new Android.Content.Intent(activity, typeof(ixdaNix.Activities.SelectTaskFromSchemeActivity)));
            AppOnHost.Run("wait 0");
            AppOnHost.Run("item recycler_view " + Row("Mangler", "recycler_view"));
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            // Saving here asks no save mode; the app goes back to the scheme overview.
            AppOnHost.Run("type editPlacement Skolegård", "click btnDone", "type create_task_text_one Fejl fundet ved gennemgang", "click btnSave");
            Assert.IsType<ixdaNix.Activities.SchemeOverviewActivity>(AppOnHost.Session.Activity);
            // GetLocalTasksOnProject(1, 0) must hold exactly one task with this text; Single fails
            // on none or on duplicates.
            var local = AppLibrary.Database.TaskManager.Current.GetLocalTasksOnProject(1, 0).Single(t => t.Text1 == "Fejl fundet ved gennemgang");
            // The local task belongs to menu item 4, and its TaskStatus, read as an int, is 5.
            Assert.Equal(new[] { 4, 5 }, new[] { local.MenuItemId, (int)local.TaskStatus });
            Assert.Equal("Skolegård", local.Name);
            // A task made from a scheme response is kept on the device and never sent to the
            // server.
            Assert.Null(ServerTask("Fejl fundet ved gennemgang"));
            AppOnHost.Run("back");
        }

        [Fact]
        public void ATaskSavedOnTheDeviceIsReopenedEditedAndSentAndThenListed()
        {
            NewDefect("Stueetage", "Kælder", "Vand på gulvet");
            // Cancel in the save dialog leaves the form open, so btnSave is pressed again and the
            // task is saved locally.
            AppOnHost.Run("click btnSave", "dialog Cancel", "click btnSave", "dialog Save locally");
            Assert.Null(ServerTask("Vand på gulvet"));
            // The local tasks screen of Mangler lists the unsent task.
            AppOnHost.Run("item list " + Row("Mangler"), "dialog Local tasks");
            Assert.IsType<ixdaNix.Activities.Tasks.LocalTaskActivity>(AppOnHost.Session.Activity);
            // Tapping it reopens the same create form with its saved content.
            AppOnHost.Run("item list_content " + Row("Vand på gulvet", "list_content"));
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            // Edits the text and sends it to the server. The app then returns to the local list,
            // which must no longer show the task.
            AppOnHost.Run("click btnDone", "type create_task_text_one Vand på gulvet i kælderen", "click btnSave", "dialog Save on server");
            Assert.IsType<ixdaNix.Activities.Tasks.LocalTaskActivity>(AppOnHost.Session.Activity);
            Assert.DoesNotContain("Vand på gulvet", AppOnHost.Run("show"));
            var task = ServerTask("Vand på gulvet i kælderen");
            // The sent task keeps the project and the Stueetage list, which has TaskListId 1, plus
            // its placement as Name.
            Assert.Equal(new[] { 1, 1 }, new[] { (int)task["ProjectId"], (int)task["TaskListId"] });
            Assert.Equal("Kælder", (string)task["Name"]);
            AppOnHost.Run("back");
            OpenDefects("Show all");
            // The returned row index is unused; Row's own assertion is the check that the sent
            // task is listed under Oprettet.
            OpenTaskRow("Oprettet", "Vand på gulvet i kælderen");
        }

        [Fact]
        public void ARefusedLocalSaveLeavesNothingToUpload()
        {
            // The text argument is three spaces in quotes, a text that is nothing but whitespace.
            NewDefect("Stueetage", "Kælder", "\"   \"");
            // Saving locally is refused with a "not filled out" message, and the form stays open.
            Assert.Contains("has not been filled out", AppOnHost.Run("click btnSave", "dialog Save locally", "show"));
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            // No local task with a blank or whitespace text may exist afterwards.
            Assert.DoesNotContain(AppLibrary.Database.TaskManager.Current.GetLocalTasksOnProject(1, 0), t => string.IsNullOrWhiteSpace(t.Text1));
            AppOnHost.Run("back");
        }

        [Fact]
        public void ATaskCreatedOnADrawingShowsItsMarking()
        {
            OpenSchool();
            // A long press on Mangler offers "Create from drawing".
            AppOnHost.Run("longclick list " + Row("Mangler"), "dialog \"Create from drawing\"");
            AppOnHost.Run("item recyclerView1 " + Row("Stueetage", "recyclerView1"));
            AppOnHost.Run("item itemList " + Row("Arkitekt"));
            // Picks drawing A-101, taps the image and saves through the menu, then fills in the
            // task form as usual.
            AppOnHost.Run("item itemList " + Row("A-101"), "click imageView", "menu menu_save");
            AppOnHost.Run("type editPlacement Gang", "click btnDone", "type create_task_text_one Revne ved dør", "click btnSave", "dialog Save on server");
            OpenTask("Oprettet", "Revne ved dør");
            // A task made on a drawing offers a Marking menu in its view, which opens the photo
            // viewer.
            Assert.Contains("menu_markings \"Marking\"", AppOnHost.Run("show"));
            AppOnHost.Run("menu menu_markings");
            Assert.IsType<ixdaNix.Activities.Photo.PhotoViewActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void AStatusWithMoreThanAPageOfTasksShowsTheRestFromTheNextPage()
        {
            // Adds 22 tasks with ids 901–922 straight into the server's Tasks array. Each is added
            // only if its id is still missing, so running the test again adds no duplicates. All
            // share project 3, menu item 9 and status 91, so they land in one section.
            var tasks = (JArray)AppOnHost.Server.Data["Tasks"];
            for (int i = 1; i <= 22; i++)
                if (ServerTask(900 + i) == null)
                    tasks.Add(new JObject { ["Id"] = 900 + i, ["ProjectId"] = 3, ["MenuItemId"] = 9, ["TaskListId"] = 0, ["TaskNumber"] = 100 + i, ["StatusId"] = 91, ["PriorityId"] = 2,
                        ["Text1"] = "Bestilling " + i, ["Datetime"] = "2026-12-01T08:00:00", ["UserId"] = 1, ["UserIds"] = new JArray(1), ["EntrepriseIds"] = new JArray(), ["UserGroupIds"] = new JArray(), ["ObserverUserIds"] = new JArray() });
            OpenProject("Boligblok Vest");
            AppOnHost.Run("item list " + Row("Ordrer"), "dialog \"Show all\"");
            AppOnHost.Run("item list " + Row("Bestilt |"));
            // Bestilling 21 is not on the first page, so the section shows fewer than 22 rows
            // before "Load more".
            Assert.DoesNotContain("Bestilling 21 |", AppOnHost.Run("show"));
            var shown = AppOnHost.Run("item list " + Row("Load more"), "show");
            // After "Load more", each of the 22 must appear exactly once, so the next page neither
            // drops nor repeats rows. The " |" after the number keeps "Bestilling 1" from also
            // matching "Bestilling 12".
            for (int i = 1; i <= 22; i++)
                Assert.Single(Regex.Matches(shown, "Bestilling " + i + " \\|").Cast<Match>());
        }

        [Fact]
        public void FilteringOutHighAndLowPriorityLeavesTheNormalDefects()
        {
            OpenDefects("Show all");
            // Unticks Høj and Lav in the priority dialog, leaving Ingen and Normal, as the detail
            // text then shows.
            AppOnHost.Run("menu menu_filter", "click container_priority", "dialog Høj", "dialog Lav", "dialog OK");
            Assert.Contains("txt_detail_priority TextView \"Ingen, Normal\"", AppOnHost.Run("show"));
            AppOnHost.Run("back");
            var shown = AppOnHost.Run("show");
            // With those priorities off, the Udbedret and Godkendt sections must be gone.
            Assert.DoesNotContain("Udbedret |", shown);
            Assert.DoesNotContain("Godkendt |", shown);
            var created = AppOnHost.Run("item list " + Row("Oprettet |"), "show");
            Assert.Contains("Fuge mangler", created);
            // Within Oprettet, a defect of normal priority stays and Afdækning af gulv is filtered
            // out.
            Assert.DoesNotContain("Afdækning af gulv", created);
        }

        // The filters combine: off the scheduled ones, a list of all keeps only tasks without dates.
        [Fact]
        public void FilteringOutScheduledDefectsLeavesOnlyThoseWithoutDates()
        {
            OpenDefects("Show all");
            // Tapping the scheduled option hides its icon, and the filter takes effect on going
            // back.
            AppOnHost.Run("menu menu_filter", "click container_scheduled");
            Assert.Contains("img_scheduled ImageView gone", AppOnHost.Run("show"));
            AppOnHost.Run("back");
            var shown = AppOnHost.Run("show");
            // Opens Oprettet only when that section is still listed; otherwise the list itself is
            // checked.
            if (shown.Contains("Oprettet |"))
                shown = AppOnHost.Run("item list " + Row("Oprettet |"), "show");
            Assert.DoesNotContain("Godkendt |", shown);
            Assert.DoesNotContain("Fuge mangler", shown);
            Assert.DoesNotContain("Afdækning af gulv", shown);
        }

        [Fact]
        public void TwoDefectsAtOnePlaceOnTheMapArePickedFromAChooser()
        {
            OpenDefects("Show all");
            // The extra options menu offers "Show on map", which opens the map of the defects.
            AppOnHost.Run("menu extraOptionsButton", "dialog Show on map");
            Assert.IsType<ixdaNix.Activities.Tasks.MapActivity>(AppOnHost.Session.Activity);
            // pin taps the marker whose title contains Loftplade. Two defects share that spot, so
            // a chooser opens instead of a task.
            var chooser = AppOnHost.Run("pin Loftplade", "show");
            Assert.IsType<ixdaNix.Activities.TaskFromMarkingListActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Loftplade mangler", chooser);
            // Picks the other defect at that spot from the chooser.
            AppOnHost.Run("item RecyclerView " + Row("Tætningsliste", "RecyclerView"));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Tætningsliste ved hoveddør", AppOnHost.Run("show"));
        }

        [Fact]
        public void ReadingOutApprovedDefectsStoresThemOnTheDevice()
        {
            OpenSchool();
            // A comment on the approved defect with a photo, which the read-out takes along.
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(AppOnHost.Server.DataDir, "files"));
            // Writes a small file into the server's files folder for the photo, then adds
            // documentation header 9108 and a comment on task 108 that points to it. These are
            // added only when 9108 is missing, so a rerun does not add them twice.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(AppOnHost.Server.DataDir, "files", "readout.jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
            if (AppOnHost.Server.Find("Documentations", 9108) == null)
            {
                AppOnHost.Server.List("Documentations").Add(new JObject { ["Id"] = 9108, ["ProjectId"] = 11, ["Items"] = new JArray(new JObject { ["Id"] = 9108, ["Type"] = "image", ["File"] = "readout.jpg", ["Description"] = "Revne" }) });
                AppOnHost.Server.List("TaskComments").Add(new JObject { ["Id"] = 9108, ["TaskId"] = 108, ["Comment"] = "Foto", ["Datetime"] = "2025-03-01T10:00:00", ["UserId"] = 1, ["UserName"] = "Anna Holm", ["StatusId"] = 43, ["PreviousStatusId"] = 43, ["DidChangeStatus"] = false, ["DocumentationHeaderId"] = 9108 });
            }
            // The read-out runs with OfflineModeDate set. The finally block resets it to null,
            // pass or fail, so later tests do not inherit it.
            AppLibrary.SettingsHelper.Current.OfflineModeDate = System.DateTime.Now;
            try
            {
                AppOnHost.Run("item list " + Row("Mangler"), "dialog Download tasks");
                Assert.IsType<ixdaNix.Activities.DownloadTasksActivity>(AppOnHost.Session.Activity);
                // The Godkendt row of the download screen must count exactly one task.
                AppOnHost.Run("item list " + Row("Godkendt"));
                Assert.Contains("txt_count TextView \"Tasks: 1\"", AppOnHost.Run("show"));
                AppOnHost.Run("click btn_download");
                var screen = AppOnHost.Run("show");
                // Polls up to 80 times, 0.25 s apart (about 20 s), for the finish message, because
                // the download does not end with the click.
                for (int i = 0; i < 80 && !screen.Contains("The tasks have been downloaded."); i++)
                    screen = AppOnHost.Run("wait 0.25", "show");
                Assert.Contains("The tasks have been downloaded.", screen);
                AppOnHost.Run("dialog OK");
                // Task 108 and its one image documentation must now be in the device database.
                Assert.NotNull(AppLibrary.Database.TaskManager.Current.GetTaskFromId(108, true).Data);
                Assert.Equal(1, (int)AppLibrary.Helper.Current.DocumentationMediaCountByType(9108, "image").Data);
            }
            finally
            {
                AppLibrary.SettingsHelper.Current.OfflineModeDate = null;
            }
        }

        [Fact]
        public void AReportOfTheCheckedDefectsIsMailedToTheGivenAddress()
        {
            OpenDefects("Show all");
            // "Send email" on the Oprettet section lets tasks be picked; picking Loftplade mangler
            // and the send menu opens the mail form.
            AppOnHost.Run("item list " + Row("Oprettet |"), "menu extraOptionsButton", "dialog Send email");
            AppOnHost.Run("item list " + Row("Loftplade mangler"), "menu menu_send_mail");
            Assert.IsType<ixdaNix.Activities.SendMailActivity>(AppOnHost.Session.Activity);
            // The first, incomplete address is refused with a message dialog.
            AppOnHost.Run("type edittext_mailaddress bo@nordbyg", "click btn_send");
            Assert.Contains("message", AppOnHost.Run("show"));
            // Dismisses the message, enters a full address and a subject, and sends again.
            AppOnHost.Run("dialog OK", "type edittext_mailaddress bo@nordbyg.example", "type edittext_subject Mangelrapport", "click btn_send");
            Assert.Contains("The email has been sent.", AppOnHost.Run("show"));
            AppOnHost.Run("dialog OK");
            // The host's server writes sent mail to outbox.txt under $HOME/server. The checked
            // line holds the recipient, the subject and the report of task 107.
            var outbox = System.IO.File.ReadAllText(System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("HOME"), "server", "outbox.txt"));
            Assert.Contains("To: bo@nordbyg.example - Mangelrapport:  [task report 107]", outbox);
        }

        // The rules a new task rests on: its required text and assignee, and "save and new".
        [Fact]
        public void ANewDefectWithoutTextIsNotSaved()
        {
            NewDefect("Stueetage", "Trappe", "");
            AppOnHost.Run("click btnSave", "dialog Save on server");
            // "Mangel" is the label of the empty field, named in the refusal message.
            Assert.Contains("Mangel has not been filled out.", AppOnHost.Run("show"));
            AppOnHost.Run("dialog OK");
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            // No server task may carry the placement Trappe.
            Assert.DoesNotContain(AppOnHost.Server.Items("Tasks").Cast<JObject>(), t => (string)t["Name"] == "Trappe");
            // Back asks before leaving the unsaved form, and OK confirms it.
            AppOnHost.Run("back", "dialog OK");
        }

        [Fact]
        public void ATaskOfAFunctionWithAMandatoryAssigneeNeedsOne()
        {
            OpenProject("Boligblok Vest");
            AppOnHost.Run("item list " + Row("Opgaver"), "dialog Create");
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type editPlacement Opgang B", "click btnDone", "type create_task_text_one Afdæk trappen", "click btnSave", "dialog Save on server");
            // This function demands an assignee, so saving without one is refused.
            Assert.Contains("Please select a responsible.", AppOnHost.Run("show"));
            // Adds one assignee through the Users dialog and saves again, which returns to the
            // function list.
            AppOnHost.Run("dialog OK", "click speechbubble_btn", "dialog Users", "dialog Dorte Lund", "dialog OK", "click btnSave", "dialog Save on server");
            Assert.IsType<ixdaNix.Activities.AppFunctionActivity>(AppOnHost.Session.Activity);
            Assert.Equal(new[] { 4 }, ServerTask("Afdæk trappen")["UserIds"].Values<int>());
        }

        [Fact]
        public void SaveAndNewSavesTheTaskAndOpensAnEmptyOne()
        {
            NewDefect("Stueetage", "Aula", "Lampe mangler i aula");
            // "Save and new" sends the task and opens an empty create form.
            AppOnHost.Run("click btnSavenNew", "dialog Save on server");
            Assert.IsType<ixdaNix.Activities.CreateTaskActivity>(AppOnHost.Session.Activity);
            // The sent task belongs to the Stueetage list, TaskListId 1.
            Assert.Equal(1, (int)ServerTask("Lampe mangler i aula")["TaskListId"]);
            Assert.DoesNotContain("Lampe mangler", AppOnHost.Run("show"));
            // Leaving the empty form can show a confirmation dialog; OK is pressed only when one
            // is shown.
            if (AppOnHost.Run("back", "show").Contains("dialog AlertDialog"))
                AppOnHost.Run("dialog OK");
        }
    }
}
