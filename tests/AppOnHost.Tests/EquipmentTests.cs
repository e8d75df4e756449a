using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    public class EquipmentTests
    {
        /// <summary>The equipment screens' action list (its id name clashes with RecyclerView in the host's case-blind names).</summary>
        static readonly string Actions = "#" + ixdaNix.Resource.Id.recyclerView;

        static JObject ServerItem(string list, int id) => AppOnHost.Server.Find(list, id);

        static int Row(string text, string list = "list")
        {
            var shown = AppOnHost.Run("show");
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Goes back to a screen with the drawer and logs in anew.</summary>
        static void LogIn()
        {
            for (int i = 0; i < 10 && AppOnHost.Session.Activity != null && !(AppOnHost.Session.Activity is ixdaNix.Activities.LoginActivity)
                && !(AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity) && !(AppOnHost.Session.Activity is ixdaNix.Activities.AppFunctionActivity); i++)
                AppOnHost.Run("back");
            AppOnHost.LogIn();
        }

        /// <summary>Opens the task of the function (all tasks, own) from the drawer.</summary>
        static void OpenInspectionTask(string function, string task)
        {
            LogIn();
            AppOnHost.Run("click drawer_global_tasks");
            AppOnHost.Run("item list " + Row(function + " |"), "dialog Show own");
            AppOnHost.Run("item list " + Row("Planlagt |"));
            AppOnHost.Run("item list " + Row(task));
        }

        [Fact]
        public void AnInspectionTaskSkipsOneItemWithARemarkDeletesAnotherAndIsCompleted()
        {
            OpenInspectionTask("Eftersyn", "Eftersyn af stilladser");
            Assert.IsType<ixdaNix.Activities.InspectionListActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Rullestillads 2 | Bo Madsen | Hjul slidt", AppOnHost.Run("menu menu_info", "show"));
            AppOnHost.Run("back");

            AppOnHost.Run("item list " + Row("Rullestillads 1"));
            AppOnHost.Run("item " + Actions + " " + Row("Skip inspection", Actions));
            AppOnHost.Run("type txtRemark Udlånt til nabo", "click btnSave", "dialog Save on server");
            Assert.Contains(AppOnHost.Server.Items("TaskEquipmentResponses"), r => (int)r["TaskId"] == 201 && (int)r["EquipmentId"] == 21 && (string)r["Note"] == "Udlånt til nabo");
            AppOnHost.Run("item list " + Row("Rullestillads 1"));
            Assert.Contains("Udlånt til nabo", AppOnHost.Run("item " + Actions + " " + Row("See history", Actions), "show"));
            AppOnHost.Run("back");

            AppOnHost.Run("item " + Actions + " " + Row("Delete", Actions), "type txtComment Kasseret", "click btnDelete");
            Assert.Equal("Kasseret", (string)ServerItem("Equipment", 21)["DeletedComment"]);
            Assert.DoesNotContain("Rullestillads 1", AppOnHost.Run("show"));

            AppOnHost.Run("menu menu_save_checkmark");
            Assert.Equal(62, (int)ServerItem("Tasks", 201)["StatusId"]);
        }

        static void WaitFor(System.Func<bool> done)
        {
            for (int i = 0; i < 50 && !done(); i++) AppOnHost.Run("wait 0.2");
            Assert.True(done());
        }

        [Fact]
        public void AnItemOfAnInspectionModuleTaskIsInspectedLocallyThenEditedAndSentAndItsReportOpened()
        {
            OpenInspectionTask("Materieleftersyn", "Årligt eftersyn");
            Assert.IsType<ixdaNix.Activities.EquipmentInspectionListActivity>(AppOnHost.Session.Activity);
            int headers = AppOnHost.Server.Items("SchemeResponseHeaders").Count();

            AppOnHost.Run("item list " + Row("ST-1002"));
            AppOnHost.Run("item " + Actions + " " + Row("Start inspection", Actions));
            Assert.IsType<ixdaNix.Activities.CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("click \"1. Er materiellet i orden?\"", "click btn_answer_picker", "dialog OK", "click btn_save", "click \"Save response\"");
            AppOnHost.Run("type txtRemark Alt i orden", "click btnSave", "dialog \"Save locally\"");
            Assert.Equal(headers, AppOnHost.Server.Items("SchemeResponseHeaders").Count());

            AppOnHost.Run("item list " + Row("ST-1002"));
            AppOnHost.Run("item " + Actions + " " + Row("Edit inspection", Actions));
            Assert.Contains("All questions have been answered.", AppOnHost.Run("show"));
            AppOnHost.Run("click \"Save response\"", "click btnSave", "dialog \"Save on server\"");
            var header = AppOnHost.Server.Items("SchemeResponseHeaders").Last();
            Assert.Equal(901, (int)header["SchemeId"]);
            Assert.Contains(AppOnHost.Server.Items("TaskEquipmentResponses"), r => (int)r["TaskId"] == 202 && (int)r["EquipmentId"] == 2 && (int)r["SchemeResponseHeaderId"] == (int)header["Id"]);
            Assert.Equal(System.DateTime.Today, ((System.DateTime)ServerItem("EquipmentInspections", 2)["LastInspected"]).Date);

            int started = Android.App.Activity.Started.Count;
            AppOnHost.Run("item list " + Row("ST-1002"));
            AppOnHost.Run("item " + Actions + " " + Row("See history", Actions));
            AppOnHost.Run("item " + Actions + " " + Row("Alt i orden", Actions));
            WaitFor(() => Android.App.Activity.Started.Count > started && Android.App.Activity.Started.Last().ComponentType == null);
            Assert.StartsWith("%PDF", System.IO.File.ReadAllText(Android.App.Activity.Started.Last().Data.Path));
            AppOnHost.Run("back");

            AppOnHost.Run("menu menu_save_checkmark");
            Assert.Equal(72, (int)ServerItem("Tasks", 202)["StatusId"]);
        }

        [Fact]
        public void StoragesAreBrowsedAndSearchedAndABarcodeOpensTheItem()
        {
            LogIn();
            AppOnHost.Run("click drawer_equipment_administration");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationListActivity>(AppOnHost.Session.Activity);
            var shown = AppOnHost.Run("item list " + Row("Hovedlager"), "show");
            Assert.Contains("ST-1001", shown);
            Assert.Contains("Værksted (1)", shown);
            Assert.DoesNotContain("Hovedlager", AppOnHost.Run("type searchBar bosch", "show"));
            Assert.Contains("Havnehuset (2)", AppOnHost.Run("type searchBar", "item equipment_administration_list_tab 1", "show"));

            AppOnHost.Run("click scanButton", "scan EL-2001");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationViewingActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Bosch", AppOnHost.Run("show"));
            AppOnHost.Run("back");

            AppOnHost.Run("click nfcButton", "scan EL-2002");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationViewingActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Makita", AppOnHost.Run("show"));
            AppOnHost.Run("back");
        }

        [Fact]
        public void UniqueFieldValuesDueInspectionsAndDeletionNeedTheirRules()
        {
            LogIn();
            var service = AppLibrary.EquipmentService.Current;
            Assert.False(System.Threading.Tasks.Task.Run(() => service.ValueIsUnique(1, "ST-1001")).Result);
            Assert.True(System.Threading.Tasks.Task.Run(() => service.ValueIsUnique(1, "ST-9999")).Result);
            Assert.True(System.Threading.Tasks.Task.Run(() => service.ValueIsUnique(1, "ST-1001", true, "ST-1001")).Result);
            Assert.False(System.Threading.Tasks.Task.Run(() => service.DeleteEquipment(22, "")).Result.Success);

            AppLibrary.Helpers.NewArchitecture.EquipmentAdministrationHelper.CurrentSettings = new AppLibrary.Model.EquipmentAdministrationSettings { InspectionDaysBeforeHighlight = 30 };
            AppLibrary.Model.EquipmentMinimal Item(int monthsAgo) => new AppLibrary.Model.EquipmentMinimal { EquipmentInspections = new System.Collections.Generic.List<AppLibrary.Model.EquipmentInspection>
                { new AppLibrary.Model.EquipmentInspection { LastInspected = System.DateTime.Now.AddMonths(-monthsAgo).AddDays(1), InspectionFrequency = 12 } } };
            var overdue = Item(13); var close = Item(12); var fine = Item(2);
            foreach (var e in new[] { overdue, close, fine }) AppLibrary.Helpers.NewArchitecture.EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(e);
            Assert.True(overdue.InspectionIsOverdue);
            Assert.True(close.InspectionIsClose && !close.InspectionIsOverdue);
            Assert.False(fine.InspectionIsClose || fine.InspectionIsOverdue);
        }
    }
}
