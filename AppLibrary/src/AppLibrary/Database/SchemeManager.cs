/*
 * Manages a local SQLite store of schemes, their questions, help, answer options, responses and
 * signatures for one customer database file. The static Current accessor returns the single shared
 * instance and sets the file path and connection string that every other method uses. Prepare
 * creates the file and all tables, so it must run before any query. The query methods build a SQL
 * clause and a parameter dictionary and hand them to shared helpers such as GetScheme,
 * GetSchemeQuestion and GetSchemeQuestionAnswerOptions. Most open their own connection, but some
 * overloads reuse a caller's SqliteCommand so they can run inside an existing connection.
 */
using AppLibrary.Model;
using Java.Lang;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;

namespace AppLibrary.Database
{
    public partial class SchemeManager
    {
        /// <summary>
        /// Holds the single instance; it is created on the first read of Current and kept for the
        /// process lifetime.
        /// </summary>
        static SchemeManager cCurrentInstance;

        /// <summary>
        /// Private so that instances can only be obtained through Current.
        /// </summary>
        private SchemeManager()
        {
        }

        public static SchemeManager Current
        {
            // The file path and connection string are recomputed on every access, not only when
            // the instance is created. A change to Constants.DBPath or Constants.CustomerDBName
            // therefore applies to all later calls made through Current.
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new SchemeManager();
                }

                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                // Version=3 selects the SQLite 3 file format. For example, a DBPath of "/data" and
                // a CustomerDBName of "c.db" give "Data Source=/data/c.db;Version=3".
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Builds the schema. Every statement uses CREATE TABLE IF NOT EXISTS, so the method can
        /// run on each start. A table that already exists is left as it is, so columns added to a
        /// definition here never reach an existing database file.
        /// </summary>
        internal void Prepare()
        {
            // Creates an empty database file when none exists yet, so the connection below opens a
            // real file.
            if (!System.IO.File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                // All CREATE statements share one transaction. If any of them throws, the using
                // block disposes the transaction without a commit, no table is kept, and the
                // exception reaches the caller.
                using (SqliteTransaction tran = conn.BeginTransaction())
                {
                    SqliteCommand sqlCommand = conn.CreateCommand();
                    // One command object is reused for every statement by swapping CommandText. It
                    // must stay bound to the transaction.
                    sqlCommand.Transaction = tran;

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS schemes
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        EntrepriseId INTEGER,
                                        SchemeTypeId INTEGER,
                                        Name TEXT,
                                        DescriptionApp TEXT,
                                        AllowPartialAnswers INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS schemes_questions
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        SchemeId INTEGER,
                                        QuestionNo INTEGER,
                                        QuestionTxt TEXT,
                                        DescriptionApp TEXT,
                                        CommentRequired INTEGER,
                                        CommentShow INTEGER,
                                        EnableNotRelevantOption INTEGER,
                                        PreferredAnswer TEXT,
                                        CommentPlaceholder TEXT,
                                        AnswerTypeId INTEGER,
                                        AnswerList TEXT
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS schemes_questions_help
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        SchemeQuestionId INTEGER,
                                        ProjectId INTEGER,
                                        HelpType INTEGER,
                                        HelpText TEXT,
                                        HelpImage TEXT,
                                        Docs TEXT
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    // Has no primary key, so the schema itself allows duplicate rows for the same
                    // question and project.
                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS scheme_stored_answer
                                    ( 
                                        SchemeQuestionId INTEGER,
                                        ProjectId INTEGER,
                                        Value TEXT
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    // AUTOINCREMENT makes SQLite assign response header ids locally and never
                    // reuse them. ServerId is a separate column.
                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS schemes_response_header
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        SchemeId INTEGER,
                                        UserId INTEGER,
                                        ProjectId INTEGER,
                                        DateTime TEXT,
                                        Name TEXT,
                                        GpsX TEXT,
                                        GpsY TEXT,
                                        StatusId INTEGER,
                                        Done INTEGER,
                                        ServerId INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    // Ids are also assigned locally here. HeaderId links each answer row to a
                    // schemes_response_header row.
                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS schemes_question_response
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        HeaderId INTEGER,
                                        QuestionId INTEGER,
                                        Value TEXT,
                                        Comment TEXT,
                                        AnswerDate DATETIME,
                                        StatusId INTEGER,
                                        ServerId INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    // Link table between projects and schemes. OrderBy gives the display order
                    // used by the project queries below.
                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS project_scheme
                                    ( 
                                        ProjectId INTEGER,
                                        SchemeId INTEGER,
                                        OrderBy INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS project_scheme_single_drawing
                                    ( 
                                        ProjectId INTEGER,
                                        SchemeId INTEGER,
                                        DrawingId INTEGER,
                                        OrderBy INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeQuestionAnswerOption
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        QuestionId INTEGER,
                                        Text TEXT,
                                        OrderBy INTEGER,
                                        SchemeValidationRuleId INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS schemes_questions_section
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        SchemeId INTEGER,
                                        Name TEXT,
                                        OrderBy INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SchemesFieldValue
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        SchemeId INTEGER,
                                        ProjectId INTEGER,
                                        FieldName TEXT,
                                        Value TEXT
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SchemesQuestionFieldValue
                                    (
                                        QuestionId INTEGER,
                                        FieldName TEXT,
                                        Value TEXT,
                                        ShowOnQuestionScreen INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeFolder
                                    (
                                        Id INTEGER,
                                        Name TEXT,
                                        ParentId INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();
                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeQuestionsDefaultComment
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        QuestionId INTEGER,
                                        Value TEXT
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeQuestionsDefaultCommentCategory
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        Name TEXT,
                                        OrderBy INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS SignatureRule
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        SchemeId INTEGER,
                                        Person TEXT,
                                        AutoFillMode INTEGER,
                                        Required INTEGER
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    sqlCommand.CommandText = @"CREATE TABLE IF NOT EXISTS Signature
                                    ( 
                                        SignatureRuleId INTEGER,
                                        SchemeResponseHeaderId INTEGER,
                                        Person TEXT,
                                        Image TEXT
                                    );";
                    sqlCommand.ExecuteNonQuery();

                    // Only after this commit do the tables exist for other connections.
                    tran.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Finds the schemes of one type for the project and every project listed in its
        /// ProjectList. Any failure, such as an unknown project or a non-numeric list entry, yields
        /// an empty list instead of an exception.
        /// </summary>
        internal async Task<List<MinimalSchemeData>> GetMinimalSchemeData(int projectId, int menuItemId)
        {
            try
            {
                Result projectResult = ProjectManager.Current.ProjectGetById(projectId);
                // When Data is not a Project, project is null and the next line throws, so the
                // catch returns an empty list.
                Project project = projectResult.Data as Project;

                // Parses each entry to int and joins them again. For example, " 3, 5,,7" becomes
                // "3,5,7", and an entry such as "x" throws a FormatException that is caught below.
                // An empty ProjectList produces "IN ()".
                string projectIds = string.Join(",", project.ProjectList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => int.Parse(p.Trim())));

                // The id list is placed straight into the SQL text, while the scheme type is
                // passed as a parameter.
                string clause = @"INNER JOIN project_scheme ps ON schemes.Id = ps.SchemeId
                            WHERE schemes.SchemeTypeId=@SchemeTypeId and ps.ProjectId IN ("+projectIds+") ORDER BY ps.OrderBy";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("SchemeTypeId", menuItemId);
                parameters.Add("ProjectId", projectId);

                var schemesMinimal = 
                    await GetMinimalSchemeData(clause, parameters);

                return schemesMinimal;
            }
            catch (Exception)
            {
                return new List<MinimalSchemeData>();
            }
        }
        /// <summary>
        /// Reads one project_scheme row. When the caller passes a command, that command and its
        /// connection are used. Otherwise a short-lived connection is opened and disposed here.
        /// </summary>
        internal SchemeProject GetSchemeProject(int projectId, int schemeId, SqliteCommand cmd = null)
        {
            if (cmd != null) return GetSchemeProjectWithExistingConnection(projectId, schemeId, cmd);
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd2 = conn.CreateCommand())
                {
                    return GetSchemeProjectWithExistingConnection(projectId, schemeId, cmd2);
                }
            }
        }


        /// <summary>
        /// Returns null when no row matches the scheme and project pair. Only the first matching
        /// row is read.
        /// </summary>
        private SchemeProject GetSchemeProjectWithExistingConnection(int projectId, int schemeId,
            SqliteCommand cmd)
        {
            SchemeProject schemeProject = null;
            cmd.CommandText = $"SELECT * FROM project_scheme WHERE SchemeId = @SchemeId AND ProjectId = @ProjectId;";
            // Parameters are added to the command passed in, so a command the caller passes brings
            // along any parameters it already has.
            cmd.Parameters.AddWithValue("SchemeId", schemeId);
            cmd.Parameters.AddWithValue("ProjectId", projectId);

            using (var reader = cmd.ExecuteReader())
            {
                if (reader.Read())
                {
                    schemeProject = new SchemeProject();
                    schemeProject.SchemeId = schemeId;
                    schemeProject.ProjectId = projectId;
                    // The value is split on commas, with empty parts dropped and each part parsed
                    // as an int. For example, "4,,9" gives [4, 9]. A non-numeric part throws out
                    // of this method.
                    schemeProject.DrawingIds = reader["DrawingIds"].ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
                }
            }
            return schemeProject;
        }
        /// <summary>
        /// Lists the schemes of one type linked directly to a single project, ordered by OrderBy.
        /// On success Data holds the list. On error Success is false and Message holds the full
        /// exception text.
        /// </summary>
        internal Result SchemesByProjectIdGet(int projectId, int schemeTypeId)
        {
            try
            {
                string clause = @"INNER JOIN project_scheme ps ON schemes.Id = ps.SchemeId 
                            WHERE schemes.SchemeTypeId=@SchemeTypeId and ps.ProjectId=@ProjectId ORDER BY ps.OrderBy";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("SchemeTypeId", schemeTypeId);
                parameters.Add("ProjectId", projectId);

                var schemes = GetScheme(clause, parameters);
                return new Result { Success = true, Data = schemes };
            }
            catch (Exception e)
            {
                return new Result { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Runs the same query as SchemesByProjectIdGet, then filters in memory to the schemes
        /// whose SchemeFolderIds include folderId. A folder with no matching schemes gives an empty
        /// list with Success true.
        /// </summary>
        internal Result SchemesByProjectIdAndFolderIdGet(int projectId, int schemeTypeId, int folderId)
        {
            try
            {
                string clause = @"INNER JOIN project_scheme ps ON schemes.Id = ps.SchemeId 
                            WHERE schemes.SchemeTypeId=@SchemeTypeId and ps.ProjectId=@ProjectId ORDER BY ps.OrderBy";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("SchemeTypeId", schemeTypeId);
                parameters.Add("ProjectId", projectId);

                // The folder filter runs after all of the project's schemes of that type are
                // loaded. The SQL does not filter by folder.
                var schemes = GetScheme(clause, parameters).Where(x => x.SchemeFolderIds.Contains(folderId)).ToList();
                return new Result { Success = true, Data = schemes };
            }
            catch (Exception e)
            {
                return new Result { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Opens its own access through GetScheme and returns null when no scheme has this id.
        /// </summary>
        internal Scheme GetSchemeById(int schemeId)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Id", schemeId);

            return GetScheme("WHERE Id=@Id", parameters).FirstOrDefault();
        }

        /// <summary>
        /// This overload runs on the caller's command, for use inside an existing connection.
        /// </summary>
        internal Scheme GetSchemeById(SqliteCommand cmd, int schemeId)
        {
            // Clears the parameters so that ones left from the command's earlier use are not sent
            // with this query.
            cmd.Parameters.Clear();
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Id", schemeId);

            return GetScheme(cmd, "WHERE Id=@Id", parameters).FirstOrDefault();
        }

        /// <summary>
        /// Looks up an answer option by its exact Text for one question. It returns the first
        /// match, or null when there is none or when any exception occurs.
        /// </summary>
        internal SchemeQuestionAnswerOption GetAnswerOptionByValue(string value, int questionId)
        {
            SchemeQuestionAnswerOption schemeQuestionAnswerOption = null;

            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();

                    // The transaction is opened and then disposed without a commit. Since the work
                    // here is a read, nothing is lost.
                    using (SqliteTransaction trans = conn.BeginTransaction())
                    {                        
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            Dictionary<string, object> parameters = new Dictionary<string, object>();
                            parameters.Add("QuestionId", questionId);
                            parameters.Add("Value", value);

                            // The match on Text is an exact comparison of the stored string
                            // against value.
                            schemeQuestionAnswerOption = GetSchemeQuestionAnswerOptions(cmd, "WHERE QuestionId=@QuestionId AND Text=@Value", parameters).FirstOrDefault();
                        }
                    }
                }

                return schemeQuestionAnswerOption;
            }
            catch
            {
                return null;
            }
        }

        #region Public methods

        /// <summary>
        /// Loads a single question by id on a fresh connection, returning null when none matches.
        /// Exceptions are not caught here, so they reach the caller.
        /// </summary>
        public SchemeQuestion GetQuestionFromId(int questionId)
        {
            var question = new List<SchemeQuestion>();
            var parameters = new Dictionary<string, object>();
            parameters.Add("Id", questionId);

            using (
                var conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (var cmd =
                    conn.CreateCommand())
                {
                    question = GetSchemeQuestion(cmd, "WHERE Id=@Id", parameters);
                    // Returns inside the using blocks, so the command and connection are disposed
                    // before the caller receives the question.
                    return question.FirstOrDefault();
                }
            }
        }

        #endregion
    }
}
