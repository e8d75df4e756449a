/*
 * Keeps a local copy of product, equipment and equipment-administration data in the customer
 * SQLite database, together with records made on the device that wait for upload. Writes go
 * through Save, which runs one statement per item, or Execute; both return a Result. Reads go
 * through Query, which gives an empty list or null when the query fails. Every call runs in Run on
 * its own connection inside one transaction, reads included. Nested lists and whole objects are
 * stored as JSON text, dates as round-trip strings, and bools as 1/0. The *Async and
 * Task-returning methods only move the same synchronous work onto Task.Run. Current must be read
 * before any call because it sets the connection string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Model;
using Mono.Data.Sqlite;
using Newtonsoft.Json;

namespace AppLibrary.Database
{
    using Task = System.Threading.Tasks.Task;

    /// <summary>
    /// Local store of products and product groups, equipment (task equipment and, flagged
    /// IsForAdministration, equipment administration), equipment field lists, inspections, log
    /// entries, statuses, storages, storage task events and task equipment responses. Nested lists
    /// are kept as JSON text. Every method opens its own connection.
    /// </summary>
    public class ProductManager
    {
        /// <summary>
        /// The settings are kept as JSON under this key in SettingsManager, not in a table of this
        /// class.
        /// </summary>
        private const string SettingsKey = "EquipmentAdministrationSettings";

        private static ProductManager cCurrentInstance;
        private static string mDBFilePath = string.Empty;
        /// <summary>
        /// Set by Current on every read, in the same way as the path; since the constructor is
        /// private, it is filled before any method runs.
        /// </summary>
        private static string mConnectionString = string.Empty;

        public static ProductManager Current
        {
            get
            {
                if (cCurrentInstance == null)
                {
                    cCurrentInstance = new ProductManager();
                }

                // Recomputed on every read of Current, so methods use the path from the latest
                // read.
                mDBFilePath = Path.Combine(Constants.DBPath, Constants.CustomerDBName);
                mConnectionString = "Data Source=" + mDBFilePath + ";Version=3";
                return cCurrentInstance;
            }
        }

        private ProductManager()
        {
        }

        /// <summary>
        /// Columns that DBUpdater adds later (Product.Price, Equipment.IsForAdministration,
        /// EquipmentFieldList.StatusSchemes/DefaultInspectionFrequency/DefaultInspectionSchemeId,
        /// EquipmentField.Highlighted/DefaultValue/IsUnique, Storage_Eq_Task_Event.AutoCreateNewMaterial,
        /// EquipmentInspection.IsUploaded, TaskEquipmentResponse.Done) are left to it.
        /// </summary>
        internal void Prepare()
        {
            // Only a missing file is created, so existing data is kept.
            if (!File.Exists(mDBFilePath))
            {
                SqliteConnection.CreateFile(mDBFilePath);
            }
            // The Result of Run is discarded, so a failing CREATE leaves Prepare returning
            // normally.
            Run(cmd =>
            {
                // Equipment has no primary key, so one Id can be stored twice, once as task
                // equipment and once as administration equipment; EquipmentSql keeps the two
                // apart. The UNIQUE constraint on TaskEquipmentResponse is what makes its INSERT
                // OR REPLACE and UPDATE OR REPLACE replace rows.
                cmd.CommandText = @"CREATE TABLE IF NOT EXISTS Product
                                    (Id INTEGER PRIMARY KEY, EquipmentFieldListId INTEGER, Number TEXT, Name TEXT, IsDummy INTEGER, ProductGroupIds TEXT, Scheme TEXT);
                                CREATE TABLE IF NOT EXISTS ProductGroup
                                    (Id INTEGER PRIMARY KEY, Name TEXT, ParentId INTEGER);
                                CREATE TABLE IF NOT EXISTS Equipment
                                    (Id INTEGER, Name TEXT, ProductId INTEGER, EquipmentListId INTEGER, StorageId INTEGER, Data TEXT);
                                CREATE TABLE IF NOT EXISTS EquipmentFieldList
                                    (Id INTEGER PRIMARY KEY, Name TEXT);
                                CREATE TABLE IF NOT EXISTS EquipmentField
                                    (Id INTEGER PRIMARY KEY, EquipmentFieldListId INTEGER, Name TEXT, AnswerType INTEGER, EnableOtherOption INTEGER,
                                     Required INTEGER, AllowBarcodeSearchOption INTEGER, ValueOptions TEXT, Date TEXT);
                                CREATE TABLE IF NOT EXISTS EquipmentFieldValue
                                    (Id INTEGER PRIMARY KEY, EquipmentId INTEGER, EquipmentFieldId INTEGER, Value TEXT, FieldName TEXT);
                                CREATE TABLE IF NOT EXISTS EquipmentInspection
                                    (Id INTEGER PRIMARY KEY, EquipmentId INTEGER, StorageId INTEGER, IsPlanned INTEGER, Created TEXT, Deleted TEXT,
                                     LastInspected TEXT, InspectionFrequency INTEGER, InspectionSchemeId INTEGER, InspectionDate TEXT);
                                CREATE TABLE IF NOT EXISTS EquipmentLogEntry
                                    (Id INTEGER PRIMARY KEY, EquipmentId INTEGER, Type INTEGER, Created TEXT, User TEXT, UserId INTEGER, StatusId INTEGER,
                                     MessageArguments TEXT, Note TEXT, SchemeResponseHeaderId INTEGER, SchemeValidationId INTEGER, UploadStatus INTEGER);
                                CREATE TABLE IF NOT EXISTS EquipmentStatus
                                    (Id INTEGER PRIMARY KEY, Name TEXT, Color TEXT, LastModified TEXT, Deleted TEXT, PreventLoan INTEGER);
                                CREATE TABLE IF NOT EXISTS EquipmentStorage
                                    (Id INTEGER PRIMARY KEY, IsMain INTEGER, ParentId INTEGER, ProjectId INTEGER, Name TEXT, Barcode TEXT,
                                     DefaultEquipmentStatusId INTEGER, StorageUserIds TEXT, StatusIds TEXT, ResponsibleUserIds TEXT);
                                CREATE TABLE IF NOT EXISTS Storage_Eq_Task_Event
                                    (Id INTEGER PRIMARY KEY, TaskId INTEGER, StorageId INTEGER, InspectionList TEXT, Created TEXT, Deleted TEXT);
                                CREATE TABLE IF NOT EXISTS TaskEquipmentResponse
                                    (TaskId INTEGER, EquipmentId INTEGER, SchemeResponseHeaderId INTEGER, Created TEXT, Color TEXT, IsUploaded INTEGER,
                                     Note TEXT, CreatedBy TEXT, UNIQUE (TaskId, EquipmentId, SchemeResponseHeaderId));";
                return cmd.ExecuteNonQuery();
            });
        }

        #region Products

        internal Result DeleteProductsAndGroups()
        {
            // Both tables are emptied in one transaction, so neither is left cleared without the
            // other.
            return Execute("DELETE FROM Product; DELETE FROM ProductGroup;");
        }

        internal Result SaveProductRoot(ProductRoot root)
        {
            // Products and groups are saved in two separate transactions. The groups are saved
            // only when the products succeeded, and stored products stay if the groups then fail.
            // Group id lists and schemes go in as JSON, and null values as NULL.
            var r = Save(root.Products, "INSERT OR REPLACE INTO Product (Id, EquipmentFieldListId, Number, Name, IsDummy, Price, ProductGroupIds, Scheme) " +
                "VALUES (@Id, @EquipmentFieldListId, @Number, @Name, @IsDummy, @Price, @ProductGroupIds, @Scheme);",
                p => new object[] { "Id", p.Id, "EquipmentFieldListId", p.EquipmentFieldListId, "Number", p.Number, "Name", p.Name, "IsDummy", p.IsDummy,
                    "Price", p.Price, "ProductGroupIds", Json(p.ProductGroupIds), "Scheme", Json(p.Scheme) });
            return r.Success ? Save(root.ProductGroups, "INSERT OR REPLACE INTO ProductGroup (Id, Name, ParentId) VALUES (@Id, @Name, @ParentId);",
                g => new object[] { "Id", g.Id, "Name", g.Name, "ParentId", g.ParentId }) : r;
        }

        internal List<Product> GetAllProducts()
        {
            // Products are ordered by name; a failed read gives an empty list.
            return Query("SELECT * FROM Product ORDER BY Name", ReadProduct);
        }

        internal Product GetProduct(int id)
        {
            return Query("SELECT * FROM Product WHERE Id=@Id", ReadProduct, "Id", id).FirstOrDefault();
        }

        internal Product GetProductFromName(string name)
        {
            // When several products share the name, the first row SQLite returns is used.
            return Query("SELECT * FROM Product WHERE Name=@Name", ReadProduct, "Name", name).FirstOrDefault();
        }

        /// <summary>
        /// Group 0 gives the products that are in no group.
        /// </summary>
        internal List<Product> GetProductsInGroup(int groupId)
        {
            // Loads every product and filters in memory; ReadProduct never leaves ProductGroupIds
            // null, so the Count and Contains calls hold. Example: group 0 returns the products
            // whose group list is empty.
            return GetAllProducts().Where(x => groupId == 0 ? x.ProductGroupIds.Count == 0 : x.ProductGroupIds.Contains(groupId)).ToList();
        }

        internal List<ProductGroup> GetProductGroups(int parentId)
        {
            return Query("SELECT * FROM ProductGroup WHERE ParentId=@ParentId ORDER BY Name", ReadGroup, "ParentId", parentId);
        }

        internal ProductGroup GetGroup(int id)
        {
            return Query("SELECT * FROM ProductGroup WHERE Id=@Id", ReadGroup, "Id", id).FirstOrDefault();
        }

        /// <summary>
        /// True when a product is in the group or in one of its subgroups, at any depth.
        /// </summary>
        internal bool GroupHasProducts(int groupId)
        {
            // Loads every group once and grows the id set until a pass adds nothing. Example:
            // group 2 under 1 and group 3 under 2 give, starting from 1, a first pass that adds 2
            // (and 3 if it comes later in the list) and a later pass that adds the rest, ending at
            // {1, 2, 3}. The set only grows and ids already in it are skipped, so a cycle among
            // parents still ends.
            var groups = Query("SELECT * FROM ProductGroup", ReadGroup);
            var ids = new HashSet<int> { groupId };
            bool added = true;
            while (added)
            {
                added = false;
                foreach (var group in groups.Where(x => !ids.Contains(x.Id) && ids.Contains(x.ParentId)))
                {
                    added |= ids.Add(group.Id);
                }
            }
            // A product counts when any of its group ids is in the collected set.
            return GetAllProducts().Any(x => x.ProductGroupIds.Any(ids.Contains));
        }

        #endregion

        #region Equipment

        /// <summary>
        /// Task equipment from the server; kept apart from administration equipment with the same
        /// id.
        /// </summary>
        internal Result SaveEquipment(Equipment equipment)
        {
            // The whole object is stored as JSON in Data, and GetEquipment rebuilds it from there;
            // the other columns only serve the filtering.
            return Save(new[] { equipment }, EquipmentSql, e => new object[] { "Id", e.Id, "Name", e.Name, "ProductId", e.ProductId,
                "EquipmentListId", e.EquipmentListId, "StorageId", e.StorageId, "Data", Json(e), "IsForAdministration", 0 });
        }

        internal Result SaveAdministrationEquipment(List<EquipmentMinimal> equipment)
        {
            // Administration items have no product here, so ProductId is stored as 0. Each item
            // replaces only the stored administration row with its id.
            return Save(equipment, EquipmentSql, e => new object[] { "Id", e.Id, "Name", e.Name, "ProductId", 0,
                "EquipmentListId", e.EquipmentListId, "StorageId", e.StorageId, "Data", Json(e), "IsForAdministration", 1 });
        }

        /// <summary>
        /// Task equipment is preferred over administration equipment with the same id.
        /// </summary>
        internal Equipment GetEquipment(int id)
        {
            // IsForAdministration 0 sorts first, which gives task equipment priority over
            // administration equipment; the result is null when neither exists or the read fails.
            return Query("SELECT Data FROM Equipment WHERE Id=@Id ORDER BY IsForAdministration LIMIT 1",
                r => JsonConvert.DeserializeObject<Equipment>(r["Data"].ToString()), "Id", id).FirstOrDefault();
        }

        /// <summary>
        /// An item deleted on the device stays stored with Deleted set (the server sends it no
        /// more); it is left out.
        /// </summary>
        internal Task<List<EquipmentMinimal>> GetAllAdministrationEquipment()
        {
            // The Deleted filter runs in memory after the JSON of every administration item has
            // been loaded.
            return Task.Run(() => Query("SELECT Data FROM Equipment WHERE IsForAdministration=1",
                r => JsonConvert.DeserializeObject<EquipmentMinimal>(r["Data"].ToString())).Where(e => !e.Deleted).ToList());
        }

        internal Result SaveEquipmentFieldValues(List<EquipmentFieldValue> values)
        {
            // A value with an Id that is already stored replaces that row.
            return Save(values, "INSERT OR REPLACE INTO EquipmentFieldValue (Id, EquipmentId, EquipmentFieldId, Value, FieldName) VALUES (@Id, @EquipmentId, @EquipmentFieldId, @Value, @FieldName);",
                v => new object[] { "Id", v.Id, "EquipmentId", v.EquipmentId, "EquipmentFieldId", v.EquipmentFieldId, "Value", v.Value, "FieldName", v.FieldName });
        }

        #endregion

        #region Field lists

        internal Result EquipmentFieldListtClear()
        {
            // Clears lists and fields together in one transaction.
            return Execute("DELETE FROM EquipmentFieldList; DELETE FROM EquipmentField;");
        }

        /// <summary>
        /// Each list replaces the stored list with the same id, fields included.
        /// </summary>
        internal Result SaveEquipmentFieldLists(List<EquipmentFieldList> lists)
        {
            // For each list, one execution replaces the list row and deletes its stored fields, so
            // fields dropped on the server disappear. DefaultStatusSchemes is stored as JSON in
            // the StatusSchemes column. A null list array saves nothing.
            var r = Save(lists, @"INSERT OR REPLACE INTO EquipmentFieldList (Id, Name, StatusSchemes, DefaultInspectionFrequency, DefaultInspectionSchemeId)
                                  VALUES (@Id, @Name, @StatusSchemes, @DefaultInspectionFrequency, @DefaultInspectionSchemeId);
                                  DELETE FROM EquipmentField WHERE EquipmentFieldListId=@Id;",
                l => new object[] { "Id", l.Id, "Name", l.Name, "StatusSchemes", Json(l.DefaultStatusSchemes),
                    "DefaultInspectionFrequency", l.DefaultInspectionFrequency, "DefaultInspectionSchemeId", l.DefaultInspectionSchemeId });
            // The fields are inserted in a second transaction; if the lists step failed, the
            // fields are not attempted.
            if (!r.Success)
            {
                return r;
            }
            // Each field is paired with its list's id, so EquipmentFieldListId comes from the list
            // that holds the field and not from the field object. Lists whose EquipmentFields is
            // null contribute no rows, leaving that list without fields after the deletion above.
            return Save((lists ?? new List<EquipmentFieldList>()).Where(x => x.EquipmentFields != null).SelectMany(l => l.EquipmentFields.Select(f => (l.Id, f))),
                @"INSERT OR REPLACE INTO EquipmentField (Id, EquipmentFieldListId, Name, AnswerType, EnableOtherOption, Required, AllowBarcodeSearchOption, ValueOptions, Date, Highlighted, DefaultValue, IsUnique)
                  VALUES (@Id, @EquipmentFieldListId, @Name, @AnswerType, @EnableOtherOption, @Required, @AllowBarcodeSearchOption, @ValueOptions, @Date, @Highlighted, @DefaultValue, @IsUnique);",
                x => new object[] { "Id", x.f.Id, "EquipmentFieldListId", x.Id, "Name", x.f.Name, "AnswerType", (int)x.f.AnswerType,
                    "EnableOtherOption", x.f.EnableOtherOption, "Required", x.f.Required, "AllowBarcodeSearchOption", x.f.AllowBarcodeSearchOption,
                    "ValueOptions", Json(x.f.ValueOptions), "Date", Date(x.f.Date), "Highlighted", x.f.Highlighted, "DefaultValue", x.f.DefaultValue, "IsUnique", x.f.IsUnique });
        }

        internal Task<List<EquipmentFieldList>> GetAllFieldListsAsync()
        {
            // An empty filter selects every list; each list then loads its fields with a query of
            // its own.
            return Task.Run(() => GetFieldLists(""));
        }

        internal Task<List<EquipmentFieldList>> GetAllEquipmentFieldListsAsync()
        {
            // Gives the same result as GetAllFieldListsAsync.
            return GetAllFieldListsAsync();
        }

        internal EquipmentFieldList GetFieldList(int id)
        {
            // Null when no list has the id; the list comes with its fields.
            return GetFieldLists("WHERE Id=@Id", "Id", id).FirstOrDefault();
        }

        internal List<EquipmentField> GetFieldsForList(int listId)
        {
            // Fields come in id order; a failed read gives an empty list.
            return Query("SELECT * FROM EquipmentField WHERE EquipmentFieldListId=@ListId ORDER BY Id", ReadField, "ListId", listId);
        }

        internal Task<List<EquipmentField>> GetFieldsForListAsync(int listId)
        {
            return Task.Run(() => GetFieldsForList(listId));
        }

        #endregion

        #region Inspections

        /// <summary>
        /// Inspections saved with isUploaded false are sent by the next sync. A new one (Id -1) saved
        /// as uploaded is on the server and is left to the server's copy, which the next load brings.
        /// </summary>
        internal Result SaveAllEquipmentInspections(List<EquipmentInspection> inspections, bool isUploaded = false)
        {
            // The stored IsUploaded comes from the argument, not from each inspection. Example:
            // with isUploaded true, inspections with ids 12 and -1 store only 12, marked uploaded;
            // with false both are stored for the next sync. A null list saves nothing.
            return Save(inspections?.Where(i => !isUploaded || i.Id > 0), @"INSERT OR REPLACE INTO EquipmentInspection (Id, EquipmentId, StorageId, IsPlanned, Created, Deleted, LastInspected, InspectionFrequency, InspectionSchemeId, InspectionDate, IsUploaded)
                                       VALUES (@Id, @EquipmentId, @StorageId, @IsPlanned, @Created, @Deleted, @LastInspected, @InspectionFrequency, @InspectionSchemeId, @InspectionDate, @IsUploaded);",
                i => new object[] { "Id", i.Id, "EquipmentId", i.EquipmentId, "StorageId", i.StorageId, "IsPlanned", i.IsPlanned, "Created", Date(i.Created),
                    "Deleted", Date(i.Deleted), "LastInspected", Date(i.LastInspected), "InspectionFrequency", i.InspectionFrequency,
                    "InspectionSchemeId", i.InspectionSchemeId, "InspectionDate", Date(i.InspectionDate), "IsUploaded", isUploaded });
        }

        internal Task<List<EquipmentInspection>> GetAllEquipmentInspections()
        {
            return Task.Run(() => Query("SELECT * FROM EquipmentInspection", ReadInspection));
        }

        internal Task<List<EquipmentInspection>> GetEquipmentInspections(int equipmentId)
        {
            return Task.Run(() => Query("SELECT * FROM EquipmentInspection WHERE EquipmentId=@EquipmentId", ReadInspection, "EquipmentId", equipmentId));
        }

        internal Task<List<EquipmentInspection>> GetEquipmentInspectionsFromIds(List<int> ids)
        {
            // One placeholder per id, bound as parameters. Example: ids [4, 9] give IN (@Id0,@Id1)
            // with Id0 = 4 and Id1 = 9.
            var names = ids.Select((x, i) => "@Id" + i).ToList();
            var args = ids.SelectMany((x, i) => new object[] { "Id" + i, x }).ToArray();
            // An empty id list returns at once, because IN () is not valid SQL.
            return Task.Run(() => ids.Count == 0 ? new List<EquipmentInspection>()
                : Query("SELECT * FROM EquipmentInspection WHERE Id IN (" + string.Join(",", names) + ")", ReadInspection, args));
        }

        internal Task<List<EquipmentInspection>> GetEquipmentInspectionsReadyForSync()
        {
            // A NULL IsUploaded counts as not uploaded.
            return Task.Run(() => Query("SELECT * FROM EquipmentInspection WHERE IFNULL(IsUploaded,0)=0", ReadInspection));
        }

        #endregion

        #region Log entries

        /// <summary>
        /// Stores an entry made on the device, waiting for upload (UploadStatus 1), and returns its
        /// local id.
        /// </summary>
        internal int CreateEquipmentLogEntry(EquipmentLogEntry entry)
        {
            // Because LogEntryArgs turns Id 0 into NULL, SQLite picks a new row id for the INTEGER
            // PRIMARY KEY, and last_insert_rowid returns it within the same transaction.
            var r = Run(cmd =>
            {
                cmd.CommandText = LogEntrySql + " SELECT last_insert_rowid();";
                Bind(cmd, LogEntryArgs(entry, 1));
                return Convert.ToInt32(cmd.ExecuteScalar());
            });
            // 0 signals failure, since a new row never gets id 0.
            return r.Success ? (int)r.Data : 0;
        }

        /// <summary>
        /// Entries from the server are stored with UploadStatus 0 and are never uploaded.
        /// </summary>
        internal Result SaveEquipmentLogEntries(List<EquipmentLogEntry> entries)
        {
            // Server entries keep their own ids, so an entry with a stored id replaces that row
            // with UploadStatus 0.
            return Save(entries, LogEntrySql, e => LogEntryArgs(e, 0));
        }

        internal Task<List<EquipmentLogEntry>> GetEquipmentLogEntries(int equipmentId)
        {
            // Created is stored as round-trip text, so the newest-first order is the order of that
            // text.
            return Task.Run(() => Query("SELECT * FROM EquipmentLogEntry WHERE EquipmentId=@EquipmentId ORDER BY Created DESC", ReadLogEntry, "EquipmentId", equipmentId));
        }

        internal Task<List<EquipmentLogEntry>> GetEquipmentLogEntriesReadyForSync()
        {
            // Only entries made on the device carry UploadStatus 1.
            return Task.Run(() => Query("SELECT * FROM EquipmentLogEntry WHERE UploadStatus=1", ReadLogEntry));
        }

        #endregion

        #region Statuses, storages, settings

        internal Task SaveEquipmentStatusesAsync(List<EquipmentStatus> statuses)
        {
            // Save's Result is dropped, so the returned task completes even when the write fails.
            return Task.Run(() => Save(statuses, "INSERT OR REPLACE INTO EquipmentStatus (Id, Name, Color, LastModified, Deleted, PreventLoan) VALUES (@Id, @Name, @Color, @LastModified, @Deleted, @PreventLoan);",
                s => new object[] { "Id", s.Id, "Name", s.Name, "Color", s.Color, "LastModified", Date(s.LastModified), "Deleted", Date(s.Deleted), "PreventLoan", s.PreventLoan }));
        }

        internal Task<List<EquipmentStatus>> GetAllEquipmentStatusesAsync()
        {
            // Statuses come in id order; a failed read gives an empty list.
            return Task.Run(() => Query("SELECT * FROM EquipmentStatus ORDER BY Id", ReadStatus));
        }

        internal Task<EquipmentStatus> GetEquipmentStatus(int id)
        {
            return Task.Run(() => Query("SELECT * FROM EquipmentStatus WHERE Id=@Id", ReadStatus, "Id", id).FirstOrDefault());
        }

        /// <summary>
        /// The storages replace the stored main storages (main true) or project storages.
        /// </summary>
        internal Result SaveEquipmentStorages(List<EquipmentStorage> storages, bool main)
        {
            // Bind turns main into 1 or 0. The delete and the inserts run in separate
            // transactions, so a failing insert leaves no storages of that kind; a null list only
            // deletes.
            var r = Execute("DELETE FROM EquipmentStorage WHERE IsMain=@IsMain;", "IsMain", main);
            // A storage id already stored as the other kind is replaced, which moves it to this
            // kind.
            return !r.Success ? r : Save(storages, @"INSERT OR REPLACE INTO EquipmentStorage (Id, IsMain, ParentId, ProjectId, Name, Barcode, DefaultEquipmentStatusId, StorageUserIds, StatusIds, ResponsibleUserIds)
                                                    VALUES (@Id, @IsMain, @ParentId, @ProjectId, @Name, @Barcode, @DefaultEquipmentStatusId, @StorageUserIds, @StatusIds, @ResponsibleUserIds);",
                s => new object[] { "Id", s.Id, "IsMain", main, "ParentId", s.ParentId, "ProjectId", s.ProjectId, "Name", s.Name, "Barcode", s.Barcode,
                    "DefaultEquipmentStatusId", s.DefaultEquipmentStatusId, "StorageUserIds", Json(s.StorageUserIds), "StatusIds", Json(s.StatusIds), "ResponsibleUserIds", Json(s.ResponsibleUserIds) });
        }

        internal Task<List<EquipmentStorage>> GetEquipmentStorages(bool main)
        {
            // Bind turns the bool into 1 or 0 to match how IsMain was stored.
            return Task.Run(() => Query("SELECT * FROM EquipmentStorage WHERE IsMain=@IsMain", ReadStorage, "IsMain", main));
        }

        internal Task<EquipmentStorage> GetEquipmentStorage(int id)
        {
            return Task.Run(() => Query("SELECT * FROM EquipmentStorage WHERE Id=@Id", ReadStorage, "Id", id).FirstOrDefault());
        }

        internal void SaveEquipmentAdministrationSettings(EquipmentAdministrationSettings settings)
        {
            SettingsManager.Current.Save(SettingsKey, JsonConvert.SerializeObject(settings));
        }

        internal EquipmentAdministrationSettings GetEquipmentAdministrationSettings()
        {
            var json = SettingsManager.Current.GetValueForKeySynchronously<string>(SettingsKey);
            // A missing or empty value gives a new default settings object instead of null.
            return string.IsNullOrEmpty(json) ? new EquipmentAdministrationSettings() : JsonConvert.DeserializeObject<EquipmentAdministrationSettings>(json);
        }

        #endregion

        #region Storage task events

        internal Result StorageEqTaskEventClear()
        {
            return Execute("DELETE FROM Storage_Eq_Task_Event;");
        }

        internal Result SaveStorageEqTaskEvents(List<StorageEqTaskEvent> events)
        {
            // InspectionList is stored as the text it already is.
            return Save(events, @"INSERT OR REPLACE INTO Storage_Eq_Task_Event (Id, TaskId, StorageId, InspectionList, Created, Deleted, AutoCreateNewMaterial)
                                  VALUES (@Id, @TaskId, @StorageId, @InspectionList, @Created, @Deleted, @AutoCreateNewMaterial);",
                e => new object[] { "Id", e.Id, "TaskId", e.TaskId, "StorageId", e.StorageId, "InspectionList", e.InspectionList,
                    "Created", Date(e.Created), "Deleted", Date(e.Deleted), "AutoCreateNewMaterial", e.AutoCreateNewMaterial });
        }

        internal StorageEqTaskEvent GetStorageEqTaskEvent(int taskId)
        {
            // With no ORDER BY, the first row SQLite returns for the task is used; null when there
            // is none.
            return Query("SELECT * FROM Storage_Eq_Task_Event WHERE TaskId=@TaskId", r => new StorageEqTaskEvent
            {
                Id = Int(r, "Id"),
                TaskId = Int(r, "TaskId"),
                StorageId = Int(r, "StorageId"),
                InspectionList = Str(r, "InspectionList"),
                Created = Date(r, "Created"),
                Deleted = Date(r, "Deleted"),
                AutoCreateNewMaterial = Int(r, "AutoCreateNewMaterial") != 0
            }, "TaskId", taskId).FirstOrDefault();
        }

        #endregion

        #region Task equipment responses

        /// <summary>
        /// A response is identified by task, equipment and scheme response header; saving one
        /// again replaces it.
        /// </summary>
        internal Result SaveTaskEquipmentResponse(TaskEquipmentResponse response)
        {
            // ResponseArgs is passed as the per-item argument builder; a row with the same task,
            // equipment and header is replaced because of the table's UNIQUE constraint.
            return Save(new[] { response }, @"INSERT OR REPLACE INTO TaskEquipmentResponse (TaskId, EquipmentId, SchemeResponseHeaderId, Created, Color, IsUploaded, Note, CreatedBy, Done)
                                              VALUES (@TaskId, @EquipmentId, @SchemeResponseHeaderId, @Created, @Color, @IsUploaded, @Note, @CreatedBy, @Done);", ResponseArgs);
        }

        internal Result UpdateTaskEquipmentResponse(TaskEquipmentResponse response)
        {
            // Only the row with the exact task, equipment and header changes; when none matches,
            // Success is true with 0 rows.
            return Execute(@"UPDATE TaskEquipmentResponse SET Created=@Created, Color=@Color, IsUploaded=@IsUploaded, Note=@Note, CreatedBy=@CreatedBy, Done=@Done
                             WHERE TaskId=@TaskId AND EquipmentId=@EquipmentId AND SchemeResponseHeaderId=@SchemeResponseHeaderId;", ResponseArgs(response));
        }

        /// <summary>
        /// Updates every stored response of the task and equipment, whatever its header.
        /// </summary>
        internal Result UpdateAllTaskEquipmentResponses(TaskEquipmentResponse response)
        {
            return Execute(@"UPDATE TaskEquipmentResponse SET Created=@Created, Color=@Color, IsUploaded=@IsUploaded, Note=@Note, CreatedBy=@CreatedBy, Done=@Done
                             WHERE TaskId=@TaskId AND EquipmentId=@EquipmentId;", ResponseArgs(response));
        }

        internal Result DeleteTaskEquipmentResponse(TaskEquipmentResponse response)
        {
            // Only TaskId and EquipmentId are used, so every response of that task and equipment
            // goes, whatever its header.
            return Execute("DELETE FROM TaskEquipmentResponse WHERE TaskId=@TaskId AND EquipmentId=@EquipmentId;",
                "TaskId", response.TaskId, "EquipmentId", response.EquipmentId);
        }

        internal List<TaskEquipmentResponse> GetTaskEquipmentResponseForEquipment(int equipmentId)
        {
            // Ordered by the round-trip Created text, oldest first.
            return Query("SELECT * FROM TaskEquipmentResponse WHERE EquipmentId=@EquipmentId ORDER BY Created", ReadResponse, "EquipmentId", equipmentId);
        }

        /// <summary>
        /// A response not yet uploaded is preferred, then the newest.
        /// </summary>
        internal TaskEquipmentResponse GetTaskEquipmentResponseForEquipment(int taskId, int equipmentId)
        {
            // IsUploaded 0 sorts before 1, and within each group Created DESC puts the newest
            // first.
            return Query("SELECT * FROM TaskEquipmentResponse WHERE TaskId=@TaskId AND EquipmentId=@EquipmentId ORDER BY IsUploaded, Created DESC LIMIT 1",
                ReadResponse, "TaskId", taskId, "EquipmentId", equipmentId).FirstOrDefault();
        }

        internal Result TaskEquipmentResponseHeaderCountReadyForSync()
        {
            return Run(cmd =>
            {
                // Only rows with IsUploaded exactly 0 are counted, so a NULL value is not counted.
                cmd.CommandText = "SELECT COUNT(*) FROM TaskEquipmentResponse WHERE IsUploaded=0;";
                return Convert.ToInt32(cmd.ExecuteScalar());
            });
        }

        internal Result TaskEquipmentResponseHeaderGetReadyForSync()
        {
            return Run(cmd => ReadAll(cmd, "SELECT * FROM TaskEquipmentResponse WHERE IsUploaded=0", ReadResponse));
        }

        /// <summary>
        /// Points responses waiting for upload from the local scheme response header to the
        /// header's server id; a server id of 0 changes nothing.
        /// </summary>
        internal Result TaskEquipmentResponseHeaderUpdateHeaderId(int headerId, int serverId)
        {
            // Example: header 4 with server id 120 moves each waiting row from 4 to 120; if a row
            // with the same task and equipment already has 120, UPDATE OR REPLACE deletes that row
            // and keeps the moved one. With server id 0 the last condition is false for every row.
            return Execute("UPDATE OR REPLACE TaskEquipmentResponse SET SchemeResponseHeaderId=@ServerId WHERE SchemeResponseHeaderId=@HeaderId AND IsUploaded=0 AND @ServerId<>0;",
                "ServerId", serverId, "HeaderId", headerId);
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The table has no key, so the delete scoped to id and kind stands in for a replace; a row
        /// of the other kind with the same id is left untouched.
        /// </summary>
        private const string EquipmentSql = @"DELETE FROM Equipment WHERE Id=@Id AND IsForAdministration=@IsForAdministration;
                                              INSERT INTO Equipment (Id, Name, ProductId, EquipmentListId, StorageId, Data, IsForAdministration)
                                              VALUES (@Id, @Name, @ProductId, @EquipmentListId, @StorageId, @Data, @IsForAdministration);";

        private const string LogEntrySql = @"INSERT OR REPLACE INTO EquipmentLogEntry (Id, EquipmentId, Type, Created, User, UserId, StatusId, MessageArguments, Note, SchemeResponseHeaderId, SchemeValidationId, UploadStatus)
                                             VALUES (@Id, @EquipmentId, @Type, @Created, @User, @UserId, @StatusId, @MessageArguments, @Note, @SchemeResponseHeaderId, @SchemeValidationId, @UploadStatus);";

        private static object[] LogEntryArgs(EquipmentLogEntry e, int uploadStatus)
        {
            // Id 0 becomes a boxed null so the conditional has one type and Bind stores NULL,
            // which lets SQLite choose the id. Enum types are stored as int and message arguments
            // as JSON.
            return new object[] { "Id", e.Id == 0 ? null : (object)e.Id, "EquipmentId", e.EquipmentId, "Type", (int)e.Type, "Created", Date(e.Created),
                "User", e.User, "UserId", e.UserId, "StatusId", e.StatusId, "MessageArguments", Json(e.MessageArguments), "Note", e.Note,
                "SchemeResponseHeaderId", e.SchemeResponseHeaderId, "SchemeValidationId", e.SchemeValidationId, "UploadStatus", uploadStatus };
        }

        private static object[] ResponseArgs(TaskEquipmentResponse r)
        {
            // IsUploaded and Done are bools that Bind stores as 1 or 0.
            return new object[] { "TaskId", r.TaskId, "EquipmentId", r.EquipmentId, "SchemeResponseHeaderId", r.SchemeResponseHeaderId, "Created", Date(r.Created),
                "Color", r.Color, "IsUploaded", r.IsUploaded, "Note", r.Note, "CreatedBy", r.CreatedBy, "Done", r.Done };
        }

        private Result Run(Func<SqliteCommand, object> work)
        {
            try
            {
                using (var conn = new SqliteConnection(mConnectionString))
                {
                    conn.Open();
                    object data;
                    // Unlike reads in DocumentationManager, every call here opens a transaction,
                    // reads included.
                    using (var trans = conn.BeginTransaction())
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        data = work(cmd);
                        trans.Commit();
                    }
                    conn.Close();
                    return new Result { Success = true, Data = data };
                }
            }
            catch (Exception e)
            {
                // The uncommitted transaction was already disposed by its using block, so a failed
                // write leaves nothing behind; Data is null.
                return new Result { Success = false, Message = e.ToString() };
            }
        }

        /// <summary>
        /// Adds name/value pairs as parameters: null becomes NULL and bool 1/0.
        /// </summary>
        private static void Bind(SqliteCommand cmd, object[] nameValues)
        {
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                object value = nameValues[i + 1];
                // Bools become 1 or 0, which is why every reader compares the stored flags with !=
                // 0.
                cmd.Parameters.AddWithValue((string)nameValues[i], value is bool b ? (b ? 1 : 0) : value ?? DBNull.Value);
            }
        }

        private Result Execute(string sql, params object[] nameValues)
        {
            return Run(cmd =>
            {
                cmd.CommandText = sql;
                Bind(cmd, nameValues);
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>
        /// Runs the statement once per item in one transaction; a null list saves nothing.
        /// </summary>
        private Result Save<T>(IEnumerable<T> items, string sql, Func<T, object[]> args)
        {
            return Run(cmd =>
            {
                int count = 0;
                // The items are enumerated inside the transaction, so a lazy sequence such as a
                // Where or SelectMany runs here; a throw from it fails the whole save.
                foreach (var item in items ?? Enumerable.Empty<T>())
                {
                    // The parameter names repeat for every item, so the previous item's values are
                    // cleared first.
                    cmd.Parameters.Clear();
                    cmd.CommandText = sql;
                    Bind(cmd, args(item));
                    // The sum of changed rows becomes Data.
                    count += cmd.ExecuteNonQuery();
                }
                return count;
            });
        }

        private static List<T> ReadAll<T>(SqliteCommand cmd, string sql, Func<SqliteDataReader, T> read, params object[] nameValues)
        {
            // Runs on the command it is given and opens no connection of its own, so it only works
            // inside Run.
            cmd.CommandText = sql + ";";
            Bind(cmd, nameValues);
            var list = new List<T>();
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    list.Add(read(reader));
                }
            }
            return list;
        }

        /// <summary>
        /// An empty list when the query fails.
        /// </summary>
        private List<T> Query<T>(string sql, Func<SqliteDataReader, T> read, params object[] nameValues)
        {
            var r = Run(cmd => ReadAll(cmd, sql, read, nameValues));
            // A failure looks the same as an empty result to the caller.
            return r.Success ? (List<T>)r.Data : new List<T>();
        }

        private List<EquipmentFieldList> GetFieldLists(string where, params object[] nameValues)
        {
            // The filter text is appended as given, while its values go in as parameters; no-list
            // JSON in StatusSchemes reads as null.
            var lists = Query("SELECT * FROM EquipmentFieldList " + where, r => new EquipmentFieldList
            {
                Id = Int(r, "Id"),
                Name = Str(r, "Name"),
                DefaultStatusSchemes = FromJson<Dictionary<int, (int frequency, string blue)>>(r, "StatusSchemes"),
                DefaultInspectionFrequency = Int(r, "DefaultInspectionFrequency"),
                DefaultInspectionSchemeId = Int(r, "DefaultInspectionSchemeId")
            }, nameValues);
            // Each list then fetches its fields with a query and connection of its own.
            foreach (var list in lists)
            {
                list.EquipmentFields = GetFieldsForList(list.Id);
            }
            return lists;
        }

        private static string Json(object value)
        {
            // Null becomes NULL in the database, which FromJson reads back as default(T).
            return value == null ? null : JsonConvert.SerializeObject(value);
        }

        private static T FromJson<T>(SqliteDataReader r, string column)
        {
            string json = Str(r, column);
            // NULL or an empty string gives default(T), which is null for the list, array and
            // object types read here.
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        private static string Date(DateTime? value)
        {
            // The "o" format keeps the DateTimeKind and offset, and the reader below parses it
            // back with RoundtripKind; null stays NULL.
            return value?.ToString("o");
        }

        private static DateTime? Date(SqliteDataReader r, string column)
        {
            string value = Str(r, column);
            return string.IsNullOrEmpty(value) ? (DateTime?)null : DateTime.Parse(value, null, DateTimeStyles.RoundtripKind);
        }

        private static int Int(SqliteDataReader r, string column)
        {
            // A NULL column, including one that older rows never filled, reads as 0.
            return r[column] is DBNull ? 0 : Convert.ToInt32(r[column]);
        }

        private static string Str(SqliteDataReader r, string column)
        {
            return r[column] is DBNull ? null : r[column].ToString();
        }

        private static Product ReadProduct(SqliteDataReader r)
        {
            // A NULL Price reads as 0 and a NULL group list as an empty list, so callers can use
            // ProductGroupIds without a null check.
            return new Product
            {
                Id = Int(r, "Id"),
                EquipmentFieldListId = Int(r, "EquipmentFieldListId"),
                Number = Str(r, "Number"),
                Name = Str(r, "Name"),
                IsDummy = Int(r, "IsDummy") != 0,
                Price = r["Price"] is DBNull ? 0 : Convert.ToDouble(r["Price"]),
                ProductGroupIds = FromJson<List<int>>(r, "ProductGroupIds") ?? new List<int>(),
                Scheme = FromJson<Scheme>(r, "Scheme")
            };
        }

        private static ProductGroup ReadGroup(SqliteDataReader r)
        {
            return new ProductGroup { Id = Int(r, "Id"), Name = Str(r, "Name"), ParentId = Int(r, "ParentId") };
        }

        private static EquipmentField ReadField(SqliteDataReader r)
        {
            return new EquipmentField
            {
                Id = Int(r, "Id"),
                EquipmentFieldListId = Int(r, "EquipmentFieldListId"),
                Name = Str(r, "Name"),
                AnswerType = (EquipmentFieldAnswerType)Int(r, "AnswerType"),
                EnableOtherOption = Int(r, "EnableOtherOption") != 0,
                Required = Int(r, "Required") != 0,
                AllowBarcodeSearchOption = Int(r, "AllowBarcodeSearchOption") != 0,
                ValueOptions = FromJson<List<EquipmentFieldValueOption>>(r, "ValueOptions"),
                Date = Date(r, "Date"),
                Highlighted = Int(r, "Highlighted") != 0,
                DefaultValue = Str(r, "DefaultValue"),
                IsUnique = Int(r, "IsUnique") != 0
            };
        }

        private static EquipmentInspection ReadInspection(SqliteDataReader r)
        {
            return new EquipmentInspection
            {
                Id = Int(r, "Id"),
                EquipmentId = Int(r, "EquipmentId"),
                StorageId = Int(r, "StorageId"),
                IsPlanned = Int(r, "IsPlanned") != 0,
                Created = Date(r, "Created"),
                Deleted = Date(r, "Deleted"),
                LastInspected = Date(r, "LastInspected"),
                InspectionFrequency = Int(r, "InspectionFrequency"),
                InspectionSchemeId = Int(r, "InspectionSchemeId"),
                InspectionDate = Date(r, "InspectionDate"),
                IsUploaded = Int(r, "IsUploaded") != 0
            };
        }

        private static EquipmentLogEntry ReadLogEntry(SqliteDataReader r)
        {
            // UploadStatus is not read back, and a missing Created becomes DateTime.MinValue.
            return new EquipmentLogEntry
            {
                Id = Int(r, "Id"),
                EquipmentId = Int(r, "EquipmentId"),
                Type = (EquipmentLogEntryType)Int(r, "Type"),
                Created = Date(r, "Created") ?? DateTime.MinValue,
                User = Str(r, "User"),
                UserId = Int(r, "UserId"),
                StatusId = Int(r, "StatusId"),
                MessageArguments = FromJson<string[]>(r, "MessageArguments"),
                Note = Str(r, "Note"),
                SchemeResponseHeaderId = Int(r, "SchemeResponseHeaderId"),
                SchemeValidationId = Int(r, "SchemeValidationId")
            };
        }

        private static EquipmentStatus ReadStatus(SqliteDataReader r)
        {
            return new EquipmentStatus
            {
                Id = Int(r, "Id"),
                Name = Str(r, "Name"),
                Color = Str(r, "Color"),
                LastModified = Date(r, "LastModified") ?? DateTime.MinValue,
                Deleted = Date(r, "Deleted"),
                PreventLoan = Int(r, "PreventLoan") != 0
            };
        }

        private static EquipmentStorage ReadStorage(SqliteDataReader r)
        {
            return new EquipmentStorage
            {
                Id = Int(r, "Id"),
                Type = Int(r, "IsMain") != 0 ? StorageType.Main : StorageType.Project,
                ParentId = Int(r, "ParentId"),
                ProjectId = Int(r, "ProjectId"),
                Name = Str(r, "Name"),
                Barcode = Str(r, "Barcode"),
                DefaultEquipmentStatusId = Int(r, "DefaultEquipmentStatusId"),
                StorageUserIds = FromJson<List<int>>(r, "StorageUserIds"),
                StatusIds = FromJson<List<int>>(r, "StatusIds"),
                ResponsibleUserIds = FromJson<int[]>(r, "ResponsibleUserIds")
            };
        }

        private static TaskEquipmentResponse ReadResponse(SqliteDataReader r)
        {
            return new TaskEquipmentResponse
            {
                TaskId = Int(r, "TaskId"),
                EquipmentId = Int(r, "EquipmentId"),
                SchemeResponseHeaderId = Int(r, "SchemeResponseHeaderId"),
                Created = Date(r, "Created") ?? DateTime.MinValue,
                Color = Str(r, "Color"),
                IsUploaded = Int(r, "IsUploaded") != 0,
                Note = Str(r, "Note"),
                CreatedBy = Str(r, "CreatedBy"),
                Done = r["Done"] is DBNull || Convert.ToInt32(r["Done"]) != 0
            };
        }

        #endregion
    }
}
