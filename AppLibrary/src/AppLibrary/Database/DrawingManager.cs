/*
 * Keeps a local SQLite store of drawing folders, drawings with their image bytes, the links from
 * drawings to sub-projects, and the marks placed on drawings. Callers reach one lazily created
 * instance through Current, which also sets the database path and connection string, and Prepare
 * creates the file and tables. Each operation opens its own connection, mostly inside a
 * transaction, and reports through a Result holding Success, Data or the exception text. Saving a
 * folder tree runs SaveFolder, then the recursive SaveFolders, then DrawingsSave on one shared
 * command and transaction. Reading rebuilds the tree by recursing from a folder into its child
 * folders and then its drawings, and marks are stored with their points flattened into text.
 */
using System;
using System.Collections.Generic;
using Android.Util;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Drawing;

namespace AppLibrary.Database
{
    /// <summary>
    /// Has a private constructor, so the only instance comes from Current, and every method works
    /// against the static connection string that Current sets.
    /// </summary>
    public class DrawingManager
    {
        /// <summary>
        /// Images already stored for the project being saved, loaded by SaveFolder before it
        /// deletes the rows. DrawingsSave reads this list, so it holds data only while a SaveFolder
        /// call is running and is reset to null in that call's finally block.
        /// </summary>
        private List<Drawing> mDrawingsToKeep;

        private static DrawingManager cCurrentInstance;
        /// <summary>
        /// Each access recomputes the file path and connection string from Constants, not only the
        /// first one. A change to Constants.DBPath or Constants.CustomerDBName therefore takes
        /// effect on the next access, and any method that runs before Current is first read sees
        /// empty strings.
        /// </summary>
        public static DrawingManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new DrawingManager();
                }

