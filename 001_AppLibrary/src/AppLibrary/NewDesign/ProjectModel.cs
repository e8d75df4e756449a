using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Holds the chosen project, its master project, the project picked by a long press and the
    /// levels of the project list the user went through. It is shared through Current.
    /// </summary>
    public class ProjectModel
    {
        private static ProjectModel _current;

        public static ProjectModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new ProjectModel();
                }
                return _current;
            }
        }

        public enum ProjectLoadResult
        {
            Found,
            FoundWithSubprojects
        }

        /// <summary>
        /// Project levels opened in the project list, the root at the bottom.
        /// </summary>
        private readonly Stack<Project> _layers = new Stack<Project>();

        /// <summary>
        /// Projects of the current list level, filled page by page.
        /// </summary>
        private readonly List<Project> _loadedProjects = new List<Project>();

        private ProjectModel()
        {
        }

        public string TextShowOnDrawing => TextManager.Current.Get("App.DrawingOverview", "ShowOnDrawing");

        public Project SelectedProject { get; set; }
        public Project SelectedMasterProject { get; set; }
        public Project LongPressProject { get; set; }

        /// <summary>
        /// 0 when no project is selected, as in global mode.
        /// </summary>
        public int SelectedProjectId => SelectedProject?.Id ?? 0;

        public int LongPressProjectMasterProjectId => LongPressProject?.MasterProjectId ?? 0;

        /// <summary>
        /// Project of the task whose comment is being written; the comment's forms are saved on it.
        /// </summary>
        public int TaskCommentProjectId { get; set; }

        /// <summary>
        /// Set when a setting changes what the project list shows, so the list is loaded again.
        /// </summary>
        public bool ReloadForSettings { get; set; }

        public bool ShowSchemeFolders => SelectedProject?.ShowSchemeFolders ?? false;

        /// <summary>
        /// Makes the project the root of the project navigation and selects it. It counts as
        /// opened, so it goes into the latest projects list.
        /// </summary>
        public async Task<ProjectLoadResult> LoadProjectAsRoot(Project project)
        {
            CleanUp(true);
            _layers.Push(project);
            SelectedProject = project;
            SelectedMasterProject = project.MasterProjectId == project.Id ? project : await ProjectHelper.ProjectGet(project.MasterProjectId);
            await Task.Run(() => ProjectManager.Current.LatestProjectInsert(project.Id));

            return project.SubProjectCount > 0 ? ProjectLoadResult.FoundWithSubprojects : ProjectLoadResult.Found;
        }

        /// <summary>
        /// Forgets the selection; all also drops the project levels, so the list starts at its
        /// top again.
        /// </summary>
        public void CleanUp(bool all)
        {
            SelectedProject = null;
            SelectedMasterProject = null;
            LongPressProject = null;
            TaskCommentProjectId = 0;
            ClearPaging();

            if (all)
            {
                _layers.Clear();
            }
        }

        public void ClearPaging()
        {
            _loadedProjects.Clear();
        }

        /// <summary>
        /// Drops the counts held for the project (the selected one when 0 is given) and takes its
        /// local badge counts again, after something was registered on it.
        /// </summary>
        public async Task ClearCountsForSelectedProject(int projectId = 0)
        {
            if (projectId == 0)
            {
                projectId = SelectedProjectId;
            }

            Project stored = await Task.Run(() => ProjectManager.Current.GetEntireProjectById(projectId));

            foreach (Project project in _loadedProjects.Concat(_layers).Concat(new[] { SelectedProject, SelectedMasterProject, LongPressProject }).Where(x => x != null && x.Id == projectId))
            {
                project.Counts = null;
                project.BadgeCount = -1;
                project.BadgeData = stored?.BadgeData;
            }
        }
    }
}
