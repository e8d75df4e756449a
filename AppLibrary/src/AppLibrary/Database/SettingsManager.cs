/*
 * Persists app settings and autocomplete suggestions in a local SQLite file through a single
 * shared instance. Reading Current sets the static database path and connection string, so every
 * instance method runs against them; Prepare then creates the file and both tables if absent. Each
 * operation opens its own short-lived connection and disposes it before returning, so no
 * connection is shared between calls. Settings are stored as text key/value rows and converted
 * back to the requested type on read, while autocomplete values are grouped by an
 * AutoCompletionTypes column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading.Tasks;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    using Task = System.Threading.Tasks.Task;
    public class SettingsManager
    {
        /// <summary>
        /// The private constructor means this getter is the only way to reach an instance, so the
        /// static path fields below are always assigned before any instance method uses them.
        /// </summary>
        public static SettingsManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new SettingsManager();
                }

                // Recomputed on every access, not just the first, so the path follows the current
                // values of Constants.DBPath and Constants.CustomerDBName each time Current is
                // read.
                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                _connectionString = "Data Source=" + mDBFilePath + ";Version=3";

                return cCurrentInstance;
            }
        }

        private SettingsManager()
        {
        }

        static SettingsManager cCurrentInstance;

        static string mDBFilePath = string.Empty;
        static string _connectionString = string.Empty;

        /// <summary>
        /// Must run before the other methods, since they query Settings and AutoCompleteValues
        /// without creating them; it is safe to call repeatedly because both statements use IF NOT
        /// EXISTS.
        /// </summary>
        internal void Prepare()
        {
            // Only creates an empty file when none exists, so existing data is never overwritten
            // here.
            if (!File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    var cmd = conn.CreateCommand();
                    cmd.Transaction = trans;
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS Settings 
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        Key TEXT,
                                        Value TEXT
                                    )";
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }

                // Each table is created in its own transaction, so the Settings table stays
                // committed even if this second statement throws.
                using (var trans = conn.BeginTransaction())
                {
                    var cmd = conn.CreateCommand();
                    cmd.Transaction = trans;
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS AutoCompleteValues
                                    (
                                        Id INTEGER PRIMARY KEY,
                                        Types INTEGER DEFAULT 0,
                                        Value TEXT
                                    )";
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Asynchronous twin of CreateAutoCompletionValueForType with the same delete-then-insert
        /// behaviour.
        /// </summary>
        public async Task CreateAutoCompletionValueForTypeAsync(AutoCompletionTypes types, string value)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.OpenAsync();

                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        // Deleting any matching row before inserting keeps each (Types, Value)
                        // pair stored at most once, and the re-added row receives a fresh Id. Both
                        // statements run in one command and share the two parameters, inside one
                        // transaction so the delete is not committed alone.
                        cmd.CommandText = @"DELETE FROM AutoCompleteValues WHERE Types = @Types AND Value = @Value;";
                        cmd.CommandText += @"INSERT INTO AutoCompleteValues (Types, Value) VALUES (@Types, @Value);";

                        cmd.Parameters.AddWithValue("Types", types);
                        cmd.Parameters.AddWithValue("Value", value);
                        
                        await cmd.ExecuteNonQueryAsync();
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Blocking version of CreateAutoCompletionValueForTypeAsync; calling it twice with the
        /// same type and value still leaves one row.
        /// </summary>
        public void CreateAutoCompletionValueForType(AutoCompletionTypes types, string value)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        cmd.CommandText = @"DELETE FROM AutoCompleteValues WHERE Types = @Types AND Value = @Value;";
                        cmd.CommandText += @"INSERT INTO AutoCompleteValues (Types, Value) VALUES (@Types, @Value);";

                        cmd.Parameters.AddWithValue("Types", types);
                        cmd.Parameters.AddWithValue("Value", value);

                        cmd.ExecuteNonQuery();
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Collects every stored value for one autocomplete type into an array; an unknown type
        /// yields an empty array. With no ORDER BY the order is whatever SQLite returns.
        /// </summary>
        public string[] GetAutoCompletionValuesForType(AutoCompletionTypes types)
        {
            var values = new List<string>();
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT Value FROM AutoCompleteValues WHERE Types = @Types";
                    cmd.Parameters.AddWithValue("Types", types);

                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL Value column becomes an empty string here, because
                            // DBNull.ToString returns String.Empty.
                            values.Add(reader["Value"].ToString());
                        }
                    }
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Asynchronous twin of GetAutoCompletionValuesForType returning the same array.
        /// </summary>
        public async Task<string[]> GetAutoCompletionValuesForTypeAsync(AutoCompletionTypes types)
        {
            var values = new List<string>();
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.OpenAsync();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT Value FROM AutoCompleteValues WHERE Types = @Types";
                    cmd.Parameters.AddWithValue("Types", types);

                    using (DbDataReader reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            values.Add(reader["Value"].ToString());
                        }
                    }
                }
            }

            return values.ToArray();
        }

        /// <summary>
        /// Upserts each entry by checking it against one snapshot of the table, calling Update for
        /// keys already present and Create for new ones. Failures inside Create or Update only
        /// print and return false, so this method reports nothing back.
        /// </summary>
        internal void Save(Dictionary<string, string> settings)
        {
            // The snapshot is taken once before the loop; the input dictionary has unique keys, so
            // no key is created twice here.
            var currentSettings = Get();

            foreach (var setting in settings)
            {
                if (currentSettings.ContainsKey(setting.Key))
                {
                    Update(setting.Key, setting.Value);
                }
                else
                {
                    Create(setting.Key, setting.Value);
                }
            }
        }

        /// <summary>
        /// Single-key form of the dictionary overload, still reading the whole Settings table to
        /// decide between Update and Create.
        /// </summary>
        internal void Save(string key, string value)
        {
            var currentSettings = Get();

            if (currentSettings.ContainsKey(key))
            {
                Update(key, value);
            }
            else
            {
                Create(key, value);
            }
        }

        /// <summary>
        /// Writes one key/value row in its own transaction. Any exception is printed to the console
        /// and turned into false instead of propagating.
        /// </summary>
        internal bool Create(string key, string value)
        {
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();

                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;

                            cmd.CommandText = @"insert or replace INTO Settings 
                                                (Key, Value) 
                                                VALUES 
                                                (@Key, @Value)";
                            cmd.Parameters.Add(new SqliteParameter("Key", DbType.String) { Value = key });
                            cmd.Parameters.Add(new SqliteParameter("Value", DbType.String) { Value = value });

                            cmd.ExecuteNonQuery();
                            trans.Commit();

                            cmd.Parameters.Clear();
                        }
                    }

                    conn.Close();

                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sets Value on every row whose Key matches. Matching zero rows is not an error and still
        /// returns true; only an exception yields false.
        /// </summary>
        internal bool Update(string key, string value)
        {
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();

                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;

                            cmd.CommandText = @"UPDATE Settings SET Value=@Value WHERE Key=@Key;";
                            cmd.Parameters.Add(new SqliteParameter("Key", DbType.String) { Value = key });
                            cmd.Parameters.Add(new SqliteParameter("Value", DbType.String) { Value = value });

                            cmd.ExecuteNonQuery();
                            trans.Commit();

                            cmd.Parameters.Clear();
                        }
                    }

                    conn.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Replaces a setting by deleting every row with the key and inserting one new row, storing
        /// value.ToString(), so value must not be null. Unlike Create and Update there is no
        /// explicit transaction and exceptions propagate to the awaiting caller.
        /// </summary>
        internal async Task SaveValue(string key, object value)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.OpenAsync();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"DELETE FROM Settings WHERE Key = @Key;";
                    cmd.CommandText += @"INSERT INTO Settings (Key, Value) VALUES (@Key, @Value);";
                    
                    cmd.Parameters.AddWithValue("Key", key);
                    cmd.Parameters.AddWithValue("Value", value.ToString());

                    await cmd.ExecuteNonQueryAsync();
                }
            }
        }

        /// <summary>
        /// Reads one setting and converts its text to T, returning default(T) when the key is
        /// missing or conversion fails. For example "42" as int gives 42, while "abc" as int throws
        /// a FormatException that is caught, giving 0.
        /// </summary>
        internal T GetValueForKeySynchronously<T>(string key)
        {
            bool found = false;
            // Starts as an empty string so a missing key and a stored empty value look the same to
            // the checks below.
            var value = (object)"";

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT Key, Value FROM Settings WHERE Key = @Key;";
                    cmd.Parameters.AddWithValue("Key", key);

                    using (SqliteDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            found = true;
                            value = reader["Value"].ToString();
                        }
                    }
                }
            }

            if (found && value != (object)default(T))
            {
                try
                {
                    // An empty stored value requested as bool returns default(T), which is false,
                    // without calling Convert.ChangeType.
                    if (typeof(T) == typeof(bool) && value.Equals(""))
                    {
                        var returnValue = default(T);
                        return (returnValue == null) ? default(T) : returnValue;
                    }

                    // Convert.ChangeType parses the stored text, e.g. "True" to bool true or "3.5"
                    // to double 3.5, the latter using the current culture's number format.
                    return (T)Convert.ChangeType(value, typeof(T));
                }
                catch (Exception)
                {
                }
            }

            return default(T);
        }

        /// <summary>
        /// Asynchronous counterpart of GetValueForKeySynchronously with the same default(T)
        /// fallbacks.
        /// </summary>
        internal async Task<T> GetValueForKey<T>(string key)
        {
            bool found = false;
            var value = (object)"";
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.OpenAsync();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = @"SELECT Key, Value FROM Settings WHERE Key = @Key;";
                    cmd.Parameters.AddWithValue("Key", key);

                    using (DbDataReader reader = await cmd.ExecuteReaderAsync())
                    {
                        if (await reader.ReadAsync())
                        {
                            found = true;
                            value = reader["Value"].ToString();
                        }
                    }
                }
            }

            // Because value starts as "", this one check returns default(T) both for a missing key
            // and for a row whose Value is empty or NULL.
            if (value.Equals(""))
            {
                return default(T);
            }

            if (found)
            {
                // Extends the bool shortcut to whitespace-only text, so " " returns false rather
                // than reaching the conversion.
                if (typeof(T) == typeof(bool) && string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return default(T);
                }

                try
                {
                    return (T)Convert.ChangeType(value, typeof(T));
                }
                catch (Exception)
                {
                }
            }

            return default(T);
        }

        /// <summary>
        /// Loads the whole Settings table into a dictionary keyed by Key. Any exception is
        /// swallowed, so callers get whatever rows were read before it, or an empty dictionary if
        /// the open or query failed.
        /// </summary>
        internal Dictionary<string, string> Get()
        {
            var settings = new Dictionary<string, string>();

            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"SELECT Key, Value FROM Settings;";

                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Dictionary.Add throws on a repeated key; the empty catch then
                                // ends the read, leaving only the rows added before the duplicate.
                                settings.Add(reader["Key"].ToString(), reader["Value"].ToString());
                            }

                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch
            {

            }

            return settings;
        }
    }
}