                // Path.Combine joins the folder and file name with the platform separator. The
                // connection string asks for SQLite format version 3 on that file.
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath +
                                    ";Version=3";
                return cCurrentInstance;
            }
        }

        /// <summary>
        /// Static and initially empty. The Current getter fills it.
        /// </summary>
        private static string mDBFilePath = string.Empty;
        private static string mConnectionString = string.Empty;

        private DrawingManager()
        {
        }

        /// <summary>
        /// Must run after Current has been read, because it uses the static path. CREATE TABLE IF
        /// NOT EXISTS leaves a table that already exists exactly as it is, so running this again on
        /// an existing database neither changes columns nor loses rows.
        /// </summary>
        internal void Prepare()
        {
            // Creates an empty database file only when none exists, so an existing database is
            // kept.
            if (!File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }
            using (SqliteConnection connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    // One command, bound to the transaction, is reused for all five statements.
                    // Its text is replaced before each execution.
                    SqliteCommand command = connection.CreateCommand();
                    command.Transaction = transaction;
                    command.CommandText = @"CREATE TABLE IF NOT EXISTS drawing_folder
                                    ( 
                                        Id INTEGER PRIMARY KEY,
                                        FolderName Text,
                                        MasterProjectId INTEGER,
                                        MasterFolderId INTEGER,
                                        ParentId INTEGER,
                                        OrderBy INTEGER
                                    );";

                    command.ExecuteNonQuery();

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS drawing
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT, 
                                        UId GUID,
                                        MasterProjectId INTEGER,
                                        Name Text,
                                        HasImage INTEGER,
                                        Data BLOB,
                                        LastImageUsed TEXT,
                                        FolderId INTEGER,
                                        OrderBy INTEGER
                                    );";
                    command.ExecuteNonQuery();

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS drawing_response
                                    ( 
                                        Id INTEGER PRIMARY KEY AUTOINCREMENT,
                                        DrawingUId GUID,
                                        ResponseId INTEGER,
                                        TypeId INTEGER,
                                        Data BLOB,
                                        PosX INTEGER,
                                        PosY INTEGER,
                                        StatusId INTEGER
                                    );";
                    command.ExecuteNonQuery();

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS drawing_subproject
                                    ( 
                                        DrawingId INTEGER,
                                        ProjectId INTEGER
                                    );";
                    command.ExecuteNonQuery();

                    command.CommandText = @"CREATE TABLE IF NOT EXISTS markings
                                    ( 
                                        DrawingId INTEGER,
                                        ProjectId INTEGER
                                    );";
                    command.ExecuteNonQuery();

                    // All five tables are created together on commit. If any statement throws, the
                    // transaction is disposed without a commit and none of the tables are created.
                    transaction.Commit();
                }
                connection.Close();
            }
        }

        /// <summary>
        /// Empties the drawing, drawing_folder and drawing_subproject tables in one transaction.
        /// Marks in drawing_response and rows in markings are left alone.
        /// </summary>
        internal Result DrawingClear()
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // The three DELETE statements are joined into one command text and run
                            // with a single ExecuteNonQuery.
                            command.CommandText = "DELETE FROM drawing;";
                            command.CommandText += "DELETE FROM drawing_folder;";
                            command.CommandText += "DELETE FROM drawing_subproject;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
                        }
                    }
                    connection.Close();

                    return new Result() { Success = true };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Replaces everything stored for masterProjectId with the given tree. It first reads the
        /// image-bearing drawings it may reuse, then deletes the project's links, drawings and
        /// folders, then writes the tree back. All of this runs on one transaction, so a failure
        /// leaves the old data in place and comes back as Success = false.
        /// </summary>
        internal Result SaveFolder(DrawingFolder rootFolder, int masterProjectId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            // Only drawings that currently hold an image are loaded as reuse
                            // candidates. Drawings without an image have nothing to carry over.
                            string where = "WHERE MasterProjectId=@MasterProjectId AND HasImage=1";
                            Dictionary<string, object> param = new Dictionary<string, object>();
                            param.Add("MasterProjectId", masterProjectId);

                            // This must run before the DELETE below, because those rows and their
                            // image bytes no longer exist after it.
                            mDrawingsToKeep = GetDrawings(command, where, param);
                            // GetDrawings leaves its own parameters on the shared command.
                            // Clearing them keeps them out of the delete batch.
                            command.Parameters.Clear();

                            // The link rows are deleted first because this subquery finds them
                            // through drawing rows of the project. Once the next statement removes
                            // those rows, the subquery would match nothing.
                            command.CommandText = "DELETE FROM drawing_subproject WHERE DrawingId IN (SELECT ServerId FROM drawing WHERE MasterProjectId=@MasterProjectId);";
                            command.CommandText += "DELETE FROM drawing WHERE MasterProjectId=@MasterProjectId;";
                            command.CommandText += "DELETE FROM drawing_folder WHERE MasterProjectId=@MasterProjectId;";
                            // One parameter serves all three statements in the batch, since each
                            // refers to @MasterProjectId.
                            command.Parameters.Add("MasterProjectId", DbType.Int32).Value = masterProjectId;
                            command.ExecuteNonQuery();

                            // The root's own ParentId and MasterFolderId seed the recursion, so
                            // the top-level folders are written with the root's ParentId as their
                            // parent.
                            SaveFolders(command, rootFolder.Folders, masterProjectId, rootFolder.ParentId, rootFolder.MasterFolderId);
                            // Drawings that sit directly on the root are stored with FolderId 0.
                            // They are written after the whole folder hierarchy.
                            DrawingsSave(command, rootFolder.Drawings, 0);
                            transaction.Commit();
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
            finally
            {
                // Runs on success and on failure, so the reuse list never outlives this call.
                mDrawingsToKeep = null;
            }
        }

        /// <summary>
        /// Walks the tree depth first. Each folder is written, then its subfolders, then its own
        /// drawings, all through the caller's command and transaction. A folder's parentId is the
        /// Id of the folder that contains it.
        /// </summary>
        private void SaveFolders(SqliteCommand cmd, List<DrawingFolder> folders, int masterProjectId, int parentId, int masterFolderId)
        {
            foreach (DrawingFolder folder in folders)
            {
                cmd.Parameters.Clear();

                // A masterFolderId of 0 means this level has no master folder yet, so each
                // top-level folder becomes its own master and passes that Id down. Example: with
                // masterFolderId 0, folder 12 is stored with MasterFolderId 12, and its child 15
                // is stored with ParentId 12 and MasterFolderId 12.
                int mf = masterFolderId;
                if (mf == 0) mf = folder.Id;

                // INSERT OR REPLACE keyed on the folder Id. If the same Id appears twice in the
                // tree, the later row overwrites the earlier one.
                cmd.CommandText = $@"INSERT OR REPLACE INTO drawing_folder
                                    (Id,FolderName,MasterProjectId,MasterFolderId,ParentId,OrderBy) 
                                    VALUES 
                                    (@Id,@FolderName,@MasterProjectId,@MasterFolderId,@ParentId,@OrderBy)";

                cmd.Parameters.Add("Id", DbType.Int32).Value = folder.Id;
                cmd.Parameters.Add("FolderName", DbType.String).Value = folder.FolderName;
                cmd.Parameters.Add("MasterProjectId", DbType.Int32).Value = masterProjectId;
                cmd.Parameters.Add("MasterFolderId", DbType.Int32).Value = mf;
                cmd.Parameters.Add("ParentId", DbType.Int32).Value = parentId;
                cmd.Parameters.Add("OrderBy", DbType.Int32).Value = folder.OrderBy;

                cmd.ExecuteNonQuery();

                // The Count checks assume Folders and Drawings are non-null lists. Empty lists
                // simply skip the recursion.
                if (folder.Folders.Count > 0)
                {
                    SaveFolders(cmd, folder.Folders, masterProjectId, folder.Id, mf);
                }

                if (folder.Drawings.Count > 0)
                {
                    DrawingsSave(cmd, folder.Drawings, folder.Id);
                }
            }
        }

        /// <summary>
        /// Writes each drawing and its sub-project links through the shared command. It reads
        /// mDrawingsToKeep, so it must only be called while SaveFolder has that list filled.
        /// </summary>
        private void DrawingsSave(SqliteCommand cmd, List<Drawing> drawings, int folderId)
        {
            string query;

            foreach (Drawing drawing in drawings)
            {
                // Matches a stored copy by UId. When UIds repeat, FirstOrDefault takes the first
                // one in OrderBy order.
                Drawing d = mDrawingsToKeep.FirstOrDefault(x => x.UId == drawing.UId);

                // Only take the old image if new rev = old rev
                if (d != null)
                {
                    // Example: the stored copy has RevNr 3. An incoming RevNr 3 takes over its
                    // bytes, while RevNr 4 keeps whatever Image it already has, which may be null.
                    if (d.RevNr == drawing.RevNr)
                    {
                        drawing.Image = d.Image;
                    }
                }

                cmd.Parameters.Clear();

                // Two statement shapes are used. With image bytes, Data is written and HasImage is
                // 1. Without them, Data is left out of the column list and HasImage is 0.
                if (drawing.Image != null)
                {
                    query = $@"insert or replace INTO drawing
                            (RevId, UId, MasterProjectId, FolderId, Name, Data, HasImage, RevNr, LastImageUsed, OrderBy, IsOld, JpgWidth, JpgHeight, IsPdf, ServerId) 
                            VALUES
                            (@RevId, @UId, @MasterProjectId, @FolderId, @Name, @Data, @HasImage, @RevNr, @LastImageUsed, @OrderBy, @IsOld, @JpgWidth, @JpgHeight, @IsPdf, @ServerId);";

                    // The model object is flagged here too, so callers holding the tree see
                    // HasImage true after the save.
                    drawing.HasImage = true;

                    cmd.Parameters.Add("HasImage", DbType.Int32).Value = 1;
                    cmd.Parameters.Add("Data", DbType.Binary).Value = drawing.Image;
                }
                else
                {
                    query = $@"insert or replace INTO drawing
                            (RevId,UId,MasterProjectId, FolderId,Name,HasImage,RevNr,LastImageUsed,OrderBy,IsOld, JpgWidth, JpgHeight, IsPdf, ServerId) 
                            VALUES
                            (@RevId,@UId,@MasterProjectId,@FolderId,@Name,@HasImage,@RevNr,@LastImageUsed,@OrderBy,@IsOld, @JpgWidth, @JpgHeight, @IsPdf, @ServerId);";

                    cmd.Parameters.Add("HasImage", DbType.Int32).Value = 0;
                }

                // last_insert_rowid is appended so that ExecuteScalar returns the local rowid of
                // the row just written.
                cmd.CommandText = query;
                cmd.CommandText += " select last_insert_rowid();";

                // The incoming Id is kept as ServerId before Id is overwritten by the local rowid
                // below. The ServerId column and the link rows both use this value.
                drawing.ServerId = drawing.Id;

                cmd.Parameters.AddWithValue("ServerId", drawing.Id);
                cmd.Parameters.AddWithValue("RevId", drawing.RevId);
                cmd.Parameters.Add("UId", DbType.Guid).Value = drawing.UId;
                cmd.Parameters.Add("MasterProjectId", DbType.Int32).Value = drawing.MasterProjectId;
                cmd.Parameters.Add("FolderId", DbType.Int32).Value = folderId;
                cmd.Parameters.Add("Name", DbType.String).Value = drawing.Name;
                cmd.Parameters.Add("RevNr", DbType.Int32).Value = drawing.RevNr;
                // Today's date is stored as text. Readers parse it back with DateTime.TryParse.
                cmd.Parameters.Add("LastImageUsed", DbType.String).Value = DateTime.Today;
                cmd.Parameters.Add("OrderBy", DbType.Int32).Value = drawing.OrderBy;
                cmd.Parameters.AddWithValue("JpgWidth", drawing.JpgWidth);
                cmd.Parameters.AddWithValue("JpgHeight", drawing.JpgHeight);
                // IsPdf is always written as 1, whether or not bytes were supplied. IsOld is
                // written as the text "1" or "0".
                cmd.Parameters.AddWithValue("IsPdf", 1);
                cmd.Parameters.AddWithValue("IsOld", drawing.IsOld ? "1" : "0");

                // After this line drawing.Id is the local rowid, not the value the caller passed
                // in.
                drawing.Id = int.Parse(cmd.ExecuteScalar().ToString());

                // Each sub-project id becomes one link row keyed on ServerId. Parameters are
                // cleared first so that the drawing's parameters do not remain on the command.
                foreach (int projectId in drawing.SubProjectIds)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "INSERT INTO drawing_subproject(DrawingId, ProjectId) VALUES(@DrawingId, @ProjectId)";
                    cmd.Parameters.AddWithValue("DrawingId", drawing.ServerId);
                    cmd.Parameters.AddWithValue("ProjectId", projectId);

                    cmd.ExecuteNonQuery();
                }

                // Drops the bytes from the in-memory model once they are stored. HasImage stays
                // true, and later reads get the image back from the database.
                if (drawing.Image != null)
                    drawing.Image = null;
            }
        }
		
        /// <summary>
        /// Clears the bytes and flag for one row, matched on the local Id column. It has no
        /// try/catch, so database errors reach the caller.
        /// </summary>
        public void RemoveImageForDrawingWithId(int drawingId) {
            using (SqliteConnection connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        command.CommandText = "UPDATE drawing SET HasImage = 0, Data = NULL WHERE Id = @Id;";
                        command.Parameters.AddWithValue("Id", drawingId);
                        command.ExecuteNonQuery();
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a row from the current reader position into a Drawing. Both Id and ServerId are
        /// filled from the ServerId column, so a drawing read here carries the server id in Id,
        /// unlike GetDrawing and GetDrawingsWithoutFile, which read the local Id column.
        /// </summary>
        private Drawing GetNextDrawingFromReader(DbDataReader reader)
        {
            Drawing drawing = new Drawing();
            drawing.Id = int.Parse(reader["ServerId"].ToString());
            drawing.RevId = int.Parse(reader["RevId"].ToString());
            drawing.UId = Guid.Parse(reader["UId"].ToString());
            drawing.MasterProjectId = int.Parse(reader["MasterProjectId"].ToString());
            drawing.Name = reader["Name"].ToString();
            drawing.HasImage = reader["HasImage"].ToString().Equals("1");
            drawing.RevNr = int.Parse(reader["RevNr"].ToString());
            drawing.ServerId = int.Parse(reader["ServerId"].ToString());
            
            // The Data value is cast to byte[] only when HasImage is "1". Rows without an image
            // are never cast.
            var ms = reader["Data"];
            if (drawing.HasImage) {
                drawing.Image = (byte[]) ms;
            }

            // IsPdf "0" overrides the flag: the image is dropped and HasImage is false even if
            // bytes were loaded.
            if (reader["IsPdf"].ToString().Equals("0")) {
                drawing.Image = null;
                drawing.HasImage = false;
            }

            // A width or height that cannot be parsed, for example from a NULL column, comes out
            // as 0 without throwing.
            int.TryParse(reader["JpgWidth"].ToString(), out int jpgWidth);
            int.TryParse(reader["JpgHeight"].ToString(), out int jpgHeight);
            drawing.JpgWidth = jpgWidth;
            drawing.JpgHeight = jpgHeight;

            // When parsing fails, TryParse sets its out value to DateTime.MinValue, so the Today
            // starting value does not survive a failed parse.
            DateTime lastImageUsed = DateTime.Today;
            DateTime.TryParse(reader["LastImageUsed"].ToString(), out lastImageUsed);
            drawing.LastImageUsed = lastImageUsed;
            drawing.OrderBy = int.Parse(reader["OrderBy"].ToString());

            // Only the exact text "1" counts as true, which matches how DrawingsSave writes IsOld.
            drawing.IsOld = reader["IsOld"].ToString().Equals("1");

            return drawing;
        }

        /// <summary>
        /// The where text is inserted into the SQL as is, while param supplies its bound values.
        /// param must not be null, because it is enumerated without a check. Rows come back in
        /// OrderBy order, and each drawing then gets its sub-project ids.
        /// </summary>
        private List<Drawing> GetDrawings(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<Drawing> drawings = new List<Drawing>();

            cmd.Parameters.Clear();
            // Example: where "WHERE MasterProjectId=@MasterProjectId AND HasImage=1" gives SELECT
            // drawing.* FROM drawing WHERE MasterProjectId=@MasterProjectId AND HasImage=1 ORDER
            // BY OrderBy.
            cmd.CommandText = string.Format("SELECT drawing.* FROM drawing {0} ORDER BY OrderBy;", where);

            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            using (SqliteDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    drawings.Add(GetNextDrawingFromReader(reader));
                }
                //Close the reader
                reader.Close();
            }

            // The link lookups run only after the first reader is closed, since the same command
            // is reused for each query.
            foreach (var drawing in drawings)
            {
                drawing.SubProjectIds = new List<int>();
                cmd.CommandText = "SELECT * FROM drawing_subproject WHERE DrawingId=@DrawingId";
                cmd.Parameters.AddWithValue("DrawingId", drawing.ServerId);

                using (SqliteDataReader reader = cmd.ExecuteReader())
                {
                    // Only the first matching link row is read, so each drawing gets at most one
                    // ProjectId here.
                    if (reader.Read())
                    {
                        drawing.SubProjectIds.Add(int.Parse(reader["ProjectId"].ToString()));
                    }
                    //Close the reader
                    reader.Close();
                }
            }

            return drawings;
        }

        /// <summary>
        /// Fills df in place and returns it as Data. It reads df's child folders by ParentId,
        /// recurses into each child on a new connection, and keeps a child only if its subtree has
        /// drawings or folders. It then loads df's own drawings filtered by sub-project and scheme.
        /// A scheme of 0 means no scheme filter.
        /// </summary>
        internal Result GetDrawings(DrawingFolder df, int subProjectId, int schemeId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        // Children are found by ParentId = df.Id within df's MasterProjectId, in
                        // OrderBy order.
                        command.CommandText = $@"SELECT * FROM drawing_folder WHERE MasterProjectId=@MasterProjectId AND ParentId=@ParentId ORDER BY OrderBy;";
                        command.Parameters.Add("MasterProjectId", DbType.Int32).Value = df.MasterProjectId;
                        command.Parameters.Add("ParentId", DbType.Int32).Value = df.Id;

                        // All child rows are read into a list before recursing. Each recursive
                        // call opens its own connection while this reader is still open.
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            List<DrawingFolder> foldersAboveMasterFolder = new List<DrawingFolder>();

                            while (reader.Read())
                            {
                                DrawingFolder drawingFolder = new DrawingFolder();
                                drawingFolder.Id = int.Parse(reader["Id"].ToString());
                                drawingFolder.MasterProjectId = df.MasterProjectId;
                                drawingFolder.FolderName = reader["FolderName"].ToString();
                                drawingFolder.MasterProjectId = int.Parse(reader["MasterProjectId"].ToString());
                                drawingFolder.MasterFolderId = int.Parse(reader["MasterFolderId"].ToString());
                                drawingFolder.ParentId = int.Parse(reader["ParentId"].ToString());
                                drawingFolder.OrderBy = int.Parse(reader["OrderBy"].ToString());

                                foldersAboveMasterFolder.Add(drawingFolder);
                            }

                            // Replaces any Folders list df already had, so a repeated call does
                            // not add duplicates.
                            df.Folders = new List<DrawingFolder>();

                            foreach (DrawingFolder subFolder in foldersAboveMasterFolder)
                            {
                                // A child whose recursion fails is skipped quietly. Only its
                                // Success flag is checked.
                                var res = GetDrawings(subFolder, subProjectId, schemeId);
                                if (res.Success)
                                {
                                    DrawingFolder f = (DrawingFolder)res.Data;
                                    if (f != null)
                                    {
                                        // Only add the folder if it has subfolders or drawings
                                        if (f.Drawings.Count > 0 || f.Folders.Count > 0)
                                            df.Folders.Add(f);
                                    }
                                }
                            }

                            //Close the reader
                            reader.Close();
                        }

                        // These values bind the drawing query built below. The folder query's
                        // parameters stay on the command as well.
                        command.Parameters.AddWithValue("ProjectId", subProjectId);
                        command.Parameters.AddWithValue("MasterProjectId", df.MasterProjectId);
                        command.Parameters.AddWithValue("DrawingFolderId", df.Id);

                        string query = "";
                        // For scheme 0, the recursive CTE starts from subProjectId and adds every
                        // project whose ParentId is already in the set, giving that project and
                        // all its descendants. A drawing matches if it is linked to any of them,
                        // or if it has no links and belongs to the master project. GROUP BY
                        // d.ServerId collapses the extra rows that the LEFT JOIN produces for
                        // drawings with several links.
                        if (schemeId == 0) {
							query = $@"WITH RECURSIVE ProjectIds(Id) AS
                                      (
                                        SELECT @ProjectId
                                        UNION
                                        SELECT p.Id FROM project p, ProjectIds pi
                                        WHERE p.ParentId = pi.Id
                                      )
                                      SELECT * FROM drawing d
                                      LEFT JOIN drawing_subproject ds ON ds.DrawingId = d.ServerId
                                      WHERE d.FolderId = @DrawingFolderId AND ((ds.ProjectId IN(SELECT Id FROM ProjectIds) OR ((SELECT COUNT(sub.DrawingId) FROM drawing_subproject sub WHERE sub.DrawingId == d.ServerId) == 0 AND d.MasterProjectId = @MasterProjectId)))
                                      GROUP BY d.ServerId;";
						} else {
							// With a scheme, DrawingIds collects the drawings assigned to the
							// scheme for either the master or the sub-project. If that set is
							// empty, no restriction applies; otherwise only drawings in it are
							// returned. The link match here uses only subProjectId itself, without
							// its descendants.
							command.Parameters.AddWithValue("SchemeId", schemeId);
							query = $@"WITH DrawingIds(Id) AS
                                      (
                                            SELECT ps.DrawingId FROM project_scheme_single_drawing ps WHERE (ps.ProjectId = @MasterProjectId OR ps.ProjectId = @ProjectId) AND ps.SchemeId = @SchemeId
                                      )
                                      SELECT * FROM drawing d
                                      LEFT JOIN drawing_subproject ds ON ds.DrawingId = d.ServerId
                                      WHERE d.FolderId = @DrawingFolderId AND 
                                      ((ds.ProjectId = @ProjectId OR (SELECT COUNT(sub.DrawingId) FROM drawing_subproject sub WHERE sub.DrawingId == d.ServerId) == 0 AND d.MasterProjectId = @MasterProjectId)
                                      AND
                                      ((SELECT COUNT(Id) FROM DrawingIds) == 0 OR d.ServerId IN (SELECT Id FROM DrawingIds)))
                                      GROUP BY d.ServerId;";
						}
						
                        // Set before the query runs, so a failed query still leaves an empty list
                        // rather than null.
                        df.Drawings = new List<Drawing>();
						
						// Any error in the drawing query is swallowed. The folder is then returned
						// with Success true and no drawings.
						try {
							command.CommandText = query;

							using (SqliteDataReader reader = command.ExecuteReader())
							{
								while (reader.Read())
								{
									df.Drawings.Add(GetNextDrawingFromReader(reader));
								}
							}
						} catch (Exception) {
						}
                    }
                    connection.Close();
                }

                return new Result() { Success = true, Data = df };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Returns drawings that still need a file: HasImage 0 or IsPdf 0. Image bytes are never
        /// read, and Id here is the local rowid.
        /// </summary>
        internal Result GetDrawingsWithoutFile()
        {
            try
            {
                List<Drawing> drawings = new List<Drawing>();

                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"SELECT * FROM drawing WHERE HasImage = 0 OR IsPdf = 0;";

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                Drawing drawing = new Drawing();
                                // Unlike GetNextDrawingFromReader, Id comes from the local Id
                                // column and ServerId from its own column.
                                drawing.Id = int.Parse(reader["Id"].ToString());
                                drawing.ServerId = int.Parse(reader["ServerId"].ToString());
                                drawing.RevId = int.Parse(reader["RevId"].ToString());
                                drawing.UId = Guid.Parse(reader["UId"].ToString());
                                drawing.MasterProjectId = int.Parse(reader["MasterProjectId"].ToString());
                                drawing.Name = reader["Name"].ToString();
                                drawing.HasImage = reader["HasImage"].ToString().Equals("1");
                                drawing.RevNr = int.Parse(reader["RevNr"].ToString());

                                int.TryParse(reader["JpgWidth"].ToString(), out int jpgWidth);
                                int.TryParse(reader["JpgHeight"].ToString(), out int jpgHeight);

                                // Because Image is never set in this loop, this branch only forces
                                // HasImage to false for IsPdf 0 rows.
                                if (reader["IsPdf"].ToString().Equals("0"))
                                {
                                    drawing.Image = null;
                                    drawing.HasImage = false;
                                }

                                drawing.JpgWidth = jpgWidth;
                                drawing.JpgHeight = jpgHeight;

                                // On a parse failure this ends as DateTime.MinValue, as in
                                // GetNextDrawingFromReader.
                                DateTime lastImageUsed = DateTime.Today;
                                DateTime.TryParse(reader["LastImageUsed"].ToString(), out lastImageUsed);
                                drawing.LastImageUsed = lastImageUsed;
                                drawing.OrderBy = int.Parse(reader["OrderBy"].ToString());

                                drawing.IsOld = reader["IsOld"].ToString().Equals("1");

                                drawings.Add(drawing);

                            }
                            //Close the reader
                            reader.Close();
                        }

                        // Each drawing's links are loaded after the main reader has closed,
                        // reusing the same command.
                        foreach (var drawing in drawings)
                        {
                            drawing.SubProjectIds = new List<int>();
                            command.CommandText = "SELECT * FROM drawing_subproject WHERE DrawingId=@DrawingId";
                            // Links are looked up by ServerId, matching how DrawingsSave stores
                            // them.
                            command.Parameters.AddWithValue("DrawingId", drawing.ServerId);

                            using (SqliteDataReader reader = command.ExecuteReader())
                            {
                                // Only the first link row per drawing is added.
                                if (reader.Read())
                                {
                                    drawing.SubProjectIds.Add(int.Parse(reader["ProjectId"].ToString()));
                                }
                                //Close the reader
                                reader.Close();
                            }
                        }
                    }
                    connection.Close();
                    return new Result() { Success = true, Data = drawings };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Looks up one drawing by UId without its image bytes. When no row matches, the Result
        /// keeps Success false, though the link query below still runs.
        /// </summary>
        internal Result GetDrawing(Guid uid)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    // Success stays false unless a row is read. A missing UId is therefore
                    // reported as a failure with no Message.
                    Result res = new Result() { Success = false };
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        // If several rows share the UId, only the first is read.
                        command.CommandText = $@"Select * from drawing WHERE UId=@UId;";
                        command.Parameters.Add("UId", DbType.Guid).Value = uid;

                        Drawing drawing = new Drawing();
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                drawing.Id = int.Parse(reader["Id"].ToString());
                                drawing.ServerId = int.Parse(reader["ServerId"].ToString());
                                drawing.RevId = int.Parse(reader["RevId"].ToString());
                                drawing.UId = Guid.Parse(reader["UId"].ToString());
                                drawing.MasterProjectId = int.Parse(reader["MasterProjectId"].ToString());
                                drawing.Name = reader["Name"].ToString();
                                drawing.HasImage = reader["HasImage"].ToString().Equals("1");
                                drawing.RevNr = int.Parse(reader["RevNr"].ToString());

                                int.TryParse(reader["JpgWidth"].ToString(), out int jpgWidth);
                                int.TryParse(reader["JpgHeight"].ToString(), out int jpgHeight);

                                if (reader["IsPdf"].ToString().Equals("0"))
                                {
                                    drawing.Image = null;
                                    drawing.HasImage = false;
                                }

                                drawing.JpgWidth = jpgWidth;
                                drawing.JpgHeight = jpgHeight;

                                DateTime lastImageUsed = DateTime.Today;
                                DateTime.TryParse(reader["LastImageUsed"].ToString(), out lastImageUsed);
                                drawing.LastImageUsed = lastImageUsed;
                                drawing.OrderBy = int.Parse(reader["OrderBy"].ToString());

                                drawing.IsOld = reader["IsOld"].ToString().Equals("1");

                                // The same drawing object gets its SubProjectIds afterwards.
                                // Because Data references it, the Result sees that list.
                                res = new Result() { Success = true, Data = drawing };
                            }
                            //Close the reader
                            reader.Close();
                        }

                        // Runs even when no drawing row was found; the lookup then uses ServerId 0.
                        drawing.SubProjectIds = new List<int>();
                        command.CommandText = "SELECT * FROM drawing_subproject WHERE DrawingId=@DrawingId";
                        command.Parameters.AddWithValue("DrawingId", drawing.ServerId);

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                drawing.SubProjectIds.Add(int.Parse(reader["ProjectId"].ToString()));
                            }
                            //Close the reader
                            reader.Close();
                        }
                    }
                    connection.Close();
                    return res;
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Stores new image bytes for the row with the given local Id and marks it as having an
        /// image and IsPdf 1. An Id that matches no row changes nothing and still returns Success.
        /// </summary>
        internal Result UpdateDrawing(int drawingId, byte[] image)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = $@"update drawing set Data=@Data, IsPdf = @IsPdf, HasImage=@HasImage WHERE Id=@Id;";
                            command.Parameters.Add("Id", DbType.Int32).Value = drawingId;
                            command.Parameters.Add("Data", DbType.Binary).Value = image;
                            command.Parameters.Add("HasImage", DbType.Int32).Value = 1;
                            command.Parameters.AddWithValue("IsPdf", 1);
                            command.ExecuteNonQuery();
                            transaction.Commit();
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
        /// Returns the stored bytes for one drawing as Data. The batch also contains an UPDATE that
        /// stamps LastImageUsed with today's date for the same UId.
        /// </summary>
        internal Result GetDrawingData(Guid drawingUId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    Result res = new Result() { Success = false };
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"Select Data from drawing where UId=@UId;";
                        command.CommandText += $@"Update drawing set LastImageUsed=@LastImageUsed WHERE UId=@UId;";
                        command.Parameters.AddWithValue("UId", drawingUId);
                        command.Parameters.Add("LastImageUsed", DbType.String).Value = DateTime.Today;

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A NULL Data column comes back as DBNull, so the byte[] cast
                                // throws and the catch returns Success false with the exception
                                // text.
                                res = new Result() { Success = true, Data = (byte[])reader["Data"] };
                            }
                            //Close the reader
                            reader.Close();
                        }
                    }
                    connection.Close();
                    return res;
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Saves every mark with the same status in one transaction. No try/catch is present, so an
        /// exception goes to the caller and the transaction is disposed uncommitted.
        /// </summary>
        internal void SaveMarkedDrawings(List<MarkedDrawing> markings, int status)
        {
            using (SqliteConnection connection = new SqliteConnection(mConnectionString))
            {
                connection.Open();
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.Transaction = transaction;
                        foreach (MarkedDrawing marking in markings)
                        {
                            // Overwrites each caller object's StatusId with status before it is
                            // written, so the caller's list also shows the new status.
                            marking.StatusId = status;
                            SaveMarking(command, marking);
                        }

                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Writes one mark through the caller's command and transaction and returns
        /// last_insert_rowid. The caller's RowId is stored in the ResponseId column.
        /// </summary>
        internal int SaveMarking(SqliteCommand cmd, MarkedDrawing drawing)
        {
            cmd.CommandText = $@"INSERT OR REPLACE INTO drawing_response
                                            (DrawingUId,ResponseId,TypeId,PosX,PosY,StatusId,Coordinates,WithLines) 
                                            VALUES 
                                            (@DrawingUId,@ResponseId,@TypeId,@PosX,@PosY,@StatusId,@Coordinates,@WithLines); SELECT last_insert_rowid();";
            cmd.Parameters.Add("DrawingUId", DbType.Guid).Value = drawing.DrawingUId;
            cmd.Parameters.Add("ResponseId", DbType.Int32).Value = drawing.RowId;
            cmd.Parameters.Add("TypeId", DbType.Int32).Value = drawing.TypeId;
            cmd.Parameters.Add("WithLines", DbType.Boolean).Value = drawing.WithLines ? 1 : 0;

            cmd.Parameters.Add("PosX", DbType.Int32).Value = drawing.PosX;
            cmd.Parameters.Add("PosY", DbType.Int32).Value = drawing.PosY;

            // Points are flattened as X&Y pairs joined by |. Example: (3,4) and (10,20) become
            // "3&4|10&20", and no points give an empty string.
            List<string> points = new List<string>();
            foreach (var p in drawing.Points)
            {
                points.Add(p.X.ToString() + "&" + p.Y.ToString());
            }

            cmd.Parameters.AddWithValue("Coordinates", string.Join("|", points));
            cmd.Parameters.Add("StatusId", DbType.Int32).Value = drawing.StatusId;

            // The returned rowid is the Id of the inserted row, which UpdateMarkedDrawing and
            // DeleteMarkedDrawing use to find the row again.
            return int.Parse(cmd.ExecuteScalar().ToString());
        }

        /// <summary>
        /// Saves one mark in its own transaction. On success the new row Id is returned as Data.
        /// </summary>
        internal Result SaveMarkedDrawing(MarkedDrawing drawing)
        {
            // Starts at -1 so the variable has a value before SaveMarking assigns it.
            int lastRow = -1;
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            lastRow = SaveMarking(command, drawing);
                            transaction.Commit();
                        }
                    }
                    connection.Close();
                }

                return new Result() { Success = true, Data = lastRow };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Rewrites the position, points and WithLines of the row whose Id matches drawing.Id.
        /// ResponseId, TypeId and StatusId stay as they are.
        /// </summary>
        internal Result UpdateMarkedDrawing(MarkedDrawing drawing)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = $@"update drawing_response set PosX=@PosX, PosY=@PosY, Coordinates=@Coordinates, WithLines=@WithLines WHERE Id=@Id;";
                            command.Parameters.Add("PosX", DbType.Int32).Value = drawing.PosX;
                            command.Parameters.Add("PosY", DbType.Int32).Value = drawing.PosY;
                            command.Parameters.Add("Id", DbType.Int32).Value = drawing.Id;
                            command.Parameters.Add("WithLines", DbType.Boolean).Value = drawing.WithLines ? 1 : 0;

                            // Uses the same X&Y|X&Y text format as SaveMarking, so the readers
                            // below can parse it.
                            List<string> points = new List<string>();
                            foreach (var p in drawing.Points)
                            {
                                points.Add(p.X.ToString() + "&" + p.Y.ToString());
                            }
                            command.Parameters.AddWithValue("Coordinates", string.Join("|", points));

                            command.ExecuteNonQuery();
                            transaction.Commit();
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
        /// Moves every mark with oldResponseId and typeId to newResponseId and sets its status.
        /// With no matching rows it still returns Success.
        /// </summary>
        internal Result UpdateMarkedDrawingStatus(int oldResponseId, int newResponseId, int typeId, int statusId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = $@"update drawing_response set ResponseId=@NewResponseId, StatusId=@StatusId WHERE ResponseId=@OldResponseId AND TypeId=@TypeId;";
                            command.Parameters.Add("NewResponseId", DbType.Int32).Value = newResponseId;
                            command.Parameters.Add("StatusId", DbType.Int32).Value = statusId;
                            command.Parameters.Add("OldResponseId", DbType.Int32).Value = oldResponseId;
                            command.Parameters.Add("TypeId", DbType.Int32).Value = typeId;
                            command.ExecuteNonQuery();
                            transaction.Commit();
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
        /// Returns null both when no row has this Id and when any exception occurs, because the
        /// catch below is empty.
        /// </summary>
        internal MarkedDrawing GetMarkedDrawingById(int id)
        {
            MarkedDrawing md = null;

            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    Result res = new Result() { Success = false };
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"SELECT * FROM drawing_response WHERE Id=@Id;";
                        command.Parameters.AddWithValue("Id", id);

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                md = new MarkedDrawing();
                                md.Id = int.Parse(reader["Id"].ToString());
                                md.DrawingUId = Guid.Parse(reader["DrawingUId"].ToString());
                                md.RowId = int.Parse(reader["ResponseId"].ToString());
                                md.StatusId = int.Parse(reader["StatusId"].ToString());
                                md.TypeId = int.Parse(reader["TypeId"].ToString());
                                md.PosX = int.Parse(reader["PosX"].ToString());
                                md.PosY = int.Parse(reader["PosY"].ToString());
                                md.WithLines = reader["WithLines"].ToString().Equals("1");

                                // Splitting "" gives one empty entry, which the whitespace filter
                                // drops, so an empty Coordinates value yields an empty list.
                                // Example: "3&4|10&20" becomes (3,4) and (10,20).
                                string[] points = reader["Coordinates"].ToString().Split('|');
                                List<MarkedDrawing.Coord> coordinates = new List<MarkedDrawing.Coord>();
                                foreach (string p in points.Where(x => !string.IsNullOrWhiteSpace(x)))
                                {
                                    coordinates.Add(new MarkedDrawing.Coord()
                                    {
                                        X = int.Parse(p.Split('&')[0]),
                                        Y = int.Parse(p.Split('&')[1])
                                    });
                                }

                                md.Coordinates = coordinates;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Stays null if no row was read or parsing threw partway through.
            return md;
        }

        /// <summary>
        /// Looks up the first mark for a response and type. No match returns Success true with Data
        /// null, which callers can tell apart from a failure, where Success is false.
        /// </summary>
        internal Result GetMarkedDrawingByResponse(int responseId, int typeId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    Result res = new Result() { Success = false };
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"SELECT * FROM drawing_response where ResponseId=@ResponseId AND TypeId=@TypeId;";
                        command.Parameters.Add("ResponseId", DbType.Int32).Value = responseId;
                        command.Parameters.Add("TypeId", DbType.Int32).Value = typeId;

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                MarkedDrawing md = new MarkedDrawing();
                                md.Id = int.Parse(reader["Id"].ToString());
                                md.DrawingUId = Guid.Parse(reader["DrawingUId"].ToString());
                                // RowId is taken from the argument, which equals the ResponseId
                                // column for the matched row.
                                md.RowId = responseId;
                                md.StatusId = int.Parse(reader["StatusId"].ToString());
                                md.TypeId = int.Parse(reader["TypeId"].ToString());
                                md.PosX = int.Parse(reader["PosX"].ToString());
                                md.PosY = int.Parse(reader["PosY"].ToString());
                                md.WithLines = reader["WithLines"].ToString().Equals("1");

                                string[] points = reader["Coordinates"].ToString().Split('|');
                                List<MarkedDrawing.Coord> coordinates = new List<MarkedDrawing.Coord>();
                                foreach (string p in points.Where(x => !string.IsNullOrWhiteSpace(x)))
                                {
                                    coordinates.Add(new MarkedDrawing.Coord()
                                    {
                                        X = int.Parse(p.Split('&')[0]),
                                        Y = int.Parse(p.Split('&')[1])
                                    });
                                }

                                md.Coordinates = coordinates;

                                res = new Result() { Success = true, Data = md };
                            }
                            else
                            {
                                res = new Result() { Success = true };
                            }
                            //Close the reader
                            reader.Close();
                        }
                    }
                    connection.Close();
                    return res;
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Returns every mark of typeId whose ResponseId is in ids. Each int in ids is written into
        /// the SQL text as a number, while TypeId is bound as a parameter.
        /// </summary>
        public Result GetDrawingMarkingsByTaskIdsAndMenuItem(int[] ids, int typeId)
        {
            List<MarkedDrawing> markedDrawings = new List<MarkedDrawing>();
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    Result res = new Result() { Success = false };
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"Select * from drawing_response WHERE TypeId=@TypeId AND ResponseId IN (" + string.Join(",", ids) + ");";
                        command.Parameters.Add("TypeId", DbType.Int32).Value = typeId;

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {

                            while (reader.Read())
                            {
                                MarkedDrawing md = new MarkedDrawing();
                                md.Id = int.Parse(reader["Id"].ToString());
                                md.DrawingUId = Guid.Parse(reader["DrawingUId"].ToString());
                                md.RowId = int.Parse(reader["ResponseId"].ToString());
                                md.StatusId = int.Parse(reader["StatusId"].ToString());
                                md.TypeId = int.Parse(reader["TypeId"].ToString());
                                md.PosX = int.Parse(reader["PosX"].ToString());
                                md.PosY = int.Parse(reader["PosY"].ToString());
                                md.WithLines = reader["WithLines"].ToString().Equals("1");

                                string[] points = reader["Coordinates"].ToString().Split('|');
                                List<MarkedDrawing.Coord> coordinates = new List<MarkedDrawing.Coord>();
                                // This loop has no empty-entry filter. An entry that fails to
                                // parse, including the empty entry from an empty Coordinates
                                // value, is written to the console and skipped, and the rest of
                                // the row is kept.
                                foreach (string p in points)
                                {
                                    try
                                    {
                                        coordinates.Add(new MarkedDrawing.Coord()
                                        {
                                            X = int.Parse(p.Split('&')[0]),
                                            Y = int.Parse(p.Split('&')[1])
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex.Message);
                                    }
                                }

                                md.Coordinates = coordinates;

                                markedDrawings.Add(md);
                            }

                            // An empty result still returns Success true with an empty list.
                            res = new Result() { Success = true, Data = markedDrawings };
                            //Close the reader
                            reader.Close();
                        }
                    }
                    connection.Close();
                    return res;
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Deletes every mark that has this ResponseId and TypeId, not only the first one.
        /// </summary>
        internal Result DeleteMarkedDrawingByResponse(int responseId, int typeId)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = $@"delete from drawing_response where ResponseId=@ResponseId AND TypeId=@TypeId;";
                            command.Parameters.Add("ResponseId", DbType.Int32).Value = responseId;
                            command.Parameters.Add("TypeId", DbType.Int32).Value = typeId;
                            command.ExecuteNonQuery();
                            transaction.Commit();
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
        /// Deletes one mark by its row Id. An unknown Id changes nothing and still returns Success.
        /// </summary>
        internal Result DeleteMarkedDrawing(int id)
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = $@"DELETE FROM drawing_response WHERE Id=@Id;";
                            command.Parameters.Add("Id", DbType.Int32).Value = id;
                            command.ExecuteNonQuery();
                            transaction.Commit();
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
        /// Counts marks whose StatusId is 5 and returns the count as an int in Data.
        /// </summary>
        internal Result MarkedDrawingCountReadyForSync()
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    Result res = new Result() { Success = false };
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"select count(id) from drawing_response where StatusId=5;";

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // SQLite names the column after the expression exactly as written
                                // in the query, so the reader looks it up by "count(id)".
                                res = new Result() { Data = int.Parse(reader["count(id)"].ToString()), Success = true };
                            }
                            //Close the reader
                            reader.Close();
                        }
                    }
                    connection.Close();
                    return res;
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Loads all marks whose StatusId is 5. A row that fails to parse is skipped quietly, so
        /// one bad row does not fail the whole read.
        /// </summary>
        internal Result MarkedDrawingReadyForSync()
        {
            try
            {
                List<MarkedDrawing> markedDrawings = new List<MarkedDrawing>();
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteCommand command = connection.CreateCommand())
                    {
                        command.CommandText = $@"select * from drawing_response where StatusId=5;";

                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                MarkedDrawing md = new MarkedDrawing();
                                md.Id = int.Parse(reader["Id"].ToString());
                                // The try wraps everything after Id, so a bad Guid, number or
                                // point drops only that row before it is added.
                                try
                                {
                                    md.DrawingUId = new Guid(reader["DrawingUId"].ToString());
                                    md.RowId = int.Parse(reader["ResponseId"].ToString());
                                    md.StatusId = int.Parse(reader["StatusId"].ToString());
                                    md.TypeId = int.Parse(reader["TypeId"].ToString());
                                    md.PosX = int.Parse(reader["PosX"].ToString());
                                    md.PosY = int.Parse(reader["PosY"].ToString());
                                    md.WithLines = reader["WithLines"].ToString().Equals("1");

                                    string[] points = reader["Coordinates"].ToString().Split('|');
                                    List<MarkedDrawing.Coord> coordinates = new List<MarkedDrawing.Coord>();
                                    foreach (string p in points)
                                    {
                                        // IsNullOrWhiteSpace already covers the empty case, so
                                        // empty pieces from an empty Coordinates value are skipped
                                        // instead of failing the row.
                                        if (!string.IsNullOrEmpty(p) && !string.IsNullOrWhiteSpace(p))
                                        {
                                            coordinates.Add(new MarkedDrawing.Coord()
                                            {
                                                X = int.Parse(p.Split('&')[0]),
                                                Y = int.Parse(p.Split('&')[1])
                                            });
                                        }
                                    }

                                    md.Coordinates = coordinates;

                                    markedDrawings.Add(md);
                                }
                                catch (Exception)
                                {
                                }
                            }

                            //Close the reader
                            reader.Close();
                        }
                    }
                    connection.Close();
                }

                return new Result() { Success = true, Data = markedDrawings };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Deletes every mark in drawing_response, whatever its status, in one transaction.
        /// </summary>
        internal Result MarkedDrawingClean()
        {
            try
            {
                using (SqliteConnection connection = new SqliteConnection(mConnectionString))
                {
                    connection.Open();
                    using (SqliteTransaction transaction = connection.BeginTransaction())
                    {
                        using (SqliteCommand command = connection.CreateCommand())
                        {
                            command.Transaction = transaction;
                            command.CommandText = "delete from drawing_response;";
                            command.ExecuteNonQuery();
                            transaction.Commit();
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
    }
}
