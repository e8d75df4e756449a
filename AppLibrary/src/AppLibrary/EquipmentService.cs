/*
 * Client for the server's equipment, storage, inspection and document endpoints. Each method
 * builds a URL from Constants.BaseUrl, a path and query values, then hands it to the inherited Get
 * or CreatePost with Constants.DEFAULT_TIMEOUT, passing request data in the JSON body or the
 * query. Every Get call shares the instance's _defaultCts token. UploadDocument is the one method
 * that sends raw bytes with its own HttpClient. The single instance is created lazily through
 * Current.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using AppLibrary.Model;
using AppLibrary.Service;
using Java.Util;
using System.Web;
using System.IO.Compression;
using Android.Content;
using Android.Graphics;
namespace AppLibrary
{
    public class EquipmentService : BaseServiceAsync
    {
        private static EquipmentService _currentInstance;
        /// <summary>
        /// Created on first access; the private constructor makes this the only way to obtain an
        /// instance.
        /// </summary>
        public static EquipmentService Current
        {
            get
            {
                if(_currentInstance == null)
                {
                    _currentInstance = new EquipmentService();
                }
                return _currentInstance;
            }
        }

        private EquipmentService()
        {

        }

        /// <summary>
        /// The response object becomes the JSON body; the server's outcome comes back as Result.
        /// </summary>
        public async Task<Result> CreateTaskEquipmentResponse(TaskEquipmentResponse response)
        {
            var url = Constants.BaseUrl + string.Format("Task/CreateTaskEquipmentResponse/");
            return await CreatePost<Result>(url, response, Constants.DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// replaceId always goes into the query; with the default it reads "?replaceId=0".
        /// </summary>
        public async Task<Result<int>> CreateEquipment(Equipment equipment, int replaceId = 0)
        {
            var url = Constants.BaseUrl + string.Format("Equipment/Create/?replaceId={0}", replaceId);
            return await CreatePost<Result<int>>(url, equipment, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> UpdateEquipment(Equipment equipment)
        {
            var url = Constants.BaseUrl + "Equipment/Update/";
            return await CreatePost<Result>(url, equipment, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<List<EquipmentMinimal>> GetEquipment(List<int> equipmentIds)
        {
            // Each id repeats the key: [3, 7] gives "?equipmentIds=3&equipmentIds=7"; an empty
            // list leaves "?equipmentIds=" with no value.
            var url = Constants.BaseUrl + "Equipment/Get/?equipmentIds=" + string.Join("&equipmentIds=", equipmentIds);
            return await Get<List<EquipmentMinimal>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result<List<Equipment>>> GetEquipmentFromListId(int listId)
        {
            var url = Constants.BaseUrl + "Equipment/GetFromList/?listId=" + listId.ToString();
            // The list id is passed in the query; the equipment comes back wrapped in Result.
            return await Get<Result<List<Equipment>>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<EquipmentAndInspections> GetEquipmentAndInspections(int taskId)
        {
            var url = Constants.BaseUrl + "EquipmentAdministration/GetEquipmentAndInspections/?taskId=" + taskId.ToString();
            return await Get<EquipmentAndInspections>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }
        public async Task<Result<int>> CompleteInspection(int taskId)
        {
            var url = Constants.BaseUrl + "Task/CompleteInspection/?taskId=" + taskId.ToString();
            // No body is sent; the task id travels only in the query.
            return await CreatePost<Result<int>>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> DeleteEquipment(int equipmentId, string comment = null)
        {
            // A null comment encodes to null and concatenates as empty, giving "&comment=".
            var url = Constants.BaseUrl + "Equipment/Delete/?equipmentId=" + equipmentId.ToString() + "&comment=" + HttpUtility.UrlEncode(comment);
            return await CreatePost<Result>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<EquipmentStorageRoot> GetStorages(DateTime? lastModified)
        {
            // Without lastModified the query is omitted; otherwise the "s" format writes a
            // sortable timestamp like yyyy-MM-ddTHH:mm:ss with no time zone.
            var url = lastModified == null ? Constants.BaseUrl + "EquipmentAdministration/GetStorages" : Constants.BaseUrl + "EquipmentAdministration/GetStorages/?lastModified=" + lastModified.Value.ToString("s");
            return await Get<EquipmentStorageRoot>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<List<(int EquipmentId, int MyStorageId, int StatusId)>> MoveEquipment(List<(int EquipmentId, bool IsModel)> equipmentIds,
            int masterStorageId,
            int storageId,
            int statusId)
        {
            var url = Constants.BaseUrl + "EquipmentAdministration/MoveEquipment/";
            // The body is a Tuple that Newtonsoft writes as Item1 to Item4: equipment list, master
            // storage, storage, status. Value tuple element names do not exist at runtime, so the
            // reply is also read by Item1 to Item3 keys.
            return await CreatePost<List<(int EquipmentId, int MyStorageId, int StatusId)>>(url, new Tuple<List<(int EquipmentId, bool IsModel)>, int, int, int>(equipmentIds, masterStorageId, storageId, statusId), Constants.DEFAULT_TIMEOUT);
        }

        public async Task<int> CreateMainStorage(string name, int[] statusIds)
        {
            var url = Constants.BaseUrl + "EquipmentAdministration/CreateMainStorage/?name=" + HttpUtility.UrlEncode(name);
            // The storage name goes in the query and the status ids form the JSON body.
            return await CreatePost<int>(url, statusIds, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<int> CreateProjectStorage(string name)
        {
            var url = Constants.BaseUrl + "EquipmentAdministration/CreateProjectStorage/?name=" + HttpUtility.UrlEncode(name);
            return await CreatePost<int>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<(int oldMyStorageId, int oldMasterStorageId, int statusId)> ChangeStatus(int equipmentId, int statusId)
        {
            var url = $"{Constants.BaseUrl}EquipmentAdministration/ChangeStatus/?equipmentId={equipmentId}&statusId={statusId}";
            // The names on the returned tuple are local only; the JSON is matched by the Item1 to
            // Item3 positions.
            return await CreatePost<(int oldMyStorageId, int oldMasterStorageId, int statusId)>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<int> CreateInspectionLogEntry(int equipmentId, string note)
        {
            var url = $"{Constants.BaseUrl}EquipmentAdministration/CreateInspectionLogEntry/?equipmentId={equipmentId}&note={HttpUtility.UrlEncode(note)}";
            return await CreatePost<int>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public Task<(List<EquipmentDocument> Documents, List<EquipmentDocument> Videos, List<EquipmentLogEntry> Log)> GetEquipmentMetaData(int equipmentId)
        {
            var url = $"{Constants.BaseUrl}EquipmentAdministration/GetMetaData/?equipmentId={equipmentId}";
            // Returns Get's task directly without awaiting; the three lists are read from the JSON
            // tuple fields Item1, Item2 and Item3 in that order.
            return Get<(List<EquipmentDocument> Documents, List<EquipmentDocument> Videos, List<EquipmentLogEntry> Log)>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public Task<int> CreateEquipmentForEquipmentAdministration(EquipmentMinimal equipment)
        {
            var url = Constants.BaseUrl + $"EquipmentAdministration/CreateEquipment/";
            // Unlike CreateEquipment, this posts the smaller EquipmentMinimal and expects a bare
            // int back.
            return CreatePost<int>(url, equipment, Constants.DEFAULT_TIMEOUT);
        }

        public Task<bool> UpdateEquipmentForEquipmentAdministration(EquipmentMinimal equipment)
        {
            var url = Constants.BaseUrl + $"EquipmentAdministration/UpdateEquipment/";
            return CreatePost<bool>(url, equipment, Constants.DEFAULT_TIMEOUT);
        }

        public Task<bool> UpdateEquipmentInspections(List<EquipmentInspection> inspections)
        {
            var url = Constants.BaseUrl + $"EquipmentAdministration/UpdateEquipmentInspections/";
            // The whole list goes in one request body.
            return CreatePost<bool>(url, inspections, Constants.DEFAULT_TIMEOUT);
        }

        public Task<bool> CreateEquipmentInspections(List<EquipmentInspection> inspections)
        {
            var url = Constants.BaseUrl + $"EquipmentAdministration/CreateEquipmentInspection/";
            // Posts to the singular CreateEquipmentInspection path, with the full list as the
            // body.
            return CreatePost<bool>(url, inspections, Constants.DEFAULT_TIMEOUT);
        }

        public Task<List<EquipmentInspection>> GetEquipmentInspections(int equipmentId)
        {
            var url = Constants.BaseUrl + $"EquipmentAdministration/GetEquipmentInspections/?equipmentId=" + equipmentId.ToString();
            return Get<List<EquipmentInspection>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public Task<EquipmentSchemeData[]> GetGlobalSchemeNames(int menuItemId)
        {
            var url = $"{Constants.BaseUrl}Scheme/GetGlobalSchemeNamesForEquipment/";
            return Get<EquipmentSchemeData[]>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public Task<bool> AddDocuments(int equipmentId, int documentId, EquipmentDocumentType type)
        {
            var url = $"{Constants.BaseUrl}EquipmentAdministration/AddDocs/?type={(int)type}";
            // A single document id is wrapped in a one-item list, so the body is a Tuple of the
            // equipment id and the id list.
            return CreatePost<bool>(url, new Tuple<int, List<int>> (equipmentId, new List<int>() { documentId }), Constants.DEFAULT_TIMEOUT);
        }

        public Task<bool> AddVideoLink(int equipmentId, string name, string videoLink, EquipmentDocumentType type)
        {
            // Everything travels in the query with no body; name and link are URL-encoded, so
            // characters such as & or ? in a link stay inside its value.
            var url = $"{Constants.BaseUrl}EquipmentAdministration/AddVideo/?equipmentId={equipmentId}&name={HttpUtility.UrlEncode(name)}&videoLink={HttpUtility.UrlEncode(videoLink)}&type={(int)type}";
            return CreatePost<bool>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public Task<bool> RemoveDocument(int equipmentId, int documentId, EquipmentDocumentType type)
        {
            // The removal is a POST with all ids in the query and an empty body.
            var url = $"{Constants.BaseUrl}EquipmentAdministration/RemoveDoc/?equipmentId={equipmentId}&docId={documentId}&type={(int)type}";
            return CreatePost<bool>(url, null, Constants.DEFAULT_TIMEOUT);
        }
        public async Task<bool> UploadDocument(byte[] image, int equipmentId, string name, EquipmentDocumentType type)
        {
            // The CRC32 checksum of the exact bytes sent is placed in the query.
            var url = $"{Constants.BaseUrl}EquipmentAdministration/UploadDoc/?equipmentId={equipmentId}&name={HttpUtility.UrlEncode(name)}&docType={(int)type}&crc32={Crc32.Compute(image)}";
            // The bytes are posted raw, not as JSON, and no content type is set on them.
            var byteContent = new ByteArrayContent(image);
            using (var client = new HttpClient())
            {
                // Basic authentication: the UTF-8 bytes of "username:password" in Base64, taken
                // from LoginHelper at call time.
                var authToken = Convert.ToBase64String(Encoding.UTF8.GetBytes(LoginHelper.Current.Username + ":" + LoginHelper.Current.Password));
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", authToken);
                var resultMessage = await client.PostAsync(url, byteContent);
                // Only the status is checked: true for any 2xx code. The response body is not
                // read, and the client is disposed when this returns.
                return resultMessage.IsSuccessStatusCode;
            }
        }

        public async Task<bool> ValueIsUnique(int equipmentFieldId, string value, bool isUpdate  = false, string oldValue = "")
        {
            // isUpdate prints as "True" or "False"; with the default oldValue the query ends in
            // "&oldValue=".
            var url = $"{Constants.BaseUrl}EquipmentAdministration/ValueIsUnique/?equipmentFieldId={equipmentFieldId}&value={HttpUtility.UrlEncode(value)}&isUpdate={isUpdate}&oldValue={HttpUtility.UrlEncode(oldValue)}";
            return await Get<bool>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }
    }
}
