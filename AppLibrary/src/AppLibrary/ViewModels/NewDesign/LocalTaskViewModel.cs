/*
 * Loads the tasks that TaskManager reports as local for the selected project and menu item, lists
 * them by index, and starts editing a chosen one by passing it to TaskModel.Current.Begin.
 * LoadLocalTasks must run before the index and id lookups, which read the cached list.
 */
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary.ViewModels.NewDesign
{
    public class LocalTaskViewModel
    {
		/// <summary>
		/// Lokale opgaver
		/// </summary>
		public static string TextLocalTasks => TextManager.Current.Get("App.TaskList", "LocalTasks");
		/// <summary>
		/// Der findes ingen lokale opgaver
		/// </summary>
		public static string TextNoLocalTasks => TextManager.Current.Get("App.TaskList", "NoLocalTasks");
		/// <summary>
		/// Tryk på opgaven, hvis du vil slette den. Tryk uden for feltet hvis du vil fortsætte.
		/// </summary>
		public static string TextExitOrDelete => TextManager.Current.Get("App.TaskList", "AlertDeleteOrCloseTask");
		/// <summary>
		/// Reel deadline
		/// </summary>
		public static string TextDeadline => TextManager.Current.Get("App.ViewTask", "RealDeadline");
		/// <summary>
		/// Planlagt
		/// </summary>
		public static string TextSingularScheduled => TextManager.Current.Get("App.DrawingFilter", "SingularScheduled");

		/// <summary>
		/// Null until LoadLocalTasks runs; Count reports 0 until then.
		/// </summary>
		private List<Model.Task> localTasks;

		public LocalTaskViewModel()
        {
        }


        public async Task<bool> LoadLocalTasks()
        {
            // The lookup runs on a thread-pool thread; with no selected menu item the id 0 is
            // passed.
            localTasks = await Task.Run(() => { return TaskManager.Current.GetLocalTasksOnProject(ProjectModel.Current.SelectedProject.Id, MenuItemModel.Current.SelectedMenuItem?.Id ?? 0); });
            // True only when at least one task came back.
            return localTasks != null && localTasks.Count > 0;
        }

        public Model.Task GetTaskForIndex(int index)
        {
            return localTasks[index];
        }

        public int Count => localTasks?.Count ?? 0;

        public void SetupTaskForEditById(int id)
        {
            // An id with no match passes null to Begin.
            var task = localTasks.FirstOrDefault(x => x.Id == id);
            TaskModel.Current.Begin(task);
        }

        public void SetupTaskForEdit(int index)
        {
            // The index must be below Count.
            var task = localTasks[index];
            TaskModel.Current.Begin(task);
        }
    }
}
