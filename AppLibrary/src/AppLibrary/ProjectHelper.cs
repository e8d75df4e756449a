using System.Collections.Generic;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.Service;

namespace AppLibrary
{
    /// <summary>
    /// Looks up single projects: from the server when online (kept locally as well), else from the
    /// local database.
    /// </summary>
    public static class ProjectHelper
    {
        /// <summary>
        /// Null when the project is neither on the server nor stored locally.
        /// </summary>
        public static async Task<Project> ProjectGet(int projectId)
        {
            if (!SettingsHelper.Current.OfflineModeEnabled && branoVik.NetworkManager.IsConnected)
            {
                var result = await ProjectService.Current.ProjectGetById(projectId);
                if (result.Success && result.Data is Project project)
                {
                    await ProjectManager.Current.SaveProject(project);
                    return project;
                }
            }
            return ProjectManager.Current.ProjectGetById(projectId).Data as Project;
        }

        public static Result ProjectGetMapUrl(int projectId)
        {
            return ProjectManager.Current.ProjectGetMapUrl(projectId);
        }

        /// <summary>
        /// The projects (with their addresses) for the ids; ids not found are left out.
        /// </summary>
        public static async Task<List<Project>> GetProjectLocation(List<int> projectIds)
        {
            var projects = new List<Project>();
            foreach (var id in projectIds)
            {
                var p = await ProjectGet(id);
                if (p != null)
                    projects.Add(p);
            }
            return projects;
        }
    }
}
