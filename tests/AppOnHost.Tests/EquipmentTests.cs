/*
 * Tests the equipment screens end to end and checks each step against the in-process server's
 * data. This covers inspection tasks, storages, creating and editing items, their documents, moves
 * with a status and equipment questions in schemes. Most tests start with LogIn, which backs out
 * of what an earlier test left open and logs in again only when needed. Helpers chain the
 * navigation: OpenInspectionTask and OpenProjectScheme walk drawer and list rows, NewLadder and
 * NewScaffold start a new item, and AnswerScheme answers the one-question scheme used throughout.
 * Server records are found by seed ids or as the last item in a list, so the tests expect new
 * records to be appended.
 */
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

        /// <summary>
        /// Returns the server's own record, so asserts see what the app has already sent.
        /// </summary>
        static JObject ServerItem(string list, int id) => AppOnHost.Server.Find(list, id);

        static int Row(string text, string list = "list")
        {
            var shown = AppOnHost.Run("show");
            // Searches the whole show output for the first "[n] text" line containing the
            // argument, so rows of the action list are found the same way as rows of the main
            // list.
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Goes back to a screen with the drawer (leaving what a failed test left open), logging in as anna when needed.</summary>
        static void LogIn()
        {
            // Backs out at most ten times, closing any dialog with its first button, until the
            // login screen or project list shows or no activity is open.
            for (int i = 0; i < 10 && AppOnHost.Session.Activity != null && !(AppOnHost.Session.Activity is ixdaNix.Activities.LoginActivity)
                && !(AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity); i++)
                AppOnHost.Run("back", "dialog 0");
            // Keeps the session when it is already on the project list as the default user.
            // Otherwise it restarts and logs in, so no test depends on who an earlier one left
            // logged in.
            if (!(AppOnHost.Session.Activity is ixdaNix.Activities.ProjectActivity) || AppLibrary.LoginHelper.Current.User?.Username != "anna")
                AppOnHost.LogIn();
        }

        /// <summary>Opens the task of the function (all tasks, own) from the drawer.</summary>
        static void OpenInspectionTask(string function, string task)
        {
            LogIn();
            AppOnHost.Run("click drawer_global_tasks");
            // The trailing " |" picks the function's own row over other rows containing its name.
            // "Show own" limits the list to the user's tasks.
            AppOnHost.Run("item list " + Row(function + " |"), "dialog Show own");
            // Opens the planned group first, then the task inside it.
            AppOnHost.Run("item list " + Row("Planlagt |"));
            AppOnHost.Run("item list " + Row(task));
        }

        [Fact]
        public void AnInspectionTaskSkipsOneItemWithARemarkDeletesAnotherAndIsCompleted()
        {
            OpenInspectionTask("Eftersyn", "Eftersyn af stilladser");
            Assert.IsType<ixdaNix.Activities.InspectionListActivity>(AppOnHost.Session.Activity);
            // The info menu lists each item with who noted what on it and when it was last seen.
            Assert.Contains("Rullestillads 2 | Bo Madsen | Hjul slidt", AppOnHost.Run("menu menu_info", "show"));
            AppOnHost.Run("back");

            AppOnHost.Run("item list " + Row("Rullestillads 1"));
            // An item's actions open as a separate list, addressed through Actions and found by
            // row text like any list.
            AppOnHost.Run("item " + Actions + " " + Row("Skip inspection", Actions));
            // Skipping takes a remark. Saving on the server stores it as the task's response for
            // that item.
            AppOnHost.Run("type txtRemark Udlånt til nabo", "click btnSave", "dialog Save on server");
            Assert.Contains(AppOnHost.Server.Items("TaskEquipmentResponses"), r => (int)r["TaskId"] == 201 && (int)r["EquipmentId"] == 21 && (string)r["Note"] == "Udlånt til nabo");
            AppOnHost.Run("item list " + Row("Rullestillads 1"));
            Assert.Contains("Udlånt til nabo", AppOnHost.Run("item " + Actions + " " + Row("See history", Actions), "show"));
            AppOnHost.Run("back");

            // Deleting with a comment stores the comment on the server item and removes the item
            // from the task's list.
            AppOnHost.Run("item " + Actions + " " + Row("Delete", Actions), "type txtComment Kasseret", "click btnDelete");
            Assert.Equal("Kasseret", (string)ServerItem("Equipment", 21)["DeletedComment"]);
            Assert.DoesNotContain("Rullestillads 1", AppOnHost.Run("show"));

            AppOnHost.Run("item list " + Row("Rullestillads 2"));
            AppOnHost.Run("item " + Actions + " " + Row("Start inspection", Actions));
            AnswerScheme();
            AppOnHost.Run("type txtRemark Hjul skiftet", "click btnSave", "dialog \"Save on server\"");
            // Answering creates a new response header on the server. The item's task response must
            // point to the newest one.
            int header = (int)AppOnHost.Server.Items("SchemeResponseHeaders").Last()["Id"];
            Assert.Contains(AppOnHost.Server.Items("TaskEquipmentResponses"), r => (int)r["TaskId"] == 201 && (int)r["EquipmentId"] == 22 && (int)r["SchemeResponseHeaderId"] == header);

            AppOnHost.Run("menu menu_save_checkmark");
            // Completing the task changes its status on the server. The view model then no longer
            // carries the task's project.
            Assert.Equal(62, (int)ServerItem("Tasks", 201)["StatusId"]);
            // Done with the task, what follows (a documentation) no longer takes its project.
            Assert.Equal(0, AppLibrary.ViewModels.NewDesign.TaskViewModel.Current.ProjectId);
        }

        [Fact]
        public void AnItemOfAnInspectionModuleTaskIsInspectedLocallyThenEditedAndSentAndItsReportOpenedAndANewItemJoinsTheTask()
        {
            OpenInspectionTask("Materieleftersyn", "Årligt eftersyn");
            Assert.IsType<ixdaNix.Activities.EquipmentInspectionListActivity>(AppOnHost.Session.Activity);
            // Counted before, so saving locally can be shown to send no header.
            int headers = AppOnHost.Server.Items("SchemeResponseHeaders").Count();

            AppOnHost.Run("item list " + Row("ST-1002"));
            AppOnHost.Run("item " + Actions + " " + Row("Start inspection", Actions));
            Assert.IsType<ixdaNix.Activities.CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            // Answers the single question and saves the response, then keeps the inspection on the
            // device only.
            AppOnHost.Run("click \"1. Er materiellet i orden?\"", "click btn_answer_picker", "dialog OK", "click btn_save", "click \"Save response\"");
            AppOnHost.Run("type txtRemark Alt i orden", "click btnSave", "dialog \"Save locally\"");
            Assert.Equal(headers, AppOnHost.Server.Items("SchemeResponseHeaders").Count());

            AppOnHost.Run("item list " + Row("ST-1002"));
            AppOnHost.Run("item " + Actions + " " + Row("Edit inspection", Actions));
            // Editing reopens the locally kept answers, so every question already shows as
            // answered.
            Assert.Contains("All questions have been answered.", AppOnHost.Run("show"));
            AppOnHost.Run("click \"Save response\"", "type txtRemark Alt i orden", "click btnSave", "dialog \"Save on server\"");
            var header = AppOnHost.Server.Items("SchemeResponseHeaders").Last();
            Assert.Equal(901, (int)header["SchemeId"]);
            Assert.Contains(AppOnHost.Server.Items("TaskEquipmentResponses"), r => (int)r["TaskId"] == 202 && (int)r["EquipmentId"] == 2 && (int)r["SchemeResponseHeaderId"] == (int)header["Id"]);
            // Sending the inspection also sets the item's last inspection date to today.
            Assert.Equal(System.DateTime.Today, ((System.DateTime)ServerItem("EquipmentInspections", 2)["LastInspected"]).Date);

            // Remembers how many intents were started, so the wait below only sees new ones.
            int started = Android.App.Activity.Started.Count;
            AppOnHost.Run("item list " + Row("ST-1002"));
            AppOnHost.Run("item " + Actions + " " + Row("See history", Actions));
            AppOnHost.Run("item " + Actions + " 0");
            // The report opens through a started intent with no component type. The file at its
            // data path must start like a PDF.
            AppOnHost.WaitFor(() => Android.App.Activity.Started.Count > started && Android.App.Activity.Started.Last().ComponentType == null);
            Assert.StartsWith("%PDF", System.IO.File.ReadAllText(Android.App.Activity.Started.Last().Data.Path));
            AppOnHost.Run("back");

            // A type without an inspection scheme: the user picks one in the scheme chooser, whose folders open.
            AppOnHost.Run("menu menu_add");
            // Picks a type in a dialog. This type has no inspection scheme of its own, so one is
            // chosen below.
            AppOnHost.Run("item list " + Row("Type |"), "dialog El-værktøj");
            // The field editor's text box has no name, hence the empty quoted target.
            AppOnHost.Run("item list " + Row("Serienummer"), "type \"\" EL-3002", "dialog Save");
            // Confirms both date dialogs for the last inspection, then opens the scheme chooser,
            // where the Tag folder opens to show its schemes.
            AppOnHost.Run("item list " + Row("Last inspected"), "dialog OK", "dialog OK", "item list " + Row("Inspection scheme"));
            Assert.Contains("Tagkontrol", AppOnHost.Run("item list " + Row("Tag"), "show"));
            AppOnHost.Run("back");
            // Picks a scheme from the chooser and saves the item. The server's inspection record
            // for the new item must carry that scheme's id.
            AppOnHost.Run("item list " + Row("Eftersyn af materiel"), "click btn_save");
            Assert.Contains("El-værktøj | Serienummer | EL-3002", AppOnHost.Run("show"));
            var item = AppOnHost.Server.Items("Equipment").Last();
            Assert.Equal(901, (int)AppOnHost.Server.Items("EquipmentInspections").Single(i => (int)i["EquipmentId"] == (int)item["Id"])["InspectionSchemeId"]);

            AppOnHost.Run("menu menu_save_checkmark");
            // Completing this task sets its own status on the server.
            Assert.Equal(72, (int)ServerItem("Tasks", 202)["StatusId"]);
        }

        [Fact]
        public void StoragesAreBrowsedAndSearchedAndABarcodeOpensTheItem()
        {
            LogIn();
            AppOnHost.Run("click drawer_equipment_administration");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationListActivity>(AppOnHost.Session.Activity);
            // Opening the main storage lists its items and its sub-storages, each with its item
            // count in parentheses.
            var shown = AppOnHost.Run("item list " + Row("Hovedlager"), "show");
            Assert.Contains("ST-1001", shown);
            Assert.Contains("Værksted (1)", shown);
            // A search hides the storages without a match, here including the main storage.
            Assert.DoesNotContain("Hovedlager", AppOnHost.Run("type searchBar bosch", "show"));
            // Typing nothing clears the search before the second tab is opened.
            Assert.Contains("Havnehuset (2)", AppOnHost.Run("type searchBar", "item equipment_administration_list_tab 1", "show"));

            // A scanned serial number opens that item's view directly.
            AppOnHost.Run("click scanButton", "scan EL-2001");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationViewingActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Bosch", AppOnHost.Run("show"));
            AppOnHost.Run("back");

            // The NFC button accepts the same scan command and opens the matching item.
            AppOnHost.Run("click nfcButton", "scan EL-2002");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationViewingActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Makita", AppOnHost.Run("show"));
            AppOnHost.Run("back");
        }

        /// <summary>
        /// Answers the one-question scheme used throughout: opens the question, confirms an answer
        /// with OK, saves it and then saves the whole response.
        /// </summary>
        static void AnswerScheme() => AppOnHost.Run("click \"1. Er materiellet i orden?\"", "click btn_answer_picker", "dialog OK", "click btn_save", "click \"Save response\"");

        [Fact]
        public void AnItemsPendingSchemeAndDueInspectionAreAnsweredAndItsStatusChanged()
        {
            LogIn();
            // The item has a scheme response pending on a log entry. Answering it links the new
            // header to that entry and clears the pending id to 0.
            AppOnHost.Run("click drawer_equipment_administration", "click scanButton", "scan EL-2001", "click pendingResponseText");
            AnswerScheme();
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationViewingActivity>(AppOnHost.Session.Activity);
            var header = AppOnHost.Server.Items("SchemeResponseHeaders").Last();
            Assert.Equal(901, (int)header["SchemeId"]);
            Assert.Equal(3, (int)header["EquipmentLogEntryId"]);
            Assert.Equal(0, (int)ServerItem("Equipment", 3)["MissingSchemeResponseOnLogEntryId"]);
            // The log tab lists the delivery entry that the response belonged to.
            Assert.Contains("[0] Boremaskine has been delivered", AppOnHost.Run("item tabLayout 1", "item layout_tabs 2", "show"));

            // The first menu item changes the status. Choosing Klar sets it on the server.
            AppOnHost.Run("menu #0", "dialog Klar");
            Assert.Equal(1, (int)ServerItem("Equipment", 3)["StatusId"]);

            // A due inspection opens from its notice on the item view.
            AppOnHost.Run("back", "click scanButton", "scan ST-1001", "click pendingInspectionText");
            AnswerScheme();
            AppOnHost.Run("click btnSave", "dialog \"Save on server\"");
            // Sending the inspection sets today's date and adds a log entry for the item.
            Assert.Equal(System.DateTime.Today, ((System.DateTime)ServerItem("EquipmentInspections", 1)["LastInspected"]).Date);
            Assert.Contains(AppOnHost.Server.Items("EquipmentLogEntries"), l => (int)l["EquipmentId"] == 1 && (int)l["Type"] == 7);
            int started = Android.App.Activity.Started.Count;
            AppOnHost.Run("item tabLayout 1");
            AppOnHost.Run("item list " + Row("Stige 3 m has been inspected"));
            // Opening the inspection's log entry starts the report intent.
            AppOnHost.WaitFor(() => Android.App.Activity.Started.Count > started && Android.App.Activity.Started.Last().ComponentType == null);
            AppOnHost.Run("back");

            // The pending scheme's function is let go: a documentation in Skolen i Nordby offers its map again.
            DocumentationTests.CreateDocumentation();
            DocumentationTests.Folder("Generelt");
            // The documentation must still offer its map after the pending scheme was answered.
            AppOnHost.Run("click containerMap");
            Assert.Contains("url \"https://maps.example/", AppOnHost.Run("show"));
            AppOnHost.Run("back", "back");
        }

        /// <summary>Starts a new ladder in Reol A of Hovedlager from the equipment list.</summary>
        static void NewLadder()
        {
            LogIn();
            // The options button reveals the create button.
            AppOnHost.Run("click drawer_equipment_administration", "click equipment_administration_list_button_bar_options_button", "click equipment_administration_list_button_bar_create_button");
            // Stiger sets the type. The location is then picked in two steps, storage first and
            // shelf second.
            AppOnHost.Run("item list " + Row("Type |"), "dialog Stiger");
            AppOnHost.Run("item list " + Row("Current location"));
            AppOnHost.Run("item " + Actions + " " + Row("Hovedlager", Actions));
            AppOnHost.Run("item " + Actions + " " + Row("Reol A", Actions));
        }

        /// <summary>Creates a Stilladser item (its type gives the default inspection scheme) with the serial number and a last
        /// inspection, and returns its id on the server.</summary>
        static int NewScaffold(string number)
        {
            NewLadder();
            // Switches the type to Stilladser after NewLadder and keeps the location. This type's
            // serial field is Stelnummer.
            AppOnHost.Run("item list " + Row("Type |"), "dialog Stilladser");
            AppOnHost.Run("item list " + Row("Stelnummer"), "type \"\" " + number, "dialog Save");
            AppOnHost.Run("item list " + Row("Last inspected"), "dialog OK", "dialog OK", "click btn_save");
            // The new item is taken as the last one in the server's list.
            return (int)AppOnHost.Server.Items("Equipment").Last()["Id"];
        }

        [Fact]
        public void EquipmentIsCreatedWithAUniqueSerialNumberAndAMainStorageIsCreated()
        {
            NewLadder();
            // A serial number another item already uses gives an in-use message, and dialog 0
            // dismisses it.
            AppOnHost.Run("item list " + Row("Serienummer"), "type \"\" ST-1001", "dialog Save", "click btn_save");
            Assert.Contains("ST-1001' er allerede i brug", AppOnHost.Run("show"));
            AppOnHost.Run("dialog 0");
            // A free number saves the item and returns to the equipment list. The asserts check
            // the item's storage id and that the typed value is among its field values.
            AppOnHost.Run("item list " + Row("Serienummer"), "type \"\" ST-3003", "dialog Save", "click btn_save");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationListActivity>(AppOnHost.Session.Activity);
            var item = AppOnHost.Server.Items("Equipment").Last();
            Assert.Equal(2, (int)item["StorageId"]);
            Assert.Contains(item["FieldValues"], v => (string)v["Value"] == "ST-3003");

            // The options bar also creates storages. The name and the status rows tapped set the
            // new storage, which the server marks as a main storage.
            AppOnHost.Run("click equipment_administration_list_button_bar_options_button", "click equipment_administration_list_button_bar_create_storage_button");
            AppOnHost.Run("type edit_text_name Container 7", "item list " + Row("Klar"));
            AppOnHost.Run("item list " + Row("Til reparation"), "click btn_save");
            var storage = AppOnHost.Server.Items("EquipmentStorages").Last();
            Assert.Equal("Container 7", (string)storage["Name"]);
            Assert.True((bool)storage["IsMain"]);
            Assert.Equal(new[] { 2 }, storage["StatusIds"].Values<int>());
            Assert.Contains("Container 7", AppOnHost.Run("show"));
        }

        [Fact]
        public void ManualsAndReceiptsAreAddedAndRemovedAVideoIsWatchedAndTheItemIsDeleted()
        {
            NewLadder();
            AppOnHost.Run("item list " + Row("Serienummer"), "type \"\" ST-3004", "dialog Save");
            // A YouTube link becomes a manual under the typed name.
            AppOnHost.Run("item list " + Row("Manuals"), "dialog \"Add YouTube link\"", "type Name Opstilling", "type Link https://www.youtube.com/watch?v=opstilling.mp4", "dialog Save");
            // A library document is added as a manual by picking it in the action list.
            AppOnHost.Run("item list " + Row("Manuals"), "dialog \"Select from documents\"");
            AppOnHost.Run("item " + Actions + " " + Row("Sikkerhedsregler", Actions));
            // A receipt photo goes through the camera screen, and the server stores the camera's
            // fixed picture.
            AppOnHost.Run("item list " + Row("Receipts"), "dialog \"Add photo\"", "dialog \"Take photo\"", "click btn_take_picture", "click btn_save");
            int id = (int)AppOnHost.Server.Items("Equipment").Last()["Id"];
            // Reads the server again on each call, so every assert sees the item's current
            // documents.
            System.Collections.Generic.List<JObject> Docs() => AppOnHost.Server.Items("EquipmentDocuments").Where(d => (int)d["EquipmentId"] == id).ToList();
            // Ordinal sorting keeps the expected order independent of culture.
            Assert.Equal(new[] { "Opstilling", "Sikkerhedsregler.pdf", "photo.jpg" }, Docs().Select(d => (string)d["Filename"]).OrderBy(x => x, System.StringComparer.Ordinal));
            var photo = Docs().Single(d => (string)d["Filename"] == "photo.jpg");
            Assert.Equal(1, (int)photo["Type"]);
            // The stored file under equipment/ is named after the document's Uid and must hold
            // exactly the camera's bytes.
            Assert.Equal(Com.Google.Android.Cameraview.CameraView.Picture, System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppOnHost.Server.DataDir, "equipment", (string)photo["Uid"] + ".jpg")));

            // The item view: a receipt photo is added, the video watched, the library manual removed and added again.
            AppOnHost.Run("click scanButton", "scan ST-3004");
            // Adds a second receipt photo from the item view, so two photo documents of type 1
            // exist.
            AppOnHost.Run("item receiptsList " + Row("Add"), "dialog \"Add photo\"", "dialog \"Take photo\"", "click btn_take_picture");
            Assert.Equal(2, Docs().Count(d => (int)d["Type"] == 1));
            AppOnHost.Run("item manualsList " + Row("Opstilling"));
            // The watch link opens in its embed form.
            Assert.Contains("url \"https://www.youtube.com/embed/opstilling.mp4\"", AppOnHost.Run("show"));
            AppOnHost.Run("back");
            // A long click on a manual offers delete, which removes it on the server right away.
            AppOnHost.Run("longclick manualsList " + Row("Sikkerhedsregler"), "dialog Delete");
            Assert.DoesNotContain(Docs(), d => (string)d["Filename"] == "Sikkerhedsregler.pdf");
            AppOnHost.Run("item manualsList " + Row("Add"), "dialog \"Select from documents\"");
            AppOnHost.Run("item " + Actions + " " + Row("Sikkerhedsregler", Actions));
            Assert.Contains(Docs(), d => (string)d["Filename"] == "Sikkerhedsregler.pdf");
            // Menu #1 opens the edit screen. A manual deleted in its list there is gone on the
            // server once the item is saved.
            AppOnHost.Run("menu #1");
            AppOnHost.Run("item list " + Row("Sikkerhedsregler"), "dialog Delete", "click btn_save");
            Assert.DoesNotContain(Docs(), d => (string)d["Filename"] == "Sikkerhedsregler.pdf");
            // Menu #2 deletes the item. The server keeps it with a Deleted stamp.
            AppOnHost.Run("menu #2", "dialog Delete");
            Assert.NotNull(ServerItem("Equipment", id)["Deleted"]);
        }

        [Fact]
        public void ADeletedItemAndItsInspectionStayGoneAfterAReload()
        {
            int id = NewScaffold("RS-10");
            // Deleting the item also stamps its inspection as deleted.
            AppOnHost.Run("click scanButton", "scan RS-10", "menu #2", "dialog Delete");
            Assert.NotNull((System.DateTime?)AppOnHost.Server.Items("EquipmentInspections").Single(i => (int)i["EquipmentId"] == id)["Deleted"]);

            // After a reload, a search no longer shows the item, and a scan of its number leaves
            // the list screen open instead of opening the item.
            AppOnHost.Run("menu mainMenuReload");
            Assert.DoesNotContain("Reol A (", AppOnHost.Run("type searchBar RS-10", "show"));
            AppOnHost.Run("type searchBar", "click scanButton", "scan RS-10");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationListActivity>(AppOnHost.Session.Activity);
        }

        [Fact]
        public void ANewItemWithItsTypesSchemeKeepsOneInspectionWhenEditedAfterANewStart()
        {
            int id = NewScaffold("RS-60");
            // The restart makes the edit start from a new app launch rather than from the state
            // the creation left. The edit screen must show one scheme row, and saving must not add
            // a second inspection.
            AppOnHost.Run("restart", "click drawer_equipment_administration", "click scanButton", "scan RS-60", "menu #1");
            Assert.Single(Regex.Matches(AppOnHost.Run("show"), "Inspection scheme"));
            AppOnHost.Run("item list " + Row("Price"), "type \"\" 500", "dialog Save", "click btn_save");
            Assert.Equal(500, (int)ServerItem("Equipment", id)["Price"]);
            Assert.Single(AppOnHost.Server.Items("EquipmentInspections"), i => (int)i["EquipmentId"] == id);
            AppOnHost.Run("back");
        }

        [Fact]
        public void ANewItemWithItsTypesSchemeKeepsOneInspectionWhenEditedInTheSameSession()
        {
            // The same checks without a restart: the item is edited right after creation, then
            // reopened to see the scheme row once.
            int id = NewScaffold("RS-73");
            AppOnHost.Run("click scanButton", "scan RS-73", "menu #1");
            AppOnHost.Run("item list " + Row("Price"), "type \"\" 800", "dialog Save", "click btn_save");
            Assert.Single(AppOnHost.Server.Items("EquipmentInspections"), i => (int)i["EquipmentId"] == id);
            Assert.Single(Regex.Matches(AppOnHost.Run("menu #1", "show"), "Inspection scheme"));
            AppOnHost.Run("back", "back");
        }

        /// <summary>Opens a scheme of the function Arbejdsmiljø of Skolen i Nordby.</summary>
        static void OpenProjectScheme(string scheme)
        {
            LogIn();
            AppOnHost.Run("click drawer_projects");
            // Backs out at most five times until the top level shows, recognised by a row for
            // Boligbyggeri.
            for (int i = 0; i < 5 && !AppOnHost.Run("show").Contains("] Boligbyggeri"); i++)
                AppOnHost.Run("back");
            // The text is looked up once in each of two levels whose rows both contain it.
            AppOnHost.Run("item list " + Row("Ny skole med"));
            AppOnHost.Run("item list " + Row("Ny skole med"));
            AppOnHost.Run("item list " + Row("Arbejdsmiljø"));
            // Skip moves past the screen the scheme opens with.
            AppOnHost.Run("item list " + Row(scheme), "click Skip");
        }

        [Fact]
        public void AnEquipmentRegistrationQuestionCreatesTheItem()
        {
            OpenProjectScheme("Materielregistrering");
            // The registration question's picker offers item types, and picking one opens the
            // create screen.
            AppOnHost.Run("click \"1. Registrer materiel\"", "click btn_answer_picker", "dialog Rullestillads");
            Assert.IsType<ixdaNix.Activities.CreateEquipmentActivity>(AppOnHost.Session.Activity);
            // The first field gets the serial number. The two saves close the field and the new
            // item, then the response is saved and sent.
            AppOnHost.Run("item list 0", "type \"\" RS-03", "dialog Save", "click btn_save", "click btn_save", "click \"Save response\"", "dialog \"Save on server\"");

            var item = AppOnHost.Server.Items("Equipment").Last();
            Assert.Equal(1, (int)item["ProductId"]);
            Assert.Contains(item["FieldValues"], v => (string)v["Value"] == "RS-03");
            var header = AppOnHost.Server.Items("SchemeResponseHeaders").Last();
            Assert.Equal(902, (int)header["SchemeId"]);
            // The answer holds the created item's id as text.
            Assert.Equal((string)item["Id"], (string)header["Questions"][0]["Value"]);
            AppOnHost.Run("back");
        }

        [Fact]
        public void AChooseEquipmentQuestionPicksAnItemFromTheProjectsEquipmentLists()
        {
            OpenProjectScheme("Stilladskontrol");
            AppOnHost.Run("click \"1. Vælg stillads\"", "click btn_answer_picker");
            Assert.IsType<ixdaNix.Activities.EquipmentChooserActivity>(AppOnHost.Session.Activity);
            // The chooser lists the project's equipment lists. Picking a list and then an item
            // shows the item's name as the answer and stores its id on the server.
            Assert.Contains("] Lifte", AppOnHost.Run("show"));
            AppOnHost.Run("item recyclerViewBase " + Row("Stilladser"));
            AppOnHost.Run("item recyclerViewBase " + Row("Rullestillads 2"));
            Assert.Contains("btn_answer_picker TextView \"Rullestillads 2\"", AppOnHost.Run("show"));
            AppOnHost.Run("click btn_save", "click \"Save response\"", "dialog \"Save on server\"");
            var header = AppOnHost.Server.Items("SchemeResponseHeaders").Last();
            Assert.Equal(903, (int)header["SchemeId"]);
            Assert.Equal("22", (string)header["Questions"][0]["Value"]);
        }

        [Fact]
        public void ScannedEquipmentIsMovedToAStorageWithAStatusAndItsReturnSchemeIsAnswered()
        {
            LogIn();
            AppOnHost.Run("click drawer_equipment_administration", "click equipment_administration_list_move_button");
            // Choosing a storage and then a status opens the scan screen for the items to move.
            AppOnHost.Run("item recyclerView " + Row("Container 1"), "dialog \"Til reparation\"");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationScanActivity>(AppOnHost.Session.Activity);
            // A scanned item can be removed again before confirming, which leaves the list empty.
            Assert.Contains("(empty list)", AppOnHost.Run("scan EL-2002", "click scannedequipment_button_remove", "show"));
            // Confirming moves the scanned item, and the screen shows the chosen status.
            Assert.Contains("(Status: 'Til reparation')", AppOnHost.Run("scan EL-2004", "click theBUTTON", "show"));
            Assert.Equal(1, (int)ServerItem("Equipment", 6)["StorageId"]);
            AppOnHost.Run("dialog 0", "back");

            // The NFC menu picks the target storage by scanning its tag instead of tapping a row.
            AppOnHost.Run("click equipment_administration_list_move_button", "menu nfc_menu", "scan LAGER-4", "dialog \"Til reparation\"");
            // Two items move together. Answer then opens the list of items whose scheme responses
            // are due.
            AppOnHost.Run("scan EL-2003", "scan EL-2005", "click theBUTTON", "dialog Answer");
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationSchemeListActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("item rvEquipment 0");
            AnswerScheme();
            AppOnHost.Run("item rvEquipment 1");
            AnswerScheme();
            // Each moved item must end in the scanned storage with the chosen status and nothing
            // pending, and its newest log entry must have a response header for the scheme.
            foreach (int id in new[] { 5, 7 })
            {
                var item = ServerItem("Equipment", id);
                Assert.Equal(new[] { 4, 3, 0 }, new[] { (int)item["StorageId"], (int)item["StatusId"], (int)item["MissingSchemeResponseOnLogEntryId"] });
                int log = (int)AppOnHost.Server.Items("EquipmentLogEntries").Last(l => (int)l["EquipmentId"] == id)["Id"];
                Assert.Contains(AppOnHost.Server.Items("SchemeResponseHeaders"), h => (int)h["SchemeId"] == 901 && (int?)h["EquipmentLogEntryId"] == log);
            }

            Assert.Contains("Boltpistol has been delivered", AppOnHost.Run("back", "click scanButton", "scan EL-2005", "item tabLayout 1", "item layout_tabs 2", "show"));
            AppOnHost.Run("click moveButton");
            // A project storage is created from the move screen and the item goes straight into
            // it, not as a main storage.
            AppOnHost.Run("click btn_create_main", "dialog \"Create project storage\"", "type edit_text_name Container 9", "click btn_save");
            var created = AppOnHost.Server.Items("EquipmentStorages").Last();
            Assert.Equal(("Container 9", false), ((string)created["Name"], (bool)created["IsMain"]));
            Assert.Equal((int)created["Id"], (int)ServerItem("Equipment", 7)["StorageId"]);
            // A further move to a shelf of the main storage sets the item's storage and status
            // again.
            AppOnHost.Run("item recyclerView " + Row("Hovedlager"));
            Assert.Contains("The equipment has been moved.", AppOnHost.Run("item recyclerView " + Row("Reol A"), "show"));
            Assert.Equal(new[] { 2, 1 }, new[] { (int)ServerItem("Equipment", 7)["StorageId"], (int)ServerItem("Equipment", 7)["StatusId"] });
        }

        [Fact]
        public void AStoragesManagersAreCalledTextedAndMailed()
        {
            LogIn();
            AppOnHost.Run("click drawer_equipment_administration");
            // A long click on a storage opens the page of its managers.
            AppOnHost.Run("longclick list " + Row("Hovedlager"));
            Assert.IsType<ixdaNix.Activities.EquipmentAdministration.EquipmentAdministrationStorageResponsibleActivity>(AppOnHost.Session.Activity);
            Assert.Contains("Manager: Dorte Lund", AppOnHost.Run("show"));
            // Returns the data URI of the last started intent, using the inner intent instead when
            // the extra holds one.
            string Opened() => (Android.App.Activity.Started.Last().Extras?.Get(Android.Content.Intent.ExtraIntent) as Android.Content.Intent ?? Android.App.Activity.Started.Last()).Data.ToString();
            // Call and text open the phone number as tel: and smsto: URIs, and the mail address
            // opens as mailto:.
            AppOnHost.Run("item list " + Row("20445566"), "dialog Call");
            Assert.Equal("tel:20445566", Opened());
            AppOnHost.Run("item list " + Row("20445566"), "dialog \"Send text message\"");
            Assert.Equal("smsto:20445566", Opened());
            AppOnHost.Run("item list " + Row("dorte@nordbyg.example"));
            Assert.Equal("mailto:dorte@nordbyg.example", Opened());
            AppOnHost.Run("back");
        }

        [Fact]
        public void AnItemOffersEditAndDeleteOnlyWhenTheSettingsAllowThem()
        {
            LogIn();
            var settings = (JObject)AppOnHost.Server.Data["EquipmentSettings"];
            // Opens ST-1001 by scan and returns its single menu line.
            string Menu() => AppOnHost.Run("click scanButton", "scan ST-1001", "show").Split('\n').Single(l => l.StartsWith("menu:"));
            try
            {
                // With both permissions off, only the status change stays in the menu. finally
                // restores them so other tests keep the full menu.
                settings["CanEditEquipment"] = false;
                settings["CanDeleteEquipment"] = false;
                AppOnHost.Run("click drawer_equipment_administration");
                Assert.Equal("menu: #0 \"Change status\"", Menu());
            }
            finally
            {
                settings["CanEditEquipment"] = true;
                settings["CanDeleteEquipment"] = true;
            }
            // The reload makes the app read the restored settings, after which delete is offered
            // again.
            AppOnHost.Run("back", "menu mainMenuReload");
            Assert.Contains("#2 \"Delete\"", Menu());
            AppOnHost.Run("back");
        }

        [Fact]
        public void UniqueFieldValuesDueInspectionsAndDeletionNeedTheirRules()
        {
            LogIn();
            var service = AppLibrary.EquipmentService.Current;
            // Each async service call runs through Task.Run and blocks on Result. A used serial
            // number is not unique and an unused one is. With the extra arguments, true and the
            // same value, the used number is accepted, as when an item keeps its own number.
            Assert.False(System.Threading.Tasks.Task.Run(() => service.ValueIsUnique(1, "ST-1001")).Result);
            Assert.True(System.Threading.Tasks.Task.Run(() => service.ValueIsUnique(1, "ST-9999")).Result);
            Assert.True(System.Threading.Tasks.Task.Run(() => service.ValueIsUnique(1, "ST-1001", true, "ST-1001")).Result);
            // Deleting an id the server doesn't know fails.
            Assert.False(System.Threading.Tasks.Task.Run(() => service.DeleteEquipment(999)).Result.Success);

            // Items due within 30 days count as close.
            AppLibrary.Helpers.NewArchitecture.EquipmentAdministrationHelper.CurrentSettings = new AppLibrary.Model.EquipmentAdministrationSettings { InspectionDaysBeforeHighlight = 30 };
            // Each item was last inspected the given number of months ago plus one day, with a
            // frequency of 12.
            AppLibrary.Model.EquipmentMinimal Item(int monthsAgo) => new AppLibrary.Model.EquipmentMinimal { EquipmentInspections = new System.Collections.Generic.List<AppLibrary.Model.EquipmentInspection>
                { new AppLibrary.Model.EquipmentInspection { LastInspected = System.DateTime.Now.AddMonths(-monthsAgo).AddDays(1), InspectionFrequency = 12 } } };
            var overdue = Item(13); var close = Item(12); var fine = Item(2);
            // Taking the frequency as months: 13 months ago makes the item due about a month ago,
            // so overdue. 12 months ago plus a day makes it due tomorrow, within 30 days, so close
            // but not overdue. 2 months ago leaves about ten months, so neither.
            foreach (var e in new[] { overdue, close, fine }) AppLibrary.Helpers.NewArchitecture.EquipmentAdministrationHelper.UpdateEquipmentForInspectionAndSubmission(e);
            Assert.True(overdue.InspectionIsOverdue);
            Assert.True(close.InspectionIsClose && !close.InspectionIsOverdue);
            Assert.False(fine.InspectionIsClose || fine.InspectionIsOverdue);
        }
    }
}
