using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service;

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
        /// The user's switch (login database) to open a project's only scheme function directly,
        /// read when a project is selected.
        /// </summary>
        public bool SkipSchemeAppFunctions { get; private set; }

        public string TextTitle => CurrentLayer?.Name ?? (string.IsNullOrWhiteSpace(LoginHelper.Current.User?.ProjectOverviewHeadline) ? TextManager.Current.Get("App.ProjectList", "Title") : LoginHelper.Current.User.ProjectOverviewHeadline);
        public string TextLatestProjects => TextManager.Current.Get("App.ProjectList", "LatestProjects");
        public string TextProjects => TextManager.Current.Get("App.ProjectList", "Projects");
        public string TextDocuments => TextManager.Current.Get("App.ProjectList", "Documents");
        public string TextDrawings => TextManager.Current.Get("App.ProjectList", "Drawings");
        public string TextAddPictureAsDrawing => TextManager.Current.Get("App.ProjectList", "AddPictureAsDrawing");

        /// <summary>
        /// The opened project or folder (a folder is held as a project with its negative id) whose
        /// content the project list shows; null at the top.
        /// </summary>
        public Project CurrentLayer => _layers.Count > 0 ? _layers.Peek() : null;

        public bool HasMoreThanOneLayer => _layers.Count > 1;

        /// <summary>
        /// Projects and folders of the current level, filled by Load.
        /// </summary>
        public List<Project> Projects => _loadedProjects;
        public List<ProjectFolder> Folders { get; private set; } = new List<ProjectFolder>();

        /// <summary>
        /// The latest opened projects, newest first; only filled at the top without a search and
        /// when the setting allows them.
        /// </summary>
        public List<Project> LatestProjects { get; private set; } = new List<Project>();

        public bool IsLoaded => _loadedProjects.Count > 0 || Folders.Count > 0;

        /// <summary>
        /// Reads the current level from the local database, its folders and projects whose name or
        /// case number contains the search text. Online, the level is first fetched from the server
        /// and stored (a search reads what is stored).
        /// </summary>
        public async Task Load(string searchText = null)
        {
            ReloadForSettings = false;
            int parentId = CurrentLayer?.Id ?? 0;
            if (string.IsNullOrWhiteSpace(searchText) && !SettingsHelper.Current.OfflineModeEnabled && await Task.Run(() => branoVik.NetworkManager.IsConnected))
            {
                Result result = await ProjectService.Current.GetProjectStructure(parentId);
                if (result.Success && result.Data is ProjectStructure data)
                {
                    await Task.Run(() => ProjectManager.Current.ProjectStructureSave(data, parentId));
                }
            }
            ProjectStructure structure = await Task.Run(() => ProjectManager.Current.ProjectStructureGetByParentId(parentId, searchText).Data as ProjectStructure);

            ClearPaging();
            _loadedProjects.AddRange((structure?.Projects ?? new List<Project>()).OrderBy(x => x.OrderBy).ThenBy(x => x.Name));
            Folders = (structure?.ProjectFolders ?? new List<ProjectFolder>()).OrderBy(x => x.OrderBy).ToList();

            LatestProjects = new List<Project>();
            if (parentId == 0 && string.IsNullOrWhiteSpace(searchText) && !SettingsHelper.Current.DisableLatestProjects)
            {
                LatestProjects = await Task.Run(() => ProjectManager.Current.LatestProjectsIds()
                    .Select(id => ProjectManager.Current.ProjectGetById(id).Data as Project)
                    .Where(x => x != null).ToList());
            }
        }

        public Project ProjectById(int id)
        {
            return _loadedProjects.Concat(LatestProjects).Concat(_layers).FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Opens a folder (negative id) or a project with sub-projects as the next level.
        /// </summary>
        public void OpenLayer(int id)
        {
            ProjectFolder folder = Folders.FirstOrDefault(x => x.Id == id);
            _layers.Push(folder != null ? new Project { Id = folder.Id, Name = folder.Name } : ProjectById(id));
            ClearPaging();
        }

        /// <summary>
        /// Goes one level up; false when the list already is at its top.
        /// </summary>
        public bool CloseLayer()
        {
            if (_layers.Count == 0)
            {
                return false;
            }

            _layers.Pop();
            ClearPaging();
            return true;
        }

        /// <summary>
        /// Leaves only the first opened level, the root of the navigation.
        /// </summary>
        public void PopBackToRoot()
        {
            while (_layers.Count > 1)
            {
                _layers.Pop();
            }
            ClearPaging();
        }

        /// <summary>
        /// Selects the project and its master project for the app functions, and puts it in the
        /// latest projects.
        /// </summary>
        public async Task SelectProject(Project project)
        {
            SelectedProject = project;
            SelectedMasterProject = project.MasterProjectId == project.Id || project.MasterProjectId == 0 ? project : await ProjectHelper.ProjectGet(project.MasterProjectId);
            SkipSchemeAppFunctions = (await LoginDBHandler.Current.GetProjectSettings())?.SkipSchemeAppFunctions ?? false;
            await Task.Run(() => ProjectManager.Current.LatestProjectInsert(project.Id));
        }

        public void ClearLongPressProject()
        {
            LongPressProject = null;
        }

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
            SkipSchemeAppFunctions = (await LoginDBHandler.Current.GetProjectSettings())?.SkipSchemeAppFunctions ?? false;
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
            Folders = new List<ProjectFolder>();
        }

        /// <summary>
        /// Drops the counts held for the project (the selected one when 0 is given) and takes its
        /// local badge counts again, after something was registered on it. They are read on the caller's thread: the
        /// project's reader opens further connections for its counts, and a write on the main thread meanwhile
        /// deadlocked with it until SQLite's time-out.
        /// </summary>
        public Task ClearCountsForSelectedProject(int projectId = 0)
        {
            if (projectId == 0)
            {
                projectId = SelectedProjectId;
            }

            Project stored = ProjectManager.Current.GetEntireProjectById(projectId);

            foreach (Project project in _loadedProjects.Concat(_layers).Concat(new[] { SelectedProject, SelectedMasterProject, LongPressProject }).Where(x => x != null && x.Id == projectId))
            {
                project.Counts = null;
                project.BadgeCount = -1;
                project.BadgeData = stored?.BadgeData;
            }

            return Task.CompletedTask;
        }
    }
}
