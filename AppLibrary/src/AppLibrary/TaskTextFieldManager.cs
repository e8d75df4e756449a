/*
 * Reads and writes two SQLite tables, one of per-menu-item text field definitions and one of
 * per-task values for those fields, using the connection settings inherited from DatabaseManager.
 * Prepare creates the file and both tables that the other methods read and write. Two families of
 * methods exist: public ones that open their own connection and mostly swallow errors, and
 * command-taking ones that run on a caller's SqliteCommand so several steps can share one
 * connection and transaction. Each command-taking helper clears the parameters and replaces the
 * command text before running, so one command can be reused for a sequence of calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Database;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary
{
    /// <summary>
    /// Contains methods that is responsible for interactions between the App database and TaskTextField table..
    /// </summary>
    public class TaskTextFieldManager : DatabaseManager
    {
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private TaskTextFieldManager()
        {
        }

        /// <summary>
        /// Prepares the specified database.
        /// </summary>
        internal static void Prepare()
        {
            // Creates an empty database file at the inherited path when none exists, before
            // connecting.
            if (!System.IO.File.Exists(_dbFilePath))
            {
                SqliteConnection.CreateFile(_dbFilePath);
            }
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    var cmd = conn.CreateCommand();
                    cmd.Transaction = transaction;
                    // Both CREATE statements are concatenated into one command text and run by a
                    // single ExecuteNonQuery inside one transaction; IF NOT EXISTS leaves existing
                    // tables and their columns as they are, so repeated calls change nothing.
                    cmd.CommandText =
                        @"CREATE TABLE IF NOT EXISTS TaskTextField
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        MenuItemId INTEGER,
                                        Name TEXT,
                                        Required INTEGER
                                    );";
                    cmd.CommandText +=
                        @"CREATE TABLE IF NOT EXISTS TaskTextFieldValue
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        TaskTextFieldId INTEGER,
                                        TaskId INTEGER,
                                        Value TEXT
                                    );";
                    cmd.ExecuteNonQuery();
                    transaction.Commit();
                }
                conn.Close();
            }
        }

        public static async System.Threading.Tasks.Task<TaskTextField> GetById(int id)
        {
            Dictionary<string, object> prms = new Dictionary<string, object>();
            prms.Add("Id", id);
            // Reuses GetFieldsAsync with a parameterized WHERE; since Id is the primary key at
            // most one row matches, and FirstOrDefault yields the default when none does.
            var result = await GetFieldsAsync(prms, "WHERE Id=@Id");
            return result.FirstOrDefault();
        }

        public static async System.Threading.Tasks.Task<TaskTextField[]> GetFieldsAsync(Dictionary<string, object> prms, string where)
        {
            List<TaskTextField> list = new List<TaskTextField>();
            using (var conn = await NewOpenConnection())
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM TaskTextField " + where + ";";
                    foreach (var kvp in prms)
                    {
                        cmd.Parameters.AddWithValue(kvp.Key, kvp.Value);
                    }
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            TaskTextField ttf = new TaskTextField();
                            // Id and MenuItemId use int.Parse, so a NULL column, which reads as an
                            // empty string, throws; the enum columns go through ToInt and fall
                            // back to 0.
                            ttf.Id = int.Parse(reader["Id"].ToString());
                            ttf.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                            ttf.Type = (TaskMultiFieldType)reader["Type"].ToString().ToInt();
                            ttf.ShowOn = (TaskMultiFieldShowOn)reader["ShowOn"].ToString().ToInt();
                            ttf.Name = reader["Name"].ToString();
                            // Flags are true only for the text "1"; any other stored value,
                            // including NULL, gives false.
                            ttf.Required = reader["Required"].ToString().Equals("1");
                            ttf.UseDefaultValue = (TaskMultiFieldUseDefaultValue)reader["UseDefaultValue"].ToString().ToInt();
                            ttf.DefaultValue = reader["DefaultValue"].ToString();
                            ttf.IsBuildingPartField = reader["IsBuildingPartField"].ToString().Equals("1");
                            list.Add(ttf);
                        }
                    }
                }
            }
            // An empty table or no match gives an empty array, not null.
            return list.ToArray();
        }


        /// <summary>
        /// Gets the task text fields by the specific task menu item id.
        /// </summary>
        /// <param name="menuItemId">The menu item identifier.</param>
        /// <returns></returns>
        public static List<TaskTextField> GetFieldsByMenuItemId(int menuItemId)
        {
            List<TaskTextField> list = new List<TaskTextField>();
            // Any failure is written to the console and the rows read before it are still
            // returned, so a partial list is possible.
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM TaskTextField WHERE MenuItemId = @MenuItemId";
                        cmd.Parameters.AddWithValue("MenuItemId", menuItemId);
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                TaskTextField ttf = new TaskTextField();
                                ttf.Id = int.Parse(reader["Id"].ToString());
                                ttf.MenuItemId = int.Parse(reader["MenuItemId"].ToString());
                                ttf.Type = (TaskMultiFieldType)reader["Type"].ToString().ToInt();
                                ttf.ShowOn = (TaskMultiFieldShowOn)reader["ShowOn"].ToString().ToInt();
                                ttf.Name = reader["Name"].ToString();
                                ttf.Required = reader["Required"].ToString().Equals("1");
                                ttf.UseDefaultValue = (TaskMultiFieldUseDefaultValue)reader["UseDefaultValue"].ToString().ToInt();
                                ttf.DefaultValue = reader["DefaultValue"].ToString();
                                ttf.IsBuildingPartField = reader["IsBuildingPartField"].ToString().Equals("1");
                                list.Add(ttf); 
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { Console.WriteLine(ex.Message); }
            return list;
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="menuItemId">The menu item identifier.</param>
        /// <returns></returns>
        public static List<TaskTextField> GetFields(SqliteCommand cmd, int menuItemId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("MenuItemId", menuItemId);
            // Runs on the caller's command, so when that command belongs to a transaction, rows
            // written earlier in it are visible to this read.
            return GetFields(cmd, "WHERE MenuItemId=@MenuItemId", param);
        }

        /// <summary>
        /// Creates the fields. Or replaces them if they already exist in the database.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="fields">The fields.</param>
        public static void CreateFields(SqliteCommand cmd, List<TaskTextField> fields)
        {
            // A null list is a no-op; each field goes through CreateField, whose INSERT OR REPLACE
            // overwrites any row with the same Id, and the returned ids are discarded.
            if (fields == null)
                return;
            foreach (TaskTextField ttf in fields)
            {
                CreateField(cmd, ttf);
            }
        }

        /// <summary>
        /// Deletes all TextField rows.
        /// </summary>
        public static void ClearFields()
        {
            // Deletes every definition row but no value rows; all exceptions are swallowed, so a
            // failure is invisible to the caller and an uncommitted transaction is rolled back
            // when disposed.
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            // The helper runs on a command bound to this transaction, so the
                            // delete becomes permanent only at Commit.
                            ClearFields(cmd);
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
            }
            catch { }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="taskId">The task identifier.</param>
        /// <returns></returns>
        public static List<TaskTextFieldValue> GetValues(SqliteCommand cmd, int? taskId)
        {
            // No task id means no values; the command is left untouched in that case.
            if (taskId == null)
                return new List<TaskTextFieldValue>();
            var param = new Dictionary<string, object>();
            param.Add("TaskId", taskId.Value);
            return GetValues(cmd, "WHERE TaskId=@TaskId", param);
        }

        /// <summary>
        /// Creates the values of the given task. Or replaces them if they already exist in the database.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="values">The values.</param>
        public static void CreateValues(SqliteCommand cmd, List<TaskTextFieldValue> values)
        {
            // A null list throws here, unlike CreateFields. Id 0 marks a new value and is
            // inserted; any other Id is updated by key. The new row id from CreateValue is not
            // written back, so the object still has Id 0 afterwards.
            foreach (TaskTextFieldValue ttfv in values)
            {
                if(ttfv.Id == 0)
                    CreateValue(cmd, ttfv);
                else
                    UpdateValue(cmd, ttfv);
            }
            // Leaves the shared command without leftover parameters for the caller's next
            // statement.
            cmd.Parameters.Clear();
        }

        /// <summary>
        /// Deletes value rows by the task identifier.
        /// </summary>
        /// <param name="taskId">The task identifier.</param>
        public static void ClearValues(int taskId)
        {
            // Removes only the values of the given task within its own transaction; errors are
            // swallowed as in ClearFields.
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            ClearValues(cmd, taskId);
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
            }
            catch { }
        }

        // Helper methods below:
        #region Helper methods
        #region TaskTextField
        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="where">The where.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="overrideSql">The override SQL.</param>
        /// <returns></returns>
        private static List<TaskTextField> GetFields(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TaskTextField> list = new List<TaskTextField>();
            // A null dictionary becomes an empty one, so the query runs with no parameters.
            if(param == null)
                param = new Dictionary<string, object>();
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        // The list is replaced only after the whole read succeeds, so on any
                        // exception the empty list is returned rather than partial rows.
                        list = GetFields(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch { }
            return list;
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="where">The where.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="overrideSql">The override SQL.</param>
        /// <returns></returns>
        private static List<TaskTextField> GetFields(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TaskTextField> list = new List<TaskTextField>();
            // A non-blank overrideSql replaces the whole statement and the where text is then
            // ignored; otherwise DISTINCT removes duplicate rows that a where clause joining other
            // tables through the ttf alias could produce.
            if (string.IsNullOrWhiteSpace(overrideSql))
            {
                cmd.CommandText = string.Format("SELECT DISTINCT ttf.* FROM TaskTextField ttf {0};", where);
            }
            else
            {
                cmd.CommandText = overrideSql;
            }
            // Parameters from an earlier use of the same command are cleared before the new ones
            // are bound.
            cmd.Parameters.Clear();
            if (param != null)
            {
                foreach (var kvp in param)
                {
                    cmd.Parameters.AddWithValue(kvp.Key, kvp.Value);
                }
            }
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TaskTextField ttf = new TaskTextField();
                    ttf.Id = int.Parse(reader["Id"].ToString());
                    // MenuItemId uses ToInt here, so a NULL reads as 0 instead of throwing as in
                    // the public readers: the empty column gives "" and then 0.
                    ttf.MenuItemId = reader["MenuItemId"].ToString().ToInt();
                    ttf.Type = (TaskMultiFieldType)reader["Type"].ToString().ToInt();
                    ttf.Name = reader["Name"].ToString();
                    ttf.Required = reader["Required"].ToString().Equals("1");
                    ttf.ShowOn = (TaskMultiFieldShowOn)reader["ShowOn"].ToString().ToInt();
                    ttf.UseDefaultValue = (TaskMultiFieldUseDefaultValue)reader["UseDefaultValue"].ToString().ToInt();
                    ttf.DefaultValue = reader["DefaultValue"].ToString();
                    ttf.IsBuildingPartField = reader["IsBuildingPartField"].ToString().Equals("1");
                    list.Add(ttf);
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Creates the field.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="ttf"></param>
        /// <returns>The created TaskTextField's id.</returns>
        internal static int CreateField(SqliteCommand cmd, TaskTextField ttf)
        {
            cmd.Parameters.Clear();
            // INSERT OR REPLACE is keyed on the primary key Id: a row with the same Id is deleted
            // and reinserted with all nine columns, and the appended SELECT returns its rowid
            // through ExecuteScalar. For ttf.Id 5 the result is 5, since an INTEGER PRIMARY KEY
            // column is the rowid.
            cmd.CommandText = @"INSERT OR REPLACE INTO TaskTextField(Id, Name,Required, MenuItemId, Type, ShowOn, UseDefaultValue, DefaultValue, IsBuildingPartField) VALUES(@Id, @Name, @Required, @MenuItemId, @Type, @ShowOn, @UseDefaultValue, @DefaultValue, @IsBuildingPartField);";
            cmd.CommandText += @" select last_insert_rowid();";
            cmd.Parameters.AddWithValue("Id", ttf.Id);
            cmd.Parameters.AddWithValue("Name", ttf.Name);
            cmd.Parameters.AddWithValue("Required", ttf.Required ? 1 : 0);
            cmd.Parameters.AddWithValue("MenuItemId", ttf.MenuItemId);
            cmd.Parameters.AddWithValue("Type", (int)ttf.Type);
            cmd.Parameters.AddWithValue("ShowOn", (int)ttf.ShowOn);
            cmd.Parameters.AddWithValue("UseDefaultValue", (int)ttf.UseDefaultValue);
            cmd.Parameters.AddWithValue("DefaultValue", ttf.DefaultValue);
            // Passed as a bool, while Required is converted to 1 or 0 explicitly.
            cmd.Parameters.AddWithValue("IsBuildingPartField", ttf.IsBuildingPartField);
            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Updates the field.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="ttf"></param>
        internal static void UpdateField(SqliteCommand cmd, TaskTextField ttf)
        {
            cmd.Parameters.Clear();
            // Only Name and Required change; Type, ShowOn, the default-value columns and
            // MenuItemId keep their stored values, and an unknown Id updates nothing without an
            // error.
            cmd.CommandText = @"UPDATE TaskTextField SET Name=@Name, Required=@Required WHERE Id=@Id";
            cmd.Parameters.AddWithValue("Id", ttf.Id);
            cmd.Parameters.AddWithValue("Name", ttf.Name);
            cmd.Parameters.AddWithValue("Required", ttf.Required ? 1 : 0);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears the fields.
        /// </summary>
        /// <param name="cmd"></param>
        internal static void ClearFields(SqliteCommand cmd)
        {
            cmd.Parameters.Clear();
            // No WHERE clause: removes every field definition, while rows in TaskTextFieldValue
            // remain.
            cmd.CommandText = @"DELETE FROM TaskTextField";
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region TaskTextFieldValue
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <param name="where">The where.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="overrideSql">The override SQL.</param>
        /// <returns></returns>
        private static List<TaskTextFieldValue> GetValues(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TaskTextFieldValue> list = new List<TaskTextFieldValue>();
            if (param == null)
                param = new Dictionary<string, object>();
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        // As for fields, the list is replaced only after a complete read, so a
                        // failure returns an empty list.
                        list = GetValues(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch { }
            return list;
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="where">The where.</param>
        /// <param name="param">The parameter.</param>
        /// <param name="overrideSql">The override SQL.</param>
        /// <returns></returns>
        private static List<TaskTextFieldValue> GetValues(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TaskTextFieldValue> list = new List<TaskTextFieldValue>();
            if (string.IsNullOrWhiteSpace(overrideSql))
            {
                // Same composition rules as the field reader: overrideSql wins, otherwise the
                // where text is appended after the ttf alias.
                cmd.CommandText = string.Format("SELECT DISTINCT ttf.* FROM TaskTextFieldValue ttf {0};", where);
            }
            else
            {
                cmd.CommandText = overrideSql;
            }
            cmd.Parameters.Clear();
            if (param != null)
            {
                foreach (var kvp in param)
                {
                    cmd.Parameters.AddWithValue(kvp.Key, kvp.Value);
                }
            }
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TaskTextFieldValue ttf = new TaskTextFieldValue();
                    ttf.Id = int.Parse(reader["Id"].ToString());
                    ttf.TaskId = int.Parse(reader["TaskId"].ToString());
                    // The TaskTextFieldId column maps to the TaskMultiFieldId property; it, Id and
                    // TaskId use int.Parse, so a NULL in any of them throws.
                    ttf.TaskMultiFieldId = int.Parse(reader["TaskTextFieldId"].ToString());
                    ttf.Value = reader["Value"].ToString();
                    list.Add(ttf);
                }
                reader.Close();
            }
            return list;
        }

        /// <summary>
        /// Creates the value.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="ttf"></param>
        internal static int CreateValue(SqliteCommand cmd, TaskTextFieldValue ttf)
        {
            cmd.Parameters.Clear();
            // Id is omitted so SQLite assigns a new rowid, which the appended SELECT returns;
            // after rows 1 to 3, for example, the next insert usually returns 4.
            cmd.CommandText = @"INSERT INTO TaskTextFieldValue(TaskTextFieldId, TaskId, Value) VALUES(@TaskTextFieldId, @TaskId, @Value);";
            cmd.CommandText += @" select last_insert_rowid();";
            cmd.Parameters.AddWithValue("TaskTextFieldId", ttf.TaskMultiFieldId);
            cmd.Parameters.AddWithValue("TaskId", ttf.TaskId);
            cmd.Parameters.AddWithValue("Value", ttf.Value);
            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="ttf"></param>
        internal static void UpdateValue(SqliteCommand cmd, TaskTextFieldValue ttf)
        {
            cmd.Parameters.Clear();
            // Only the text changes; the owning field and task stay as stored, and an Id with no
            // row updates nothing.
            cmd.CommandText = @"UPDATE TaskTextFieldValue SET Value=@Value WHERE Id=@Id";
            cmd.Parameters.AddWithValue("Id", ttf.Id);
            cmd.Parameters.AddWithValue("Value", ttf.Value);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Clears the values.
        /// </summary>
        /// <param name="cmd"></param>
        /// <param name="taskId">The task identifier.</param>
        internal static void ClearValues(SqliteCommand cmd, int taskId)
        {
            cmd.Parameters.Clear();
            // Deletes the values of one task only; definitions and other tasks' values are kept.
            cmd.CommandText = @"DELETE FROM TaskTextFieldValue WHERE TaskId=@TaskId";
            cmd.Parameters.AddWithValue("TaskId", taskId);
            cmd.ExecuteNonQuery();
        }
        #endregion
        #endregion
    }
}
