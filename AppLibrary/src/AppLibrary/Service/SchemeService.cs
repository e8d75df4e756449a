/*
 * Synchronous client for the scheme endpoints: it lists schemes and responses, creates response
 * headers and question responses, closes and finishes uploads, sends reports by mail and reads
 * predefined checkpoint counts. Most methods build a URL from Constants.BaseUrl and their
 * arguments and hand it to the BaseService CreateGet or CreatePost helpers with the default
 * timeout, so the returned Result carries the type named in the call. DownloadReport skips those
 * helpers and fetches raw bytes with WebClient. PostLatestResponseDate reshapes the Data of its
 * Result after the call returns. One instance is shared through Current.
 */
using AppLibrary.Helpers;
using AppLibrary.Model;
using System;
using System.Collections.Generic;
using System.Net;

namespace AppLibrary.Service
{
    public class SchemeService: BaseService
    {


        private static SchemeService _currentInstance;
        /// <summary>
        /// Lazy singleton with no lock, so two threads reading Current for the first time can each
        /// create an instance, and only the last assignment is kept.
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

        
        public Result SchemeResponseGetMy(int menuItemId, int projectId, int from, int to, int? schemeId)
        {
            // A null schemeId is interpolated as an empty string, so the query ends in "schemeId="
            // with no value. from and to are passed through unchanged.
            string url = Constants.BaseUrl + $"Scheme/GetOwnResponses/?menuItemId={menuItemId}&projectId={projectId}&from={from}&to={to}&schemeId={schemeId}";

            return CreateGet<List<SchemeResponseHeaderMinimal>>(url,Constants.DEFAULT_TIMEOUT, false);
        }


        public Result SchemeResponseGetAll(int menuItemId, int projectId, int from, int to, int? schemeId)
        {
            string url = Constants.BaseUrl + $"Scheme/GetAllResponses/?menuItemId={menuItemId}&projectId={projectId}&from={from}&to={to}&schemeId={schemeId}";

            return CreateGet<List<SchemeResponseHeaderMinimal>>(url, Constants.DEFAULT_TIMEOUT, false);
        }


        public Result GetResponseForEdit(int headerId, bool hasScheme)
        {
            // hasScheme is written into the query as "True" or "False".
            string url = Constants.BaseUrl + $"Scheme/GetResponseForEdit/?headerId={headerId}&hasScheme={hasScheme}";

            return CreateGet<SchemeResponseForEdit>(url, Constants.DEFAULT_TIMEOUT, false);
        }



        public Result DownloadReport(List<int> schemeIds)
        {
            // Each id becomes its own pair, e.g. [4,9] gives "schemeIds=4&schemeIds=9". An empty
            // list still sends one "schemeIds=" with no value.
            string url = Constants.BaseUrl + $"Scheme/GetSchemePdfByIds/?schemeIds=" + String.Join("&schemeIds=", schemeIds);
            Result result = new Result();
            try
            {
                // This call runs on the calling thread with WebClient's own timeout, not
                // DEFAULT_TIMEOUT. On success Data holds the byte array as downloaded.
                using (var client = new WebClient())
                {
                    var bytes = client.DownloadData(url);
                    result.Success = true;
                    result.Data = bytes;

                }

            }
            catch (Exception e)
            {

                // Any exception becomes a failed Result carrying the full exception text, so this
                // method does not throw for download errors.
                result.Success = false;
                result.Message = e.ToString();
            }
            return result;
        }

        public Result SchemeSendRapport( ServiceEmailRapport mail)
        {
            
            string url = Constants.BaseUrl + $"Scheme/SendSchemePdf/";

            return CreatePost<Result>(url, mail, Constants.DEFAULT_TIMEOUT);
        }



        public Result SchemeByProjectIdGet(int schemeTypeId, int masterProjectId)
        {
            string url = Constants.BaseUrl + "Scheme/GetByMasterProjectId/?schemeTypeId=" + schemeTypeId.ToString() + "&masterProjectId=" + masterProjectId.ToString();

            return CreateGet<List<Scheme>>(url,Constants.DEFAULT_TIMEOUT, false);
        }

        public Result SchemeByProjectIdAndFolderIdGet(int schemeTypeId, int masterProjectId, int folderId)
        {
            string url = Constants.BaseUrl + "Scheme/SchemesGetByMasterProjectAndFolder/?schemeTypeId=" + schemeTypeId.ToString() + "&masterProjectId=" + masterProjectId.ToString() + "&folderId=" + folderId.ToString();

            return CreateGet<List<Scheme>>(url, Constants.DEFAULT_TIMEOUT, false);
        }

        public Result SchemeByUserIdGet()
        {
            string url = Constants.BaseUrl + "Scheme/SchemesGetByUserId/";
            return CreateGet<List<Scheme>>(url, Constants.DEFAULT_TIMEOUT, false);
        }

        /// <summary>
        /// Callers of this method get a compiler warning.
        /// </summary>
        [Obsolete]
        public Result SchemeRelationGet()
        {
            string url = Constants.BaseUrl + "Scheme/SchemesGetProjectRelations/";

            return CreateGet<List<SchemeProject>>(url, Constants.DEFAULT_TIMEOUT, false);
        }

