/*
 * Thin async wrappers that build request URLs from Constants.BaseUrl and pass them to the
 * BaseServiceAsync helpers, with one shared instance reached through Current. The folder queries
 * and the save return Result wrappers, while GetExcel returns the deserialized worksheet itself;
 * ExcelEditViewModel loads a sheet through GetExcel and sends changed cells back through
 * SaveExcel.
 */
using AppLibrary.Model;
using AppLibrary.NewDesign;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppLibrary.Service
{
    public class DocumentService : BaseServiceAsync
    {
        private static DocumentService _currentInstance;

        /// <summary>
        /// Created on first read and reused for every later call.
        /// </summary>
        public static DocumentService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new DocumentService();
                }
                return _currentInstance;
            }
        }

        public async Task<Result> GetDocuments(int masterProjectId)
        {
            var url = Constants.BaseUrl + "DocumentFolders/GetByMasterProjectId?masterProjectId=" + masterProjectId;

            return await CreateGet<List<DocumentFolder>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
        }

        public async Task<Result> GetGlobalDocuments()
        {
            var url = Constants.BaseUrl + "DocumentFolders/GetGlobal";

            return await CreateGet<List<DocumentFolder>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
        }

        public async Task<WorksheetRoot> GetExcel(string guid)
        {
            // This path follows BaseUrl directly, like the other calls in this service.
            var url = Constants.BaseUrl + "Document/GetExcel?documentGuid=" + guid;

            // Returns the WorksheetRoot itself rather than a Result; ConfigureAwait(false) lets
            // the continuation run off the caller's context.
            return await Get<WorksheetRoot>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token).ConfigureAwait(false);
        }

        public async Task<Result> SaveExcel(string guid, List<WorksheetCell> editedCells)
        {
            var url = Constants.BaseUrl + "Document/SaveExcel?documentGuid=" + guid;

            // The edited cells travel as the post body, and no cancellation token is passed,
            // unlike the gets.
            return await CreatePost<Result>(url, editedCells, Constants.DEFAULT_TIMEOUT).ConfigureAwait(false);
        }
    }
}
