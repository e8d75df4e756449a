/*
 * Checks the app's local SQLite storage through its manager singletons. The tests cover switching
 * the active login, the customer database's tables and its schema updates, and round trips of
 * tasks, time entries and scheme folders. The constructor runs LoggedInUser.Ensure before every
 * test, because xUnit builds a new instance for each test method. The tests share one database on
 * disk, so the counts they assert hold only while no other test writes tasks on project 501 or
 * scheme folders.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLibrary.Database;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using Xunit;

namespace AppLibrary.Tests
{
    public class DatabaseTests
    {
        public DatabaseTests() => LoggedInUser.Ensure();

        [Fact]
        public async System.Threading.Tasks.Task TheLastPreparedUserIsTheOnlyActiveOne()
        {
            // Preparing user 2 must make that user the active login, and it must be the only login
            // flagged ActiveUser.
            await LoginHelper.Current.Prepare(LoggedInUser.User(2, "bent"));
            var active = LoginDBHandler.Current.GetActive();
            Assert.True(active.Success);
            Assert.Equal("bent", ((BranoVikUser)active.Data).Username);
            var logins = (List<BranoVikUser>)LoginDBHandler.Current.GetAllLogins().Data;
            Assert.Equal(new[] { "bent" }, logins.Where(u => u.ActiveUser).Select(u => u.Username));

            // Preparing a second user moves the active flag to user 1 and keeps both logins, so
            // GetAllLogins returns two rows rather than replacing the first one.
            await LoginHelper.Current.Prepare(LoggedInUser.User(1, "anna"));
            Assert.Equal(1, ((BranoVikUser)LoginDBHandler.Current.GetActive().Data).UserId);
            Assert.Equal(2, ((List<BranoVikUser>)LoginDBHandler.Current.GetAllLogins().Data).Count);
        }

        [Fact]
        public void SetUpCreatesEveryManagersTablesAndRunsAllUpdates()
        {
            // Opens the customer database file directly, not through a manager, so the check sees
            // the tables that set-up actually created.
            var path = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
            var tables = new List<string>();
            using (var conn = new SqliteConnection("Data Source=" + path + ";Version=3"))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT name FROM sqlite_master WHERE type='table'";
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read()) tables.Add(reader.GetString(0).ToLowerInvariant());
                }
            }
            foreach (var t in new[] { "task", "taskstatus", "schemefolder", "report", "reportinput", "documentationfolder",
                                      "product", "equipment", "taskequipmentresponse", "settings", "project" })
                Assert.Contains(t, tables);
            // Update must succeed on an already set-up database and leave it at schema version 75,
            // so this number has to follow any new schema update.
            Assert.True(DBUpdater.Update());
            Assert.Equal(75, DBUpdater.VersionNr);
        }

        /// <summary>
        /// Every field a round trip can lose is set: the id lists are empty rather than null, and
        /// the deadline and the assignees 1 and 3 are checked after reading back.
        /// </summary>
        static Task NewTask(int projectId, int menuItemId, string name) => new Task
        {
            ProjectId = projectId, MenuItemId = menuItemId, Name = name, Status = 5, UserId = 1,
            Datetime = new System.DateTime(2026, 12, 1, 8, 0, 0), Deadline = new System.DateTime(2026, 12, 24),
            UserIds = new List<int> { 1, 3 }, UserGroupIds = new List<int>(), EntrepriseIds = new List<int> { 9 },
            ObserverUserIds = new List<int>()
        };

        [Fact]
        public void LocalTasksAreSavedAndReadBackByProjectAndFunction()
        {
            Assert.True(TaskManager.Current.TaskCreate(NewTask(501, 11, "Fix railing")).Success);
            Assert.True(TaskManager.Current.TaskCreate(NewTask(501, 12, "Paint wall")).Success);
            // Filtering on project 501 and function 11 must return only the first of the two tasks
            // just created.
            var onFunction = TaskManager.Current.GetLocalTasksOnProject(501, 11);
            var task = Assert.Single(onFunction);
            Assert.Equal("Fix railing", task.Name);
            Assert.Equal(new List<int> { 1, 3 }, task.UserIds);
            Assert.Equal(new System.DateTime(2026, 12, 24), task.Deadline);
            // Function id 0 means every function of the project, so both tasks count, while
            // function 12 alone has one.
            Assert.Equal(2, TaskManager.Current.GetLocalTasksOnProject(501, 0).Count);
            Assert.Equal(1, TaskManager.Current.CountLocalTasks(501, 12));
        }

        [Fact]
        public void ATimeEntrysNewMinutesAndASettingsMultipleActivitiesAreKept()
        {
            var reg = new AppLibrary.Model.TimeRegModel.TimeReg { UserId = 1, ProjectId = 501, Start = new System.DateTime(2026, 12, 1, 7, 0, 0), Minutes = 30,
                ActivityIds = new List<int> { 4 }, Description = "Opmåling" };
            // SaveResponse returns the new entry's id in Data, and the update below must use that
            // id.
            reg.Id = (int)TimeRegManager.Current.SaveResponse(reg).Data;
            reg.Minutes = 45;
            Assert.True(TimeRegManager.Current.UpdateResponse(reg).Success);
            // Reading the list back must show 45 minutes, which proves the update replaced the
            // stored row instead of adding a second one.
            Assert.Equal(45, TimeRegManager.Current.GetResponseList().Single(r => r.Id == reg.Id).Minutes);
            Assert.True(TimeRegManager.Current.SaveSetting(new AppLibrary.Model.TimeRegModel.TimeRegSetting { ProjectId = 501, CanSelectMultipleActivities = true }));
            Assert.True(((AppLibrary.Model.TimeRegModel.TimeRegSetting)TimeRegManager.Current.GetSetting(501).Data).CanSelectMultipleActivities);
        }

        [Fact]
        public void SavingSchemeFoldersReplacesTheOldTreeAndFiltersByParent()
        {
            // The first save holds a folder named Old, which the second save must remove.
            SchemeManager.Current.SaveSchemeFolders(new List<SchemeFolder> { new SchemeFolder { Id = 1, Name = "Old", ParentId = 0 } });
            Assert.True(SchemeManager.Current.SaveSchemeFolders(new List<SchemeFolder>
            {
                new SchemeFolder { Id = 2, Name = "Safety", ParentId = 0 },
                new SchemeFolder { Id = 3, Name = "Scaffolds", ParentId = 2 },
                new SchemeFolder { Id = 4, Name = "Cranes", ParentId = 2 },
            }).Success);
            Assert.Equal(new[] { "Safety" }, SchemeManager.Current.GetFolders(0).Select(f => f.Name));
            Assert.Equal(new[] { "Cranes", "Scaffolds" }, SchemeManager.Current.GetFolders(2).Select(f => f.Name).OrderBy(n => n));
            // All folders together count three, not four, so saving a folder list replaces the
            // whole stored tree.
            Assert.Equal(3, SchemeManager.Current.GetFolders().Count);
        }
    }
}
