/*
 * Stores scheme validation rules in a local SQLite file across three tables: rules, their
 * intervals, and each interval's event. On read it rebuilds the nested object graph. Every
 * instance method depends on the static path and connection string that the Current getter
 * recomputes from Constants each time it is read. Prepare creates the file and tables, and Clear
 * empties all three tables. SaveRules inserts whole rule graphs through Create on one shared
 * command inside a single transaction. Reads go from GetRule through the two Get overloads, which
 * load rules first and then issue one query per rule for intervals and one per interval for
 * events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    /// <summary>
    /// Singleton Pattern
    /// </summary>
    public class SchemeValidationManager
    {
        /// <summary>
        /// Created lazily the first time Current is read; the private constructor makes Current the
        /// only way to obtain an instance.
        /// </summary>
        private static SchemeValidationManager cCurrentInstance = null;

        /// <summary>
        /// Shared by all instance methods and filled in by the Current getter, so it is set before
        /// any instance method can run.
        /// </summary>
        private static string mDBFilePath = string.Empty;
        private static string mConnectionString = string.Empty;

        /// <summary>
        /// Gets the current instance of SchemeValidationManager
        /// </summary>
        public static SchemeValidationManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new SchemeValidationManager();
                }

                // Recomputed on every access, not only on creation, so a change in
                // Constants.DBPath or Constants.CustomerDBName is picked up the next time Current
                // is read.
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                // For example, a DBPath of "/data" and a CustomerDBName of "c.db" give "Data
                // Source=/data/c.db;Version=3".
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        private SchemeValidationManager()
        {
        }

        /// <summary>
        /// Prepares the database backend for saving scheme logic
        /// </summary>
        internal void Prepare()
        {
            // Creates an empty database file only when none exists; an existing file keeps its
            // data.
            if (!File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (var cn = new SqliteConnection(mConnectionString))
            {
                cn.Open();
                // The three CREATE TABLE IF NOT EXISTS statements run in one transaction, so
                // repeated calls leave existing tables as they are.
                using (var trx = cn.BeginTransaction())
                {
                    var cmd = cn.CreateCommand();
                    cmd.Transaction = trx;
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeValidationRule
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        Name VARCHAR(255),
                                        Type INTEGER
                                    );";
                    cmd.ExecuteNonQuery();

                    // Each interval row points back to its rule through SchemeValidationRuleId.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeValidationRuleInterval
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        SchemeValidationRuleId INTEGER,
                                        Value1 VARCHAR(255),
                                        Operator1 INTEGER,
                                        Value2 VARCHAR(255),
                                        Operator2 INTEGER
                                    );";
                    cmd.ExecuteNonQuery();

                    // Each event row points to its interval through IntervalId; TaskMenuItemIds
                    // holds the comma-separated list that Create writes and Get splits again.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS SchemeValidationRuleIntervalEvent
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        IntervalId INTEGER,
                                        Alert VARCHAR(255),
                                        Type INTEGER,
                                        TaskMenuItemIds TEXT
                                    );";
                    cmd.ExecuteNonQuery();

                    trx.Commit();
                }
                cn.Close();
            }
        }

        /// <summary>
        /// Returns the matching rule with its intervals and events. It returns null when no row
        /// matches or when the read fails, because Get returns null on any exception.
        /// </summary>
        internal SchemeValidationRule GetRule(int ruleId)
        {
            var param = new Dictionary<string, object>()
            {
                { "Id", ruleId }
            };

            // The @Id placeholder is bound from param by the command-level Get rather than
            // interpolated into the SQL text.
            var rules = Get($"WHERE Id=@Id", param);
            return rules?.FirstOrDefault();
        }

        /// <summary>
        /// Clears all the records of all the tables
        /// </summary>
        /// <returns>Returns TRUE if success, otherwise FALSE</returns>
        internal bool Clear()
        {
            // Any exception is swallowed and reported as false; the uncommitted transaction is
            // then disposed, which rolls it back.
            try
            {
                using (var cn = new SqliteConnection(mConnectionString))
                {
                    cn.Open();
                    using (var trx = cn.BeginTransaction())
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.Transaction = trx;
                        // Events are deleted first, then intervals, then rules, so children go
                        // before their parents. The three statements share one command text and
                        // one ExecuteNonQuery call.
                        cmd.CommandText = @"DELETE FROM SchemeValidationRuleIntervalEvent;";
                        cmd.CommandText += @"DELETE FROM SchemeValidationRuleInterval;";
                        cmd.CommandText += @"DELETE FROM SchemeValidationRule;";
                        cmd.ExecuteNonQuery();
                        trx.Commit();
                    }
                    cn.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Saves the given rules with their intervals and events
        /// </summary>
        /// <returns>Returns TRUE if success, otherwise FALSE</returns>
        public bool SaveRules(List<SchemeValidationRule> rules)
        {
            // Only inserts: a rule whose Id already exists hits the primary key, and the whole
            // call fails.
            try
            {
                using (var cn = new SqliteConnection(mConnectionString))
                {
                    cn.Open();
                    using (var trx = cn.BeginTransaction())
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.Transaction = trx;
                        // Every rule reuses the same command, which carries the transaction;
                        // Create clears the parameters before each insert.
                        foreach (var rule in rules)
                        {
                            Create(cmd, rule);
                        }
                        // Committed only after every rule and all its children are inserted. Any
                        // exception skips this and returns false, so no partial batch is kept.
                        trx.Commit();
                    }
                    cn.Close();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets all the schema validation rules
        /// </summary>
        /// <returns>Returns all the schema validation rules</returns>
        private List<SchemeValidationRule> Get(string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            var rules = new List<SchemeValidationRule>();
            // A null param becomes an empty dictionary before it is passed on.
            if (param == null)
            {
                param = new Dictionary<string, object>();
            }
            try
            {
                // Opens its own connection for each call. Any exception from opening, querying or
                // parsing a row becomes a null result, so callers must handle null as well as an
                // empty list.
                using (var cn = new SqliteConnection(mConnectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        rules = Get(cmd, where, param, overrideSql);
                    }
                    cn.Close();
                }
            }
            catch (Exception)
            {
                return null;
            }
            return rules;
        }

        /// <summary>
        /// Gets all the schema validation rules
        /// </summary>
        /// <returns>Returns all the schema validation rules</returns>
        private List<SchemeValidationRule> Get(SqliteCommand cmd, string where, Dictionary<string, object> param = null, string overrideSql = null)
        {
            var rules = new List<SchemeValidationRule>();
            // When overrideSql is given, it replaces the rule query entirely and where is ignored.
            // The override must still return Id, Name and Type columns for the row mapping below.
            if (string.IsNullOrWhiteSpace(overrideSql))
            {
                // The where text is inserted as raw SQL, so it must carry its own keyword. For
                // example, "WHERE Id=@Id" gives "SELECT DISTINCT svr.* FROM SchemeValidationRule
                // svr WHERE Id=@Id;", and an empty string selects every rule.
                cmd.CommandText = $"SELECT DISTINCT svr.* FROM SchemeValidationRule svr {where};";
            }
            else
            {
                cmd.CommandText = overrideSql;
            }
            // Drops parameters left over from an earlier use of the command before binding the new
            // ones.
            cmd.Parameters.Clear();
            if (param != null)
            {
                foreach (var p in param)
                {
                    cmd.Parameters.AddWithValue(p.Key, p.Value);
                }
            }

            // All rule rows are read and this reader is closed before the child queries below
            // reuse the same command.
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var rule = new SchemeValidationRule();
                    rule.Id = int.Parse(reader["Id"].ToString());
                    rule.Name = reader["Name"].ToString();
                    // Enum.Parse accepts the stored numeric text, so a stored "2" maps to the
                    // RuleType member whose value is 2.
                    rule.Type = (SchemeValidationRule.RuleType)Enum.Parse(typeof(SchemeValidationRule.RuleType), reader["Type"].ToString());
                    rules.Add(rule);
                }
            }

            foreach (var rule in rules)
            {
                rule.Intervals = new List<SchemeValidationRuleInterval>();
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT * FROM SchemeValidationRuleInterval interval WHERE SchemeValidationRuleId=@SchemeValidationRuleId";
                cmd.Parameters.AddWithValue("SchemeValidationRuleId", rule.Id);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var interval = new SchemeValidationRuleInterval();
                        interval.Id = int.Parse(reader["Id"].ToString());
                        interval.SchemeValidationRuleId = int.Parse(reader["SchemeValidationRuleId"].ToString());
                        interval.Value1 = reader["Value1"].ToString();
                        // Operators are stored as integers and cast straight to OperatorType.
                        interval.Operator1 = (SchemeValidationRuleInterval.OperatorType)int.Parse(reader["Operator1"].ToString());
                        interval.Value2 = reader["Value2"].ToString();
                        interval.Operator2 = (SchemeValidationRuleInterval.OperatorType)int.Parse(reader["Operator2"].ToString());
                        interval.StatusId = int.Parse(reader["StatusId"].ToString());
                        rule.Intervals.Add(interval);
                    }
                }

                foreach (var interval in rule.Intervals)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "SELECT * FROM SchemeValidationRuleIntervalEvent event WHERE IntervalId=@IntervalId";
                    cmd.Parameters.AddWithValue("IntervalId", interval.Id);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var intervalEvent = new SchemeValidationRuleIntervalEvent();
                            intervalEvent.Id = int.Parse(reader["Id"].ToString());
                            intervalEvent.IntervalId = int.Parse(reader["IntervalId"].ToString());
                            intervalEvent.Type = (SchemeValidationRuleIntervalEvent.EventType)int.Parse(reader["Type"].ToString());
                            intervalEvent.Alert = reader["Alert"].ToString();
                            // Only a stored 1 sets the flag; 0 or any other integer gives false.
                            intervalEvent.PictureMandatory = int.Parse(reader["PictureMandatory"].ToString()) == 1 ? true : false;
                            intervalEvent.CommentMandatory = int.Parse(reader["CommentMandatory"].ToString()) == 1 ? true : false;

                            // A NULL or blank column leaves TaskMenuItemIds as the model sets it.
                            // Otherwise "3,7" becomes the list [3, 7], and a non-numeric entry
                            // throws, which the outer Get turns into null.
                            if (reader["TaskMenuItemIds"] != DBNull.Value && !string.IsNullOrWhiteSpace(reader["TaskMenuItemIds"].ToString()))
                            {
                                intervalEvent.TaskMenuItemIds = reader["TaskMenuItemIds"].ToString().Split(',').Select(int.Parse).ToList();
                            }
                            // An interval holds a single Event, so when several event rows share
                            // an IntervalId, the last one read is kept.
                            interval.Event = intervalEvent;
                        }
                    }
                }
            }
            return rules;
        }

        /// <summary>
        /// Unlike Get, this has no try/catch, so database and parse errors reach the caller. It
        /// returns null when no row has the Id, and otherwise fills only Id and StatusId.
        /// </summary>
        internal SchemeValidationRuleInterval GetInterval(int intervalId)
        {
            SchemeValidationRuleInterval interval = null;
            using (var cn = new SqliteConnection(mConnectionString))
            {
                cn.Open();
                using (var cmd = cn.CreateCommand())
                {
                    cmd.Parameters.AddWithValue("Id", intervalId);
                    cmd.CommandText = "SELECT * FROM SchemeValidationRuleInterval WHERE Id=@Id";
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            interval = new SchemeValidationRuleInterval();
                            interval.Id = int.Parse(reader["Id"].ToString());
                            interval.StatusId = int.Parse(reader["StatusId"].ToString());
                        }
                    }
                }
            }
            return interval;
        }

        /// <summary>
        /// Expects a command whose connection and transaction the caller owns, as SaveRules
        /// provides. It writes the rule row, then each interval and its optional event, and returns
        /// the rule's Id unchanged.
        /// </summary>
        internal int Create(SqliteCommand cmd, SchemeValidationRule svr)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"INSERT INTO SchemeValidationRule(Id, Name, Type) VALUES(@Id, @Name, @Type);";
            cmd.Parameters.AddWithValue("Id", svr.Id);
            cmd.Parameters.AddWithValue("Name", svr.Name);
            cmd.Parameters.AddWithValue("Type", svr.Type);
            cmd.ExecuteNonQuery();

            // Each interval's own SchemeValidationRuleId is written, not svr.Id, so that property
            // is what links the interval row to a rule.
            foreach (var interval in svr.Intervals)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = "INSERT INTO SchemeValidationRuleInterval(Id, SchemeValidationRuleId, Value1, Operator1, Value2, Operator2, StatusId) VALUES(@Id, @SchemeValidationRuleId, @Value1, @Operator1, @Value2, @Operator2, @StatusId)";
                cmd.Parameters.AddWithValue("Id", interval.Id);
                cmd.Parameters.AddWithValue("SchemeValidationRuleId", interval.SchemeValidationRuleId);
                cmd.Parameters.AddWithValue("Value1", interval.Value1);
                // Operators are stored as their integer values, matching the int.Parse casts in
                // Get.
                cmd.Parameters.AddWithValue("Operator1", (int)interval.Operator1);
                cmd.Parameters.AddWithValue("Value2", interval.Value2);
                cmd.Parameters.AddWithValue("Operator2", (int)interval.Operator2);
                cmd.Parameters.AddWithValue("StatusId", interval.StatusId);
                cmd.ExecuteNonQuery();

                if (interval.Event != null)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "INSERT INTO SchemeValidationRuleIntervalEvent(Id, IntervalId, Alert, Type, TaskMenuItemIds, PictureMandatory, CommentMandatory) VALUES(@Id, @IntervalId, @Alert, @Type, @TaskMenuItemIds, @PictureMandatory, @CommentMandatory)";
                    cmd.Parameters.AddWithValue("Id", interval.Event.Id);
                    // IntervalId comes from the enclosing interval's Id rather than from the event
                    // object.
                    cmd.Parameters.AddWithValue("IntervalId", interval.Id);
                    cmd.Parameters.AddWithValue("Alert", interval.Event.Alert);
                    cmd.Parameters.AddWithValue("Type", (int)interval.Event.Type);
                    // The id list is stored comma-joined, so [3, 7] becomes "3,7", the form Get
                    // splits back apart.
                    cmd.Parameters.AddWithValue("TaskMenuItemIds", string.Join(",", interval.Event.TaskMenuItemIds));
                    // Booleans are stored as 1 or 0, which Get reads back by comparing with 1.
                    cmd.Parameters.AddWithValue("PictureMandatory", interval.Event.PictureMandatory ? 1 : 0);
                    cmd.Parameters.AddWithValue("CommentMandatory", interval.Event.CommentMandatory ? 1 : 0);
                    cmd.ExecuteNonQuery();
                }
            }

            return svr.Id;
        }
    }
}
