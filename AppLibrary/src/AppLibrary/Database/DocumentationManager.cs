/*
 * Keeps field documentation in the customer SQLite database: header rows in report, their images,
 * sounds and texts in reportInput, and the documentation folders of each project. Every operation
 * goes through Run, which opens a fresh connection, wraps writes in one transaction, and turns any
 * exception into a Result with Success false and the exception text in Message, so callers test
 * Success instead of catching. GetDocumentations and GetMedia map rows back to model objects, and
 * the Create methods write the new row id back into the object they were given. Current must be
 * read first, because it sets the file path and connection string, and Prepare must run before the
 * other methods so the tables exist.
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

    /// <summary>
    /// Local documentation: headers in report, their images, sounds and texts in reportInput
    /// (Type "image", "sound" or "text") and the documentation folders. Report Status: 1 created
    /// locally, 3 finished but waiting for its task or scheme, 5 ready for sync, 10 header created
    /// on the server.
    /// </summary>
    public class DocumentationManager
    {
        /// <summary>
        /// Chooses which report column UpdateDocStatus matches and rewrites: Task uses TaskId and
        /// TaskComment uses TaskCommentId.
        /// </summary>
        public enum DocumentationReferenceType
        {
            Task,
            TaskComment
        }

        private static DocumentationManager cCurrentInstance;
        /// <summary>
        /// Empty until Current is first read. The constructor is private, so every instance comes
        /// from Current and these are always set before any method runs; Current recomputes them on
        /// every read.
        /// </summary>
        private static string mDBFilePath = string.Empty;
        private static string mConnectionString = string.Empty;

        public static DocumentationManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new DocumentationManager();
                }

                // Recomputed on every read rather than once, so each method uses the path that
                // Constants gave at the latest read of Current.
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        private DocumentationManager()
        {
        }

        /// <summary>
        /// Columns added later by DBUpdater (report.MenuItemId, reportInput.IsSketch,
        /// ShouldNotBeUploaded, Rotation, Rotating) are left to it.
        /// </summary>
        internal void Prepare()
        {
            // CreateFile makes an empty database file; it is skipped when the file exists, so
            // stored data is kept.
            if (!File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }
            using (var conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                // Prepare does not go through Run, so a failing CREATE throws to the caller; the
                // undisposed-then-uncommitted transaction is rolled back by the using block,
                // leaving none of the three tables half made.
                using (var trans = conn.BeginTransaction())
                using (var cmd = conn.CreateCommand())
                {
                    cmd.Transaction = trans;
                    // The ResponseId, TaskId and TaskCommentId columns hold 0 when the
                    // documentation is not tied to a scheme response, task or task comment;
                    // DocumentationGetWaitingOrFailed relies on those zeros.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS report
                                    (
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        ServerId INTEGER,
                                        Name TEXT,
                                        UserId INTEGER,
                                        Date TEXT,
                                        GpsX REAL,
                                        GpsY REAL,
                                        TypeId INTEGER,
                                        ProjectId INTEGER,
                                        EntrepriseId INTEGER,
                                        Status INTEGER,
                                        ResponseId INTEGER,
                                        TaskId INTEGER,
                                        TaskCommentId INTEGER
                                    );";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS reportInput
                                    (
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        ReportId INTEGER,
                                        Type TEXT,
                                        Content BLOB,
                                        Extension TEXT,
                                        Description TEXT,
                                        Date TEXT,
                                        Status INTEGER
                                    );";
                    cmd.ExecuteNonQuery();
                    // Id has no AUTOINCREMENT here because folder ids come from the caller:
                    // DocumentationFoldersSave inserts them explicitly.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS DocumentationFolder
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        MasterProjectId INTEGER,
                                        Name TEXT
                                    );";
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }
                conn.Close();
            }
        }

        #region Documentation (report)

        internal Result DocumentationCreate(Documentation doc)
        {
            return Run(cmd =>
            {
                // The INSERT and the trailing SELECT run on the same connection inside Run, so
                // last_insert_rowid is the id SQLite just gave this header. It is stored in doc.Id
                // and returned as Data.
                cmd.CommandText = @"INSERT INTO report (ServerId, Name, UserId, Date, GpsX, GpsY, TypeId, ProjectId, EntrepriseId, Status, ResponseId, TaskId, TaskCommentId, MenuItemId)
                                    VALUES (@ServerId, @Name, @UserId, @Date, @GpsX, @GpsY, @TypeId, @ProjectId, @EntrepriseId, @Status, @ResponseId, @TaskId, @TaskCommentId, @MenuItemId);
                                    SELECT last_insert_rowid();";
                BindDocumentation(cmd, doc);
                doc.Id = Convert.ToInt32(cmd.ExecuteScalar());
                return doc.Id;
            });
        }

        internal Result DocumentationUpdate(Documentation doc)
        {
            return Run(cmd =>
            {
                // Every column is rewritten from the object, so a field left at its default
                // overwrites the stored value. Data is the number of changed rows, which is 0 with
                // Success still true when no header has the id.
                cmd.CommandText = @"UPDATE report SET ServerId=@ServerId, Name=@Name, UserId=@UserId, Date=@Date, GpsX=@GpsX, GpsY=@GpsY, TypeId=@TypeId, ProjectId=@ProjectId,
                                    EntrepriseId=@EntrepriseId, Status=@Status, ResponseId=@ResponseId, TaskId=@TaskId, TaskCommentId=@TaskCommentId, MenuItemId=@MenuItemId WHERE Id=@Id;";
                BindDocumentation(cmd, doc);
                cmd.Parameters.AddWithValue("Id", doc.Id);
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Success is false when no documentation has the id.
        /// </summary>
        internal Result DocumentationGet(int documentationId)
        {
            // Three outcomes: a failed query keeps its own Message with Success false; no row
            // gives Success false with "Documentation not found"; a found row gives Success true
            // and the Documentation as Data.
            var r = GetDocumentations("WHERE Id=@Id", "Id", documentationId);
            var doc = r.Success ? ((List<Documentation>)r.Data).FirstOrDefault() : null;
            return new Result { Success = doc != null, Data = doc, Message = r.Success && doc == null ? "Documentation not found" : r.Message };
        }

        internal Result DocumentationGetForScheme(int responseId)
        {
            return GetDocumentations("WHERE ResponseId=@ResponseId", "ResponseId", responseId);
        }

        internal List<Documentation> GetDocumentationForScheme(int responseId)
        {
            // A failed read has Data null, so the caller gets an empty list and cannot tell a
            // failure from a scheme with no documentation.
            return (List<Documentation>)DocumentationGetForScheme(responseId).Data ?? new List<Documentation>();
        }

        internal Result DocumentationCountFromScheme(int responseId)
        {
            // Data is the count as an int; Scalar reads without a transaction.
            return Scalar("SELECT COUNT(Id) FROM report WHERE ResponseId=@ResponseId", "ResponseId", responseId);
        }

        internal Result DocumentationGetReadyForSync()
        {
            // Status 10 is also at least 5, so headers already created on the server are returned
            // here too.
            return GetDocumentations("WHERE Status>=5");
        }

        internal Result DocumentationCountReadyForSync()
        {
            return Scalar("SELECT COUNT(Id) FROM report WHERE Status>=5");
        }

        /// <summary>
        /// Plain documentation of the project (not tied to a scheme or task) that waits for sync
        /// (5) or was only saved locally (1).
        /// </summary>
        internal Result DocumentationGetWaitingOrFailed(int projectId)
        {
            // Ids come from AUTOINCREMENT, so ORDER BY Id returns the documentation in creation
            // order.
            return GetDocumentations("WHERE ProjectId=@ProjectId AND (Status=1 OR Status=5) AND ResponseId=0 AND TaskId=0 AND TaskCommentId=0 ORDER BY Id", "ProjectId", projectId);
        }

        internal Result DocumentationGetLastFailed(int projectId)
        {
            // Newest first with LIMIT 1 gives the latest header still at status 1; Data is null
            // with Success true when there is none.
            var r = GetDocumentations("WHERE ProjectId=@ProjectId AND Status=1 ORDER BY Id DESC LIMIT 1", "ProjectId", projectId);
            return r.Success ? new Result { Success = true, Data = ((List<Documentation>)r.Data).FirstOrDefault() } : r;
        }

        /// <summary>
        /// With one id the documentation of the response is marked finished (3). With two it is
        /// also moved from the old response id to the new one.
        /// </summary>
        internal Result DocumentationForSchemeUpdate(int responseId, int newResponseId = 0)
        {
            return Run(cmd =>
            {
                // The CASE raises only statuses below 3 and keeps 3, 5 and 10 as they are.
                // Example: rows of response 7 with statuses 1 and 5, called with (7, 42), both
                // move to response 42 and end with statuses 3 and 5.
                cmd.CommandText = "UPDATE report SET ResponseId=@NewResponseId, Status=CASE WHEN Status<3 THEN 3 ELSE Status END WHERE ResponseId=@ResponseId;";
                // With newResponseId 0 the column is set to its own value, so only the status
                // changes.
                cmd.Parameters.AddWithValue("NewResponseId", newResponseId == 0 ? responseId : newResponseId);
                cmd.Parameters.AddWithValue("ResponseId", responseId);
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Runs inside the caller's transaction on its command: the documentation of the task or
        /// comment gets the status and is moved from the old id to the new one.
        /// </summary>
        internal void UpdateDocStatus(SqliteCommand cmd, DocumentationReferenceType type, int status, int oldId, int newId)
        {
            // Only these two fixed column names are concatenated into the SQL; the status and ids
            // go in as parameters.
            string column = type == DocumentationReferenceType.Task ? "TaskId" : "TaskCommentId";
            // The command belongs to the caller and may still carry its parameters and text, so
            // both are replaced here; the caller must set its own again before its next statement.
            // Errors propagate to the caller, whose transaction decides what is kept.
            cmd.Parameters.Clear();
            cmd.CommandText = "UPDATE report SET Status=@DocStatus, " + column + "=@DocNewId WHERE " + column + "=@DocOldId;";
            cmd.Parameters.AddWithValue("DocStatus", status);
            cmd.Parameters.AddWithValue("DocNewId", newId);
            cmd.Parameters.AddWithValue("DocOldId", oldId);
            cmd.ExecuteNonQuery();
        }

        internal Result DocumentationDelete(int reportId)
        {
            // Delete removes the header's media as well as the header.
            return Delete("Id=@Id", "Id", reportId);
        }

        internal Result DeleteDocOnTask(int taskId)
        {
            return Delete("TaskId=@TaskId", "TaskId", taskId);
        }

        internal Result DocumentationDeleteFromSchemeQuestion(int responseId)
        {
            return Delete("ResponseId=@ResponseId", "ResponseId", responseId);
        }

        /// <summary>
        /// Removes documentation whose header reached the server and that has no media left to
        /// send, and media whose documentation is gone.
        /// </summary>
        internal Result DocumentationClearOld()
        {
            return Run(cmd =>
            {
                // Headers go first, so the second statement also catches media of headers that the
                // first statement removed, together with media of headers removed any other way.
                cmd.CommandText = "DELETE FROM report WHERE Status>=10 AND Id NOT IN (SELECT ReportId FROM reportInput);" +
                                  "DELETE FROM reportInput WHERE ReportId NOT IN (SELECT Id FROM report);";
                return cmd.ExecuteNonQuery();
            });
        }

        #endregion

        #region Media (reportInput)

        internal Result DocumentationMediaCreate(DocumentationBase input)
        {
            return Run(cmd =>
            {
                // img is null for texts and sounds, which then store NULL Description, Status 0
                // and every flag 0.
                var img = input as DocumentationImage;
                cmd.CommandText = @"INSERT INTO reportInput (ReportId, Type, Content, Extension, Description, Date, Status, IsSketch, ShouldNotBeUploaded, Rotation, Rotating)
                                    VALUES (@ReportId, @Type, @Content, @Extension, @Description, @Date, @Status, @IsSketch, @ShouldNotBeUploaded, @Rotation, @Rotating);
                                    SELECT last_insert_rowid();";
                // The date is written in the round-trip "o" format, which GetMedia parses with
                // RoundtripKind so the DateTimeKind survives.
                Bind(cmd, "ReportId", input.DocumentationHeaderId, "Type", input.Type, "Content", Content(input), "Extension", input.Extension,
                    "Description", img?.Description, "Date", input.Datetime.ToString("o"), "Status", img?.Status ?? 0, "IsSketch", img != null && img.IsSketch ? 1 : 0,
                    "ShouldNotBeUploaded", img != null && img.ShouldNotBeUploaded ? 1 : 0, "Rotation", img?.Rotation ?? 0, "Rotating", img != null && img.Rotating ? 1 : 0);
                // The new id is written back into the object and returned as Data, as for headers.
                input.Id = Convert.ToInt32(cmd.ExecuteScalar());
                return input.Id;
            });
        }

        internal Result DocumentationMediaUpdate(DocumentationBase input)
        {
            return Run(cmd =>
            {
                var img = input as DocumentationImage;
                // ReportId, Type, Extension, Date, Status and ShouldNotBeUploaded are left as
                // stored; only content, description and the sketch and rotation state change.
                cmd.CommandText = "UPDATE reportInput SET Content=@Content, Description=@Description, IsSketch=@IsSketch, Rotation=@Rotation, Rotating=@Rotating WHERE Id=@Id;";
                Bind(cmd, "Content", Content(input), "Description", img?.Description, "IsSketch", img != null && img.IsSketch ? 1 : 0,
                    "Rotation", img?.Rotation ?? 0, "Rotating", img != null && img.Rotating ? 1 : 0, "Id", input.Id);
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Stores an image after background processing: a compression only replaces the bytes, a
        /// rotation also stores the rotation that is now baked in and ends the rotating state.
        /// </summary>
        internal Task UpdateImageWithRotation(DocumentationImage image, bool compressionOnly)
        {
            // Run never throws, so the returned task completes normally even when the write fails,
            // and its Result is dropped.
            return Task.Run(() => Run(cmd =>
            {
                cmd.CommandText = compressionOnly
                    ? "UPDATE reportInput SET Content=@Content WHERE Id=@Id;"
                    : "UPDATE reportInput SET Content=@Content, Rotation=@Rotation, Rotating=0 WHERE Id=@Id;";
                // Rotation is bound in both cases; the compression-only statement simply does not
                // use it.
                Bind(cmd, "Content", image.Content, "Rotation", image.Rotation, "Id", image.Id);
                return cmd.ExecuteNonQuery();
            }));
        }

        internal Result DocumentationMediaUpdateStatus(int reportId, int status)
        {
            return Run(cmd =>
            {
                // Sets the status of every media row of the header at once.
                cmd.CommandText = "UPDATE reportInput SET Status=@Status WHERE ReportId=@ReportId;";
                Bind(cmd, "Status", status, "ReportId", reportId);
                return cmd.ExecuteNonQuery();
            });
        }

        internal Result DocumentationMediaDelete(int inputId)
        {
            return Run(cmd =>
            {
                cmd.CommandText = "DELETE FROM reportInput WHERE Id=@Id;";
                Bind(cmd, "Id", inputId);
                return cmd.ExecuteNonQuery();
            });
        }

        internal Result DocumentationMediaDeleteFromHeader(int reportId)
        {
            return Run(cmd =>
            {
                cmd.CommandText = "DELETE FROM reportInput WHERE ReportId=@ReportId;";
                Bind(cmd, "ReportId", reportId);
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Data is a List&lt;DocumentationBase&gt; of the given type, sketches included, oldest first.
        /// </summary>
        internal Result DocumentationMediaGet(int reportId, string type)
        {
            return GetMedia("WHERE ReportId=@ReportId AND Type=@Type ORDER BY Id", "ReportId", reportId, "Type", type);
        }

        /// <summary>
        /// Data is the media of the type at the index (in creation order) among the sketches or
        /// among the others, or null when there is none.
        /// </summary>
        internal Result GetForIndex(int reportId, int index, string type, bool isSketch)
        {
            // OFFSET picks the index-th row among matches ordered by id. Example: index 2 with
            // isSketch false returns the third non-sketch media of the type; IFNULL makes a NULL
            // IsSketch count as a non-sketch. Data is null when the index is past the end.
            var r = GetMedia("WHERE ReportId=@ReportId AND Type=@Type AND IFNULL(IsSketch,0)=@IsSketch ORDER BY Id LIMIT 1 OFFSET @Index",
                "ReportId", reportId, "Type", type, "IsSketch", isSketch ? 1 : 0, "Index", index);
            return r.Success ? new Result { Success = true, Data = ((List<DocumentationBase>)r.Data).FirstOrDefault() } : r;
        }

        internal Result GetSketchForIndex(int reportId, int index, string type)
        {
            return GetForIndex(reportId, index, type, true);
        }

        internal DocumentationText GetTextForId(int docTextId)
        {
            // The Type filter makes a matching id of an image or sound give null, just as a
            // missing row or a failed query does.
            var r = GetMedia("WHERE Id=@Id AND Type='text'", "Id", docTextId);
            return r.Success ? ((List<DocumentationBase>)r.Data).FirstOrDefault() as DocumentationText : null;
        }

        internal DocumentationText GetTextForDocId(int docId)
        {
            // A header may have several texts; this returns the first one created.
            var r = GetMedia("WHERE ReportId=@ReportId AND Type='text' ORDER BY Id LIMIT 1", "ReportId", docId);
            return r.Success ? ((List<DocumentationBase>)r.Data).FirstOrDefault() as DocumentationText : null;
        }

        internal int MediaCountOnDocumentation(int reportId)
        {
            var r = DocumentationMediaCount(reportId);
            // A failed count gives 0, the same as a header without media.
            return r.Success ? (int)r.Data : 0;
        }

        internal Result DocumentationMediaCount(int reportId)
        {
            return Scalar("SELECT COUNT(Id) FROM reportInput WHERE ReportId=@ReportId", "ReportId", reportId);
        }

        internal Result DocumentationMediaCountByType(int reportId, string type, bool withoutSketches)
        {
            // Example: a header with three images, one of them a sketch, counts 3 with
            // withoutSketches false and 2 with it true; a NULL IsSketch is counted as a
            // non-sketch.
            return Scalar("SELECT COUNT(Id) FROM reportInput WHERE ReportId=@ReportId AND Type=@Type" + (withoutSketches ? " AND IFNULL(IsSketch,0)=0" : ""),
                "ReportId", reportId, "Type", type);
        }

        internal Result SketchCount(int reportId)
        {
            // Only rows with IsSketch exactly 1 count, so a NULL IsSketch is not a sketch here
            // either.
            return Scalar("SELECT COUNT(Id) FROM reportInput WHERE ReportId=@ReportId AND Type='image' AND IsSketch=1", "ReportId", reportId);
        }

        #endregion

        #region Folders

        internal Result DocumentationFoldersGet(int projectId)
        {
            return Run(cmd =>
            {
                cmd.CommandText = "SELECT * FROM DocumentationFolder WHERE MasterProjectId=@MasterProjectId ORDER BY Id;";
                Bind(cmd, "MasterProjectId", projectId);
                var list = new List<DocumentationFolder>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A NULL Name becomes an empty string through DBNull's ToString.
                        list.Add(new DocumentationFolder { Id = Int(reader, "Id"), MasterProjectId = Int(reader, "MasterProjectId"), Name = reader["Name"].ToString() });
                    }
                }
                return list;
            }, false);
        }

        /// <summary>
        /// The folders replace those stored for the same projects.
        /// </summary>
        internal Result DocumentationFoldersSave(List<DocumentationFolder> folders)
        {
            // All of it runs in one transaction, so readers see either the old or the new folder
            // set. Example: with folders 1 and 2 stored for project 5, saving only folder 3 of
            // project 5 leaves folder 3 alone; projects absent from the list keep their folders,
            // and an empty list changes nothing.
            return Run(cmd =>
            {
                foreach (var projectId in folders.Select(x => x.MasterProjectId).Distinct())
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "DELETE FROM DocumentationFolder WHERE MasterProjectId=@MasterProjectId;";
                    Bind(cmd, "MasterProjectId", projectId);
                    cmd.ExecuteNonQuery();
                }
                foreach (var folder in folders)
                {
                    cmd.Parameters.Clear();
                    // A folder id already stored under another project is replaced, so it moves to
                    // the new project.
                    cmd.CommandText = "INSERT OR REPLACE INTO DocumentationFolder (Id, MasterProjectId, Name) VALUES (@Id, @MasterProjectId, @Name);";
                    Bind(cmd, "Id", folder.Id, "MasterProjectId", folder.MasterProjectId, "Name", folder.Name);
                    cmd.ExecuteNonQuery();
                }
                // Data is the number of folders given, not the number of rows changed.
                return folders.Count;
            });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Runs the work on a new connection, inside one transaction where it writes; Data is what it returns. A
        /// transaction takes the write lock at once, so reads go without: a count waiting for that lock deadlocked with a
        /// reader that opens a second connection (the project list's task counts) until SQLite's time-out.
        /// </summary>
        private Result Run(Func<SqliteCommand, object> work, bool write = true)
        {
            // Any exception, whether in opening, in the work or in the commit, lands in the catch;
            // the using blocks dispose the uncommitted transaction, which rolls the write back,
            // and Data is left null.
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    object data;
                    // For a read the transaction is null: the using block accepts null and the
                    // command runs in autocommit.
                    using (var trans = write ? conn.BeginTransaction() : null)
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        data = work(cmd);
                        trans?.Commit();
                    }
                    conn.Close();
                    return new Result { Success = true, Data = data };
                }
            }
            catch (Exception e)
            {
                return new Result { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Adds name/value pairs as parameters; null becomes NULL.
        /// </summary>
        private static void Bind(SqliteCommand cmd, params object[] nameValues)
        {
            // Names sit at even positions and their values right after them; an odd-length array
            // reaches past the end and throws, which Run reports as a failed Result.
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            }
        }

        private Result Scalar(string sql, params object[] nameValues)
        {
            return Run(cmd =>
            {
                cmd.CommandText = sql;
                Bind(cmd, nameValues);
                // COUNT always yields a number, so Data is an int even when nothing matches.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }, false);
        }

        private Result Delete(string where, params object[] nameValues)
        {
            return Run(cmd =>
            {
                // Media go first while their headers still exist, because the media subquery needs
                // the report rows. The filter text appears in both statements and the parameters
                // bound once serve both. Example: TaskId=@TaskId with 9 removes the media of every
                // header of task 9, then those headers.
                cmd.CommandText = "DELETE FROM reportInput WHERE ReportId IN (SELECT Id FROM report WHERE " + where + ");" +
                                  "DELETE FROM report WHERE " + where + ";";
                Bind(cmd, nameValues);
                return cmd.ExecuteNonQuery();
            });
        }

        private static int Int(SqliteDataReader reader, string column)
        {
            // A NULL column reads as 0, which covers columns that older rows never filled.
            return reader[column] is DBNull ? 0 : Convert.ToInt32(reader[column]);
        }

        private static void BindDocumentation(SqliteCommand cmd, Documentation doc)
        {
            // A null name is stored as an empty string, and the date in the round-trip "o" format
            // that GetDocumentations parses back.
            Bind(cmd, "ServerId", doc.ServerId, "Name", doc.DocumentationName ?? "", "UserId", doc.UserId, "Date", doc.Datetime.ToString("o"),
                "GpsX", doc.GpsX, "GpsY", doc.GpsY, "TypeId", doc.TypeId, "ProjectId", doc.ProjectId, "EntrepriseId", doc.EntrepriseId,
                "Status", doc.StatusId, "ResponseId", doc.ResponseId, "TaskId", doc.TaskId, "TaskCommentId", doc.TaskCommentId, "MenuItemId", doc.MenuItemId);
        }

        private Result GetDocumentations(string where, params object[] nameValues)
        {
            return Run(cmd =>
            {
                cmd.CommandText = "SELECT * FROM report " + where + ";";
                Bind(cmd, nameValues);
                var list = new List<Documentation>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Date, GpsX and GpsY are read without a NULL check, so a row with NULL in
                        // one of them makes the whole read fail with a failed Result.
                        list.Add(new Documentation
                        {
                            Id = Int(reader, "Id"),
                            ServerId = Int(reader, "ServerId"),
                            DocumentationName = reader["Name"].ToString(),
                            UserId = Int(reader, "UserId"),
                            Datetime = DateTime.Parse(reader["Date"].ToString(), null, System.Globalization.DateTimeStyles.RoundtripKind),
                            GpsX = Convert.ToDouble(reader["GpsX"]),
                            GpsY = Convert.ToDouble(reader["GpsY"]),
                            TypeId = Int(reader, "TypeId"),
                            ProjectId = Int(reader, "ProjectId"),
                            EntrepriseId = Int(reader, "EntrepriseId"),
                            StatusId = Int(reader, "Status"),
                            ResponseId = Int(reader, "ResponseId"),
                            TaskId = Int(reader, "TaskId"),
                            TaskCommentId = Int(reader, "TaskCommentId"),
                            MenuItemId = Int(reader, "MenuItemId")
                        });
                    }
                }
                return list;
            }, false);
        }

        private static object Content(DocumentationBase input)
        {
            // A text yields its string and an image or sound its bytes; any other subtype yields
            // null, which Bind stores as NULL.
            if (input is DocumentationText text)
            {
                return text.Content;
            }
            return (input as DocumentationImage)?.Content ?? (input as DocumentationSound)?.Content;
        }

        private Result GetMedia(string where, params object[] nameValues)
        {
            return Run(cmd =>
            {
                cmd.CommandText = "SELECT * FROM reportInput " + where + ";";
                Bind(cmd, nameValues);
                var list = new List<DocumentationBase>();
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string type = reader["Type"].ToString();
                        // NULL content becomes null so the typed casts below leave the Content
                        // property null.
                        object content = reader["Content"] is DBNull ? null : reader["Content"];
                        DocumentationBase media;
                        if (type == "text")
                        {
                            // Texts may come back as a string or as BLOB bytes; bytes are decoded
                            // as UTF-8.
                            media = new DocumentationText { Content = content as string ?? (content is byte[] b ? System.Text.Encoding.UTF8.GetString(b) : null) };
                        }
                        else if (type == "sound")
                        {
                            media = new DocumentationSound { Content = content as byte[] };
                        }
                        else
                        {
                            // Every type other than text and sound, including a type not known
                            // here, becomes a DocumentationImage.
                            media = new DocumentationImage
                            {
                                Content = content as byte[],
                                Description = reader["Description"] is DBNull ? null : reader["Description"].ToString(),
                                Status = Int(reader, "Status"),
                                IsSketch = Int(reader, "IsSketch") != 0,
                                ShouldNotBeUploaded = Int(reader, "ShouldNotBeUploaded") != 0,
                                Rotation = Int(reader, "Rotation"),
                                Rotating = Int(reader, "Rotating") != 0
                            };
                        }
                        // The shared fields are set after the type-specific object exists,
                        // whichever subtype was chosen.
                        media.Id = Int(reader, "Id");
                        media.DocumentationHeaderId = Int(reader, "ReportId");
                        media.Type = type;
                        media.Extension = reader["Extension"] is DBNull ? null : reader["Extension"].ToString();
                        media.Datetime = DateTime.Parse(reader["Date"].ToString(), null, System.Globalization.DateTimeStyles.RoundtripKind);
                        list.Add(media);
                    }
                }
                return list;
            }, false);
        }

        #endregion
    }
}
