// Stand-in for the company's web API: the Login and Password controllers (login with its lockout
// and version check, logout, push token, password change, one-time password).
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        /// <summary>
        /// MessageId of a login refused after too many failed attempts (LoginModel checks it).
        /// </summary>
        public const int TooManyFailedLoginAttempts = 429;
        private const string StartOnGlobalTasks = "7f5e4cb3-70c9-4c5a-88c0-940c796a828f";
        private const string StartOnEquipmentAdministration = "18f03a72-8609-49c2-a1ee-36b2ece4a3e3";
        private const string WrongLogin = "Wrong company number, user name or password.";

        private JObject Login_Login(Call c)
        {
            var user = (string)Company["Number"] == c.Str("companyid")?.Trim() ? FindUser(c.Str("userName")) : null;
            if (user == null)
            {
                return Env(null, false, WrongLogin);
            }
            int max = (int)Company["MaxFailedLogins"];
            if (((int?)user["FailedLogins"] ?? 0) >= max)
            {
                return Env(null, false, "Too many failed login attempts. Ask for a one-time password.", TooManyFailedLoginAttempts);
            }
            if ((string)user["Password"] != c.Str("password"))
            {
                user["FailedLogins"] = ((int?)user["FailedLogins"] ?? 0) + 1;
                Save();
                return (int)user["FailedLogins"] >= max ? Env(null, false, "Too many failed login attempts. Ask for a one-time password.", TooManyFailedLoginAttempts) : Env(null, false, WrongLogin);
            }
            if (OlderThan(c.Str("versionNr"), (string)Company["MinimumAppVersion"]))
            {
                return Env(new JObject { ["LoginMessage"] = new JObject { ["MustUpdate"] = true } }, true,
                    "This version of the app is too old. Please update the app to version " + Company["MinimumAppVersion"] + " or later.");
            }

            user["FailedLogins"] = 0;
            var devices = user["Devices"] as JObject ?? (JObject)(user["Devices"] = new JObject());
            devices[c.Str("deviceIdentifier") ?? ""] = new JObject
            {
                ["FirebaseToken"] = c.Str("firebaseToken"),
                ["PhoneBrand"] = c.Str("phonebrand"),
                ["PhoneModel"] = c.Str("phonemodel"),
                ["PhoneOsVersion"] = c.Str("phoneOsVersion"),
                ["VersionNr"] = c.Str("versionNr"),
                ["LastLogin"] = DateTime.Now
            };
            Save();

            var roles = Items("UserGroups").Where(g => Ids(user, "UserGroupIds").Contains((int)g["Id"]))
                .SelectMany(g => g["Roles"]?.Values<string>() ?? new string[0]).Select(x => x.ToLowerInvariant()).ToList();
            return Env(new JObject
            {
                ["LoginMessage"] = new JObject { ["MustUpdate"] = false },
                ["ApiKey"] = Company["ApiKey"],
                ["CompanyNumber"] = Company["Number"],
                ["CompanyName"] = Company["Name"],
                ["User"] = UserInfo(user),
                ["ProjectOverviewHeadline"] = Company["ProjectOverviewHeadline"],
                ["ColorTheme"] = Company["ColorTheme"],
                ["MenuItems"] = List("MenuItems"),
                ["TaskStatuses"] = List("TaskStatuses"),
                ["TaskStatusSchemes"] = List("TaskStatusSchemes"),
                ["Entrepriser"] = List("Entreprises"),
                ["UserGroups"] = List("UserGroups"),
                ["OtherUsers"] = OtherUsers(user),
                ["ModuleList"] = List("ExtraModules"),
                ["Phrases"] = List("Phrases"),
                ["TaskLists"] = List("TaskLists"),
                ["Priorities"] = List("Priorities"),
                ["SchemeValidationRules"] = List("SchemeValidationRules"),
                ["EquipmentFieldValues"] = List("EquipmentFieldValues"),
                ["SchemeFolders"] = List("SchemeFolders"),
                ["TimeRegActivities"] = List("TimeRegActivities"),
                ["EquipmentFieldLists"] = List("EquipmentFieldLists"),
                ["StorageEqTaskEvents"] = List("StorageEqTaskEvents"),
                ["ProductRoot"] = Data["ProductRoot"],
                ["EntrepriseProjectExceptions"] = List("EntrepriseProjectExceptions"),
                ["CurrentSystemAppVersion"] = Company["CurrentAppVersion"],
                ["ShowUpdateBar"] = OlderThan(c.Str("versionNr"), (string)Company["CurrentAppVersion"]),
                ["DeviceWarningsLeft"] = 0,
                ["StartingPage"] = roles.Contains(StartOnGlobalTasks) ? 1 : roles.Contains(StartOnEquipmentAdministration) ? 2 : 0
            });
        }

        private JObject Login_Logout(Call c)
        {
            (c.User?["Devices"] as JObject)?.Remove(c.Str("deviceIdentifier") ?? "");
            Save();
            return Env(null);
        }

        private JObject Login_UpdateFirebaseToken(Call c)
        {
            if (c.User == null)
            {
                return Env(null, false, "Not logged in");
            }
            var devices = c.User["Devices"] as JObject ?? (JObject)(c.User["Devices"] = new JObject());
            var device = devices[c.Str("deviceIdentifier") ?? ""] as JObject ?? (JObject)(devices[c.Str("deviceIdentifier") ?? ""] = new JObject());
            device["FirebaseToken"] = c.Str("firebaseToken");
            Save();
            return Env(null);
        }

        /// <summary>
        /// Answered with the Result itself (the client reads the whole body as Result).
        /// </summary>
        private JObject Login_UpdatePassword(Call c)
        {
            if (c.User == null || string.IsNullOrEmpty(c.Str("password")))
            {
                return Env(null, false, "The password could not be changed.");
            }
            c.User["Password"] = c.Str("password");
            c.User["OneTimePassword"] = false;
            c.User["FailedLogins"] = 0;
            Save();
            return Env(null, true, "The password has been changed.");
        }

        /// <summary>
        /// Replaces the password with a one-time password, unlocks the login and "sends" it: the
        /// mail is appended to outbox.txt in the data folder.
        /// </summary>
        private JObject Password_SendOneTimePassword(Call c)
        {
            var user = (string)Company["Number"] == c.Str("companyid")?.Trim() ? FindUser(c.Str("userName")) : null;
            if (user == null)
            {
                return Env(false, false, "Unknown company number or user name.");
            }
            const string chars = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var random = new Random();
            string password = new string(Enumerable.Range(0, 8).Select(x => chars[random.Next(chars.Length)]).ToArray());
            user["Password"] = password;
            user["OneTimePassword"] = true;
            user["FailedLogins"] = 0;
            Save();
            string to = (string)user["Email"] ?? (string)user["Username"];
            string mail = DateTime.Now.ToString("s") + " To: " + to + " - your one-time password for " + Company["Name"] + " (" + Company["Number"] + "), user " + user["Username"] + ": " + password;
            File.AppendAllText(Path.Combine(DataDir, "outbox.txt"), mail + Environment.NewLine);
            Console.WriteLine(mail);
            return Env(true, true, "A one-time password has been sent to " + to + ".");
        }

        /// <summary>
        /// The logged-in user as LoginResult.User and OfflineData.User.
        /// </summary>
        private static JObject UserInfo(JObject user)
        {
            return new JObject
            {
                ["Id"] = user["Id"],
                ["Name"] = (user["Firstname"] + " " + user["Lastname"]).Trim(),
                ["OneTimePassword"] = (bool?)user["OneTimePassword"] ?? false,
                ["TimeRegMode"] = user["TimeRegMode"] ?? -1,
                ["EntrepriseIds"] = new JArray(Ids(user, "EntrepriseIds")),
                ["UserGroupIds"] = new JArray(Ids(user, "UserGroupIds"))
            };
        }

        /// <summary>
        /// Everyone else (users and contacts) in the OtherUser shape.
        /// </summary>
        private JArray OtherUsers(JObject me)
        {
            return new JArray(Items("Users").Where(u => u != me).Select(u => new JObject
            {
                ["MasterType"] = u["MasterType"] ?? 2,
                ["Id"] = u["Id"],
                ["Firstname"] = u["Firstname"] ?? "",
                ["Lastname"] = u["Lastname"] ?? "",
                ["Email"] = u["Email"],
                ["Cellphone"] = u["Cellphone"],
                ["ProjectIds"] = new JArray(Ids(u, "ProjectIds"))
            }));
        }

        /// <summary>
        /// Compares dotted version numbers part by part; an unknown version is not older.
        /// </summary>
        private static bool OlderThan(string version, string than)
        {
            if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(than))
            {
                return false;
            }
            int[] Parts(string v) => v.Split('.').Select(p => int.TryParse(p, out var n) ? n : 0).Concat(new int[4]).Take(4).ToArray();
            var a = Parts(version);
            var b = Parts(than);
            for (int i = 0; i < 4; i++)
            {
                if (a[i] != b[i])
                {
                    return a[i] < b[i];
                }
            }
            return false;
        }
    }
}
