using System.Linq;
using System.Text.RegularExpressions;
using AppLibrary.NewDesign;
using ixdaNix.Activities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppOnHost.Tests
{
    public class SchemeTests
    {
        static string Run(params string[] commands) => AppOnHost.Run(commands);

        /// <summary>The index of the first row of a list (as show prints it) that contains the text.</summary>
        static int Row(string text)
        {
            var shown = Run("show");
            var m = Regex.Matches(shown, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline).Cast<Match>().FirstOrDefault(x => x.Groups[2].Value.Contains(text));
            Assert.True(m != null, "no row with '" + text + "' in\n" + shown);
            return int.Parse(m.Groups[1].Value);
        }

        static JObject[] ServerHeaders(int schemeId) => AppOnHost.Server.Items("SchemeResponseHeaders").Where(h => (int)h["SchemeId"] == schemeId).ToArray();

        /// <summary>Goes back to the project list's top as anna (logging in when needed), opens the project (by a text of
        /// its row) and its scheme function.</summary>
        static string OpenSchemes(string function, string project = "Ny skole med")
        {
            for (int i = 0; i < 10 && AppOnHost.Session.Activity != null && !(AppOnHost.Session.Activity is LoginActivity) && !(AppOnHost.Session.Activity is ProjectActivity); i++)
                Run("back", "dialog Yes");
            if (!(AppOnHost.Session.Activity is ProjectActivity) || AppLibrary.LoginHelper.Current.User?.Username != "anna")
                AppOnHost.LogIn();
            for (int i = 0; i < 5 && !Run("show").Contains("] Boligbyggeri"); i++)
                Run("back");
            if (project == "Etageboliger") Run("item list " + Row("Boligbyggeri"));
            for (int i = 0; i < 3 && !(AppOnHost.Session.Activity is AppFunctionActivity); i++)
                Run("item list " + Row(project));
            Run("item list " + Row(function));
            Assert.IsType<SchemeOverviewActivity>(AppOnHost.Session.Activity);
            return Run("show");
        }

        [Fact]
        public void SchemeFoldersAndSchemesAreBrowsedWithTheirBadges()
        {
            var shown = OpenSchemes("Kvalitetssikring", "Etageboliger");
            Assert.Contains("Råhus", shown);
            Assert.Contains("Slutgennemgang", shown);
            Assert.DoesNotContain("Opgangskontrol", shown);
            Run("item list " + Row("Råhus"));
            Run("item list " + Row("Opgange"));
            Assert.Contains("Opgangskontrol", Run("show"));
            Run("item list " + Row("Back"), "item list " + Row("Back"));
            Assert.Contains("Tag", Run("menu action_reload", "show"));

            Assert.Contains("Brandlukning | Awaiting 1 | Overdue 1", OpenSchemes("Kvalitetssikring"));
        }

        [Fact]
        public void StartingAResponseAsksToConfirmWhenTheControlAmountIsReached()
        {
            OpenSchemes("Arbejdsmiljø");
            Assert.Contains("2 / 1", Run("show"));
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
            Run("item list " + Row("Modtagekontrol"), "click \"1. Er leverancen komplet?\"", "click btn_answer_picker", "dialog No", "click btn_save");
            Assert.Contains("The question requires a comment.", Run("show"));
            Run("dialog 0", "type edittext_comment Mangler 2 paller", "click btn_save");
            Assert.Contains("kontakt leverandøren", Run("show"));
            // The answer No skips to the remarks, with their default value filled in.
            Assert.Contains("edittext_answer EditText \"Modtaget af Anna Holm\"", Run("dialog 0", "show"));
            Run("type edittext_answer Restlevering aftalt", "click btn_done");
            Assert.IsType<CreateEditSchemeActivity>(AppOnHost.Session.Activity);
            int before = ServerHeaders(1).Length;
            var saved = Run("click \"Save response\"", "dialog \"Save on server\"", "show");
            Assert.DoesNotContain("ProgressDialog", saved);
            Assert.IsType<SchemeOverviewActivity>(AppOnHost.Session.Activity);
            var header = ServerHeaders(1).Last();
            Assert.Equal(before + 1, ServerHeaders(1).Length);
            var values = header["Questions"].ToDictionary(r => (int)r["QuestionId"], r => (string)r["Value"]);
            Assert.Equal("false", values[101]);
            Assert.Equal("Restlevering aftalt", values[106]);
            Assert.Equal(new[] { 101, 102, 103, 104, 105, 106 }, values.Keys.OrderBy(x => x));
            Assert.False((bool)header["Done"]);
        }
    }
}
