/*
 * Keeps user groups and their roles in two tables of a SQLite file and reports outcomes through
 * Result objects. As in SchemeValidationManager, the Current getter recomputes the static path and
 * connection string on every read, and the instance methods use them. Prepare creates the file and
 * tables, UserGroupSave writes groups with their roles in one transaction, and UserGroupClear
 * empties both tables. The two readers return either the groups or the distinct role GUIDs of
 * groups whose Me is 1. Every method except Prepare catches all exceptions and returns Success
 * false with the exception text in Message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    public class UserGroupManager
    {
        private static string mDBFilePath = string.Empty;
        private static string mConnectionString = string.Empty;
        /// <summary>
        /// Created lazily; the private constructor makes Current the only way to get an instance,
        /// so the static fields above are set before any method uses them.
        /// </summary>
        private static UserGroupManager _currentInstance = null;
        public static UserGroupManager Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new UserGroupManager();
                }

                // Refreshed on each read of Current, so a changed Constants path takes effect
                // without recreating the instance.
                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return _currentInstance;
            }
        }

        #region Constructor

        private UserGroupManager()
        {
        }

        #endregion

        #region Public Methods

        internal void Prepare()
        {
            // Creates an empty database file only when it is missing; an existing file keeps its
            // data.
            if (!System.IO.File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (var cn = new SqliteConnection(mConnectionString))
            {
                cn.Open();
                using (var trx = cn.BeginTransaction())
                {
                    var cmd = cn.CreateCommand();
                    cmd.Transaction = trx;
                    // Me holds 1 or 0 and decides which groups UserRolesGet reads roles from.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS UserGroup
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        Name Text,
                                        Me INTEGER
                                    );";
                    cmd.ExecuteNonQuery();

                    // Role rows get an AUTOINCREMENT Id and link to a group through UserGroupId;
                    // UserRolesGet parses the Role text as a Guid.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS UserGroupRoles
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        UserGroupId INTEGER,
                                        Role TEXT
                                    );";
                    cmd.ExecuteNonQuery();

                    trx.Commit();
                }
                cn.Close();
            }
        }

        #endregion

        /// <summary>
        /// Saves user groups
        /// </summary>
        /// <param name="groups">Groups that will be save</param>
        /// <returns>Returns the results</returns>
        internal Result UserGroupSave(List<UserGroup> groups)
        {
            try
            {
                using (var cn = new SqliteConnection(mConnectionString))
                {
                    cn.Open();
                    using (var trx = cn.BeginTransaction())
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.Transaction = trx;
                        foreach (var group in groups)
                        {
                            // insert or replace overwrites an existing group with the same Id
                            // instead of failing. The appended SELECT makes ExecuteScalar return
                            // the row id; for an INTEGER PRIMARY KEY table that row id is the Id,
                            // so userGroupId equals group.Id.
                            cmd.CommandText = @"insert or replace INTO UserGroup (Id, Name, Me) VALUES(@Id, @Name, @Me);";
                            cmd.CommandText += " select last_insert_rowid();";
                            cmd.Parameters.Add("Id", System.Data.DbType.Int32).Value = group.Id;
                            cmd.Parameters.Add("Name", System.Data.DbType.String).Value = group.Name;
                            cmd.Parameters.Add("Me", System.Data.DbType.String).Value = group.Me ? 1 : 0;

                            var userGroupId = int.Parse(cmd.ExecuteScalar().ToString());
                            // Removes the group's parameters once its row is written.
                            cmd.Parameters.Clear();

                            foreach (var groupRole in group.Roles)
                            {
                                // No Id is supplied, so each role gets a new AUTOINCREMENT Id.
                                // With no other unique column the replace never triggers, and each
                                // call adds rows rather than replacing earlier ones.
                                cmd.CommandText = @"insert or replace INTO UserGroupRoles (UserGroupId, Role) VALUES(@UserGroupId, @Role)";
                                cmd.Parameters.Add("UserGroupId", System.Data.DbType.Int32).Value = userGroupId;
                                cmd.Parameters.Add("Role", System.Data.DbType.String).Value = groupRole;
                                cmd.ExecuteNonQuery();
                            }
                        }

                        // Commits only after all groups and roles are written. An exception skips
                        // this, the disposed transaction rolls back, and the result is Success
                        // false.
                        trx.Commit();
                    }
                    cn.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Gets the user roles
        /// </summary>
        /// <returns>Returns an Result with the list of roles in Data property</returns>
        internal Result UserRolesGet()
        {
            try
            {
                var roles = new List<Guid>();
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        // DISTINCT collapses a role that appears under several groups whose Me is
                        // 1; groups whose Me is 0 contribute nothing.
                        cmd.CommandText = @"SELECT DISTINCT ugr.Role FROM UserGroupRoles AS ugr INNER JOIN UserGroup AS ug ON ug.Id = ugr.UserGroupId WHERE ug.Me = 1;";
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // A Role value that is not a valid GUID throws, so the whole call
                                // returns Success false rather than a partial list.
                                roles.Add(Guid.Parse(reader["Role"].ToString()));
                            }
                            reader.Close();
                        }
                    }
                    conn.Close();
                }

                // Data holds a List<Guid>, which is empty when no group whose Me is 1 has roles.
                return new Result { Success = true, Data = roles };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Clears all the data of user groups
        /// </summary>
        /// <returns>Returns the result of the clear</returns>
        internal Result UserGroupClear()
        {
            try
            {
                using (var cn = new SqliteConnection(mConnectionString))
                {
                    cn.Open();
                    using (var trx = cn.BeginTransaction())
                    using (var cmd = cn.CreateCommand())
                    {
                        cmd.Transaction = trx;
                        // Both deletes run as one command in a single transaction, so either both
                        // tables are emptied or neither is.
                        cmd.CommandText = $"delete from UserGroup;";
                        cmd.CommandText += $"delete from UserGroupRoles;";
                        cmd.ExecuteNonQuery();

                        trx.Commit();
                    }
                    cn.Close();
                }

                return new Result { Success = true };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Gets the user groups
        /// </summary>
        /// <returns>returns the user groups</returns>
        internal Result UserGroupGet()
        {
            try
            {
                var userGroups = new List<UserGroup>();
                using (var cn = new SqliteConnection(mConnectionString))
                {
                    cn.Open();
                    using (var cmd = cn.CreateCommand())
                    {
                        // Only the UserGroup table is queried; roles are not loaded here.
                        cmd.CommandText = $"Select * from UserGroup;";

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var userGroup = new UserGroup();
                                userGroup.Id = int.Parse(reader["Id"].ToString());
                                userGroup.Name = reader["Name"].ToString();
                                // The stored integer becomes a bool through Convert.ToBoolean, so
                                // any nonzero value reads as true.
                                userGroup.Me = Convert.ToBoolean(int.Parse(reader["Me"].ToString()));


                                userGroups.Add(userGroup);
                            }
                            reader.Close();
                        }
                    }
                    cn.Close();
                }

                // Data holds a List<UserGroup>, which is empty when the table has no rows.
                return new Result { Success = true, Data = userGroups };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }
    }
}
