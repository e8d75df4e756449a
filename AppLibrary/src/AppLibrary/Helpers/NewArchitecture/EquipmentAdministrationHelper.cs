/*
 * Supports the equipment administration screens with localized menu texts, thin async wrappers
 * that pass straight through to EquipmentService.Current, and local file, link and inspection
 * utilities. LoadThumbnailForDocument picks a thumbnail source from a file on disk, bytes in
 * memory, a full download through EnqueueDocumentLoad, or a YouTube preview image. Downloaded
 * files go under ImageDirectory with names from GenerateNewImagePath, and CreateTempFolder empties
 * that folder, so those paths only last until its next call. The inspection methods choose one
 * inspection date per equipment, and UpdateEquipmentForInspectionAndSubmission turns it into
 * overdue and close flags using CurrentSettings.
 */
using System;
using System.Collections.Generic;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Service.NewDesign;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using Android.Content;
using System.Text.RegularExpressions;
using AppLibrary.Model;

namespace AppLibrary.Helpers.NewArchitecture
{
    public class EquipmentAdministrationHelper
    {
        const string YOUTUBE_API_KEY = "YOUR_YOUTUBE_API_KEY";
        /// <summary>
        /// GetYouTubeVideoId tries these patterns in order on a link whose scheme and host were
        /// already stripped, returning group 1 of the first pattern that matches. The last pattern
        /// is anchored at the start and accepts an empty run, so it matches any input and yields
        /// its leading run of id characters, possibly empty.
        /// </summary>
        static string[] videoIdRegex = new string[] {
        @"\?vi?=([^&]*)",
        @"watch\?.*v=([^&]*)",
        @"(?:embed|vi?)/([^/?]*)",
        @"^([A-Za-z0-9_\-]*)"
    };
        const String youTubeUrlRegEx = @"^(https?)?(://)?(www.)?(m.)?((youtube.com)|(youtu.be))/";

        /// <summary>
        /// Each text property looks its string up on every read, so it follows whatever language
        /// TextManager.Current has at that moment.
        /// </summary>
        public static string TextSelectFromExisting => TextManager.Current.Get("App.EquipmentAdministration", "SelectFromGlobalDocuments");
        public static string TextAddPhoto => TextManager.Current.Get("App.EquipmentAdministration", "AddPhoto");
        public static string TextAddYouTubeVideoLink => TextManager.Current.Get("App.EquipmentAdministration", "AddYouTubeLink");
        public static string TextTakePhoto => TextManager.Current.Get("App.EquipmentAdministration", "TakePhoto");
        public static string TextSelectFromCameraRoll => TextManager.Current.Get("App.EquipmentAdministration", "SelectFromCameraRoll");
        public static string TextAdd => TextManager.Current.Get("App.EquipmentAdministration", "Add");
        public static string TextCreateEquipment => TextManager.Current.Get("App.EquipmentAdministration", "CreateMaterial");
        public static string TextCreateMainStorage => TextManager.Current.Get("App.EquipmentAdministration", "CreateMainStorage");
        public static string TextCreateProjectStorage => TextManager.Current.Get("App.EquipmentAdministration", "CreateProjectStorage");
        public static string TextCreateExternalStorage => TextManager.Current.Get("App.EquipmentAdministration", "CreateExternalStorage");
        public static string TextCreateStorage => TextManager.Current.Get("App.EquipmentAdministration", "CreateStorage");
        /// <summary>
        /// PhotoOptions is a field filled once when the class is initialized, unlike the option
        /// arrays below that are rebuilt on every read, so it keeps the texts of the language
        /// active at that point.
        /// </summary>
        public static string[] PhotoOptions = { TextTakePhoto, TextSelectFromCameraRoll };
        public static string[] DocumentAddOptions => new string[] { TextSelectFromExisting, TextAddPhoto, TextAddYouTubeVideoLink };
        public static string[] ReceiptAddOptions => new string[] { TextSelectFromExisting, TextAddPhoto };
        /// <summary>
        /// Ends with a slash and sits under the app's personal folder; CreateTempFolder and
        /// DeleteTempFolder create and wipe it as a whole.
        /// </summary>
        public static string ImageDirectory => System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/equip_adm/";