        public Result PostLatestResponseDate(int[] schemeIds, int projectId)
        {
            string url = Constants.BaseUrl + "Scheme/SchemesGetLatestResponseDate/?projectId=" + projectId.ToString();
            // The scheme ids go in the body as JSON, and the project id goes in the query.
            var dates = CreatePost(url, schemeIds, Constants.DEFAULT_TIMEOUT);
            if (dates.Success && dates.Data!=null)
            {
                var dict = new Dictionary<int, DateTime?>();
                // This step relies on Data's ToString giving JSON text for an object that maps
                // scheme ids to date strings.
                var datesStringsDict= Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<int, string>>(dates.Data.ToString());
                foreach(var d in datesStringsDict)
                {
                    DateTime? val = null;
                    
                    
                    DateTime newDate;
                   
                    // TryParse uses the current culture. A null, empty or unparsable value leaves
                    // val null, so every key is kept even when it has no date.
                    if (DateTime.TryParse(d.Value,out newDate))
                    {
                         val = newDate;
                                
         
                    }
                    // Add cannot hit a duplicate here, because the keys come from a dictionary
                    // that has already been deserialized.
                    dict.Add(d.Key, val);

                }

                // On success Data becomes a Dictionary<int, DateTime?>. On failure, or when Data
                // is null, the Result is returned untouched.
                dates.Data = dict;
            }
           
          return dates;
        }


        public Result PostResponseHeader(SchemeResponseHeader header)
        {
            string url = Constants.BaseUrl + "SchemeResponse/ResponseHeaderCreate/";
            return CreatePost(url, header,Constants.DEFAULT_TIMEOUT);
        }

        public Result PostResponse(SchemeQuestionResponse response)
        {
            string url = Constants.BaseUrl + "SchemeResponse/QuestionResponseCreate/";
            return CreatePost(url, response, Constants.DEFAULT_TIMEOUT);
        }

        public Result PostResponseList(List<SchemeQuestionResponse> responses)
        {
            string url = Constants.BaseUrl + "SchemeResponse/QuestionResponseCreateFromlist/";
            return CreatePost(url, responses, Constants.DEFAULT_TIMEOUT);
        }

        public Result ResponseHeaderClose(int headerId)
        {
            string url = Constants.BaseUrl+ string.Format("SchemeResponse/ResponseHeaderClose?headerId={0}", headerId);
            // No body is sent; the header id travels in the query string, as it does for the two
            // methods that follow.
            return CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }
        public Result DoneUploadingResponses(int headerId, string sendOrderToEmails)
        {
            // sendOrderToEmails goes into the query exactly as passed, with no encoding, so the
            // caller has to pass text that is already fit for a URL.
            string url = Constants.BaseUrl + string.Format("SchemeResponse/DoneUploadingResponses?headerId={0}&sendOrderToEmails={1}", headerId, sendOrderToEmails);
            return CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }
        public Result SendOrderEmail(int headerId, string sendOrderToEmails)
        {
            string url = Constants.BaseUrl + string.Format("SchemeResponse/SendOrderEmail?headerId={0}&sendOrderToEmails={1}", headerId, sendOrderToEmails);
            return CreatePost(url, null, Constants.DEFAULT_TIMEOUT);
        }
        public Result ResponseHeaderGetNotDone(int menuItemId, int projectId)
        {
            string url = Constants.BaseUrl + string.Format("SchemeResponse/ResponseHeaderGetNotDone?menuItemId={0}&projectId={1}", menuItemId,projectId);
            return CreateGet<List<SchemeResponseHeader>>(url, Constants.DEFAULT_TIMEOUT, false);
        }

        public Result ResponseHeaderDelete(int headerId)
        {
            // The query key here is spelled headerID, and the answer is read as an int.
            string url = Constants.BaseUrl + String.Format("SchemeResponse/ResponseHeaderDelete?headerID={0}", headerId);
            return CreatePost<int>(url, null, Constants.DEFAULT_TIMEOUT);
        }

        public Result GetPredefinedCountForDrawings(int projectId, int schemeId, List<int> drawingRevIds)
        {
            string url = String.Format("{0}PredefinedCheckPoint/GetPredefinedCountForDrawings?projectId={1}&schemeId={2}", Constants.BaseUrl, projectId, schemeId);
            // The drawing revision ids go in the body, and the projectId and schemeId go in the
            // query.
            return CreatePost(url, drawingRevIds, Constants.DEFAULT_TIMEOUT);
        }

        public Result GetPredefinedCountForDrawing(int projectId, int schemeId, int drawingRevId)
        {
            string url = String.Format("{0}PredefinedCheckPoint/GetPredefinedCountForDrawing?projectId={1}&schemeId={2}&drawingRevId={3}", Constants.BaseUrl, projectId, schemeId,drawingRevId);
            // The data comes back as a pair of ints named checkPointCount and
            // checkPointRevisionComplete.
            return CreateGet<(int checkPointCount, int checkPointRevisionComplete)>(url, Constants.DEFAULT_TIMEOUT, false);
        }

    }
}
