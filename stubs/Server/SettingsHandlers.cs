// Stand-in for the company's web API: time registrations (a project's settings, the user's
// registrations), the device databases sent to support (Utils/UploadDatabase) and the debug
// databases handed back from them (app-versions/debug_databases/login.db and data.db).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        private string DatabaseDir => Path.Combine(DataDir, "databases");

        /// <summary>
        /// The master project's settings; a project without them has Mode None (-1).
        /// </summary>
        private JObject TimeReg_GetSettings(Call c)
        {
            var project = Find("Projects", c.Int("projectId"));
            if (project == null || !CanSee(c.User, project))
            {
                return null;
            }
            int master = (int?)project["MasterProjectId"] ?? (int)project["Id"];
            var setting = Items("TimeRegSettings").FirstOrDefault(s => (int)s["ProjectId"] == master);
            return setting ?? new JObject { ["Mode"] = -1, ["ProjectId"] = master };
        }

        /// <summary>
        /// The user's registrations on the project.
        /// </summary>
        private JArray TimeReg_GetByProject(Call c)
        {
            return new JArray(Items("TimeRegs").Where(t => (int)t["ProjectId"] == c.Int("projectId") && (int)t["UserId"] == (int?)c.User?["Id"]));
        }

        /// <summary>
        /// Stores the registrations as the user's, each with a new id; refused as a whole when one
        /// is on a project the user can't see or without time registration.
        /// </summary>
        private JObject TimeReg_CreateMultiple(Call c)
        {
            var regs = (c.Json as JArray)?.OfType<JObject>().ToList();
            if (c.User == null || regs == null || regs.Count == 0)
            {
                return Env(null, false, "No registrations.");
            }
            string error = regs.Select(r => TimeRegError(c, r)).FirstOrDefault(e => e != null);
            if (error != null)
            {
                return Env(null, false, error);
            }
            var list = Data["TimeRegs"] as JArray ?? (JArray)(Data["TimeRegs"] = new JArray());
            foreach (var reg in regs)
            {
                var stored = (JObject)reg.DeepClone();
                stored["Id"] = stored["ServerId"] = list.OfType<JObject>().Select(t => (int)t["Id"]).DefaultIfEmpty(0).Max() + 1;
                stored["UserId"] = c.User["Id"];
                stored["ServerStatus"] = 10;
                list.Add(stored);
            }
            Save();
            return Env(regs.Count);
        }

        private string TimeRegError(Call c, JObject reg)
        {
            var project = Find("Projects", (int?)reg["ProjectId"] ?? 0);
            if (project == null)
            {
                return "The project does not exist.";
            }
            if (!CanSee(c.User, project) || (int?)TimeReg_GetSettings(new Call { Query = { ["projectId"] = project["Id"].ToString() } })?["Mode"] == -1)
            {
                return "The project has no time registration.";
            }
            return (int?)reg["Minutes"] > 0 ? null : "The registration has no time.";
        }

        /// <summary>
        /// Body: the registration with its server id. Only the user's own, and not when the
        /// project's settings block changes.
        /// </summary>
        private JObject TimeReg_Update(Call c)
        {
            var reg = c.Json as JObject;
            var stored = TimeRegOf(c, (int?)reg?["ServerId"] ?? 0);
            if (stored == null)
            {
                return Env(null, false, "The registration does not exist.");
            }
            if (TimeRegBlocked(stored))
            {
                return Env(null, false, "Registrations on this project cannot be changed.");
            }
            string error = TimeRegError(c, reg);
            if (error != null)
            {
                return Env(null, false, error);
            }
            foreach (var name in new[] { "ProjectId", "Start", "Minutes", "Pause", "ActivityIds", "Description", "Responses" })
            {
                stored[name] = reg[name];
            }
            Save();
            return Env(null);
        }

        private JObject TimeReg_Delete(Call c)
        {
            var stored = TimeRegOf(c, c.Int("id"));
            if (stored == null)
            {
                return Env(null, false, "The registration does not exist.");
            }
            if (TimeRegBlocked(stored))
            {
                return Env(null, false, "Registrations on this project cannot be changed.");
            }
            stored.Remove();
            Save();
            return Env(null);
        }

        private JObject TimeRegOf(Call c, int id) => Items("TimeRegs").FirstOrDefault(t => (int)t["Id"] == id && (int)t["UserId"] == (int?)c.User?["Id"]);

        private bool TimeRegBlocked(JObject reg) => (bool?)TimeReg_GetSettings(new Call { Query = { ["projectId"] = reg["ProjectId"].ToString() } })?["BlockChanges"] ?? false;

        /// <summary>
        /// Keeps the posted database as databases/FILENAME when its SHA-512 (Base64) matches sha.
        /// </summary>
        private object Utils_UploadDatabase(Call c)
        {
            string name = Path.GetFileName(c.Str("fileName") ?? "");
            string sha;
            using (var hash = SHA512.Create())
            {
                sha = Convert.ToBase64String(hash.ComputeHash(c.Bytes));
            }
            if (c.User == null || name.Length == 0 || sha != c.Str("sha"))
            {
                throw new InvalidDataException("The database did not arrive whole.");
            }
            Directory.CreateDirectory(DatabaseDir);
            File.WriteAllBytes(Path.Combine(DatabaseDir, name), c.Bytes);
            return Env(null);
        }

        /// <summary>
        /// The debug databases are the latest ones sent to support: the login database and the
        /// customer database.
        /// </summary>
        private object Debug_Databases_Login_Db(Call c) => LatestDatabase(n => n.StartsWith("Login_"));

        private object Debug_Databases_Data_Db(Call c) => LatestDatabase(n => n.StartsWith("branoVikDB_"));

        private object LatestDatabase(Func<string, bool> match)
        {
            var file = Directory.Exists(DatabaseDir) ? new DirectoryInfo(DatabaseDir).GetFiles().Where(f => match(f.Name)).OrderBy(f => f.LastWriteTimeUtc).LastOrDefault() : null;
            if (file == null)
            {
                throw new FileNotFoundException("No database has been sent.");
            }
            return File.ReadAllBytes(file.FullName);
        }
    }
}