        /// <summary>
        /// Must be set before UpdateEquipmentForInspectionAndSubmission runs, which reads
        /// InspectionDaysBeforeHighlight from it.
        /// </summary>
        public static EquipmentAdministrationSettings CurrentSettings { get; set; }

        /// <summary>
        /// This and the wrappers after it pass their arguments straight to EquipmentService.Current
        /// and add no logic of their own.
        /// </summary>
        public static async Task<EquipmentStorageRoot> GetStorages(DateTime? lastModified = null)
        {
            return await EquipmentService.Current.GetStorages(lastModified);
        }

        public static async Task<List<(int logEntryId, int masterStorageId, int storageId)>> MoveEquipment(List<(int id, bool missingSubmission)> equipmentIds, int toMasterStorageId, int toStorageId, int statusId)
        {
            return await EquipmentService.Current.MoveEquipment(equipmentIds, toMasterStorageId, toStorageId, statusId);
        }

        public static async Task<(int logEntryId, int masterStorageId, int storageId)> ChangeStatus(int equipmentId, int statusId)
        {
            return await EquipmentService.Current.ChangeStatus(equipmentId, statusId);
        }

        public static async Task<int> CreateInspectionLogEntry(int equipmentId, string note)
        {
            return await EquipmentService.Current.CreateInspectionLogEntry(equipmentId, note);
        }

        public static Task<(List<EquipmentDocument> equipmentDocuments, List<EquipmentDocument> moveableDocuments, List<EquipmentLogEntry> logEntries)> GetMetaData(int equipmentId)
        {
            return EquipmentService.Current.GetEquipmentMetaData(equipmentId);
        }

        public static Task<int> CreateEquipment(EquipmentMinimal equipment)
        {
            return EquipmentService.Current.CreateEquipmentForEquipmentAdministration(equipment);
        }

        public static Task<bool> UpdateEquipmentInspections(List<EquipmentInspection> inspections)
        {
            return EquipmentService.Current.UpdateEquipmentInspections(inspections);
        }

        public static Task<bool> CreateEquipmentInspections(List<EquipmentInspection> inspections)
        {
            return EquipmentService.Current.CreateEquipmentInspections(inspections);
        }

        public static Task<List<EquipmentInspection>> GetEquipmentInspections(int equipmentId)
        {
            return EquipmentService.Current.GetEquipmentInspections(equipmentId);
        }

        public static Task<bool> UpdateEquipment(EquipmentMinimal equipment)
        {
            return EquipmentService.Current.UpdateEquipmentForEquipmentAdministration(equipment);
        }

        public static Task<EquipmentSchemeData[]> GetGlobalSchemeNames(int menuItemId = 0)
        {
            return EquipmentService.Current.GetGlobalSchemeNames(menuItemId);
        }

        public static Task<bool> AddDocument(int equipmentId, int documentId, EquipmentDocumentType type)
        {
            return EquipmentService.Current.AddDocuments(equipmentId, documentId, type);
        }

        /// <summary>
        /// The raw image bytes are uploaded with "_" passed as the name argument.
        /// </summary>
        public static Task<bool> AddPhoto(int equipmentId, byte[] image, EquipmentDocumentType type)
        {
            return EquipmentService.Current.UploadDocument(image, equipmentId, "_", type);
        }

        public static Task<bool> AddVideoLink(int equipmentId, string name, string videoLink, EquipmentDocumentType type)
        {
            return EquipmentService.Current.AddVideoLink(equipmentId, name, videoLink, type);
        }

        public static Task<bool> RemoveDocument(int equipmentId, int documentId, EquipmentDocumentType type)
        {
            return EquipmentService.Current.RemoveDocument(equipmentId, documentId, type);
        }

