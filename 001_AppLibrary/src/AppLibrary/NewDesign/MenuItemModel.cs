using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AppLibrary.Database;
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    using Task = System.Threading.Tasks.Task;
    /// <summary>
    /// Holds the app functions (menu items) of the selected project, or the task functions in
    /// global mode, and the one the user picked. It is shared through Current.
    /// </summary>
    public class MenuItemModel
    {
        private static MenuItemModel _current;

        public static MenuItemModel Current
        {
            get
            {
                if (_current == null)
                {
                    _current = new MenuItemModel();
                }
                return _current;
            }
        }

        private List<MenuItem> _items = new List<MenuItem>();

        private MenuItemModel()
        {
        }

        public MenuItemModelMode Mode { get; set; }

        public MenuItem SelectedMenuItem { get; set; }

        /// <summary>
        /// Set after something was registered, so the function list reloads its badges.
        /// </summary>
        public bool ShouldRefresh { get; set; }

        public List<MenuItem> TaskItems => _items.Where(x => x.MasterTypeId == (int)MenuItemType.Assignment).ToList();

        /// <summary>
        /// Every stored menu item, whatever project it belongs to.
        /// </summary>
        public List<MenuItem> GetAll()
        {
            return ProjectMenuManager.ProjectMenuGet().Data as List<MenuItem> ?? new List<MenuItem>();
        }

        /// <summary>
        /// Loads the active functions in their order: in global mode (or with no project) the task
        /// functions, otherwise those linked to the selected project's master project.
        /// </summary>
        public async Task Load()
        {
            Project project = ProjectModel.Current.SelectedProject;

            Result result = await Task.Run(() => Mode == MenuItemModelMode.Global || project == null
                ? ProjectMenuManager.ProjectMenuGetFromType((int)MenuItemType.Assignment)
                : ProjectMenuManager.ProjectMenuGet(SettingsHelper.Current.OfflineModeEnabled, project.MasterProjectId, project.Id == project.MasterProjectId ? 0 : project.Id));

            _items = result.Success ? ((List<MenuItem>)result.Data).Where(x => x.Active).OrderBy(x => x.OrderBy).ToList() : new List<MenuItem>();
        }

        /// <summary>
        /// Selects the menu item with the id. When there is none, an inspection in progress has
        /// no function to run in, so its task is dropped.
        /// </summary>
        public async Task SelectById(int id)
        {
            SelectedMenuItem = _items.FirstOrDefault(x => x.Id == id) ?? await Task.Run(() => GetAll().FirstOrDefault(x => x.Id == id));

            if (SelectedMenuItem == null)
            {
                InspectionViewModel.Current.CleanUp();
            }
        }

        public void CleanUp()
        {
            _items = new List<MenuItem>();
            SelectedMenuItem = null;
            ShouldRefresh = false;
        }
    }
}
