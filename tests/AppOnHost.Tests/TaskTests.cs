using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    public class TaskTests
    {
        static JObject ServerTask(int id) => AppOnHost.Server.Find("Tasks", id);

        /// <summary>The index of the first row of list ID (as show prints it) that contains the text.</summary>
        static int Row(string text, string list = "list")
        {
            var shown = AppOnHost.Run("show");
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Goes back to a screen with the drawer (task screens have none) and logs in anew.</summary>
        static void LogIn()
        {
            for (int i = 0; i < 8 && AppOnHost.Session.Activity != null && !(AppOnHost.Session.Activity is ixdaNix.Activities.LoginActivity)
                && !(AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity) && !(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity); i++)
                AppOnHost.Run("back");
            AppOnHost.LogIn();
        }

        /// <summary>Logs in, opens project 1 (Skolen i Nordby), taps its function Mangler and picks the option.</summary>
        static void OpenDefects(string option)
        {
            LogIn();
            for (int i = 0; i < 3 && !(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity); i++)
                AppOnHost.Run("item list " + Row("Ny skole med"));
            AppOnHost.Run("item list " + Row("Mangler"), "dialog " + option);
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>Opens the task list's section (by status name) and returns its row of the task.</summary>
        static int OpenTaskRow(string status, string task)
        {
            AppOnHost.Run("item list " + Row(status + " |"));
            return Row(task);
        }

        [Fact]
        public void OwnDefectsAreListedByStatusAndALongPressDeletesOne()
        {
            OpenDefects("Show own");
            var shown = AppOnHost.Run("show");
            Assert.Contains("Afvist | 1", shown);
            Assert.Contains("Udbedret | 1", shown);
            Assert.DoesNotContain("Fuge mangler", AppOnHost.Run("item list " + Row("Oprettet |")));

            AppOnHost.Run("longclick list " + OpenTaskRow("Afvist", "Maling skallet af"), "dialog Delete", "dialog Yes");
            Assert.Null(ServerTask(110));
            Assert.DoesNotContain("Maling skallet af", AppOnHost.Run("show"));
        }

        [Fact]
        public void TakingAnUnassignedTaskWithADateMakesItTheUsers()
        {
            OpenDefects("Show all");
            AppOnHost.Run("longclick list " + OpenTaskRow("Oprettet", "Loftplade mangler"), "dialog Take task");
            Assert.IsType<ixdaNix.Activities.ChangeDateActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("click changeDate_txt_btn_from", "dialog OK", "click btnSave");
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
            Assert.Equal(new[] { 1 }, ServerTask(107)["UserIds"].Values<int>());
            Assert.Equal(System.DateTime.Today, (System.DateTime)ServerTask(107)["Deadline"]);
        }

        /// <summary>Opens a task of the list of all defects from its status section.</summary>
        static void OpenTask(string status, string task)
        {
            OpenDefects("Show all");
            AppOnHost.Run("item list " + OpenTaskRow(status, task));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void ATaskShowsItsFieldsAssigneesStatusAndHistoryEntries()
        {
            OpenTask("Udbedret", "Dør til redskabsrum");
            var shown = AppOnHost.Run("show");
            Assert.Contains("Skolen i Nordby / Skolen - Byggefelt B", shown);
            Assert.Contains("Users : Carl Nielsen", shown);
            Assert.Contains("txtPriority TextView \"Høj\"", shown);
            Assert.Contains("txtStatus TextView \"Udbedret\"", shown);

            Assert.Contains("Oprettet | Comment", AppOnHost.Run("item tablayout 1", "show"));
            AppOnHost.Run("item recyclerView " + Row("Hængsler justeret", "recyclerView"));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewHistoryActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Carl Nielsen - ", AppOnHost.Run("show"));
        }

        [Fact]
        public void ACommentSavedOnTheServerIsAddedToTheTaskHistory()
        {
            OpenTask("Udbedret", "Dør til redskabsrum");
            AppOnHost.Run("click btnAnswer", "dialog Comment", "type txt_comment Døren er tjekket igen", "click btn_save", "dialog Save on server");
            Assert.IsType<ixdaNix.Activities.Tasks.NewTaskListActivity>(AppOnHost.Session.Activity);
            var comment = AppOnHost.Server.Items("TaskComments").Last();
            Assert.Equal(102, (int)comment["TaskId"]);
            Assert.Equal("Døren er tjekket igen", (string)comment["Comment"]);
            Assert.Equal(42, (int)ServerTask(102)["StatusId"]);
        }

        /// <summary>Opens a task from the list of all tasks of a function in the drawer's global tasks.</summary>
        static void OpenGlobalTask(string function, string status, string task)
        {
            LogIn();
            var output = AppOnHost.Run("click drawer_global_tasks");
            Assert.True(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity, output);
            AppOnHost.Run("item list " + Row(function + " |"), "dialog Show all");
            AppOnHost.Run("item list " + OpenTaskRow(status, task));
            Assert.IsType<ixdaNix.Activities.Tasks.TaskViewActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void ADefinableStatusAsksForItsRequiredTextFieldAndCommentThenChangesOnTheServer()
        {
            OpenGlobalTask("Tilsyn", "I gang", "Fugtmåling i badeværelse");
            Assert.Contains("[0] \"Comment\"  [1] \"Ny\"  [2] \"Målt\"", AppOnHost.Run("click btnAnswer", "show"));
            AppOnHost.Run("dialog Målt");
            Assert.IsType<ixdaNix.Activities.Tasks.MissingTextFieldsActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type limitEditText 14", "click editButton");
            Assert.Equal("14", (string)ServerTask(106)["TaskTextFieldValues"].First(x => (int)x["TaskMultiFieldId"] == 801)["Value"]);
            Assert.IsType<ixdaNix.Activities.Tasks.TaskCommentActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type txt_comment Målt 14 %", "click btn_save", "dialog Save on server");
            Assert.Equal(83, (int)ServerTask(106)["StatusId"]);
            Assert.Equal(82, (int)ServerTask(106)["PreviousStatusId"]);
        }

        // The rules the status change rests on: the fixed workflow, a status's required comment, and the save mode.
        [Fact]
        public void AFixedWorkflowOffersApproveOrRejectForADoneTaskAndRejectingNeedsAComment()
        {
            OpenGlobalTask("Opgaver", "Udført", "Afløb i gården");
            Assert.Contains("[0] \"Comment\"  [1] \"Godkendt\"  [2] \"Afvist\"", AppOnHost.Run("click btnAnswer", "show"));
            AppOnHost.Run("dialog Afvist", "click btn_save");
            Assert.Contains("message", AppOnHost.Run("show"));
            AppOnHost.Run("dialog 0");
            Assert.IsType<ixdaNix.Activities.Tasks.TaskCommentActivity>(AppOnHost.Session.Activity);
            Assert.Equal(52, (int)ServerTask(109)["StatusId"]);
            AppOnHost.Run("back");
        }

        [Fact]
        public void AStatusChangeSavedLocallyStaysOnTheDeviceAndLeavesTheServerTask()
        {
            OpenGlobalTask("Opgaver", "Udført", "Afløb i gården");
            AppOnHost.Run("click btnAnswer", "dialog Godkendt", "type txt_comment Fint", "click btn_save", "dialog Save locally");
            Assert.Equal(52, (int)ServerTask(109)["StatusId"]);
            var local = (System.Collections.Generic.List<AppLibrary.Model.TaskComment>)AppLibrary.Database.TaskManager.Current.GetTaskComments(109).Data;
            Assert.Contains(local, x => x.StatusId == 53 && x.Comment == "Fint");
        }
    }
}