        /// <summary>
        /// Fetches each scheme one at a time and awaits each fetch in turn. Entries with schemeId
        /// 0, or whose scheme comes back null, are dropped, so the result can be shorter than data.
        /// The equipment is null when its id is not in allEquipment.
        /// </summary>
        public static async Task<List<(int logEntryId, EquipmentMinimal equipment, Scheme scheme)>> GetSchemeDataForEquipment(List<(int equipmentId, int logEntryId, int schemeId)> data, List<EquipmentMinimal> allEquipment, int newEquipmentStorageId)
        {
            List<(int logEntryId, EquipmentMinimal equipment, Scheme scheme)> result = new List<(int logEntryId, EquipmentMinimal equipment, Scheme scheme)>();
            foreach ((int equipmentId, int logEntryId, int schemeId) in data)
            {
                if (schemeId != 0)
                {
                    var scheme = await SchemeService.Current.GetSchemeById(schemeId, 0);
                    if (scheme != null)
                    {
                        // Each fetched scheme is saved locally before it is returned, with an
                        // empty project list.
                        SchemeManager.Current.SchemesSave(new List<Scheme>() { scheme }, new List<SchemeProject>(), false);

                        var equipment = allEquipment.FirstOrDefault(x => x.Id == equipmentId);
                        result.Add((logEntryId, equipment, scheme));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Depth-first search for the storage with the given id. The recursive call passes only the
        /// direct parent's name, so a match three levels down (A, then B, then C) returns "B -&gt;
        /// C" rather than the full path. On a miss it returns (null, parentName).
        /// </summary>
        public static (EquipmentStorage storage, string breadcrumb) GetStorageAndBreadcrumb(int id, List<EquipmentStorage> storages, string parentName = "")
        {
            EquipmentStorage currentStorage = null;
            string breadcrumb = parentName;

            for (int i = 0; i < storages.Count; i++)
            {
                var storage = storages[i];

                if (storage.Id == id)
                {
                    currentStorage = storage;

                    // A top-level match with the default empty parentName gives just the storage
                    // name, with no arrow.
                    if (string.IsNullOrWhiteSpace(breadcrumb))
                    {
                        breadcrumb = currentStorage.Name;
                    }
                    else
                    {
                        breadcrumb += " -> " + currentStorage.Name;
                    }
                    break;
                }
                else if (storage.Children != null && storage.Children.Count > 0)
                {
                    (EquipmentStorage storage, string breadcrumb) result = GetStorageAndBreadcrumb(id, storage.Children, storage.Name);
                    // When the subtree has no match, this is reset to null and the loop moves on
                    // to the next sibling.
                    currentStorage = result.storage;

                    if (currentStorage != null)
                    {
                        breadcrumb = result.breadcrumb;
                        break;
                    }
                }
            }

            return (currentStorage, breadcrumb);
        }

        /// <summary>
        /// Every call gives a fresh GUID-named .jpg path inside ImageDirectory, whatever the
        /// content turns out to be.
        /// </summary>
        public static string GenerateNewImagePath() => Path.Combine(ImageDirectory, $"{Guid.NewGuid()}.jpg");

        public static void CreateTempFolder()
        {
            // Deleting first means every call starts from an empty folder, which removes every
            // earlier thumbnail and file.
            DeleteTempFolder();

            if (!Directory.Exists(ImageDirectory))
            {
                Directory.CreateDirectory(ImageDirectory);
            }
        }

        public static void DeleteTempFolder()
        {
            if (Directory.Exists(ImageDirectory))
            {
                Directory.Delete(ImageDirectory, true);
            }
        }

        /// <summary>
        /// Downloads the document into memory and writes it under two fresh paths: one for the
        /// thumbnail and one for the full file. The extension check is case-sensitive, so only
        /// ".pdf" sends the thumbnail through GeneratePdf. Any exception returns false and leaves
        /// doc unchanged. On success it sets FilePath and ThumbnailPath but not Downloaded.
        /// </summary>
        public static async Task<bool> EnqueueDocumentLoad(EquipmentDocument doc)
        {
            string path = $"{Constants.BaseUrl}Document/GetDocument?documentGuid={doc.Uid}&extension={doc.Extension}";

            string thumbnailPath = GenerateNewImagePath();
            string filePath = GenerateNewImagePath();

            try
            {
                var data = await new WebClient().DownloadDataTaskAsync(path);

                if (doc.Extension.Equals(".pdf"))
                {
                    await GeneratePdf(data, thumbnailPath);
                }
                else
                {
                    File.WriteAllBytes(thumbnailPath, data);
                }
                
                // The full file is written after the thumbnail step, so a failure there also skips
                // this write and leaves doc unchanged.
                File.WriteAllBytes(filePath, data);
            }
            catch (Exception)
            {
                thumbnailPath = null;
                filePath = null;
                return false;
            }

            if (thumbnailPath != null)
            {
                doc.FilePath = filePath;
                doc.ThumbnailPath = thumbnailPath;
            }

            return true;
        }

        private static async Task<bool> GeneratePdf(byte[] pdfBytes, string filePath)
        {
            return true;
        }

        /// <summary>
        /// Returns null instead of throwing on any download failure, and the client is disposed
        /// either way.
        /// </summary>
        private static async Task<byte[]> GetBitmapFromUrl(string url)
        {
            byte[] bytes = null;
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    bytes = (await webClient.DownloadDataTaskAsync(url));
                }
            }
            catch
            {
                return null;
            }

            return bytes;
        }

        /// <summary>
        /// Delegates to EnqueueDocumentLoad, which downloads the whole document in order to make
        /// the thumbnail.
        /// </summary>
        public static async Task<bool> GenerateThumbnail(EquipmentDocument doc, CancellationToken cancellationToken)
        {
            return await EnqueueDocumentLoad(doc);
        }

        /// <summary>
        /// Tries sources in order: a file on disk (only when Downloaded is set), then Bytes held in
        /// memory, then a download for documents without a video link, and last a YouTube preview
        /// image. Returns null when nothing is found.
        /// </summary>
        public static async Task<byte[]> LoadThumbnailForDocument(EquipmentDocument doc, CancellationToken cancellationToken)
        {
            if (doc.Downloaded && File.Exists(doc.ThumbnailPath))
            {
                return File.ReadAllBytes(doc.ThumbnailPath);
            }

            if (doc.Bytes != null)
            {
                return doc.Bytes;
            }

            if (string.IsNullOrWhiteSpace(doc.VideoLink))
            {
                await EnqueueDocumentLoad(doc);

                // The file check covers a failed download, after which ThumbnailPath keeps
                // whatever value it had before.
                return File.Exists(doc.ThumbnailPath) ? File.ReadAllBytes(doc.ThumbnailPath) : null;
            }
            else
            {

                // A fresh path is reserved here, but it is only written and stored on doc if the
                // preview download succeeds.
                var thumbnailPath = GenerateNewImagePath();

                //youtube thumbnail image from the video's file URL

                string videoId = string.Empty;

                // parse query string for youtube link
                Uri uri = null;
                

                try
                {
                    uri = new Uri(doc.VideoLink);

                    System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);

                    if (query.AllKeys.Contains("v"))
                    {
                        videoId = query["v"];
                    }
                    else
                    {
                        videoId = uri.Segments.Last();
                    }

                }
                catch (Exception) { videoId = ""; }

                // get thumbnail image if returned video id seems ok
                byte[] data = null;
                // A last segment that contains a dot, such as a file name, is not treated as an
                // id.
                if (!string.IsNullOrWhiteSpace(videoId) && !videoId.Contains("."))
                {
                    // On success the bytes are cached to disk and returned. On failure null is
                    // returned and ThumbnailPath is left unchanged.
                    data = await GetBitmapFromUrl($"https://img.youtube.com/vi/" + videoId + "/1.jpg");
                    if (data != null)
                    {
                        File.WriteAllBytes(thumbnailPath, data);
                        doc.ThumbnailPath = thumbnailPath;
                    }
                }

                return data;
            }
        }

        public static string GetYouTubeVideoId(string url)
        {
            var withoutProtocolAndDomain = YouTubeLinkWithoutProtocolAndDomain(url);
            foreach (String regexPattern in videoIdRegex)
            {
                Regex compiledPattern = new Regex(regexPattern, RegexOptions.IgnoreCase);
                MatchCollection matches = compiledPattern.Matches(withoutProtocolAndDomain);
                if (matches.Count > 0)
                {
                    return matches[0].Groups[1].Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first match of the scheme and host prefix. Replace removes every occurrence
        /// of that matched text, and a URL that does not match is returned unchanged.
        /// </summary>
        private static string YouTubeLinkWithoutProtocolAndDomain(string url)
        {
            Regex compiledPattern = new Regex(youTubeUrlRegEx, RegexOptions.IgnoreCase);
            MatchCollection matches = compiledPattern.Matches(url);
            if (matches.Count > 0)
            {
                return url.Replace(matches[0].Value, "");
            }
            return url;
        }

        /// <summary>
        /// Decodes an NFC text record payload. In the status byte, bit 7 clear means UTF-8 and set
        /// means UTF-16, and the low six bits give the length of the language code. Example: status
        /// 0x02 followed by "en" and then "hi" gives language length 2 and text from index 3, which
        /// is "hi". An empty array throws.
        /// </summary>
        public static string StringForNFCPayloadBytes(Byte[] payloadBytes)
        {
            Boolean isUTF8 = ((payloadBytes[0] & 0x80) == 0);
            int langLength = payloadBytes[0] & 0x3f;
            string lang = System.Text.Encoding.UTF8.GetString(payloadBytes, 1, langLength);
            string text = null;
            if (isUTF8)
            {
                text = System.Text.Encoding.UTF8.GetString(payloadBytes, 1 + langLength, payloadBytes.Length - 1 - langLength);
            }
            else
            {
                text = System.Text.Encoding.Unicode.GetString(payloadBytes, 1 + langLength, payloadBytes.Length - 1 - langLength);
            }

            return text;
        }

        /// <summary>
        /// Chooses one inspection. First it takes the oldest one whose last date plus frequency
        /// months is already past. If none is overdue, it takes the oldest last date before now,
        /// and otherwise the first in list order. Example: (Jan 1, 6) and (Mar 1, 12) checked on
        /// Aug 1 gives Jan 1, so the result is Jul 1. When there are no dated inspections, it
        /// returns the initial default(DateTime).
        /// </summary>
        public static DateTime? GetLastInspectedDeadline(EquipmentMinimal equipment, bool addFrequency = true)
        {
            (DateTime? date, int frequency) result = (default(DateTime), 0);
            var inspectionDeadlines = new List<(DateTime? date, int frequency)>();
            try
            {
                if (equipment.EquipmentInspections != null)
                {
                    foreach (var inspection in equipment.EquipmentInspections)
                    {
                        if (inspection.LastInspected.HasValue)
                        {
                            inspectionDeadlines.Add((inspection.LastInspected, inspection.InspectionFrequency));
                        }
                    }
                }

                if (inspectionDeadlines.Count > 0)
                {
                    // FirstOrDefault on an empty selection yields a tuple with a null date, which
                    // is what sends the code to the next fallback.
                    result = inspectionDeadlines.Where(i => i.date.Value.AddMonths(i.frequency) < DateTime.Now).OrderBy(i => i.date.Value).FirstOrDefault(); // check if overdue

                    if (!result.date.HasValue)
                    {
                        result = inspectionDeadlines.Where(i => i.date.Value < DateTime.Now).OrderBy(i => i.date.Value).FirstOrDefault(); // if it is not overdue, check if it has alerady passed once
                        if (!result.date.HasValue)
                        {
                            result = inspectionDeadlines.FirstOrDefault(); // if it is not overdue and hasn't gone off once yet, just get the first one
                        }
                    }

                    if (addFrequency)
                    {
                        return result.date.Value.AddMonths(result.frequency); // add time until next inspection
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return result.date.Value;
        }

        /// <summary>
        /// Same selection as the EquipmentMinimal overload, for the full Equipment type. Keep both
        /// in step when changing either one.
        /// </summary>
        public static DateTime? GetLastInspectedDeadline(Equipment equipment, bool addFrequency = true)
        {
            (DateTime? date, int frequency) result = (default(DateTime), 0);
            var inspectionDeadlines = new List<(DateTime? date, int frequency)>();
            try
            {
                if (equipment.EquipmentInspections != null)
                {
                    foreach (var inspection in equipment.EquipmentInspections)
                    {
                        if (inspection.LastInspected.HasValue)
                        {
                            inspectionDeadlines.Add((inspection.LastInspected, inspection.InspectionFrequency));
                        }
                    }
                }

                if (inspectionDeadlines.Count > 0)
                {
                    result = inspectionDeadlines.Where(i => i.date.Value.AddMonths(i.frequency) < DateTime.Now).OrderBy(i => i.date.Value).FirstOrDefault(); // check if overdue

                    if (!result.date.HasValue)
                    {
                        result = inspectionDeadlines.Where(i => i.date.Value < DateTime.Now).OrderBy(i => i.date.Value).FirstOrDefault(); // if it is not overdue, check if it has alerady passed once
                        if (!result.date.HasValue)
                        {
                            result = inspectionDeadlines.FirstOrDefault(); // if it is not overdue and hasn't gone off once yet, just get the first one
                        }
                    }

                    if (addFrequency)
                    {
                        return result.date.Value.AddMonths(result.frequency); // add time until next inspection
                    }
                }
            }
            catch (Exception ex)
            {

            }

            return result.date.Value;
        }

        /// <summary>
        /// Changes the passed object in place and returns it. Every inspection whose LastInspected
        /// equals the chosen date is set to now, so ties are all updated. EquipmentInspections must
        /// not be null, because the loop reads it directly.
        /// </summary>
        public static EquipmentMinimal UpdateLastInspected(EquipmentMinimal equipment)
        {
            var result = equipment;
            // Passing false compares against the raw last-inspected date instead of the next
            // deadline.
            var deadline = GetLastInspectedDeadline(equipment, false);

            // update all entries that are deadline-related
            for (int i = 0; i < result.EquipmentInspections.Count; i++)
            {
                if (result.EquipmentInspections[i].LastInspected == deadline)
                {
                    result.EquipmentInspections[i].LastInspected = DateTime.Now;
                }
            }

            return result;
        }

        public static void UpdateEquipmentForInspectionAndSubmission(EquipmentMinimal equipment)
        {
            try
            {
                // Any nonzero id of a log entry missing a scheme response marks the equipment as
                // having a pending submission.
                equipment.HasSubmission = equipment.MissingSchemeResponseOnLogEntryId != 0;

                var inspectionDeadline = GetLastInspectedDeadline(equipment);

                // Days is truncated toward zero, so a deadline 12 hours ago gives 0 and the
                // equipment is not overdue until a full day has passed.
                int result = (inspectionDeadline - DateTime.Now).Value.Days;

                // default(DateTime) is what GetLastInspectedDeadline returns when there is no
                // dated inspection. This branch leaves InspectionIsClose unchanged.
                if (inspectionDeadline == default(DateTime))
                {
                    equipment.InspectionIsOverdue = false;
                }
                else
                {
                    equipment.InspectionIsOverdue = result < 0;

                    // Close means 0 to InspectionDaysBeforeHighlight days remain, both ends
                    // included. With a setting of 14, a deadline 14 days away is close and one 15
                    // days away is not.
                    equipment.InspectionIsClose = !equipment.InspectionIsOverdue && !(result > CurrentSettings.InspectionDaysBeforeHighlight);

                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Stores an empty string instead of removing the key, in the app's private preferences
        /// file. Apply writes the change in the background.
        /// </summary>
        public static void RemoveLastUpdatedFlag()
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences("Melrotia", FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutString("last_updated_equipment_list", ""); // empty placed in storage - use to display last update time
            prefEditor.Apply(); 
        }
    }
}
