/*
 * Stores and reads time-registration data in a local SQLite file: per-project settings with their
 * questions, list options and answer values, activities, time registrations with their responses,
 * and clock-in rows. Callers get the singleton from Current, which also fills the static file path
 * and connection string, and then call Prepare to create the file and tables. Each entry point
 * opens its own connection. Writes that touch several rows share one transaction. The entry point
 * passes a single SqliteCommand to private per-table helpers, and each helper clears and rebinds
 * the command's parameters before it runs. Read helpers come in pairs: one opens a connection,
 * swallows errors and returns a possibly empty list, and the other runs on a command supplied by
 * the caller. Most entry points turn an exception into a Result with Success false, or into a
 * false or null return, and many write the exception to the console.
 */
using AppLibrary;
using AppLibrary.Model;
using AppLibrary.Model.TimeRegModel;
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace AppLibrary.Database
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// A process-wide singleton whose state lives only in static fields, so every instance shares
    /// the same path and connection string.
    /// </summary>
    public class TimeRegManager
    {
        #region Properties and constructors

        /// <summary>
        /// The one shared instance, created on the first read of Current and kept for the life of
        /// the process.
        /// </summary>
        static TimeRegManager cCurrentInstance;

        /// <summary>
        /// Full path of the database file; it stays empty until Current has been read at least
        /// once.
        /// </summary>
        private static string mDBFilePath = string.Empty;
        /// <summary>
        /// Connection string built from the path above; every method opens its connections with it,
        /// so any call made before Current is read runs with an empty string.
        /// </summary>
        private static string mConnectionString = string.Empty;


        /// <summary>
        /// Creates the instance on first access. On every access it rebuilds the path from
        /// Constants.DBPath and Constants.CustomerDBName, and the connection string as "Data
        /// Source=" + path + ";Version=3". The static strings therefore always match what those
        /// members held at the latest read of Current.
        /// </summary>
        public static TimeRegManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new TimeRegManager();
                }

                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";

                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Private so that an instance can only be obtained through Current.
        /// </summary>
        private TimeRegManager() { }
        #endregion

        #region Time Registration Setting
        /// <summary>
        /// Creates the database file if it is missing, then runs CREATE TABLE IF NOT EXISTS for
        /// each of the eight tables on one command. Running it again is harmless: tables that
        /// already exist are left as they are, so editing a column list here does not change a
        /// table that is already on disk.
        /// </summary>
        internal void Prepare()
        {
            if (!File.Exists(mDBFilePath))
            {
                // CreateFile only makes an empty database file; the tables come from the
                // statements that follow.
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (var conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                var cmd = conn.CreateCommand();


                // The settings table has no primary key. One row per project is kept only because
                // CreateTimeRegSetting deletes by ProjectId before each insert.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeRegSetting 
                                (
                                    Mode INTEGER,
                                    BlockChanges INTEGER,
                                    BreakMode INTEGER,
                                    MustAnswerBreak INTEGER,
                                    TimeInterval INTEGER,
                                    MustChooseActivity INTEGER,
                                    MustWriteDescription INTEGER,
                                    ProjectId INTEGER
                                );";
                cmd.ExecuteNonQuery();
                
                // Questions, list options, values and activities take their Id from the caller,
                // since every insert supplies it. TimeReg, TimeRegResponse and ClockIn use
                // AUTOINCREMENT and let SQLite assign the id.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeRegQuestion 
                                (
                                    Id INTEGER PRIMARY KEY,
                                    ProjectId INTEGER,
                                    Description TEXT,
                                    HelpingText TEXT,
                                    Type INTEGER,
                                    MustAnswer INTEGER,
                                    YesValueId INTEGER,
                                    NoValueId INTEGER,
                                    OrderBy INTEGER,
                                    YesNoDefault INTEGER
                                );";
                cmd.ExecuteNonQuery();
                
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeRegQuestionListOptions 
                                (
                                    Id INTEGER PRIMARY KEY,
                                    QuestionId INTEGER,
                                    Text TEXT,
                                    ValueId INTEGER
                                );";
                cmd.ExecuteNonQuery();

                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeRegQuestionValue 
                                (
                                    Id INTEGER PRIMARY KEY,
                                    Value TEXT
                                );";
                cmd.ExecuteNonQuery();

                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeRegActivity 
                                (
                                    Id INTEGER PRIMARY KEY,
                                    Number TEXT,
                                    Name TEXT
                                );";
                cmd.ExecuteNonQuery();

                
                // Start and Pause hold tick counts: the readers rebuild them with new
                // DateTime(long) and new TimeSpan(long), and the writers store .Ticks.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeReg 
                                (
                                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                    UserId INTEGER,
                                    ProjectId INTEGER,
                                    Start LONG,
                                    Minutes INTEGER,
                                    Status INTEGER,
                                    Pause LONG,
                                    ActivityId INTEGER,
                                    Description TEXT,
                                    ServerStatus INTEGER
                                );";
                cmd.ExecuteNonQuery();

                // A response row points at its registration through TimeRegId. Deleting a
                // registration through DeleteResponse removes these rows first.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS TimeRegResponse 
                                (
                                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                    TimeRegId INTEGER,
                                    QuestionId INTEGER,
                                    ValueName TEXT,
                                    Value TEXT
                                );";
                cmd.ExecuteNonQuery();
                
                
                // Each row marks a started clock-in for a project. CreateClockIn(ClockIn) refuses
                // to insert while any row exists.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS ClockIn 
                                (
                                    Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                    ProjectId INTEGER,
                                    Date LONG
                                );";
                cmd.ExecuteNonQuery();
                
                conn.Close();
            }
        }

        /// <summary>
        /// Writes a whole setting, with its questions, options and values, in one transaction. If
        /// any statement throws, Commit is never reached and disposing the transaction rolls the
        /// partial write back. The exception is logged and false is returned instead of being
        /// thrown.
        /// </summary>
        internal bool SaveSetting(TimeRegSetting settings)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            // The command must be enlisted in the transaction explicitly, because
                            // CreateTimeRegSetting reuses this one command for every statement it
                            // runs.
                            cmd.Transaction = trans;
                            CreateTimeRegSetting(cmd, settings);
                            trans.Commit();
                        }
                    }
                    
                    conn.Close();
                }
                return true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("TimeRegSetting save: " + e);
                return false;
            }
        }
        
        /// <summary>
        /// Assembles the full setting for one project with four reads on one command: the setting
        /// row, its questions, the list options of those questions, and the answer values that the
        /// questions and options point at. Any exception becomes Success false, with the exception
        /// text in Message.
        /// </summary>
        internal Result GetSetting(int masterprojectId)
        {
            try
            {
                TimeRegSetting timeRegSetting = new TimeRegSetting();
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        // ProjectId is bound as a parameter. The same dictionary serves the
                        // question query too, because GetQuestion clears the command's parameters
                        // and adds them again from it.
                        var param = new Dictionary<string, object>();
                        param.Add("ProjectId", masterprojectId);
                        // When no setting row exists for the project, FirstOrDefault gives null
                        // and the next line throws, so the result is Success false.
                        timeRegSetting = GetSetting(cmd, "WHERE ProjectId=@ProjectId", param).FirstOrDefault();

                        timeRegSetting.TimeRegQuestions = GetQuestion(cmd, "WHERE ProjectId=@ProjectId", param);

                        // Question ids go into the SQL text as a literal list. For example, ids 4
                        // and 9 give "WHERE QuestionId IN (4,9)".
                        var timeRegQuestionIds = string.Join(",", timeRegSetting.TimeRegQuestions.Select(x => x.Id));

                        timeRegSetting.TimeRegQuestionListOptions = GetOptions(cmd, $"WHERE QuestionId IN ({timeRegQuestionIds})");

                        // Union merges the yes, no and option value ids and drops duplicates. For
                        // example, YesValueId 1, NoValueId 2 and option ValueIds 2 and 5 give
                        // "1,2,5", so each value is fetched once.
                        var valueIds = timeRegSetting.TimeRegQuestions.Select(x => x.YesValueId).Union(timeRegSetting.TimeRegQuestions.Select(x => x.NoValueId)).Union(timeRegSetting.TimeRegQuestionListOptions.Select(x => x.ValueId));
                        var valueIdsAsString = string.Join(",", valueIds);
                        
                        // GetValue selects DISTINCT rows from TimeRegQuestionValue aliased as v,
                        // so this unqualified Id refers to that table.
                        timeRegSetting.TimeRegQuestionValues = GetValue(cmd, $"WHERE Id IN ({valueIdsAsString})");
                    }
                    
                    conn.Close();
                }

                return new Result { Success = true, Data = timeRegSetting };
            }
            catch (Exception e)
            {
                return new Result { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Replaces the whole activity list. An empty where clause makes DeleteTimeRegActivities
        /// remove every row, and then each activity is inserted with its own Id. Both steps share
        /// one transaction, so a failed insert leaves the previous list in place. An empty input
        /// list empties the table.
        /// </summary>
        internal Result SaveActivities(List<TimeRegActivity> activities)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            // string.Empty produces "DELETE FROM TimeRegActivity " with no WHERE
                            // clause.
                            DeleteTimeRegActivities(cmd, string.Empty);
                            foreach (var activity in activities)
                            {
                                CreateTimeRegActivities(cmd, activity);
                            }
                            trans.Commit();
                        }
                    }
                    
                    conn.Close();
                }
                return new Result { Success = true };
            }
            catch (Exception e)
            {
                return new Result { Success = false, Message = e.ToString() };
            }
        }
        /// <summary>
        /// Returns every activity. The private overload catches its own exceptions and returns an
        /// empty list, so a failed read usually reaches the caller as Success with an empty list,
        /// not through this catch.
        /// </summary>
        internal Result GetActivities()
        {
            try
            {
                return new Result { Success = true, Data = GetActivities(string.Empty) };
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GetActivities save: " + ex);
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
        #endregion

        #region Time Registration
        /// <summary>
        /// Overwrites an existing registration and replaces its responses in one transaction.
        /// UpdateTimeReg rewrites the row by Id, every response row for that Id is deleted, and the
        /// given responses are inserted with TimeRegId set to timereg.Id. Data carries timeregid,
        /// which stays -1 on both paths, so the outcome is read from Success.
        /// </summary>
        internal Result UpdateResponse(TimeReg timereg)
        {
            int timeregid = -1;
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            UpdateTimeReg(cmd, timereg);
                            // timereg.Id is an int, so interpolation yields plain text such as
                            // "WHERE TimeRegId=12".
                            DeleteResponses(cmd, $"WHERE TimeRegId={timereg.Id}");
                            foreach (var response in timereg.Responses)
                            {
                                // This assignment changes the caller's response objects, not
                                // copies of them.
                                response.TimeRegId = timereg.Id;
                                CreateResponse(cmd, response);
                            }
                            trans.Commit();
                        }
                    }
                    
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SaveResponse save: " + ex);
                return new Result { Success = false, Data = timeregid };
            }
            return new Result { Success = true, Data = timeregid };
        }

        /// <summary>
        /// Inserts a new registration, takes the id SQLite assigned to it, writes that id onto each
        /// response object passed in, and inserts the responses, all in one transaction. On success
        /// Data holds the new id. On failure Message holds the exception text and nothing is
        /// committed.
        /// </summary>
        internal Result SaveResponse(TimeReg timereg)
        {
            try
            {
                int timeregid = -1;
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            // This insert must come first, because the responses below need the
                            // generated id as their TimeRegId.
                            timeregid = CreateTimeReg(cmd, timereg);

                            foreach (var response in timereg.Responses)
                            {
                                response.TimeRegId = timeregid;
                                CreateResponse(cmd, response);
                            }
                            trans.Commit();
                        }
                    }
                    
                    conn.Close();
                }
                return new Result { Data = timeregid, Success = true };
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SaveResponse save: " + ex);
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
        
        /// <summary>
        /// Returns every registration, each with its responses, as a bare list. The private
        /// GetTimeReg already catches its own errors and returns an empty list, so null comes back
        /// only if an exception escapes it.
        /// </summary>
        internal List<TimeReg> GetResponseList()
        {
            try
            {
                List<TimeReg> timeRegs = GetTimeReg(string.Empty);
                return timeRegs;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Performs the same read as GetResponseList, but wraps the list in a Result and logs any
        /// exception that escapes.
        /// </summary>
        internal Result GetResponses()
        {
            try
            {
                List<TimeReg> timeRegs = GetTimeReg(string.Empty);
                return new Result { Success = true, Data = timeRegs };
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GetResponse: " + ex);
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Deletes the given registrations together with their responses. Responses go first,
        /// matched on TimeRegId, and then the TimeReg rows by Id. Both statements use the same
        /// comma-joined list, so ids 3 and 7 produce "IN (3,7)" in each. Commit happens only after
        /// both deletes succeed, and any failure returns false.
        /// </summary>
        public bool DeleteResponse(List<int> ids)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;
                            DeleteResponses(cmd, $"WHERE TimeRegId IN ({string.Join(",", ids)})");
                            DeleteTimeReg(cmd, $"WHERE Id IN ({string.Join(",", ids)})");
                            trans.Commit();
                        }
                    }
                    
                    conn.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the registrations whose ServerStatus column equals 3, each loaded with its
        /// responses.
        /// </summary>
        internal Result GetResponsesReadyForSync()
        {
            try
            {
                List<TimeReg> timeRegs = GetTimeReg("WHERE ServerStatus=3");
                return new Result { Success = true, Data = timeRegs };
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GetResponse: " + ex);
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Counts the same rows that GetResponsesReadyForSync returns, without loading them. On
        /// success Data holds the count as an int.
        /// </summary>
        internal Result CountResponseReadyForSync()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    // Starts as Success false, so the result stays a failure if the reader yields
                    // no row.
                    Result toReturn = new Result { Success = false };
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT COUNT(id) FROM TimeReg WHERE ServerStatus=3;";
                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // With no alias, SQLite names the result column after the
                                // expression text, which is why the key is "COUNT(id)".
                                toReturn = new Result { Data = int.Parse(reader["COUNT(id)"].ToString()), Success = true };
                            }
                            reader.Close();
                        }
                    }
                    
                    conn.Close();
                    return toReturn;
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
        #endregion

        #region ClockIn

        /// <summary>
        /// Reads all clock-in rows and returns the last one the unordered query yields. An empty
        /// table gives Data null with Success true. Success stays false only when an exception
        /// escapes.
        /// </summary>
        internal Result GetActiveClockIn()
        {
            Result result = new Result { Success = false };
            try
            {
                result.Data = GetClockIn(string.Empty).LastOrDefault();
                result.Success = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("GetActiveClockIn: " + ex);
                result.Message = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Inserts a clock-in only while the table holds no row. If a row exists, Success stays
        /// false, MessageId becomes -10 and Data holds that existing ClockIn. Otherwise Success is
        /// true and Data is the new row id.
        /// </summary>
        internal Result CreateClockIn(ClockIn create)
        {
            Result result = new Result { Success = false };
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        // The existence check and the insert run on the same command and
                        // connection, without a transaction.
                        var getExisting = GetClockIn(cmd, string.Empty).LastOrDefault();
                        if (getExisting != null)
                        {
                            result.MessageId = -10;
                            result.Data = getExisting;
                        }
                        else
                        {
                            var id = CreateClockIn(cmd, create);
                            result.Success = true;
                            result.Data = id;
                        }
                    }
                    
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("CreateClockIn: " + ex);
                result.Message = ex.ToString();
            }

            return result;
        }

        /// <summary>
        /// Deletes the clock-in row whose Id matches delete.Id; the int is written straight into
        /// the SQL text. Success becomes true once the statement runs, whether or not a row
        /// matched.
        /// </summary>
        internal Result DeleteClockIn(ClockIn delete)
        {
            Result result = new Result { Success = false };
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        DeleteClockIn(cmd, $"WHERE Id = {delete.Id}");
                        result.Success = true;
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("CreateClockIn: " + ex);
                result.Message = ex.ToString();
            }

            return result;
        }

        #endregion

        #region TimeRegSetting
        /// <summary>
        /// Opens its own connection and delegates to the command overload. Exceptions are
        /// swallowed, and the list returned is then the empty one created above, because the
        /// assignment never completes.
        /// </summary>
        private List<TimeRegSetting> GetSetting(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeRegSetting> toReturn = new List<TimeRegSetting>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetSetting(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Runs "SELECT * FROM TimeRegSetting {where};", or overrideSql verbatim when it is
        /// non-empty, and binds each dictionary entry as a parameter. The where text is pasted in
        /// as it stands, so it must be empty or valid SQL starting with WHERE; an empty string
        /// returns every row.
        /// </summary>
        private List<TimeRegSetting> GetSetting(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            // The same command serves several helpers within one unit of work, so parameters left
            // over from the previous statement are cleared first.
            cmd.Parameters.Clear();
            List<TimeRegSetting> toReturn = new List<TimeRegSetting>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM TimeRegSetting {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TimeRegSetting timeRegSetting = new TimeRegSetting();
                    // Columns are read by name and parsed from their string form. int.Parse throws
                    // on NULL, which reads as an empty string, or on any non-numeric text, and the
                    // calling methods catch that.
                    timeRegSetting.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    // Enums are stored as integers and cast back without a range check, so a
                    // number outside the enum yields an unnamed value rather than an error.
                    timeRegSetting.Mode = (TimeRegSetting.TimeRegMode)int.Parse(reader["Mode"].ToString());
                    // Flags are stored as 1 or 0, and only the text "1" reads back as true.
                    timeRegSetting.BlockChanges = reader["BlockChanges"].ToString().Equals("1");
                    timeRegSetting.BreakMode = (TimeRegSetting.BreakModes)int.Parse(reader["BreakMode"].ToString());
                    timeRegSetting.MustAnswerBreak = reader["MustAnswerBreak"].ToString().Equals("1");
                    timeRegSetting.TimeInterval = int.Parse(reader["TimeInterval"].ToString());
                    timeRegSetting.MustChooseActivity = reader["MustChooseActivity"].ToString().Equals("1");
                    timeRegSetting.MustWriteDescription = reader["MustWriteDescription"].ToString().Equals("1");
                    timeRegSetting.CanSelectMultipleActivities = reader["CanSelectMultipleActivities"].ToString().Equals("1");

                    toReturn.Add(timeRegSetting);
                }
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Replaces the setting row for setting.ProjectId by deleting it and inserting the new one.
        /// It then replaces each supplied question, option and value by deleting its Id and
        /// inserting it again. Rows that are not in the supplied lists stay in place, and null
        /// lists are skipped. The method neither opens a connection nor commits; SaveSetting
        /// provides both.
        /// </summary>
        internal void CreateTimeRegSetting(SqliteCommand cmd, TimeRegSetting setting)
        {
            cmd.Parameters.Clear();
            // ProjectId is an int, so concatenation gives text such as "WHERE ProjectId=7".
            DeleteTimeRegSetting(cmd, "WHERE ProjectId=" + setting.ProjectId.ToString());

            cmd.CommandText = @"INSERT INTO TimeRegSetting 
                                (Mode, BlockChanges, BreakMode, MustAnswerBreak, TimeInterval, MustChooseActivity, MustWriteDescription, CanSelectMultipleActivities, ProjectId) 
                                VALUES 
                                (@Mode, @BlockChanges, @BreakMode, @MustAnswerBreak, @TimeInterval, @MustChooseActivity, @MustWriteDescription, @CanSelectMultipleActivities, @ProjectId);";
            
            cmd.Parameters.AddWithValue("Mode", setting.Mode);
            // The flags become 1 or 0, which matches the "1" test that GetSetting uses when
            // reading them back.
            cmd.Parameters.AddWithValue("BlockChanges", setting.BlockChanges ? 1 : 0);
            cmd.Parameters.AddWithValue("BreakMode", setting.BreakMode);
            cmd.Parameters.AddWithValue("MustAnswerBreak", setting.MustAnswerBreak ? 1 : 0);
            cmd.Parameters.AddWithValue("TimeInterval", setting.TimeInterval);
            cmd.Parameters.AddWithValue("MustChooseActivity", setting.MustChooseActivity ? 1 : 0);
            cmd.Parameters.AddWithValue("MustWriteDescription", setting.MustWriteDescription ? 1 : 0);
            cmd.Parameters.AddWithValue("CanSelectMultipleActivities", setting.CanSelectMultipleActivities ? 1 : 0);
            cmd.Parameters.AddWithValue("ProjectId", setting.ProjectId);


            cmd.ExecuteNonQuery();

            if (setting.TimeRegQuestions != null)
            {
                foreach (var timeRegQuestion in setting.TimeRegQuestions)
                {
                    // Delete followed by insert by Id acts as an upsert. These tables take Ids
                    // from the caller, so a plain insert of an existing Id would break the primary
                    // key.
                    DeleteQuestions(cmd, "WHERE Id=" + timeRegQuestion.Id.ToString());
                    CreateQuestion(cmd, timeRegQuestion);
                }
            }

            if (setting.TimeRegQuestionListOptions != null)
            {
                foreach (var timeRegQuestionListOption in setting.TimeRegQuestionListOptions)
                {
                    DeleteOptions(cmd, "WHERE Id=" + timeRegQuestionListOption.Id.ToString());
                    CreateOption(cmd, timeRegQuestionListOption);
                }
            }

            if (setting.TimeRegQuestionValues != null)
            {
                foreach (var timeRegQuestionValue in setting.TimeRegQuestionValues)
                {
                    DeleteValues(cmd, "WHERE Id=" + timeRegQuestionValue.Id.ToString());
                    CreateValue(cmd, timeRegQuestionValue);
                }
            }
        }

        /// <summary>
        /// Appends the where text as it stands; an empty string deletes every setting row.
        /// </summary>
        internal void DeleteTimeRegSetting(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeRegSetting " + where;

            cmd.ExecuteNonQuery();
        }
        
        #endregion

        #region Question
        /// <summary>
        /// Opens its own connection for a question read and returns an empty list if anything
        /// throws.
        /// </summary>
        private List<TimeRegQuestion> GetQuestion(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeRegQuestion> toReturn = new List<TimeRegQuestion>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetQuestion(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Reads questions with "SELECT * FROM TimeRegQuestion {where};", or with overrideSql when
        /// given, after clearing and rebinding parameters. GetSetting(int) calls it on its shared
        /// command.
        /// </summary>
        private List<TimeRegQuestion> GetQuestion(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<TimeRegQuestion> toReturn = new List<TimeRegQuestion>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM TimeRegQuestion {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TimeRegQuestion timeRegQuestion = new TimeRegQuestion();
                    // Id, ProjectId, the value ids and OrderBy go through int.Parse, so NULL in
                    // any of them throws. Description and HelpingText become empty strings when
                    // NULL.
                    timeRegQuestion.Id = int.Parse(reader["Id"].ToString());
                    timeRegQuestion.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    timeRegQuestion.Description = reader["Description"].ToString();
                    timeRegQuestion.Type = (TimeRegQuestion.QuestionType)int.Parse(reader["Type"].ToString());
                    timeRegQuestion.MustAnswer = reader["MustAnswer"].ToString().Equals("1");
                    timeRegQuestion.YesValueId = int.Parse(reader["YesValueId"].ToString());
                    timeRegQuestion.NoValueId = int.Parse(reader["NoValueId"].ToString());
                    timeRegQuestion.OrderBy = int.Parse(reader["OrderBy"].ToString());
                    timeRegQuestion.YesNoDefault = (TimeRegQuestion.YesNoDefaultType)int.Parse(reader["YesNoDefault"].ToString());
                    timeRegQuestion.HelpingText = reader["HelpingText"].ToString();
                    toReturn.Add(timeRegQuestion);
                }
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Inserts one question with the caller's Id. CreateTimeRegSetting deletes that Id just
        /// before, so the key does not clash.
        /// </summary>
        internal void CreateQuestion(SqliteCommand cmd, TimeRegQuestion question)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO TimeRegQuestion(Id, ProjectId, Description, Type, MustAnswer, YesValueId, NoValueId, OrderBy, YesNoDefault, HelpingText) VALUES(@Id, @ProjectId, @Description, @Type, @MustAnswer, @YesValueId, @NoValueId, @OrderBy, @YesNoDefault, @HelpingText);";
            cmd.Parameters.AddWithValue("Id", question.Id);
            cmd.Parameters.AddWithValue("ProjectId", question.ProjectId);
            cmd.Parameters.AddWithValue("Description", question.Description);
            cmd.Parameters.AddWithValue("Type", question.Type);
            cmd.Parameters.AddWithValue("MustAnswer", question.MustAnswer ? 1 : 0);
            cmd.Parameters.AddWithValue("YesValueId", question.YesValueId);
            cmd.Parameters.AddWithValue("NoValueId", question.NoValueId);
            cmd.Parameters.AddWithValue("OrderBy", question.OrderBy);
            cmd.Parameters.AddWithValue("YesNoDefault", question.YesNoDefault);
            cmd.Parameters.AddWithValue("HelpingText", question.HelpingText);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the questions matching the where text as given; an empty string removes them
        /// all.
        /// </summary>
        internal void DeleteQuestions(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeRegQuestion " + where;
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region Option
        /// <summary>
        /// Opens its own connection for an option read and returns an empty list if anything
        /// throws.
        /// </summary>
        private List<TimeRegQuestionListOption> GetOptions(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeRegQuestionListOption> toReturn = new List<TimeRegQuestionListOption>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetOptions(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Reads list options from TimeRegQuestionListOptions, with the same SELECT, overrideSql
        /// and parameter handling as the other readers.
        /// </summary>
        private List<TimeRegQuestionListOption> GetOptions(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<TimeRegQuestionListOption> toReturn = new List<TimeRegQuestionListOption>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM TimeRegQuestionListOptions {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TimeRegQuestionListOption timeRegQuestionListOption = new TimeRegQuestionListOption();
                    // Id, QuestionId and ValueId are parsed as ints, so NULL in any of them
                    // throws; a NULL Text becomes an empty string.
                    timeRegQuestionListOption.Id = int.Parse(reader["Id"].ToString());
                    timeRegQuestionListOption.QuestionId = int.Parse(reader["QuestionId"].ToString());
                    timeRegQuestionListOption.Text = reader["Text"].ToString();
                    timeRegQuestionListOption.ValueId = int.Parse(reader["ValueId"].ToString());
                    toReturn.Add(timeRegQuestionListOption);
                }
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Inserts one list option with the caller's Id. CreateTimeRegSetting deletes that Id
        /// first.
        /// </summary>
        internal void CreateOption(SqliteCommand cmd, TimeRegQuestionListOption option)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO TimeRegQuestionListOptions(Id, QuestionId, Text, ValueId) VALUES(@Id, @Questionid, @Text, @ValueId);";
            cmd.Parameters.AddWithValue("Id", option.Id);
            cmd.Parameters.AddWithValue("QuestionId", option.QuestionId);
            cmd.Parameters.AddWithValue("Text", option.Text);
            cmd.Parameters.AddWithValue("ValueId", option.ValueId);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the options matching the where text as given; an empty string removes them all.
        /// </summary>
        internal void DeleteOptions(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeRegQuestionListOptions " + where;
            cmd.ExecuteNonQuery();
        }
        #endregion
           

        #region Value
        /// <summary>
        /// Unlike the other connection-owning reads, it passes param through without replacing
        /// null; the command overload performs that replacement itself.
        /// </summary>
        private List<TimeRegQuestionValue> GetValue(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeRegQuestionValue> toReturn = new List<TimeRegQuestionValue>();
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetValue(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// The query is SELECT DISTINCT over the table aliased as v, so a where clause may name
        /// columns either plainly or as v.Id. GetSetting(int) passes a literal id list here.
        /// </summary>
        private List<TimeRegQuestionValue> GetValue(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<TimeRegQuestionValue> toReturn = new List<TimeRegQuestionValue>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT DISTINCT v.* FROM TimeRegQuestionValue v {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TimeRegQuestionValue timeRegQuestionValue = new TimeRegQuestionValue();
                    timeRegQuestionValue.Id = int.Parse(reader["Id"].ToString());
                    timeRegQuestionValue.Value = reader["Value"].ToString();

                    toReturn.Add(timeRegQuestionValue);
                }
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Inserts one answer value with the caller's Id. CreateTimeRegSetting deletes that Id
        /// first.
        /// </summary>
        internal void CreateValue(SqliteCommand cmd, TimeRegQuestionValue value)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO TimeRegQuestionValue(Id, Value) VALUES(@Id, @Value);";
            cmd.Parameters.AddWithValue("Id", value.Id);
            cmd.Parameters.AddWithValue("Value", value.Value);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the values matching the where text as given; an empty string removes them all.
        /// </summary>
        internal void DeleteValues(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeRegQuestionValue " + where;
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region Activity
        /// <summary>
        /// Opens its own connection for an activity read and returns an empty list if anything
        /// throws; GetActivities() relies on this.
        /// </summary>
        private List<TimeRegActivity> GetActivities(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeRegActivity> toReturn = new List<TimeRegActivity>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetActivities(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Reads activities with "SELECT * FROM TimeRegActivity {where};", or with overrideSql when
        /// given. Number and Name are kept as text.
        /// </summary>
        private List<TimeRegActivity> GetActivities(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<TimeRegActivity> toReturn = new List<TimeRegActivity>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM TimeRegActivity {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TimeRegActivity timeRegActivity = new TimeRegActivity();
                    timeRegActivity.Id = int.Parse(reader["Id"].ToString());
                    timeRegActivity.Number = reader["Number"].ToString();
                    timeRegActivity.Name = reader["Name"].ToString();

                    toReturn.Add(timeRegActivity);
                }
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Inserts one activity with its Id, Number and Name. SaveActivities clears the table
        /// first, so only a repeated Id within the list itself would collide.
        /// </summary>
        internal void CreateTimeRegActivities(SqliteCommand cmd, TimeRegActivity activity)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO TimeRegActivity 
                                (Id, Number, Name) 
                                VALUES 
                                (@Id, @Number, @Name);";

            cmd.Parameters.AddWithValue("Id", activity.Id);
            cmd.Parameters.AddWithValue("Number", activity.Number);
            cmd.Parameters.AddWithValue("Name", activity.Name);

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Deletes the activities matching the where text as given; SaveActivities passes an empty
        /// string to clear the table.
        /// </summary>
        internal void DeleteTimeRegActivities(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeRegActivity " + where;

            cmd.ExecuteNonQuery();
        }
        #endregion

        #region TimeReg
        /// <summary>
        /// Opens its own connection for a registration read and returns an empty list if anything
        /// throws. GetResponseList, GetResponses and GetResponsesReadyForSync all go through it.
        /// </summary>
        private List<TimeReg> GetTimeReg(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeReg> toReturn = new List<TimeReg>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetTimeReg(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Reads the registrations first and then loads each one's responses on the same command.
        /// The reader is closed before the response loop, because the command is run again for each
        /// response query.
        /// </summary>
        private List<TimeReg> GetTimeReg(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<TimeReg> toReturn = new List<TimeReg>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM TimeReg {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    TimeReg timeReg = new TimeReg();
                    timeReg.Id = int.Parse(reader["Id"].ToString());
                    timeReg.UserId = int.Parse(reader["UserId"].ToString());
                    timeReg.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    // Start is stored as DateTime ticks. For example, a stored 0 reads back as
                    // DateTime.MinValue.
                    timeReg.Start = new DateTime(long.Parse(reader["Start"].ToString()));
                    timeReg.Minutes = int.Parse(reader["Minutes"].ToString());
                    timeReg.Status = int.Parse(reader["Status"].ToString());

                    // ActivityIds is a comma-separated list. "4,12" gives [4, 12]. Empty entries
                    // are dropped, so an empty string gives an empty list. NULL reads as DBNull,
                    // whose ToString is empty, so it also gives an empty list.
                    var activityIdsAsString = reader["ActivityIds"]?.ToString();
                    if (activityIdsAsString != null)
                    {
                        timeReg.ActivityIds = activityIdsAsString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                                                .Select(x => int.Parse(x))
                                                .ToList();
                    }
                    timeReg.Description = reader["Description"].ToString();
                    timeReg.ServerStatus = (TimeReg.ServerStatusType)int.Parse(reader["ServerStatus"].ToString());
                    // Pause is optional: NULL leaves it unset, and otherwise its ticks become a
                    // TimeSpan. At 10,000,000 ticks per second, 9,000,000,000 ticks is 15 minutes.
                    if (reader["Pause"] != DBNull.Value)
                    {
                        timeReg.Pause = new TimeSpan(long.Parse(reader["Pause"].ToString()));

                    }

                    toReturn.Add(timeReg);
                }
                reader.Close();
            }

            // Runs one extra query per registration. Each call clears the parameters and binds
            // @TimeRegId again.
            foreach(var reg in toReturn)
            {
                Dictionary<string, object> lParam = new Dictionary<string, object>();
                lParam.Add("TimeRegId", reg.Id);
                reg.Responses = GetResponses(cmd, "WHERE TimeRegId=@TimeRegId", lParam);
            }

            return toReturn;
        }

        /// <summary>
        /// Rewrites the row with reg.Id. UserId and ProjectId are bound but not named in the SET
        /// list, so those columns keep their stored values. Start and Pause are written as ticks,
        /// ActivityIds as a comma-joined string, and an absent Pause as NULL. Responses are not
        /// touched here; UpdateResponse handles them.
        /// </summary>
        internal void UpdateTimeReg(SqliteCommand cmd, TimeReg reg)
        {
            cmd.Parameters.Clear();

            cmd.CommandText = "UPDATE TimeReg SET Start=@Start, Minutes=@Minutes, Status=@Status, Pause=@Pause, " +
                "ActivityIds=@ActivityIds, Description=@Description, ServerStatus=@ServerStatus WHERE Id = @Id";

            cmd.Parameters.AddWithValue("Id", reg.Id);
            cmd.Parameters.AddWithValue("UserId", reg.UserId);
            cmd.Parameters.AddWithValue("ProjectId", reg.ProjectId);
            cmd.Parameters.AddWithValue("Start", reg.Start.Ticks);
            cmd.Parameters.AddWithValue("Minutes", reg.Minutes);
            cmd.Parameters.AddWithValue("Status", reg.Status);
            // string.Join turns [4, 12] into "4,12", the form that GetTimeReg splits apart again.
            cmd.Parameters.AddWithValue("ActivityIds", string.Join(",", reg.ActivityIds));
            cmd.Parameters.AddWithValue("Description", reg.Description);
            cmd.Parameters.AddWithValue("ServerStatus", reg.ServerStatus);
            if (reg.Pause.HasValue)
            {
                cmd.Parameters.AddWithValue("Pause", reg.Pause.Value.Ticks);
            }
            else
            {
                cmd.Parameters.AddWithValue("Pause", DBNull.Value);
            }
            

            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Inserts a registration and returns its new id. The command text holds two statements,
        /// the INSERT and SELECT last_insert_rowid(). ExecuteScalar returns that single value,
        /// which is the rowid of the latest insert on this connection.
        /// </summary>
        internal int CreateTimeReg(SqliteCommand cmd, TimeReg reg)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO TimeReg(UserId, ProjectId, Start, Minutes, Status, Pause, ActivityIds, Description, ServerStatus) VALUES(@UserId, @ProjectId, @Start, @Minutes, @Status, @Pause, @ActivityIds, @Description, @ServerStatus);";
            cmd.CommandText += " SELECT last_insert_rowid();";

            cmd.Parameters.AddWithValue("UserId", reg.UserId);
            cmd.Parameters.AddWithValue("ProjectId", reg.ProjectId);
            cmd.Parameters.AddWithValue("Start", reg.Start.Ticks);
            cmd.Parameters.AddWithValue("Minutes", reg.Minutes);
            cmd.Parameters.AddWithValue("Status", reg.Status);
            // A null ActivityIds list is stored as an empty string, which GetTimeReg reads back as
            // an empty list.
            if (reg.ActivityIds != null)
            {
                cmd.Parameters.AddWithValue("ActivityIds", string.Join(",", reg.ActivityIds));
            }
            else
            {
                cmd.Parameters.AddWithValue("ActivityIds", "");
            }
            cmd.Parameters.AddWithValue("Description", reg.Description);
            cmd.Parameters.AddWithValue("ServerStatus", reg.ServerStatus);
            // An absent Pause is stored as DBNull, which GetTimeReg checks so that it leaves Pause
            // unset.
            if (reg.Pause.HasValue)
            {
                cmd.Parameters.AddWithValue("Pause", reg.Pause.Value.Ticks);
            }
            else
            {
                cmd.Parameters.AddWithValue("Pause", DBNull.Value);
            }

            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Deletes one TimeReg row by Id in its own connection and transaction, binding the id as a
        /// parameter. Unlike DeleteResponse, it leaves that registration's response rows in place.
        /// </summary>
        internal async Task DeleteTimeReg(int id)
        {
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                await conn.OpenAsync();

                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        cmd.CommandText = "DELETE FROM TimeReg WHERE Id=@Id";
                        cmd.Parameters.AddWithValue("Id", id);

                        await cmd.ExecuteNonQueryAsync();
                        trans.Commit();

                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the TimeReg rows matching the where text on the caller's command. DeleteResponse
        /// calls it after removing the matching responses.
        /// </summary>
        internal void DeleteTimeReg(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeReg " + where;
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region Response
        /// <summary>
        /// Opens its own connection for a response read and returns an empty list if anything
        /// throws.
        /// </summary>
        private List<TimeRegResponse> GetResponses(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<TimeRegResponse> toReturn = new List<TimeRegResponse>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetResponses(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }
        
        /// <summary>
        /// Reads responses with "SELECT * FROM TimeRegResponse {where};", or with overrideSql when
        /// given. GetTimeReg calls it once per registration on its shared command.
        /// </summary>
        private List<TimeRegResponse> GetResponses(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<TimeRegResponse> toReturn = new List<TimeRegResponse>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM TimeRegResponse {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {

                    // Only TimeRegId, QuestionId, Value and ValueName are copied; the row's own Id
                    // is not set on the object.
                    TimeRegResponse timeRegResponse = new TimeRegResponse();
                    timeRegResponse.TimeRegId = int.Parse(reader["TimeRegId"].ToString());
                    timeRegResponse.QuestionId = int.Parse(reader["QuestionId"].ToString());
                    timeRegResponse.Value = reader["Value"].ToString();
                    timeRegResponse.ValueName = reader["ValueName"].ToString();

                    toReturn.Add(timeRegResponse);
                }
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Inserts one response and returns its generated id through last_insert_rowid, in the same
        /// way as CreateTimeReg. The caller must set TimeRegId beforehand, as SaveResponse and
        /// UpdateResponse do.
        /// </summary>
        internal int CreateResponse(SqliteCommand cmd, TimeRegResponse response)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO TimeRegResponse(TimeRegId, QuestionId, Value, ValueName) VALUES(@TimeRegId, @QuestionId, @Value, @ValueName);";
            cmd.CommandText += " SELECT last_insert_rowid();";

            cmd.Parameters.AddWithValue("TimeRegId", response.TimeRegId);
            cmd.Parameters.AddWithValue("QuestionId", response.QuestionId);
            cmd.Parameters.AddWithValue("Value", response.Value);
            cmd.Parameters.AddWithValue("ValueName", response.ValueName);

            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Deletes the responses matching the where text as given; UpdateResponse and
        /// DeleteResponse pass TimeRegId filters.
        /// </summary>
        internal void DeleteResponses(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM TimeRegResponse " + where;
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region ClockIn
        /// <summary>
        /// Opens its own connection for a clock-in read and returns an empty list if anything
        /// throws; GetActiveClockIn relies on this.
        /// </summary>
        private List<ClockIn> GetClockIn(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            List<ClockIn> toReturn = new List<ClockIn>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }

            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        toReturn = GetClockIn(cmd, where, param, overrideSql);
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return toReturn;
        }

        /// <summary>
        /// Reads clock-ins with "SELECT * FROM ClockIn {where};", or with overrideSql when given.
        /// CreateClockIn calls it on its own command to check for an existing row.
        /// </summary>
        private List<ClockIn> GetClockIn(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            cmd.Parameters.Clear();
            List<ClockIn> toReturn = new List<ClockIn>();
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(overrideSql))
            {
                cmd.CommandText = overrideSql;
            }
            else
            {
                cmd.CommandText = string.Format("SELECT * FROM ClockIn {0};", where);
            }
            foreach (var i in param)
            {
                cmd.Parameters.AddWithValue(i.Key, i.Value);
            }

            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ClockIn clockIn = new ClockIn();
                    clockIn.Id = int.Parse(reader["Id"].ToString());
                    clockIn.ProjectId = int.Parse(reader["ProjectId"].ToString());
                    // Date is rebuilt from the ticks stored by CreateClockIn. The DateTimeKind is
                    // not stored, so the value reads back with Kind Unspecified.
                    clockIn.Date = new DateTime(long.Parse(reader["Date"].ToString()));
                    toReturn.Add(clockIn);
                }
                reader.Close();
            }
            return toReturn;
        }

        /// <summary>
        /// Inserts one clock-in and returns its generated id. It does not check for an existing
        /// row; CreateClockIn(ClockIn) performs that check before calling it.
        /// </summary>
        internal int CreateClockIn(SqliteCommand cmd, ClockIn c)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO ClockIn(ProjectId, Date) VALUES(@ProjectId, @Date);";
            cmd.CommandText += " SELECT last_insert_rowid();";

            cmd.Parameters.AddWithValue("ProjectId", c.ProjectId);
            cmd.Parameters.AddWithValue("Date", c.Date.Ticks);          

            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Deletes the clock-ins matching the where text as given; DeleteClockIn(ClockIn) passes an
        /// Id filter.
        /// </summary>
        internal void DeleteClockIn(SqliteCommand cmd, string where)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM ClockIn " + where;
            cmd.ExecuteNonQuery();
        }
        #endregion
    }
}
