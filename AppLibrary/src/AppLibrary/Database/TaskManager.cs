/*
 * Keeps tasks, task statuses and their schemes, task comments, task lists, priority colours and
 * report rows in one local SQLite file, reached through a single lazily created instance. Reading
 * Current rebuilds the shared static connection string from Constants, and every method without a
 * command argument opens its own connection from it, so Current must be read before any call, and
 * Prepare should run before the other methods so the base tables exist. Most write methods run
 * inside a transaction, and many report failure through a Result instead of throwing. The Model
 * Manager helpers turn a caller-supplied WHERE fragment plus named parameters into SQL and map the
 * rows to model objects. The overloads that take a SqliteCommand run on the caller's connection
 * and transaction, so an insert, its text field values and documentation status changes can commit
 * together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Model;
using Newtonsoft.Json;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using TaskStatus = AppLibrary.Model.TaskStatus;
using System.IO;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    /// <summary>
    /// Data-access singleton for the local database. The constructor is private, so callers must go
    /// through Current, which also refreshes the file path and connection string that every method
    /// reads.
    /// </summary>
    public class TaskManager
    {
        /// <summary>
        /// The one shared instance, created on the first read of Current and reused after that.
        /// Nothing ever resets it.
        /// </summary>
        private static TaskManager cCurrentInstance;
        /// <summary>
        /// Full path of the database file, built from Constants by Current. Prepare uses it to
        /// decide whether the file must be created. It stays empty until Current has been read
        /// once.
        /// </summary>
        private static string mDBFilePath = string.Empty;
        /// <summary>
        /// Connection string shared by every method; each call opens a fresh connection with it. It
        /// stays empty until Current has been read, so a method reached before that would try to
        /// open a connection with no data source.
        /// </summary>
        private static string mConnectionString = string.Empty;


        /// <summary>
        /// Returns the shared instance and, on every read rather than only the first, recomputes
        /// the static path and connection string. A change to Constants.DBPath or
        /// Constants.CustomerDBName therefore takes effect on the next read of Current, even for
        /// code that kept a reference to the instance.
        /// </summary>
        public static TaskManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new TaskManager();
                }

                // Path.Combine joins the configured folder and file name with the platform's
                // separator, so the same code builds correct paths on each platform.
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                // Version=3 asks the provider for the SQLite 3 format. Every connection in this
                // class is opened from this exact string, so a change here affects all reads and
                // writes at once.
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        private TaskManager()
        {
        }

        /// <summary>
        /// Creates the database file if it is missing, then creates the base tables inside one
        /// transaction. Each statement is CREATE TABLE IF NOT EXISTS, so a second call leaves
        /// existing tables, their rows and their column sets untouched; it never adds columns to a
        /// table that already exists. Exceptions are not caught and reach the caller.
        /// </summary>
        internal void Prepare()
        {
            // The check uses the path from the last read of Current, so Current must have been
            // read before Prepare runs.
            if (!File.Exists(mDBFilePath))
            {
                // Creates an empty SQLite file so that the Open below works on a known path rather
                // than depending on the provider to create the file.
                SqliteConnection.CreateFile(mDBFilePath);
            }
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                // All CREATE statements share this transaction: either every table is created or,
                // if one statement throws, none of this call's changes are committed.
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    // Creates Tables
                    {
                        // One command object is reused for each CREATE by replacing CommandText
                        // between executions. None of these statements take parameters, so nothing
                        // needs clearing in between.
                        SqliteCommand cmd = conn.CreateCommand();
                        cmd.Transaction = trans;
                        // Task table
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS Task
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        UserId INTEGER,
                                        ProjectId INTEGER, 
                                        Datetime TEXT, 
                                        Deadline TEXT, 
                                        Name TEXT, 
                                        Text1 TEXT, 
                                        Text2 TEXT,
                                        StatusId INTEGER,
                                        NumberOfHours TEXT,
                                        GpsX TEXT,
                                        GpsY TEXT,
                                        UserIds TEXT,
                                        UserGroupIds TEXT,
                                        EntrepriseIds TEXT,
                                        TaskNumber INTEGER,
                                        MenuItemId INTEGER,
                                        TaskListId INTEGER,
                                        ServerId INTEGER,
                                        Status INTEGER,
                                        MyTask INTEGER
                                    );";
                        cmd.ExecuteNonQuery();

                        // Task type table
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TaskStatus
                                    ( 
                                        StatusId INTEGER,
                                        MenuItemId INTEGER,
                                        Status TEXT,
                                        StatusCode INTEGER
                                    );";
                        cmd.ExecuteNonQuery();

                        // Comment rows point to their task through TaskId; Id autoincrements, so
                        // inserts leave it out and read it back with last_insert_rowid.
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TaskComment
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        TaskId INTEGER,
                                        Comment TEXT,
                                        StatusId INTEGER,
                                        Datetime TEXT,
                                        ServerId INTEGER,
                                        Status INTEGER
                                    );";
                        cmd.ExecuteNonQuery();

                        // TaskList.Id is a plain primary key without AUTOINCREMENT. TaskListCreate
                        // supplies the Id itself, so inserting an Id that is already present
                        // fails.
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TaskList
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        ProjectId INTEGER,
                                        MenuItemId INTEGER,
                                        Name TEXT
                                    );";
                        cmd.ExecuteNonQuery();
                        
                        // Links a task status to schemes per project. There is no key on this
                        // table, so TaskStatusSave deletes a status's rows before it writes them
                        // again to avoid duplicates.
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TaskStatusScheme
                                    ( 
                                        TaskStatusId INTEGER,
                                        SchemeId INTEGER,
                                        Required INTEGER,
                                        ProjectId INTEGER
                                    );";
                        cmd.ExecuteNonQuery();
                        // This table has no key either. Each SavePriorities call appends rows, so
                        // PrioritiesClear has to run first when a full list is being replaced.
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS service_priority_colors
                                        ( 
                                            Id INTEGER,
                                            Color TEXT,
                                            Name TEXT,
                                            Priority INTEGER
                                        );";
                        cmd.ExecuteNonQuery();
                    }
                    // Commits every table creation at once. If any statement above throws, the
                    // using block disposes the transaction without committing and the exception
                    // leaves Prepare.
                    trans.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Deletes task rows by ServerId. Without a command it opens its own connection and
        /// transaction and commits. With a command it runs the delete on that command's own
        /// connection and transaction, and the local transaction opened here is disposed with no
        /// work on it. Any exception is written to the console and swallowed, so the caller gets no
        /// sign of failure.
        /// </summary>
        internal void TaskDeleteByServerId(int serverId, SqliteCommand command = null)
        {
            // The parameter name must match the @ServerId placeholder in the WHERE fragment passed
            // to DeleteTask, which binds parameters by dictionary key.
            Dictionary<string, object> taskParams = new Dictionary<string, object>();
            taskParams.Add("ServerId", serverId);
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        if (command == null)
                        {
                            using (SqliteCommand cmd = conn.CreateCommand())
                            {
                                cmd.Transaction = trans;
                                // DeleteTask clears the command's parameters before it binds
                                // these, so a fresh command needs no preparation beyond the
                                // transaction.
                                DeleteTask(cmd, "WHERE ServerId=@ServerId", taskParams);
                                trans.Commit();
                            }
                        }
                        else
                        {
                            // The supplied command is used as it is, so committing is left to
                            // whoever owns that command's transaction.
                            DeleteTask(command, "WHERE ServerId=@ServerId", taskParams);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
            }         
        }

        /// <summary>
        /// Replaces the local copies of the given tasks. It first deletes each one by ServerId,
        /// then inserts them all in one transaction, marking each as a stored task. An empty list
        /// does nothing and still reports success.
        /// </summary>
        internal Result TaskStoredSave(List<AppLibrary.Model.Task> taskList)
        {
            foreach (var task in taskList)
            {
                // With a single int argument, C# picks the overload that has no optional
                // parameter, so this calls the Result-returning TaskDeleteByServerId; its Result
                // is discarded. Each delete commits by itself before the insert transaction
                // starts, so if an insert fails only the inserts roll back and the old rows stay
                // deleted.
                this.TaskDeleteByServerId(task.ServerId);
            }
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;

                            foreach (var task in taskList)
                            {
                                // This changes the caller's object. UpdateTask later checks this
                                // value and skips documentation status changes for stored tasks.
                                task.TaskStatus = Model.Task.TaskStatusType.StoredTask;
                                // SaveTask may also set ServerId to the local Id when it is 0, and
                                // it inserts any text field values on the same command, inside
                                // this transaction.
                                this.SaveTask(cmd, task);
                            }
                            // One commit covers every insert. If any SaveTask throws, the
                            // transaction is disposed uncommitted and the catch below reports the
                            // failure.
                            trans.Commit();
                        }
                    }
                    conn.Close();
                    return new Result() { Success = true };
                }
            }
            catch (Exception e)
            {
                // Success is false and Message holds the full exception text, stack trace
                // included. Nothing is thrown to the caller.
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Builds a filtered SELECT over Task joined to project, maps every row to a Task and
        /// returns the list. Any exception, whether from SQL or from parsing a row, is printed and
        /// the method returns the tasks read before it, so a short or empty list does not by itself
        /// mean that nothing matched.
        /// </summary>
        public async Task<List<AppLibrary.Model.Task>> GetTasksForList(int projectId, IEnumerable<int> entrepriseIds, IEnumerable<int> priorityIds, int[] statusIds, int taskListId, ScheduledTypes scheduled, bool showAll)
        {
            List<AppLibrary.Model.Task> taskList = new List<AppLibrary.Model.Task>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // The query is put together in pieces: the selected columns and FROM/JOIN
                        // part, then the "only mine" clause, the status and priority lists, the
                        // task-list filter and the schedule filter. Every piece after the WHERE
                        // begins with AND or is followed by one, so the order cannot be changed
                        // freely.
                        string sql = "SELECT t.*";

                        // A projectId of 0 means all projects. Only a non-zero id adds the
                        // ProjectName column, which the row mapping later reads only in that same
                        // case.
                        if (projectId != 0)
                        {
                            cmd.Parameters.AddWithValue("ProjectId", projectId);
                            // The inner JOIN on project drops any task whose ProjectId has no
                            // project row. The LEFT JOIN to project_user keeps tasks without a
                            // membership row, and the current user's id is written straight into
                            // the SQL text. This branch ends with "AND " so the next clause
                            // continues the WHERE.
                            sql += ",p.Name AS ProjectName FROM Task t JOIN project p on p.Id = t.ProjectId LEFT JOIN project_user pu on pu.ProjectId = p.MasterProjectId AND pu.UserId=" + LoginHelper.Current.UserId + " WHERE t.ProjectId = @ProjectId AND ";
                        }
                        else
                        {
                            // Same joins without the project filter. The string ends right after
                            // WHERE, so the next clause has to be the first condition.
                            sql += " FROM Task t JOIN project p on p.Id = t.ProjectId LEFT JOIN project_user pu on pu.ProjectId = p.MasterProjectId AND pu.UserId=" + LoginHelper.Current.UserId + " WHERE ";
                        }

                        //add in case of "Only mine"
                        if (!showAll)
                            sql += "MyTask = 1 AND";

                        // The ids are joined as digits, so statusIds {1,4} gives " StatusId IN
                        // (1,4) ". SQLite accepts an empty list, IN (), which matches no row, so
                        // an empty statusIds array returns nothing.
                        sql += " StatusId IN (" + string.Join(",", statusIds) + ") ";
                        // Priority ids are joined the same way; an empty priorityIds likewise
                        // matches no task.
                        sql += "AND PriorityId IN (" + string.Join(",", priorityIds) + ") ";

                        // Filter on task list
                        if (taskListId != 0)
                        {
                            cmd.Parameters.AddWithValue("TaskListId", taskListId);
                            // Bound as a parameter. A taskListId of 0 means any task list.
                            sql += "AND TaskListId = @TaskListId ";
                        }
                        // Add Schedule Filter
                        if(!(scheduled.HasFlag(ScheduledTypes.NotScheduled) && scheduled.HasFlag(ScheduledTypes.Scheduled)))
                        {
                            if(scheduled.HasFlag(ScheduledTypes.NotScheduled))
                            {
                                // SaveTask writes "" when a task has no deadline, so both NULL and
                                // the empty string have to count as not scheduled.
                                sql += "AND (t.Deadline IS NULL OR t.Deadline = '')";
                            }
                            else if(scheduled.HasFlag(ScheduledTypes.Scheduled))
                            {
                                sql += "AND t.Deadline IS NOT NULL AND t.Deadline != ''";
                            }
                        }    
                        

                        // CommandText is assigned only once the whole string is built; the
                        // parameters were added to cmd along the way.
                        cmd.CommandText = sql + ";";

                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                var task = new AppLibrary.Model.Task();



                                // int.Parse throws on the empty string that a NULL column gives
                                // through ToString(). The outer catch then ends the whole read and
                                // returns the tasks collected so far.
                                task.Id = int.Parse(reader["Id"].ToString());
                                task.UserId = int.Parse(reader["UserId"].ToString());
                                task.ProjectId = int.Parse(reader["ProjectId"].ToString());

                                string datetime = reader["Datetime"].ToString();

                                // Parsed with Constants.CULTURE_INFO and no fallback, so a stored
                                // Datetime that culture cannot read ends the read just as a bad
                                // integer does.
                                task.Datetime = DateTime.Parse(datetime, Constants.CULTURE_INFO);

                                DateTime deadline;
                                // TryParse uses the current culture. An empty or unreadable value
                                // leaves Deadline at its default instead of failing the row;
                                // StartDatetime and RealDeadline below work the same way.
                                if (DateTime.TryParse(reader["Deadline"].ToString(), out deadline))
                                {
                                    task.Deadline = deadline;
                                }

                                DateTime startDatetime;
                                if (DateTime.TryParse(reader["StartDatetime"].ToString(), out startDatetime))
                                {
                                    task.StartDatetime = startDatetime;
                                }

                                DateTime realDeadline;
                                if (DateTime.TryParse(reader["RealDeadline"].ToString(), out realDeadline))
                                {
                                    task.RealDeadline = realDeadline;
                                }

                                task.Name = reader["Name"].ToString();
                                task.Text1 = reader["Text1"].ToString();
                                task.Text2 = reader["Text2"].ToString();
                                task.StatusId = int.Parse(reader["StatusId"].ToString());
                                task.PriorityId = int.Parse(reader["PriorityId"].ToString());

                                decimal numberOfHours;
                                // NumberOfHours is stored as text. TryParse keeps a blank or
                                // unreadable value from aborting the row and leaves the property
                                // at its default.
                                if (decimal.TryParse(reader["NumberOfHours"].ToString(), out numberOfHours))
                                {
                                    task.NumberOfHours = numberOfHours;
                                }

                                // A comma is swapped for a dot before the invariant parse, so a
                                // stored "12,5" is read as 12.5. An empty value still makes
                                // double.Parse throw and ends the read.
                                string x = reader["GpsX"].ToString().Replace(",", ".");
                                string y = reader["GpsY"].ToString().Replace(",", ".");

                                task.GpsX = double.Parse(x, System.Globalization.CultureInfo.InvariantCulture);
                                task.GpsY = double.Parse(y, System.Globalization.CultureInfo.InvariantCulture);

                                string userIdsString = reader["UserIds"].ToString();
                                if (!string.IsNullOrWhiteSpace(userIdsString))
                                {
                                    // A comma-separated id string such as "3,7" becomes [3, 7]. A
                                    // blank column leaves UserIds at the value the Task
                                    // constructor gave it, and a non-numeric entry throws. The
                                    // three id lists below follow the same rule.
                                    task.UserIds = new List<int>(userIdsString.Split(',').Select(id => int.Parse(id)));
                                }

                                string userGroupIdsString = reader["UserGroupIds"].ToString();
                                if (!string.IsNullOrWhiteSpace(userGroupIdsString))
                                {
                                    task.UserGroupIds = new List<int>(userGroupIdsString.Split(',').Select(id => int.Parse(id)));
                                }

                                string entrepriseIdsString = reader["EntrepriseIds"].ToString();
                                if (!string.IsNullOrWhiteSpace(entrepriseIdsString))
                                {
                                    task.EntrepriseIds = new List<int>(entrepriseIdsString.Split(',').Select(id => int.Parse(id)));
                                }

                                string observerUserIdsString = reader["ObserverUserIds"].ToString();
                                if (!string.IsNullOrWhiteSpace(observerUserIdsString))
                                {
                                    task.ObserverUserIds = new List<int>(observerUserIdsString.Split(',').Select(id => int.Parse(id)));
                                }

                                task.TaskNumber = int.Parse(reader["TaskNumber"].ToString());
                                task.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                task.TaskListId = int.Parse(reader["TaskListId"].ToString());
                                task.ServerId = int.Parse(reader["ServerId"].ToString());
                                task.Status = int.Parse(reader["Status"].ToString());

                                // MyTask is written as 1 or 0 by SaveTask, so only the text "1"
                                // counts as mine.
                                task.IsMine = reader["MyTask"].ToString().Equals("1");
                                task.SchemeResponseId = int.Parse(reader["SchemeResponseId"].ToString());
                                task.EquipmentListId = int.Parse(reader["EquipmentListId"].ToString());
                                // This list is read from the JSON column that SaveTask writes.
                                // GetTask instead loads the values through TaskTextFieldManager,
                                // so the two readers can return different lists if the two stores
                                // differ.
                                task.TaskTextFieldValues = JsonConvert.DeserializeObject<List<TaskTextFieldValue>>(reader["TaskTextFieldValues"].ToString());
                                task.ProjectAddress = reader["ProjectAddress"].ToString();

                                string hidden;
                                // Hidden has its own try, so a problem reading it is printed and
                                // the row is still added with Hidden at its default.
                                try
                                {
                                    task.Hidden = reader["Hidden"].ToString().Equals("1");
                                }
                                catch (Exception e)
                                {
                                    Console.WriteLine(e.Message);
                                }

                                // Only a 32-character value is parsed, which is the hyphen-free
                                // hex form. A hyphenated 36-character value or an empty column
                                // leaves DrawingMarkingUId at its default instead of throwing.
                                hidden = reader["DrawingMarkingUId"].ToString();
                                if (!string.IsNullOrWhiteSpace(hidden) && !string.IsNullOrEmpty(hidden) && hidden.Length == 32)
                                    task.DrawingMarkingUId = Guid.Parse(hidden);

                                // The ProjectName column exists only when projectId is non-zero.
                                // Testing projectId first keeps the reader from being asked for a
                                // column the query never selected.
                                if (projectId != 0 && reader["ProjectName"] != null)
                                {
                                    task.ProjectBreadcrumb = reader["ProjectName"].ToString();
                                }

                                taskList.Add(task);
                            }
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                // Prints the whole exception, then falls through so the partial list is returned
                // instead of an error.
                Console.WriteLine(e);
            }
            return taskList;
        }

        /// <summary>
        /// Counts matching comments by loading every matching row and taking the list size, rather
        /// than running COUNT in SQL. Exceptions from the query reach the caller.
        /// </summary>
        internal int CountCommentsForStatus(int projectId, int statusId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ProjectId", projectId);
            parameters.Add("StatusId", statusId);

            var list = this.GetTaskComment("WHERE ProjectId=@ProjectId AND StatusId=@StatusId;", parameters);
            return list.Count;
        }

        /// <summary>
        /// Returns stored tasks in Data, filtered by status and by any of menu item, project and
        /// MyTask. A value of -1 for one of those three leaves that filter out, and the default of
        /// -1 for myTask means both mine and not mine.
        /// </summary>
        internal Result TaskGetStoredOnProject(int menuItemId, int projectId, List<int> statusIds, int myTask = -1)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                // A parameter is added only when its filter is used, so the dictionary always
                // matches the placeholders in the WHERE string below.
                if (menuItemId != -1)
                {
                    parameters.Add("MenuItemId", menuItemId);
                }
                if (projectId != -1)
                {
                    parameters.Add("ProjectId", projectId);
                }
                if (myTask != -1)
                {
                    parameters.Add("MyTask", myTask);
                }
                // "WHERE 1=1" lets every optional clause start with AND. For menuItemId 4,
                // projectId -1, myTask -1 and statusIds [1, 2] the result is "WHERE 1=1  AND
                // MenuItemId=@MenuItemId  AND StatusId IN (1,2) ". An empty statusIds gives IN (),
                // which returns no tasks.
                string where = "WHERE 1=1 " + (menuItemId != -1 ? " AND MenuItemId=@MenuItemId " : "")
                                        + (myTask != -1 ? " AND MyTask=@MyTask " : "")
                                        + (projectId != -1 ? " AND ProjectId=@ProjectId " : "")
                                        + string.Format(" AND StatusId IN ({0}) ", string.Join(",", statusIds));

                // GetTask opens its own connection, and any exception from it, including a row
                // that fails to parse, turns into Success false below.
                var taskList = this.GetTask(where, parameters);

                return new Result() { Success = true, Data = taskList };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns tasks for one menu item in any project. The status=20 condition is fixed in the
        /// SQL, and statusIds filters StatusId.
        /// </summary>
        internal Result TaskGetGlobalStoredOnMenuItem(int menuItemId, List<int> statusIds)
        {
            try
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();

                parameters.Add("MenuItemId", menuItemId);
                string where = string.Format("WHERE status=20 AND MenuItemId=@MenuItemId AND StatusId IN ({0})", string.Join(",", statusIds));
                var taskList = this.GetTask(where, parameters);

                return new Result() { Success = true, Data = taskList };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Loads one task by its local Id, or by ServerId when isServerId is true, and returns it
        /// in Data, or null when nothing matches; Success is still true then. Only some fields are
        /// filled here: Name, UserId, ProjectId, ServerId, MenuItemId and the other columns stay at
        /// their defaults. Any exception gives Success false with no Message.
        /// </summary>
        public Result GetTaskFromId(int taskId, bool isServerId = false)
        {
            List<AppLibrary.Model.Task> tasks = new List<AppLibrary.Model.Task>();

            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Parameters.Clear();
                        // The same @Id parameter serves either column; only the WHERE text changes
                        // with isServerId.
                        cmd.CommandText = "SELECT DISTINCT task.* FROM Task " + (!isServerId ? "WHERE Id=@Id;" : "WHERE ServerId=@Id;");
                        Dictionary<string, object> param = new Dictionary<string, object>(); param.Add("Id", taskId);
                        foreach (var p in param)
                        {
                            cmd.Parameters.AddWithValue(p.Key, p.Value);
                        }
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                AppLibrary.Model.Task task = new AppLibrary.Model.Task();

                                // A NULL column comes back as DBNull, not null, so this branch
                                // runs for every row. An empty Datetime then makes DateTime.Parse
                                // throw, which fails the whole call through the outer catch.
                                if (reader["Datetime"] != null)
                                {
                                    task.Datetime = DateTime.Parse(reader["Datetime"].ToString());
                                }

                                // Unlike Datetime, the deadline is parsed only when it is
                                // non-empty and inside its own try, so a bad value is printed and
                                // Deadline stays unset while the row is still returned.
                                if (reader["DeadLine"] != null)
                                {
                                    string deadline = reader["DeadLine"].ToString();
                                    if (!string.IsNullOrEmpty(deadline))
                                    {
                                        try
                                        {
                                            task.Deadline = DateTime.Parse(deadline);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message);
                                        }
                                    }
                                }

                                if (reader["RealDeadline"] != null)
                                {
                                    string deadline = reader["RealDeadline"].ToString();
                                    if (!string.IsNullOrEmpty(deadline))
                                    {
                                        try
                                        {
                                            task.RealDeadline = DateTime.Parse(deadline);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message);
                                        }
                                    }
                                }
                                
                                // Only a 32-character value is parsed as a Guid. Anything else, an
                                // empty column included, gives an all-zero Guid.
                                task.DrawingMarkingUId = reader["DrawingMarkingUId"].ToString().Length == 32 ? Guid.Parse(reader["DrawingMarkingUId"].ToString()) : new Guid();

                                List<int> entrepriseIds = new List<int>();
                                // Entries that int.Parse rejects are skipped one by one. An empty
                                // column gives the list [""], and that single failed entry results
                                // in an empty list. "3,,5" gives [3, 5].
                                foreach (var entrpId in reader["EntrepriseIds"].ToString().Split(','))
                                {
                                    try
                                    {
                                        entrepriseIds.Add(int.Parse(entrpId));
                                    }
                                    catch
                                    {
                                    }
                                }

                                task.StatusId = int.Parse(reader["StatusId"].ToString());

                                task.EntrepriseIds = entrepriseIds;

                                // A value that int.Parse cannot read is swallowed and GpsX keeps
                                // its default; GpsY is handled the same way in a separate try.
                                try
                                {
                                    task.GpsX = int.Parse(reader["GpsX"].ToString());
                                }
                                catch
                                {
                                }

                                try
                                {
                                    task.GpsY = int.Parse(reader["GpsY"].ToString());
                                }
                                catch
                                {
                                }

                                task.Id = int.Parse(reader["Id"].ToString());
                                task.Text1 = reader["Text1"].ToString();
                                task.Text2 = reader["Text2"].ToString();
                                task.Hidden = reader["Hidden"].ToString().Equals("1");
                                task.PriorityId = int.Parse(reader["PriorityId"].ToString());
                                task.Hidden= reader["Hidden"].ToString().Equals("1");

                                tasks.Add(task);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception)
            {
                return new Result() { Success = false };
            }
            // FirstOrDefault gives null when no row matched, so callers must check Data for null
            // even though Success is true.
            return new Result() { Data = tasks.FirstOrDefault(), Success = true };
        }

        /// <summary>
        /// Deletes tasks for one menu item and project, limited to status=20 and, when statusIds
        /// has entries, to those StatusId values. The delete runs in one transaction, and any
        /// exception gives Success false.
        /// </summary>
        internal Result TaskStoredDeleteOnProject(int menuItemId, int projectId, List<int> statusIds = null)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;

                            Dictionary<string, object> parameters = new Dictionary<string, object>();

                            parameters.Add("MenuItemId", menuItemId);
                            parameters.Add("ProjectId", projectId);
                            string where = string.Format("WHERE status=20 AND MenuItemId=@MenuItemId AND ProjectId=@ProjectId");
                            // A null or empty statusIds adds no status condition, so every
                            // status=20 task of that menu item and project is removed.
                            if (statusIds != null && statusIds.Count > 0)
                            {
                                where += string.Format(" AND StatusId IN ({0})", string.Join(",", statusIds));
                            }

                            //Delete task
                            this.DeleteTask(cmd, where, parameters);

                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Same as TaskStoredDeleteOnProject but with no project condition, so matching tasks in
        /// every project of the menu item are removed.
        /// </summary>
        internal Result TaskGlobalStoredDeleteOnMenuItem(int menuItemId, List<int> statusIds = null)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;

                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            parameters.Add("MenuItemId", menuItemId);
                            string where = string.Format("WHERE status=20 AND MenuItemId=@MenuItemId");
                            // A null or empty statusIds removes every status=20 task for the menu
                            // item.
                            if (statusIds != null && statusIds.Count > 0)
                            {
                                where += string.Format(" AND StatusId IN ({0})", string.Join(",", statusIds));
                            }

                            //Delete task
                            this.DeleteTask(cmd, where, parameters);

                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns a count for one status. With projectId 0 it counts comments that recorded a
        /// status change away from statusId; otherwise it counts visible tasks currently in
        /// statusId whose project's projectList contains projectId. There is no catch, so database
        /// errors surface through the returned task.
        /// </summary>
        public async Task<int> GetStatusIdCount(int projectId, int statusId)
        {
            int count = 0;
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                await conn.OpenAsync();
                using (var cmd = conn.CreateCommand())
                {
                    if (projectId == 0)
                    {
                        // Counts TaskComment rows whose PreviousStatusId is the given status and
                        // that were marked as changing status, whatever the project.
                        cmd.CommandText = @"SELECT COUNT(DISTINCT(tc.Id))
                            FROM TaskComment tc
                            WHERE tc.PreviousStatusId = @StatusId AND DidChangeStatus=1";
                    }
                    else
                    {
                        // projectList holds comma-separated ids, and the four LIKE forms match the
                        // id in the middle, at the start, at the end or alone. For projectList
                        // "4,12,9" and id 12 the '%,12,%' form matches, while id 1 matches none of
                        // the forms, so 1 does not match inside 12.
                        cmd.CommandText = string.Format(@"SELECT COUNT(DISTINCT(t.Id))
                            FROM Task t 
                            JOIN Project p ON p.Id = t.ProjectId
                            WHERE ({0} == 0 OR p.projectList LIKE '%,{0},%' OR p.projectList LIKE '{0},%' OR p.projectList like '%,{0}' OR p.projectList like '{0}') 
                            AND t.StatusId = @StatusId AND Hidden=0", projectId);
                    }
                    // Both query forms use @StatusId, so a single binding serves either branch.
                    cmd.Parameters.AddWithValue("StatusId", statusId);
                    count = cmd.ExecuteScalar().ToString().ToInt();
                }
            }
            return count;
        }

        /// <summary>
        /// Counts visible tasks whose status has the given StatusCode, found through the TaskStatus
        /// join, in projects whose projectList contains projectId. A menuItemId of -1 means any
        /// menu item. Any exception is printed and 0 is returned, which looks the same as no
        /// matches.
        /// </summary>
        public int GetTaskCount(int projectId, int statusCode, int menuItemId = -1)
        {
            var count = 0;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // Same projectList matching as GetStatusIdCount, but with no separate
                        // branch for 0, so the LIKE forms are applied to whatever projectId is
                        // passed.
                        cmd.CommandText = string.Format(@"SELECT COUNT(DISTINCT(t.Id))
                            FROM Task t 
                            
                            JOIN Project p ON p.Id = t.ProjectId
                            JOIN TaskStatus ts ON ts.StatusId = t.StatusId
                            WHERE (p.projectList LIKE '%,{0},%' OR p.projectList LIKE '{0},%' OR p.projectList like '%,{0}' OR p.projectList like '{0}') 
                            AND ts.StatusCode = @StatusCode AND Hidden=0", projectId);
                        // The menu item condition and the closing semicolon are added last, so the
                        // MenuItemId parameter below is bound only when the SQL names it.
                        cmd.CommandText += menuItemId != -1 ? " AND t.MenuItemId=@MenuItemId;" : ";";

                        cmd.Parameters.Add("StatusCode", DbType.Int32).Value = statusCode;
                        if (menuItemId != -1)
                        {
                            cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = menuItemId;
                        }
                        // COUNT always returns one row, so ExecuteScalar gives a number for an
                        // empty match too.
                        count = int.Parse(cmd.ExecuteScalar().ToString());
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return count;
        }

        /// <summary>
        /// Returns all tasks with MenuItemId equal to typeId in the given project, in Data. Each
        /// task gets only some fields; UserId, ServerId-based data beyond those read here, and
        /// others keep defaults. Any exception gives Success false with the exception text.
        /// </summary>
        public Result GetTasksFromMenuItemAndProject(int typeId, int projectId)
        {
            try
            {
                List<AppLibrary.Model.Task> taskList = new List<AppLibrary.Model.Task>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select * from Task where MenuItemId=@MenuItemId AND ProjectId=@ProjectId;";
                        cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = typeId;
                        cmd.Parameters.Add("ProjectId", DbType.Int32).Value = projectId;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var task = new AppLibrary.Model.Task();
                                task.ServerId = int.Parse(reader["ServerId"].ToString());
                                task.StatusId = int.Parse(reader["StatusId"].ToString());
                                task.Hidden = reader["Hidden"].ToString().Equals("1");
                                // ProjectId is copied from the argument, which the WHERE clause
                                // already guarantees equals the column value.
                                task.ProjectId = projectId;

                                if (reader["Datetime"] != null)
                                {
                                    task.Datetime = DateTime.Parse(reader["Datetime"].ToString());
                                }

                                if (reader["DeadLine"] != null)
                                {
                                    string deadline = reader["DeadLine"].ToString();
                                    if (!string.IsNullOrEmpty(deadline))
                                    {
                                        try
                                        {
                                            task.Deadline = DateTime.Parse(deadline);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message);
                                        }
                                    }
                                }

                                if (reader["RealDeadline"] != null)
                                {
                                    string deadline = reader["RealDeadline"].ToString();
                                    if (!string.IsNullOrEmpty(deadline))
                                    {
                                        try
                                        {
                                            task.RealDeadline = DateTime.Parse(deadline);
                                        }
                                        catch (Exception e)
                                        {
                                            Console.WriteLine(e.Message);
                                        }
                                    }
                                }
                                
                                task.DrawingMarkingUId = reader["DrawingMarkingUId"].ToString().Length == 32 ? Guid.Parse(reader["DrawingMarkingUId"].ToString()) : new Guid();

                                List<int> entrepriseIds = new List<int>();
                                foreach (var entrpId in reader["EntrepriseIds"].ToString().Split(','))
                                {
                                    try
                                    {
                                        entrepriseIds.Add(int.Parse(entrpId));
                                    }
                                    catch
                                    {
                                    }
                                }

                                task.Name = reader["Name"].ToString();
                                task.TaskNumber = int.Parse(reader["TaskNumber"].ToString());
                                task.EntrepriseIds = entrepriseIds;
                                task.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                // GpsX and GpsY share one try, so when GpsX fails to parse, GpsY
                                // is never attempted and both keep their defaults.
                                try
                                {
                                    task.GpsX = int.Parse(reader["GpsX"].ToString());
                                    task.GpsY = int.Parse(reader["GpsY"].ToString());
                                }
                                catch
                                {
                                }
                                task.Id = int.Parse(reader["Id"].ToString());
                                task.Text1 = reader["Text1"].ToString();
                                task.Text2 = reader["Text2"].ToString();
                                task.PriorityId = int.Parse(reader["PriorityId"].ToString());
                                taskList.Add(task);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true, Data = taskList };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Inserts one comment in its own transaction and returns the new local id in Data. On
        /// failure Data is not set and Success is false.
        /// </summary>
        internal Result TaskCommentCreate(AppLibrary.Model.TaskComment comment)
        {
            try
            {
                int commentId = -1;
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            // SaveTaskComment also writes the new id back into comment.Id, so the
                            // caller's object reflects the stored row.
                            commentId = this.SaveTaskComment(cmd, comment);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Data = commentId, Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes one comment by local Id in a transaction. Success is true even when no row had
        /// that Id.
        /// </summary>
        internal Result TaskCommentDelete(int commentId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("Id", commentId);
                            this.DeleteTaskComment(cmd, "WHERE Id=@Id", param);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Updates a comment in a transaction. UpdateTaskComment also changes documentation status
        /// on the same command, so if either step throws, both roll back together.
        /// </summary>
        internal Result TaskCommentUpdate(AppLibrary.Model.TaskComment comment)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            this.UpdateTaskComment(cmd, comment);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }           
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns the first draft comment for a task and status, or null when there is none.
        /// Exceptions from the query reach the caller.
        /// </summary>
        internal AppLibrary.Model.TaskComment GetDraft(int taskId, int statusId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TaskId", taskId);
            param.Add("StatusId", statusId);
            var list = GetTaskComment("WHERE TaskId=@TaskId AND StatusId=@StatusId AND IsDraft=1;", param);
            return list.FirstOrDefault();
        }

        /// <summary>
        /// Returns comments that changed status and are not drafts. In SQL a NULL IsDraft makes
        /// IsDraft!=1 NULL rather than true, so rows with a NULL IsDraft are left out.
        /// </summary>
        internal Result TaskCommentsGetHidden()
        {
            try
            {
                var list = GetTaskComment("WHERE DidChangeStatus = 1 AND IsDraft!=1;");
                return new Result() { Success = true, Data = list };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns every comment whose status column is 5, the same value used by the comment count
        /// and the task sync queries, with no draft condition.
        /// </summary>
        internal Result TaskCommentReadyForSync()
        {
            try
            {
                var list = GetTaskComment("WHERE status=5");
                return new Result() { Success = true, Data = list };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes comments. With allUploaded every comment is removed; otherwise only the rows
        /// with status 0 or 10 go.
        /// </summary>
        internal Result TaskCommentClearOld(bool allUploaded = false)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            // The empty WHERE fragment makes DeleteTaskComment run DELETE FROM
                            // TaskComment with no condition.
                            if (allUploaded)
                            {
                                //Delete everything
                                this.DeleteTaskComment(cmd, "");
                            }
                            else
                            {
                                //Delete not saved and saved as draft
                                this.DeleteTaskComment(cmd, "WHERE status=0 OR status=10");
                            }                            
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes comments matching a raw WHERE fragment. The default empty string deletes every
        /// comment, so callers must pass a condition unless they mean that.
        /// </summary>
        internal Result TaskCommentClean(string where = "")
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            this.DeleteTaskComment(cmd, where);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Counts comments with status 5 that are not drafts. This differs from
        /// TaskCommentReadyForSync, which has no draft condition, so the count can be lower than
        /// that list when a status-5 comment is a draft.
        /// </summary>
        internal Result TaskCommentCountReadyForSync()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    Result result = new Result() { Success = false };
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT count(id) FROM TaskComment WHERE Status=5 AND IsDraft=0;";
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // The column is read by the name SQLite gives an unaliased
                                // expression, its text count(id). Changing the SELECT expression
                                // or adding an alias means changing this name too.
                                result = new Result() { Data = int.Parse(reader["count(id)"].ToString()), Success = true };
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Loads report rows linked to a comment through TaskCommentId and maps them to
        /// Documentation. Any parse failure on any row ends the call with Success false and no
        /// list.
        /// </summary>
        internal Result DocumentationGetForTaskComment(int commentId)
        {
            try
            {
                List<Documentation> documentationList = new List<Documentation>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select * from report where TaskCommentId=@TaskCommentId;";
                        cmd.Parameters.Add("TaskCommentId", DbType.Int32).Value = commentId;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var documentation = new Documentation();
                                documentation.Id = int.Parse(reader["Id"].ToString());
                                documentation.ServerId = int.Parse(reader["ServerId"].ToString());
                                documentation.DocumentationName = reader["Name"].ToString();

                                documentation.UserId = int.Parse(reader["UserId"].ToString());

                                string date = reader["Date"].ToString();

                                // DateTime.Parse uses the current culture and has no fallback, so
                                // an empty or unreadable Date fails the call.
                                documentation.Datetime = DateTime.Parse(date);
                                documentation.GpsX = double.Parse(reader["GpsX"].ToString());
                                documentation.GpsY = double.Parse(reader["GpsY"].ToString());

                                documentation.TypeId = int.Parse(reader["TypeId"].ToString());

                                documentation.ProjectId = int.Parse(reader["ProjectId"].ToString());
                                documentation.EntrepriseId = int.Parse(reader["EntrepriseId"].ToString());

                                documentation.StatusId = int.Parse(reader["Status"].ToString());
                                documentation.ResponseId = int.Parse(reader["ResponseId"].ToString());
                                documentation.TaskId = int.Parse(reader["TaskCommentId"].ToString());
                                documentation.TaskCommentId = int.Parse(reader["TaskCommentId"].ToString());

                                documentationList.Add(documentation);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true, Data = documentationList };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Counts report rows whose TaskCommentId equals the taskId argument. Success stays false
        /// only if the count row cannot be read.
        /// </summary>
        internal Result DocumentationCountForTaskComment(int taskId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    Result result = new Result() { Success = false };
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select count(id) from report where TaskCommentId=@TaskCommentId;";
                        cmd.Parameters.Add("TaskCommentId", DbType.Int32).Value = taskId;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            // COUNT returns exactly one row, so this loop runs once and Data holds
                            // that count.
                            while (reader.Read())
                            {
                                result = new Result() { Data = int.Parse(reader["count(id)"].ToString()), Success = true };
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Inserts one task in a transaction and returns its new local id in Data. The insert and
        /// any text field values commit together.
        /// </summary>
        internal Result TaskCreate(AppLibrary.Model.Task task)
        {
            try
            {
                int taskId = -1;
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            // SaveTask may set ServerId to the task's Id when it was 0 before
                            // inserting, and that change stays on the caller's object.
                            taskId = this.SaveTask(cmd, task);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Data = taskId, Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes by ServerId in its own transaction and reports failure in the Result. This is
        /// the overload a single int argument binds to.
        /// </summary>
        internal Result TaskDeleteByServerId(int serverId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("ServerId", serverId);
                            this.DeleteTask(cmd, "WHERE ServerId=@ServerId", param);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes only the Task row with this local Id. Comments, text field values and report
        /// rows linked to it are not touched here.
        /// </summary>
        internal Result TaskDelete(int taskId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("Id", taskId);
                            this.DeleteTask(cmd, "WHERE Id=@Id", param);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes every task whose SchemeResponseId equals responseId, in one transaction.
        /// </summary>
        internal Result DeleteTaskByResponse(int responseId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("SchemeResponseId", responseId);
                            this.DeleteTask(cmd, "WHERE SchemeResponseId=@SchemeResponseId", param);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Updates a task in a transaction. updateOthers decides whether documentation status and
        /// text field values are also rewritten on the same command, so all of it commits or rolls
        /// back together.
        /// </summary>
        internal Result TaskUpdate(AppLibrary.Model.Task task, bool updateOthers = true)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            this.UpdateTask(cmd, task, updateOthers);
                            trans.Commit();
                        }                        
                    }
                    conn.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns tasks with status 5 that are not tied to a scheme response (SchemeResponseId 0).
        /// A row that fails to parse gives Success false.
        /// </summary>
        internal Result TaskReadyForSync()
        {
            try
            {
                var list = GetTask("WHERE status=5 AND SchemeResponseId = 0");

                return new Result() { Success = true, Data = list };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns tasks of one scheme response. With withStatus true only status-5 rows are
        /// returned; with false every task of that response is.
        /// </summary>
        internal Result TaskReadyForSyncForResponse(int schemeResponseId, bool withStatus = true)
        {
            try
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("ResponseId", schemeResponseId);

                // SQLite treats column names without regard to case, so STATUS here is the same
                // column as status elsewhere.
                string where = "WHERE SchemeResponseId = @ResponseId" + (withStatus ? " AND STATUS = 5" : "");

                var list = GetTask(where, param);

                return new Result() { Success = true, Data = list };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes task rows that are not hidden. With allUploaded all of them go; otherwise only
        /// status 0 or 10. Hidden rows are kept in both cases.
        /// </summary>
        internal Result TaskClearOld(bool allUploaded = false)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            if (allUploaded)
                            {
                                //Delete everything
                                this.DeleteTask(cmd, "WHERE Hidden = 0");
                            }
                            else
                            {
                                //Delete not saved and saved as draft
                                this.DeleteTask(cmd, "WHERE Hidden = 0 AND (status = 0 OR status = 10)");
                            }

                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes tasks matching a raw WHERE fragment. The default empty string deletes every
        /// task, hidden ones included.
        /// </summary>
        internal Result TaskClean(string where = "")
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            this.DeleteTask(cmd, where);
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Counts status-5 tasks with SchemeResponseId 0, the same rows TaskReadyForSync returns.
        /// </summary>
        internal Result TaskCountReadyForSync()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    Result result = new Result() { Success = false };
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select count(id) from Task where Status=5 AND SchemeResponseId = 0;";
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Read by the expression's text, count(id), as in the comment
                                // count; the name must follow any change to the SELECT.
                                result = new Result() { Data = int.Parse(reader["count(id)"].ToString()), Success = true };
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Loads report rows for a task through TaskId and maps them to Documentation. A parse
        /// failure on any row fails the call with Success false and no list.
        /// </summary>
        internal Result DocumentationGetForTask(int taskId)
        {
            try
            {
                List<Documentation> documentationList = new List<Documentation>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select * from report where TaskId=@TaskId;";
                        cmd.Parameters.Add("TaskId", DbType.Int32).Value = taskId;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var documentation = new Documentation();
                                documentation.Id = int.Parse(reader["Id"].ToString());
                                documentation.ServerId = int.Parse(reader["ServerId"].ToString());
                                documentation.DocumentationName = reader["Name"].ToString();

                                documentation.UserId = int.Parse(reader["UserId"].ToString());

                                string date = reader["Date"].ToString();

                                documentation.Datetime = DateTime.Parse(date);
                                documentation.GpsX = double.Parse(reader["GpsX"].ToString());
                                documentation.GpsY = double.Parse(reader["GpsY"].ToString());

                                documentation.TypeId = int.Parse(reader["TypeId"].ToString());

                                documentation.ProjectId = int.Parse(reader["ProjectId"].ToString());
                                documentation.EntrepriseId = int.Parse(reader["EntrepriseId"].ToString());

                                documentation.StatusId = int.Parse(reader["Status"].ToString());
                                documentation.ResponseId = int.Parse(reader["ResponseId"].ToString());
                                documentation.TaskId = int.Parse(reader["TaskId"].ToString());

                                documentationList.Add(documentation);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true, Data = documentationList };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Counts report rows linked to the task. Data is set from the single COUNT row.
        /// </summary>
        internal Result DocumentationCountForTask(int taskId)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    Result result = new Result() { Success = false };
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "select count(id) from report where TaskId=@TaskId;";
                        cmd.Parameters.Add("TaskId", DbType.Int32).Value = taskId;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result = new Result() { Data = int.Parse(reader["count(id)"].ToString()), Success = true };
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                    return result;
                }
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Saves task statuses, each with its scheme links and optional definable settings, all in
        /// one transaction, so a failure rolls back the whole batch. It also changes the caller's
        /// objects: each definable gets the parent's StatusId, and null id lists become empty
        /// lists.
        /// </summary>
        internal Result TaskStatusSave(List<TaskStatus> taskStatusList)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            foreach (var taskStatus in taskStatusList)
                            {
                                // INSERT OR REPLACE replaces a row only when a uniqueness
                                // constraint on TaskStatus is violated; otherwise it acts as a
                                // plain insert.
                                cmd.CommandText = @"insert or replace INTO TaskStatus 
                                                    (StatusId, MenuItemId, Status, StatusCode, Color, RequireDocumentation, RequireComment) 
                                                    VALUES 
                                                    (@StatusId, @MenuItemId, @Status, @StatusCode, @Color, @RequireDocumentation, @RequireComment)";
                                cmd.Parameters.Add("StatusId", DbType.Int32).Value = taskStatus.StatusId;
                                cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = taskStatus.MenuItemId;
                                cmd.Parameters.Add("Status", DbType.String).Value = taskStatus.Status;
                                cmd.Parameters.Add("StatusCode", DbType.Int32).Value = taskStatus.StatusCode;
                                cmd.Parameters.Add("Color", DbType.String).Value = taskStatus.Color;
                                cmd.Parameters.AddWithValue("RequireDocumentation", taskStatus.RequireDocumentation ? 1 : 0);
                                cmd.Parameters.AddWithValue("RequireComment", taskStatus.RequireComment ? 1 : 0);
                                cmd.ExecuteNonQuery();
                                // The next statements reuse this command with some of the same
                                // parameter names, so parameters are cleared after every
                                // execution.
                                cmd.Parameters.Clear();
                                
                                // Schemes for the status are deleted before they are written
                                // again, so the saved set replaces the old one instead of adding
                                // to it. A null TaskStatusSchemes therefore leaves the status with
                                // no scheme rows.
                                cmd.CommandText = "DELETE FROM TaskStatusScheme WHERE TaskStatusId = @TaskStatusId";
                                cmd.Parameters.AddWithValue("TaskStatusId", taskStatus.StatusId);
                                cmd.ExecuteNonQuery();
                                cmd.Parameters.Clear();
                                

                                if((taskStatus.TaskStatusSchemes != null))
                                {
                                    foreach(var scheme in taskStatus.TaskStatusSchemes)
                                    {
                                        cmd.CommandText = @"INSERT INTO TaskStatusScheme(TaskStatusId, SchemeId, Required, ProjectId, AllowMultipleAnswers)
                                                                        VALUES(@TaskStatusId, @SchemeId, @Required, @ProjectId, @AllowMultipleAnswers)";
                                        cmd.Parameters.AddWithValue("TaskStatusId", scheme.TaskStatusId);
                                        cmd.Parameters.AddWithValue("SchemeId", scheme.SchemeId);
                                        cmd.Parameters.AddWithValue("Required", scheme.Required ? 1 : 0);
                                        cmd.Parameters.AddWithValue("ProjectId", scheme.ProjectId);
                                        cmd.Parameters.AddWithValue("AllowMultipleAnswers", scheme.AllowMultipleAnswers ? 1 : 0);
                                        cmd.ExecuteNonQuery();
                                        cmd.Parameters.Clear();
                                    }
                                }

                                if(taskStatus.TaskStatusDefinable != null)
                                {
                                    // The definable row is keyed by the parent status's id,
                                    // whatever id it held before.
                                    taskStatus.TaskStatusDefinable.StatusId = taskStatus.StatusId;
                                    // Empty lists make string.Join give "" instead of throwing on
                                    // null.
                                    if(taskStatus.TaskStatusDefinable.RequiredTextFields == null)
                                        taskStatus.TaskStatusDefinable.RequiredTextFields = new List<int>();
                                    if(taskStatus.TaskStatusDefinable.NextStatusIds == null)
                                        taskStatus.TaskStatusDefinable.NextStatusIds = new List<int>();
                                    cmd.CommandText = @"INSERT OR REPLACE INTO TaskStatusDefinable (StatusId,  PreviousAllowed,  NextStatusIds,  RequiredTextFields,  RequiredSchemeId,  StartStatus,  ShowOnCustomerPortal, EditMode)
                                                                                            VALUES(@StatusId, @PreviousAllowed, @NextStatusIds, @RequiredTextFields, @RequiredSchemeId, @StartStatus, @ShowOnCustomerPortal, @EditMode);";
                                    cmd.Parameters.AddWithValue("StatusId", taskStatus.TaskStatusDefinable.StatusId);
                                    cmd.Parameters.AddWithValue("PreviousAllowed", taskStatus.TaskStatusDefinable.PreviousAllowed ? 1 : 0);
                                    // Id lists are stored as comma-separated text, so [2, 5]
                                    // becomes "2,5".
                                    cmd.Parameters.AddWithValue("NextStatusIds", string.Join(",", taskStatus.TaskStatusDefinable.NextStatusIds));
                                    cmd.Parameters.AddWithValue("RequiredTextFields", string.Join(",", taskStatus.TaskStatusDefinable.RequiredTextFields));
                                    cmd.Parameters.AddWithValue("RequiredSchemeId", taskStatus.TaskStatusDefinable.RequiredSchemeId);
                                    cmd.Parameters.AddWithValue("StartStatus", taskStatus.TaskStatusDefinable.StartStatus ? 1 : 0);
                                    cmd.Parameters.AddWithValue("ShowOnCustomerPortal", taskStatus.TaskStatusDefinable.ShowOnCustomerPortal ? 1 : 0);
                                    // The enum is stored as its integer value.
                                    cmd.Parameters.AddWithValue("EditMode", (int)taskStatus.TaskStatusDefinable.EditMode);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                            // A single commit covers every status in the list.
                            trans.Commit();

                        }
                        conn.Close();
                    }
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns every task status in Data, without definable settings. Any parse failure gives
        /// Success false.
        /// </summary>
        public Result TaskStatusGetAll()
        {
            try
            {
                List<TaskStatus> taskStatuses = new List<TaskStatus>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "Select * from TaskStatus";

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var taskStatus = new TaskStatus();
                                taskStatus.StatusId = int.Parse(reader["StatusId"].ToString());
                                taskStatus.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                taskStatus.Status = reader["Status"].ToString();
                                taskStatus.StatusCode = int.Parse(reader["StatusCode"].ToString());
                                taskStatus.Color = reader["Color"].ToString();
                                taskStatus.RequireDocumentation = reader["RequireDocumentation"].ToString().Equals("1");
                                taskStatus.RequireComment = reader["RequireComment"].ToString().Equals("1");

                                taskStatuses.Add(taskStatus);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true, Data = taskStatuses };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns the first status with this id, or null when there is none. There is no catch, so
        /// database and parse errors surface through the returned task. Definable settings are not
        /// loaded.
        /// </summary>
        internal async Task<TaskStatus> GetStatusByIdAsync(int statusId)
        {
            TaskStatus status = null;
            using(SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                await conn.OpenAsync();
                using(SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM TaskStatus WHERE StatusId = @StatusId;";
                    cmd.Parameters.AddWithValue("StatusId", statusId);
                    using(var reader = await cmd.ExecuteReaderAsync())
                    {
                        if(await reader.ReadAsync())
                        {
                            status = new TaskStatus();
                            status.StatusId = int.Parse(reader["StatusId"].ToString());
                            status.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                            status.Status = reader["Status"].ToString();
                            status.StatusCode = int.Parse(reader["StatusCode"].ToString());
                            status.Color = reader["Color"].ToString();
                            status.RequireDocumentation = reader["RequireDocumentation"].ToString().Equals("1");
                            status.RequireComment = reader["RequireComment"].ToString().Equals("1");
                        }
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Returns statuses for one menu item, or all statuses when menuItemId is 0, each with its
        /// definable settings. Any exception is swallowed and the list built so far is returned, so
        /// definables may be missing on some entries.
        /// </summary>
        internal async Task<List<TaskStatus>> TaskStatusGetAsync(int menuItemId)
        {
            List<TaskStatus> list = new List<TaskStatus>();
            try
            {
                using(SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();
                    using(SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM TaskStatus";
                        if(menuItemId != 0)
                        {
                            cmd.CommandText += " WHERE MenuItemId=@MenuItemId";
                            cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = menuItemId;
                        }
                        cmd.CommandText += ";";
                        using(var reader = await cmd.ExecuteReaderAsync())
                        {
                            while(await reader.ReadAsync())
                            {
                                TaskStatus status = new TaskStatus();
                                status.StatusId = int.Parse(reader["StatusId"].ToString());
                                status.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                status.Status = reader["Status"].ToString();
                                status.StatusCode = int.Parse(reader["StatusCode"].ToString());
                                status.Color = reader["Color"].ToString();
                                status.RequireDocumentation = reader["RequireDocumentation"].ToString().Equals("1");
                                status.RequireComment = reader["RequireComment"].ToString().Equals("1");
                                list.Add(status);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                // Definables are loaded one status at a time, after this method's connection is
                // closed, through TaskStatusDefinableManager.
                foreach(var status in list)
                {
                    status.TaskStatusDefinable = await TaskStatusDefinableManager.GetByStatusIdAsync(status.StatusId);
                }
            }
            catch(Exception)
            {
                
            }
            return list;
        }

        /// <summary>
        /// Synchronous counterpart of TaskStatusGetAsync, with the same 0-means-all rule and the
        /// same habit of returning a partial list on error.
        /// </summary>
        internal List<TaskStatus> TaskStatusGet(int menuItemId)
        {
            List<TaskStatus> taskStatuses = new List<TaskStatus>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM TaskStatus";
                        if (menuItemId != 0)
                        {
                            cmd.CommandText += " WHERE MenuItemId=@MenuItemId";
                            cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = menuItemId;
                        }

                        cmd.CommandText += ";";

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var taskStatus = new TaskStatus();
                                taskStatus.StatusId = int.Parse(reader["StatusId"].ToString());
                                taskStatus.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                taskStatus.Status = reader["Status"].ToString();
                                taskStatus.StatusCode = int.Parse(reader["StatusCode"].ToString());
                                taskStatus.Color = reader["Color"].ToString();
                                taskStatus.RequireDocumentation = reader["RequireDocumentation"].ToString().Equals("1");
                                taskStatus.RequireComment = reader["RequireComment"].ToString().Equals("1");
                                taskStatuses.Add(taskStatus);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                foreach(var status in taskStatuses)
                {
                    status.TaskStatusDefinable = TaskStatusDefinableManager.GetByStatusId(status.StatusId);
                }
            }
            catch (Exception)
            {
                
            }
            return taskStatuses;
        }

        /// <summary>
        /// Loads one status by id together with its definable settings. On an exception it returns
        /// null instead of a default object.
        /// </summary>
        internal TaskStatus TaskStatusGetById(int id)
        {
            TaskStatus status = new TaskStatus();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM TaskStatus";
                        // An id of 0 selects every row, and the loop below overwrites the same
                        // object each time, so the last row read is returned.
                        if (id != 0)
                        {
                            cmd.CommandText += " WHERE StatusId=@Id";
                            cmd.Parameters.Add("Id", DbType.Int32).Value = id;
                        }

                        cmd.CommandText += ";";

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                status.StatusId = int.Parse(reader["StatusId"].ToString());
                                status.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                status.Status = reader["Status"].ToString();
                                status.StatusCode = int.Parse(reader["StatusCode"].ToString());
                                status.Color = reader["Color"].ToString();
                                status.RequireDocumentation = reader["RequireDocumentation"].ToString().Equals("1");
                                status.RequireComment = reader["RequireComment"].ToString().Equals("1");
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                // When no row matched, status still has default fields, StatusId 0 included, and
                // the definable is looked up for that 0, so callers get a non-null object rather
                // than null.
                status.TaskStatusDefinable = TaskStatusDefinableManager.GetByStatusId(status.StatusId);
            }
            catch (Exception)
            {
                return null;
            }
            return status;
        }

        /// <summary>
        /// Deletes every TaskStatus row. TaskStatusScheme and definable rows are left as they are.
        /// </summary>
        internal Result TaskStatusClear()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            cmd.CommandText = "delete from TaskStatus;";
                            cmd.ExecuteNonQuery();
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns the scheme links for a status within one master project, with the loaded Scheme
        /// on each. On an exception it returns null instead of a failed Result, so callers must
        /// check for null.
        /// </summary>
        internal Result TaskStatusSchemeGetByStatusAndProject(int statusId, int masterProjectId)
        {
            try
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("TaskStatusId", statusId);
                param.Add("ProjectId", masterProjectId);
                // Required is stored as 1 or 0, so descending order puts required schemes first.
                List<TaskStatusScheme> resList = GetTaskStatusScheme("WHERE TaskStatusId=@TaskStatusId AND ProjectId=@ProjectId ORDER BY Required DESC", param);
                return new Result() { Success = true, Data = resList };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as the project-scoped lookup but over all projects; it also returns null on an
        /// exception.
        /// </summary>
        internal Result TaskStatusSchemeGetByStatus(int statusId)
        {
            try
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("TaskStatusId", statusId);
                List<TaskStatusScheme> resList = GetTaskStatusScheme("WHERE TaskStatusId=@TaskStatusId ORDER BY Required DESC", param);
                return new Result() { Success = true, Data = resList };
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Inserts task lists in one transaction. Because Id is the table's primary key, an Id
        /// already present makes that insert fail and rolls back the whole batch, so TaskListClear
        /// usually runs first.
        /// </summary>
        internal Result TaskListCreate(List<TaskList> list)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            foreach (var item in list)
                            {
                                // Parameters are cleared at the top of each iteration so the same
                                // names can be added again for the next item.
                                cmd.Parameters.Clear();
                                cmd.CommandText = @"insert into TaskList 
                                (Id, ProjectId, MenuItemId, Name) 
                                values 
                                (@Id, @ProjectId, @MenuItemId, @Name);";
                                cmd.Parameters.Add("Id", DbType.Int32).Value = item.Id;
                                cmd.Parameters.Add("ProjectId", DbType.Int32).Value = item.ProjectId;
                                cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = item.MenuItemId;
                                cmd.Parameters.Add("Name", DbType.String).Value = item.Name;

                                cmd.ExecuteNonQuery();
                            }
                            trans.Commit();

                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Returns task lists of a project in Data. A non-zero menuItemId filters on that menu
        /// item; otherwise a non-null menuItemIds filters on that set; otherwise every list of the
        /// project is returned.
        /// </summary>
        internal Result TaskListGet(int projectId, int menuItemId, int[] menuItemIds = null)
        {
            try
            {
                List<TaskList> list = new List<TaskList>();

                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Parameters.Add("ProjectId", DbType.Int32).Value = projectId;
                        cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = menuItemId;

                        // The single menuItemId wins over menuItemIds when both are given. An
                        // empty menuItemIds array gives IN (), which matches nothing.
                        if(menuItemId != 0)
                            cmd.CommandText = "SELECT * FROM TaskList WHERE ProjectId=@ProjectId and MenuItemId=@MenuItemId;";
                        else if(menuItemIds != null)
                            cmd.CommandText = "SELECT * FROM TaskList WHERE ProjectId=@ProjectId AND MenuItemId IN (" + string.Join(",", menuItemIds) + ");";
                        else
                            cmd.CommandText = "SELECT * FROM TaskList WHERE ProjectId=@ProjectId;";

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                TaskList item = new TaskList();
                                item.Id = int.Parse(reader["Id"].ToString());
                                item.ProjectId = int.Parse(reader["ProjectId"].ToString());
                                item.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                item.Name = reader["Name"].ToString();
                                list.Add(item);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true, Data = list };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes every priority colour row. It runs without a transaction, so the delete commits
        /// by itself.
        /// </summary>
        public Result PrioritiesClear()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "delete from service_priority_colors;";
                        cmd.ExecuteNonQuery();
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Deletes every task list in one transaction.
        /// </summary>
        internal Result TaskListClear()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            cmd.CommandText = "delete from TaskList;";
                            cmd.ExecuteNonQuery();
                            trans.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result() { Success = true };
            }
            catch (Exception e)
            {
                return new Result() { Success = false, Message = e.ToString() };
            }
        }

        //syncing

        public List<Model.Task> GetLocalTasksOnProject(int projectId, int menuItemId)
        {
            // Returns status-5 tasks of one project that are not tied to a scheme response. A
            // menuItemId of 0 means any menu item. Exceptions from GetTask reach the caller.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ProjectId", projectId);

            string where = "WHERE Status = 5 AND ProjectId = @ProjectId AND SchemeResponseId = 0";
            if (menuItemId != 0)
            {
                where += " AND MenuItemId = @MenuItemId";
                // The parameter is added only with its clause, so the dictionary matches the
                // placeholders GetTask binds.
                parameters.Add("MenuItemId", menuItemId);
            }

            return GetTask(where, parameters);
        }

        /// <summary>
        /// Counts status-5 tasks with SchemeResponseId 0 in the project and in projects whose
        /// ParentId is that project. Only direct children are included, not grandchildren. There is
        /// no catch.
        /// </summary>
        public int CountLocalTasks(int projectId, int menuItemId = 0)
        {            
            int count = 0;
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT COUNT(Id) FROM Task WHERE SchemeResponseId = 0 AND (ProjectId = @ProjectId OR ProjectId IN (SELECT p.Id FROM project p WHERE p.ParentId = @ProjectId)) AND Status=5";
                    cmd.Parameters.AddWithValue("ProjectId", projectId);
                    if (menuItemId != 0)
                    {
                        cmd.CommandText += " AND MenuItemId = @MenuItemId";
                        cmd.Parameters.AddWithValue("MenuItemId", menuItemId);
                    }
                    // COUNT always returns one row, so ExecuteScalar never comes back empty here.
                    count = int.Parse(cmd.ExecuteScalar().ToString());
                }
            }
            return count;
        }

        /// <summary>
        /// Pairs each status-5 task with its earlier copy in oldTasks, matched by local Id, and
        /// reports the old and new status codes. Tasks that have no earlier copy are left out.
        /// </summary>
        public async Task<List<UpdatedTask>> GetTasksForSync(List<Model.Task> oldTasks)
        {
            List<UpdatedTask> updatedTasks = new List<UpdatedTask>();

            // Only rows with Status 5 are considered, whatever their SchemeResponseId.
            var tasks = GetTask("WHERE Status=5");
            List<TaskStatus> statuses = new List<TaskStatus>();
            foreach (var menuItemId in tasks.Select(t => t.MenuItemId).Distinct())
            {
                // Statuses are loaded for each menu item of the pending tasks, and the combined
                // set is used to look up codes for every task.
                var loc_List_TaskStatus = await Helper.Current.TaskStatusGetByMenuItemIdAsync(menuItemId);
                // A null result for a menu item adds nothing, and the codes for that menu item's
                // statuses are then missing from the combined list.
                if (loc_List_TaskStatus != null)
                    statuses.AddRange(loc_List_TaskStatus);
            }

            foreach (var task in tasks)
            {
                // Matching is by local Id, not ServerId, so oldTasks must hold tasks read from
                // this same database.
                var oldTask = oldTasks.FirstOrDefault(x => x.Id == task.Id);
                if (oldTask != null)
                {
                    // Each code is taken from the first status in the combined list whose StatusId
                    // matches. If a StatusId appears under several menu items, the one loaded
                    // first is used.
                    updatedTasks.Add(new UpdatedTask()
                    {
                        TaskId = task.Id,
                        OldStatus = statuses.FirstOrDefault(s => oldTasks.FirstOrDefault(x => x.Id == task.Id).StatusId == s.StatusId).StatusCode,
                        NewStatus = statuses.FirstOrDefault(s => task.StatusId == s.StatusId).StatusCode,
                        NewStatusId = task.StatusId
                    });
                }
            }

            return updatedTasks;
        }

        #region Model Manager

        /// <summary>
        /// Opens a connection, runs the command-based GetTask on it and returns the result. A null
        /// param is replaced with an empty dictionary here, because the command overload iterates
        /// it directly.
        /// </summary>
        private List<AppLibrary.Model.Task> GetTask(string where, Dictionary<string, object> param = null)
        {
            List<AppLibrary.Model.Task> resList = new List<AppLibrary.Model.Task>();
            if(param == null)
            {
                param = new Dictionary<string, object>();
            }

            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    resList = GetTask(cmd, where, param);                    
                }
                conn.Close();
            }

            return resList;
        }

        /// <summary>
        /// Selects Task rows with the given WHERE fragment and parameters on the caller's command,
        /// maps each row and then loads the text field values per task. param must not be null.
        /// Parse errors are not caught and reach the caller.
        /// </summary>
        internal List<AppLibrary.Model.Task> GetTask(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<AppLibrary.Model.Task> resList = new List<AppLibrary.Model.Task>();

            // Clearing first keeps parameters left on a reused command from mixing with this
            // query's.
            cmd.Parameters.Clear();
            // The fragment is inserted as it is; an empty fragment returns every task. For "WHERE
            // Id=@Id" the SQL becomes "SELECT Task.* FROM Task WHERE Id=@Id;".
            cmd.CommandText = String.Format("SELECT Task.* FROM Task {0};", where);
            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }    
            
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    AppLibrary.Model.Task task = new AppLibrary.Model.Task();
                    task.Id = int.Parse(reader["Id"].ToString());
                    task.UserId = int.Parse(reader["UserId"].ToString());
                    task.ProjectId = int.Parse(reader["ProjectId"].ToString());

                    string datetime = reader["Datetime"].ToString();
                    // Parsed with Constants.CULTURE_INFO and no fallback, so a Datetime that
                    // culture cannot read makes the whole query throw.
                    task.Datetime = DateTime.Parse(datetime, Constants.CULTURE_INFO);

                    DateTime deadline;
                    // TryParse keeps an empty or unreadable deadline from failing the row;
                    // SaveTask writes "" for a missing one.
                    if (DateTime.TryParse(reader["Deadline"].ToString(), out deadline))
                    {
                        task.Deadline = deadline;
                    }

                    DateTime startdatetime;
                    if (DateTime.TryParse(reader["StartDatetime"].ToString(), out startdatetime))
                    {
                        task.StartDatetime = startdatetime;
                    }

                    DateTime realDeadline;
                    if (DateTime.TryParse(reader["RealDeadline"].ToString(), out realDeadline))
                    {
                        task.RealDeadline = realDeadline;
                    }

                    task.Name = reader["Name"].ToString();
                    task.Text1 = reader["Text1"].ToString();
                    task.Text2 = reader["Text2"].ToString();
                    task.StatusId = int.Parse(reader["StatusId"].ToString());
                    task.PriorityId = int.Parse(reader["PriorityId"].ToString());

                    Decimal numberOfHours;
                    if (Decimal.TryParse(reader["NumberOfHours"].ToString(), out numberOfHours))
                    {
                        task.NumberOfHours = numberOfHours;
                    }

                    // The GPS values can only have . as decimal separator.
                    string x = reader["GpsX"].ToString().Replace(",", ".");
                    string y = reader["GpsY"].ToString().Replace(",", ".");

                    // An empty GpsX or GpsY makes double.Parse throw, which fails the whole call.
                    task.GpsX = double.Parse( x, System.Globalization.CultureInfo.InvariantCulture );
                    task.GpsY = double.Parse( y, System.Globalization.CultureInfo.InvariantCulture );

                    string userIdsString = reader["UserIds"].ToString();
                    if (!string.IsNullOrWhiteSpace(userIdsString))
                    {
                        // Comma-separated ids such as "3,7" become [3, 7]. A blank column leaves
                        // the list as the constructor made it.
                        task.UserIds = new List<int>(userIdsString.Split(',').Select(id => int.Parse(id)));
                    }

                    string userGroupIdsString = reader["UserGroupIds"].ToString();
                    if (!string.IsNullOrWhiteSpace(userGroupIdsString))
                    {
                        task.UserGroupIds = new List<int>(userGroupIdsString.Split(',').Select(id => int.Parse(id)));
                    }

                    string entrepriseIdsString = reader["EntrepriseIds"].ToString();
                    if (!string.IsNullOrWhiteSpace(entrepriseIdsString))
                    {
                        task.EntrepriseIds = new List<int>(entrepriseIdsString.Split(',').Select(id => int.Parse(id)));
                    }

                    string observerUserIdsString = reader["ObserverUserIds"].ToString();
                    if (!string.IsNullOrWhiteSpace(observerUserIdsString))
                    {
                        task.ObserverUserIds = new List<int>(observerUserIdsString.Split(',').Select(id => int.Parse(id)));
                    }

                    // These int.Parse calls throw for NULL or empty columns, and with no catch
                    // here the caller's catch, when there is one, reports the failure.
                    task.TaskNumber = int.Parse(reader["TaskNumber"].ToString());
                    task.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                    task.TaskListId = int.Parse(reader["TaskListId"].ToString());
                    task.ServerId = int.Parse(reader["ServerId"].ToString());
                    task.Status = int.Parse(reader["Status"].ToString());

                    task.IsMine = reader["MyTask"].ToString().Equals("1");
                    task.SchemeResponseId = int.Parse(reader["SchemeResponseId"].ToString());
                    task.EquipmentListId = int.Parse(reader["EquipmentListId"].ToString());
                    task.ProjectAddress = reader["ProjectAddress"].ToString();
                    // Here ProjectBreadcrumb is read from its own column, whereas GetTasksForList
                    // fills it from the joined project name.
                    task.ProjectBreadcrumb = reader["ProjectBreadcrumb"].ToString();

                    string hidden;
                    try
                    {
                        task.Hidden = reader["Hidden"].ToString().Equals("1");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message);
                    }

                    hidden = reader["DrawingMarkingUId"].ToString();
                    // Only the 32-character hyphen-free form is parsed; other values leave the
                    // Guid at its default.
                    if (!string.IsNullOrWhiteSpace(hidden) && !string.IsNullOrEmpty(hidden) && hidden.Length == 32)
                        task.DrawingMarkingUId = Guid.Parse(hidden);
                    
                    resList.Add(task);
                }
                // The reader is closed before the loop below reuses the command, since the command
                // cannot start a new query while its reader is still open.
                reader.Close();
            }
            foreach(var t in resList)
            {
                // Text field values are loaded with one query per task on the same command, and
                // therefore inside the caller's transaction if it has one.
                t.TaskTextFieldValues = TaskTextFieldManager.GetValues(cmd, t.Id);
            }
            return resList;
        }

        /// <summary>
        /// Inserts a task on the caller's command and returns the new local row id, then inserts
        /// its text field values on the same command. It adds parameters without clearing the
        /// collection first, and UserIds, UserGroupIds, EntrepriseIds and ObserverUserIds must not
        /// be null.
        /// </summary>
        internal int SaveTask(SqliteCommand cmd, AppLibrary.Model.Task task)
        {
            // This changes the caller's object. A task with Id 17 and ServerId 0 is stored with
            // ServerId 17; a new task whose Id is also 0 keeps 0.
            if (task.ServerId == 0)
                task.ServerId = task.Id;

            // The INSERT and SELECT Last_Insert_Rowid() run as one command text. ExecuteScalar
            // passes over the INSERT, which returns no rows, and reads the id from the SELECT, so
            // both statements must stay on the same connection and in this order.
            cmd.CommandText = @"INSERT INTO Task 
                        (UserId, ProjectId, Name, Text1, Text2, Datetime, Deadline, StartDatetime, RealDeadline, StatusId, NumberOfHours, GpsX, GpsY, UserIds, UserGroupIds, EntrepriseIds, ObserverUserIds, TaskNumber, MenuItemId, TaskListId, ServerId, Status, MyTask, DrawingMarkingUId, SchemeResponseId, PriorityId, Hidden, EquipmentListId, ProjectAddress, TaskTextFieldValues, ProjectBreadcrumb) 
                        VALUES 
                        (@UserId, @ProjectId, @Name, @Text1, @Text2, @Datetime, @Deadline, @StartDatetime, @RealDeadline, @StatusId, @NumberOfHours, @GpsX, @GpsY, @UserIds, @UserGroupIds, @EntrepriseIds, @ObserverUserIds, @TaskNumber, @MenuItemId, @TaskListId, @ServerId, @Status, @MyTask, @DrawingMarkingUId, @SchemeResponseId, @PriorityId, @Hidden, @EquipmentListId, @ProjectAddress, @TaskTextFieldValues, @ProjectBreadcrumb); SELECT Last_Insert_Rowid();";

            cmd.Parameters.Add("UserId", DbType.Int32).Value = task.UserId;
            cmd.Parameters.Add("ProjectId", DbType.Int32).Value = task.ProjectId;
            cmd.Parameters.Add("Name", DbType.String).Value = task.Name;
            cmd.Parameters.Add("Text1", DbType.String).Value = task.Text1;
            cmd.Parameters.Add("Text2", DbType.String).Value = task.Text2;
            cmd.Parameters.Add("StatusId", DbType.Int32).Value = task.StatusId;
            // The "s" pattern writes yyyy-MM-ddTHH:mm:ss, which sorts as text and is read back by
            // the Parse and TryParse calls in the readers.
            cmd.Parameters.Add("Datetime", DbType.String).Value = task.Datetime.ToString("s");
            // A missing deadline is stored as "", which the NotScheduled filter in GetTasksForList
            // counts as no deadline.
            cmd.Parameters.Add("Deadline", DbType.String).Value = task.Deadline != null ? task.Deadline.Value.ToString("s") : "";
            cmd.Parameters.Add("StartDatetime", DbType.String).Value = task.StartDatetime != null ? task.StartDatetime.Value.ToString("s") : "";
            cmd.Parameters.Add("RealDeadline", DbType.String).Value = task.RealDeadline == null && task.RealDeadline == null ? "" : task.RealDeadline.Value.ToString("s");
            // Numbers are handed to the provider as strings, so the decimal separator depends on
            // the conversion. The readers replace a comma with a dot before parsing GPS values for
            // this reason.
            cmd.Parameters.Add("NumberOfHours", DbType.String).Value = task.NumberOfHours;
            cmd.Parameters.Add("GpsX", DbType.String).Value = task.GpsX;
            cmd.Parameters.Add("GpsY", DbType.String).Value = task.GpsY;
            // Lists are stored as comma-separated text, so [3, 7] becomes "3,7", and an empty list
            // becomes "", which the readers leave unparsed.
            cmd.Parameters.Add("UserIds", DbType.String).Value = task.UserIds.Count > 0 ? string.Join(",", task.UserIds) : "";
            cmd.Parameters.Add("UserGroupIds", DbType.String).Value = task.UserGroupIds.Count > 0 ? string.Join(",", task.UserGroupIds) : "";
            cmd.Parameters.Add("EntrepriseIds", DbType.String).Value = task.EntrepriseIds.Count > 0 ? string.Join(",", task.EntrepriseIds) : "";
            cmd.Parameters.Add("ObserverUserIds", DbType.String).Value = task.ObserverUserIds.Count > 0 ? string.Join(",", task.ObserverUserIds) : "";
            cmd.Parameters.Add("TaskNumber", DbType.Int32).Value = task.TaskNumber;
            cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = task.MenuItemId;
            cmd.Parameters.Add("TaskListId", DbType.Int32).Value = task.TaskListId;
            cmd.Parameters.Add("ServerId", DbType.Int32).Value = task.ServerId;
            cmd.Parameters.Add("Status", DbType.Int32).Value = task.Status;
            cmd.Parameters.Add("MyTask", DbType.Int32).Value = task.IsMine ? 1 : 0;
            cmd.Parameters.AddWithValue("DrawingMarkingUId", task.DrawingMarkingUId);
            cmd.Parameters.AddWithValue("SchemeResponseId", task.SchemeResponseId);
            cmd.Parameters.AddWithValue("PriorityId", task.PriorityId);
            cmd.Parameters.Add("Hidden", DbType.Int32).Value = task.Hidden ? 1 : 0;
            cmd.Parameters.AddWithValue("EquipmentListId", task.EquipmentListId);
            cmd.Parameters.AddWithValue("ProjectAddress", task.ProjectAddress ?? "");
            cmd.Parameters.AddWithValue("ProjectBreadcrumb", task.ProjectBreadcrumb ?? "");
            // The values are stored both as JSON in this column, which GetTasksForList reads, and
            // through TaskTextFieldManager below, which GetTask reads.
            cmd.Parameters.AddWithValue("TaskTextFieldValues", task.TaskTextFieldValues != null ? JsonConvert.SerializeObject(task.TaskTextFieldValues) : "");

            // The scalar is the new row id from the trailing SELECT. It is returned, but not
            // written back to task.Id.
            int id = int.Parse(cmd.ExecuteScalar().ToString());
            if(task.TaskTextFieldValues != null)
            {
                // Runs on the same command after the insert, so these rows share the caller's
                // transaction.
                TaskTextFieldManager.CreateValues(cmd, task.TaskTextFieldValues);
            }
            return id;
        }

        /// <summary>
        /// Rewrites a task's columns by local Id, then optionally updates documentation status and
        /// replaces text field values, all on the caller's command. UserId, ProjectId, MenuItemId,
        /// MyTask, Datetime, DrawingMarkingUId, ProjectAddress, ProjectBreadcrumb and the JSON text
        /// field column are not changed by this UPDATE.
        /// </summary>
        internal void UpdateTask(SqliteCommand cmd, AppLibrary.Model.Task task, bool updateOtherThings = true)
        {
            // Clearing first matters because the command may still hold parameters from earlier
            // steps, such as a previous UpdateTask in the same transaction.
            cmd.Parameters.Clear();
            cmd.CommandText = @"UPDATE Task SET
                                Name=@Name, Text1=@Text1, Text2=@Text2, Deadline=@Deadline, StartDatetime=@StartDatetime, RealDeadline=@RealDeadline, StatusId=@StatusId, 
                                NumberOfHours=@NumberOfHours, GpsX=@GpsX, GpsY=@GpsY, UserIds=@UserIds, UserGroupIds=@UserGroupIds, ObserverUserIds=@ObserverUserIds,
                                EntrepriseIds=@EntrepriseIds, TaskNumber=@TaskNumber, TaskListId=@TaskListId, ServerId=@ServerId, Status=@Status, SchemeResponseId=@SchemeResponseId, PriorityId=@PriorityId, Hidden=@Hidden, EquipmentListId=@EquipmentListId WHERE Id=@Id;";
 
            cmd.Parameters.Add("Id", DbType.Int32).Value = task.Id;
            cmd.Parameters.Add("Name", DbType.String).Value = task.Name;
            cmd.Parameters.Add("Text1", DbType.String).Value = task.Text1;
            cmd.Parameters.Add("Text2", DbType.String).Value = task.Text2;
            cmd.Parameters.Add("StatusId", DbType.Int32).Value = task.StatusId;
            cmd.Parameters.Add("Datetime", DbType.String).Value = task.Datetime.ToString();
            // Dates here use DateTime.ToString() with no format, unlike the "s" pattern in
            // SaveTask. The readers parse either form with TryParse in the current culture.
            cmd.Parameters.Add("Deadline", DbType.String).Value = task.Deadline != null ? task.Deadline.Value.ToString() : "";
            cmd.Parameters.Add("StartDatetime", DbType.String).Value = task.StartDatetime != null ? task.StartDatetime.Value.ToString() : "";
            cmd.Parameters.Add("RealDeadline", DbType.String).Value = task.RealDeadline != null ? task.RealDeadline.Value.ToString() : "";
            cmd.Parameters.Add("NumberOfHours", DbType.String).Value = task.NumberOfHours;
            cmd.Parameters.Add("GpsX", DbType.String).Value = task.GpsX;
            cmd.Parameters.Add("GpsY", DbType.String).Value = task.GpsY;
            cmd.Parameters.Add("UserIds", DbType.String).Value = task.UserIds.Count > 0 ? string.Join(",", task.UserIds) : "";
            cmd.Parameters.Add("UserGroupIds", DbType.String).Value = task.UserGroupIds.Count > 0 ? string.Join(",", task.UserGroupIds) : "";
            cmd.Parameters.Add("EntrepriseIds", DbType.String).Value = task.EntrepriseIds.Count > 0 ? string.Join(",", task.EntrepriseIds) : "";
            cmd.Parameters.Add("ObserverUserIds", DbType.String).Value = task.ObserverUserIds.Count > 0 ? string.Join(",", task.ObserverUserIds) : "";
            cmd.Parameters.Add("TaskNumber", DbType.Int32).Value = task.TaskNumber;
            cmd.Parameters.Add("TaskListId", DbType.Int32).Value = task.TaskListId;
            cmd.Parameters.Add("ServerId", DbType.Int32).Value = task.ServerId;
            cmd.Parameters.Add("Status", DbType.Int32).Value = task.Status;
            cmd.Parameters.Add("Hidden", DbType.Int32).Value = task.Hidden ? 1 : 0;
            cmd.Parameters.AddWithValue("SchemeResponseId", task.SchemeResponseId);
            cmd.Parameters.AddWithValue("PriorityId", task.PriorityId);
            cmd.Parameters.AddWithValue("EquipmentListId", task.EquipmentListId);

            // An Id that matches no row updates nothing and raises no error; the steps below still
            // run.
            cmd.ExecuteNonQuery();

            // With updateOtherThings false only the Task row changes, and documentation and text
            // field values are left alone.
            if (updateOtherThings)
            {
                // Stored tasks, which TaskStoredSave marks, skip the documentation status change
                // but still have their text field values replaced.
                if (task.TaskStatus != AppLibrary.Model.Task.TaskStatusType.StoredTask)
                {
                    if (task.TaskStatus == AppLibrary.Model.Task.TaskStatusType.Uploaded)
                    {
                        // An uploaded task passes 5 together with its ServerId; any other
                        // non-stored task passes 3 with its own local Id in both id positions.
                        DocumentationManager.Current.UpdateDocStatus(cmd, DocumentationManager.DocumentationReferenceType.Task, 5, task.Id, task.ServerId);
                    }
                    else
                    {
                        DocumentationManager.Current.UpdateDocStatus(cmd, DocumentationManager.DocumentationReferenceType.Task, 3, task.Id, task.Id);
                    }
                }
                // Existing values are cleared before the new ones are written, so the saved set
                // replaces the old one. A null list leaves the task with no values.
                TaskTextFieldManager.ClearValues(cmd, task.Id);
                if(task.TaskTextFieldValues != null)
                {
                    TaskTextFieldManager.CreateValues(cmd, task.TaskTextFieldValues);
                }
            }
        }

        /// <summary>
        /// Deletes Task rows matching the WHERE fragment on the caller's command, after clearing
        /// its parameters. An empty fragment deletes every task, and a null param is treated as no
        /// parameters.
        /// </summary>
        internal void DeleteTask(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            cmd.Parameters.Clear();
            // The fragment is inserted as it is, so "WHERE ServerId=@ServerId" becomes "DELETE
            // FROM Task WHERE ServerId=@ServerId;".
            cmd.CommandText = String.Format("DELETE FROM Task {0};", where);
            if(param == null)
            {
                param = new Dictionary<string, object>();
            }
            foreach(var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Appends each priority as a new row, with no transaction and no catch. Every insert
        /// commits by itself, so an exception partway leaves the earlier rows saved and reaches the
        /// caller. Because the table has no key, saving the same list twice stores it twice.
        /// </summary>
        public void SavePriorities(List<ServicePriorityColor> priorities)
        {
            using(SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using(SqliteCommand command = conn.CreateCommand())
                {
                    foreach(var priority in priorities)
                    {
                        // Parameters are cleared each time so the same four names can be added for
                        // the next priority.
                        command.Parameters.Clear();
                        command.CommandText = "insert into service_priority_colors (Id, Color, Name, Priority) VALUES (@Id, @Color, @Name, @Priority);";
                        command.Parameters.AddWithValue("Id", priority.Id);
                        command.Parameters.AddWithValue("Color", priority.Color);
                        command.Parameters.AddWithValue("Name", priority.Name);
                        command.Parameters.AddWithValue("Priority", priority.Priority);
                        command.ExecuteNonQuery();
                    }
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Returns the first priority colour with this Id, or null when there is none or when any
        /// exception occurs, which is only printed.
        /// </summary>
        public async Task<ServicePriorityColor> GetPriorityColorById(int id)
        {
            ServicePriorityColor priority = null;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT * FROM service_priority_colors WHERE Id=@Id;";
                        cmd.Parameters.AddWithValue("Id", id);

                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            if (await reader.ReadAsync())
                            {
                                priority = new ServicePriorityColor();
                                priority.Id = int.Parse(reader["Id"].ToString());
                                priority.Color = reader["Color"].ToString();
                                priority.Name = reader["Name"].ToString();
                                priority.Priority = int.Parse(reader["Priority"].ToString());
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return priority;
        }

        /// <summary>
        /// Returns all priority colours. On an exception it prints the message and returns those
        /// read so far.
        /// </summary>
        public List<ServicePriorityColor> GetPriorityColors()
        {
            List<ServicePriorityColor> priorities = new List<ServicePriorityColor>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT * FROM service_priority_colors;";

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var priority = new ServicePriorityColor();
                                priority.Id = int.Parse(reader["Id"].ToString());
                                priority.Color = reader["Color"].ToString();
                                priority.Name = reader["Name"].ToString();
                                priority.Priority = int.Parse(reader["Priority"].ToString());
                                priorities.Add(priority);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return priorities;
        }

        /// <summary>
        /// Returns all comments of a task in Data. There is no catch, so despite the Result a
        /// database or parse error is thrown to the caller instead of giving Success false.
        /// </summary>
        public Result GetTaskComments(int taskId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("TaskId", taskId);
            return new Result() { Success = true, Data = GetTaskComment("WHERE TaskId=@TaskId", param) };
        }

        /// <summary>
        /// Data is the comment with this local Id, or null when none exists, with Success true in
        /// both cases.
        /// </summary>
        public Result GetTaskComment(int commentId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Id", commentId);
            return new Result() { Success = true, Data = GetTaskComment("WHERE Id=@Id", param).FirstOrDefault() };
        }

        /// <summary>
        /// Opens a connection, runs the command-based comment query on it and returns the list,
        /// replacing a null param with an empty dictionary first.
        /// </summary>
        private List<AppLibrary.Model.TaskComment> GetTaskComment(string where, Dictionary<string, object> param = null)
        {
            List<AppLibrary.Model.TaskComment> resList = new List<AppLibrary.Model.TaskComment>();
            
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    resList = GetTaskComment(cmd, where, param);
                }
                conn.Close();
            }

            return resList;
        }

        /// <summary>
        /// Selects TaskComment rows with the WHERE fragment on the caller's command and maps them.
        /// param must not be null, and an empty fragment returns every comment.
        /// </summary>
        internal List<AppLibrary.Model.TaskComment> GetTaskComment(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<AppLibrary.Model.TaskComment> resList = new List<AppLibrary.Model.TaskComment>();

            cmd.Parameters.Clear();
            cmd.CommandText = String.Format("SELECT * FROM TaskComment {0};", where);
            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    AppLibrary.Model.TaskComment comment = new AppLibrary.Model.TaskComment();
                    comment.Id = int.Parse(reader["Id"].ToString());
                    comment.TaskId = int.Parse(reader["TaskId"].ToString());
                    comment.Comment = reader["Comment"].ToString();
                    comment.StatusId = int.Parse(reader["StatusId"].ToString());
                    DateTime timestamp;
                    // When TryParse fails, timestamp is set to DateTime.MinValue, so an unreadable
                    // Datetime gives MinValue instead of an error.
                    DateTime.TryParse(reader["Datetime"].ToString(), out timestamp);
                    comment.Datetime = timestamp;
                    comment.ServerId = int.Parse(reader["ServerId"].ToString());
                    comment.Status = int.Parse(reader["Status"].ToString());
                    // int.Parse throws for a NULL or empty UserId, and likewise for the other
                    // integer columns, which fails the whole query.
                    comment.UserId = int.Parse(reader["UserId"].ToString());
                    comment.UserName = reader["UserName"].ToString();
                    comment.DocumentationHeaderId = int.Parse(reader["DocumentationHeaderId"].ToString());
                    comment.DidChangeStatus = reader["DidChangeStatus"].ToString().Equals("1");
                    // IsDraft counts only when the stored text is "1"; NULL and 0 both read as
                    // false.
                    comment.IsDraft = reader["IsDraft"].ToString().Equals("1");

                    resList.Add(comment);
                }
                reader.Close();
            }

            return resList;
        }
                
        /// <summary>
        /// Reports whether a task with this ServerId exists among status-5 rows only; rows with any
        /// other status are not counted.
        /// </summary>
        internal bool TaskExists(SqliteCommand cmd, int serverId)
        {
            cmd.Parameters.Clear();
            cmd.Parameters.Add("ServerId", DbType.Int32).Value = serverId;
            cmd.CommandText = "SELECT COUNT(Id) FROM Task WHERE ServerId=@ServerId AND Status=5;";

            return int.Parse(cmd.ExecuteScalar().ToString()) != 0;
        }

        /// <summary>
        /// Checks for a comment by local Id. It clears the command's parameters first, which also
        /// removes whatever a previous SaveTaskComment left on the same command.
        /// </summary>
        internal bool TaskCommentExists(SqliteCommand cmd, int commentId)
        {
            cmd.Parameters.Clear();
            cmd.Parameters.Add("Id", DbType.Int32).Value = commentId;
            cmd.CommandText = "SELECT COUNT(Id) FROM TaskComment WHERE Id=@Id;";

            return int.Parse(cmd.ExecuteScalar().ToString()) != 0;
        }

        /// <summary>
        /// Inserts each comment whose Id is not already in TaskComment. There is no transaction, so
        /// every insert commits by itself; an exception stops the loop, is printed, and leaves the
        /// comments already inserted.
        /// </summary>
        public void SaveTaskComments(List<AppLibrary.Model.TaskComment> comments)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        foreach (var comment in comments)
                        {
                            // The existence check must come before each insert. Its parameter
                            // clearing is what resets the shared command between SaveTaskComment
                            // calls, which add parameters without clearing. SaveTaskComment then
                            // gives the row a new id, which may differ from the Id that was
                            // checked.
                            if (!TaskCommentExists(cmd, comment.Id))
                            {
                                this.SaveTaskComment(cmd, comment);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Inserts a comment on the caller's command and writes the new row id into comment.Id and
        /// returns it. It adds parameters without clearing them first. IsDraft and ProjectId are
        /// not part of this insert, so they take the column defaults until UpdateTaskComment or
        /// SetDraftOnTaskComment sets them.
        /// </summary>
        internal int SaveTaskComment(SqliteCommand cmd, AppLibrary.Model.TaskComment comment)
        {
            cmd.CommandText = @"insert into TaskComment
                                            (TaskId, Comment, StatusId, Datetime, ServerId, Status, UserId, UserName, DocumentationHeaderId, DidChangeStatus, PreviousStatusId) 
                                            values 
                                            (@TaskId, @Comment, @StatusId, @Datetime, @ServerId, @Status, @UserId, @UserName, @DocumentationHeaderId, @DidChangeStatus, @PreviousStatusId);";
            // The appended SELECT gives ExecuteScalar the new row id, so it must stay on the same
            // command as the insert.
            cmd.CommandText += " select last_insert_rowid();";

            cmd.Parameters.Add("TaskId", DbType.Int32).Value = comment.TaskId;
            cmd.Parameters.Add("Comment", DbType.String).Value = comment.Comment;
            cmd.Parameters.Add("StatusId", DbType.Int32).Value = comment.StatusId;
            // Stored with the "s" pattern; the reader parses it with TryParse.
            cmd.Parameters.Add("Datetime", DbType.String).Value = comment.Datetime.ToString("s");
            cmd.Parameters.Add("ServerId", DbType.Int32).Value = comment.ServerId;
            cmd.Parameters.Add("Status", DbType.Int32).Value = comment.Status;
            cmd.Parameters.Add("UserId", DbType.Int32).Value = comment.UserId;
            cmd.Parameters.Add("UserName", DbType.String).Value = comment.UserName;
            cmd.Parameters.Add("DocumentationHeaderId", DbType.Int32).Value = comment.DocumentationHeaderId;
            cmd.Parameters.Add("DidChangeStatus", DbType.Int32).Value = comment.DidChangeStatus ? 1 : 0;
            cmd.Parameters.Add("PreviousStatusId", DbType.Int32).Value = comment.PreviousStatusId;

            comment.Id = int.Parse(cmd.ExecuteScalar().ToString());

            return comment.Id;
        }

        /// <summary>
        /// Sets the draft flag of one comment. There is no catch, so errors reach the caller, and
        /// an Id that matches no row changes nothing.
        /// </summary>
        internal void SetDraftOnTaskComment(int taskCommentId, bool isDraft)
        {
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteTransaction trans = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "UPDATE TaskComment SET IsDraft = @IsDraft WHERE Id = @Id;";
                        cmd.Parameters.AddWithValue("Id", taskCommentId);
                        cmd.Parameters.AddWithValue("IsDraft", isDraft ? 1 : 0);
                        cmd.ExecuteNonQuery();
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites every editable column of a comment by local Id, then updates the documentation
        /// status of the comment's reports on the same command.
        /// </summary>
        internal void UpdateTaskComment(SqliteCommand cmd, AppLibrary.Model.TaskComment comment)
        {
            // Clearing first keeps parameters left from earlier steps on a shared command out of
            // this update.
            cmd.Parameters.Clear();
            cmd.CommandText = @"UPDATE TaskComment SET
                                Comment=@Comment, StatusId=@StatusId, Datetime=@Datetime, ServerId=@ServerId, Status=@Status, UserId=@UserId, UserName=@UserName, DocumentationHeaderId=@DocumentationHeaderId, DidChangeStatus=@DidChangeStatus, PreviousStatusId = @PreviousStatusId, IsDraft=@IsDraft, ProjectId=@ProjectId 
                                WHERE Id=@Id;";

            cmd.Parameters.Add("Id", DbType.Int32).Value = comment.Id;
            cmd.Parameters.Add("Comment", DbType.String).Value = comment.Comment;
            cmd.Parameters.Add("Datetime", DbType.String).Value = comment.Datetime.ToString("s");
            cmd.Parameters.Add("StatusId", DbType.Int32).Value = comment.StatusId;
            cmd.Parameters.Add("ServerId", DbType.Int32).Value = comment.ServerId;
            cmd.Parameters.Add("Status", DbType.Int32).Value = comment.Status;
            cmd.Parameters.Add("UserId", DbType.Int32).Value = comment.UserId;
            cmd.Parameters.Add("UserName", DbType.String).Value = comment.UserName;
            cmd.Parameters.Add("DocumentationHeaderId", DbType.Int32).Value = comment.DocumentationHeaderId;
            cmd.Parameters.Add("DidChangeStatus", DbType.Int32).Value = comment.DidChangeStatus ? 1 : 0;
            cmd.Parameters.Add("PreviousStatusId", DbType.Int32).Value = comment.PreviousStatusId;
            cmd.Parameters.AddWithValue("IsDraft", comment.IsDraft ? 1 : 0);
            cmd.Parameters.AddWithValue("ProjectId", comment.ProjectId);

            cmd.ExecuteNonQuery();

            // An uploaded comment passes 5 with its ServerId; otherwise 3 with its own local Id in
            // both id positions.
            if (comment.TaskCommentStatus == AppLibrary.Model.TaskComment.TaskCommentStatusType.Uploaded)
            {
                DocumentationManager.Current.UpdateDocStatus(cmd, DocumentationManager.DocumentationReferenceType.TaskComment, 5, comment.Id, comment.ServerId);
            }
            else
            {
                DocumentationManager.Current.UpdateDocStatus(cmd, DocumentationManager.DocumentationReferenceType.TaskComment, 3, comment.Id, comment.Id);
            }
        }

        /// <summary>
        /// Deletes one comment by local Id and returns true only after the commit. Any exception is
        /// swallowed and gives false, and an Id that matches no row still gives true.
        /// </summary>
        public bool DeleteComment(AppLibrary.Model.TaskComment comment)
        {
            bool success = false;

            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Id", comment.Id);
            
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            this.DeleteTaskComment(cmd, "WHERE Id=@Id", param);
                            trans.Commit();
                            success = true;
                        }
                    }
                }
            }
            catch
            {
            }

            return success;
        }

        /// <summary>
        /// Deletes TaskComment rows matching the WHERE fragment on the caller's command. An empty
        /// fragment deletes every comment, and a null param counts as no parameters.
        /// </summary>
        internal void DeleteTaskComment(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = String.Format("DELETE FROM TaskComment {0};", where);
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Opens a connection, runs the command-based scheme query on it and returns the links,
        /// replacing a null param with an empty dictionary first.
        /// </summary>
        private List<TaskStatusScheme> GetTaskStatusScheme(string where, Dictionary<string, object> param = null)
        {
            List<TaskStatusScheme> ret = new List<TaskStatusScheme>();
            if(param == null)
            {
                param = new Dictionary<string, object>();
            }

            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    ret = GetTaskStatusScheme(cmd, where, param);
                }
                conn.Close();
            }

            return ret;
        }

        /// <summary>
        /// Selects scheme links with the WHERE fragment, which may carry an ORDER BY, then loads
        /// each link's Scheme through SchemeManager on the same command. param must not be null.
        /// </summary>
        internal List<TaskStatusScheme> GetTaskStatusScheme(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<TaskStatusScheme> ret = new List<TaskStatusScheme>();

            cmd.Parameters.Clear();
            // DISTINCT drops rows that repeat in every column; the keyless table can hold such
            // repeats.
            cmd.CommandText = String.Format("SELECT DISTINCT TaskStatusScheme.* FROM TaskStatusScheme {0};", where);
            foreach(var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }                    
            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TaskStatusScheme task = new TaskStatusScheme();

                    task.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    task.SchemeId = int.Parse(reader["SchemeId"].ToString());
                    task.TaskStatusId = int.Parse(reader["TaskStatusId"].ToString());
                    // Required and AllowMultipleAnswers are stored as 1 or 0 by TaskStatusSave, so
                    // only "1" reads as true.
                    task.Required = reader["Required"].ToString().Equals("1");
                    task.AllowMultipleAnswers = reader["AllowMultipleAnswers"].ToString().Equals("1");
                    ret.Add(task);
                }
                reader.Close();
            }
            foreach(var t in ret)
            {
                // Schemes are loaded only after the reader is closed, because the command is
                // reused for each lookup.
                t.Scheme = SchemeManager.Current.GetSchemeById(cmd, t.SchemeId);
            }
            return ret;
        }

        #endregion
    }
}
