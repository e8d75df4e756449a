// The host: plays Android's part for the app (there is no device here). It starts the app in a Session and reads plain
// commands, one a line, from a file given as argument or from standard input, standing for a user's taps:
//   show               the current screen: activity, views (id name, type, text, state), list items, menu, map pins, open dialog, toasts
//   type ID TEXT       types TEXT into a text field (or the field inside the view ID; an empty field by its hint)
//   click ID           taps a view (ID is an id name of ixdaNix.Resource.Id, android:NAME, or a shown text; "quote" texts with spaces)
//   longclick ID [N]   long-taps a view, or item N of a list
//   item ID N          taps item N of a list (also tab N of tabs, page N of a pager, suggestion N of an auto-complete field)
//   menu ID            picks an options menu item (or an item of the contextual bar or of a toolbar menu)
//   dialog N|TEXT      picks entry N or the entry/button named TEXT of the open dialog
//   scan TEXT          a barcode or NFC tag that the device reads
//   push JSON          a push message's data (e.g. {"messageType":"1","id":"7"}) delivered to the app's receiver
//   intent ACTION [NAME=VALUE ...]  another app's intent: starts the activity whose intent filter (AndroidManifest.xml) takes ACTION
//   pin N|TEXT         taps pin N of the map on the screen, or the one whose title starts with TEXT
//   notification TEXT  taps the posted notification whose title or text holds TEXT
//   pick YYYY-MM-DD|HH:MM  turns the date or time picker on the screen (a date or time dialog) to the value, before its OK
//   wait [SECONDS]     lets background work (downloads, uploads) go on for a while (default 1 s)
//   restart            closes every screen and opens the app again from its launcher
//   back, quit
// Usage: mono Host.exe [--app APPDIR] [--data DATADIR] [COMMANDFILE]. APPDIR is the AppLibrary folder (default: found
// above this program or the working folder, or ANDROID_APP_DIR); DATADIR keeps the app's data (default ./data, or
// ANDROID_DATA_DIR); HOME should be DATADIR too, as the app keeps its SQLite files in the personal folder.
using System;
using System.IO;
using System.Linq;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string app = Environment.GetEnvironmentVariable("ANDROID_APP_DIR"), data = Environment.GetEnvironmentVariable("ANDROID_DATA_DIR"), file = null;
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--app" && i + 1 < args.Length) app = args[++i];
                else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else file = args[i];
            }
            app = app ?? new[] { AppDomain.CurrentDomain.BaseDirectory, Environment.CurrentDirectory }.Select(FindApp).FirstOrDefault(d => d != null);
            if (app == null)
            {
                Console.Error.WriteLine("The app folder (AppLibrary) was not found; give it with --app.");
                return 2;
            }
            var session = new Session();
            Console.Write(session.Start(app, data ?? "data"));
            var input = file != null ? new StreamReader(file) : Console.In;
            var echo = file != null || Console.IsInputRedirected;
            while (true)
            {
                if (!echo) Console.Write("> ");
                var line = input.ReadLine();
                if (line == null || line.Trim() == "quit") break;
                if (line.Trim() == "" || line.TrimStart().StartsWith("#")) continue;
                if (echo) Console.WriteLine("> " + line.Trim());
                Console.Write(session.Run(line));
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }

        static string FindApp(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "AppLibrary", "FieldApp.csproj")))
                    return Path.Combine(d.FullName, "AppLibrary");
            return null;
        }
    }
}
