// Stand-in for the company's web API: equipment inspection (Equipment/*, the inspection task's
// responses and completion) and equipment administration (EquipmentAdministration/*: storages,
// equipment with field values, statuses, inspections, log, documents and videos).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        private JArray EqStore(string name) => Data[name] as JArray ?? (JArray)(Data[name] = new JArray());

        private int EqNextId(string name) => Items(name).Select(x => (int?)x["Id"] ?? 0).DefaultIfEmpty(0).Max() + 1;

        private IEnumerable<JObject> LiveEquipment() => Items("Equipment").Where(e => IsNull(e["Deleted"]));

        private string EqUserName(JObject user) => user == null ? "" : (user["Firstname"] + " " + user["Lastname"]).Trim();

        private string StorageName(int id) => (string)Find("EquipmentStorages", id)?["Name"] ?? "";

        /// <summary>
        /// Adds a log entry of the type (EquipmentLogEntryType: 0 created, 1 moved, 2 delivered (moved
        /// into a main storage), 3 status changed, 6 updated, 7 inspection) and returns its id; only a
        /// status change carries a StatusId (-1: none).
        /// </summary>
        private int EqLog(JObject equipment, int type, Call c, string note = null, params string[] args)
        {
            int id = EqNextId("EquipmentLogEntries");
            EqStore("EquipmentLogEntries").Add(new JObject
            {
                ["Id"] = id, ["EquipmentId"] = equipment["Id"], ["Type"] = type, ["Created"] = DateTime.Now, ["User"] = EqUserName(c.User),
                ["UserId"] = c.User?["Id"] ?? 0, ["StatusId"] = type == 3 ? equipment["StatusId"] : -1, ["MessageArguments"] = new JArray(args), ["Note"] = note
            });
            return id;
        }

        /// <summary>
        /// The item in the Equipment shape: field values as EquipmentFieldValue, its inspections and
        /// task responses.
        /// </summary>
        private JObject FullEquipment(JObject e)
        {
            var copy = (JObject)e.DeepClone();
            var fields = Items("EquipmentFieldLists").SelectMany(l => l["EquipmentFields"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            copy["FieldValues"] = new JArray((e["FieldValues"] as JArray ?? new JArray()).OfType<JObject>().Select(v => new JObject
            {
                ["EquipmentId"] = e["Id"], ["EquipmentFieldId"] = v["EquipmentFieldId"], ["Value"] = v["Value"],
                ["FieldName"] = fields.FirstOrDefault(f => (int)f["Id"] == (int)v["EquipmentFieldId"])?["Name"]
            }));
            copy["EquipmentInspections"] = new JArray(Items("EquipmentInspections").Where(i => (int)i["EquipmentId"] == (int)e["Id"] && IsNull(i["Deleted"])));
            copy["TaskEquipmentResponses"] = new JArray(Items("TaskEquipmentResponses").Where(r => (int)r["EquipmentId"] == (int)e["Id"]));
            copy["Active"] = true;
            return copy;
        }

        /// <summary>
        /// The item in the EquipmentMinimal shape: field values as (Id, Label, Value, Show, barcode).
        /// </summary>
        private JObject MinimalEquipment(JObject e)
        {
            var copy = (JObject)e.DeepClone();
            var storage = Find("EquipmentStorages", (int?)e["StorageId"] ?? 0);
            var fields = Items("EquipmentFieldLists").SelectMany(l => l["EquipmentFields"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            copy["FieldValues"] = new JArray((e["FieldValues"] as JArray ?? new JArray()).OfType<JObject>().Select(v =>
            {
                var field = fields.FirstOrDefault(f => (int)f["Id"] == (int)v["EquipmentFieldId"]);
                return new JObject { ["Item1"] = v["EquipmentFieldId"], ["Item2"] = field?["Name"], ["Item3"] = v["Value"], ["Item4"] = true, ["Item5"] = (bool?)field?["AllowBarcodeSearchOption"] ?? false };
            }));
            copy["StorageName"] = storage?["Name"];
            copy["StatusSchemeIds"] = e["StatusSchemeIds"] ?? new JObject();
            copy["OnProject"] = storage != null && !((bool?)storage["IsMain"] ?? false);
            copy["Deleted"] = !IsNull(e["Deleted"]);
            copy["EquipmentInspections"] = new JArray(Items("EquipmentInspections").Where(i => (int)i["EquipmentId"] == (int)e["Id"] && IsNull(i["Deleted"])));
            return copy;
        }

        /// <summary>
        /// Field values from an EquipmentMinimal (Item1 field id, Item3 value) or Equipment body.
        /// </summary>
        private static JArray StoredFieldValues(JToken values) => new JArray((values as JArray ?? new JArray()).OfType<JObject>().Select(v =>
            new JObject { ["EquipmentFieldId"] = v["Item1"] ?? v["EquipmentFieldId"], ["Value"] = v["Item3"] ?? v["Value"] }));

        /// <summary>
        /// The main or project storages as one flat list (children carry their ParentId; the app
        /// builds the tree itself).
        /// </summary>
        private JArray Storages(bool main) => new JArray(Items("EquipmentStorages").Where(s => ((bool?)s["IsMain"] ?? false) == main));

        /// <summary>
        /// A scheme response to an equipment log entry (an inspection, or a status's submission scheme)
        /// is kept on the entry and answers the item's pending response.
        /// </summary>
        private void EqResponseSaved(JObject header, JObject body)
        {
            int logId = (int?)body["EquipmentLogEntryId"] ?? 0;
            if (logId <= 0) return;
            header["EquipmentLogEntryId"] = logId;
            var entry = Find("EquipmentLogEntries", logId);
            if (entry != null) entry["SchemeResponseHeaderId"] = header["Id"];
            foreach (var item in Items("Equipment").Where(e => (int?)e["MissingSchemeResponseOnLogEntryId"] == logId))
            {
                item["MissingSchemeResponseOnLogEntryId"] = 0;
            }
        }

        // ---- Equipment inspection

        private JObject Equipment_GetFromList(Call c)
        {
            return Env(LiveEquipment().Where(e => (int?)e["EquipmentListId"] == c.Int("listId")).Select(FullEquipment));
        }

        private JArray Equipment_Get(Call c)
        {
            var ids = c.Ints("equipmentIds");
            return new JArray(Items("Equipment").Where(e => ids.Contains((int)e["Id"])).Select(MinimalEquipment));
        }

        /// <summary>
        /// A new item from an inspection; replaceId marks the item it replaces as deleted.
        /// </summary>
        private JObject Equipment_Create(Call c)
        {
            var body = c.Json as JObject ?? new JObject();
            int id = EqNextId("Equipment");
            var item = new JObject
            {
                ["Id"] = id, ["Name"] = body["Name"], ["SerialNumber"] = body["SerialNumber"], ["EquipmentListId"] = body["EquipmentListId"] ?? 0,
                ["ProductId"] = body["ProductId"] ?? 0, ["StorageId"] = body["StorageId"] ?? 0, ["MasterStorageId"] = body["MasterStorageId"] ?? 0,
                ["StatusId"] = body["StatusId"] ?? 0, ["EquipmentFieldListId"] = body["EquipmentFieldListId"] ?? 0, ["Created"] = DateTime.Now,
                ["FieldValues"] = StoredFieldValues(body["FieldValues"])
            };
            EqStore("Equipment").Add(item);
            var replaced = Find("Equipment", c.Int("replaceId"));
            if (replaced != null)
            {
                replaced["Deleted"] = DateTime.Now;
            }
            Save();
            return Env(id);
        }

        private JObject Equipment_Update(Call c)
        {
            var body = c.Json as JObject;
            var item = body == null ? null : Find("Equipment", (int?)body["Id"] ?? 0);
            if (item == null)
            {
                return Env(null, false, "The equipment does not exist.");
            }
            foreach (var name in new[] { "Name", "SerialNumber", "EquipmentListId", "ProductId" })
            {
                if (body[name] != null) item[name] = body[name];
            }
            item["FieldValues"] = StoredFieldValues(body["FieldValues"]);
            Save();
            return Env(null);
        }

        private JObject Equipment_Delete(Call c)
        {
            var item = Find("Equipment", c.Int("equipmentId"));
            if (item == null || !IsNull(item["Deleted"]))
            {
                return Env(null, false, "The equipment does not exist.");
            }
            item["Deleted"] = DateTime.Now;
            item["DeletedComment"] = c.Str("comment");
            item["DeletedByUserId"] = c.User?["Id"] ?? 0;
            foreach (var inspection in Items("EquipmentInspections").Where(i => (int)i["EquipmentId"] == (int)item["Id"] && IsNull(i["Deleted"])))
            {
                inspection["Deleted"] = DateTime.Now;
            }
            Save();
            return Env(null);
        }

        /// <summary>
        /// The inspection report of a task, as a one-page PDF listing the responses.
        /// </summary>
        private byte[] Equipment_GetInspectionPdf(Call c)
        {
            var lines = Items("TaskEquipmentResponses").Where(r => (int)r["TaskId"] == c.Int("taskId"))
                .Select(r => (string)Find("Equipment", (int)r["EquipmentId"])?["Name"] + ": " + ((string)r["Note"] ?? "OK")).ToList();
            return EqPdf(new[] { "Inspection of task " + c.Int("taskId") }.Concat(lines));
        }

        private static byte[] EqPdf(IEnumerable<string> lines)
        {
            string text = string.Join(" ", lines.Select((l, i) => "BT /F1 12 Tf 50 " + (800 - i * 16) + " Td (" + l.Replace("(", "[").Replace(")", "]") + ") Tj ET"));
            string pdf = "%PDF-1.4\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj\n2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj\n"
                + "3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 595 842]/Contents 4 0 R/Resources<</Font<</F1 5 0 R>>>>>>endobj\n"
                + "4 0 obj<</Length " + text.Length + ">>stream\n" + text + "\nendstream endobj\n5 0 obj<</Type/Font/Subtype/Type1/BaseFont/Helvetica>>endobj\ntrailer<</Root 1 0 R>>\n%%EOF";
            return System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf);
        }

        private JObject Task_CreateTaskEquipmentResponse(Call c)
        {
            var body = c.Json as JObject;
            if (body == null || Find("Tasks", (int?)body["TaskId"] ?? 0) == null || Find("Equipment", (int?)body["EquipmentId"] ?? 0) == null)
            {
                return Env(null, false, "The task or the equipment does not exist.");
            }
            var responses = EqStore("TaskEquipmentResponses");
            responses.OfType<JObject>().Where(r => (int)r["TaskId"] == (int)body["TaskId"] && (int)r["EquipmentId"] == (int)body["EquipmentId"]
                && (int?)r["SchemeResponseHeaderId"] == ((int?)body["SchemeResponseHeaderId"] ?? 0)).ToList().ForEach(r => r.Remove());
            body["CreatedBy"] = body["CreatedBy"] ?? EqUserName(c.User);
            responses.Add(body);
            Save();
            return Env(null);
        }

        /// <summary>
        /// Sets the task to its function's done status (StatusCode 3) and returns that status id.
        /// </summary>
        private JObject Task_CompleteInspection(Call c)
        {
            var task = Find("Tasks", c.Int("taskId"));
            var done = task == null ? null : Items("TaskStatuses").FirstOrDefault(s => (int)s["MenuItemId"] == (int)task["MenuItemId"] && (int)s["StatusCode"] == 3);
            if (done == null)
            {
                return Env(0, false, "The task cannot be completed.");
            }
            task["StatusId"] = done["StatusId"];
            Save();
            return Env((int)done["StatusId"]);
        }

        /// <summary>
        /// Body StorageEqTaskEvent: keeps its InspectionList (an item registered from the task joins it); answers a bare bool.
        /// </summary>
        private bool Task_UpdateStorageEqTaskEvent(Call c)
        {
            var body = c.Json as JObject;
            var ev = body == null ? null : Find("StorageEqTaskEvents", (int?)body["Id"] ?? 0);
            if (ev == null)
            {
                return false;
            }
            ev["InspectionList"] = body["InspectionList"];
            Save();
            return true;
        }

        /// <summary>
        /// The inspections of the task's storage event (its InspectionList) and their equipment;
        /// without a list, all planned inspections of the storage.
        /// </summary>
        private JObject EquipmentAdministration_GetEquipmentAndInspections(Call c)
        {
            var ev = Items("StorageEqTaskEvents").FirstOrDefault(x => (int)x["TaskId"] == c.Int("taskId") && IsNull(x["Deleted"]));
            var ids = ((string)ev?["InspectionList"] ?? "").Split(',').Where(x => int.TryParse(x, out _)).Select(int.Parse).ToList();
            var inspections = Items("EquipmentInspections").Where(i => IsNull(i["Deleted"]) && (ids.Count > 0 ? ids.Contains((int)i["Id"]) : ev != null && (int)i["StorageId"] == (int)ev["StorageId"])).ToList();
            var equipmentIds = inspections.Select(i => (int)i["EquipmentId"]).ToList();
            return new JObject
            {
                ["Equipment"] = new JArray(LiveEquipment().Where(e => equipmentIds.Contains((int)e["Id"])).Select(FullEquipment)),
                ["EquipmentInspections"] = new JArray(inspections)
            };
        }

        // ---- Equipment administration

        private JObject EquipmentAdministration_GetStorages(Call c)
        {
            return new JObject
            {
                ["MainStorage"] = Storages(true),
                ["ProjectStorage"] = Storages(false),
                ["AllEquipment"] = new JArray(LiveEquipment().Where(e => ((int?)e["StorageId"] ?? 0) != 0).Select(MinimalEquipment)),
                ["AllEquipmentInspections"] = List("EquipmentInspections"),
                ["Statuses"] = List("EquipmentStatuses"),
                ["FieldLists"] = List("EquipmentFieldLists"),
                ["Settings"] = Data["EquipmentSettings"]
            };
        }

        /// <summary>
        /// Body {Item1: [{Item1: equipment id, Item2: is model}], Item2: master storage, Item3:
        /// storage, Item4: status}. Returns (equipment id, log entry id, scheme id) for each item whose
        /// new status has a submission scheme; an empty list when nothing is left to answer.
        /// </summary>
        private JArray EquipmentAdministration_MoveEquipment(Call c)
        {
            var body = c.Json as JObject;
            var storage = Find("EquipmentStorages", (int?)body?["Item3"] ?? 0);
            if (storage == null)
            {
                return null;
            }
            int statusId = (int?)body["Item4"] ?? 0;
            var result = new JArray();
            foreach (var id in (body["Item1"] as JArray ?? new JArray()).Select(x => (int?)x["Item1"] ?? 0))
            {
                var item = Find("Equipment", id);
                if (item == null) continue;
                if (((bool?)storage["IsMain"] ?? false) && (int)body["Item2"] != 0)
                {
                    item["MasterStorageId"] = body["Item2"];
                }
                item["StorageId"] = storage["Id"];
                item["StatusId"] = statusId != 0 ? statusId : storage["DefaultEquipmentStatusId"];
                int schemeId = (item["StatusSchemeIds"] as JObject)?[(string)item["StatusId"]]?.Value<int>() ?? 0;
                int logId = EqLog(item, (bool?)storage["IsMain"] ?? false ? 2 : 1, c, null, (string)item["Name"], (string)storage["Name"]);
                item["MissingSchemeResponseOnLogEntryId"] = schemeId == 0 ? 0 : logId;
                foreach (var inspection in Items("EquipmentInspections").Where(i => (int)i["EquipmentId"] == id))
                {
                    inspection["StorageId"] = storage["Id"];
                }
                if (schemeId != 0) result.Add(new JObject { ["Item1"] = id, ["Item2"] = logId, ["Item3"] = schemeId });
            }
            Save();
            return result;
        }

        private int EqAddStorage(Call c, bool main, JArray statusIds)
        {
            string name = (c.Str("name") ?? "").Trim();
            if (name.Length == 0 || Items("EquipmentStorages").Any(s => string.Equals((string)s["Name"], name, StringComparison.OrdinalIgnoreCase)))
            {
                return 0;
            }
            int id = EqNextId("EquipmentStorages");
            EqStore("EquipmentStorages").Add(new JObject
            {
                ["Id"] = id, ["IsMain"] = main, ["ParentId"] = 0, ["ProjectId"] = 0, ["Name"] = name, ["Barcode"] = "",
                ["DefaultEquipmentStatusId"] = statusIds?.FirstOrDefault() ?? 0, ["StatusIds"] = statusIds ?? new JArray(),
                ["StorageUserIds"] = new JArray(c.User?["Id"] ?? 0), ["ResponsibleUserIds"] = new JArray(c.User?["Id"] ?? 0)
            });
            Save();
            return id;
        }

        private int EquipmentAdministration_CreateMainStorage(Call c) => EqAddStorage(c, true, c.Json as JArray);

        private int EquipmentAdministration_CreateProjectStorage(Call c) => EqAddStorage(c, false, null);

        private JObject EquipmentAdministration_ChangeStatus(Call c)
        {
            var item = Find("Equipment", c.Int("equipmentId"));
            if (item == null || Find("EquipmentStatuses", c.Int("statusId")) == null)
            {
                return null;
            }
            item["StatusId"] = c.Int("statusId");
            int schemeId = (item["StatusSchemeIds"] as JObject)?[c.Int("statusId").ToString()]?.Value<int>() ?? 0;
            int logId = EqLog(item, 3, c, null, (string)item["Name"], (string)Find("EquipmentStatuses", c.Int("statusId"))["Name"]);
            item["MissingSchemeResponseOnLogEntryId"] = schemeId == 0 ? 0 : logId;
            Save();
            return new JObject { ["Item1"] = item["Id"], ["Item2"] = logId, ["Item3"] = schemeId };
        }

        /// <summary>
        /// An inspection log entry; it also marks the item's due inspections as done today.
        /// </summary>
        private int EquipmentAdministration_CreateInspectionLogEntry(Call c)
        {
            var item = Find("Equipment", c.Int("equipmentId"));
            if (item == null)
            {
                return 0;
            }
            foreach (var inspection in Items("EquipmentInspections").Where(i => (int)i["EquipmentId"] == (int)item["Id"] && IsNull(i["Deleted"])))
            {
                inspection["LastInspected"] = DateTime.Today;
            }
            int id = EqLog(item, 7, c, c.Str("note"), (string)item["Name"]);
            Save();
            return id;
        }

        private JObject EquipmentAdministration_GetMetaData(Call c)
        {
            var docs = Items("EquipmentDocuments").Where(d => (int)d["EquipmentId"] == c.Int("equipmentId")).ToList();
            JArray Docs(bool receipts) => new JArray(docs.Where(d => ((int?)d["Type"] ?? 0) == (receipts ? 1 : 0)).Select(d => new JObject
            {
                ["Id"] = d["Id"], ["VideoLink"] = d["VideoLink"], ["Filename"] = d["Filename"], ["Uid"] = d["Uid"], ["Type"] = d["Type"]
            }));
            return new JObject
            {
                ["Item1"] = Docs(false),
                ["Item2"] = Docs(true),
                ["Item3"] = new JArray(Items("EquipmentLogEntries").Where(l => (int)l["EquipmentId"] == c.Int("equipmentId")).OrderByDescending(l => (DateTime)l["Created"]))
            };
        }

        /// <summary>
        /// Refuses a value of a unique field that another item already has.
        /// </summary>
        private string UniqueViolation(JArray values, int equipmentId)
        {
            var unique = Items("EquipmentFieldLists").SelectMany(l => l["EquipmentFields"] as JArray ?? new JArray()).OfType<JObject>().Where(f => (bool?)f["IsUnique"] ?? false).ToList();
            foreach (var v in values.OfType<JObject>())
            {
                var field = unique.FirstOrDefault(f => (int)f["Id"] == (int)v["EquipmentFieldId"]);
                if (field != null && !string.IsNullOrEmpty((string)v["Value"]) && LiveEquipment().Any(e => (int)e["Id"] != equipmentId
                    && (e["FieldValues"] as JArray ?? new JArray()).Any(x => (int)x["EquipmentFieldId"] == (int)field["Id"] && (string)x["Value"] == (string)v["Value"])))
                {
                    return (string)field["Name"];
                }
            }
            return null;
        }

        private object EquipmentAdministration_CreateEquipment(Call c)
        {
            var body = c.Json as JObject;
            var values = StoredFieldValues(body?["FieldValues"]);
            if (body == null || string.IsNullOrWhiteSpace((string)body["Name"]) || Find("EquipmentStorages", (int?)body["StorageId"] ?? 0) == null || UniqueViolation(values, 0) != null)
            {
                return 0;
            }
            int id = EqNextId("Equipment");
            var item = new JObject { ["Id"] = id, ["Created"] = DateTime.Now, ["FieldValues"] = values };
            foreach (var name in new[] { "Name", "StorageId", "MasterStorageId", "OriginStorageId", "StatusId", "EquipmentFieldListId", "Price", "DeprecationPeriod", "StatusSchemeIds" })
            {
                item[name] = body[name];
            }
            EqStore("Equipment").Add(item);
            EqLog(item, 0, c, null, (string)item["Name"], StorageName((int)item["StorageId"]));
            Save();
            return id;
        }

        private bool EquipmentAdministration_UpdateEquipment(Call c)
        {
            var body = c.Json as JObject;
            var item = body == null ? null : Find("Equipment", (int?)body["Id"] ?? 0);
            var values = StoredFieldValues(body?["FieldValues"]);
            if (item == null || UniqueViolation(values, (int)item["Id"]) != null)
            {
                return false;
            }
            foreach (var name in new[] { "Name", "StorageId", "MasterStorageId", "OriginStorageId", "StatusId", "EquipmentFieldListId", "Price", "DeprecationPeriod", "StatusSchemeIds" })
            {
                if (body[name] != null) item[name] = body[name];
            }
            item["FieldValues"] = values;
            EqLog(item, 6, c, null, (string)item["Name"]);
            Save();
            return true;
        }

        /// <summary>
        /// Changes the inspections it holds and makes none: new ones come by CreateEquipmentInspection.
        /// </summary>
        private bool EquipmentAdministration_UpdateEquipmentInspections(Call c)
        {
            foreach (var inspection in (c.Json as JArray ?? new JArray()).OfType<JObject>())
            {
                Find("EquipmentInspections", (int?)inspection["Id"] ?? 0)?.Merge(inspection);
            }
            Save();
            return true;
        }

        private bool EquipmentAdministration_CreateEquipmentInspection(Call c)
        {
            foreach (var inspection in (c.Json as JArray ?? new JArray()).OfType<JObject>())
            {
                if (Find("Equipment", (int?)inspection["EquipmentId"] ?? 0) == null) return false;
                inspection["Id"] = EqNextId("EquipmentInspections");
                inspection["Created"] = inspection["Created"] ?? DateTime.Now;
                EqStore("EquipmentInspections").Add(inspection);
            }
            Save();
            return true;
        }

        private JArray EquipmentAdministration_GetEquipmentInspections(Call c)
        {
            return new JArray(Items("EquipmentInspections").Where(i => (int)i["EquipmentId"] == c.Int("equipmentId") && IsNull(i["Deleted"])));
        }

        private JObject AddEquipmentDocument(int equipmentId, int type, string filename, string uid, string videoLink)
        {
            var doc = new JObject { ["Id"] = EqNextId("EquipmentDocuments"), ["EquipmentId"] = equipmentId, ["Type"] = type, ["Filename"] = filename, ["Uid"] = uid, ["VideoLink"] = videoLink };
            EqStore("EquipmentDocuments").Add(doc);
            return doc;
        }

        /// <summary>
        /// Body {Item1: equipment id, Item2: [document ids of the document library]}.
        /// </summary>
        private bool EquipmentAdministration_AddDocs(Call c)
        {
            var body = c.Json as JObject;
            var item = body == null ? null : Find("Equipment", (int?)body["Item1"] ?? 0);
            if (item == null)
            {
                return false;
            }
            foreach (int docId in (body["Item2"] as JArray ?? new JArray()).Values<int>())
            {
                var doc = Find("Documents", docId);
                AddEquipmentDocument((int)item["Id"], c.Int("type"), (string)doc?["Filename"] ?? (string)doc?["Name"] + (string)doc?["Extension"] ?? "document " + docId, (string)doc?["Guid"] ?? (string)doc?["UId"] ?? (string)doc?["Uid"] ?? Guid.NewGuid().ToString(), null);
            }
            Save();
            return true;
        }

        private bool EquipmentAdministration_AddVideo(Call c)
        {
            if (Find("Equipment", c.Int("equipmentId")) == null || string.IsNullOrWhiteSpace(c.Str("videoLink")))
            {
                return false;
            }
            AddEquipmentDocument(c.Int("equipmentId"), c.Int("type"), c.Str("name"), Guid.NewGuid().ToString(), c.Str("videoLink"));
            Save();
            return true;
        }

        private bool EquipmentAdministration_RemoveDoc(Call c)
        {
            var doc = Items("EquipmentDocuments").FirstOrDefault(d => (int)d["Id"] == c.Int("docId") && (int)d["EquipmentId"] == c.Int("equipmentId"));
            if (doc == null)
            {
                return false;
            }
            doc.Remove();
            Save();
            return true;
        }

        /// <summary>
        /// A raw photo body kept in DATADIR/equipment/UID.jpg; refused when the crc32 does not match.
        /// </summary>
        private object EquipmentAdministration_UploadDoc(Call c)
        {
            if (Find("Equipment", c.Int("equipmentId")) == null || c.Bytes.Length == 0 || EqCrc32(c.Bytes).ToString() != c.Str("crc32"))
            {
                throw new InvalidDataException("The upload is incomplete.");
            }
            string uid = Guid.NewGuid().ToString();
            Directory.CreateDirectory(Path.Combine(DataDir, "equipment"));
            File.WriteAllBytes(Path.Combine(DataDir, "equipment", uid + ".jpg"), c.Bytes);
            AddEquipmentDocument(c.Int("equipmentId"), c.Int("docType"), (c.Str("name") == "_" ? "photo" : c.Str("name")) + ".jpg", uid, null);
            Save();
            return true;
        }

        private static uint EqCrc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }

        private bool EquipmentAdministration_ValueIsUnique(Call c)
        {
            if (c.Bool("isUpdate") && c.Str("value") == c.Str("oldValue"))
            {
                return true;
            }
            return UniqueViolation(new JArray(new JObject { ["EquipmentFieldId"] = c.Int("equipmentFieldId"), ["Value"] = c.Str("value") }), 0) == null;
        }

        /// <summary>
        /// Schemes that can be used for inspections and submissions of equipment.
        /// </summary>
        private JArray Scheme_GetGlobalSchemeNamesForEquipment(Call c)
        {
            return new JArray(Items("Schemes").Where(s => IsNull(s["Deleted"])).Select(s => new JObject
            {
                ["Id"] = s["Id"], ["Name"] = s["Name"], ["MenuItemId"] = s["MenuItemId"] ?? 0, ["MenuItemName"] = Find("MenuItems", (int?)s["MenuItemId"] ?? 0)?["Name"],
                ["SchemeFolderList"] = s["SchemeFolderIds"] ?? new JArray()
            }));
        }
    }
}
