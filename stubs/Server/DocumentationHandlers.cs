// Stand-in for the company's web API: documentation (headers with their images, sounds and texts,
// folders, lists, the report as PDF and by mail), drawings (folders, the drawing's picture, marks on
// drawings, counts, photos uploaded as drawings), map sketches and the document library (folders,
// documents, Excel sheets). Uploaded files are kept as they are in the data folder's files/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Server
{
    public partial class ApiServer
    {
        /// <summary>
        /// A 1x1 white PNG: the picture of a drawing or document that the data holds no file for.
        /// </summary>
        private static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        private JArray DocList(string name) => Data[name] as JArray ?? (JArray)(Data[name] = new JArray());
        private int DocNextId(string name) => Items(name).Select(x => (int?)x["Id"] ?? 0).DefaultIfEmpty(0).Max() + 1;

        /// <summary>
        /// Keeps the body as files/NAME in the data folder, after checking it against the crc32 the
        /// client computed (a broken upload fails, and the client keeps the file to send again).
        /// </summary>
        private string StoreUpload(Call c, string extension)
        {
            if (c.Bytes.Length == 0 || c.Query["crc32"] != null && c.Str("crc32") != Crc32Of(c.Bytes).ToString())
            {
                throw new InvalidDataException("The upload is empty or does not match its crc32.");
            }
            string name = Guid.NewGuid().ToString("N") + "." + (extension ?? "bin").TrimStart('.');
            Directory.CreateDirectory(Path.Combine(DataDir, "files"));
            File.WriteAllBytes(Path.Combine(DataDir, "files", name), c.Bytes);
            return name;
        }

        private byte[] LoadFile(string name) => name != null && File.Exists(Path.Combine(DataDir, "files", name)) ? File.ReadAllBytes(Path.Combine(DataDir, "files", name)) : null;

        private static uint Crc32Of(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (var b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        private JObject DocumentationFolder_GetByProjectId(Call c)
        {
            return Env(Items("DocumentationFolders").Where(f => (int)f["MasterProjectId"] == c.Int("projectId")));
        }

        private JObject DocumentationFolder_GetAll(Call c)
        {
            return Env(List("DocumentationFolders"));
        }

        /// <summary>
        /// A new header (body: the app's documentation) in a folder, or on a task or a scheme
        /// response; the reply is its id, and its number (UniqueId) counts per project.
        /// </summary>
        private int CreateHeader(Call c, int folderId, int taskId, int responseId)
        {
            var body = c.Json as JObject ?? throw new InvalidDataException("No documentation in the body.");
            int projectId = (int?)body["ProjectId"] ?? 0;
            if (Find("Projects", projectId) == null || c.User == null)
            {
                return 0;
            }
            int id = DocNextId("Documentations");
            DocList("Documentations").Add(new JObject
            {
                ["Id"] = id,
                ["UniqueId"] = "D-" + projectId + "-" + (Items("Documentations").Count(d => (int)d["ProjectId"] == projectId) + 1),
                ["DocumentationName"] = body["DocumentationName"],
                ["Datetime"] = body["Datetime"],
                ["EntrepriseId"] = body["EntrepriseId"],
                ["ProjectId"] = projectId,
                ["MenuItemId"] = body["MenuItemId"],
                ["FolderId"] = folderId,
                ["TaskId"] = taskId,
                ["ResponseId"] = responseId,
                ["UserId"] = c.User["Id"],
                ["GpsX"] = body["GpsX"],
                ["GpsY"] = body["GpsY"],
                ["Items"] = new JArray()
            });
            Save();
            return id;
        }

        private int Documentation_CreateDocumentationHeaderGenerel(Call c) => CreateHeader(c, c.Int("documentationFolderId"), 0, 0);

        /// <summary>
        /// A header on a task comment (taskId is then the comment's id, as the body's TaskCommentId
        /// says) becomes the comment's documentation.
        /// </summary>
        private int Documentation_CreateDocumentationHeaderTask(Call c)
        {
            int id = CreateHeader(c, 0, c.Int("taskId"), 0);
            if (id > 0 && Find("TaskComments", (int?)c.Json["TaskCommentId"] ?? 0) is JObject comment)
            {
                comment["DocumentationHeaderId"] = id;
                Save();
            }
            return id;
        }

        private int Documentation_CreateDocumentationHeaderSchemeQuestionResponse(Call c) => CreateHeader(c, 0, 0, c.Int("schemeQuestionReponseId"));

        /// <summary>
        /// Adds an item {Type: image, sound or text, File or Content, ...} to a header; false when the
        /// header does not exist.
        /// </summary>
        private JObject AddItem(int headerId, JObject item)
        {
            var header = Find("Documentations", headerId) ?? throw new InvalidDataException("The documentation does not exist.");
            item["Id"] = Items("Documentations").SelectMany(d => ((JArray)d["Items"]).OfType<JObject>()).Select(x => (int)x["Id"]).DefaultIfEmpty(0).Max() + 1;
            ((JArray)header["Items"]).Add(item);
            Save();
            return item;
        }

        private JObject Documentation_AddDocumentationImage(Call c)
        {
            return Env(AddItem(c.Int("headerId"), new JObject { ["Type"] = "image", ["File"] = StoreUpload(c, c.Str("extension")), ["Description"] = c.Str("description"), ["Date"] = c.Str("date") }));
        }

        private JObject Documentation_AddDocumentationSound(Call c)
        {
            return Env(AddItem(c.Int("headerId"), new JObject { ["Type"] = "sound", ["File"] = StoreUpload(c, c.Str("extension")), ["Date"] = c.Str("date") }));
        }

        /// <summary>
        /// The text's id, or -1 when the header does not exist or the text is empty.
        /// </summary>
        private int Documentation_AddDocumentationText(Call c)
        {
            var text = c.Json as JObject;
            if (Find("Documentations", c.Int("documentationHeaderId")) == null || string.IsNullOrEmpty((string)text?["Content"]))
            {
                return -1;
            }
            return (int)AddItem(c.Int("documentationHeaderId"), new JObject { ["Type"] = "text", ["Content"] = text["Content"], ["Date"] = text["Datetime"] })["Id"];
        }

        /// <summary>
        /// Headers of the project (and its sub-projects) and function, newest first, from the
        /// from-th up to the to-th (counted from 1).
        /// </summary>
        private IEnumerable<JObject> DocumentationHeaders(Call c, bool mine)
        {
            var projectIds = SubTree(c.Int("projectId"));
            int from = Math.Max(1, c.Int("from")), to = c.Query["to"] == null ? int.MaxValue : c.Int("to");
            return Items("Documentations").Where(d => projectIds.Contains((int)d["ProjectId"]) && (c.Query["menuItemId"] == null || (int?)d["MenuItemId"] == c.Int("menuItemId"))
                    && (!mine || c.User != null && (int?)d["UserId"] == (int)c.User["Id"]))
                .OrderByDescending(d => (DateTime?)d["Datetime"]).ThenByDescending(d => (int)d["Id"]).Skip(from - 1).Take(Math.Max(0, to - from + 1))
                .Select(d => new JObject { ["Id"] = d["Id"], ["UniqueId"] = d["UniqueId"], ["DocumentationName"] = d["DocumentationName"], ["Datetime"] = d["Datetime"], ["EntrepriseId"] = d["EntrepriseId"] });
        }

        private IEnumerable<JObject> Documentation_GetDocumentations(Call c) => DocumentationHeaders(c, true);

        private IEnumerable<JObject> Documentation_GetAllDocumentations(Call c) => DocumentationHeaders(c, false);

        /// <summary>
        /// The report of the headers as a plain one-page PDF listing each header and its items.
        /// </summary>
        private byte[] Documentation_GetDocPdfByIds(Call c)
        {
            var lines = new List<string> { "Documentation report - " + Company["Name"] };
            foreach (var d in c.Ints("docIds").Select(id => Find("Documentations", id)).Where(d => d != null))
            {
                lines.Add(d["UniqueId"] + " " + d["DocumentationName"] + " " + d["Datetime"]);
                lines.AddRange(((JArray)d["Items"]).Select(i => "  " + i["Type"] + ": " + (i["Content"] ?? i["File"])));
            }
            return PdfOf(lines);
        }

        private static byte[] PdfOf(List<string> lines)
        {
            var text = new StringBuilder("BT /F1 11 Tf 40 800 Td 14 TL");
            foreach (var l in lines) text.Append(" (" + l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") '");
            text.Append(" ET");
            var objs = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + Encoding.UTF8.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Length; i++)
            {
                offsets.Add(Encoding.UTF8.GetByteCount(pdf.ToString()));
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objs[i]).Append("\nendobj\n");
            }
            int xref = Encoding.UTF8.GetByteCount(pdf.ToString());
            pdf.Append("xref\n0 ").Append(objs.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objs.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.UTF8.GetBytes(pdf.ToString());
        }

        /// <summary>
        /// "Mails" the report of the headers (body ServiceEmailRapport) to DATADIR/outbox.txt.
        /// </summary>
        private bool Documentation_SendDocPdf(Call c)
        {
            var mail = c.Json as JObject;
            var to = mail?["ToEmails"]?.Values<string>().Where(x => !string.IsNullOrWhiteSpace(x)).ToList() ?? new List<string>();
            var ids = Ids(mail, "Ids");
            if (to.Count == 0 || ids.Count == 0 || ids.Any(id => Find("Documentations", id) == null))
            {
                return false;
            }
            File.AppendAllText(Path.Combine(DataDir, "outbox.txt"), "To: " + string.Join(", ", to) + "\nSubject: " + mail["Subject"] + "\n" + mail["Message"]
                + "\nAttached: documentation report of " + string.Join(", ", ids.Select(id => (string)Find("Documentations", id)["UniqueId"])) + "\n\n");
            return true;
        }

        /// <summary>
        /// The items of a header as {uid, description, type}: 0 image (uid the file), 2 text (uid
        /// the text), 3 file ("name&|&file").
        /// </summary>
        private IEnumerable<JObject> Documentation_ShowDocumentationV2(Call c)
        {
            var header = Find("Documentations", c.Int("documentationHeaderId")) ?? throw new FileNotFoundException("No such documentation.");
            return ((header["Items"] as JArray) ?? new JArray()).OfType<JObject>().Select(i => (string)i["Type"] == "image" ? new JObject { ["uid"] = i["File"], ["description"] = i["Description"], ["type"] = 0 }
                : (string)i["Type"] == "text" ? new JObject { ["uid"] = i["Content"], ["description"] = "", ["type"] = 2 }
                : new JObject { ["uid"] = "dictation&|&" + i["File"], ["description"] = "", ["type"] = 3 });
        }

        private byte[] Documentation_GetImage(Call c) => LoadFile(c.Str("imageKey")) ?? throw new FileNotFoundException("No such image.");

        private byte[] Documentation_GetFile(Call c) => LoadFile(c.Str("fileKey")) ?? throw new FileNotFoundException("No such file.");

        /// <summary>
        /// The project's drawing folders as one root folder (Id 0) with the folders and drawings
        /// under it; drawings limited to sub-projects show only in those.
        /// </summary>
        private JObject DrawingFolders_GetByMasterProjectId(Call c) =>
            Find("Projects", c.Int("masterProjectId")) == null ? Env(null, false, "The project does not exist.") : Env(DrawingRoot(c.Int("masterProjectId"), c.Int("subProjectId")));

        private JObject DrawingRoot(int master, int sub)
        {
            JObject Folder(int id, string name, int parentId, int order) => new JObject
            {
                ["Id"] = id, ["FolderName"] = name, ["MasterProjectId"] = master, ["MasterFolderId"] = 0, ["ParentId"] = parentId, ["OrderBy"] = order,
                ["Folders"] = new JArray(Items("DrawingFolders").Where(f => (int)f["MasterProjectId"] == master && ((int?)f["ParentId"] ?? 0) == id)
                    .OrderBy(f => (int?)f["OrderBy"] ?? 0).Select(f => Folder((int)f["Id"], (string)f["FolderName"], id, (int?)f["OrderBy"] ?? 0))),
                ["Drawings"] = new JArray(Items("DrawingSheets").Where(d => (int)d["MasterProjectId"] == master && ((int?)d["FolderId"] ?? 0) == id
                        && (sub == 0 || sub == master || Ids(d, "SubProjectIds").Count == 0 || Ids(d, "SubProjectIds").Contains(sub)))
                    .OrderBy(d => (int?)d["OrderBy"] ?? 0).Select(d => { var x = (JObject)d.DeepClone(); x.Remove("File"); x.Remove("FolderId"); x["ServerId"] = d["Id"]; return x; }))
            };
            return Folder(0, "", 0, 0);
        }

        private byte[] DrawingPicture(JObject drawing) => drawing == null ? throw new FileNotFoundException("No such drawing.") : LoadFile((string)drawing["File"]) ?? BlankPng;

        /// <summary>
        /// The drawing's picture, by revision (revId) or by drawing (drawingId).
        /// </summary>
        private byte[] Drawing_GetDrawingPDF(Call c) => DrawingPicture(Items("DrawingSheets").FirstOrDefault(d => c.Int("revId") > 0 ? (int?)d["RevId"] == c.Int("revId") : (int)d["Id"] == c.Int("drawingId")));

        private byte[] Drawing_GetDrawing(Call c) => DrawingPicture(Items("DrawingSheets").FirstOrDefault(d => string.Equals((string)d["UId"], c.Str("drawingGuid"), StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// Body MarkedDrawing: a mark on a drawing for a row (documentation 100, scheme 1, task
        /// 400); a mark for the same row and type replaces the old one.
        /// </summary>
        private JObject Drawing_UploadMarking(Call c)
        {
            var mark = c.Json as JObject;
            if (mark == null || !Items("DrawingSheets").Any(d => string.Equals((string)d["UId"], (string)mark["DrawingUId"], StringComparison.OrdinalIgnoreCase)))
            {
                return Env(null, false, "The drawing does not exist.");
            }
            var list = DocList("DrawingMarkings");
            foreach (var old in list.OfType<JObject>().Where(m => (int)m["RowId"] == (int)mark["RowId"] && (int)m["TypeId"] == (int)mark["TypeId"]).ToList()) list.Remove(old);
            mark["Id"] = DocNextId("DrawingMarkings");
            mark["UId"] = Guid.NewGuid();
            if (mark["Image"]?.Type == JTokenType.String) mark["ImageFile"] = StoreBytes(Convert.FromBase64String((string)mark["Image"]), "jpg");
            mark.Remove("Image");
            list.Add(mark);
            Save();
            return Env(mark["Id"], true, null, 1);
        }

        private string StoreBytes(byte[] bytes, string extension) => StoreUpload(new Call { Bytes = bytes }, extension);

        private JObject DrawingMarking_GetDrawingMarkingsByRowIds(Call c)
        {
            var ids = (c.Json as JArray)?.Values<int>().ToList() ?? new List<int>();
            return Env(Items("DrawingMarkings").Where(m => (int)m["TypeId"] == c.Int("typeId") && ids.Contains((int)m["RowId"])));
        }

        private byte[] DrawingMarking_GetDrawingMarking(Call c)
        {
            var mark = Items("DrawingMarkings").FirstOrDefault(m => string.Equals((string)m["UId"], c.Str("drawingMarkingGuid"), StringComparison.OrdinalIgnoreCase));
            return mark == null ? throw new FileNotFoundException("No such mark.") : LoadFile((string)mark["ImageFile"]) ?? DrawingPicture(Items("DrawingSheets").FirstOrDefault(d => (string)d["UId"] == (string)mark["DrawingUId"]));
        }

        /// <summary>
        /// Marks per function (appFunctionIds[]) on the drawing in the project: its documentation,
        /// scheme responses and tasks; without all only the user's own documentation.
        /// </summary>
        private JObject Drawing_CountReportingsOnProject(Call c)
        {
            var projectIds = SubTree(c.Int("projectId"));
            var counts = new JObject();
            foreach (int menuItemId in c.Ints("appFunctionIds"))
            {
                var rows = Items("Documentations").Where(d => (int?)d["MenuItemId"] == menuItemId && projectIds.Contains((int)d["ProjectId"]) && (c.Bool("all") || (int?)d["UserId"] == (int?)c.User?["Id"]))
                    .Select(d => (int)d["Id"]).ToList();
                counts[menuItemId.ToString()] = Items("DrawingMarkings").Count(m => (int)m["TypeId"] == 100 && rows.Contains((int)m["RowId"]) && string.Equals((string)m["DrawingUId"], c.Str("drawingUId"), StringComparison.OrdinalIgnoreCase));
            }
            return Env(counts);
        }

        /// <summary>
        /// A photo as a new drawing of the project, in its root folder.
        /// </summary>
        private JObject Drawing_UploadImageAsDrawing(Call c)
        {
            var project = Find("Projects", c.Int("projectId")) ?? throw new InvalidDataException("The project does not exist.");
            int id = DocNextId("DrawingSheets");
            var size = PictureSize(c.Bytes);
            DocList("DrawingSheets").Add(new JObject
            {
                ["Id"] = id, ["UId"] = Guid.NewGuid(), ["RevId"] = id * 10, ["RevNr"] = 1, ["MasterProjectId"] = (int?)project["MasterProjectId"] ?? id, ["FolderId"] = 0,
                ["Name"] = c.Str("name"), ["OrderBy"] = id, ["JpgWidth"] = size.Item1, ["JpgHeight"] = size.Item2, ["SubProjectIds"] = new JArray(), ["File"] = StoreUpload(c, c.Str("ext"))
            });
            Save();
            return Env(id);
        }

        private static Tuple<int, int> PictureSize(byte[] d)
        {
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P')
                return Tuple.Create(d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23]);
            for (var i = 2; d.Length > 1 && d[0] == 0xFF && d[1] == 0xD8 && i + 9 < d.Length && d[i] == 0xFF; i += 2 + (d[i + 2] << 8 | d[i + 3]))
                if (d[i + 1] >= 0xC0 && d[i + 1] <= 0xCF && d[i + 1] != 0xC4 && d[i + 1] != 0xC8 && d[i + 1] != 0xCC)
                    return Tuple.Create(d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6]);
            return Tuple.Create(0, 0);
        }

        /// <summary>
        /// A map sketch for a row (typeId as for marks); a new one replaces the old.
        /// </summary>
        private JObject MapDrawing_Upload(Call c)
        {
            var list = DocList("MapDrawings");
            foreach (var old in list.OfType<JObject>().Where(m => (int)m["RowId"] == c.Int("rowId") && (int)m["TypeId"] == c.Int("typeId")).ToList()) list.Remove(old);
            list.Add(new JObject { ["Id"] = DocNextId("MapDrawings"), ["TypeId"] = c.Int("typeId"), ["RowId"] = c.Int("rowId"), ["File"] = StoreUpload(c, "jpg") });
            Save();
            return Env(true);
        }

        /// <summary>
        /// Document folders (of a master project, or the company's with MasterProjectId 0) as a
        /// tree with their documents; Path is the address (on this server) where the app downloads a document.
        /// </summary>
        private List<JObject> DocumentFolders(int master, int parentId) => Items("DocumentFolders").Where(f => ((int?)f["MasterProjectId"] ?? 0) == master && ((int?)f["ParentId"] ?? 0) == parentId)
            .Select(f => new JObject
            {
                ["Id"] = f["Id"], ["FolderName"] = f["FolderName"], ["DropboxLink"] = f["DropboxLink"],
                ["docs"] = new JArray(Items("Documents").Where(d => (int)d["FolderId"] == (int)f["Id"]).Select(d => new JObject
                {
                    ["Id"] = d["Id"], ["UId"] = d["UId"], ["Name"] = d["Name"], ["Extension"] = d["Extension"], ["Datetime"] = d["Datetime"],
                    ["Path"] = _listener.Prefixes.First() + (string)Company["ApiKey"] + "/Document/GetDocument?documentGuid=" + d["UId"] + "&extension=" + d["Extension"]
                })),
                ["folders"] = new JArray(DocumentFolders(master, (int)f["Id"]))
            }).ToList();

        private JObject DocumentFolders_GetByMasterProjectId(Call c) => Find("Projects", c.Int("masterProjectId")) == null ? Env(null, false, "The project does not exist.") : Env(DocumentFolders(c.Int("masterProjectId"), 0));

        private JObject DocumentFolders_GetGlobal(Call c) => Env(DocumentFolders(0, 0));

        private JObject FindDocument(string guid) => Items("Documents").FirstOrDefault(d => string.Equals((string)d["UId"], guid, StringComparison.OrdinalIgnoreCase)) ?? throw new FileNotFoundException("No such document.");

        /// <summary>
        /// The document's file; a document without one is made from its text (a PDF of it, or the
        /// text itself), or a blank picture.
        /// </summary>
        private byte[] Document_GetDocument(Call c)
        {
            var d = FindDocument(c.Str("documentGuid"));
            return LoadFile((string)d["File"]) ?? ((string)d["Extension"] == ".pdf" ? PdfOf(new List<string> { (string)d["Name"], (string)d["Text"] ?? "" })
                : d["Text"] != null ? Encoding.UTF8.GetBytes((string)d["Text"]) : BlankPng);
        }

        /// <summary>
        /// An Excel document's first sheet as {RowCount, ColumnCount, ColumnLayoutData,
        /// RowLayoutData, Cells}, kept with the document.
        /// </summary>
        private JToken Document_GetExcel(Call c) => FindDocument(c.Str("documentGuid"))["Sheet"] ?? throw new InvalidDataException("The document is not a sheet.");

        /// <summary>
        /// Body: the edited cells; each replaces the cell at its Row and Column.
        /// </summary>
        private JObject Document_SaveExcel(Call c)
        {
            var sheet = FindDocument(c.Str("documentGuid"))["Sheet"] as JObject;
            if (sheet == null || !(c.Json is JArray edited))
            {
                return Env(null, false, "Nothing to save.");
            }
            var cells = (JArray)sheet["Cells"];
            foreach (var cell in edited.OfType<JObject>())
            {
                var old = cells.OfType<JObject>().FirstOrDefault(x => (int)x["Row"] == (int)cell["Row"] && (int)x["Column"] == (int)cell["Column"]);
                if (old != null) cells.Remove(old);
                cells.Add(cell);
            }
            Save();
            return Env(true, true, "The sheet has been saved.");
        }
    }
}
