/*
 * Exposes time registration endpoints through one lazily created TimeRegService. Reads go through
 * the inherited Get with the default timeout and the shared _defaultCts token. Writes go through
 * CreatePost, each with an absolute address built from Constants.BaseUrl.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AppLibrary.Model;
using AppLibrary.Model.TimeRegModel;

namespace AppLibrary.Service
{
    public class TimeRegService : BaseServiceAsync
    {
        static TimeRegService _currentInstance;

        public static TimeRegService Current
        {
            get
            {
                // The ?? creates the instance on first access and returns the stored one
                // afterwards.
                return _currentInstance ?? (_currentInstance = new TimeRegService());
            }
        }

        public async Task<TimeRegSetting> GetSettings(int masterprojectId)
        {
            // masterprojectId is sent as the projectId query parameter.
            var url = Constants.BaseUrl + string.Format("TimeReg/GetSettings?projectId={0}", masterprojectId);
            return await Get<TimeRegSetting>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }

        public async Task<List<TimeReg>> GetRegistrations(int projectId)
        {
            var url = Constants.BaseUrl + string.Format("TimeReg/GetByProject?projectId={0}", projectId);
            return await Get<List<TimeReg>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token, false);
        }
        
        public async Task<Result> CreateResponse(List<TimeReg> response)
        {
            var url = Constants.BaseUrl + "TimeReg/CreateMultiple";
            return await CreatePost<Result>(url, response, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> UpdateRegistration(TimeReg registration)
        {
            var url = Constants.BaseUrl + "TimeReg/Update";
            return await CreatePost<Result>(url, registration, Constants.DEFAULT_TIMEOUT);
        }

        public async Task<Result> DeleteResponse(int serverId)
        {
            var url = Constants.BaseUrl + string.Format("TimeReg/Delete?id={0}", serverId);
            // The id travels in the query string, so the posted body is null.
            return await CreatePost<Result>(url, null, Constants.DEFAULT_TIMEOUT);
        }
    }
}
