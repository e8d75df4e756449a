/*
 * Keeps a local SQLite table of extra module types, each keyed by its type id and holding a
 * headline, and supports saving, listing and clearing that table. The instance comes only from
 * Current, whose getter also resets the static file path and connection string from Constants
 * before returning. Prepare creates the file and the table if they are missing. The other three
 * methods each open their own connection and report any failure as a Result with Success false and
 * the exception text.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using AppLibrary.Model;


namespace AppLibrary.Database
{
    public class ExtraModuleManager
    {
        /// <summary>
        /// Created on the first read of Current and reused on every later read.
        /// </summary>
        private static ExtraModuleManager cCurrentInstance;
        public static ExtraModuleManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new ExtraModuleManager();
                }
                // Recomputed on every read, so the path reflects Constants at the time of access.
                // Because the constructor is private, this has always run before any instance
                // method.
                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";

                return cCurrentInstance;
            }
        }

        static string mDBFilePath = string.Empty;
        static string mConnectionString = string.Empty;

        /// <summary>
        /// Private, so Current is the only way to get an instance.
        /// </summary>
        private ExtraModuleManager()
        {
        }

        /// <summary>
        /// Creates the file if it is missing, then the table. Running it again leaves an existing
        /// table and its rows unchanged because of IF NOT EXISTS.
        /// </summary>
        internal void Prepare()
        {
            if (!System.IO.File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }
            using (var database = new SqliteConnection(mConnectionString))
            {
                database.Open();
                using (var transaction = database.BeginTransaction())
                {
                    var command = database.CreateCommand();
                    command.Transaction = transaction;

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS ExtraModule
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        Headline TEXT
                                    );";
                    command.ExecuteNonQuery();

                    transaction.Commit();
                }
                database.Close();
            }
        }

        /// <summary>
        /// Upserts each module and uses TypeId as the row Id, so saving a type id that already
        /// exists replaces its headline. All rows are committed together, or, if an exception
        /// occurs, none are.
        /// </summary>
        internal Result ExtraModuleTypeSave(List<ExtraModule> types)
        {
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            foreach (ExtraModule m in types)
                            {
                                cmd.CommandText = "insert or replace INTO ExtraModule (Id,Headline) VALUES(@Id,@Headline)";
                                cmd.Parameters.Add("Id", DbType.Int32).Value = m.TypeId;
                                cmd.Parameters.Add("Headline", DbType.String).Value = m.Headline;
                                cmd.ExecuteNonQuery();
                                // Cleared after each row so that the next item adds fresh
                                // parameters rather than duplicate names.
                                cmd.Parameters.Clear();
                            }
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Reads every row back into an ExtraModule, mapping the Id column to TypeId. An empty
        /// table gives Success true with an empty list in Data.
        /// </summary>
        internal Result ExtraModuleTypeGet()
        {
            try
            {
                var types = new List<ExtraModule>();
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "Select * from ExtraModule;";
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var m = new ExtraModule();
                                // Id is read as text and parsed, so a non-numeric value throws and
                                // is reported through the catch below.
                                m.TypeId = int.Parse(reader["Id"].ToString());
                                m.Headline = reader["Headline"].ToString();
                                types.Add(m);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true, Data = types };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Removes all rows in one transaction but keeps the table, so it can be saved to again
        /// without calling Prepare.
        /// </summary>
        internal Result ExtraModuleTypeClear()
        {
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            cmd.CommandText = "delete from ExtraModule;";
                            cmd.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

    }
}
