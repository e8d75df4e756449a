/*
 * Stores menu item definitions in a local SQLite database and reads them back as MenuItem objects,
 * together with their key/value properties and, for task menus, their text fields. Prepare creates
 * the database file and the two menu tables. Each save method writes inside one transaction, and
 * every method opens and closes its own connection. Every reader first loads all matching
 * ProjectMenu rows through a reader and closes it. Only then does it reuse the same command for
 * per-item lookups through GetProjectProperties and TaskTextFieldManager, which overwrite the
 * command's text and parameters. Most methods turn any exception into a Result with Success false
 * and the exception text.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using AppLibrary.Model;
using System.Threading.Tasks;

namespace AppLibrary.Database
{
    /// <summary>
    /// Keeps no state of its own; it relies on _dbFilePath and _connectionString inherited from
    /// DatabaseManager.
    /// </summary>
    public class ProjectMenuManager : DatabaseManager
    {
        /// <summary>
        /// Has to run before the other methods so the tables exist. CREATE TABLE IF NOT EXISTS
        /// leaves an existing table as it is, so repeated calls only create what is missing and
        /// never change the columns of a table already present.
        /// </summary>
        internal static void Prepare()
        {
            // CreateFile makes a new empty database file, so it is called only when the file is
            // absent, which keeps stored data intact.
            if (!File.Exists(_dbFilePath))
            {
                SqliteConnection.CreateFile(_dbFilePath);
            }

            using (SqliteConnection con = new SqliteConnection(_connectionString))
            {
                con.Open();
                // One command object serves both CREATE statements; only its CommandText is
                // swapped between them.
                SqliteCommand cmd = con.CreateCommand();

                // Id is declared INTEGER PRIMARY KEY, the key the INSERT OR REPLACE in
                // ProjectMenuSave collides on; flag columns hold 0 or 1 as INTEGER.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS ProjectMenu
                                    ( 
                                        Id INTEGER PRIMARY KEY, 
                                        Name TEXT,
                                        MasterTypeId INTEGER, 
                                        OrderBy INTEGER, 
                                        IconId INTEGER,
                                        AllowCreate INTEGER, 
                                        AllowSeeOwn INTEGER, 
                                        AllowSeeAll INTEGER
                                    );";
                // ExecuteNonQuery runs the DDL; its return value is not needed for CREATE
                // statements.
                cmd.ExecuteNonQuery();

                // Each property is its own row tied to a ProjectMenu row by MenuId, so one menu
                // can have many Key/Value rows.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS ProjectMenuProperties
                                    ( 
                                        MenuId INTEGER, 
                                        Key TEXT, 
                                        Value TEXT 
                                    );";
                cmd.ExecuteNonQuery();

                con.Close();
            }
        }

        /// <summary>
        /// Upserts every item in the list, its properties and its task text fields inside one
        /// transaction. On any exception Commit is skipped, and disposing the transaction rolls
        /// back everything written so far. A failed Result with ex.ToString() as Message is then
        /// returned. An empty list commits an empty transaction and still returns Success true.
        /// </summary>
        internal static Result ProjectMenuSave(List<MenuItem> types)
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(_connectionString))
                {
                    con.Open();
                    using (SqliteTransaction transaction = con.BeginTransaction())
                    {
                        using (SqliteCommand cmd = con.CreateCommand())
                        {
                            // Binding the transaction to the command puts every statement run
                            // through it into the same unit of work. That includes whatever
                            // TaskTextFieldManager.CreateFields executes with this command.
                            cmd.Transaction = transaction;

                            // Items are written in list order; if two items share an Id, the later
                            // one's row wins through the OR REPLACE.
                            foreach (MenuItem item in types)
                            {
                                // INSERT OR REPLACE keyed on Id means saving an existing Id
                                // replaces the whole row. Every column has to be supplied each
                                // time, or it falls back to its default.
                                cmd.CommandText = @"INSERT or REPLACE INTO ProjectMenu
                                                    (Id,Name,MasterTypeId,OrderBy,IconId,MandatoryPlacementText,AllowBarcodeAsLocation,AllowCreate,AllowSeeOwn,AllowSeeAll,AllowMapMarking, ColoringMode, AllowAnswerAllWithDefaultValue, IsForInspection, TerminologyLocationText, DefaultAddToDeadline, FilteredEntrepriseIds, AssigneeSetting, ModuleType, Active, ShowLocation) 
                                                    VALUES 
                                                    (@Id,@Name,@MasterTypeId,@OrderBy,@IconId,@MandatoryPlacementText,@AllowBarcodeAsLocation,@AllowCreate,@AllowSeeOwn,@AllowSeeAll,@AllowMapMarking, @ColoringMode, @AllowAnswerAllWithDefaultValue, @IsForInspection, @TerminologyLocationText, @DefaultAddToDeadline, @FilteredEntrepriseIds, @AssigneeSetting, @ModuleType, @Active, @ShowLocation)";

                                // Names are bound without the @ prefix; the code relies on the
                                // provider matching them to the @Id style placeholders in the
                                // text.
                                cmd.Parameters.Add(new SqliteParameter("Id", System.Data.DbType.Int32) { Value = item.Id });
                                cmd.Parameters.Add(new SqliteParameter("Name", System.Data.DbType.String) { Value = item.Name });
                                cmd.Parameters.Add(new SqliteParameter("MasterTypeId", System.Data.DbType.Int32) { Value = item.MasterTypeId });
                                cmd.Parameters.Add(new SqliteParameter("OrderBy", System.Data.DbType.Int32) { Value = item.OrderBy });
                                cmd.Parameters.Add(new SqliteParameter("IconId", System.Data.DbType.Int32) { Value = item.IconId });
                                // Booleans are written as 1 or 0; the readers below turn only the
                                // text "1" back into true.
                                cmd.Parameters.Add(new SqliteParameter("AllowCreate", System.Data.DbType.Int32) { Value = item.AllowCreate ? 1 : 0 });
                                cmd.Parameters.Add(new SqliteParameter("AllowSeeOwn", System.Data.DbType.Int32) { Value = item.AllowSeeOwn ? 1 : 0 });
                                cmd.Parameters.Add(new SqliteParameter("AllowSeeAll", System.Data.DbType.Int32) { Value = item.AllowSeeAll ? 1 : 0 });
                                cmd.Parameters.Add(new SqliteParameter("AllowMapMarking", System.Data.DbType.Int32) { Value = item.AllowMapMarking ? 1 : 0 });
                                // Enums are stored as their integer value; a member with value 2
                                // is written as 2 and restored by casting Int32.Parse of that
                                // text.
                                cmd.Parameters.Add(new SqliteParameter("ColoringMode", System.Data.DbType.Int16) { Value = (int)item.ColoringMode });
                                cmd.Parameters.Add(new SqliteParameter("IsForInspection", System.Data.DbType.Int32) { Value = item.IsForInspection ? 1 : 0 });
                                // AddWithValue lets the provider infer the column type from the
                                // .NET value instead of an explicit DbType.
                                cmd.Parameters.AddWithValue("MandatoryPlacementText", item.MandatoryPlacementText ? 1 : 0);
                                cmd.Parameters.AddWithValue("AllowAnswerAllWithDefaultValue", item.AllowAnswerAllWithDefaultValue ? 1 : 0);
                                cmd.Parameters.AddWithValue("TerminologyLocationText", item.TerminologyLocationText);
                                cmd.Parameters.AddWithValue("DefaultAddToDeadline", item.DefaultAddToDeadline);
                                cmd.Parameters.AddWithValue("FilteredEntrepriseIds", item.FilteredEntrepriseIds);
                                // AssigneeSetting is cast to int before storing, so combined flag
                                // values are kept as one integer.
                                cmd.Parameters.AddWithValue("AssigneeSetting", (int)item.AssigneeSetting);
                                cmd.Parameters.AddWithValue("AllowBarcodeAsLocation", item.AllowBarcodeAsLocation ? 1 : 0);
                                cmd.Parameters.AddWithValue("ModuleType", (int)item.ModuleType);
                                cmd.Parameters.AddWithValue("Active", item.Active ? 1 : 0);
                                cmd.Parameters.AddWithValue("ShowLocation", item.ShowLocation ? 1 : 0);
                                // One row per item; the properties and text fields below are
                                // written with the same command after this insert.
                                cmd.ExecuteNonQuery();

                                // Parameters are re-added for every item and every property, so
                                // they are cleared each time. Otherwise a second item would add
                                // duplicate names to the collection.
                                cmd.Parameters.Clear();

                                // A null Properties skips property rows entirely; an empty
                                // dictionary writes none.
                                if (item.Properties != null)
                                {
                                    foreach (var property in item.Properties)
                                    {
                                        // Rows already stored for this MenuId are not deleted
                                        // here; an existing row is replaced only when the insert
                                        // conflicts on a unique constraint.
                                        cmd.CommandText = @"insert or replace INTO ProjectMenuProperties
                                                            (MenuId,Key,Value)
                                                            VALUES
                                                            (@MenuId,@Key,@Value)";
                                        cmd.Parameters.Add(new SqliteParameter("MenuId", System.Data.DbType.Int32) { Value = item.Id });
                                        cmd.Parameters.Add(new SqliteParameter("Key", System.Data.DbType.String) { Value = property.Key });
                                        cmd.Parameters.Add(new SqliteParameter("Value", System.Data.DbType.String) { Value = property.Value });
                                        cmd.ExecuteNonQuery();
                                        // Cleared after each property so MenuId, Key and Value are
                                        // bound fresh for the next row.
                                        cmd.Parameters.Clear();
                                    }
                                }

                                // Receives the transactional command, with its parameters already
                                // cleared, and the item's TaskTextFields list.
                                TaskTextFieldManager.CreateFields(cmd, item.TaskTextFields);
                            }

                            // Reached only after every item was written; an exception anywhere
                            // above skips it and leaves nothing committed.
                            transaction.Commit();
                        }

                        con.Close();

                        // A successful save carries no Data; callers learn only that the writes
                        // committed.
                        return new Result() { Success = true };
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes into Message.
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Asynchronously reads every ProjectMenu row. Properties and task text fields are loaded
        /// only when withProperties is true; otherwise both are left as MenuItem constructs them.
        /// Exceptions are caught and discarded, and whatever items were parsed before the failure
        /// are returned, so a failure shows up only as a shorter or empty list.
        /// </summary>
        internal async static Task<List<MenuItem>> GetAllMenuItemsAsync(bool withProperties = false)
        {
            List<MenuItem> items = new List<MenuItem>();
            try
            {
                using (SqliteConnection conn = new SqliteConnection(_connectionString))
                {
                    await conn.OpenAsync();

                    using (SqliteCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM ProjectMenu";
                        // ExecuteReaderAsync and ReadAsync let the caller await the query row by
                        // row.
                        using (var reader = await cmd.ExecuteReaderAsync())
                        {
                            while (await reader.ReadAsync())
                            {
                                MenuItem item = new MenuItem();
                                // Each value is read as text and then parsed. A NULL in an integer
                                // column gives an empty string, which makes Int32.Parse throw and
                                // ends the whole read in the catch below.
                                item.Id = Int32.Parse(reader["Id"].ToString());
                                item.Name = reader["Name"].ToString();
                                item.MasterTypeId = Int32.Parse(reader["MasterTypeId"].ToString());
                                item.OrderBy = Int32.Parse(reader["OrderBy"].ToString());
                                item.IconId = Int32.Parse(reader["IconId"].ToString());
                                // A flag counts as true only when its text is exactly "1": a
                                // stored 1 gives true, while 0 or NULL gives false.
                                item.AllowCreate = reader["AllowCreate"].ToString().Equals("1") ? true : false;
                                item.AllowSeeAll = reader["AllowSeeAll"].ToString().Equals("1") ? true : false;
                                item.AllowSeeOwn = reader["AllowSeeOwn"].ToString().Equals("1") ? true : false;
                                item.MandatoryPlacementText = reader["MandatoryPlacementText"].ToString().Equals("1");
                                item.AllowMapMarking = reader["AllowMapMarking"].ToString().Equals("1");
                                item.ColoringMode = (ColoringMode)Int32.Parse(reader["ColoringMode"].ToString());
                                item.AllowBarcodeAsLocation = reader["AllowBarcodeAsLocation"].ToString().Equals("1");
                                item.ShowLocation = reader["ShowLocation"].ToString().Equals("1");
                                item.IsForInspection = reader["IsForInspection"].ToString().Equals("1");
                                item.AllowAnswerAllWithDefaultValue = reader["AllowAnswerAllWithDefaultValue"].ToString().Equals("1");
                                item.TerminologyLocationText = reader["TerminologyLocationText"].ToString();
                                // DefaultAddToDeadline is parsed as an integer, so it has to be
                                // stored as a whole number.
                                item.DefaultAddToDeadline = Int32.Parse(reader["DefaultAddToDeadline"].ToString());
                                item.FilteredEntrepriseIds = reader["FilteredEntrepriseIds"].ToString();
                                // The stored integer is cast straight to the enum, so values with
                                // no named member pass through unchanged.
                                item.AssigneeSetting = (AssigneeSettingFlag)Int32.Parse(reader["AssigneeSetting"].ToString());
                                item.ModuleType = (ModuleTypeEnum)Int32.Parse(reader["ModuleType"].ToString());

                                items.Add(item);
                            }

                            // The reader is finished here, and disposed by the using, before cmd
                            // is handed to the lookups below that replace its text and parameters.
                            reader.Close();
                        }

                        // With withProperties false the method runs just the one SELECT; with it
                        // true, each item adds one properties query, and each task item adds a
                        // text-field query.
                        if (withProperties)
                        {
                            foreach (var item in items)
                            {
                                // If the properties lookup fails, Data is null and the cast leaves
                                // Properties null instead of throwing.
                                item.Properties = (Dictionary<string, string>)GetProjectProperties(cmd, item.Id).Data;

                                if (item.MasterTypeId == 4) // Task
                                {
                                    item.TaskTextFields = TaskTextFieldManager.GetFields(cmd, item.Id);
                                }
                                else
                                {
                                    // Non-task items get an empty list rather than null, so
                                    // callers can enumerate TaskTextFields without a null check.
                                    item.TaskTextFields = new List<TaskTextField>();
                                }
                            }
                        }
                    }

                    conn.Close();
                }
            }
            catch (Exception) { }

            // Also returned after an exception, holding only the items parsed before it.
            return items;
        }
        /// <summary>
        /// Synchronously reads every ProjectMenu row and always loads properties and task text
        /// fields, returning the list as Data with Success true. An empty table gives an empty
        /// list. Any exception, including a parse failure on one row, discards the whole list and
        /// returns Success false with the exception text.
        /// </summary>
        internal static Result ProjectMenuGet()
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(_connectionString))
                {
                    // The list lives inside the using, so it leaves the method only on the success
                    // path.
                    List<MenuItem> types = new List<MenuItem>();
                    con.Open();
                    using (SqliteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM ProjectMenu";
                        // Columns are looked up by name, so their order in the table does not
                        // matter; each row becomes one MenuItem.
                        using (var rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                MenuItem item = new MenuItem();
                                item.Id = Int32.Parse(rdr["Id"].ToString());
                                item.Name = rdr["Name"].ToString();
                                item.MasterTypeId = Int32.Parse(rdr["MasterTypeId"].ToString());
                                item.OrderBy = Int32.Parse(rdr["OrderBy"].ToString());
                                item.IconId = Int32.Parse(rdr["IconId"].ToString());
                                item.AllowCreate = rdr["AllowCreate"].ToString().Equals("1") ? true : false;
                                item.AllowSeeAll = rdr["AllowSeeAll"].ToString().Equals("1") ? true : false;
                                item.AllowSeeOwn = rdr["AllowSeeOwn"].ToString().Equals("1") ? true : false;
                                item.MandatoryPlacementText = rdr["MandatoryPlacementText"].ToString().Equals("1");
                                item.AllowMapMarking = rdr["AllowMapMarking"].ToString().Equals("1");
                                item.ColoringMode = (ColoringMode)Int32.Parse(rdr["ColoringMode"].ToString());
                                item.AllowBarcodeAsLocation = rdr["AllowBarcodeAsLocation"].ToString().Equals("1");
                                item.Active = rdr["Active"].ToString().Equals("1");
                                item.IsForInspection = rdr["IsForInspection"].ToString().Equals("1");
                                item.AllowAnswerAllWithDefaultValue = rdr["AllowAnswerAllWithDefaultValue"].ToString().Equals("1");
                                item.TerminologyLocationText = rdr["TerminologyLocationText"].ToString();
                                item.DefaultAddToDeadline = Int32.Parse(rdr["DefaultAddToDeadline"].ToString());
                                item.FilteredEntrepriseIds = rdr["FilteredEntrepriseIds"].ToString();
                                item.AssigneeSetting = (AssigneeSettingFlag)Int32.Parse(rdr["AssigneeSetting"].ToString());
                                item.ShowLocation = rdr["ShowLocation"].ToString().Equals("1");
                                item.ModuleType = (ModuleTypeEnum)Int32.Parse(rdr["ModuleType"].ToString());

                                types.Add(item);
                            }

                            rdr.Close();
                        }

                        // Second pass over the finished list. With 10 items, of which 3 are tasks,
                        // it runs 10 property queries plus 3 text-field queries, all on the same
                        // command.
                        foreach (var item in types)
                        {
                            item.Properties = (Dictionary<string, string>)GetProjectProperties(cmd, item.Id).Data;

                            if (item.MasterTypeId == 4) // Task
                            {
                                item.TaskTextFields = TaskTextFieldManager.GetFields(cmd, item.Id);
                            }
                            else
                            {
                                item.TaskTextFields = new List<TaskTextField>();
                            }
                        }
                    }

                    con.Close();

                    // Data holds a List<MenuItem>, which callers cast back from object.
                    return new Result() { Success = true, Data = types };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Same as ProjectMenuGet but restricted to rows whose MasterTypeId equals masterTypeId.
        /// Passing 4 yields only task menus, each with its text fields loaded.
        /// </summary>
        internal static Result ProjectMenuGetFromType(int masterTypeId)
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(_connectionString))
                {
                    List<MenuItem> types = new List<MenuItem>();
                    con.Open();
                    using (SqliteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "SELECT * FROM ProjectMenu WHERE MasterTypeId = @MasterTypeId";
                        // This parameter stays on the command only until GetProjectProperties
                        // clears the collection for its own query.
                        cmd.Parameters.AddWithValue("MasterTypeId", masterTypeId);

                        using (var rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                MenuItem item = new MenuItem();
                                item.Id = Int32.Parse(rdr["Id"].ToString());
                                item.Name = rdr["Name"].ToString();
                                item.MasterTypeId = Int32.Parse(rdr["MasterTypeId"].ToString());
                                item.OrderBy = Int32.Parse(rdr["OrderBy"].ToString());
                                item.IconId = Int32.Parse(rdr["IconId"].ToString());
                                item.AllowCreate = rdr["AllowCreate"].ToString().Equals("1") ? true : false;
                                item.AllowSeeAll = rdr["AllowSeeAll"].ToString().Equals("1") ? true : false;
                                item.AllowSeeOwn = rdr["AllowSeeOwn"].ToString().Equals("1") ? true : false;
                                item.MandatoryPlacementText = rdr["MandatoryPlacementText"].ToString().Equals("1");
                                item.AllowMapMarking = rdr["AllowMapMarking"].ToString().Equals("1");
                                item.ColoringMode = (ColoringMode)Int32.Parse(rdr["ColoringMode"].ToString());
                                item.AllowBarcodeAsLocation = rdr["AllowBarcodeAsLocation"].ToString().Equals("1");
                                item.Active = rdr["Active"].ToString().Equals("1");
                                item.IsForInspection = rdr["IsForInspection"].ToString().Equals("1");
                                item.AllowAnswerAllWithDefaultValue = rdr["AllowAnswerAllWithDefaultValue"].ToString().Equals("1");
                                item.TerminologyLocationText = rdr["TerminologyLocationText"].ToString();
                                item.DefaultAddToDeadline = Int32.Parse(rdr["DefaultAddToDeadline"].ToString());
                                item.FilteredEntrepriseIds = rdr["FilteredEntrepriseIds"].ToString();
                                item.AssigneeSetting = (AssigneeSettingFlag)Int32.Parse(rdr["AssigneeSetting"].ToString());
                                item.ShowLocation = rdr["ShowLocation"].ToString().Equals("1");
                                item.ModuleType = (ModuleTypeEnum)Int32.Parse(rdr["ModuleType"].ToString());

                                types.Add(item);
                            }

                            rdr.Close();
                        }

                        // Every item here has MasterTypeId equal to masterTypeId, so either all of
                        // them load text fields or none does.
                        foreach (var item in types)
                        {
                            item.Properties = (Dictionary<string, string>)GetProjectProperties(cmd, item.Id).Data;

                            if (item.MasterTypeId == 4) // Task
                            {
                                item.TaskTextFields = TaskTextFieldManager.GetFields(cmd, item.Id);
                            }
                            else
                            {
                                item.TaskTextFields = new List<TaskTextField>();
                            }
                        }
                    }

                    con.Close();

                    // An unknown masterTypeId gives Success true with an empty list.
                    return new Result() { Success = true, Data = types };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Reads one menu item by Id, with its properties and task text fields. When no row
        /// matches, the newly constructed MenuItem is still returned with Success true. Its
        /// properties are looked up using its default Id, so a missing row shows only as an item
        /// that kept its constructed values.
        /// </summary>
        public static Result Get(int id)
        {
            try
            {
                MenuItem item = new MenuItem();
                using (SqliteConnection conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (SqliteCommand command = conn.CreateCommand())
                    {
                        command.CommandText = "Select * from ProjectMenu WHERE Id=@Id";
                        // Bound as a parameter; this value is dropped once GetProjectProperties
                        // clears the collection.
                        command.Parameters.AddWithValue("Id", id);

                        using (var reader = command.ExecuteReader())
                        {
                            // Id is the primary key declared in Prepare, so a single Read picks up
                            // the only possible row.
                            if (reader.Read())
                            {
                                item.Id = Int32.Parse(reader["Id"].ToString());
                                item.Name = reader["Name"].ToString();
                                item.MasterTypeId = Int32.Parse(reader["MasterTypeId"].ToString());
                                item.OrderBy = Int32.Parse(reader["OrderBy"].ToString());
                                item.IconId = Int32.Parse(reader["IconId"].ToString());
                                item.AllowCreate = reader["AllowCreate"].ToString().Equals("1") ? true : false;
                                item.AllowSeeAll = reader["AllowSeeAll"].ToString().Equals("1") ? true : false;
                                item.AllowSeeOwn = reader["AllowSeeOwn"].ToString().Equals("1") ? true : false;
                                item.AllowMapMarking = reader["AllowMapMarking"].ToString().Equals("1");
                                item.ColoringMode = (ColoringMode)Int32.Parse(reader["ColoringMode"].ToString());
                                item.AllowBarcodeAsLocation = reader["AllowBarcodeAsLocation"].ToString().Equals("1");
                                item.MandatoryPlacementText = reader["MandatoryPlacementText"].ToString().Equals("1");
                                item.Active = reader["Active"].ToString().Equals("1");
                                item.ShowLocation = reader["ShowLocation"].ToString().Equals("1");
                                item.IsForInspection = reader["IsForInspection"].ToString().Equals("1");
                                item.AllowAnswerAllWithDefaultValue = reader["AllowAnswerAllWithDefaultValue"].ToString().Equals("1");
                                item.TerminologyLocationText = reader["TerminologyLocationText"].ToString();
                                item.DefaultAddToDeadline = Int32.Parse(reader["DefaultAddToDeadline"].ToString());
                                item.FilteredEntrepriseIds = reader["FilteredEntrepriseIds"].ToString();
                                item.AssigneeSetting = (AssigneeSettingFlag)Int32.Parse(reader["AssigneeSetting"].ToString());
                                item.ModuleType = (ModuleTypeEnum)Int32.Parse(reader["ModuleType"].ToString());
                            }

                            reader.Close();
                        }

                        if (item != null)
                        {
                            // Runs after the reader is closed and reuses the same command, which
                            // GetProjectProperties rebinds with its own MenuId parameter.
                            item.Properties = (Dictionary<string, string>)GetProjectProperties(command, item.Id).Data;

                            if (item.MasterTypeId == 4) // Task
                            {
                                item.TaskTextFields = TaskTextFieldManager.GetFields(command, item.Id);
                            }
                            else
                            {
                                item.TaskTextFields = new List<TaskTextField>();
                            }
                        }
                    }

                    conn.Close();

                    // Data holds a single MenuItem, not a list as in the other readers.
                    return new Result() { Success = true, Data = item };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Replaces the whole project_menuItem table with the given links: all rows are deleted and
        /// the list is inserted in one transaction. Any exception is swallowed. Commit is then
        /// skipped, so disposing the transaction rolls back the delete as well and the previous
        /// links stay. Nothing tells the caller whether the save went through.
        /// </summary>
        public static void SaveProjectMenuRelation(List<ProjectMenuItem> projectMenuItems)
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(_connectionString))
                {
                    con.Open();
                    using (SqliteTransaction transaction = con.BeginTransaction())
                    {
                        using (SqliteCommand cmd = con.CreateCommand())
                        {
                            cmd.Transaction = transaction;

                            // The delete is unconditional, so links for any project missing from
                            // the list are removed too; an empty list leaves the table empty.
                            cmd.CommandText = "DELETE FROM project_menuItem;";
                            cmd.ExecuteNonQuery();

                            foreach (ProjectMenuItem item in projectMenuItems)
                            {
                                // After the full delete, OR REPLACE matters only if the list
                                // itself holds two entries that clash on a unique constraint; then
                                // the later one wins.
                                cmd.CommandText = @"insert or replace INTO project_menuItem
                                                    (ProjectId, MenuItemId, MandatoryDrawingMarking, HasSchemes) VALUES (@ProjectId, @MenuItemId, @MandatoryDrawingMarking, @HasSchemes)";

                                cmd.Parameters.Add(new SqliteParameter("ProjectId", System.Data.DbType.Int32) { Value = item.ProjectId });
                                cmd.Parameters.Add(new SqliteParameter("MenuItemId", System.Data.DbType.Int32) { Value = item.MenuItemId });
                                // Both flags are stored as 1 or 0; ProjectMenuGet(bool, int, int)
                                // reads MandatoryDrawingMarking back and filters on HasSchemes =
                                // 1.
                                cmd.Parameters.AddWithValue("MandatoryDrawingMarking", item.MandatoryDrawingMarking ? 1 : 0);
                                cmd.Parameters.AddWithValue("HasSchemes", item.HasSchemes ? 1 : 0);

                                cmd.ExecuteNonQuery();
                                // Cleared so the next link starts with an empty parameter
                                // collection.
                                cmd.Parameters.Clear();
                            }

                            // Only here do the delete and all inserts become visible together.
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads the menu items whose Id is in ids, with their properties and task text fields.
        /// They come back in the order SQLite returns them, not the order of ids. Ids with no row
        /// are simply absent, and an id listed twice yields one item.
        /// </summary>
        internal static Result Get(List<int> ids)
        {
            try
            {
                List<MenuItem> items = new List<MenuItem>();
                using (SqliteConnection conn = new SqliteConnection(_connectionString))
                {
                    conn.Open();
                    using (SqliteCommand command = conn.CreateCommand())
                    {
                        // The integers are joined into the IN list; for example ids 3, 7 and 12
                        // give WHERE Id IN (3,7,12).
                        command.CommandText = "Select * from ProjectMenu WHERE Id IN (" + string.Join(",", ids) + ")";

                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                MenuItem item = new MenuItem();
                                item.Id = Int32.Parse(reader["Id"].ToString());
                                item.Name = reader["Name"].ToString();
                                item.MasterTypeId = Int32.Parse(reader["MasterTypeId"].ToString());
                                item.OrderBy = Int32.Parse(reader["OrderBy"].ToString());
                                item.IconId = Int32.Parse(reader["IconId"].ToString());
                                item.AllowCreate = reader["AllowCreate"].ToString().Equals("1") ? true : false;
                                item.AllowSeeAll = reader["AllowSeeAll"].ToString().Equals("1") ? true : false;
                                item.AllowSeeOwn = reader["AllowSeeOwn"].ToString().Equals("1") ? true : false;
                                item.AllowBarcodeAsLocation = reader["AllowBarcodeAsLocation"].ToString().Equals("1");
                                item.MandatoryPlacementText = reader["MandatoryPlacementText"].ToString().Equals("1");
                                item.AllowMapMarking = reader["AllowMapMarking"].ToString().Equals("1");
                                item.ColoringMode = (ColoringMode)Int32.Parse(reader["ColoringMode"].ToString());
                                item.IsForInspection = reader["IsForInspection"].ToString().Equals("1");
                                item.AllowAnswerAllWithDefaultValue = reader["AllowAnswerAllWithDefaultValue"].ToString().Equals("1");
                                item.TerminologyLocationText = reader["TerminologyLocationText"].ToString();
                                item.DefaultAddToDeadline = Int32.Parse(reader["DefaultAddToDeadline"].ToString());
                                item.FilteredEntrepriseIds = reader["FilteredEntrepriseIds"].ToString();
                                item.AssigneeSetting = (AssigneeSettingFlag)Int32.Parse(reader["AssigneeSetting"].ToString());
                                item.ModuleType = (ModuleTypeEnum)Int32.Parse(reader["ModuleType"].ToString());
                                item.Active = reader["Active"].ToString().Equals("1");
                                item.ShowLocation = reader["ShowLocation"].ToString().Equals("1");

                                items.Add(item);
                            }

                            reader.Close();
                        }

                        // As in the other readers, the per-item lookups start only after the
                        // reader above is closed.
                        foreach (var item in items)
                        {
                            item.Properties = (Dictionary<string, string>)GetProjectProperties(command, item.Id).Data;

                            if (item.MasterTypeId == 4) // Task
                            {
                                item.TaskTextFields = TaskTextFieldManager.GetFields(command, item.Id);
                            }
                            else
                            {
                                item.TaskTextFields = new List<TaskTextField>();
                            }
                        }
                    }

                    conn.Close();

                    // Data is a List<MenuItem> that can be shorter than ids.
                    return new Result() { Success = true, Data = items };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Reads the menu items linked to masterProjectId through project_menuItem, each with
        /// MandatoryDrawingMarking taken from its link. With subProjectId 0 every linked item is
        /// returned. Otherwise the result is narrowed to items of MasterTypeId 1 or 4, plus items
        /// that qualify through schemes; inOfflineMode decides how scheme qualification is tested.
        /// Properties and task text fields are then loaded per item as in the other readers.
        /// </summary>
        internal static Result ProjectMenuGet(bool inOfflineMode, int masterProjectId, int subProjectId = 0)
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(_connectionString))
                {
                    List<MenuItem> types = new List<MenuItem>();
                    con.Open();
                    using (SqliteCommand cmd = con.CreateCommand())
                    {
                        // Bound before any branch because all three queries filter on
                        // pm.ProjectId.
                        cmd.Parameters.AddWithValue("ProjectId", masterProjectId);

                        // Zero stands for no subproject, so every menu linked to the master
                        // project is returned.
                        if (subProjectId == 0)
                        {
                            // DISTINCT compares whole rows, including pm.MandatoryDrawingMarking,
                            // so a menu linked twice with different values for that flag still
                            // comes back twice.
                            cmd.CommandText = string.Format(@"SELECT DISTINCT menu.*, pm.MandatoryDrawingMarking FROM ProjectMenu AS menu
                                                        INNER JOIN project_menuItem AS pm ON pm.MenuItemId = menu.Id
                                                        WHERE pm.ProjectId=@ProjectId;");
                        }
                        else
                        {
                            if (inOfflineMode)
                            {
                                // A menu passes if its MasterTypeId is 1 or 4, or if it has a
                                // scheme and one of these holds: the link's HasSchemes is 1, the
                                // scheme is assigned to the subproject, or the subproject has no
                                // project_scheme rows. For subproject 12 with no rows, COUNT is 0
                                // and every menu with a scheme passes. Once 12 has rows, only
                                // menus whose scheme is linked to 12, or whose link has HasSchemes
                                // 1, pass.
                                cmd.Parameters.AddWithValue("SubprojectId", subProjectId);

                                // The LEFT JOINs can yield one row per matching scheme and
                                // project_scheme pair; DISTINCT folds equal rows back into one per
                                // menu and link.
                                cmd.CommandText = string.Format(@"SELECT DISTINCT menu.*, pm.MandatoryDrawingMarking FROM ProjectMenu AS menu
                                                        INNER JOIN project_menuItem AS pm ON pm.MenuItemId = menu.Id
                                                        LEFT JOIN schemes AS sch ON menu.Id = sch.SchemeTypeId
                                                        LEFT JOIN project_scheme AS ps ON sch.Id = ps.SchemeId
                                                        WHERE pm.ProjectId=@ProjectId AND (menu.MasterTypeId IN (1, 4) 
                                                        OR (sch.Id IS NOT NULL AND (pm.HasSchemes = 1 OR
                                                        (ps.ProjectId = @SubprojectId OR (SELECT COUNT(psnew.ProjectId) FROM project_scheme AS psnew WHERE psnew.ProjectId = @SubprojectId) == 0))));");

                            }
                            else
                            {
                                // Here the schemes tables are not joined at all: a menu passes
                                // only by MasterTypeId 1 or 4 or by HasSchemes = 1 on its link.
                                cmd.Parameters.AddWithValue("SubprojectId", subProjectId);

                                cmd.CommandText = string.Format(@"SELECT DISTINCT menu.*, pm.MandatoryDrawingMarking FROM ProjectMenu AS menu
                                                        INNER JOIN project_menuItem AS pm ON pm.MenuItemId = menu.Id
                                                        WHERE pm.ProjectId=@ProjectId AND (menu.MasterTypeId IN (1, 4) 
                                                        OR pm.HasSchemes = 1);");

                            }
                        }

                        // All three queries return the ProjectMenu columns plus
                        // MandatoryDrawingMarking, so one row mapping serves every branch.
                        using (var rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                MenuItem item = new MenuItem();
                                item.Id = Int32.Parse(rdr["Id"].ToString());
                                item.Name = rdr["Name"].ToString();
                                item.MasterTypeId = Int32.Parse(rdr["MasterTypeId"].ToString());
                                item.OrderBy = Int32.Parse(rdr["OrderBy"].ToString());
                                item.IconId = Int32.Parse(rdr["IconId"].ToString());
                                item.AllowCreate = rdr["AllowCreate"].ToString().Equals("1") ? true : false;
                                item.AllowSeeAll = rdr["AllowSeeAll"].ToString().Equals("1") ? true : false;
                                item.AllowSeeOwn = rdr["AllowSeeOwn"].ToString().Equals("1") ? true : false;
                                item.AllowMapMarking = rdr["AllowMapMarking"].ToString().Equals("1");
                                item.AllowBarcodeAsLocation = rdr["AllowBarcodeAsLocation"].ToString().Equals("1");
                                item.MandatoryPlacementText = rdr["MandatoryPlacementText"].ToString().Equals("1");
                                // This column comes from project_menuItem rather than ProjectMenu,
                                // and only this reader sets it on MenuItem.
                                item.MandatoryDrawingMarking = rdr["MandatoryDrawingMarking"].ToString().Equals("1");
                                item.ColoringMode = (ColoringMode)Int32.Parse(rdr["ColoringMode"].ToString());
                                item.IsForInspection = rdr["IsForInspection"].ToString().Equals("1");
                                item.AllowAnswerAllWithDefaultValue = rdr["AllowAnswerAllWithDefaultValue"].ToString().Equals("1");
                                item.TerminologyLocationText = rdr["TerminologyLocationText"].ToString();
                                item.DefaultAddToDeadline = Int32.Parse(rdr["DefaultAddToDeadline"].ToString());
                                item.FilteredEntrepriseIds = rdr["FilteredEntrepriseIds"].ToString();
                                item.AssigneeSetting = (AssigneeSettingFlag)Int32.Parse(rdr["AssigneeSetting"].ToString());
                                item.ModuleType = (ModuleTypeEnum)Int32.Parse(rdr["ModuleType"].ToString());
                                item.Active = rdr["Active"].ToString().Equals("1");
                                item.ShowLocation = rdr["ShowLocation"].ToString().Equals("1");

                                types.Add(item);
                            }

                            rdr.Close();
                        }

                        // The lookups reuse cmd after the reader closes; GetProjectProperties
                        // removes the ProjectId and SubprojectId parameters before binding MenuId.
                        foreach (var item in types)
                        {
                            item.Properties = (Dictionary<string, string>)GetProjectProperties(cmd, item.Id).Data;

                            if (item.MasterTypeId == 4) // Task
                            {
                                item.TaskTextFields = TaskTextFieldManager.GetFields(cmd, item.Id);
                            }
                            else
                            {
                                item.TaskTextFields = new List<TaskTextField>();
                            }
                        }
                    }

                    con.Close();

                    // An unknown project, or one with no links, gives Success true with an empty
                    // list.
                    return new Result() { Success = true, Data = types };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Empties ProjectMenuProperties and then ProjectMenu with one command holding both
        /// statements; no transaction is opened around them. project_menuItem and the task text
        /// fields are not touched here.
        /// </summary>
        internal static Result ProjectMenuClear()
        {
            try
            {
                using (SqliteConnection con = new SqliteConnection(_connectionString))
                {
                    con.Open();
                    using (SqliteCommand cmd = con.CreateCommand())
                    {
                        cmd.CommandText = "delete from ProjectMenuProperties;";
                        // Appended to the same CommandText, so a single ExecuteNonQuery call runs
                        // both deletes, properties first.
                        cmd.CommandText += "delete from ProjectMenu;";

                        cmd.ExecuteNonQuery();
                    }

                    con.Close();

                    return new Result() { Success = true };
                }
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
        /// <summary>
        /// Shared helper for every reader. It works on the caller's command, clearing its
        /// parameters and replacing its CommandText, so the caller's own reader must already be
        /// finished. Data is a Key to Value dictionary, empty for a menu with no rows. On failure
        /// Data is null, which the callers' casts turn into a null Properties.
        /// </summary>
        static Result GetProjectProperties(SqliteCommand cmd, int menuId)
        {
            // Clearing before the try drops whatever parameters the caller's query used, such as
            // Id or ProjectId, before MenuId is added.
            cmd.Parameters.Clear();

            try
            {
                Dictionary<string, string> properties = new Dictionary<string, string>();

                cmd.CommandText = "Select * from ProjectMenuProperties WHERE MenuId=@MenuId";
                cmd.Parameters.Add(new SqliteParameter("MenuId", System.Data.DbType.Int32) { Value = menuId });

                // The reader is opened on the reused command, so any reader the caller had open on
                // it must already be closed.
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // When a Key appears in several rows for the same menu, the first row read
                        // is kept and later ones are ignored, so Add never throws on a repeated
                        // key.
                        if (!properties.ContainsKey(reader["Key"].ToString()))
                        {
                            properties.Add(reader["Key"].ToString(), reader["Value"].ToString());
                        }
                    }

                    reader.Close();
                }

                return new Result() { Success = true, Data = properties };
            }
            catch (Exception ex)
            {
                return new Result() { Success = false, Message = ex.ToString() };
            }
        }
    }
}
