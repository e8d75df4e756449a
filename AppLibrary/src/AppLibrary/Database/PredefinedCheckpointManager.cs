/*
 * Stores predefined checkpoints in the local customer SQLite file and reports on them.
 * CreateDatabase makes the file and the PredefinedCheckpoint table, and SaveCheckpoints upserts
 * rows by Id. Get and GetLocallyAnswered read rows back, using schemes_response_header to tell
 * answered checkpoints from unanswered ones. UpdateWithSchemeResponseId links a checkpoint to a
 * response, and the two count methods tally awaiting and overdue checkpoints. Each public method
 * opens its own connection, except that UpdateWithSchemeResponseId can run on a caller's command.
 * The queries also read schemes_response_header, Project and schemes, which must exist in the same
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    using Task = System.Threading.Tasks.Task;
    public class PredefinedCheckpointManager
    {
        /// <summary>
        /// Builds the same file path and connection string as DatabaseManager, so both see the same
        /// tables.
        /// </summary>
        private static string DBFilePath => Path.Combine(Constants.DBPath, Constants.CustomerDBName);
        private static string ConnectionString => "Data Source=" + DBFilePath + ";Version=3";

        /// <summary>
        /// Creates the file if it is missing, then creates the table inside a transaction. Both
        /// steps are skipped when already present, so repeated calls leave existing rows untouched.
        /// </summary>
        public static async Task CreateDatabase()
        {
            if (!File.Exists(DBFilePath))
                SqliteConnection.CreateFile(DBFilePath);

            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                await conn.OpenAsync();

                using (SqliteTransaction trans = conn.BeginTransaction())
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.Transaction = trans;
                    // When an insert leaves Marker out, its default '0|0' still gives Get two
                    // parts to split. SchemeResponseId 0 is the value the synchronous count
                    // requires for a row to be counted.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS PredefinedCheckpoint
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        LocationText TEXT,
                                        SchemeId INTEGER DEFAULT 0,
                                        SchemeResponseId INTEGER DEFAULT 0, 
                                        DrawingRevId INTEGER DEFAULT 0,
                                        UserId INTEGER,
                                        ProjectId INTEGER,
                                        Marker TEXT DEFAULT '0|0',
                                        Deadline TEXT DEFAULT '',
                                        Done TEXT, 
                                        Deleted TEXT
                                    );";
                    await cmd.ExecuteNonQueryAsync();

                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Returns (response header id, checkpoint id) pairs for the given checkpoint ids, kept
        /// only where the header's Done column equals doneHeader stored as 1 or 0. The ids are
        /// joined into the IN list as text, so [4, 9] gives IN (4,9). A checkpoint with several
        /// matching headers yields several pairs.
        /// </summary>
        public static async Task<List<(int ResponseId, int PredefinedCheckpointId)>> GetLocallyAnswered(List<int> existingIds, bool doneHeader)
        {
            var result = new List<(int ResponseId, int PredefinedCheckpointId)>();
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                await conn.OpenAsync();

                cmd.CommandText = $@"SELECT Id AS ResponseId, PredefinedCheckpointId FROM schemes_response_header WHERE Done = @Done AND PredefinedCheckpointId IN ({string.Join(",", existingIds)});";
                cmd.Parameters.AddWithValue("Done", doneHeader ? 1 : 0);
                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        // Each column value goes through its string form and the ToInt extension.
                        var responseId = reader["ResponseId"].ToString().ToInt();
                        var checkpointId = reader["PredefinedCheckpointId"].ToString().ToInt();

                        result.Add((responseId, checkpointId));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads one project's checkpoints, split by whether any response header points at them.
        /// With existing false it returns checkpoints no header references, and with true those at
        /// least one references. A schemeId or drawingRevId of 0 adds no filter, so (5, 0, 12)
        /// gives ProjectId=5 AND DrawingRevId=12.
        /// </summary>
        public static async Task<List<PredefinedCheckpoint>> Get(int projectId, int schemeId, int drawingRevId, bool existing = false)
        {
            var checkpoints = new List<PredefinedCheckpoint>();
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                await conn.OpenAsync();

                if (!existing)
                    cmd.CommandText = @"SELECT * FROM PredefinedCheckpoint pr WHERE pr.Id NOT IN (SELECT PredefinedCheckpointId FROM schemes_response_header) AND ProjectId=@ProjectId";
                else
                    cmd.CommandText = @"SELECT * FROM PredefinedCheckpoint pr WHERE pr.Id IN (SELECT PredefinedCheckpointId FROM schemes_response_header) AND ProjectId=@ProjectId";

                cmd.Parameters.AddWithValue("ProjectId", projectId);

                if (schemeId != 0)
                {
                    // These conditions are appended after the subquery, so they narrow the outer
                    // PredefinedCheckpoint rows.
                    cmd.CommandText += " AND SchemeId=@SchemeId";
                    cmd.Parameters.AddWithValue("SchemeId", schemeId);
                }

                if (drawingRevId != 0)
                {
                    cmd.CommandText += " AND DrawingRevId=@DrawingRevId";
                    cmd.Parameters.AddWithValue("DrawingRevId", drawingRevId);
                }

                cmd.CommandText += ";";

                using (var reader = await cmd.ExecuteReaderAsync())
                {
                    while (await reader.ReadAsync())
                    {
                        // Marker is read as 'X|Y', so '120|45' gives X=120 and Y=45. The
                        // SchemeResponseId column fills SchemeResponseHeaderId.
                        var checkpoint = new PredefinedCheckpoint()
                        {
                            Id = reader["Id"].ToString().ToInt(),
                            LocationText = reader["LocationText"].ToString(),
                            SchemeId = reader["SchemeId"].ToString().ToInt(),
                            SchemeResponseHeaderId = reader["SchemeResponseId"].ToString().ToInt(),
                            DrawingRevId = reader["DrawingRevId"].ToString().ToInt(),
                            UserId = reader["UserId"].ToString().ToInt(),
                            ProjectId = reader["ProjectId"].ToString().ToInt(),
                            Marker = new MarkerPoint()
                            {
                                X = reader["Marker"].ToString().Split('|')[0].ToInt(),
                                Y = reader["Marker"].ToString().Split('|')[1].ToInt()
                            },
                        };

                        // SaveCheckpoints writes these dates as sortable text or ''. The
                        // ToNullableDatetime extension turns them back into values.
                        checkpoint.Deadline = reader["Deadline"]?.ToString().ToNullableDatetime();
                        checkpoint.Done = reader["Done"]?.ToString().ToNullableDatetime();
                        checkpoint.Deleted = reader["Deleted"]?.ToString().ToNullableDatetime();
                        checkpoints.Add(checkpoint);
                    }
                }
            }

            return checkpoints;
        }


        /// <summary>
        /// Sets one checkpoint's SchemeResponseId. Without previousCmd it opens a connection and
        /// commits its own transaction. With previousCmd it runs on that command's connection and
        /// transaction, so the caller must commit, and the command's text and parameters are
        /// overwritten.
        /// </summary>
        public static async Task UpdateWithSchemeResponseId(int predefinedCheckpointId, int schemeResponseId, SqliteCommand previousCmd = null)
        {
            try
            {
                if (previousCmd == null)
                {
                    using (SqliteConnection conn = new SqliteConnection(ConnectionString))
                    {
                        await conn.OpenAsync();

                        using (SqliteTransaction trans = conn.BeginTransaction())
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            await UpdateWithSchemeResponseId(cmd, predefinedCheckpointId, schemeResponseId);

                            trans.Commit();
                        }
                    }
                }
                else
                    await UpdateWithSchemeResponseId(previousCmd, predefinedCheckpointId, schemeResponseId);
            }
            catch (Exception e)
            {
                throw;
            }

        }

        /// <summary>
        /// Parameters are cleared first because a reused command may still carry another
        /// statement's parameters.
        /// </summary>
        private static async Task UpdateWithSchemeResponseId(SqliteCommand cmd, int predefinedCheckpointId, int schemeResponseId)
        {
            cmd.CommandText = @"UPDATE PredefinedCheckpoint SET SchemeResponseId = @SchemeResponseId WHERE Id = @Id;";
            cmd.Parameters.Clear();

            cmd.Parameters.AddWithValue("SchemeResponseId", schemeResponseId);
            cmd.Parameters.AddWithValue("Id", predefinedCheckpointId);

            await cmd.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Writes all checkpoints in one transaction with a single reused command. INSERT OR
        /// REPLACE, keyed on the Id primary key, overwrites every column of an existing row with
        /// the same Id. If any row fails, the exception leaves before Commit, so disposing the
        /// transaction rolls the whole batch back.
        /// </summary>
        public static async Task SaveCheckpoints(List<PredefinedCheckpoint> checkpoints)
        {
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                try
                {
                    await conn.OpenAsync();

                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = transaction;
                        cmd.CommandText = @"INSERT OR REPLACE INTO PredefinedCheckpoint
                                                (Id, LocationText, SchemeId, SchemeResponseId, DrawingRevId, UserId, ProjectId, Marker, Deadline, Done, Deleted)
                                         VALUES (@Id, @LocationText, @SchemeId, @SchemeResponseId, @DrawingRevId, @UserId, @ProjectId, @Marker, @Deadline, @Done, @Deleted);";

                        foreach (var predefinedCheckpoint in checkpoints)
                        {
                            // Parameters are rebound for each row; without Clear the same names
                            // would be added again.
                            cmd.Parameters.Clear();

                            cmd.Parameters.AddWithValue("Id", predefinedCheckpoint.Id);
                            cmd.Parameters.AddWithValue("LocationText", predefinedCheckpoint.LocationText);
                            cmd.Parameters.AddWithValue("SchemeId", predefinedCheckpoint.SchemeId);
                            cmd.Parameters.AddWithValue("SchemeResponseId", predefinedCheckpoint.SchemeResponseHeaderId);
                            cmd.Parameters.AddWithValue("DrawingRevId", predefinedCheckpoint.DrawingRevId);
                            cmd.Parameters.AddWithValue("UserId", predefinedCheckpoint.UserId);
                            cmd.Parameters.AddWithValue("ProjectId", predefinedCheckpoint.ProjectId);
                            // The 'X|Y' text matches what Get splits. The int cast drops any
                            // fraction, so an X of 12.7 is saved as 12.
                            cmd.Parameters.AddWithValue("Marker", $"{(int)predefinedCheckpoint.Marker.X}|{(int)predefinedCheckpoint.Marker.Y}");
                            // A missing date is written as '', the column default. A present one
                            // uses the 's' format, yyyy-MM-ddTHH:mm:ss, with no time zone offset.
                            cmd.Parameters.AddWithValue("Deadline", predefinedCheckpoint.Deadline == null ? "" : predefinedCheckpoint.Deadline.Value.ToString("s"));
                            cmd.Parameters.AddWithValue("Done", predefinedCheckpoint.Done == null ? "" : predefinedCheckpoint.Done.Value.ToString("s"));
                            cmd.Parameters.AddWithValue("Deleted", predefinedCheckpoint.Deleted == null ? "" : predefinedCheckpoint.Deleted.Value.ToString("s"));

                            await cmd.ExecuteNonQueryAsync();
                        }

                        transaction.Commit();
                    }
                }
                catch (Exception e)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Get The Predefined data
        /// </summary>
        /// <param name="projectId">Project ID</param>
        /// <param name="schemeId">Scheme ID</param>
        /// <param name="menuItemIds">Menu item ids, passing null will get all counts</param>
        /// <param name="answered">Answered, passing false will count the unanswered checkpoints</param>
        public static Dictionary<int, (int awaiting, int overdue)> GetPredefinedCount(int projectId, int schemeId, int[] menuItemIds = null, int drawingRevId = 0, bool answered = false)
        {
            // Counts checkpoints of projects whose Project.projectList contains projectId,
            // answered or unanswered according to the flag. Only rows with SchemeResponseId 0 are
            // counted. With menuItemIds null the result has one entry under key 0; otherwise it
            // has one entry per menu item id, matched against the scheme's SchemeTypeId. Each
            // value is (awaiting, overdue).
            Dictionary<int, (int awaiting, int overdue)> data = new Dictionary<int, (int awaiting, int overdue)>();
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                conn.Open();

                try
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        if (menuItemIds == null)
                        {
                            // The four LIKE patterns match projectId only as a whole item of the
                            // comma list. For 7 they match '3,7,9', '7,9', '3,7' and '7', but not
                            // '17,3' or '3,17'. The SchemeId and DrawingRevId conditions are added
                            // only when nonzero.
                            cmd.CommandText = $@"SELECT * FROM PredefinedCheckpoint pre
                                    JOIN Project pro ON pro.Id = pre.ProjectId
                                    WHERE pre.Id {(answered ? "" : "NOT")} IN (SELECT PredefinedCheckpointId FROM schemes_response_header) AND pre.SchemeResponseId = 0 AND (pro.projectList LIKE '%,{projectId},%' OR pro.projectList LIKE '{projectId},%' OR pro.projectList like '%,{projectId}' OR pro.projectList like '{projectId}') "+ (schemeId != 0 ? "AND pre.SchemeId = @SchemeId " : "") + (drawingRevId != 0 ? "AND pre.DrawingRevId = @DrawingRevId;" : ";");
                            cmd.Parameters.Clear();
                            // Both parameters are bound whether or not the text refers to them.
                            cmd.Parameters.AddWithValue("SchemeId", schemeId);
                            cmd.Parameters.AddWithValue("DrawingRevId", drawingRevId);

                            DateTime? deadline;
                            int overdue = 0;
                            int pending = 0;
                            using (SqliteDataReader reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // A row is overdue only when its deadline converts to a value
                                    // earlier than local DateTime.Now. A deadline that yields null
                                    // counts as awaiting. For example, deadlines of yesterday,
                                    // tomorrow and none give (2, 1).
                                    deadline = reader["Deadline"]?.ToString()?.ToNullableDatetime();
                                    if (deadline != null && deadline.Value < DateTime.Now)
                                        overdue++;
                                    else
                                        pending++;
                                }
                            }

                            // Key 0 holds the single total when no menu items were given.
                            data.Add(0, (pending, overdue));
                        }
                        else for (int i = 0; i < menuItemIds.Length; i++)
                            {

                                // Joins schemes so each pass counts only checkpoints whose
                                // scheme's SchemeTypeId equals the current menu item id. An empty
                                // array runs no query and returns an empty dictionary.
                                cmd.CommandText = $@"SELECT * FROM PredefinedCheckpoint pre
                                    JOIN Project pro ON pro.Id = pre.ProjectId
                                    JOIN schemes sch ON sch.Id = pre.SchemeId
                                    WHERE pre.Id {(answered ? "" : "NOT")} IN (SELECT PredefinedCheckpointId FROM schemes_response_header) AND pre.SchemeResponseId = 0 AND sch.SchemeTypeId = @MenuItemId AND (pro.projectList LIKE '%,{projectId},%' OR pro.projectList LIKE '{projectId},%' OR pro.projectList like '%,{projectId}' OR pro.projectList like '{projectId}') "+ (schemeId != 0 ? "AND pre.SchemeId = @SchemeId " : "") + (drawingRevId != 0 ? "AND pre.DrawingRevId = @DrawingRevId;" : ";");
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("SchemeId", schemeId);
                                cmd.Parameters.AddWithValue("MenuItemId", menuItemIds[i]);
                                cmd.Parameters.AddWithValue("DrawingRevId", drawingRevId);

                                int overdue = 0;
                                int pending = 0;
                                DateTime? deadline;
                                using (SqliteDataReader reader = cmd.ExecuteReader())
                                {

                                    while (reader.Read())
                                    {
                                        deadline = reader["Deadline"]?.ToString()?.ToNullableDatetime();
                                        if (deadline != null && deadline.Value < DateTime.Now)
                                            overdue++;
                                        else
                                            pending++;
                                    }
                                }
                                // A menu item id that appears twice in the array keeps a single
                                // entry under its key.
                                data[menuItemIds[i]] = (pending, overdue);
                            }
                    }
                }
                catch (Exception e)
                { throw; }
            }

            return data;
        }
        
        /// <summary>
        /// Async counterpart with the same parameters and result shape. Its queries do not require
        /// SchemeResponseId = 0, so rows already linked to a response are counted too.
        /// </summary>
        public static async Task<Dictionary<int, (int awaiting, int overdue)>> GetPredefinedCountAsync(int projectId, int schemeId, int[] menuItemIds = null, int drawingRevId = 0, bool answered = false)
        {
            Dictionary<int, (int awaiting, int overdue)> data = new Dictionary<int, (int awaiting, int overdue)>();
            using (SqliteConnection conn = new SqliteConnection(ConnectionString))
            {
                await conn.OpenAsync();

                try
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        if (menuItemIds == null)
                        {
                            cmd.CommandText = $@"SELECT * FROM PredefinedCheckpoint pre
                                    JOIN Project pro ON pro.Id = pre.ProjectId 
                                    WHERE pre.Id {(answered ? "" : "NOT")} IN (SELECT PredefinedCheckpointId FROM schemes_response_header) AND (pro.projectList LIKE '%,{projectId},%' OR pro.projectList LIKE '{projectId},%' OR pro.projectList like '%,{projectId}' OR pro.projectList like '{projectId}') "+(schemeId != 0 ? "AND pre.SchemeId = @SchemeId " : "") + (drawingRevId != 0 ? "AND pre.DrawingRevId = @DrawingRevId;" : ";");
                            cmd.Parameters.Clear();
                            cmd.Parameters.AddWithValue("SchemeId", schemeId);
                            cmd.Parameters.AddWithValue("DrawingRevId", drawingRevId);

                            DateTime? deadline;
                            int overdue = 0;
                            int pending = 0;
                            using (var reader = await cmd.ExecuteReaderAsync())
                            {
                                while (await reader.ReadAsync())
                                {
                                    deadline = reader["Deadline"]?.ToString()?.ToNullableDatetime();
                                    if (deadline != null && deadline.Value < DateTime.Now)
                                        overdue++;
                                    else
                                        pending++;
                                }
                            }

                            data.Add(0, (pending, overdue));
                        }
                        else for (int i = 0; i < menuItemIds.Length; i++)
                            {
                                // Each pass rebuilds the text and rebinds the parameters on the
                                // same command. A repeated menu item id is queried again, and its
                                // entry is overwritten.
                                cmd.CommandText = $@"SELECT * FROM PredefinedCheckpoint pre
                                    JOIN Project pro ON pro.Id = pre.ProjectId
                                    JOIN schemes sch ON sch.Id = pre.SchemeId
                                    WHERE pre.Id {(answered ? "" : "NOT")} IN (SELECT PredefinedCheckpointId FROM schemes_response_header)  AND sch.SchemeTypeId = @MenuItemId AND (pro.projectList LIKE '%,{projectId},%' OR pro.projectList LIKE '{projectId},%' OR pro.projectList like '%,{projectId}' OR pro.projectList like '{projectId}') "+(schemeId != 0 ? "AND pre.SchemeId = @SchemeId " : "") + (drawingRevId != 0 ? "AND pre.DrawingRevId = @DrawingRevId;" : ";");
                                cmd.Parameters.Clear();
                                cmd.Parameters.AddWithValue("SchemeId", schemeId);
                                cmd.Parameters.AddWithValue("MenuItemId", menuItemIds[i]);
                                cmd.Parameters.AddWithValue("DrawingRevId", drawingRevId);

                                int overdue = 0;
                                int pending = 0;
                                DateTime? deadline;
                                using (var reader = await cmd.ExecuteReaderAsync())
                                {

                                    while (await reader.ReadAsync())
                                    {
                                        deadline = reader["Deadline"]?.ToString()?.ToNullableDatetime();
                                        if (deadline != null && deadline.Value < DateTime.Now)
                                            overdue++;
                                        else
                                            pending++;
                                    }
                                }
                                data[menuItemIds[i]] = (pending, overdue);
                            }
                    }
                }
                catch (Exception e)
                { throw; }
            }

            return data;
        }

    }
}
