using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using AppLibrary.Model;

namespace AppLibrary.Service
{
    /// <summary>
    /// Client for single projects, the project/task search behind app links and template sites.
    /// </summary>
    public class ProjectService : BaseServiceAsync
    {
        private static ProjectService _currentInstance;

        public static ProjectService Current
        {
            get
            {
                if (_currentInstance == null)
                {
                    _currentInstance = new ProjectService();
                }
                return _currentInstance;
            }
        }

        public enum ProjectSearchResultType
        {
            None,
            NoAccess,
            Project,
            Task
        }

        public async Task<Result> ProjectGetById(int projectId)
        {
            var url = Constants.BaseUrl + "Project/GetById/?projectId=" + projectId;
            return await CreateGet<Project>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
        }

        /// <summary>
        /// Data is {"Item1": result type, "Item2": id of the project or task found}. A failed call
        /// counts as nothing found.
        /// </summary>
        public async Task<(ProjectSearchResultType, int)> SearchForProjectOrTask(string idString)
        {
            var url = Constants.BaseUrl + "Project/SearchForProjectOrTask/?id=" + HttpUtility.UrlEncode(idString);
            var result = await CreateGet<(ProjectSearchResultType, int)>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
            return result.Success && result.Data != null ? ((ProjectSearchResultType, int))result.Data : (ProjectSearchResultType.None, 0);
        }

        /// <summary>
        /// Data is the ProjectStructure of one level: the folders and projects under parentId (a
        /// folder when negative, 0 for the top).
        /// </summary>
        public async Task<Result> GetProjectStructure(int parentId)
        {
            var url = Constants.BaseUrl + "Project/GetProjectStructure/?parentId=" + parentId;
            return await CreateGet<ProjectStructure>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
        }

        public async Task<Result> GetTemplates()
        {
            var url = Constants.BaseUrl + "Project/GetTemplates/";
            return await CreateGet<List<TemplateProject>>(url, Constants.DEFAULT_TIMEOUT, _defaultCts.Token);
        }

        public async Task<Result> CreateFromTemplate(TemplateProject template)
        {
            var url = Constants.BaseUrl + "Project/CreateFromTemplate/";
            return await CreatePost(url, template, Constants.DEFAULT_TIMEOUT);
        }
    }
}
