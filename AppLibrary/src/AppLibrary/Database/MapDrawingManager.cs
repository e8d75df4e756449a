/*
 * Stores map drawings in one SQLite table, map_response: each row holds an image blob keyed by a
 * response id and a type id, plus a status id. Callers reach the single shared instance through
 * Current, which also recomputes the static database path and connection string on every access.
 * Prepare creates the file and table and comes before the other methods. Each method opens its own
 * connection, the write methods wrap their work in a transaction, and failures come back as a
 * Result with Success false and the exception text in Message.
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
using Result = AppLibrary.Model.Result;

namespace AppLibrary.Database
{
    class MapDrawingManager
    {
        /// <summary>
        /// Static, so shared by every use of the class; only the Current getter fills it in, and it
        /// stays empty until Current has been read once.
        /// </summary>
        static string mDBFilePath = string.Empty;
        static string mConnectionString = string.Empty;

        /// <summary>
        /// Created lazily on the first read of Current and reused afterwards; only the path fields
        /// change on later reads.
        /// </summary>
        static MapDrawingManager cCurrentInstance;
        public static MapDrawingManager Current { get
            {
                //Multi-user support
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new MapDrawingManager();
                }
                //Always reget database path, set connection string
                mDBFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            } }

        /// <summary>
        /// Private so the only instance comes from Current.
        /// </summary>
        private MapDrawingManager() { }

        /// <summary>
        /// Can be called repeatedly without losing data: the file is created only when missing and
        /// the table only when absent, so existing rows are kept.
        /// </summary>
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
                    // Id is generated by SQLite; ResponseId, TypeId and StatusId are plain
                    // integers with no uniqueness rule, so several rows may share a ResponseId and
                    // TypeId.
                    mCmd.CommandText = @"CREATE TABLE IF NOT EXISTS map_response
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        ResponseId INTEGER,
                                        TypeId INTEGER,
                                        Data BLOB,
                                        StatusId INTEGER
                                    );";
                    mCmd.ExecuteNonQuery();

                    //Commit transaction
                    transaction.Commit();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Inserts the drawing as a new row and returns the generated row id in Data, or a failed
        /// Result with the exception text in Message.
        /// </summary>
        internal Result Save(MapDrawing drawing)
        {
            try
            {
                int newId = -1;
                using (SqliteConnection conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    using (var transaction = conn.BeginTransaction())
                    {
                        using (var mCmd = conn.CreateCommand())
                        {
                            mCmd.Transaction = transaction;
                            // No Id is supplied and no other column is unique, so the replace
                            // branch finds no conflict and each call adds a row.
                            mCmd.CommandText = @"insert or replace INTO map_response
                                                (ResponseId,TypeId,Data,StatusId) 
                                                VALUES 
                                                (@ResponseId,@TypeId,@Data,@StatusId);";
							// This second statement makes ExecuteScalar return the row id just
							// generated on this connection, e.g. 17 when the previous highest id
							// was 16.
							mCmd.CommandText += " select last_insert_rowid();";

							mCmd.Parameters.Add("ResponseId", DbType.Int32).Value = drawing.ResponseId;
                            mCmd.Parameters.Add("TypeId", DbType.Int32).Value = drawing.TypeId;
                            mCmd.Parameters.Add("Data", DbType.Binary).Value = drawing.Image;
                            mCmd.Parameters.Add("StatusId", DbType.Int32).Value = drawing.StatusId;

							// The scalar arrives as a boxed integer, and going through string and
							// int.Parse turns it into an int; the commit only happens after the id
							// has been read.
							newId = int.Parse(mCmd.ExecuteScalar().ToString());
							transaction.Commit();
                        }
                    }
                    conn.Close();
                }

                return new Result { Success = true, Data = newId };
            }
            catch (Exception ex)
            {
                return new Result { Success = false, Message = ex.ToString() };
            }
        }

		/// <summary>
		/// Replaces only the image of the row whose Id matches drawing.Id, leaving ResponseId,
		/// TypeId and StatusId untouched; an Id that matches no row changes nothing and still
		/// returns success.
		/// </summary>
		internal Result Update(MapDrawing drawing)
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
							mCmd.CommandText = @"update map_response set Data=@Data WHERE Id=@Id;";

							mCmd.Parameters.Add("Data", DbType.Binary).Value = drawing.Image;
							mCmd.Parameters.Add("Id", DbType.Int32).Value = drawing.Id;

							mCmd.ExecuteNonQuery();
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
		/// Re-keys every row for oldResponseId and typeId to newResponseId and sets their status.
		/// For example, rows with ResponseId 0 and TypeId 2 become ResponseId 42 with the given
		/// status; with no matching row it still reports success.
		/// </summary>
		internal Result UpdateStatus(int oldResponseId, int newResponseId, int typeId, int statusId)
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
							mCmd.CommandText = @"update map_response set ResponseId=@NewResponseId, StatusId=@StatusId WHERE ResponseId=@OldResponseId AND TypeId=@TypeId;";

							mCmd.Parameters.Add("NewResponseId", DbType.Int32).Value = newResponseId;
							mCmd.Parameters.Add("StatusId", DbType.Int32).Value = statusId;
							mCmd.Parameters.Add("OldResponseId", DbType.Int32).Value = oldResponseId;
							mCmd.Parameters.Add("TypeId", DbType.Int32).Value = typeId;

							mCmd.ExecuteNonQuery();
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
		/// Success is true both when a row is found, with the MapDrawing in Data, and when none is,
		/// with Data left unset, so callers must check Data rather than Success to tell the two
		/// apart.
		/// </summary>
		internal Result GetByResponse(int responseId, int typeId)
		{
			try
			{
				using (SqliteConnection conn = new SqliteConnection(mConnectionString))
				{
					Result ret = new Result { Success = false };
					conn.Open();
					using (SqliteCommand cmd = conn.CreateCommand())
					{

						cmd.CommandText = "Select * from map_response where ResponseId=@ResponseId AND TypeId=@TypeId;";
						cmd.Parameters.Add("ResponseId", DbType.Int32).Value = responseId;
						cmd.Parameters.Add("TypeId", DbType.Int32).Value = typeId;
						using (SqliteDataReader reader = cmd.ExecuteReader())
						{
							// Only the first matching row is read; any further rows with the same
							// ResponseId and TypeId are ignored.
							if (reader.Read())
							{
								MapDrawing drawing = new MapDrawing();
								drawing.Id = int.Parse(reader["Id"].ToString());
								// Taken from the argument rather than the row, since the WHERE
								// clause already makes the two equal.
								drawing.ResponseId = responseId;
								drawing.StatusId = int.Parse(reader["StatusId"].ToString());
								drawing.TypeId = int.Parse(reader["TypeId"].ToString());
								// A NULL Data column comes back as DBNull, which the as cast turns
								// into a null Image instead of throwing.
								drawing.Image = reader["Data"] as byte[];

								ret = new Result { Success = true, Data = drawing };
							}
							else
							{
								ret = new Result { Success = true };
							}
							reader.Close();
						}
					}
					conn.Close();
					return ret;
				}
			}
			catch (Exception ex)
			{
				return new Result { Success = false, Message = ex.ToString() };
			}
		}

		/// <summary>
		/// Removes all rows for the response and type pair; deleting nothing is still a success.
		/// </summary>
		internal Result DeleteByResponse(int responseId, int typeId)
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
							mCmd.CommandText = "delete from map_response where ResponseId=@ResponseId AND TypeId=@TypeId;";

							mCmd.Parameters.Add("ResponseId", DbType.Int32).Value = responseId;
							mCmd.Parameters.Add("TypeId", DbType.Int32).Value = typeId;

							mCmd.ExecuteNonQuery();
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
		/// Removes the single row with this Id; an unknown Id still returns success.
		/// </summary>
		internal Result Delete(int id)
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
							mCmd.CommandText = "delete from map_response where Id=@Id;";

							mCmd.Parameters.Add("Id", DbType.Int32).Value = id;

							mCmd.ExecuteNonQuery();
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
		/// Counts rows whose StatusId is 5, the same filter GetReadyForSync uses, and returns the
		/// number in Data.
		/// </summary>
		internal Result CountReadyForSync()
		{
			try
			{
				using (SqliteConnection conn = new SqliteConnection(mConnectionString))
				{
					Result ret = new Result { Success = false };
					conn.Open();
					using (SqliteCommand cmd = conn.CreateCommand())
					{

						cmd.CommandText = "select count(id) from map_response where StatusId=5;";
						
						using (SqliteDataReader reader = cmd.ExecuteReader())
						{
							if (reader.Read())
							{
								// The column is looked up by the text of the select expression, so
								// the two must stay identical if the query changes.
								ret = new Result { Data = int.Parse(reader["count(id)"].ToString()), Success = true };
							}
							reader.Close();
						}
					}
					conn.Close();
					return ret;
				}
			}
			catch (Exception ex)
			{
				return new Result { Success = false, Message = ex.ToString() };
			}
		}

		/// <summary>
		/// Loads every row with StatusId 5 into a list returned in Data; on success the list is
		/// empty when none match, never null.
		/// </summary>
		internal Result GetReadyForSync()
		{
			try
			{
				List<MapDrawing> drawings = new List<MapDrawing>();
				using (SqliteConnection conn = new SqliteConnection(mConnectionString))
				{
					conn.Open();
					using (SqliteCommand cmd = conn.CreateCommand())
					{
						cmd.CommandText = "select * from map_response where StatusId=5;";
						using (SqliteDataReader reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								MapDrawing drawing = new MapDrawing();
								drawing.Id = int.Parse(reader["Id"].ToString());
								drawing.ResponseId = int.Parse(reader["ResponseId"].ToString());
								drawing.StatusId = int.Parse(reader["StatusId"].ToString());
								drawing.TypeId = int.Parse(reader["TypeId"].ToString());
								drawing.Image = reader["Data"] as byte[];

								drawings.Add(drawing);
							}
							reader.Close();
						}
					}
					conn.Close();
				}
				return new Result { Success = true, Data = drawings };
			}
			catch (Exception ex)
			{
				return new Result { Success = false, Message = ex.ToString() };
			}
		}

		/// <summary>
		/// Deletes every drawing row but keeps the table, so Prepare is not needed again
		/// afterwards.
		/// </summary>
		internal Result Clean()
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
							mCmd.CommandText = "delete from map_response;";

							mCmd.ExecuteNonQuery();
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
