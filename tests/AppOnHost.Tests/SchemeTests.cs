/*
 * Drives the app through a shared host session with text commands and checks two things: the text
 * the screen dumps print, and the items stored on the host's fake server. Each test reaches a
 * scheme overview through OpenSchemes, which backs out, logs in when needed and opens a project's
 * function. Row turns a text into the list index that a command needs. The session and the server
 * live across tests, so the tests compare counts taken before and after an action. The constructor
 * also clears state that earlier tests may leave behind.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AppLibrary.NewDesign;
using ixdaNix.Activities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    /// <summary>
    /// Tests share one session and one server, so rows and headers added by one test are still
    /// present in the next; the assertions therefore use relative counts and partial matches.
    /// </summary>
    public class SchemeTests
    {
        /// <summary>
        /// Each string is one command to the host session; the returned text is what the commands
        /// printed, such as the screen dump of show, which the assertions search.
        /// </summary>
        static string Run(params string[] commands) => AppOnHost.Run(commands);

        /// <summary>Each test starts with Modtagekontrol (scheme 1) without predefined checkpoints, as seeded: other
        /// classes add some on the server, and starting it would then ask for them first.</summary>
        public SchemeTests()
        {
            // Fails the test before anything runs if the host has no session.
            Assert.NotNull(AppOnHost.Session);
            // ToList copies the matches first, because removing each checkpoint while enumerating
            // the server's list directly would change the sequence under the Where.
            foreach (var checkpoint in AppOnHost.Server.Items("PredefinedCheckpoints").Where(c => (int)c["SchemeId"] == 1).ToList())
                checkpoint.Remove();
            AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing = false; // a failed test may have left a drawing run open
        }

        /// <summary>The index of the first row of a list (as show prints it) that contains the text.</summary>
        static int Row(string text)
        {
            // Takes a fresh dump on every call, so the index always refers to the screen as it is
            // now.
            var shown = Run("show");
            // Multiline makes ^ and $ match per line: group 1 is the bracketed index and group 2
            // the rest of the line. For a line "  [3] Modtagekontrol | …" and the text
            // "Modtagekontrol" the result is 3; because Contains is used, a partial text such as
            // "A-102" picks the first row holding it.
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            // The message carries the whole dump, so a failure shows what was actually on screen.
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Lets the app's background work (the upload after a save) go on until the screen is the given one.</summary>
        static void WaitFor<T>()
        {
            // At most 100 waits of 0.2 each; the loop ends early once the screen has the wanted
            // type.
            for (int i = 0; i < 100 && !(AppOnHost.Session.Activity is T); i++) Run("wait 0.2");
            // Also reached when the loop ran out, and then it fails with the actual screen type.
            Assert.IsType<T>(AppOnHost.Session.Activity);
        }

        /// <summary>
        /// Reads the server's headers afresh on each call, so a count taken before an action and
        /// one taken after it show what that action uploaded.
        /// </summary>
        static JObject[] ServerHeaders(int schemeId) => AppOnHost.Server.Items("SchemeResponseHeaders").Where(h => (int)h["SchemeId"] == schemeId).ToArray();

        /// <summary>Goes back to the project list's top as anna (logging in when needed), opens the project (by a text of
        /// its row) and its scheme function.</summary>
        static string OpenSchemes(string function, string project = "Ny skole med")
        {
            // Backs out at most ten times, answering Yes to any dialog that leaving raises, and
            // stops at the login screen, at the project list, or when no screen is left.
            for (int i = 0; i < 10 && AppOnHost.Session.Activity != null && !(AppOnHost.Session.Activity is LoginActivity) && !(AppOnHost.Session.Activity is ProjectActivity); i++)
                Run("back", "dialog Yes");
            // Logs in again when the loop didn't reach the project list or someone else is logged
            // in, so every test runs as the same user.
            if (!(AppOnHost.Session.Activity is ProjectActivity) || AppLibrary.LoginHelper.Current.User?.Username != "anna")
                AppOnHost.LogIn();
            // The top of the project list is recognised by its Boligbyggeri row; up to five backs
            // climb out of a folder.
            for (int i = 0; i < 5 && !Run("show").Contains("] Boligbyggeri"); i++)
                Run("back");
            // Etageboliger is opened from inside the Boligbyggeri folder, so that row is opened
            // first.
            if (project == "Etageboliger") Run("item list " + Row("Boligbyggeri"));
            // Taps the project row up to three times, re-reading its index each time, until the
            // function screen shows.
            for (int i = 0; i < 3 && !(AppOnHost.Session.Activity is AppFunctionActivity); i++)
                Run("item list " + Row(project));
            Run("item list " + Row(function));
            Assert.IsType<SchemeOverviewActivity>(AppOnHost.Session.Activity);
            // Returns the overview's dump so callers can assert on the listed schemes straight
            // away.
            return Run("show");
        }

        [Fact]
        public void SchemeFoldersAndSchemesAreBrowsedWithTheirBadges()
        {
            // At the top level of this function, folders and top-level schemes are listed but a
            // scheme nested in a subfolder is not.
            var shown = OpenSchemes("Kvalitetssikring", "Etageboliger");
            Assert.Contains("Råhus", shown);
            Assert.Contains("Slutgennemgang", shown);
            Assert.DoesNotContain("Opgangskontrol", shown);
            // Opening Råhus and then its Opgange subfolder reveals the nested scheme.
            Run("item list " + Row("Råhus"));
            Run("item list " + Row("Opgange"));
            Assert.Contains("Opgangskontrol", Run("show"));
            // Two Back rows climb back to the top level.
            Run("item list " + Row("Back"), "item list " + Row("Back"));
            // After a reload from the menu the folders are still listed.
            Assert.Contains("Tag", Run("menu action_reload", "show"));

            // The other project's scheme row carries its last answer time and its counts of
            // awaiting and overdue responses.
            Assert.Contains("Brandlukning | Last answered: 12-02-2025 09:00 | Awaiting 1 | Overdue 1", OpenSchemes("Kvalitetssikring"));
        }

        [Fact]
        public void ASchemeFunctionOpenedASecondTimeListsItsSchemes()
        {
            OpenSchemes("Kvalitetssikring");
            Run("back");
            // Reopening the same function after going back must lead to its overview again, with
            // its schemes and the answer-all menu action.
            Run("item list " + Row("Kvalitetssikring"));
            Assert.IsType<SchemeOverviewActivity>(AppOnHost.Session.Activity);
            var shown = Run("show");
            Assert.Contains("Modtagekontrol", shown);
            Assert.Contains("action_default \"Answer all with default values\"", shown);
        }

        [Fact]
        public void StartingAResponseAsksToConfirmWhenTheControlAmountIsReached()
        {
            OpenSchemes("Arbejdsmiljø");
            // Two or more answers (earlier tests may add some) against an amount of 2.
            Assert.Matches(@"\b([2-9]|\d{2,}) / 1\b", Run("show"));
            // Starting the scheme raises an alert instead of opening the form; Yes then opens the
            // form for that very scheme.
            var alert = Run("item list " + Row("Sikkerhedsrunde"), "show");
            Assert.Contains("dialog AlertDialog", alert);
            Run("dialog Yes");
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            Assert.Equal("Sikkerhedsrunde", SchemeModel.Current.SelectedScheme.Name);
            Run("back");
        }

        [Fact]
        public void AResponseIsFilledInWithItsConditionsAndRulesAndSavedOnTheServer()
        {
            OpenSchemes("Kvalitetssikring");
            // Answering No to the first question and saving without a comment is refused with a
            // message.
            Run("item list " + Row("Modtagekontrol"), "click \"1. Er leverancen komplet?\"", "click btn_answer_picker", "dialog No", "click btn_save");
            Assert.Contains("The question requires a comment.", Run("show"));
            // dialog 0 dismisses the message; with a comment the save succeeds and the answer's
            // rule text is shown.
            Run("dialog 0", "type edittext_comment Mangler 2 paller", "click btn_save");
            Assert.Contains("kontakt leverandøren", Run("show"));
            // The answer No skips to the remarks, with their default value filled in.
            Assert.Contains("edittext_answer EditText \"Modtaget af Anna Holm\"", Run("dialog 0", "show"));
            Run("type edittext_answer Restlevering aftalt", "click btn_done");
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            // Counted before saving, so the check below proves that exactly one header was added.
            int before = ServerHeaders(1).Length;
            // Save on server uploads at once, and no progress dialog may be left on screen.
            var saved = Run("click \"Save response\"", "dialog \"Save on server\"", "show");
            Assert.DoesNotContain("ProgressDialog", saved);
            Assert.IsType<SchemeOverviewActivity>(AppOnHost.Session.Activity);
            var header = ServerHeaders(1).Last();
            Assert.Equal(before + 1, ServerHeaders(1).Length);
            // Maps question id to its stored value: the No answer is stored as "false", and the
            // remark as it was typed.
            var values = header["Questions"].ToDictionary(r => (int)r["QuestionId"], r => (string)r["Value"]);
            Assert.Equal("false", values[101]);
            Assert.Equal("Restlevering aftalt", values[106]);
            // The header holds exactly the questions 101 to 106.
            Assert.Equal(new[] { 101, 102, 103, 104, 105, 106 }, values.Keys.OrderBy(x => x));
            Assert.False((bool)header["Done"]);
        }

        [Fact]
        public void AResponseIsSavedOnTheServerWithItsEmailRecipientsAndSignatures()
        {
            OpenSchemes("Arbejdsmiljø");
            // Answers every question with defaults and saves on the server, which leads to the
            // offer to send by email.
            Run("item list " + Row("Sikkerhedsrunde"), "dialog Yes", "menu defaultAnswer", "click \"Save response\"", "dialog \"Save on server\"");
            Assert.Contains("send the response by email", Run("show"));
            // Two addresses separated by "; " are typed here, and they are stored joined by ";"
            // without the space, as checked below.
            Run("dialog Yes", "type edittext_mailaddress bo@nordbyg.dk; kontor@nordbyg.dk", "click btn_send");
            var rule = Run("show");
            Assert.IsType<SignatureInfoActivity>(AppOnHost.Session.Activity);
            Assert.Contains("txtHeader TextView \"Byggeleder\"", rule);
            // The first signature rule can't be skipped: its skip button is gone.
            Assert.Contains("btnSkip DefaultButton gone", rule);
            // Picks the first contact, which fills in the signer.
            Run("click btnContact", "item list 1");
            Assert.Contains("inputUser EditText \"Bo Madsen\"", Run("show"));
            Run("click btnSign", "click Save");
            // The second rule fills in the logged-in user.
            Assert.Contains("inputUser EditText \"Anna Holm\"", Run("show"));
            Run("click btnSign", "click Save");
            // The upload runs in the background after the last signature, so the test waits for
            // the overview.
            WaitFor<SchemeOverviewActivity>();
            var header = ServerHeaders(2).Last();
            Assert.True((bool)header["Done"]);
            Assert.Equal("bo@nordbyg.dk;kontor@nordbyg.dk", (string)header["EmailRecipients"]);
            // Signatures are stored as person@company, in the order of their rules.
            Assert.Equal(new[] { "Bo Madsen@Nordbyg Rådgivning", "Anna Holm@Nordbyg A/S" }, header["Signatures"].Select(x => (string)x["Person"]));
            // The server writes sent mail to outbox.txt in its data directory; the subject is
            // "Response: " followed by the header's name.
            Assert.Contains("To: bo@nordbyg.dk, kontor@nordbyg.dk\nSubject: Response: " + header["Name"],
                System.IO.File.ReadAllText(System.IO.Path.Combine(AppOnHost.Server.DataDir, "outbox.txt")));
        }

        [Fact]
        public void OngoingResponsesAreUploadedReopenedAndDeleted()
        {
            OpenSchemes("Kvalitetssikring");
            Run("item list " + Row("Modtagekontrol"), "click \"1. Er leverancen komplet?\"", "click btn_answer_picker", "dialog Yes", "click btn_save", "back");
            int before = ServerHeaders(1).Length;
            // Saving locally doesn't reach the server; tab 1 lists the ongoing response with an
            // upload button.
            Run("click \"Save response\"", "dialog \"Save locally\"", "item tabLayout 1");
            Assert.Equal(before, ServerHeaders(1).Length);
            Assert.Contains("Upload to server", Run("show"));
            Run("click \"Upload to server\"");
            // Uploading adds one header, and the button disappears afterwards.
            Assert.Equal(before + 1, ServerHeaders(1).Length);
            Assert.Equal(2, (int)ServerHeaders(1).Last()["MenuItemId"]);
            Assert.DoesNotContain("Upload to server", Run("show"));

            // Tapping the uploaded response opens it for editing again.
            Run("item recyclerView " + Row("Modtagekontrol"));
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            Run("back", "item tabLayout 1");
            var shown = Run("show");
            // Counts the list's rows by their [n] prefix before the delete.
            int rows = Regex.Matches(shown, @"^\s*\[\d+\] ", RegexOptions.Multiline).Count;
            Run("click ImgDelete", "dialog Delete");
            // Deleting the uploaded response also removes its header from the server, and one row
            // from the list.
            Assert.Equal(before, ServerHeaders(1).Length);
            Assert.Equal(rows - 1, Regex.Matches(Run("show"), @"^\s*\[\d+\] ", RegexOptions.Multiline).Count);

            // Saved locally again and sent from the upload bar, it keeps its function too.
            Run("item tabLayout 0");
            // Same answer as above, but this time it is sent with the upload bar instead of the
            // tab's button.
            Run("item list " + Row("Modtagekontrol"), "click \"1. Er leverancen komplet?\"", "click btn_answer_picker", "dialog Yes", "click btn_save", "back",
                "click \"Save response\"", "dialog \"Save locally\"", "click UploadBar");
            Assert.Equal(before + 1, ServerHeaders(1).Length);
            Assert.Equal(2, (int)ServerHeaders(1).Last()["MenuItemId"]);
        }

        [Fact]
        public void EverySchemeIsAnsweredWithItsDefaultsAndUploaded()
        {
            OpenSchemes("Kvalitetssikring");
            // Counts scheme 1 headers whose question 104 holds "10", so that only defaulted
            // responses are counted.
            System.Func<int> withDefaults = () => ServerHeaders(1).Count(h => h["Questions"].Any(r => (int)r["QuestionId"] == 104 && (string)r["Value"] == "10"));
            int before = withDefaults();
            // The menu action answers every scheme with its defaults after a confirmation.
            Run("menu action_default", "dialog Yes");
            // The responses tab opens, and the upload is offered.
            Assert.Contains("[1] \"Responses", Run("show"));
            // A second dump shows the upload offer as an alert; Yes uploads.
            Assert.Contains("dialog AlertDialog", Run("show"));
            Run("dialog Yes");
            // Checked as greater than before rather than as one more, since the action answers
            // every scheme.
            Assert.True(withDefaults() > before);
            Assert.DoesNotContain("ProgressDialog", Run("show"));
        }

        [Fact]
        public void OwnSubmittedResponsesAreOpenedAndTheirReportsDownloadedAndMailed()
        {
            OpenSchemes("Arbejdsmiljø");
            // A long press on the scheme offers the list of the user's own responses.
            Run("longclick list " + Row("Sikkerhedsrunde"), "dialog \"See own responses\"");
            Assert.IsType<SchemeResponseListActivity>(AppOnHost.Session.Activity);
            var list = Run("show");
            Assert.Contains("SR-1", list);
            // Only own responses are listed: SR-1 appears and SR-2 doesn't.
            Assert.DoesNotContain("SR-2", list);

            // The report downloads to the personal folder as scheme_1.pdf; the file is deleted
            // first, so the check below proves a fresh download.
            var pdf = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "scheme_1.pdf");
            System.IO.File.Delete(pdf);
            Run("item recyclerView " + Row("SR-1"), "dialog Download");
            Assert.True(System.IO.File.Exists(pdf));

            // menu_email, the row and menu_email again lead to the mail form for SR-1.
            Run("menu menu_email", "item recyclerView " + Row("SR-1"), "menu menu_email", "type edittext_mailaddress kontor@nordbyg.dk", "type edittext_subject Rapport", "click btn_send");
            Assert.Contains("The email has been sent.", Run("show"));
            Run("dialog 0");
            // The outbox records the recipient, the subject and the attached report of SR-1.
            Assert.Contains("To: kontor@nordbyg.dk\nSubject: Rapport\n\nAttached: scheme report of SR-1",
                System.IO.File.ReadAllText(System.IO.Path.Combine(AppOnHost.Server.DataDir, "outbox.txt")));

            // Edit reopens the submitted response with its name and all its answers.
            Run("item recyclerView " + Row("SR-1"), "dialog Edit");
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            var opened = Run("show");
            Assert.Contains("Sikkerhedsrunde uge 6", opened);
            Assert.Contains("All questions have been answered.", opened);
            Run("back");
        }

        [Fact]
        public void ASchemesResponsesAreShownOnADrawingAndOpenedFromTheirMarking()
        {
            OpenSchemes("Kvalitetssikring");
            // Show on drawing leads to picking a folder and then a sheet.
            Run("longclick list " + Row("Brandlukning"), "dialog \"Show on drawing\"");
            Assert.IsType<SelectDrawingActivity>(AppOnHost.Session.Activity);
            Run("item itemList " + Row("Arkitekt"));
            Run("item itemList " + Row("A-101 Stueplan"));
            Assert.IsType<DrawingOverviewActivity>(AppOnHost.Session.Activity);
            // Reads the photo view's markers directly: the scheme has exactly one marking on this
            // sheet.
            var drawing = AppOnHost.Session.Activity.FindViewById<ixdaNix.Widgets.CustomPhotoView>(ixdaNix.Resource.Id.imageView);
            Assert.Single(drawing.Coordinates);
            // A finger on the marking (the host's views have no size to hit it): the drawing reports the response it marks.
            var touched = (System.Action<System.Collections.Generic.List<int>>)typeof(ixdaNix.Widgets.CustomPhotoView)
                .GetField("OnMarkerTouch", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(drawing);
            // Reflection fetches the private OnMarkerTouch delegate and calls it with the RowId of
            // the server's first marking with TypeId 1, just as a touch would.
            touched(new System.Collections.Generic.List<int> { (int)AppOnHost.Server.Items("DrawingMarkings").First(m => (int)m["TypeId"] == 1)["RowId"] });
            // The response opens asynchronously, so the host waits for the form.
            AppOnHost.WaitFor(() => AppOnHost.Session.Activity is CreateEditSchemeActivity);
            Assert.Contains("All questions have been answered.", Run("show"));
            Run("back", "back", "back");
        }

        [Fact]
        public void AResponseIsStartedFromAMarkingOnADrawing()
        {
            OpenSchemes("Kvalitetssikring");
            Run("back");
            // Create from drawing is offered by a long press on the function's row in the
            // project's function list.
            Run("longclick list " + Row("Kvalitetssikring"), "dialog \"Create from drawing\"");
            Run("item itemList " + Row("Arkitekt"));
            // Tapping the image places a marking, and saving leads to the scheme picker.
            Run("item itemList " + Row("A-102"), "click imageView", "menu menu_save");
            Assert.IsType<SchemeFromDrawingActivity>(AppOnHost.Session.Activity);
            Run("item list " + Row("Modtagekontrol"));
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            Run("click \"1. Er leverancen komplet?\"", "click btn_answer_picker", "dialog Yes", "click btn_save", "back", "click \"Save response\"", "dialog \"Save on server\"");
            // Back on the sheet for the next marking; the response went to the server with its marking.
            Assert.IsType<ixdaNix.Activities.Drawings.DrawingActivity>(AppOnHost.Session.Activity);
            var header = ServerHeaders(1).Last();
            // Single: exactly one marking with TypeId 1 points at the new header's id, and its
            // sheet UId is that of the A-102 sheet.
            var mark = AppOnHost.Server.Items("DrawingMarkings").Single(m => (int)m["TypeId"] == 1 && (int)m["RowId"] == (int)header["Id"]);
            Assert.Equal((string)AppOnHost.Server.Items("DrawingSheets").First(d => ((string)d["Name"]).StartsWith("A-102"))["UId"], (string)mark["DrawingUId"]);
            // Leaving the sheet ends the run, so the next response starts as usual.
            Run("back");
            Assert.False(AppLibrary.DrawingOverviewModel.Current.CreateFromDrawing);
            Run("back", "back");
        }

        [Fact]
        public void AnOptionalSignatureRuleIsSkippedAndTheResponseSavedWithoutIt()
        {
            OpenSchemes("Kvalitetssikring");
            // Responses of Brandlukning are stored under scheme id 4.
            int before = ServerHeaders(4).Length;
            Run("item list " + Row("Brandlukning"), "dialog \"Create new\"", "click \"1. Er gennemføringen brandlukket?\"", "click btn_answer_picker", "dialog OK", "click btn_done",
                "click \"Save response\"", "dialog \"Save on server\"");
            var rule = Run("show");
            Assert.Contains("txtHeader TextView \"Brandrådgiver\"", rule);
            // Here the skip button is visible: its line has no "gone" flag, unlike the mandatory
            // rule earlier.
            Assert.Contains("btnSkip DefaultButton\n", rule);
            Run("click btnSkip");
            WaitFor<SchemeOverviewActivity>();
            Assert.Equal(before + 1, ServerHeaders(4).Length);
            var header = ServerHeaders(4).Last();
            Assert.True((bool)header["Done"]);
            // The skipped rule leaves the header with no signatures at all.
            Assert.Null(header["Signatures"]);
        }

        [Fact]
        public void APhotoQuestionIsAnsweredWithAPictureTakenInItsDocumentation()
        {
            OpenSchemes("Kvalitetssikring");
            // Takes a picture from the question's documentation; the photo count updates
            // asynchronously, hence the wait.
            Run("item list " + Row("Modtagekontrol"), "click \"10. Foto af leverancen\"", "click btn_add_documentation", "click container_photo", "dialog 0", "click btn_take_picture");
            AppOnHost.WaitFor(() => Run("show").Contains("txt_photos_count TextView \"(1)\""));
            // Home leaves the documentation, and save moves on to the next question.
            Run("menu android:home", "click btn_save");
            Assert.Contains("txt_question TextView \"Kvittering fra chauffør\"", Run("show"));
        }

        [Fact]
        public void ANotOkAnswerAsksForATaskInTheChosenTaskFunction()
        {
            OpenSchemes("Kvalitetssikring", "Etageboliger");
            Run("item list " + Row("Tag"));
            // Not OK on this question opens the picker of task functions.
            Run("item list " + Row("Tagkontrol"), "click \"1. Er taget tæt?\"", "click btn_answer_picker", "dialog \"Not OK\"", "click btn_save");
            Assert.IsType<SelectTaskFromSchemeActivity>(AppOnHost.Session.Activity);
            Run("item recycler_view " + Row("Opgaver"));
            Assert.IsType<CreateTaskActivity>(AppOnHost.Session.Activity);
            // The chosen function becomes the task model's selected menu item.
            Assert.Equal("Opgaver", AppLibrary.NewDesign.TaskModel.Current.SelectedTaskMenuItem.Name);
            // The form starts with the question's text. Opgaver needs a responsible, which the scheme's function offers.
            Assert.Contains("Describe the task | Er taget tæt? Not OK", Run("type editPlacement Tag nord", "click btnDone", "show"));
            // Picks a responsible from the dialog, confirms and saves, which returns to the
            // response form.
            Run("type create_task_text_one Tagpap utæt", "click speechbubble_btn", "dialog \"Dorte Lund\"", "dialog OK", "click btnSave");
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            Run("click \"Save response\"", "dialog \"Save on server\"");
            var task = AppOnHost.Server.Items("Tasks").Last();
            Assert.Equal("Tagpap utæt", (string)task["Text1"]);
            // UserIds holds only the id of the chosen responsible.
            Assert.Equal(new[] { 4 }, task["UserIds"].Values<int>());
            // Exactly one task is tied to that response's id.
            Assert.Single(AppOnHost.Server.Items("Tasks"), t => (int?)t["SchemeResponseId"] == (int)task["SchemeResponseId"]);
            // Done with the task, its function no longer decides the location of what follows (documentation's map).
            Assert.Null(AppLibrary.NewDesign.TaskModel.Current.SelectedTaskMenuItem);
            // Nor is the next task, made in a function, tied to that response.
            Run("back");
            // Creates a task directly in the Ordrer function, with a placement and a text.
            Run("item list " + Row("Ordrer"), "dialog Create", "type editPlacement Opgang A", "click btnDone", "type create_task_text_one Tagrende løs",
                "click btnSave", "dialog \"Save on server\"");
            // Its SchemeResponseId is 0, so it isn't tied to the earlier response.
            Assert.Equal(0, (int)AppOnHost.Server.Items("Tasks").Last(t => (string)t["Text1"] == "Tagrende løs")["SchemeResponseId"]);
        }
    }
}
