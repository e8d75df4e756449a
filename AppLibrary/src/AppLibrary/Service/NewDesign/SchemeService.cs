/*
 * Builds request URLs for scheme and scheme-response endpoints under Constants.BaseUrl and hands
 * them to the inherited CreateGet, CreatePost and GetAsObject helpers, which send the request and
 * wrap or deserialize the reply. A single instance is reached through Current. Every CreateGet and
 * GetAsObject call receives the token of _defaultCts, so CancelTasks signals those reads. The POST
 * calls and the PDF download receive no token.
 */
using System;

using AppLibrary.Model;

using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

using Newtonsoft.Json;

namespace AppLibrary.Service.NewDesign
{
    public class SchemeService : BaseServiceAsync
    {
        private static SchemeService _currentInstance;
        /// <summary>
        /// Created on first read; every later read returns the same instance.
        /// </summary>
        public static SchemeService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new SchemeService();
                }
                return _currentInstance;
            }
        }

        public void CancelTasks()
        {
            // Cancels the shared source whose token the GET helpers in this class receive; POST
            // calls and DownloadReport are not given that token.
            _defaultCts.Cancel();
        }

        public async Task<Result> SchemeResponseGetMy(int menuItemId, int projectId, int from, int to, int? schemeId)
        {
            // A schemeId of 0 becomes null, and string.Format writes null as an empty string, so
            // both 0 and null send "schemeId=" with no value. For example, menuItemId 4, projectId
            // 9, from 0 and to 20 give "...menuItemId=4&projectId=9&from=0&to=20&schemeId=".
            string urlSchemeResponseGetMy = Constants.BaseUrl + string.Format("Scheme/GetOwnResponses/?menuItemId={0}&projectId={1}&from={2}&to={3}&schemeId={4}",
                menuItemId, projectId, from, to, schemeId == 0 ? null : schemeId);

            return await CreateGet<List<SchemeResponseHeaderMinimal>>(urlSchemeResponseGetMy, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> SchemeResponseGetAll(int menuItemId, int projectId, int from, int to, int? schemeId)
        {
            // Same query as SchemeResponseGetMy, sent to the all-responses endpoint, with the same
            // 0-to-empty handling of schemeId.
            string url = Constants.BaseUrl + string.Format("Scheme/GetAllResponses/?menuItemId={0}&projectId={1}&from={2}&to={3}&schemeId={4}",
                menuItemId, projectId, from, to, schemeId == 0 ? null : schemeId);

            return await CreateGet<List<SchemeResponseHeaderMinimal>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetResponseForEdit(int headerId, bool hasScheme)
        {
            string uri = Constants.BaseUrl + string.Format("Scheme/GetResponseForEdit/?headerId={0}&hasScheme={1}", headerId, hasScheme);
            return await CreateGet<SchemeResponseForEdit>(uri, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> DownloadReport(List<int> schemeIds)
        {
            // Repeats the schemeIds key once per id, so [3, 7] becomes "schemeIds=3&schemeIds=7";
            // an empty list leaves "schemeIds=" with no value.
            string url = Constants.BaseUrl + "Scheme/GetSchemePdfByIds/?schemeIds=" + string.Join("&schemeIds=", schemeIds);

            Result res = new Result();

            try
            {
                // Downloads through WebClient rather than the base helpers, so neither
                // Constants.DEFAULT_TIMEOUT nor the cancellation token applies here.
                WebClient client = new WebClient();
                byte[] bytes = await client.DownloadDataTaskAsync(url);

                res.Success = true;
                // On success Data holds the raw response bytes exactly as received.
                res.Data = bytes;
            }
            catch (Exception ex)
            {
                res.Success = false;
                // Any failure is returned rather than thrown, with the full exception text, stack
                // trace included, in Message.
                res.Message = ex.ToString();
            }

            return res;
        }

        public async Task<Result> SchemeSendRapport(ServiceEmailRapport mail)
        {
            // string.Format with no arguments returns the literal path unchanged.
            string uri = Constants.BaseUrl + string.Format("Scheme/SendSchemePdf/");

            return await CreatePost<Result>(uri, mail, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> SchemeByProjectIdGet(int schemeTypeId, int masterProjectId)
        {
            string url = Constants.BaseUrl + "Scheme/GetByMasterProjectId/?schemeTypeId=" + schemeTypeId + "&masterProjectId=" + masterProjectId;

            // ConfigureAwait(false) lets the method finish without resuming on the caller's
            // context.
            return await CreateGet<List<Scheme>>(url: url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false).ConfigureAwait(false);
        }

        public async Task<Result> PostResponseHeader(SchemeResponseHeader header)
        {
            string url = Constants.BaseUrl + "SchemeResponse/ResponseHeaderCreate/";            

            return await CreatePost(url, header, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> PostResponse(SchemeQuestionResponse response)
        {
            string url = Constants.BaseUrl + "SchemeResponse/QuestionResponseCreate/";            

            return await CreatePost(url, response, Constants.DEFAULT_TIMEOUT);            
        }

        public async Task<Result> ResponseHeaderGetNotDone(int menuItemId, int projectId)
        {
            string url = Constants.BaseUrl + string.Format("SchemeResponse/ResponseHeaderGetNotDone?menuItemId={0}&projectId={1}", menuItemId, projectId);

            return await CreateGet<List<SchemeResponseHeader>>(url: url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false).ConfigureAwait(false);
        }

        public async Task<Result> ResponseHeaderDelete(int headerId)
        {
            // The header is deleted through a POST with no body; the id travels only in the query,
            // under the key headerID.
            string url = Constants.BaseUrl + string.Format("SchemeResponse/ResponseHeaderDelete?headerID={0}", headerId);
            return await CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<List<MinimalSchemeData>> GetMinimalSchemeData(int projectId, int menuItemId)
        {
            string url = string.Format("{0}Scheme/GetMinimalSchemeData?projectId={1}&menuItemId={2}", Constants.BaseUrl, projectId, menuItemId);

            // GetAsObject hands back the list itself rather than a Result, so callers get no
            // Success flag to test.
            return await GetAsObject<List<MinimalSchemeData>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Scheme> GetSchemeById(int schemeId, int masterProjectId = 0)
        {
            // masterProjectId defaults to 0 and is still sent as "masterProjectId=0" when omitted.
            string url = string.Format("{0}Scheme/GetSchemeById?schemeId={1}&masterProjectId={2}", Constants.BaseUrl, schemeId, masterProjectId);

            return await GetAsObject<Scheme>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<System.Collections.Generic.List<PredefinedCheckpoint>> GetPredefinedCheckPoints(int projectId, int schemeId, int drawingRevId)
        {
            string url = $"{Constants.BaseUrl}PredefinedCheckPoint/GetPredefinedCheckPoints?projectId={projectId}&schemeId={schemeId}&drawingRevId={drawingRevId}";

            return await GetAsObject<System.Collections.Generic.List<PredefinedCheckpoint>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<Result> GetPredefinedCountForDrawing(int projectId, int schemeId, int drawingRevId)
        {
            string url = $"{Constants.BaseUrl}PredefinedCheckPoint/GetPredefinedCountForDrawing?projectId={projectId}&schemeId={schemeId}&drawingRevId={drawingRevId}";

            // Tuple element names exist only at compile time, so the payload is matched to the two
            // ints by position: saved count first, header count second.
            return await CreateGet<(int countSaved, int countHeader)>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }
    }
}
