/*
 * Stores and loads input phrases in a local SQLite file, one row per phrase in the project_phrases
 * table. A single lazily created instance is reached through Current, whose getter also recomputes
 * the static file path and connection string that every method here reads. Prepare creates the
 * file and table; without it the other methods fail on the missing table. Each clear, save or load
 * opens its own connection and closes it before returning. Apart from Prepare, failures are caught
 * and returned as a Result with Success false and the exception text, not thrown.
 */
using System;
using System.IO;
using System.Data;
using System.Security.Cryptography;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Android.OS;
using AppLibrary.Model;

namespace AppLibrary.Database
{
    public class PhraseManager
    {
        /// <summary>
        /// Shared instance, created on the first read of Current and kept for the life of the
        /// process.
        /// </summary>
        private static PhraseManager cCurrentInstance;

        /// <summary>
        /// Both strings stay empty until Current is first read, so methods called before that would
        /// have no database path.
        /// </summary>
        static string mDBFilePath = string.Empty;
        static string mConnectionString = string.Empty;

        public static PhraseManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new PhraseManager();
                }

                // Recomputed on every access, not only on creation, so the static path and
                // connection string always match the current Constants values.
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";

                return cCurrentInstance;
            }
        }
        private PhraseManager()
        {

        }
        /// <summary>
        /// Not wrapped in try/catch, so file or SQL errors propagate to the caller unlike the other
        /// methods.
        /// </summary>
        internal void Prepare()
        {
            if (!File.Exists(mDBFilePath))
            {
                // Creates an empty database file only when none exists; an existing file and its
                // data are left untouched.
                SqliteConnection.CreateFile(mDBFilePath);
            }

            using (var connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();

                using (var tran = connection.BeginTransaction())
                {
                    SqliteCommand cmd = connection.CreateCommand();
                    cmd.Transaction = tran;

                    // IF NOT EXISTS makes this safe to repeat on every start without dropping
                    // stored phrases.
                    cmd.CommandText =
                                    @"CREATE TABLE IF NOT EXISTS project_phrases
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        MasterProjectId INTEGER,
                                        Phrase TEXT,
                                        MenuItemId INTEGER,
                                        EntrepriseIds TEXT
                                    );";
                    cmd.ExecuteNonQuery();

                    tran.Commit();
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Removes every phrase for all projects in one committed transaction.
        /// </summary>
        internal Result PhrasesClear()
        {
            try
            {
                using (var connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (var tran = connection.BeginTransaction())
                    {
                        using (SqliteCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = tran;
                            cmd.CommandText = "delete from project_phrases;";
                            cmd.ExecuteNonQuery();

                            tran.Commit();
                        }
                    }
                    connection.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Deletes only the rows of one project; the single statement runs without an explicit
        /// transaction.
        /// </summary>
        internal Result PhrasesClear(int masterProjectId)
        {
            try
            {
                using (var connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (SqliteCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "delete from project_phrases where MasterProjectId=@MasterProjectId;";
                        cmd.Parameters.Add("MasterProjectId", DbType.Int32).Value = masterProjectId;
                        cmd.ExecuteNonQuery();

                    }
                    connection.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Writes the whole list in one transaction, so an exception on any phrase skips Commit and
        /// the disposed transaction rolls back every earlier insert of the batch.
        /// </summary>
        internal Result PhrasesSave(List<ProjectInputPhrase> phrases)
        {
            try
            {
                using (var connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (var tran = connection.BeginTransaction())
                    {
                        using (SqliteCommand cmd = connection.CreateCommand())
                        {
                            cmd.Transaction = tran;

                            foreach (var phrase in phrases)
                            {
                                // Insert or replace is keyed on the Id primary key, so saving a
                                // phrase whose Id already exists overwrites that row instead of
                                // adding a duplicate.
                                cmd.CommandText = "insert or replace INTO project_phrases (Id,MasterProjectId,Phrase,MenuItemId,EntrepriseIds) VALUES(@Id,@MasterProjectId,@Phrase,@MenuItemId,@EntrepriseIds)";
                                cmd.Parameters.Add("Id", DbType.Int32).Value = phrase.Id;
                                cmd.Parameters.Add("MasterProjectId", DbType.Int32).Value = phrase.MasterProjectId;
                                cmd.Parameters.Add("Phrase", DbType.String).Value = phrase.Phrase;
                                cmd.Parameters.Add("MenuItemId", DbType.Int32).Value = phrase.MenuItemId;
                                // The id list is stored as comma-separated text, e.g. [3, 7]
                                // becomes "3,7"; an empty list stores an empty string, and a null
                                // list makes String.Join throw, failing the batch.
                                cmd.Parameters.Add("EntrepriseIds", DbType.String).Value = String.Join(",",phrase.EntrepriseIds);
                                cmd.ExecuteNonQuery();

                                // Add appends to the collection, so without clearing, the next
                                // iteration would add a second parameter of the same name.
                                cmd.Parameters.Clear();
                            }
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// On success, Data holds a List of ProjectInputPhrase matching both ids, empty when no row
        /// matches.
        /// </summary>
        internal Result GetPhrases(int masterProjectId , int menuItemId)
        {
            try
            {
                List<ProjectInputPhrase> listData = new List<ProjectInputPhrase>();

                using (var connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();

                    using (var cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = "Select * from project_phrases where MasterProjectId=@MasterProjectId and MenuItemId=@MenuItemId;";
                        cmd.Parameters.Add("MasterProjectId", DbType.Int32).Value = masterProjectId;
                        cmd.Parameters.Add("menuItemId", DbType.Int32).Value = menuItemId;

                        using (SqliteDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                ProjectInputPhrase phrase = new ProjectInputPhrase();
                                // A NULL column reads back as an empty string, which int.Parse
                                // rejects, turning the whole call into a failed Result.
                                phrase.Id = int.Parse(dr["Id"].ToString());
                                phrase.MasterProjectId = int.Parse(dr["MasterProjectId"].ToString());
                                phrase.Phrase = dr["Phrase"].ToString();
                                phrase.MenuItemId = int.Parse(dr["MenuItemId"].ToString());

                                string t = dr["EntrepriseIds"].ToString();
                                // Reverses the join done on save, e.g. "3,7" becomes [3, 7]; an
                                // empty or blank value leaves EntrepriseIds as constructed.
                                if (!string.IsNullOrWhiteSpace(t))
                                {
                                    phrase.EntrepriseIds = t.Split(',').Select(x => int.Parse(x)).ToList();
                                }
                                listData.Add(phrase);
                            }
                            dr.Close();
                        }
                    }
                    connection.Close();
                }

                return new Result() { Success = true , Data = listData };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
    }
}
