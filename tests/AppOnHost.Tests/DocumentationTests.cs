/*
 * Drives the documentation, drawing, document and project-option flows through the same host
 * session and checks what the server stores. OpenFunctions brings the app back to one project's
 * function list from wherever an earlier test stopped, logging in again when the project list
 * isn't at its top; CreateDocumentation then taps Dokumentation, and Folder and Begin step through
 * the folder choice and the location to the documentation screen. The server lookups take the
 * newest documentation by name and filter its items by type, so tests that reuse a name see their
 * own record. Tests that break the server's API key or files folder put them back in finally
 * blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using ixdaNix.Activities;

namespace AppOnHost.Tests
{
    public class DocumentationTests
    {
        // The ids named recyclerView and RecyclerView differ only in case, which the host's names don't tell apart.
        static readonly string RecyclerView = "#" + ixdaNix.Resource.Id.recyclerView;

        /// <summary>
        /// Returns the index of the first row in the show dump that contains the text, failing with
        /// the dump when no row does.
        /// </summary>
        static int Row(string text)
        {
            var shown = AppOnHost.Run("show");
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Goes back to the project list or the function list (logging in when needed), opens project Skolen i Nordby and taps its function Dokumentation.</summary>
        internal static void CreateDocumentation()
        {
            OpenFunctions();
            AppOnHost.Run("item list " + Row("Dokumentation"));
        }

        static void OpenFunctions()
        {
            AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing = false; // a failed test may have left a drawing run open
            // Backs out up to eight times to the login, project or function screen, answering Yes
            // in case leaving a screen asks for confirmation.
            for (int i = 0; i < 8 && !(AppOnHost.Session.Activity is LoginActivity || AppOnHost.Session.Activity is ProjectActivity || AppOnHost.Session.Activity is AppFunctionActivity); i++)
                AppOnHost.Run("back", "dialog Yes");
            // Leaves a function list that belongs to any project other than id 1, so the right
            // project can be opened below.
            if (AppOnHost.Session.Activity is AppFunctionActivity && AppLibrary.NewDesign.ProjectModel.Current.SelectedProject?.Id != 1)
                AppOnHost.Run("back");
            // The project list may stand at another level or search left by another test: start it again.
            if (!(AppOnHost.Session.Activity is AppFunctionActivity) && !AppOnHost.Run("show").Contains("Ny skole med"))
                AppOnHost.LogIn();
            // Retries the tap up to three times, each after waiting for the row to show, and stops
            // once the function list is open.
            for (int i = 0; i < 3 && !(AppOnHost.Session.Activity is AppFunctionActivity); i++)
            {
                AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("Ny skole med"));
                AppOnHost.Run("item list " + Row("Ny skole med"));
            }
        }

        /// <summary>Picks the folder (past the list of documentation left on the device).</summary>
        internal static void Folder(string folder)
        {
            // With documentation still saved on the device, its list comes first, and the add menu
            // goes on to the folder choice.
            if (AppOnHost.Session.Activity is ExistingDocumentationActivity)
                AppOnHost.Run("menu addnewitem");
            Assert.IsType<SelectDocumentationFolderActivity>(AppOnHost.Session.Activity);
            // Folder rows are tapped in the list with id itemList.
            AppOnHost.Run("item itemList " + Row(folder));
        }

        /// <summary>Picks the folder, gives the location and goes on to the documentation part.</summary>
        static void Begin(string folder, string location)
        {
            Folder(folder);
            // The location becomes the documentation's name on the server, which
            // ServerDocumentation looks up.
            AppOnHost.Run("type editPlacement " + location, "click btnDone");
            Assert.IsType<CreateDocumentationActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>
        /// LastOrDefault takes the newest of several with the same name and gives null when none
        /// was saved, which tests use to check that nothing was sent.
        /// </summary>
        static JObject ServerDocumentation(string name) => AppOnHost.Server.Items("Documentations").LastOrDefault(d => (string)d["DocumentationName"] == name);

        /// <summary>
        /// Each item of a documentation has a Type such as text, image or sound.
        /// </summary>
        static JObject[] Items(JObject documentation, string type) => ((JArray)documentation["Items"]).OfType<JObject>().Where(i => (string)i["Type"] == type).ToArray();

        [Fact]
        public void DocumentationSavedOnTheServerGoesToTheChosenFolderWithItsNote()
        {
            CreateDocumentation();
            Begin("Aflevering", "Kælder rum 004");
            AppOnHost.Run("type edit_note Revne i væggen", "click btnSave", "dialog Save on server");

            Assert.IsType<AppFunctionActivity>(AppOnHost.Session.Activity);
            var doc = ServerDocumentation("Kælder rum 004");
            // The chosen folder is stored as FolderId 2 and the entreprise as 1.
            Assert.Equal(2, (int)doc["FolderId"]);
            Assert.Equal(1, (int)doc["EntrepriseId"]);
            Assert.Equal("Revne i væggen", (string)Items(doc, "text").Single()["Content"]);
        }

        [Fact]
        public void SaveAndNewStartsTheNextDocumentationInTheSameFolder()
        {
            CreateDocumentation();
            Begin("Aflevering", "Bad 1");
            // Save and new sends this documentation and returns to the documentation screen, ready
            // for the next location in the same folder.
            AppOnHost.Run("type edit_note Flise løs", "click btnSaveAndNew", "dialog Save on server");
            Assert.IsType<CreateDocumentationActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type editPlacement Bad 2", "click btnDone", "type edit_note Silikone mangler", "click btnSave", "dialog Save on server");

            Assert.IsType<AppFunctionActivity>(AppOnHost.Session.Activity);
            Assert.Equal("Flise løs", (string)Items(ServerDocumentation("Bad 1"), "text").Single()["Content"]);
            Assert.Equal("Silikone mangler", (string)Items(ServerDocumentation("Bad 2"), "text").Single()["Content"]);
            Assert.Equal(2, (int)ServerDocumentation("Bad 2")["FolderId"]);
        }

        [Fact]
        public void PhotoSketchAndVoiceNoteAreUploadedAsTheFilesTheyAre()
        {
            CreateDocumentation();
            Begin("Generelt", "Tagterrasse");
            // Takes a photo, opens and saves a sketch, and records a voice note; each tool returns
            // to the documentation screen when done.
            AppOnHost.Run("click container_photo", "dialog 0", "click btn_take_picture", "click container_sketches", "menu mnbSave",
                "click container_dictation", "click btnStart", "click btnStop", "dialog Save recording");
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is CreateDocumentationActivity);
            // The counts show one picture, one sketch and one dictation.
            Assert.Contains("Pictures | (1) | Sketches | (1) | Mark on drawing | Dictations | (1)", AppOnHost.Run("show"));
            AppOnHost.Run("click btnSave", "dialog Save on server");

            var doc = ServerDocumentation("Tagterrasse");
            var files = Path.Combine(AppOnHost.Server.DataDir, "files");
            // The sketch is uploaded as a second image next to the photo.
            Assert.Equal(2, Items(doc, "image").Length);
            // One of the images holds exactly the camera's picture bytes.
            Assert.Contains(Items(doc, "image"), i => File.ReadAllBytes(Path.Combine(files, (string)i["File"])).SequenceEqual(Com.Google.Android.Cameraview.CameraView.Picture));
            // The voice note file starts with the AMR header.
            Assert.StartsWith("#!AMR", File.ReadAllText(Path.Combine(files, (string)Items(doc, "sound").Single()["File"])));
        }

        [Fact]
        public void TheSketchToolsAreChosenAndTheSketchIsSentWithItsCaption()
        {
            CreateDocumentation();
            Begin("Generelt", "Loft 2");
            // Picks a colour and a tool, resets, adds a caption text and saves; the whole dump is
            // checked for the word error.
            var tools = AppOnHost.Run("click container_sketches", "menu mnbColor", "click \"Anvend farve\"", "menu mnbTool", "dialog OK", "menu mnbReset",
                "menu mnbText", "type edtPicText Revne & fugt i loftet", "dialog OK", "menu mnbSave");
            Assert.DoesNotContain("error", tools);
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is CreateDocumentationActivity);
            AppOnHost.Run("click btnSave", "dialog Save on server");
            // The caption becomes the image's Description on the server, with the ampersand kept
            // as typed.
            Assert.Equal("Revne & fugt i loftet", (string)Items(ServerDocumentation("Loft 2"), "image").Single()["Description"]);
        }

        [Fact]
        public void DocumentationSavedLocallyIsResumedAndSentOrDeleted()
        {
            CreateDocumentation();
            Begin("Generelt", "Trappe A");
            // Save locally keeps the documentation on the device and sends nothing, as the null
            // lookup below shows.
            AppOnHost.Run("type edit_note Gelænder mangler", "click btnSave", "dialog Save locally");
            CreateDocumentation();
            Begin("Generelt", "Trappe B");
            AppOnHost.Run("type edit_note Trin revnet", "click btnSave", "dialog Save locally");
            Assert.Null(ServerDocumentation("Trappe A"));

            CreateDocumentation();
            // With documentation saved on the device, the function opens the list of it first.
            Assert.IsType<ExistingDocumentationActivity>(AppOnHost.Session.Activity);
            // A long press and Yes deletes that documentation from the device.
            AppOnHost.Run("longclick " + RecyclerView + " " + Row("Trappe B"), "dialog Yes");
            Assert.DoesNotContain("Trappe B", AppOnHost.Run("show"));
            // Tapping another one resumes it with its note.
            AppOnHost.Run("item " + RecyclerView + " " + Row("Trappe A"));
            Assert.Contains("Gelænder mangler", AppOnHost.Run("show"));
            AppOnHost.Run("click btnSave", "dialog Save on server");

            Assert.Equal("Gelænder mangler", (string)Items(ServerDocumentation("Trappe A"), "text").Single()["Content"]);
            Assert.Null(ServerDocumentation("Trappe B"));
            CreateDocumentation();
            // Once both are gone from the device, the function goes straight to the folder choice.
            Assert.IsType<SelectDocumentationFolderActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back");
        }

        [Fact]
        public void AllOrOwnDocumentationOfTheFunctionIsListedFromTheServer()
        {
            OpenFunctions();
            // A long press on the function offers listing all documentation or only the user's
            // own, loaded from the server.
            AppOnHost.Run("longclick list " + Row("Dokumentation"), "dialog Show all");
            Assert.IsType<DocumentationListActivity>(AppOnHost.Session.Activity);
            // This row shows under all, with its time and trade, but not under own.
            Assert.Contains("Kælder, rum 004 | 03-02-2025 09:15 - Murer", AppOnHost.Run("show"));
            AppOnHost.Run("back");
            AppOnHost.Run("longclick list " + Row("Dokumentation"), "dialog Show own");
            Assert.DoesNotContain("Kælder, rum 004", AppOnHost.Run("show"));
            AppOnHost.Run("back");
        }

        [Fact]
        public void AFailedUploadStaysOnTheDeviceAndIsSentOnceLater()
        {
            CreateDocumentation();
            Begin("Generelt", "Facade nord");
            AppOnHost.Run("type edit_note Fuge revnet", "click btnSave");
            // Replacing the company's API key makes the upload fail; the finally block puts the
            // key back even when the command throws.
            var key = (string)AppOnHost.Server.Company["ApiKey"];
            AppOnHost.Server.Company["ApiKey"] = "unreachable";
            try { AppOnHost.Run("dialog Save on server"); }
            finally { AppOnHost.Server.Company["ApiKey"] = key; }
            Assert.Null(ServerDocumentation("Facade nord"));

            CreateDocumentation();
            Assert.IsType<ExistingDocumentationActivity>(AppOnHost.Session.Activity);
            // Resuming the kept documentation and saving it sends it once: a single record with a
            // single text item.
            AppOnHost.Run("item " + RecyclerView + " " + Row("Facade nord"), "click btnSave", "dialog Save on server");
            Assert.Single(AppOnHost.Server.Items("Documentations"), d => (string)d["DocumentationName"] == "Facade nord");
            Assert.Single(Items(ServerDocumentation("Facade nord"), "text"));
        }

        [Fact]
        public void APhotoTheServerCouldNotStoreIsSentFromTheUploadBarUnderTheSameHeader()
        {
            CreateDocumentation();
            Begin("Generelt", "Skakt 3");
            AppOnHost.Run("click container_photo", "dialog 0", "click btn_take_picture");
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is CreateDocumentationActivity);
            AppOnHost.Run("type edit_note Låg revnet", "click btnSave");
            var files = Path.Combine(AppOnHost.Server.DataDir, "files");
            // Makes sure the folder exists so the move below always has something to move.
            Directory.CreateDirectory(files);
            Directory.Move(files, files + ".kept");
            // A plain file with the folder's name lets the documentation be saved while its photo
            // can't be stored; finally deletes the file and moves the folder back even when the
            // save throws.
            File.WriteAllText(files, "");
            try { AppOnHost.Run("dialog Save on server"); }
            finally { File.Delete(files); Directory.Move(files + ".kept", files); }
            // The documentation reached the server without its image.
            Assert.Empty(Items(ServerDocumentation("Skakt 3"), "image"));

            OpenFunctions();
            // The upload bar on the function list sends the kept photo, which joins the same
            // documentation instead of making a new one.
            AppOnHost.Run("click UploadBar");
            var doc = AppOnHost.Server.Items("Documentations").Single(d => (string)d["DocumentationName"] == "Skakt 3");
            Assert.Single(Items(doc, "image"));
            Assert.Single(Items(doc, "text"));
        }

        /// <summary>Taps the row of the list that shows the text.</summary>
        static void Pick(string list, string text) => AppOnHost.Run("item " + list + " " + Row(text));

        [Fact]
        public void OneTapOnSketchesInAQuestionsDocumentationOpensOneSketch()
        {
            OpenFunctions();
            foreach (var checkpoint in AppOnHost.Server.Items("PredefinedCheckpoints").Where(c => (int)c["SchemeId"] == 1).ToList())
                checkpoint.Remove(); // as seeded, so Modtagekontrol starts without asking for one
            Pick("list", "Kvalitetssikring");
            Pick("list", "Modtagekontrol");
            AppOnHost.Run("click \"10. Foto af leverancen\"", "click btn_add_documentation", "click container_sketches");
            // After one tap, exactly one image preview is on the activity stack, so the tap didn't
            // open it twice.
            Assert.Equal(1, Android.App.Activity.Stack.Count(a => a is ixdaNix.Activities.Cameras.ImagePreviewActivity));
            AppOnHost.Run("back");
            Assert.IsType<SchemeDocumentationViewActivity>(AppOnHost.Session.Activity);
        }

        /// <summary>
        /// Gives the first drawing sheet whose name starts with the text, so a sheet number matches
        /// a name that has a title after it.
        /// </summary>
        static JObject Drawing(string name) => AppOnHost.Server.Items("DrawingSheets").First(d => ((string)d["Name"]).StartsWith(name));

        /// <summary>
        /// Finds the mark with TypeId 100 whose RowId is the documentation's id; SingleOrDefault
        /// throws if two marks match.
        /// </summary>
        static JObject Mark(JObject documentation) => AppOnHost.Server.Items("DrawingMarkings").SingleOrDefault(m => (int)m["TypeId"] == 100 && (int)m["RowId"] == (int)documentation["Id"]);

        [Fact]
        public void APictureFromTheGalleryAndAMarkOnADrawingGoWithTheDocumentation()
        {
            CreateDocumentation();
            Begin("Generelt", "Kælder rum 010");
            // Chooses a gallery picture, then opens the drawing picker to place a mark.
            AppOnHost.Run("click container_photo", "dialog Choose image", "click container_drawing");
            Pick("itemList", "Arkitekt");
            Pick("itemList", "A-102");
            // Tapping the drawing places the mark, and saving returns to the documentation screen.
            AppOnHost.Run("click imageView", "menu menu_save");
            Assert.IsType<CreateDocumentationActivity>(AppOnHost.Session.Activity);
            // Waits until the screen shows one picture, no sketch and a check by the mark on the
            // drawing.
            AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("Pictures | (1) | Sketches | (0) | Mark on drawing | (✓)"));
            AppOnHost.Run("click btnSave", "dialog Save on server");

            var doc = AppOnHost.Server.Items("Documentations").Last();
            var file = File.ReadAllBytes(Path.Combine(AppOnHost.Server.DataDir, "files", (string)Items(doc, "image").Single()["File"]));
            // The uploaded image is the device's gallery picture, byte for byte.
            Assert.Equal(Android.App.Activity.DevicePictureBytes, file);
            // The mark points at the chosen sheet by its UId.
            Assert.Equal((string)Drawing("A-102")["UId"], (string)Mark(doc)["DrawingUId"]);
        }

        [Fact]
        public void DocumentationIsCreatedStraightFromAMarkOnADrawing()
        {
            OpenFunctions();
            // Create from drawing goes through the folder, the drawing category and the sheet,
            // then the mark, before the documentation screen opens.
            AppOnHost.Run("longclick list " + Row("Dokumentation"), "dialog Create from drawing");
            Pick("itemList", "Aflevering");
            Pick("itemList", "Konstruktion");
            Pick("itemList", "K-201");
            AppOnHost.Run("click imageView", "menu menu_save");
            Assert.IsType<CreateDocumentationActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type edit_note Armering synlig", "click btnSave", "dialog Save on server");

            // After saving, the app returns to the drawing rather than to the function list.
            Assert.IsType<ixdaNix.Activities.Drawings.DrawingActivity>(AppOnHost.Session.Activity);
            var doc = AppOnHost.Server.Items("Documentations").Last();
            Assert.Equal("Armering synlig", (string)Items(doc, "text").Single()["Content"]);
            Assert.Equal(2, (int)doc["FolderId"]);
            Assert.Equal((string)Drawing("K-201")["UId"], (string)Mark(doc)["DrawingUId"]);
            AppOnHost.Run("back");
        }

        [Fact]
        public void TheReportOfChosenDocumentationIsOpenedOrMailed()
        {
            OpenFunctions();
            AppOnHost.Run("longclick list " + Row("Dokumentation"), "dialog Show all");
            // Tapping a documentation in the list hands its report to an outside viewer as a PDF.
            Pick(RecyclerView, "D-1-1");
            var viewer = Android.App.Activity.Started.Last();
            Assert.Equal("application/pdf", viewer.Type);
            Assert.StartsWith("%PDF", File.ReadAllText(viewer.Data.Path));

            // Mailing takes the email menu, a tap on the documentation, then the email menu again
            // to open the mail form.
            AppOnHost.Run("menu menu_email");
            Pick(RecyclerView, "D-1-1");
            AppOnHost.Run("menu menu_email", "type edittext_mailaddress bygherre@example.dk", "type edittext_subject Rapport", "click btn_send");
            Assert.Contains("The email has been sent.", AppOnHost.Run("show"));
            // The server's outbox holds the address and subject; carriage returns are removed so
            // the check holds for either line ending.
            Assert.Contains("To: bygherre@example.dk\nSubject: Rapport\n", File.ReadAllText(Path.Combine(AppOnHost.Server.DataDir, "outbox.txt")).Replace("\r", ""));
            AppOnHost.Run("dialog OK", "back", "back");
        }

        [Fact]
        public void ASketchOnTheMapIsSentWithTheDocumentation()
        {
            CreateDocumentation();
            Folder("Generelt");
            // The map opens on the project's address.
            AppOnHost.Run("type editPlacement Gavl vest", "click containerMap");
            Assert.Contains("url \"https://maps.example/?q=Skolevej+1,+8200+Aarhus+N\"", AppOnHost.Run("show"));
            // Draws on the map through the signature menu and its first entry, which returns to
            // the documentation screen.
            AppOnHost.Run("menu signature", "menu 1");
            Assert.IsType<CreateDocumentationActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type edit_note Revne i pudset", "click btnSave", "dialog Save on server");

            var doc = AppOnHost.Server.Items("Documentations").Last();
            Assert.Equal("Revne i pudset", (string)Items(doc, "text").Single()["Content"]);
            // The map sketch is stored as a MapDrawing tied to the documentation by TypeId 100 and
            // its id, and its file must be in the files folder.
            var map = AppOnHost.Server.Items("MapDrawings").Single(m => (int)m["TypeId"] == 100 && (int)m["RowId"] == (int)doc["Id"]);
            Assert.True(File.Exists(Path.Combine(AppOnHost.Server.DataDir, "files", (string)map["File"])));
        }

        /// <summary>From the project list, long-presses project Skolen i Nordby and picks the option.</summary>
        static void ProjectOption(string option)
        {
            // Opens the function list, then backs out to the project list level that holds the
            // project, waiting for its row before the long press.
            OpenFunctions();
            for (int i = 0; i < 3 && AppOnHost.Session.Activity is AppFunctionActivity; i++)
                AppOnHost.Run("back");
            AppOnHost.WaitFor(() => AppOnHost.Run("show").Contains("Ny skole med"));
            AppOnHost.Run("longclick list " + Row("Ny skole med"), "dialog " + option);
        }

        /// <summary>Waits for the intent that the app hands to another app (a viewer, the mail app) once a download is done.</summary>
        static Android.Content.Intent Handed(int before)
        {
            // Waits for an intent started after the given count that has no ComponentType, which
            // separates the handed-over intent from the app's own screens started meanwhile.
            AppOnHost.WaitFor(() => Android.App.Activity.Started.Count > before && Android.App.Activity.Started.Last().ComponentType == null);
            return Android.App.Activity.Started.Last();
        }

        [Fact]
        public void AProjectsDrawingIsOpenedDownloadedAndMailed()
        {
            ProjectOption("Drawings");
            Pick("itemList", "Arkitekt");
            Pick("itemList", "A-101");
            Assert.IsType<ixdaNix.Activities.Drawings.DrawingActivity>(AppOnHost.Session.Activity);
            Assert.Contains("title \"A-101 Stueplan\"", AppOnHost.Run("show"));
            AppOnHost.Run("back");

            // Counts the started intents now, so Handed waits for one started by the download.
            var started = Android.App.Activity.Started.Count;
            AppOnHost.Run("longclick itemList " + Row("A-102"), "dialog Download");
            var viewer = Handed(started);
            Assert.Equal("application/pdf", viewer.Type);
            Assert.True(File.Exists(viewer.Data.Path));

            AppOnHost.Run("longclick itemList " + Row("A-102"), "dialog Send");
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is SendMailActivity);
            started = Android.App.Activity.Started.Count;
            AppOnHost.Run("type edittext_mailaddress bygherre@example.dk", "click btn_send");
            // The send button starts a chooser; its wrapped mail intent carries the sheet's full
            // name as subject and the file as stream.
            var chooser = Android.App.Activity.Started.Skip(started).Last(i => i.Action == Android.Content.Intent.ActionChooser);
            var mail = (Android.Content.Intent)chooser.Extras.Get(Android.Content.Intent.ExtraIntent);
            Assert.Equal("A-102 1. sal", mail.GetStringExtra(Android.Content.Intent.ExtraSubject));
            Assert.NotNull(mail.Extras.Get(Android.Content.Intent.ExtraStream));
            AppOnHost.Run("back", "back");
        }

        [Fact]
        public void AProjectsDocumentsOpenInAViewerOrTheAppAndACloudFolderShowsItsAddress()
        {
            ProjectOption("Documents");
            // Opens a folder, then a PDF in it, which is handed to a viewer.
            Pick("namelist_rv_names", "Udbud");
            var started = Android.App.Activity.Started.Count;
            Pick("namelist_rv_names", "Byggebeskrivelse.pdf");
            var viewer = Handed(started);
            Assert.Equal("application/pdf", viewer.Type);
            Assert.StartsWith("%PDF", File.ReadAllText(viewer.Data.Path));

            // An image opens in the app's own photo viewer.
            Pick("namelist_rv_names", "Byggeplads.jpg");
            Assert.IsType<ixdaNix.Activities.Photo.PhotoViewActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("back", "back");

            // A cloud folder opens a screen that shows its shared address.
            Pick("namelist_rv_names", "Fotos fra byggemøder");
            Assert.IsType<DropboxFolderActivity>(AppOnHost.Session.Activity);
            Assert.Contains("url \"https://www.dropbox.example/sh/nordbyg-skolen\"", AppOnHost.Run("show"));
            AppOnHost.Run("back", "back");
        }

        /// <summary>Logs out (waiting for the login screen) and logs in as the user.</summary>
        static void LogInAs(string user, string password)
        {
            // Dialog 0 picks the first button of the logout confirmation.
            AppOnHost.Run("click drawer_logout_btn", "dialog 0");
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is LoginActivity);
            AppOnHost.LogIn(user, password);
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is ProjectActivity);
        }

        [Fact]
        public void AnExcelSheetIsEditedInTheAppByAUserAllowedToEditOfficeDocuments()
        {
            OpenFunctions();
            // This user may edit office documents, so the test switches to that user and back in
            // finally.
            LogInAs("gitte", "Gitte2024!");
            try
            {
                ProjectOption("Documents");
                Pick("namelist_rv_names", "Udbud");
                Pick("namelist_rv_names", "Tegningsliste");
                Pick("namelist_rv_names", "Tegningsliste.xlsx");
                // Edit opens the sheet in the app instead of handing it to a viewer.
                AppOnHost.Run("dialog Edit");
                Assert.IsType<SpreadsheetActivity>(AppOnHost.Session.Activity);
                Assert.Contains("[4] A-102", AppOnHost.Run("show"));
                // Opens row 5 of the list, sets its content to 3 and saves the sheet.
                AppOnHost.Run("item list 5", "type android:content 3", "dialog Save", "menu menu_save");

                Assert.IsType<DocumentListActivity>(AppOnHost.Session.Activity);
                var cells = (JArray)AppOnHost.Server.Items("Documents").Single(d => (string)d["Name"] == "Tegningsliste")["Sheet"]["Cells"];
                // The saved value lands in the sheet's cell at row 3, column 2.
                Assert.Equal("3", (string)cells.Single(c => (int)c["Row"] == 3 && (int)c["Column"] == 2)["Value"]);
            }
            finally
            {
                OpenFunctions();
                LogInAs("anna", "Anna2024!");
            }
        }

        [Fact]
        public void AScannedBarcodeOrAnEarlierLocationAndNoteOfferedAsSuggestionsAreTaken()
        {
            CreateDocumentation();
            Folder("Generelt");
            // The barcode button opens the scanner, and the scanned code fills the location.
            AppOnHost.Run("click imgBtnBarcode");
            Assert.IsType<ixdaNix.Activities.Cameras.BarcodeScanner>(AppOnHost.Session.Activity);
            AppOnHost.Run("scan RUM-0042", "click btnDone", "type edit_note Stikkontakt løs", "click btnSave", "dialog Save on server");
            Assert.Equal("Stikkontakt løs", (string)Items(ServerDocumentation("RUM-0042"), "text").Single()["Content"]);

            CreateDocumentation();
            Folder("Aflevering");
            // Typing the start of a location and of a note offers earlier entries; item 0 takes
            // the first suggestion, so the earlier text is used as it was written, not as typed
            // here.
            AppOnHost.Run("type editPlacement rum-0", "item editPlacement 0", "click btnDone", "type edit_note stik", "item edit_note 0", "click btnSave", "dialog Save on server");
            var docs = AppOnHost.Server.Items("Documentations").Where(d => (string)d["DocumentationName"] == "RUM-0042").ToArray();
            // Both documentations have the scanned name, one in each folder, in the order they
            // were saved.
            Assert.Equal(new[] { 1, 2 }, docs.Select(d => (int)d["FolderId"]));
            Assert.All(docs, d => Assert.Equal("Stikkontakt løs", (string)Items(d, "text").Single()["Content"]));
        }

        [Fact]
        public void APhotoFromTheCameraIsUploadedAsANewDrawingOfTheProject()
        {
            // This project option takes a camera picture and uploads it as a drawing sheet.
            ProjectOption("Add picture as drawing");
            AppOnHost.Run("click btn_take_picture");
            Assert.IsType<PreviewImageActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("click btn_save");
            Assert.Contains("The picture has been uploaded.", AppOnHost.Run("show"));
            AppOnHost.Run("dialog Okay");

            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            var drawing = AppOnHost.Server.Items("DrawingSheets").Last();
            // The new sheet's name has an Uploaded prefix, it belongs to project 1, and its file
            // is the camera picture.
            Assert.StartsWith("Uploaded ", (string)drawing["Name"]);
            Assert.Equal(1, (int)drawing["MasterProjectId"]);
            Assert.Equal(Com.Google.Android.Cameraview.CameraView.Picture, File.ReadAllBytes(Path.Combine(AppOnHost.Server.DataDir, "files", (string)drawing["File"])));
            ProjectOption("Drawings");
            Assert.Contains((string)drawing["Name"], AppOnHost.Run("show"));
            AppOnHost.Run("back");
        }

        [Fact]
        public void APhotoAsDrawingIsKeptForAnotherTryWhenItsUploadFailsAndDroppedOnCancel()
        {
            ProjectOption("Add picture as drawing");
            // Counts the sheets first, so the retry can be shown to add exactly one.
            var before = AppOnHost.Server.Items("DrawingSheets").Count();
            AppOnHost.Run("click btn_take_picture");
            var key = (string)AppOnHost.Server.Company["ApiKey"];
            AppOnHost.Server.Company["ApiKey"] = "unreachable";
            try { Assert.Contains("The upload failed. Please try again.", AppOnHost.Run("click btn_save", "show")); }
            finally { AppOnHost.Server.Company["ApiKey"] = key; }
            AppOnHost.Run("dialog Okay");
            // After the failure the preview stays open, so the same picture can be sent again.
            Assert.IsType<PreviewImageActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("click btn_save", "dialog Okay");
            Assert.Equal(before + 1, AppOnHost.Server.Items("DrawingSheets").Count());

            ProjectOption("Add picture as drawing");
            AppOnHost.Run("click btn_take_picture");
            // Reads the picture's path from the preview's intent, so the test can check that
            // cancel deletes the file.
            var picture = AppOnHost.Session.Activity.Intent.GetStringExtra("imagePath");
            AppOnHost.Run("click ClearButton");
            Assert.IsType<ProjectActivity>(AppOnHost.Session.Activity);
            Assert.False(File.Exists(picture));
            Assert.Equal(before + 1, AppOnHost.Server.Items("DrawingSheets").Count());
        }

        /// <summary>Backs out to the project list's top and opens Havnehuset's functions (in the folder Boligbyggeri).</summary>
        static void OpenHavnehuset()
        {
            // Backs out at most five times, until the top level with the folder row shows.
            for (int i = 0; i < 5 && !AppOnHost.Run("show").Contains("] Boligbyggeri"); i++)
                AppOnHost.Run("back");
            Pick("list", "Boligbyggeri");
            Pick("list", "Havnehuset");
        }

        [Fact]
        public void AProjectWithOneFolderTakesItWithoutAsking()
        {
            CreateDocumentation();
            Begin("Aflevering", "Skur 1");
            // Saves one documentation in the first project first, then backs out.
            AppOnHost.Run("type edit_note Dør mangler", "click btnSave", "dialog Save on server", "back");
            OpenHavnehuset();
            Pick("list", "Dokumentation");
            // This project has one folder, so the function skips the folder choice.
            Assert.IsType<CreateDocumentationActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("type editPlacement Gavl nord", "click btnDone", "type edit_note Tagrende utæt", "click btnSave", "dialog Save on server");
            var doc = ServerDocumentation("Gavl nord");
            // The documentation is stored for project 2 in folder 3.
            Assert.Equal(2, (int)doc["ProjectId"]);
            Assert.Equal(3, (int)doc["FolderId"]);
            AppOnHost.Run("back", "back");
        }

        [Fact]
        public void ADocumentationAfterTakingATaskOfAnotherProjectIsListedInItsOwnFunction()
        {
            OpenFunctions();
            OpenHavnehuset();
            // Opens the project's tasks, then the group of tasks in the state Oprettet.
            AppOnHost.Run("item list " + Row("Opgaver"), "dialog Show all");
            Pick("list", "Oprettet |");
            // Takes a task of this project and backs out; the next CreateDocumentation goes back
            // to the first project.
            AppOnHost.Run("longclick list " + Row("Stillads skal flyttes"), "dialog Take task", "back");
            CreateDocumentation();
            Begin("Generelt", "Trappe C");
            AppOnHost.Run("type edit_note Håndliste løs", "click btnSave", "dialog Save locally");

            // The documentation saved on the device is listed in the first project's function and
            // deleted there, so it doesn't stay for other tests.
            CreateDocumentation();
            Assert.IsType<ExistingDocumentationActivity>(AppOnHost.Session.Activity);
            AppOnHost.Run("longclick " + RecyclerView + " " + Row("Trappe C"), "dialog Yes", "back");
        }
    }
}
