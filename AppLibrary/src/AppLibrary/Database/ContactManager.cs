/*
 * Keeps projects' contacts and their contact persons in a local SQLite file and reads them back.
 * The single instance from Current sets the file path and connection string that every other
 * method uses. Prepare creates the file and its three tables; Save replaces one project's contacts
 * by calling Delete and then the per-contact Save inside one transaction. GetContact joins Contact
 * with the Contact_Project link table and then fills each contact's persons. The methods that open
 * their own connection return a Result or an empty list instead of throwing, while the overloads
 * that take a SqliteCommand throw and leave the transaction to their caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppLibrary.Model;
using Mono.Data.Sqlite;

namespace AppLibrary.Database
{
    public class ContactManager
    {
        #region Singleton

        /// <summary>
        /// Empty until Current is first read. The constructor is private, so any instance was
        /// obtained through Current and these fields are set before any instance method runs.
        /// </summary>
        static private string mDBFilePath = string.Empty;
        static private string mConnectionString = string.Empty;
        private static ContactManager cCurrentInstance;
        /// <summary>
        /// The instance is created lazily without locking. The path and connection string are
        /// rebuilt from Constants on every read, not just the first.
        /// </summary>
        public static ContactManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new ContactManager();
                }
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                // Version=3 selects the SQLite 3 file format.
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        private ContactManager()
        {
        }
        #endregion
        #region PUBLIC
        /// <summary>
        /// Must run before the other methods on a new database file. Because of CREATE TABLE IF NOT
        /// EXISTS, calling it again leaves existing tables and rows as they are.
        /// </summary>
        internal void Prepare()
        {

            #region DEFAULT TABLES CREATION
            if (!File.Exists(mDBFilePath))
                SqliteConnection.CreateFile(mDBFilePath);
            using (SqliteConnection conn = new SqliteConnection(mConnectionString))
            {
                conn.Open();
                using (SqliteTransaction transaction = conn.BeginTransaction())
                {
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = transaction;
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS Contact
                                    ( 
                                        Id INTEGER PRIMARY KEY, 
                                        TypeId INTEGER, 
                                        TypeName TEXT, 
                                        Name TEXT, 
                                        Adress TEXT, 
                                        Zip TEXT, 
                                        City TEXT, 
                                        Phone TEXT, 
                                        Email TEXT
                                    );";


                        cmd.ExecuteNonQuery();
                        // The link table has no key, so one contact can belong to several projects
                        // and the same pair could be stored twice.
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS Contact_Project
                                    ( 
                                        ProjectId INTEGER, 
                                        ContactId INTEGER
                                    );";

                        cmd.ExecuteNonQuery();


                        // Persons have no key of their own; they belong to a contact within one
                        // project, identified by the ContactId and ProjectId pair.
                        cmd.CommandText = @"CREATE TABLE IF NOT EXISTS ContactPerson
                                    ( 
                                        ContactId INTEGER,
                                        ProjectId INTEGER, 
                                        FirstName TEXT,
                                        LastName TEXT,
                                        Email TEXT,
                                        Phone TEXT
                                    );";
                        cmd.ExecuteNonQuery();

                        // The three creates are committed together, so a failure leaves none of
                        // them half-applied.
                        transaction.Commit();
                    }
                }
            }
            #endregion
        }


        /// <summary>
        /// Empties all three tables at once. Any exception becomes Success false, with the full
        /// exception text in Message.
        /// </summary>
        internal Result Clear()
        {
            Result result = new Result();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            // ExecuteNonQuery runs the three statements in this text one after
                            // another, all inside the same transaction.
                            cmd.CommandText = "delete from ContactPerson;";
                            cmd.CommandText += "delete from Contact;";
                            cmd.CommandText += "delete from Contact_Project;";
                            cmd.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                    result.Success = true;
                }
            }
            catch (Exception e)
            {
                result.Success = false;
                result.Message = e.ToString();
            }

            return result;
        }

        /// <summary>
        /// Removes only this project's persons and links, plus any contacts that no project links
        /// to any longer.
        /// </summary>
        internal Result Clear(int projectId)
        {
            Result result = new Result();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            Delete(cmd, projectId);
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                    result.Success = true;
                }
            }
            catch (Exception e)
            {
                result.Success = false;
                result.Message = e.ToString();
            }
            return result;

        }

        /// <summary>
        /// An exception from the delete or any insert skips Commit. The disposed transaction is
        /// then rolled back, the project keeps its old contacts, and the Result reports the
        /// failure.
        /// </summary>
        internal Result Save(List<Contact> list, int projectId)
        {
            Result result = new Result();
            try
            {
                // This clears the project first, so the list replaces the project's contacts
                // rather than adding to them. It runs inside the insert transaction, so a failed
                // insert also undoes the clear.
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteTransaction transaction = conn.BeginTransaction())
                    {
                        using (SqliteCommand cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = transaction;
                            Delete(cmd, projectId);
                            // An empty list leaves the project with no contacts after the commit.
                            foreach (Contact c in list)
                            {
                                Save(cmd, c, projectId);
                            }
                            transaction.Commit();
                        }
                    }
                    conn.Close();
                    result.Success = true;
                }
            }
            catch (Exception e)
            {
                result.Success = false;
                result.Message = e.ToString();
            }

            return result;
        }
        /// <summary>
        /// Returns contacts of one type linked to the project, each with its persons for that
        /// project, in Result.Data.
        /// </summary>
        internal Result GetContact(int projectId, Contact.ContactType type)
        {
            Result result = new Result();
            try
            {
                List<Contact> contactList = new List<Contact>();
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {

                        Dictionary<string, object> param = new Dictionary<string, object>();
                        param.Add("projectId", projectId);
                        param.Add("typeId", (int)type);
                        // The unqualified Id resolves to Contact.Id because the link table has no
                        // Id column. For example, with projectId 3 and type 2, only contacts that
                        // have a link row with ProjectId 3 and that have TypeId 2 are returned.
                        string where = @"INNER JOIN Contact_Project as pc ON pc.ContactId=Id 
                               WHERE pc.ProjectId=@projectId AND TypeId=@typeId";
                        contactList = GetContact(cmd, where, param);
                        // The same command is reused for each person query. This works because
                        // GetContact(cmd, ...) has already closed its reader.
                        foreach (Contact c in contactList)
                        {
                            // A fresh dictionary holds only the two names that this where clause
                            // uses.
                            param = new Dictionary<string, object>();
                            param.Add("projectId", projectId);
                            param.Add("contactId", c.Id);
                            where = @"WHERE ProjectId=@projectId AND ContactId=@contactId";
                            c.ContactPersons = GetContactPerson(cmd, where, param);
                        }
                    }
                    conn.Close();
                }
                result.Success = true;
                // Data holds a List<Contact>, which is empty when nothing matches.
                result.Data = contactList;
            }
            catch (Exception e)
            {
                result.Success = false;
                result.Message = e.ToString();
            }
            return result;
        }

        /// <summary>
        /// Opens its own connection and swallows every exception. On failure c is never reassigned,
        /// so the caller gets an empty list rather than an error.
        /// </summary>
        private List<Contact> GetContact(string where, Dictionary<string, object> param = null)
        {
            List<Contact> c = new List<Contact>();
            if (param == null)
                param = new Dictionary<string, object>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        c = GetContact(cmd, where, param);
                    }
                    conn.Close();
                }

            }

            catch
            {
            }
            return c;
        }


        /// <summary>
        /// The where text is spliced into the SQL as-is, so values must go through param. param is
        /// iterated directly, so it must not be null here; the wrapper substitutes an empty
        /// dictionary.
        /// </summary>
        internal List<Contact> GetContact(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<Contact> contacts = new List<Contact>();
            cmd.Parameters.Clear();
            cmd.CommandText = string.Format(@"SELECT Contact.* FROM Contact {0};", where);
            // The command's earlier parameters were cleared above, so only this query's names are
            // bound.
            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    Contact c = new Contact();
                    // A NULL Id or TypeId reads as an empty string, and int.Parse then throws
                    // FormatException. That exception reaches the caller's catch.
                    c.Id = int.Parse(reader["Id"].ToString());
                    c.TypeId = int.Parse(reader["TypeId"].ToString());
                    c.TypeName = reader["TypeName"].ToString();
                    c.Name = reader["Name"].ToString();
                    c.Adress = reader["Adress"].ToString();
                    c.Zip = reader["Zip"].ToString();
                    c.City = reader["City"].ToString();
                    c.Phone = reader["Phone"].ToString();
                    c.Email = reader["Email"].ToString();

                    contacts.Add(c);
                }
                reader.Close();
            }
            return contacts;
        }

        /// <summary>
        /// Works like the contact wrapper: it uses its own connection, and any failure yields an
        /// empty list.
        /// </summary>
        private List<ContactPerson> GetContactPerson(string where, Dictionary<string, object> param = null)
        {
            List<ContactPerson> c = new List<ContactPerson>();
            if (param == null)
                param = new Dictionary<string, object>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        c = GetContactPerson(cmd, where, param);
                    }
                    conn.Close();
                }

            }

            catch
            {
            }
            return c;
        }


        /// <summary>
        /// Only the person fields are copied into each object. ContactId and ProjectId are used for
        /// filtering but are not stored on it.
        /// </summary>
        internal List<ContactPerson> GetContactPerson(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<ContactPerson> contacts = new List<ContactPerson>();
            cmd.Parameters.Clear();
            cmd.CommandText = string.Format(@"SELECT ContactPerson.* FROM ContactPerson {0};", where);
            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    ContactPerson c = new ContactPerson();
                    c.FirstName = reader["FirstName"].ToString();
                    c.LastName = reader["LastName"].ToString();
                    c.Email = reader["Email"].ToString();
                    c.Phone = reader["Phone"].ToString();
                    c.Position = reader["Position"].ToString();

                    contacts.Add(c);
                }
                reader.Close();
            }
            return contacts;
        }
        /// <summary>
        /// Writes one contact, its persons and its link to the project through the caller's command
        /// and transaction. Any exception propagates so the caller's transaction can be abandoned.
        /// </summary>
        internal int Save(SqliteCommand cmd, Contact c, int projectId)
        {
            cmd.Parameters.Clear();
            // Insert or replace works on the Id primary key. A contact whose Id already exists,
            // even under another project, is overwritten, so every project that shares it sees the
            // latest values.
            cmd.CommandText = @"insert or replace INTO Contact
                                (Id,TypeId,TypeName,Name,Adress,Zip,City,Phone,Email) 
                                VALUES
                                (@Id,@TypeId,@TypeName,@Name,@Adress,@Zip,@City,@Phone,@Email);";
            cmd.CommandText += " select last_insert_rowid();";
            cmd.Parameters.Add("Id", System.Data.DbType.Int32).Value = c.Id;
            cmd.Parameters.Add("TypeId", System.Data.DbType.Int32).Value = c.TypeId;
            cmd.Parameters.Add("TypeName", System.Data.DbType.String).Value = c.TypeName;
            cmd.Parameters.Add("Name", System.Data.DbType.String).Value = c.Name;
            cmd.Parameters.Add("Adress", System.Data.DbType.String).Value = c.Adress;
            cmd.Parameters.Add("Zip", System.Data.DbType.String).Value = c.Zip;
            cmd.Parameters.Add("City", System.Data.DbType.String).Value = c.City;
            cmd.Parameters.Add("Phone", System.Data.DbType.String).Value = c.Phone;
            cmd.Parameters.Add("Email", System.Data.DbType.String).Value = c.Email;
            cmd.ExecuteNonQuery();
            // ContactPersons must be non-null. Each person becomes a new row because the table has
            // no unique key, and the earlier Delete has already removed this project's old
            // persons.
            foreach (ContactPerson cp in c.ContactPersons)
            {
                cmd.Parameters.Clear();
                cmd.CommandText = @"insert or replace INTO ContactPerson
                                (ContactId,ProjectId,FirstName,LastName,Email,Phone) 
                                VALUES
                                (@ContactId,@ProjectId,@FirstName,@LastName,@Email,@Phone);";
                cmd.Parameters.AddWithValue("ContactId", c.Id);
                cmd.Parameters.AddWithValue("ProjectId", projectId);
                cmd.Parameters.AddWithValue("FirstName", cp.FirstName);
                cmd.Parameters.AddWithValue("LastName", cp.LastName);
                cmd.Parameters.AddWithValue("Email", cp.Email);
                cmd.Parameters.AddWithValue("Phone", cp.Phone);
                cmd.Parameters.AddWithValue("Position", cp.Position);
                cmd.ExecuteNonQuery();
            }
            cmd.Parameters.Clear();
            // Because Delete has removed this project's links, this adds one link per contact. Two
            // contacts with the same Id in the list would add two links, and the later contact's
            // values would overwrite the earlier one.
            cmd.CommandText = @"insert or replace INTO Contact_Project
                                (ProjectId,ContactId) 
                                VALUES
                                (@ProjectId,@ContactId);";
            cmd.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = projectId;
            cmd.Parameters.Add("ContactId", System.Data.DbType.Int32).Value = c.Id;
            cmd.ExecuteNonQuery();

            // Returns the Id that was passed in, not a value generated by the database.
            return c.Id;
        }



        /// <summary>
        /// Runs in the caller's transaction and does not clear the command's parameters first, so
        /// it expects a command without a ProjectId parameter, such as the fresh ones passed by
        /// Save and Clear.
        /// </summary>
        internal void Delete(SqliteCommand cmd, int projectId)
        {
            // The links are deleted before the orphan check, so the count sees the remaining
            // links. For example, contact 5 linked to projects 1 and 2 keeps its row after project
            // 1 is cleared because its count is 1. A contact linked only to project 1 has a count
            // of 0 and is removed.
            cmd.CommandText = @"
                                DELETE FROM ContactPerson 
                                WHERE ContactPerson.ProjectId=@ProjectId;

                                DELETE FROM Contact_Project 
                                WHERE Contact_Project.ProjectId=@ProjectId; 

                                DELETE FROM Contact 
                                WHERE (SELECT Count(pc.ProjectId) FROM Contact_Project pc WHERE pc.ContactId=Contact.Id) = 0;";
            // This one value is bound to every @ProjectId in the three statements.
            cmd.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = projectId;
            cmd.ExecuteNonQuery();
        }



        #endregion

    }
}
