/*
 * Checks three things a scheme response depends on. First, validation rules are saved through
 * SchemeValidationManager and then looked up by the rule id on a question in
 * SchemeValidationHelper.ValidateQuestion. Second, SchemeModel.SelectScheme reports the control
 * amount from the selected project and the response headers stored on the device. Third,
 * QuestionResponseViewModel's save options follow the scheme, the stored save mode, offline mode
 * and inspection mode. These are shared singletons, so every test sets its own project and puts
 * back what it changed before it ends.
 */
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.SignatatureRule;
using Xunit;
using Interval = AppLibrary.Model.SchemeValidationRuleInterval;

namespace AppLibrary.Tests
{
    /// <summary>The rules a scheme response rests on: validation intervals, the control amount, and which save
    /// options the response offers.</summary>
    public class SchemeRuleTests
    {
        public SchemeRuleTests() => LoggedInUser.Ensure();

        /// <summary>
        /// Builds one interval with two bounds. A null alert text gives an interval with no event.
        /// </summary>
        static Interval Alert(string v1, Interval.OperatorType op1, string v2, Interval.OperatorType op2, string alert) => new Interval
        {
            Value1 = v1, Operator1 = op1, Value2 = v2, Operator2 = op2,
            Event = alert == null ? null : new SchemeValidationRuleIntervalEvent { Type = SchemeValidationRuleIntervalEvent.EventType.Alert, Alert = alert }
        };

        /// <summary>A rule whose intervals (and their events) get ids under it, as the server sends them.</summary>
        static SchemeValidationRule Rule(int id, SchemeValidationRule.RuleType type, params Interval[] intervals)
        {
            // Interval ids are the rule id times ten plus the position, so rule 801's intervals
            // get 8010, 8011 and 8012, and each event takes its interval's id.
            for (int i = 0; i < intervals.Length; i++)
            {
                intervals[i].Id = id * 10 + i;
                intervals[i].SchemeValidationRuleId = id;
                if (intervals[i].Event != null) intervals[i].Event.Id = intervals[i].Id;
            }
            return new SchemeValidationRule { Id = id, Type = type, Intervals = intervals.ToList() };
        }

        /// <summary>
        /// The question gets id 9000 plus the rule id (9801 for rule 801) and points at the rule by
        /// its id. The result is the alert text of every event whose interval the value falls into.
        /// </summary>
        static string[] Alerts(int ruleId, int answerType, string value) =>
            SchemeValidationHelper.ValidateQuestion(new SchemeQuestion { Id = 9000 + ruleId, AnswerTypeId = answerType, SchemeValidationRuleId = ruleId }, value).Select(e => e.Alert).ToArray();

        [Fact]
        public void AnswersAreCheckedAgainstTheirRulesIntervals()
        {
            var lt = Interval.OperatorType.LessThan; var le = Interval.OperatorType.LessThanOrEqual; var eq = Interval.OperatorType.Equal;
            // The rules must be stored before ValidateQuestion can find them by id.
            Assert.True(SchemeValidationManager.Current.SaveRules(new List<SchemeValidationRule>
            {
                Rule(801, SchemeValidationRule.RuleType.Integer, Alert("5", lt, "10", le, "6 to 10"), Alert(null, lt, "5", le, "up to 5"), Alert("10", lt, null, lt, null)),
                Rule(802, SchemeValidationRule.RuleType.Double, Alert("18", lt, null, lt, "too wet")),
                Rule(803, SchemeValidationRule.RuleType.Date, Alert(null, lt, "01-03-2025 00:00:00", lt, "too early")),
                Rule(804, SchemeValidationRule.RuleType.YesNo, Alert("false", eq, null, eq, "call the supplier")),
            }));
            // Lower bound exclusive (LessThan), upper bound inclusive (LessThanOrEqual); an interval without an event is not reported.
            Assert.Equal(new[] { "up to 5" }, Alerts(801, 4, "5"));
            Assert.Equal(new[] { "6 to 10" }, Alerts(801, 4, "6"));
            Assert.Equal(new[] { "6 to 10" }, Alerts(801, 4, "10"));
            // The value 11 falls only into the interval above 10, which has no event, so nothing
            // is reported.
            Assert.Empty(Alerts(801, 4, "11"));
            // An answer that does not parse gives no alerts rather than an error.
            Assert.Empty(Alerts(801, 4, "not a number"));
            // A decimal comma reads as a point.
            Assert.Equal(new[] { "too wet" }, Alerts(802, 5, "18,5"));
            // The value 18 itself is not above the exclusive lower bound of 18, so it is not too
            // wet.
            Assert.Empty(Alerts(802, 5, "18"));
            // Dates are given as day-month-year. The bound is exclusive, so the first of March
            // itself passes.
            Assert.Equal(new[] { "too early" }, Alerts(803, 8, "28-02-2025"));
            Assert.Empty(Alerts(803, 8, "01-03-2025"));
            // "False" matches the rule's "false", so the comparison ignores case.
            Assert.Equal(new[] { "call the supplier" }, Alerts(804, 1, "False"));
            Assert.Empty(Alerts(804, 1, "true"));
            // A question without a rule has nothing to check.
            Assert.Empty(Alerts(0, 4, "7"));
        }

