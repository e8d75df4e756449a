/*
 * Stores push messages as rows of one SQLite table, PushMessageData, in a database file whose path
 * comes from Constants. Prepare creates the file and the table and must run before the other
 * methods. Each method opens its own short-lived connection, so the file path is the only shared
 * state. Writes run inside a transaction that is committed only after every statement succeeds.
 * Insert adds rows, Update, MarkAllAsRead and DeleteOld change or remove them, and the two Get
 * overloads and their wrappers map rows back into PushMessageData objects.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Threading.Tasks;

namespace AppLibrary.Database
{
    /// <summary>
    /// The class has only static members and no fields, so each call rebuilds the path and the
    /// connection string from Constants.
    /// </summary>
    public class PushMessageDatabaseManager
    {
        /// <summary>
        /// Save database location
        /// </summary>
        static string mDBFilePath
        {
            get
            {
                // This getter runs again on every use, so the path reflects whatever Constants
                // return at the moment of each call.
                return Path.Combine(Constants.DBPath, Constants.CustomerDBName);
            }
        }

        /// <summary>
        /// Lite connection
        /// </summary>
        static string mConnectionString
        {
            get
            {
                return "Data Source=" + mDBFilePath + ";Version=3";
            }
        }

        /// <summary>
        /// Create database and tables
        /// </summary>
        internal static void Prepare()
        {
            // If db file does not exist, create it
            if (!File.Exists(mDBFilePath))
            {
                // CreateFile writes an empty database file. The table itself is created below, and
                // its IF NOT EXISTS clause makes repeated calls to Prepare harmless on an existing
                // file. Prepare has no try/catch, so failures here reach the caller.
                SqliteConnection.CreateFile(mDBFilePath);
            }

            // Create connection
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();

                // Create transaction
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    // Enums and Sticky are stored as integers, and Date and the argument lists as
                    // text. SQLite fills Timestamp with the current UTC time at insert, and no
                    // method here writes it afterwards. That makes it the key for "newest first"
                    // in both Get paths and the age check in DeleteOld.
                    using (SqliteCommand command = conn.CreateCommand())
                    {
                        // Transaction
                        command.Transaction = transaction;

                        // Query
                        command.CommandText = @"CREATE TABLE IF NOT EXISTS PushMessageData
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        Identifier TEXT,
                                        Date TEXT,
                                        MessageType INTEGER, 
                                        Title TEXT, 
                                        Message TEXT,
                                        TitleArgs TEXT,
                                        MessageArgs TEXT,
                                        LinkedId INTEGER,
                                        LinkedGuid TEXT,
                                        Data TEXT,
                                        DisplayMode INTEGER,
                                        Sticky INTEGER,
                                        AndroidNotificationId INTEGER,
                                        Timestamp TIMESTAMP DEFAULT CURRENT_TIMESTAMP
                                    );";
                    
                        // Run query
                        command.ExecuteNonQuery();

                        // Commit transaction
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Get amount
        /// </summary>
        internal static async Task<int> Count(bool onlyUnread = false)
        {
            // Nr of messages
            int count = 0;
            // Any failure is swallowed and count stays 0, including a missing table before Prepare
            // has run. A caller cannot tell an error from an empty table.
            try
            {
                // Create connection
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();

                    // Command
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        if (onlyUnread)
                        {
                            // "Unread" here means any DisplayMode other than 0. MarkAllAsRead and
                            // DeleteOld use the same value 0 for rows that are no longer shown.
                            cmd.CommandText = "SELECT count(id) FROM PushMessageData WHERE DisplayMode != 0;";
                        }
                        else
                        {
                            cmd.CommandText = $"SELECT count(id) FROM PushMessageData;";
                        }

                        // Number of records
                        object countObj = await cmd.ExecuteScalarAsync();
                        // count() always returns exactly one row, so the scalar is present.
                        // Parsing its text works whatever numeric type the provider hands back.
                        int.TryParse(countObj.ToString(), out count);
                    }
                }
            }
            catch
            {
            }
            return count;
        }

        /// <summary>
        /// Update read flag
        /// </summary>
        internal static async Task MarkAllAsRead()
        {
            // Exceptions are swallowed, so a failed update leaves all rows unchanged and the
            // caller still sees the task complete normally.
            try
            {
                // Create connection
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    // The single UPDATE with no WHERE clause touches every row. It runs in a
                    // transaction that is committed only after it succeeds.
                    await conn.OpenAsync();

                    // Create transaction
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        // Create command
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            // Query
                            cmd.CommandText = "UPDATE PushMessageData SET DisplayMode = 0;";

                            // Run query
                            await cmd.ExecuteNonQueryAsync();

                            // Commit transaction
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Insert data into database
        /// </summary>
        internal static async Task Insert(PushMessageData data)
        {
            // Exceptions are swallowed here as in the other writers, so a failed insert adds no
            // row and reports nothing to the caller.
            try
            {
                // Create connection
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();

                    // Create transaction
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        // Create command
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            // Id is left out so SQLite assigns the next rowid. Timestamp is left
                            // out so its CURRENT_TIMESTAMP default records the insert time.
                            cmd.CommandText = @"INSERT INTO PushMessageData (Identifier, Date, MessageType, Title, Message, TitleArgs, MessageArgs, LinkedId, LinkedGuid, Data, DisplayMode, Sticky, AndroidNotificationId) VALUES (@Identifier, @Date, @MessageType, @Title, @Message, @TitleArgs, @MessageArgs, @LinkedId, @LinkedGuid, @Data, @DisplayMode, @Sticky, @AndroidNotificationId);";

                            // Add parameters.
                            cmd.Parameters.AddWithValue("Identifier", data.Identifier);
                            // Format "s" writes the sortable pattern yyyy-MM-ddTHH:mm:ss with no
                            // offset and no fractional seconds, so both are lost. Get reads the
                            // text back with DateTime.TryParse.
                            cmd.Parameters.AddWithValue("Date", data.Date.ToString("s"));
                            cmd.Parameters.AddWithValue("MessageType", (int)data.MessageType);
                            cmd.Parameters.AddWithValue("Title", data.Title);
                            cmd.Parameters.AddWithValue("Message", data.Message);
                            // Argument lists are stored comma-joined, so {"3","x"} becomes "3,x"
                            // and a null array becomes "". Get splits on commas, so an element
                            // that contains a comma comes back as several elements. An empty or
                            // null array comes back as one empty string.
                            cmd.Parameters.AddWithValue("TitleArgs", string.Join(",", data.TitleArgs ?? new string[] { }));
                            cmd.Parameters.AddWithValue("MessageArgs", string.Join(",", data.MessageArgs ?? new string[] { }));
                            cmd.Parameters.AddWithValue("LinkedId", data.LinkedId);
                            cmd.Parameters.AddWithValue("LinkedGuid", data.LinkedGuid);
                            // A null Data is stored as an empty string. Get turns both an empty
                            // string and NULL into "" through ToString.
                            cmd.Parameters.AddWithValue("Data", data.Data ?? "");
                            cmd.Parameters.AddWithValue("DisplayMode", (int)data.DisplayMode);
                            // Sticky is stored as 1 or 0, and Get treats only the text "1" as
                            // true.
                            cmd.Parameters.AddWithValue("Sticky", (data.Sticky ? 1 : 0));
                            cmd.Parameters.AddWithValue("AndroidNotificationId", data.AndroidNotificationId);

                            // Run query
                            await cmd.ExecuteNonQueryAsync();

                            // Commit transaction
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Get PushMessageData from DB
        /// </summary>
        /// <returns>First matching PushMessage, or null</returns>
        internal static async Task<PushMessageData> Get(Dictionary<string, object> param, string whereString)
        {
            // This stays null when no row matches or when any step fails, because the catch below
            // discards the exception.
            PushMessageData pushMessage = null;
            try
            {
                // Create connection
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();

                    // Create command
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // whereString is appended verbatim after the table name. Callers pass the
                        // whole tail of the query, such as "WHERE Identifier = @Identifier ORDER
                        // BY Timestamp DESC LIMIT 1", and its placeholders must match the keys in
                        // param.
                        cmd.CommandText = "SELECT * FROM PushMessageData " + whereString;
                        foreach (var data in param)
                        {
                            // Each dictionary key is bound as a parameter name without the @
                            // prefix, the same way Insert and Update name their parameters.
                            cmd.Parameters.AddWithValue(data.Key, data.Value);
                        }

                        // Reader
                        using (DbDataReader reader = await cmd.ExecuteReaderAsync())
                        {
                            // Only the first row is read. The ORDER BY and LIMIT in whereString
                            // decide which row that is.
                            bool isRecords = await reader.ReadAsync();
                            if (isRecords)
                            {
                                pushMessage = new PushMessageData();
                                int intId = 0,
                                    intMessageType = 0,
                                    intIntLinkedId = 0,
                                    intIntDisplayMode = 0,
                                    intIntAndroidNotificationId = 0;

                                // Columns are read as text and then parsed. A NULL, which ToString
                                // turns into an empty string, or a non-numeric value falls back to
                                // 0 instead of throwing. For example, a NULL LinkedId gives
                                // LinkedId 0.
                                int.TryParse(reader["Id"].ToString(), out intId);
                                pushMessage.Id = intId;

                                int.TryParse(reader["MessageType"].ToString(), out intMessageType);
                                // The integer is cast straight to the enum without a range check.
                                // A stored number that PushMessageType does not define survives as
                                // that raw value.
                                pushMessage.MessageType = (PushMessageType)intMessageType;

                                int.TryParse(reader["LinkedId"].ToString(), out intIntLinkedId);
                                pushMessage.LinkedId = intIntLinkedId;

                                int.TryParse(reader["DisplayMode"].ToString(), out intIntDisplayMode);
                                pushMessage.DisplayMode = (DisplayMode)intIntDisplayMode;

                                int.TryParse(reader["AndroidNotificationId"].ToString(), out intIntAndroidNotificationId);
                                pushMessage.AndroidNotificationId = intIntAndroidNotificationId;

                                // Store row in PushMessageData object
                                DateTime.TryParse(reader["Date"].ToString(), out pushMessage.Date);
                                // The Date parse just above leaves Date at DateTime.MinValue when
                                // the text cannot be parsed. The string columns read here become
                                // empty strings when they are NULL.
                                pushMessage.Identifier = reader["Identifier"].ToString();
                                pushMessage.LinkedGuid = reader["LinkedGuid"].ToString();
                                pushMessage.Title = reader["Title"].ToString();
                                pushMessage.Message = reader["Message"].ToString();
                                pushMessage.TitleArgs = reader["TitleArgs"].ToString().Split(',');
                                pushMessage.MessageArgs = reader["MessageArgs"].ToString().Split(',');
                                pushMessage.Data = reader["Data"].ToString();
                                pushMessage.Sticky = reader["Sticky"].ToString().Equals("1");
                                string timestamp = reader["Timestamp"].ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return pushMessage;
        }

        /// <summary>
        /// Get PushMessageData from DB
        /// </summary>
        /// <returns>Newest PushMessage with the given display mode, or null</returns>
        internal static async Task<PushMessageData> GetFirstWithMode(DisplayMode mode)
        {
            // Returns the most recently inserted row with this mode, ordered by Timestamp.
            // Timestamp has one-second resolution, so among rows inserted in the same second the
            // winner is not fixed.
            var parameters = new Dictionary<string, object>();
            parameters.Add("DisplayMode", (int)mode);
            var result = await PushMessageDatabaseManager.Get(parameters, "WHERE DisplayMode = @DisplayMode ORDER BY Timestamp DESC LIMIT 1");

            return result;
        }

        /// <summary>
        /// Get PushMessageData from DB
        /// </summary>
        /// <returns>Newest PushMessage with the given identifier, or null</returns>
        internal static async Task<PushMessageData> GetFromIdentifier(string identifier)
        {
            // Identifier is not declared unique, so several rows can share it. This returns the
            // newest of them, while Update rewrites all of them.
            var parameters = new Dictionary<string, object>();
            parameters.Add("Identifier", identifier);
            var result = await PushMessageDatabaseManager.Get(parameters, "WHERE Identifier = @Identifier ORDER BY Timestamp DESC LIMIT 1");

            return result;
        }

        /// <summary>
        /// Get PushMessageData from DB
        /// </summary>
        /// <returns>List of PushMessage</returns>
        internal static async Task<List<PushMessageData>> Get(int amount = -1, int offset = -1)
        {
            // List of pushMessages
            var pushMessages = new List<PushMessageData>();

            // Create connection
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                // Unlike the other readers, this method has no try/catch. A missing file or table,
                // or a failed read, throws to the caller.
                await conn.OpenAsync();

                // Create command
                using (SqliteCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT * FROM PushMessageData ORDER BY Timestamp DESC";
                    // An amount of -1 means all rows. Otherwise both numbers go into the SQL text.
                    // For example, amount 20 and offset 40 append " LIMIT 20 OFFSET 40;", which
                    // returns rows 41 to 60 in newest-first order.
                    if (amount != -1)
                    {
                        cmd.CommandText += $" LIMIT {amount} OFFSET {offset};";
                    }
                    else
                    {
                        cmd.CommandText += $";";
                    }

                    // Reader
                    using (DbDataReader reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            // Each row is mapped exactly as in the single-row Get. A change to the
                            // columns has to be made in both mappings and in Insert and Update.
                            PushMessageData pushMessage = new PushMessageData();

                            int intId = 0,
                            intMessageType = 0,
                            intIntLinkedId = 0,
                            intIntDisplayMode = 0,
                            intIntAndroidNotificationId = 0;

                            int.TryParse(reader["Id"].ToString(), out intId);
                            pushMessage.Id = intId;

                            int.TryParse(reader["MessageType"].ToString(), out intMessageType);
                            pushMessage.MessageType = (PushMessageType)intMessageType;

                            int.TryParse(reader["LinkedId"].ToString(), out intIntLinkedId);
                            pushMessage.LinkedId = intIntLinkedId;

                            int.TryParse(reader["DisplayMode"].ToString(), out intIntDisplayMode);
                            pushMessage.DisplayMode = (DisplayMode)intIntDisplayMode;

                            int.TryParse(reader["AndroidNotificationId"].ToString(), out intIntAndroidNotificationId);
                            pushMessage.AndroidNotificationId = intIntAndroidNotificationId;

                            // Store row in PushMessageData object
                            DateTime.TryParse(reader["Date"].ToString(), out pushMessage.Date);
                            pushMessage.Identifier = reader["Identifier"].ToString();
                            pushMessage.LinkedGuid = reader["LinkedGuid"].ToString();
                            pushMessage.Title = reader["Title"].ToString();
                            pushMessage.Message = reader["Message"].ToString();
                            pushMessage.TitleArgs = reader["TitleArgs"].ToString().Split(',');
                            pushMessage.MessageArgs = reader["MessageArgs"].ToString().Split(',');
                            pushMessage.Data = reader["Data"].ToString();
                            pushMessage.Sticky = reader["Sticky"].ToString().Equals("1");
                            string timestamp = reader["Timestamp"].ToString();

                            // Add pushMessage to pushMessages list
                            pushMessages.Add(pushMessage);
                        }
                    }
                }
            }

            return pushMessages;
        }

        /// <summary>
        /// Set Read Flag to true for all push messages with the provided linked id
        /// </summary>
        private static async Task UpdateReadFlagForTaskNotifications(SqliteCommand cmd, int id)
        {
            // Query
            cmd.CommandText = "UPDATE PushMessageData SET DisplayMode=@DisplayMode WHERE LinkedId=@LinkedId;";

            // Add parameters.
            cmd.Parameters.Clear();
            // The Clear above removes the parameters Update left on this same command. The command
            // keeps Update's transaction, so this statement commits or rolls back together with
            // Update.
            cmd.Parameters.AddWithValue("LinkedId", id);
            // Every row with this LinkedId gets DisplayMode.None, including the row Update has
            // just written. A LinkedId of 0 matches every row stored with 0.
            cmd.Parameters.AddWithValue("DisplayMode", (int)DisplayMode.None);

            // Run query
            await cmd.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Update push message
        /// </summary>
        internal static async Task Update(PushMessageData data)
        {
            // Exceptions are swallowed. Both statements share one transaction, so a failure
            // commits neither change.
            try
            {
                // Create connection
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();

                    // Create transaction
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        // Create command
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            // Query
                            cmd.CommandText = @"UPDATE PushMessageData SET Date=@Date, MessageType=@MessageType, Title=@Title, Message=@Message, TitleArgs=@TitleArgs, MessageArgs=@MessageArgs, LinkedId=@LinkedId, LinkedGuid=@LinkedGuid, Data=@Data, DisplayMode=@DisplayMode, Sticky=@Sticky, AndroidNotificationId=@AndroidNotificationId WHERE Identifier=@Identifier;";

                            // Add parameters.
                            cmd.Parameters.AddWithValue("Identifier", data.Identifier);
                            // Rows are matched by Identifier, not Id, so every row sharing the
                            // Identifier receives these values. Identifier itself cannot be
                            // changed through this method. Timestamp is left untouched, so the row
                            // keeps its place in newest-first order.
                            cmd.Parameters.AddWithValue("Date", data.Date.ToString("s"));
                            cmd.Parameters.AddWithValue("MessageType", (int)data.MessageType);
                            cmd.Parameters.AddWithValue("Title", data.Title);
                            cmd.Parameters.AddWithValue("Message", data.Message);
                            cmd.Parameters.AddWithValue("TitleArgs", string.Join(",", data.TitleArgs ?? new string[] { }));
                            cmd.Parameters.AddWithValue("MessageArgs", string.Join(",", data.MessageArgs ?? new string[] { }));
                            cmd.Parameters.AddWithValue("LinkedId", data.LinkedId);
                            cmd.Parameters.AddWithValue("LinkedGuid", data.LinkedGuid);
                            cmd.Parameters.AddWithValue("Data", data.Data);
                            cmd.Parameters.AddWithValue("DisplayMode", (int)data.DisplayMode);
                            cmd.Parameters.AddWithValue("Sticky", (data.Sticky ? 1 : 0));
                            cmd.Parameters.AddWithValue("AndroidNotificationId", data.AndroidNotificationId);

                            // Run query
                            await cmd.ExecuteNonQueryAsync();

                            // The change spreads to linked rows only when a Task message is set to
                            // DisplayMode.None. Any other update touches only the rows with this
                            // Identifier.
                            if (data.MessageType == PushMessageType.Task && data.DisplayMode == DisplayMode.None)
                            {
                                await UpdateReadFlagForTaskNotifications(cmd, data.LinkedId);
                            }
                            
                            // Commit transaction
                            transaction.Commit();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Delete all old records from database
        /// </summary>
        internal static async Task DeleteOld()
        {
            // Exceptions are swallowed, so a failed cleanup leaves every row in place and reports
            // nothing.
            try
            {
                // Create connection
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();

                    // Create transaction
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        // Create command
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            // Deletes rows with DisplayMode 0 whose insert Timestamp is at least
                            // 30 days old. Both sides are SQLite UTC text in the same YYYY-MM-DD
                            // HH:MM:SS form, so the <= text comparison orders them by time. Rows
                            // with any other DisplayMode are kept however old they are, and the
                            // Date column plays no part.
                            cmd.CommandText = "DELETE FROM PushMessageData WHERE DisplayMode=0 AND (Timestamp <= datetime('now','-30 days'));";

                            // Run query
                            await cmd.ExecuteNonQueryAsync();

                            // Commit transaction
                            transaction.Commit();
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
