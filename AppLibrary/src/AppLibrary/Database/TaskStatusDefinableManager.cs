/*
 * Stores and reads per-status workflow settings in a local SQLite table named TaskStatusDefinable,
 * through static members only. Prepare creates the database file and the table if they are
 * missing, so it has to run before any query here. The two GetByStatusIds variants share one query
 * shape and one row-to-object mapping: the sync one opens a fresh connection from the connection
 * string, and the async one uses NewOpenConnection. The single-id getters delegate to them.
 * GetAvailableStatusses joins the table with TaskStatus and returns only statuses whose EditMode
 * has bit 1 or bit 8 set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    public class TaskStatusDefinableManager : DatabaseManager
    {
        /// <summary>
        /// Private, so the class is not instantiated from outside and callers use the static
        /// members.
        /// </summary>
        private TaskStatusDefinableManager()
        {
        }


        /// <summary>
        /// Can run on every start: the file check and CREATE TABLE IF NOT EXISTS leave an existing
        /// database and table in place.
        /// </summary>
        internal static async System.Threading.Tasks.Task Prepare()
        {
            // The empty database file is created only when none exists yet, so existing data is
            // not replaced.
            if (!System.IO.File.Exists (_dbFilePath)) {
				SqliteConnection.CreateFile(_dbFilePath);
			}

            using (var conn = await NewOpenConnection())
            {
                using (var transaction = conn.BeginTransaction())
                {
                    SqliteCommand cmd = conn.CreateCommand();
                    cmd.Transaction = transaction;
                    // Column defaults matter to the readers below: text lists default to an empty
                    // string, flags default to 0, and EditMode defaults to 1, which passes the
                    // bit-1 test in GetAvailableStatusses.
                    cmd.CommandText =
                        @"CREATE TABLE IF NOT EXISTS TaskStatusDefinable
                                    (
                                        StatusId INTEGER PRIMARY KEY,
                                        StartStatus INTEGER DEFAULT 0, 
                                        RequiredSchemeId INTEGER DEFAULT 0,
                                        RequiredTextFields TEXT DEFAULT '',
                                        NotifyOnChange INTEGER DEFAULT 0,
                                        PreviousAllowed INTEGER DEFAULT 0,
                                        NextStatusIds TEXT DEFAULT '',
                                        Users TEXT DEFAULT '',
                                        UserGroups TEXT DEFAULT '',
                                        Professions TEXT DEFAULT '',
                                        EditMode INTEGER DEFAULT 1
                                    );";
                    cmd.ExecuteNonQuery();
                    transaction.Commit();
                }
                conn.Close();
            }
        }
        
        public static async System.Threading.Tasks.Task<TaskStatusDefinable> GetByStatusIdAsync(int statusId)
        {
            // Wraps the id in a one-element array and takes the first row, so a missing status
            // yields null rather than an exception.
            return (await GetByStatusIdsAsync(new[] { statusId }))?.FirstOrDefault();
        }
        
        public static TaskStatusDefinable GetByStatusId(int statusId)
        {
            return GetByStatusIds(new[] { statusId })?.FirstOrDefault();
        } 
        
        public static TaskStatusDefinable[] GetByStatusIds(int[] statusIds, string where = "")
        {
            var definables = new List<TaskStatusDefinable>();

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    // The ids are joined into the IN list and where is appended as raw SQL text
                    // after AND. For example, ids {3, 7} with where "StartStatus = 1" give WHERE
                    // StatusId IN (3,7) AND StartStatus = 1.
                    cmd.CommandText = "SELECT * FROM TaskStatusDefinable WHERE StatusId IN (" + string.Join(",", statusIds) + ")";
                    if (!String.IsNullOrWhiteSpace(where))
                        cmd.CommandText += " AND " + where;
                    
                    using (var reader = cmd.ExecuteReader())
                    {
                        // Each row becomes one object. Flags are true only when the column text is
                        // exactly "1", so 0, NULL (whose ToString is empty) or any other value
                        // reads as false.
                        while (reader.Read())
                        {
                            // EditMode is the stored integer cast straight to
                            // TaskStatusDefinableEditMode, so 9 comes through as 9 even when no
                            // single member has that value.
                            var definable = new TaskStatusDefinable()
                            {
                                StatusId = reader["StatusId"].ToString().ToInt(),
                                PreviousAllowed = reader["PreviousAllowed"].ToString().Equals("1"),
                                NextStatusIds = reader["NextStatusIds"].ToString().ToIntEnumerable().ToList(),
                                RequiredTextFields = reader["RequiredTextFields"].ToString().ToIntEnumerable().ToList(),
                                RequiredSchemeId = reader["RequiredSchemeId"].ToString().ToInt(),
                                StartStatus = reader["StartStatus"].ToString().Equals("1"),
                                ShowOnCustomerPortal = reader["ShowOnCustomerPortal"].ToString().Equals("1"),
                                EditMode = (TaskStatusDefinableEditMode) reader["EditMode"].ToString().ToInt(),
                            };

                            definables.Add(definable);
                        }
                    }
                }
            }

            // Rows keep the order in which SQLite returns them, not the order of statusIds. No
            // matches give an empty array, not null.
            return definables.ToArray();
        }
        
        /// <summary>
        /// Async twin of GetByStatusIds, with the same query text plus a closing semicolon and the
        /// same column mapping. A change to either mapping has to be made in both.
        /// </summary>
        public static async System.Threading.Tasks.Task<TaskStatusDefinable[]> GetByStatusIdsAsync(int[] statusIds, string where = "")
        {
            var definables = new List<TaskStatusDefinable>();

            using (var conn = await NewOpenConnection())
            {
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM TaskStatusDefinable WHERE StatusId IN (" + string.Join(",", statusIds) + ")";
                    if (!String.IsNullOrWhiteSpace(where))
                        cmd.CommandText += " AND " + where;
                    
                    cmd.CommandText += ";";
                    
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            var definable = new TaskStatusDefinable()
                            {
                                StatusId = reader["StatusId"].ToString().ToInt(),
                                PreviousAllowed = reader["PreviousAllowed"].ToString().Equals("1"),
                                NextStatusIds = reader["NextStatusIds"].ToString().ToIntEnumerable().ToList(),
                                RequiredTextFields = reader["RequiredTextFields"].ToString().ToIntEnumerable().ToList(),
                                RequiredSchemeId = reader["RequiredSchemeId"].ToString().ToInt(),
                                StartStatus = reader["StartStatus"].ToString().Equals("1"),
                                ShowOnCustomerPortal = reader["ShowOnCustomerPortal"].ToString().Equals("1"),
                                EditMode = (TaskStatusDefinableEditMode) reader["EditMode"].ToString().ToInt(),
                            };

                            definables.Add(definable);
                        }
                    }
                }
            }

            return definables.ToArray();
        }
        /// <summary>
        /// Narrows the candidate ids to statuses that have a TaskStatusDefinable row whose EditMode
        /// has bit 1 or bit 8 set. The inner join drops any status without such a row.
        /// </summary>
        public static async System.Threading.Tasks.Task<TaskStatus[]> GetAvailableStatusses(int[] possibleStatusIds)
        {
            var statuses = new List<TaskStatus>();

            using (var conn = await NewOpenConnection())
            {
                using (var cmd = conn.CreateCommand())
                {
                    // SQLite treats a non-zero bitwise result as true. EditMode 9 (1+8) or 8
                    // passes, 2 or 4 fails, and the default of 1 passes.
                    cmd.CommandText = "SELECT * FROM TaskStatus ts INNER JOIN TaskStatusDefinable tsd ON tsd.StatusId = ts.StatusId WHERE ts.StatusId IN (" + string.Join(",", possibleStatusIds) + ") AND (tsd.EditMode & 1 OR tsd.EditMode & 8);";
					using (var reader = await cmd.ExecuteReaderAsync())
					{
						while (await reader.ReadAsync())
						{
							// Only TaskStatus columns are mapped. StatusId appears in both joined
							// tables, but the join condition makes the two values equal.
							var status = new TaskStatus
							{
								StatusId = reader["StatusId"].ToString().ToInt(),
								MenuItemId = reader["MenuItemId"].ToString().ToInt(),
								Status = reader["Status"].ToString(),
								StatusCode = reader["StatusCode"].ToString().ToInt(),
								Color = reader["Color"].ToString(),
								RequireComment = reader["RequireComment"].ToString().Equals("1"),
								RequireDocumentation = reader["RequireDocumentation"].ToString().Equals("1")
							};

							statuses.Add(status);
						}
					}
                }
            }

            return statuses.ToArray();
        }
    }
}