        [Fact]
        public async System.Threading.Tasks.Task TheControlAmountAsksOnceCountingLocalResponsesToo()
        {
            // SelectScheme works on the selected project, so each test sets its own project.
            ProjectModel.Current.SelectedProject = new Project { Id = 701, MasterProjectId = 701 };
            var scheme = new MinimalSchemeData { Id = 7001, TotalQuestionCount = 3, ControlAmount = 2, NumberOfAnswers = 2, ControlAmountOnSubProject = true };
            // With no questions the answer is NoQuestions, even though the control amount is
            // reached.
            Assert.Equal(SchemeCreateMode.NoQuestions, await SchemeModel.Current.SelectScheme(new MinimalSchemeData { Id = 7001, ControlAmount = 2, NumberOfAnswers = 2 }));
            // Two server answers reach the control amount of 2.
            Assert.Equal(SchemeCreateMode.ControlAmountReached, await SchemeModel.Current.SelectScheme(scheme));
            // Answering No clears the check, so the next start asks again.
            SchemeModel.Current.ClearControlAmountCheck();
            Assert.Equal(SchemeCreateMode.ControlAmountReached, await SchemeModel.Current.SelectScheme(scheme));
            // Clears the check so the local count below is tested from a fresh state.
            SchemeModel.Current.ClearControlAmountCheck();

            // One answer on the server and one only on the device reach the amount of 2 together.
            scheme.NumberOfAnswers = 1;
            // One response header is stored only on the device, for the same scheme and project.
            SchemeManager.Current.SchemeResponseHeaderSave(new SchemeResponseHeader { SchemeId = 7001, ProjectId = 701, Name = "local", Date = System.DateTime.Now });
            // One server answer plus one local header makes 2, which gives the mode that names the
            // local responses.
            Assert.Equal(SchemeCreateMode.ControlAmountReachedWithLocal, await SchemeModel.Current.SelectScheme(scheme));
            // Clears the check so later tests of this singleton start fresh.
            SchemeModel.Current.ClearControlAmountCheck();
        }

        [Fact]
        public async System.Threading.Tasks.Task TheSaveOptionsFollowTheSaveModePartialAnswersOfflineAndInspection()
        {
            ProjectModel.Current.SelectedProject = new Project { Id = 702, MasterProjectId = 702 };
            var scheme = new Scheme { Id = 7002, Name = "Round", Questions = new List<SchemeQuestion> { new SchemeQuestion { Id = 70021, AnswerTypeId = 1 } },
                Sections = new List<SchemeQuestionSection>(), SignatureRules = new List<SignatureRule>(), EntrepriseIds = new List<int>() };
            // The scheme must be set before Begin, which starts the response for it.
            SchemeModel.Current.SetScheme(scheme);
            await QuestionResponseViewModel.Current.Begin(0);
            var vm = QuestionResponseViewModel.Current;
            var texts = (TextManager)TextManager.Current;
            // Loads the two save texts from memory and sets the culture to "en", so GeneralTexts
            // gives these strings. The assertions then compare against those properties rather
            // than fixed words.
            texts.AddLocalizationFile("Schemes.xml", new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(
                "<texts><namespace name=\"App\"><namespace name=\"General\"><string key=\"SaveLocal\">Save locally</string><string key=\"SaveOnServer\">Save on server</string></namespace></namespace></texts>")));
            texts.ParseLocalizationFiles();
            texts.CurrentCulture = new System.Globalization.CultureInfo("en");
            string local = GeneralTexts.TextSaveLocally, server = GeneralTexts.TextSaveOnServer;
            try
            {
                // Unanswered, without partial answers: only on the device.
                Assert.Equal(new[] { local }, vm.SaveOptions);
                scheme.AllowPartialAnswers = true;
                // Allowing partial answers adds the server option after the local one.
                Assert.Equal(new[] { local, server }, vm.SaveOptions);
                // A choice maps by its position in the list; position 2 is past both options and
                // cancels.
                Assert.Equal(ExitMode.Server, vm.SaveOptionSelect(1));
                Assert.Equal(ExitMode.Local, vm.SaveOptionSelect(0));
                Assert.Equal(ExitMode.Cancel, vm.SaveOptionSelect(2));

                SettingsManager.Current.Save(SettingsValues.SAVE_MODE_KEY, "server");
                await SettingsValues.ReloadStandardSaveMode();
                // The stored save mode "server" takes away the local option, but only once
                // ReloadStandardSaveMode has read the mode again.
                Assert.Equal(new[] { server }, vm.SaveOptions);
                scheme.AllowPartialAnswers = false;
                // Without partial answers an unanswered response can only be saved locally, even
                // in server mode.
                Assert.Equal(new[] { local }, vm.SaveOptions);
                scheme.AllowPartialAnswers = true;

                SettingsHelper.Current.OfflineModeEnabled = true;
                // Offline mode leaves only the local option.
                Assert.Equal(new[] { local }, vm.SaveOptions);
                SettingsHelper.Current.OfflineModeEnabled = false;

                // An inspection asks for its note instead.
                vm.InInspectionMode = true;
                // This label is a fixed string, not one from the loaded localization file.
                Assert.Equal(new[] { "Inspection" }, vm.SaveOptions);
                Assert.Equal(ExitMode.ShowInspectionNote, vm.SaveOptionSelect(0));
            }
            finally
            {
                // Puts the shared settings back, even when an assertion fails. The save mode is
                // stored as "both" and reloaded, so later tests do not inherit the server mode.
                vm.InInspectionMode = false;
                texts.CurrentCulture = null;
                SettingsHelper.Current.OfflineModeEnabled = false;
                SettingsManager.Current.Save(SettingsValues.SAVE_MODE_KEY, "both");
                await SettingsValues.ReloadStandardSaveMode();
            }
        }
    }
}
