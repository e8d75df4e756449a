/*
 * Stores projects, project folders and their link tables in a local SQLite file, and turns rows
 * back into Project and ProjectFolder objects. Callers reach the single instance through Current,
 * whose getter also rebuilds the static connection string that every connection here is opened
 * with. The Result-returning operations each open their own connection, and most start a
 * transaction. They then pass one SqliteCommand to helpers such as SaveProject, SaveProjectFolder,
 * GetProject and UpdateProjectFolderProjectIds, which reset its text and parameters each time they
 * use it. Reading a project also pulls contacts and badge counts from other managers, and a small
 * table tracks the five most recently opened project ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using System.Linq;
using static AppLibrary.Model.Contact;

namespace AppLibrary.Database
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Singleton data access for projects and folders. Each public operation opens its own
    /// connection, except the helpers that take a SqliteCommand, which join the caller's
    /// transaction.
    /// </summary>
    public class ProjectManager
    {
        /// <summary>
        /// Private, so the only way to get an instance is the Current property, which creates one
        /// lazily and then hands back the same object on every later read.
        /// </summary>
        private ProjectManager()
        {
        }

        /// <summary>
        /// These two statics are assigned only inside the Current getter. Every method builds its
        /// SqliteConnection from _connectionString, so the instance obtained from Current always
        /// carries the path that was current at that read.
        /// </summary>
        static string _dbFilePath = string.Empty;
        static string _connectionString = string.Empty;
        /// <summary>
        /// Created on the first read of Current and then reused for the life of the process. The
        /// instance holds no fields of its own; all state lives in the statics above.
        /// </summary>
        static ProjectManager _currentInstance;

        public static ProjectManager Current
        {
            get{
                if (_currentInstance == null)
                    _currentInstance = new ProjectManager();

                // The path and connection string are rebuilt on every access, so a change to
                // Constants.DBPath or CustomerDBName takes effect on the next call to Current.
                _dbFilePath = System.IO.Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                // Version=3 in a Mono.Data.Sqlite connection string selects the SQLite 3 file
                // format for the file at _dbFilePath.
                _connectionString = "Data Source=" + _dbFilePath + ";Version=3";

                return _currentInstance;
            }
		}

        /// <summary>
        /// Creates the database file if needed and the tables that are missing. CREATE TABLE IF NOT
        /// EXISTS never alters an existing table, so columns used elsewhere (QrCode, Type,
        /// HasSchemes...) must already exist in the schema.
        /// </summary>
        internal void Prepare()
        {
            // CreateFile makes an empty database file at the path built by Current. The tables are
            // then added on a separate connection inside one transaction.
            if (!File.Exists(_dbFilePath))
            {
                SqliteConnection.CreateFile(_dbFilePath);
            }

            using (var conn = new Mono.Data.Sqlite.SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var trans = conn.BeginTransaction())
                {
                    // One command is reused for every CREATE statement by replacing CommandText.
                    // Because it shares the transaction, an exception before Commit rolls back all
                    // of the tables created in this call when the transaction is disposed.
                    var cmd = conn.CreateCommand();
                    cmd.Transaction = trans;

                    cmd.CommandText =
                            @"CREATE TABLE IF NOT EXISTS project
                                        ( 
                                            Id INTEGER PRIMARY KEY, 
                                            ParentId INTEGER, 
                                            Name TEXT, 
                                            Description TEXT, 
                                            OrderBy INTEGER, 
                                            MasterProjectId INTEGER, 
                                            SubProjectCount INTEGER,
                                            CaseNumber TEXT,
                                            Adress TEXT,
                                            Zip TEXT,
                                            City TEXT
                                        );";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText =
                            @"CREATE TABLE IF NOT EXISTS project_menuItem
                                        ( 
                                            ProjectId INTEGER, 
                                            MenuItemId INTEGER 
                                        );";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText =
                                @"CREATE TABLE IF NOT EXISTS project_mapurl
                                        ( 
                                            ProjectId INTEGER, 
                                            MapUrl TEXT 
                                        );";
                    cmd.ExecuteNonQuery();

                    // ProjectIds is a comma-separated text column that GetProjectFolders parses.
                    // The projectFolder_project table below records folder membership as one row
                    // per folder and project pair.
                    cmd.CommandText =
                        @"CREATE TABLE IF NOT EXISTS projectFolder
                                        ( 
                                            Id INTEGER PRIMARY KEY, 
                                            ParentId INTEGER, 
                                            Name TEXT, 
                                            Description TEXT, 
                                            OrderBy INTEGER, 
                                            ProjectIds TEXT
                                        );";
                    cmd.ExecuteNonQuery();

                    cmd.CommandText =
                        @"CREATE TABLE IF NOT EXISTS projectFolder_project
                                        ( 
                                            FolderId INTEGER, 
                                            ProjectId INTEGER
                                        );";
                    cmd.ExecuteNonQuery();

                    // Rows are ordered from oldest to newest by Id. Because ProjectId is UNIQUE,
                    // each project appears at most once, and REPLACE in LatestProjectInsert relies
                    // on that constraint.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS latestProjects
                                        ( 
                                            Id INTEGER PRIMARY KEY,
                                            ProjectId INTEGER UNIQUE
                                        );";
                    cmd.ExecuteNonQuery();

                    // Id is the key that INSERT OR REPLACE in SaveProjectUser conflicts on, so a
                    // second row with the same Id overwrites the first.
                    cmd.CommandText = @"CREATE TABLE IF NOT EXISTS project_user
                                        (
                                            Id INTEGER PRIMARY KEY,
                                            ProjectId INTEGER,
                                            UserId INTEGER
                                        );";
                    cmd.ExecuteNonQuery();

                    trans.Commit();
                }

                conn.Close();
            }
        }

        /// <summary>
        /// Saves one level of the tree under parentId in a single transaction. It deletes stale
        /// folders, upserts the given folders, clears the child rows of each listed project and
        /// rewrites them, and for a folder parent resets that folder's project links. An exception
        /// leaves the transaction uncommitted, so disposing it rolls the whole level back, and the
        /// caller gets a failed Result holding the exception text.
        /// </summary>
        internal Result ProjectStructureSave(ProjectStructure data, int parentId)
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

                            //Clean deleted folders
                            var folderIds = data.Projects.Select(x=>x.Id);
                            // Folders under parentId whose Id is missing from data.Projects are
                            // deleted, so the set of ids to keep comes from the project list, not
                            // the folder list.
                            var removeFolders = GetProjectFolders(cmd, $"WHERE ParentId={parentId}").Where(x => !folderIds.Contains(x.Id));
                            // GetProjectFolders runs on this same command inside the transaction
                            // and returns a finished list. The Where filter therefore iterates a
                            // list in memory, and the command is free to be reused for each
                            // DELETE.
                            foreach (var f in removeFolders)
                            {
                                cmd.CommandText = $@"delete from projectFolder WHERE Id={f.Id};";
                                cmd.ExecuteNonQuery();
                            }

                            //Save folders
                            foreach (var f in data.ProjectFolders)
                            {
                                // Each folder is upserted by Id. If a folder's ProjectIds is set,
                                // SaveProjectFolder also rewrites its projectFolder_project links
                                // on the same command.
                                SaveProjectFolder(cmd, f);
                            }

                            // With no projects, allIds is empty and "IN ()" is passed to SQLite as
                            // it stands. The child rows of every listed project are cleared here
                            // so that SaveProject can insert them again.
                            var allIds = string.Join(",", data.Projects.Select(x => x.Id));
                            cmd.CommandText = $@"delete from project_mapurl WHERE ProjectId IN ({allIds});";
                            cmd.CommandText += $@"delete from project_menuItem WHERE ProjectId IN ({allIds});";
                            cmd.CommandText += $@"delete from ContactPerson WHERE ProjectId IN ({allIds});";
                            cmd.CommandText += $@"delete from Contact_Project WHERE ProjectId IN ({allIds});";
                            // All four DELETE statements are sent together as one batch and run in
                            // a single ExecuteNonQuery call inside the transaction.
                            cmd.ExecuteNonQuery();

                            //Save projects
                            foreach (var p in data.Projects)
                            {
                                // forOffline is false here, so menu item HasSchemes values are
                                // stored as the items give them.
                                SaveProject(cmd, p, false);
                            }

                            //Update projectfolder if inside a folder
                            if (parentId < 0)
                            {
                                // Example: with parentId -3 and projects 5 and 9, the links for
                                // folder -3 become exactly (-3,5) and (-3,9). For parentId 0 or
                                // above, the link table is not touched.
                                UpdateProjectFolderProjectIds(cmd, parentId, data.Projects.Select(x => x.Id).ToList());
                            }
                        }

                        trans.Commit();
                    }

                    conn.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                // Exceptions are not rethrown. Message carries ex.ToString(), stack trace
                // included, and the other Result-returning methods below follow the same pattern.
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        internal Project SearchByBarcode(string code)
        {
            var param = new Dictionary<string, object>();
            param.Add("Code", code);

            var projects = GetProject("WHERE QrCode = @Code", param);

            // The null-conditional check treats a null list the same as an empty one, and either
            // case gives null.
            if ((projects?.Count ?? 0) <= 0)
            {
                return null;
            }

            return projects[0];
        }

        /// <summary>
        /// Searches projects in parentId and in every folder below it. The recursive CTE follows
        /// projectFolder.ParentId downward from the start id, and matching is a substring LIKE on
        /// Name or CaseNumber.
        /// </summary>
        internal async Task<Result> SearchForProjects(int parentId, string searchString)
        {
            // Only Projects is filled. ProjectFolders stays an empty list in the returned
            // structure, so callers get a flat list of matches with no folder rows.
            var structure = new ProjectStructure()
            {
                Projects = new List<Project>(),
                ProjectFolders = new List<ProjectFolder>()
            };
			
			using (var conn = new SqliteConnection(_connectionString))
            {
                // There is no try/catch in this method. Unlike the synchronous methods, it reports
                // a database error as an exception from the returned task, not as a failed Result.
                await conn.OpenAsync();

                using (var cmd = conn.CreateCommand())
                {
                    // The recursive CTE starts from @ParentId and adds each folder whose ParentId
                    // is already in the set. For example, with -1 it collects -1, then the folders
                    // under -1, then their children. UNION drops ids already present, so the
                    // recursion stops once no new folder appears. The LEFT JOIN keeps projects
                    // that have no folder link, so they can still match on p.ParentId. The link
                    // columns FolderId and ProjectId do not share names with project columns, so
                    // lookups by name still hit the project row.
                    cmd.CommandText = 
                                @"WITH RECURSIVE Folders(id) AS
                                       (
                                        SELECT @ParentId
                                        UNION
                                        SELECT pf.Id FROM projectFolder pf, Folders f
                                        WHERE pf.ParentId = f.id
                                       )
                                       SELECT * FROM project p LEFT JOIN projectFolder_project ON projectFolder_project.ProjectId == p.Id WHERE (projectFolder_project.FolderId IN (SELECT id FROM Folders) OR p.ParentId = @ParentId) AND (p.Name LIKE '%' || @SearchString || '%' OR p.CaseNumber LIKE '%' || @SearchString || '%');";
                    cmd.Parameters.AddWithValue("ParentId", parentId);
                    // A null search string becomes "", and LIKE '%%' matches every row.
                    cmd.Parameters.AddWithValue("SearchString", searchString ?? "");

                    // Each row is built by GetNextProjectFromReader, which runs badge and task
                    // queries for every project. Unlike GetProject, this path does not load
                    // contacts.
                    using (var reader = await cmd.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            var project = GetNextProjectFromReader(reader);
                            structure.Projects.Add(project);
                        }
                    }
                }
            }

            return new Result() { Data = structure, Success = true };
        }

        /// <summary>
        /// Builds the view for one level: the folders directly under parentId plus the projects
        /// shown at that level. It picks one of four project queries depending on the sign of
        /// parentId and on whether a search string is given, and wraps any exception in a failed
        /// Result.
        /// </summary>
        internal Result ProjectStructureGetByParentId(int parentId, string searchString)
        {
            try
            {
                var param = new Dictionary<string, object>();
                param.Add("parentId", parentId);
                param.Add("searchString", searchString ?? "");

                var structure = new ProjectStructure();
                // Negative parentId means a folder: its projects come from the
                // projectFolder_project link table, and only Name is searched. A non-negative id
                // lists projects directly under it that belong to no folder.
                structure.ProjectFolders = GetProjectFolders($"where ParentId=@parentId", param);

                if(parentId < 0)
                {
                    //Get projects from current folder

                    var currentFolder = GetProjectFolders("where Id=@parentId", param).FirstOrDefault();
                    // If no folder row has Id equal to parentId, this method does not assign
                    // Projects, and only the child folders are filled in.
                    if (currentFolder != null)
                    {
                        // The Name filter is added only when searchString is non-empty. Example:
                        // parentId -2 with search "ab" lists the projects linked to folder -2
                        // whose Name contains "ab". CaseNumber is not searched in this branch.
                        structure.Projects = GetProject("INNER JOIN projectFolder_project ON projectFolder_project.ProjectId == project.Id WHERE projectFolder_project.FolderId=@parentId"+ (string.IsNullOrEmpty(searchString) ? "" : " AND Name LIKE '%' || @searchString || '%'"), param);
                    }
                }else
                {
                    if(string.IsNullOrWhiteSpace(searchString))
                    {
                        // The correlated COUNT subquery keeps only projects that have no
                        // projectFolder_project row. A project placed in a folder is therefore
                        // listed inside that folder and not again at this level.
                        structure.Projects = GetProject("WHERE ParentId=@parentId AND (SELECT Count(*) FROM projectFolder_project WHERE projectFolder_project.ProjectId == project.Id) == 0", param);
                    }else
                    {
                        // At the root, a search covers every project with ParentId <= 0, including
                        // those placed in folders.
                        if(parentId == 0)
                        {
                            structure.Projects = GetProject("WHERE ParentId <= 0 AND (Name LIKE '%' || @searchString || '%' OR CaseNumber LIKE '%' || @searchString || '%');", param);
                        }else
                        {
                            // At a non-root level, a search applies the same folder exclusion as
                            // the unfiltered case and matches Name or CaseNumber as substrings.
                            structure.Projects = GetProject("WHERE ParentId=@parentId AND (Name LIKE '%' || @searchString || '%' OR CaseNumber LIKE '%' || @searchString || '%') AND (SELECT Count(*) FROM projectFolder_project WHERE projectFolder_project.ProjectId == project.Id) == 0", param);
                        }
                    }
                }

                return new Result() { Success = true, Data = structure };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Deletes every folder row in one transaction. Links in projectFolder_project and the
        /// projects themselves are not touched here.
        /// </summary>
        internal Result ProjectFolderClear()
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

                            cmd.CommandText = "delete from projectFolder;";
                            cmd.ExecuteNonQuery();
                        }

                        trans.Commit();
                    }

                    conn.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Upserts each folder, and its links where ProjectIds is set, in one transaction, so an
        /// exception leaves none of the list saved. Unlike ProjectStructureSave, folders missing
        /// from the list are kept.
        /// </summary>
        internal Result ProjectFoldersSave(List<ProjectFolder> folders)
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

                            foreach (var folder in folders)
                            {
                                SaveProjectFolder(cmd, folder);
                            }
                        }

                        trans.Commit();
                    }

                    conn.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Empties the project table and its child tables in one batched command and one
        /// transaction. Contact is emptied completely here, whereas ProjectStructureSave removes
        /// only the rows tied to the listed projects. projectFolder, projectFolder_project,
        /// latestProjects and project_user keep their rows.
        /// </summary>
        internal Result ProjectClear()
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
                            
                            cmd.CommandText = "delete from project_mapurl;";
                            cmd.CommandText += "delete from project_menuItem;";
                            cmd.CommandText += "delete from ContactPerson;";
                            cmd.CommandText += "delete from Contact;";
                            cmd.CommandText += "delete from Contact_Project;";
                            cmd.CommandText += "delete from project;";
                            cmd.ExecuteNonQuery();
                        }

                        trans.Commit();
                    }

                    conn.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Saves the given projects in one transaction. forOffline is passed to SaveProject, where
        /// it forces each menu item's stored HasSchemes to 0.
        /// </summary>
        internal Result ProjectsSave(List<Project> projects, bool forOffline)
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

                            // Walks backwards and removes each saved project from the caller's
                            // list, so on success the list passed in ends up empty. If a save
                            // fails, the unsaved items remain.
                            for (int i = projects.Count - 1; i >= 0 ; i--)
                            {
                                SaveProject(cmd, projects[i], forOffline);
                                var p = projects[i];
                                // Removing the item from the list is the step with an effect.
                                // Setting p to null afterwards only clears the local variable.
                                projects.RemoveAt(i);
                                p = null;
                            }
                        }

                        trans.Commit();
                    }

                    conn.Close();
                }

                return new Result() { Success = true };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Returns every project with this ParentId as a plain List&lt;Project&gt; in Data. Unlike
        /// ProjectStructureGetByParentId, it includes projects linked into folders and applies no
        /// search.
        /// </summary>
        internal Result ProjectGetByParentId(int parentId)
        {
            try
            {
                var param = new Dictionary<string, object>();
                param.Add("parentId", parentId);

                var projects = GetProject("where ParentId=@parentId", param);

                return new Result() { Success = true, Data = projects };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// A COUNT with no GROUP BY always returns exactly one row, so Data is the number of
        /// matching projects, 0 when none match. Success stays false only if no row is read.
        /// </summary>
        internal Result ProjectCountGetByParentId(int parentId)
        {
            try
            {
                using (var conn = new SqliteConnection(_connectionString))
                {
                    var result = new Result() { Success = false };

                    conn.Open();

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "Select count(id) from project where ParentId=@parentId;";
                        cmd.Parameters.Add("parentId", System.Data.DbType.Int32).Value = parentId;

                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // The column is read by its expression text "count(id)", so the
                                // SELECT must keep that exact spelling.
                                result = new Result() { Data = int.Parse(reader["count(id)"].ToString()), Success = true};
                            }
                            reader.Close();
                        }
                    }
                    
                    conn.Close();

                    return result;
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Success depends on whether the row exists. A missing id gives Success false, Data null
        /// and no Message, which callers can tell apart from an exception by the empty Message.
        /// </summary>
        internal Result ProjectGetById(int id)
        {
            try
            {
                var param = new Dictionary<string, object>();
                param.Add("Id", id);

                var project = GetProject("where Id=@Id", param).FirstOrDefault();

                return new Result() { Success = project != null, Data = project };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Each distinct MasterProjectId is parsed from its text form. A NULL value reads as an
        /// empty string, int.Parse throws on it, and the whole call then returns a failed Result
        /// instead of a partial list.
        /// </summary>
        internal Result ProjectGetMasterProjectIds()
        {
            try
            {
                var ids = new List<int>();
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = @"Select DISTINCT MasterProjectId from project;";

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ids.Add(int.Parse(reader["MasterProjectId"].ToString()));
                            }
                            reader.Close();
                        }
                    }

                    conn.Close();
                }

                return new Result() { Success = true, Data = ids };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Example: project 30 has ParentId 12, and project 12 has ParentId 0. The loop reads 30
        /// and then 12, so the list is [name of 30, name of 12]. It stops because projectId is now
        /// 0, and the reversal gives [name of 12, name of 30].
        /// </summary>
        internal Result ProjectBreadcrumbs(int projectId)
        {
            try
            {
                var list = new List<string>();
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();

                    using (var trans = conn.BeginTransaction())
                    {
                        using (var cmd = conn.CreateCommand())
                        {
                            cmd.Transaction = trans;

                            // Climbs ParentId links up to the root, collecting names from child to
                            // top, then reverses them so the root comes first. It stops at a
                            // missing row or a non-positive parent, so a folder parent (negative)
                            // ends the path.
                            while (projectId > 0)
                            {
                                // Parameters are cleared each pass because the same command is
                                // reused for every level of the walk.
                                cmd.Parameters.Clear();
                                cmd.CommandText = "SELECT ParentId, Name FROM project WHERE Id=@Id;";
                                cmd.Parameters.Add("Id", System.Data.DbType.Int32).Value = projectId;

                                // cur holds the list length before the read. If the length is the
                                // same afterwards, no row had this Id.
                                var cur = list.Count;
                                using (var reader = cmd.ExecuteReader())
                                {
                                    if (reader.Read())
                                    {
                                        projectId = int.Parse(reader["ParentId"].ToString());
                                        list.Add(reader["Name"].ToString());
                                    }
                                }

                                if(cur == list.Count)
                                {
                                    //Nothing found, done
                                    break;
                                }
                            }
                           
                            trans.Commit();
                            list.Reverse();
                        }
                    }

                    conn.Close();
                }

                return new Result() { Success = true, Data = list };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Reads only the first matching row, and if there is none, Success is true with an empty
        /// string as Data. SaveProject stores map links under MasterProjectId, so that id is the
        /// one that finds a link written there.
        /// </summary>
        internal Result ProjectGetMapUrl(int id)
        {
            try
            {
                var mapUrl = string.Empty;
                using (var conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();

                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = string.Format(@"SELECT MapUrl FROM project_mapurl WHERE ProjectId=@ProjectId;");
                        cmd.Parameters.AddWithValue("ProjectId", id);

                        using (var reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                mapUrl = reader["MapUrl"].ToString();
                            }
                        }
                    }

                    conn.Close();
                }

                return new Result() { Success = true, Data = mapUrl };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }

        /// <summary>
        /// Writes every row in one transaction and reports only true or false, with the exception
        /// discarded. Rows that share an Id replace each other, so the last one in the list is the
        /// one kept.
        /// </summary>
        internal bool SaveProjectUser(List<ProjectUser> projectUsers)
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

                            cmd.CommandText = "INSERT OR REPLACE INTO project_user (Id, ProjectId, UserId) VALUES (@Id, @ProjectId, @UserId);";
                            // Parameters are cleared after each row so the next AddWithValue does
                            // not add duplicate names.
                            foreach (var pu in projectUsers)
                            {
                                cmd.Parameters.AddWithValue("Id", pu.Id);
                                cmd.Parameters.AddWithValue("ProjectId", pu.ProjectId);
                                cmd.Parameters.AddWithValue("UserId", pu.UserId);
                                cmd.ExecuteNonQuery();

                                cmd.Parameters.Clear();
                            }

                            trans.Commit();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Decrements every Id in latestProjects. This relies on no two rows colliding on the
        /// primary key after the shift.
        /// </summary>
        internal void LatestProjectsUpdateIndex()
        {
            var decreaseIdsSql = @"UPDATE latestProjects SET id = id - 1";
            // Runs on its own connection with no transaction. When LatestProjectInsert calls it,
            // the shift commits on its own, separately from that method's delete and insert.
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = decreaseIdsSql;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Example: ids 1 to 5 hold projects A to E, and F is opened. Row 1 (A) is deleted, ids 2
        /// to 5 shift to 1 to 4, and F gets the next row id, 5. If C is reopened from that state,
        /// its row at 3 is replaced by one at 6, leaving ids 1, 2, 4, 5 and 6. The gap is harmless
        /// because only relative order and the minimum are used.
        /// </summary>
        internal void LatestProjectInsert(int projectId)
        {
            // REPLACE on the UNIQUE ProjectId deletes any existing row for this project and
            // inserts a new one with a fresh, higher Id, which moves the project to the newest
            // position.
            var insertSql = string.Format(@"REPLACE INTO latestProjects (ProjectId) VALUES({0})", projectId);
            // MIN(id) picks the oldest entry, because each insert receives a higher row id than
            // the rows still present.
            var deleteSql = "DELETE FROM latestProjects WHERE id = (SELECT MIN(id) from latestProjects)";
            // SQLite has no BIT type, so the CAST keeps the integer count. Since ProjectId is
            // UNIQUE, that count is 0 or 1.
            var selectSql = "Select CAST(COUNT(*) AS BIT) as Res FROM  latestProjects WHERE projectId =" + projectId.ToString();
            var tableFull = false;

            // The list is capped at five entries. When it is full and the project is not already
            // in it, the oldest row (lowest Id) is removed first.
            var tableCount = CountTable("latestProjects");
            if (tableCount == 5)
            {
                tableFull = true;
            }

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = selectSql;

                    // This holds 1 if the project is already in the list. Re-adding an existing
                    // project never evicts another entry, because its own row is replaced instead.
                    var isInside = 0; 

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                isInside = reader.GetInt32(reader.GetOrdinal("Res"));
                            }

                            reader.Close();
                        }
                        if (tableFull && isInside == 0)
                        {
                            {
                                // The delete auto-commits on this connection, and the shift then
                                // runs on a second connection, so no single transaction wraps the
                                // delete, the shift and the insert.
                                cmd.CommandText = deleteSql;
                                cmd.ExecuteNonQuery();
                                //pga lag ID
                                LatestProjectsUpdateIndex();
                            }
                        }
                    
                    // The insert runs whether or not the project was already listed, so a repeat
                    // visit only moves that project to the newest position.
                    cmd.CommandText = insertSql;
                    cmd.ExecuteNonQuery();
                }
                conn.Close();
            }
        }

        /// <summary>
        /// Opens a connection for a one-off read outside any transaction and delegates to the
        /// overload that takes a command, which also loads contacts for top-level projects.
        /// </summary>
        private List<Project> GetProject(string where, Dictionary<string, object> param = null)
        {
            var l = new List<Project>();
            
            if (param == null) param = new Dictionary<string, object>();

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    l = GetProject(cmd, where, param);
                }

                conn.Close();
            }

            return l;
        }

        /// <summary>
        /// Returns the same project that ProjectGetById puts in Data, but directly. A missing id
        /// gives null, and an exception reaches the caller instead of being wrapped in a Result.
        /// </summary>
        public Project GetEntireProjectById(int id)
        {
            List<Project> l = new List<Project>();

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    l = GetProject(cmd, "WHERE Id =" + id.ToString(), new Dictionary<string, object>());
                }

                conn.Close();
            }
            if (l.Count > 0)
                return l[0];
            return null;
        }

        /// <summary>
        /// Expects every project column that SaveProject writes. A NULL in an int column makes
        /// int.Parse throw. Each project also runs several badge and task count queries in other
        /// managers.
        /// </summary>
        internal Project GetNextProjectFromReader(System.Data.Common.DbDataReader reader)
        {
            var p = new Project();
            p.Id = int.Parse(reader["Id"].ToString());
            p.ParentId = int.Parse(reader["ParentId"].ToString());
            p.Name = reader["Name"].ToString();
            p.Description = reader["Description"].ToString();
            p.OrderBy = int.Parse(reader["OrderBy"].ToString());
            p.MasterProjectId = int.Parse(reader["MasterProjectId"].ToString());
            // SubProjectCount is converted from the raw value rather than parsed from text. A
            // DBNull here makes Convert.ToInt32 throw, as int.Parse does for the other int
            // columns.
            p.SubProjectCount = Convert.ToInt32(reader["SubProjectCount"]);
            p.CaseNumber = reader["CaseNumber"].ToString();
            p.Address = reader["Adress"].ToString();
            p.Zip = reader["Zip"].ToString();
            p.City = reader["City"].ToString();
            // SaveProject stores this flag as 1 or 0, so only the text "1" reads back as true.
            p.ShowSchemeFolders = reader["ShowSchemeFolders"].ToString().Equals("1");
            p.ProjectList = reader["ProjectList"].ToString();

            // SaveProject writes Start with ToString(). It writes End with ToString() when End has
            // a value and as an empty string when it does not, and both are read back here from
            // that text.
            p.Start = StringExtensions.ToDatetime(reader["Start"].ToString());

            p.End = StringExtensions.ToDatetime(reader["End"].ToString());

            p.QrCode = reader["QrCode"].ToString();

            p.BadgeData = new BadgeData();

            // Only the first tuple of the returned counts is used, as (awaiting, overdue).
            var counts = PredefinedCheckpointManager.GetPredefinedCount(p.Id, 0);
            p.BuildingPartList = int.Parse(reader["BuildingPartList"].ToString());
            var counts1 = counts[0];
            var awaiting = counts1.Item1;
            var overdue = counts1.Item2;

            p.BadgeData.PredefinedCheckPointsAwaiting = awaiting;
            p.BadgeData.PredefinedCheckPointsOverdue = overdue;

            p.BadgeData.PartialSchemeHeaders = SchemeManager.Current.GetPartialResponseCount(p.Id, 0);
            p.BadgeData.LocalTaskCount = TaskManager.Current.CountLocalTasks(p.Id, 0);

            // One GetTaskCount call per task action fills the three counters, with each enum value
            // passed as its int.
            p.NumberOfTasksAwaitingCorrection = TaskManager.Current.GetTaskCount(p.Id, (int)GlobalConstants.TaskAction.AwaitingCorrection);
            p.NumberOfTasksDenied = TaskManager.Current.GetTaskCount(p.Id, (int)GlobalConstants.TaskAction.TaskDenied);
            p.NumberOfTasksAwaitingApproval = TaskManager.Current.GetTaskCount(p.Id, (int)GlobalConstants.TaskAction.AwaitingApproval);
            // SaveProject stores SerializeObject of this list. A null list is therefore stored as
            // the JSON text null and comes back here as null.
            p.EquipmentLists = JsonConvert.DeserializeObject<List<EquipmentList>>(reader["EquipmentLists"].ToString());
            // Type is stored as the enum's int value and cast back directly, so a number with no
            // named member still yields an enum value.
            p.Type = (ProjectType)int.Parse(reader["Type"].ToString());

            return p;
        }

        /// <summary>
        /// Runs the SELECT on the caller's command, and so inside its transaction if there is one.
        /// It builds every project first, then closes the reader and reuses the same command for
        /// the contact queries. The reader has to be closed first because the command cannot run
        /// another statement while its reader is open.
        /// </summary>
        internal List<Project> GetProject(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            var l = new List<Project>();

            if (param == null) param = new Dictionary<string, object>();

            // Clearing drops any parameters left from the caller's earlier use of this shared
            // command before the new ones are bound.
            cmd.Parameters.Clear();

            // The where text is inserted into the SQL verbatim, so callers must pass values
            // through param and not build them into the string.
            cmd.CommandText = string.Format("SELECT project.* FROM project {0};", where);

            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            //Build projects
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var p = GetNextProjectFromReader(reader);
                    l.Add(p);
                }

                reader.Close();
            }

            //Extend contact on parentprojects
            foreach (var parentProject in l)
            {
                // Only top-level projects, those with ParentId 0, get contacts loaded. This
                // matches SaveProject, which writes contacts only for them.
                if (parentProject.ParentId != 0)
                    continue;

                var p = new Dictionary<string, object>();
                p.Add("projectId", parentProject.Id);

                var w = "INNER JOIN Contact_Project as pc ON pc.ContactId=Id \n" +
                        "WHERE pc.ProjectId=@projectId";

                // The join text and its parameters go to ContactManager on this same command, so
                // the contact read shares the caller's connection and transaction.
                var c = ContactManager.Current.GetContact(cmd, w, p);

                foreach (var con in c)
                {
                    // A new dictionary is built for each contact because GetContactPerson needs
                    // both projectId and contactId, and the first dictionary was already handed to
                    // GetContact.
                    p = new Dictionary<string, object>();
                    p.Add("projectId", parentProject.Id);
                    p.Add("contactId", con.Id);

                    w = "WHERE ProjectId=@projectId AND ContactId=@contactId";
                    con.ContactPersons = ContactManager.Current.GetContactPerson(cmd, w, p);
                }

                // Contacts are split by type: OrganisationExternal goes to Contacts and
                // SubContracor goes to ContactsSubContractors. A contact of any other type is read
                // but kept in neither list.
                parentProject.Contacts = c.Where(x => x.Type == ContactType.OrganisationExternal).ToList();
                parentProject.ContactsSubContractors = c.Where(x => x.Type == ContactType.SubContracor).ToList();
            }

            return l;
        }

        /// <summary>
        /// Saves one project in its own transaction. The synchronous overload runs on a thread-pool
        /// thread through Task.Run, and Commit happens only after it returns. An exception comes
        /// out of the task, and the uncommitted transaction rolls back on dispose.
        /// </summary>
        internal async Task SaveProject(Project p)
        {
            using (var conn = new SqliteConnection(_connectionString))
            {
                await conn.OpenAsync();
                using (var trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        await Task.Run(() => SaveProject(cmd, p, false));
                    }
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Writes the project row and, for a top-level project, its contacts, map link and menu
        /// items, all on the caller's command so that every write joins the caller's transaction.
        /// Returns the stored Id, which it also writes back into p.Id.
        /// </summary>
        internal int SaveProject(SqliteCommand cmd, Project p, bool forOffline)
           {
            cmd.Parameters.Clear();
            // Upserts on Id, so saving an existing project overwrites the whole row; columns not
            // listed here are reset to their defaults.
            cmd.CommandText = @"insert or replace INTO project
                                (Id,ParentId,Name,Description,OrderBy,MasterProjectId,SubProjectCount,CaseNumber,Adress,Zip,City,ShowSchemeFolders,ProjectList, EquipmentLists, Start, End, Type, QrCode, BuildingPartList) 
                                    VALUES
                                (@Id,@parentId,@name,@description,@OrderBy,@masterProjectId,@subProjectCount,@CaseNumber,@Adress,@Zip,@City,@ShowSchemeFolders,@ProjectList, @EquipmentLists, @Start, @End, @Type, @QrCode, @BuildingPartList);";

            // Appending last_insert_rowid() lets ExecuteScalar return the stored row id, and the
            // next line writes that id back into p.Id.
            cmd.CommandText += " select last_insert_rowid();";
            cmd.Parameters.AddWithValue("Id", p.Id);
            cmd.Parameters.AddWithValue("ParentId", p.ParentId);
            cmd.Parameters.AddWithValue("Name", p.Name);
            cmd.Parameters.AddWithValue("Description", p.Description);
            cmd.Parameters.AddWithValue("OrderBy", p.OrderBy);
            cmd.Parameters.AddWithValue("MasterProjectId", p.MasterProjectId);
            cmd.Parameters.AddWithValue("SubProjectCount", p.SubProjectCount);
            cmd.Parameters.AddWithValue("CaseNumber", p.CaseNumber);
            cmd.Parameters.AddWithValue("Adress", p.Address);
            cmd.Parameters.AddWithValue("Zip", p.Zip);
            cmd.Parameters.AddWithValue("City", p.City);
            cmd.Parameters.AddWithValue("ShowSchemeFolders", p.ShowSchemeFolders ? 1 : 0);
            cmd.Parameters.AddWithValue("ProjectList", p.ProjectList);
            // EquipmentLists is stored as JSON text, and GetNextProjectFromReader deserializes it
            // back.
            cmd.Parameters.AddWithValue("EquipmentLists", JsonConvert.SerializeObject(p.EquipmentLists));
            cmd.Parameters.AddWithValue("Start", p.Start.ToString());
            cmd.Parameters.AddWithValue("End", p.End.HasValue ? p.End.Value.ToString() : "");
            cmd.Parameters.AddWithValue("Type", (int)p.Type);
            cmd.Parameters.AddWithValue("QrCode", p.QrCode);
            cmd.Parameters.AddWithValue("BuildingPartList", p.BuildingPartList);

            p.Id = int.Parse(cmd.ExecuteScalar().ToString());
            // Only top-level projects (ParentId 0) own contacts, map links and menu items; saving
            // a child project touches only the project row.
            if (p.ParentId == 0)
            {
                // Contacts for this project are deleted before re-saving, so an empty or null
                // contact list leaves the project with no contacts.
                ContactManager.Current.Delete(cmd, p.Id);

                if (p.Contacts != null && p.Contacts.Count > 0)
                {
                    foreach (var cont in p.Contacts)
                    {
                        // Both lists are saved the same way under the project's Id. On reading,
                        // GetProject splits contacts by ContactType, not by the list they were
                        // saved from.
                        ContactManager.Current.Save(cmd, cont, p.Id);
                    }
                }

                if (p.ContactsSubContractors != null && p.ContactsSubContractors.Count > 0)
                {
                    foreach (var cont in p.ContactsSubContractors)
                    {
                        ContactManager.Current.Save(cmd, cont, p.Id);
                    }
                }

                // The map link and menu items are keyed by MasterProjectId rather than p.Id, so
                // projects that share a master share one map link and one menu item set.
                if (!String.IsNullOrEmpty(p.MapUrl))
                {
                    //Cleanup first
                    cmd.CommandText = "DELETE FROM project_mapurl WHERE ProjectId=@ProjectId;";
                    cmd.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = p.MasterProjectId;
                    cmd.ExecuteNonQuery();

                    // In the schema Prepare creates, project_mapurl has no unique key. The DELETE
                    // above is therefore what keeps a single row per MasterProjectId.
                    cmd.Parameters.Clear();
                    cmd.CommandText = @"INSERT OR REPLACE INTO project_mapurl
                                        (ProjectId,MapUrl) VALUES (@ProjectId,@MapUrl)";
                    cmd.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = p.MasterProjectId;
                    cmd.Parameters.Add("MapUrl", System.Data.DbType.String).Value = p.MapUrl;
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }

                // With no menu items the existing rows are left in place; only a non-empty list
                // replaces them.
                if (p != null && p.ProjectMenuItems != null && p.ProjectMenuItems.Count > 0)
                {
                    //Cleanup first
                    cmd.CommandText = "DELETE FROM project_menuItem WHERE ProjectId=@ProjectId;";
                    cmd.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = p.MasterProjectId;
                    cmd.ExecuteNonQuery();

                    // Parameters are cleared after the delete and after every insert. Without
                    // that, each Add would stack a second parameter of the same name onto the
                    // reused command.
                    cmd.Parameters.Clear();
                    foreach (var pmi in p.ProjectMenuItems)
                    {
                        cmd.CommandText = @"INSERT OR REPLACE INTO project_menuItem
                                                    (ProjectId, MenuItemId, MandatoryDrawingMarking, HasSchemes) VALUES (@ProjectId, @MenuItemId, @MandatoryDrawingMarking, @HasSchemes)";
                        cmd.Parameters.Add("ProjectId", System.Data.DbType.Int32).Value = p.MasterProjectId;
                        cmd.Parameters.Add("MenuItemId", System.Data.DbType.Int32).Value = pmi.MenuItemId;
                        cmd.Parameters.AddWithValue("MandatoryDrawingMarking", pmi.MandatoryDrawingMarking ? 1 : 0);
                        // When saving for offline use, HasSchemes is always stored as 0, whatever
                        // the item says.
                        cmd.Parameters.AddWithValue("HasSchemes", forOffline ? 0 : (pmi.HasSchemes ? 1 : 0));
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }
            }

            return p.Id;
        }

        #region ProjectFolder

        /// <summary>
        /// Wraps the overload that takes a command, opening its own connection for reads made
        /// outside any transaction.
        /// </summary>
        List<ProjectFolder> GetProjectFolders(string where, Dictionary<string, object> param = null)
        {
            List<ProjectFolder> l = new List<ProjectFolder>();

            if (param == null) param = new Dictionary<string, object>();

            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    l = GetProjectFolders(cmd, where, param);
                }

                conn.Close();
            }

            return l;
        }

        internal List<ProjectFolder> GetProjectFolders(SqliteCommand cmd, string where, Dictionary<string, object> param = null)
        {
            List<ProjectFolder> l = new List<ProjectFolder>();

            if (param == null) param = new Dictionary<string, object>();
            
            // Clearing first matters because ProjectStructureSave reuses this command for deletes
            // and saves around this read.
            cmd.Parameters.Clear();
            // Results are always sorted by OrderBy, whatever the where clause says.
            cmd.CommandText = string.Format("SELECT projectFolder.* FROM projectFolder {0} ORDER BY OrderBy;", where);

            foreach (var p in param)
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }

            //Build projects
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var p = new ProjectFolder();
                    // Negative parentId values elsewhere in this class are looked up as folder
                    // Ids, so folder rows are expected to carry negative Ids.
                    p.Id = int.Parse(reader["Id"].ToString());
                    p.ParentId = int.Parse(reader["ParentId"].ToString());
                    p.Name = reader["Name"].ToString();
                    p.Description = reader["Description"].ToString();
                    p.OrderBy = int.Parse(reader["OrderBy"].ToString());

                    // ProjectIds is a comma-separated list, for example "12,40,7" gives [12, 40,
                    // 7]. Any non-numeric part makes int.Parse throw.
                    if (!string.IsNullOrWhiteSpace(reader["ProjectIds"].ToString()))
                    {
                        p.ProjectIds = reader["ProjectIds"].ToString().Split(',').Select(x => int.Parse(x)).ToList();
                    }

                    l.Add(p);
                }

                reader.Close();
            }

            return l;
        }

        /// <summary>
        /// Upserts the folder row on the caller's command. INSERT OR REPLACE rewrites the whole
        /// row, and ProjectIds is not among the columns written, so it ends up NULL. Membership is
        /// kept in projectFolder_project, which is updated below.
        /// </summary>
        internal int SaveProjectFolder(SqliteCommand cmd, ProjectFolder p)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"insert or replace INTO projectFolder
                                (Id,ParentId,Name,Description,OrderBy) 
                                VALUES
                                (@Id,@parentId,@name,@description,@OrderBy);";

            cmd.CommandText += " select last_insert_rowid();";
            cmd.Parameters.AddWithValue("Id", p.Id);
            cmd.Parameters.AddWithValue("ParentId", p.ParentId);
            cmd.Parameters.AddWithValue("Name", p.Name);
            cmd.Parameters.AddWithValue("Description", p.Description);
            cmd.Parameters.AddWithValue("OrderBy", p.OrderBy);
            cmd.ExecuteNonQuery();

            if(p.ProjectIds != null)
            {
                // A null ProjectIds leaves the existing links untouched, while an empty list
                // deletes them all through UpdateProjectFolderProjectIds.
                UpdateProjectFolderProjectIds(cmd, p.Id, p.ProjectIds);
            }

            return p.Id;
        }

        /// <summary>
        /// Replaces the folder's membership: the old links are deleted first, so an empty list
        /// leaves the folder with no projects.
        /// </summary>
        internal void UpdateProjectFolderProjectIds(SqliteCommand cmd, int id, List<int> ids)
        {
            cmd.Parameters.Clear();
            cmd.CommandText = @"DELETE FROM projectFolder_project WHERE FolderId=@FolderId;";
            cmd.Parameters.AddWithValue("FolderId", id);
            cmd.ExecuteNonQuery();

            foreach (var proj in ids)
            {
                cmd.Parameters.Clear();
                // In the link table Prepare creates, there is no key for OR REPLACE to conflict
                // on. The DELETE above is what clears the old links, and an id repeated in the
                // list is inserted twice.
                cmd.CommandText = @"insert or replace INTO projectFolder_project
                                (FolderId,ProjectId) 
                                VALUES
                                (@FolderId,@ProjectId);";
                cmd.Parameters.AddWithValue("FolderId", id);
                cmd.Parameters.AddWithValue("ProjectId", proj);
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        /// <summary>
        /// Returns the current latestProjects ids in whatever order SQLite yields them, since the
        /// query has no ORDER BY.
        /// </summary>
        List<int> LatestProjectTableId()
        {
            List<int> idList = new List<int>();
            var idSql = "SELECT id from latestProjects";
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = idSql;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            idList.Add(reader.GetInt32(reader.GetOrdinal("id")));
                        }
                        reader.Close();
                    }
                }
                conn.Close();
            }

            return idList;
        }

        /// <summary>
        /// Returns -1 if nothing is read. The table name is concatenated into the SQL, so it must
        /// be one of this class's own table names.
        /// </summary>
        int CountTable(string tableName)
        {
            int sqlResult = -1;

            var  tableCountSql = "SELECT COUNT(*) as Antal from " + tableName;
            
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = tableCountSql;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sqlResult = reader.GetInt32(reader.GetOrdinal("Antal"));
                        }
                        reader.Close();
                    }
                }
                conn.Close();
            }

            return sqlResult;
        }

        /// <summary>
        /// Returns at most five project ids. Example: ids 1 to 5 holding projects A to E give [E,
        /// D, C, B, A].
        /// </summary>
        internal List<int> LatestProjectsIds()
        {
            var latestProjects = new List<int>();
            
            var tableCount = CountTable("latestProjects");

            var idList = LatestProjectTableId();

            // Newest first, because a higher Id means the project was opened more recently. The
            // count and Id list fetched above are not used in the result.
            var selectSql = "SELECT lp.ProjectId from latestProjects lp ORDER BY lp.id DESC LIMIT 5";
            using (var conn = new SqliteConnection(_connectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = selectSql;
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var projectId = reader.GetInt32(reader.GetOrdinal("ProjectId"));
                            latestProjects.Add(projectId);
                        }
                        reader.Close();
                    }
                }

                conn.Close();
            }
            return latestProjects;
        }
    }
}
