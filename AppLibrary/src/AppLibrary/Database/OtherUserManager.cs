/*
 * Keeps a local SQLite copy of other users, and of the projects each belongs to, in the OtherUser
 * table and the OtherUser_Project link table. Access goes through the lazily created Current
 * instance, whose getter resets the static database path and connection string on every read;
 * Prepare then creates the file and both tables. OtherUserSave writes users and their project
 * links in one transaction, several readers map OtherUser rows back into objects, and
 * OtherUserClear empties both tables. Failure handling differs by method: a Result with the
 * exception text, an empty or partial list, null, or an exception left to the caller.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Data;
using AppLibrary.Database;
using AppLibrary.Model;
using System;
using System.Threading.Tasks;
using Result = AppLibrary.Model.Result;

namespace AppLibrary.Database
{
    public class OtherUserManager
    {
        /// <summary>
        /// Static and shared with every caller; only the Current getter sets it, so each method
        /// here relies on Current having been read first.
        /// </summary>
        static string mDBFilePath = string.Empty;
        static string mConnectionString = string.Empty;

        /// <summary>
        /// Built once on the first read of Current and reused afterwards.
        /// </summary>
        static OtherUserManager cCurrentInstance;
        public static OtherUserManager Current
        {
            get
            {
                //Multi-user support
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new OtherUserManager();
                }
                //Always reget database path, set connection string
                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        private OtherUserManager() { }

        internal void Prepare()
        {
            //Check if database exists
            if (!System.IO.File.Exists(mDBFilePath))
            {
                //Create new database file
                SqliteConnection.CreateFile(mDBFilePath);
            }

            //Create tables if not exists
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (var transaction = conn.BeginTransaction())
                {
                    var mCmd = conn.CreateCommand();
                    mCmd.Transaction = transaction;
                    // Id is the primary key, so when OtherUserSave inserts an existing Id it
                    // replaces that user row.
                    mCmd.CommandText = @"CREATE TABLE IF NOT EXISTS OtherUser
                                    ( 
                                        Id INTEGER PRIMARY KEY, 
                                        Firstname Text, 
                                        Lastname Text,
                                        Email Text,
                                        Cellphone Text
                                    );";
                    mCmd.ExecuteNonQuery();

                    // No key or unique constraint here, so the same project and user pair can be
                    // stored more than once; OtherUserGetByMasterProjectId uses DISTINCT so such
                    // repeats do not yield repeated users.
                    mCmd.CommandText = @"CREATE TABLE IF NOT EXISTS OtherUser_Project
                                    ( 
                                        ProjectId INTEGER, 
                                        OtherUserId INTEGER
                                    );";
                    mCmd.ExecuteNonQuery();

                    //Commit transaction
                    transaction.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Writes every user and each of its project links inside one transaction. An exception
        /// before Commit leaves the transaction uncommitted, so a failure partway through the list
        /// stores none of it. An empty list writes nothing and still returns success.
        /// </summary>
        internal Result OtherUserSave(List<OtherUser> users)
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var mCmd = conn.CreateCommand())
                        {
                            //Start new transaction to scope all db operations
                            mCmd.Transaction = transaction;
                            foreach (OtherUser user in users)
                            {
                                // insert or replace on the Id key turns a user already present
                                // into an overwrite rather than a second row.
                                mCmd.CommandText = @"insert or replace INTO OtherUser 
                                                    (Id, Firstname, Lastname, Email, Cellphone, MasterType) 
                                                    VALUES 
                                                    (@Id, @Firstname, @Lastname, @Email, @Cellphone, @MasterType)";
                                mCmd.Parameters.Add("Id", DbType.Int32).Value = user.Id;
                                mCmd.Parameters.Add("Firstname", DbType.AnsiString).Value = user.Firstname;
                                mCmd.Parameters.Add("Lastname", DbType.AnsiString).Value = user.Lastname;
                                mCmd.Parameters.Add("Email", DbType.AnsiString).Value = user.Email;
                                mCmd.Parameters.Add("Cellphone", DbType.AnsiString).Value = user.Cellphone;
                                mCmd.Parameters.Add("MasterType", DbType.Int32).Value = user.MasterType;
                                mCmd.ExecuteNonQuery();
                                // The same command is reused for every statement, so its
                                // parameters are cleared after each run; otherwise the next Add
                                // would stack a second parameter with the same name.
                                mCmd.Parameters.Clear();
                                foreach (int projectId in user.ProjectIds)
                                {
                                    // The link table has no unique constraint, so this acts as a
                                    // plain insert, and saving the same user twice stores its
                                    // project links twice.
                                    mCmd.CommandText = @"insert or replace INTO OtherUser_Project (ProjectId, OtherUserId) VALUES(@ProjectId, @OtherUserId)";
                                    mCmd.Parameters.Add("ProjectId", DbType.Int32).Value = projectId;
                                    mCmd.Parameters.Add("OtherUserId", DbType.Int32).Value = user.Id;
                                    mCmd.ExecuteNonQuery();
                                    mCmd.Parameters.Clear();
                                }
                            }
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                    return new Result { Success = true };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Returns the logged-in user's name without touching the database. Otherwise it joins
        /// first and last name from the matching OtherUser row, e.g. Firstname A and Lastname B
        /// give "A B", and returns null when no row has that Id. It has no try block, so database
        /// errors reach the caller.
        /// </summary>
        internal string GetFullNameById(int userId)
        {
            string name = null;

            if (userId == LoginHelper.Current.UserId)
                return LoginHelper.Current.User.Name;

            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteCommand cmd = DatabaseHelper.CreateCommand(conn, @"SELECT Firstname, Lastname FROM OtherUser WHERE Id = @Id;",
                    new DatabaseHelper.SqlArgument { Name = "Id", Value = userId }))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // Adding the char ' ' to a string concatenates it as a single space
                            // between the two name parts.
                            name = reader["Firstname"].ToString() + ' ' + reader["Lastname"].ToString();
                        }
                    }
                }
            }

            return name;
        }

        /// <summary>
        /// Returns all users ordered by first name. Any exception is swallowed and the rows read so
        /// far are returned, so an empty list can mean either no users or a failure.
        /// </summary>
        internal async Task<List<OtherUser>> OtherUserGetAsync()
        {
            List<OtherUser> list = new List<OtherUser>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"Select * from OtherUser ORDER BY Firstname;";
                        using (System.Data.Common.DbDataReader reader = await cmd.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                OtherUser user = new OtherUser();
                                user.Id = int.Parse(reader["Id"].ToString());
                                user.Firstname = reader["Firstname"].ToString();
                                user.Lastname = reader["Lastname"].ToString();
                                user.Email = reader["Email"].ToString();
                                user.Cellphone = reader["Cellphone"].ToString();
                                // The stored integer is cast straight to the enum, so a value
                                // outside its declared members still produces an enum value rather
                                // than an error.
                                user.MasterType = (OtherUser.OtherUserMasterType)int.Parse(reader["MasterType"].ToString());
                                list.Add(user);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception)
            { }
            return list;
        }

        /// <summary>
        /// Returns the users whose Id is in ids, ordered by first name. Ids with no row are simply
        /// absent from the result, and on any exception the method returns null instead of a list.
        /// </summary>
        internal async Task<List<OtherUser>> GetOtherUsersByIds(int[] ids)
        {
            List<OtherUser> list = new List<OtherUser>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    await conn.OpenAsync();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // The ids are joined into the SQL text rather than bound as parameters,
                        // e.g. {3, 7, 9} becomes Id IN (3,7,9); a null array makes string.Join
                        // throw, which the catch turns into a null result.
                        cmd.CommandText = "SELECT * FROM OtherUser WHERE Id IN (" + string.Join(",", ids) + ") ORDER BY Firstname;";
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                OtherUser user = new OtherUser();
                                user.Id = int.Parse(reader["Id"].ToString());
                                user.Firstname = reader["Firstname"].ToString();
                                user.Lastname = reader["Lastname"].ToString();
                                user.Email = reader["Email"].ToString();
                                user.Cellphone = reader["Cellphone"].ToString();
                                user.MasterType = (OtherUser.OtherUserMasterType)int.Parse(reader["MasterType"].ToString());
                                list.Add(user);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception)
            {
                list = null;
            }
            return list;
        }

        /// <summary>
        /// Synchronous counterpart of OtherUserGetAsync that reports failure through Result instead
        /// of swallowing it; on success Data holds the list, possibly empty.
        /// </summary>
        internal Result OtherUserGet()
        {
            try
            {
                List<OtherUser> users = new List<OtherUser>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "Select * from OtherUser ORDER BY Firstname;";
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                OtherUser user = new OtherUser();
                                user.Id = int.Parse(reader["Id"].ToString());
                                user.Firstname = reader["Firstname"].ToString();
                                user.Lastname = reader["Lastname"].ToString();
                                user.Email = reader["Email"].ToString();
                                user.Cellphone = reader["Cellphone"].ToString();
                                user.MasterType = (OtherUser.OtherUserMasterType)int.Parse(reader["MasterType"].ToString());
                                users.Add(user);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true, Data = users };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Returns, in Data, the users linked to the given project through OtherUser_Project,
        /// ordered by first name.
        /// </summary>
        internal Result OtherUserGetByMasterProjectId(int masterprojectId)
        {
            try
            {
                List<OtherUser> users = new List<OtherUser>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        // DISTINCT ou.* collapses the identical rows that duplicate link entries
                        // would otherwise produce, so each user appears once.
                        cmd.CommandText = @"SELECT DISTINCT ou.* FROM OtherUser ou 
                                            INNER JOIN OtherUser_Project op ON ou.Id = op.OtherUserId 
                                            WHERE op.ProjectId=@MasterProjectId ORDER BY Firstname;";
                        cmd.Parameters.Add("MasterProjectId", DbType.Int32).Value = masterprojectId;
                        using (SqliteDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                OtherUser user = new OtherUser();
                                user.Id = int.Parse(reader["Id"].ToString());
                                user.Firstname = reader["Firstname"].ToString();
                                user.Lastname = reader["Lastname"].ToString();
                                user.Email = reader["Email"].ToString();
                                user.Cellphone = reader["Cellphone"].ToString();
                                user.MasterType = (OtherUser.OtherUserMasterType)int.Parse(reader["MasterType"].ToString());
                                users.Add(user);
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }
                return new Result { Success = true, Data = users };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Empties both tables in one transaction, link rows first, and leaves the table
        /// definitions in place.
        /// </summary>
        internal Result OtherUserClear()
        {
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var mCmd = conn.CreateCommand())
                        {
                            mCmd.Transaction = transaction;
                            mCmd.CommandText = "delete from OtherUser_Project;";
                            // Both delete statements sit in one command text and run in the same
                            // ExecuteNonQuery call, so they commit or fail together.
                            mCmd.CommandText += "delete from OtherUser;";
                            mCmd.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                    return new Result { Success = true };
                }
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
    }
}
