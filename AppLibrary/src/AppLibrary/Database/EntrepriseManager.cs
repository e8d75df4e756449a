/*
 * Stores company records and links between projects and companies in a local SQLite file, and
 * reads them back. Callers get the single instance only through Current, whose getter also
 * rebuilds the static file path and connection string from Constants, so these values are set
 * before any instance method runs. Prepare creates the file and both tables when they are missing,
 * and it has to run before the other methods use them. Each method opens its own connection, and
 * writes run inside a transaction so that a batch is committed as a whole. Several methods catch
 * errors and return them in a Result instead of throwing.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using AppLibrary.Model;

namespace AppLibrary.Database
{
    public class EntrepriseManager
    {
        /// <summary>
        /// Created on the first read of Current and reused on every later read.
        /// </summary>
        private static EntrepriseManager cCurrentInstance;
        public static EntrepriseManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new EntrepriseManager();
                }
                // This runs on every read, not only the first, so the path always reflects the
                // Constants values at the time of access. The constructor is private, so this
                // getter has always run before any instance method, and these fields are set by
                // then.
                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                _connectionString = "Data Source=" + mDBFilePath + ";Version=3";

                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Shared by all instance methods, and empty until Current is read for the first time.
        /// </summary>
        static string mDBFilePath = string.Empty;
        static string _connectionString = string.Empty;

        /// <summary>
        /// Private, so Current is the only way to get an instance.
        /// </summary>
        private EntrepriseManager()
        {
        }

       

        /// <summary>
        /// Creates the SQLite file if it is missing, then creates both tables with IF NOT EXISTS.
        /// Calling it again on an existing database leaves the tables and their rows unchanged.
        /// </summary>
        internal void Prepare()
        {
            if (!System.IO.File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }
            using (var database = new SqliteConnection(_connectionString))
            {
                database.Open();
                // Both CREATE statements run in one transaction, so they are committed together.
                using (var transaction = database.BeginTransaction())
                {
                    var command = database.CreateCommand();
                    command.Transaction = transaction;

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS entreprise
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        Name Text,
                                        Me INTEGER
                                    );";
                    command.ExecuteNonQuery();

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS EntrepriseProjectException
                                    ( 
                                        ProjectId INTEGER,
                                        EntrepriseId INTEGER
                                    );";
                    command.ExecuteNonQuery();

                    transaction.Commit();
                }
                database.Close();
            }
        }

        /// <summary>
        /// Writes all links in one transaction through a single shared command. Any failure is
        /// rethrown to the caller, and the transaction is disposed without a commit, so it rolls
        /// back and no part of the batch is kept. An empty list commits an empty transaction.
        /// </summary>
        internal void SaveExceptions(List<EntrepriseProjectException> exceptions)
        {
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            foreach (var item in exceptions)
                            {
                                SaveException(cmd, item);
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Reuses the caller's command and transaction. The parameters are cleared first so that
        /// values from the previous item are not carried over.
        /// </summary>
        private void SaveException(SqliteCommand cmd, EntrepriseProjectException exception)
        {
            cmd.CommandText = "INSERT OR REPLACE INTO EntrepriseProjectException (ProjectId, EntrepriseId) VALUES (@ProjectId, @EntrepriseId);";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("ProjectId", exception.ProjectId);
            cmd.Parameters.AddWithValue("EntrepriseId", exception.EntrepriseId);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Returns every stored link whose ProjectId equals masterProjectId. The ProjectId on each
        /// result comes from the argument, not from the row. Errors are printed to the console and
        /// swallowed, so the caller gets the rows read before the failure, which may be none.
        /// </summary>
        internal List<EntrepriseProjectException> GetEntrepriseProjectExceptions(int masterProjectId)
        {
            var exceptions = new List<EntrepriseProjectException>();
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            cmd.CommandText = "SELECT * FROM EntrepriseProjectException WHERE ProjectId=@ProjectId;";
                            cmd.Parameters.AddWithValue("ProjectId", masterProjectId);
                            using (var reader = cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // EntrepriseId is read as text and then parsed, so a null or
                                    // non-numeric value throws, which leaves the loop and goes to
                                    // the catch below.
                                    var exception = new EntrepriseProjectException
                                    {
                                        ProjectId = masterProjectId,
                                        EntrepriseId = int.Parse(reader["EntrepriseId"].ToString())
                                    };
                                    exceptions.Add(exception);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return exceptions;
        }
        

        /// <summary>
        /// Upserts each company in one transaction. On success it returns Success true. On any
        /// exception it returns Success false with the full exception text, and because the commit
        /// is never reached, none of the batch is kept.
        /// </summary>
        internal Result EntreprisesSave(List<Entreprise> roles)
        {
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            foreach (Entreprise e in roles)
                            {
                                cmd.CommandText = "insert or replace INTO entreprise (Id, Name, Me, ProjectId) VALUES(@Id, @Name, @Me, @Projectid)";
                                cmd.Parameters.Add("Id", DbType.Int32).Value = e.Id;
                                cmd.Parameters.Add("Name", DbType.String).Value = e.Name;
                                // Me is stored as 1 or 0, and the readers below turn it back into
                                // a bool.
                                cmd.Parameters.Add("Me", DbType.String).Value = e.Me ? 1 : 0;
                                cmd.Parameters.Add("ProjectId", DbType.Int32).Value = e.ProjectId;
                                cmd.ExecuteNonQuery();
                                // Cleared after each row so that the next Add calls do not add a
                                // second copy of each parameter name.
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
        /// Loads the companies whose Id is in ids, in the order the database returns them. Unlike
        /// the methods that return a Result, this one lets exceptions propagate to the awaiting
        /// caller.
        /// </summary>
        internal async Task<Entreprise[]> GetByIdsAsync(int[] ids)
        {
            var list = new List<Entreprise>();
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.OpenAsync();
                using (var cmd = conn.CreateCommand())
                {
                    // The ids are joined with commas into the IN list; for example, {3, 7} becomes
                    // "IN (3,7)".
                    cmd.CommandText = "SELECT * FROM entreprise WHERE Id IN (" + string.Join(",", ids) + ");";
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            var e = new Entreprise();
                            e.Id = int.Parse(reader["Id"].ToString());
                            e.Name = reader["Name"].ToString();
                            e.ProjectId = int.Parse(reader["ProjectId"].ToString());
                            // Me is parsed as an integer, and Convert.ToBoolean turns any non-zero
                            // value into true.
                            e.Me = Convert.ToBoolean(int.Parse(reader["Me"].ToString()));
                            list.Add(e);
                        }
                        reader.Close();
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// With projectId 0 it returns every company. Otherwise it returns only rows whose
        /// ProjectId is 0 or equal to projectId; for example, 5 selects the rows with ProjectId 0
        /// or 5. The list is placed in Result.Data.
        /// </summary>
        internal Result EntrepriseGet(int projectId = 0)
        {
            try
            {
                var roles = new List<Entreprise>();
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM entreprise  ";
                        // The trailing spaces in the base text keep the appended WHERE clause
                        // apart from the table name.
                        cmd.CommandText += (projectId == 0) ? "" : "WHERE (ProjectId=0 OR ProjectId=@ProjectId);";
                        if (projectId != 0)
                        {
                            cmd.Parameters.Add("ProjectId", DbType.Int32).Value = projectId;
                        }
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var e = new Entreprise();
                                e.Id = int.Parse(reader["Id"].ToString());
                                e.Name = reader["Name"].ToString();
                                e.ProjectId = int.Parse(reader["ProjectId"].ToString());
                                e.Me = Convert.ToBoolean(int.Parse(reader["Me"].ToString()));
                                roles.Add(e);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true, Data = roles };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }


		/// <summary>
		/// Like EntrepriseGet, but it keeps only rows with Me=1 and sorts them by Name. Here a
		/// projectId of 0 keeps only rows whose ProjectId is 0, not all rows; a value of 5 keeps
		/// rows with ProjectId 0 or 5.
		/// </summary>
		internal Result EntrepriseGetMy(int projectId = 0)
        {
            try
            {
                var roles = new List<Entreprise>();
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "Select * from entreprise where Me=1 AND ";
                        // The ternary picks the filter, and the parameter is added below only when
                        // the text refers to @ProjectId.
                        cmd.CommandText += (projectId == 0) ? "ProjectId=0 " : "(ProjectId=0 OR ProjectId=@ProjectId) ";
                        cmd.CommandText += "ORDER BY Name;";
                        if (projectId != 0)
                        {
                            cmd.Parameters.Add("ProjectId", DbType.Int32).Value = projectId;
                        }
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var e = new Entreprise();
                                e.Id = int.Parse(reader["Id"].ToString());
                                e.Name = reader["Name"].ToString();
                                e.ProjectId = int.Parse(reader["ProjectId"].ToString());
                                e.Me = Convert.ToBoolean(int.Parse(reader["Me"].ToString()));
                                roles.Add(e);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true, Data = roles };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }


        /// <summary>
        /// Deletes every company row in one transaction. The EntrepriseProjectException table is
        /// not touched.
        /// </summary>
        internal Result EntreprisesClear()
        {
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            cmd.CommandText = "delete from entreprise;";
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
