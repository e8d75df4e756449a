/*
 * Checks that the text manager reads an XML localization file with nested namespaces, looks texts
 * up by the dotted namespace path, and fills named placeholders from an anonymous object's
 * properties using each placeholder's format. The file is added under a Danish file name, so only
 * the Danish culture finds its texts.
 */
using System.Globalization;
using System.IO;
using System.Text;
using AppLibrary.Localization;
using Xunit;

namespace AppLibrary.Tests
{
    public class TextManagerTests
    {
        const string Texts = @"<texts><namespace name=""App""><namespace name=""Tasks"">
<string key=""Deadline"">Deadline {date:dd-MM-yyyy} for {name}</string><string key=""Title"">Tasks</string>
</namespace></namespace></texts>";

        [Fact]
        public void ReadsNestedNamespacesAndFillsNamedValues()
        {
            var manager = (TextManager)TextManager.Current;
            manager.AddLocalizationFile("Texts.da.xml", new MemoryStream(Encoding.UTF8.GetBytes(Texts)));
            manager.ParseLocalizationFiles();
            var danish = CultureInfo.CreateSpecificCulture("da-DK");
            Assert.Equal("Deadline 24-12-2026 for Anna",
                manager.Get(danish, "App.Tasks", "Deadline", new { date = new System.DateTime(2026, 12, 24), name = "Anna" }));
            Assert.Equal("Tasks", manager.Get(danish, "App.Tasks", "Title"));
            // A culture for which no file was added gets an empty string back, not an error.
            Assert.Equal("", manager.Get(CultureInfo.CreateSpecificCulture("en-GB"), "App.Tasks", "Title"));
        }
    }
}
