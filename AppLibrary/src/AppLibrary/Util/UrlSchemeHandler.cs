/*
 * Turns a URL query string into an ActionType that tells the caller what to open. HandleQuery
 * finds the first PROJECT_ID parameter and passes its value to HandleProjectIdQuery. That method
 * asks ProjectService to resolve the value as a project or a task. A project is loaded as root in
 * ProjectModel; a task initialises TaskViewModel. Both paths also set the mode of the shared
 * MenuItemModel. The three alert properties return localized texts that a caller can show for the
 * NoAction, NotFound and NoAccess outcomes.
 */
using System;
using System.Threading.Tasks;
using AppLibrary.Helpers;
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.NewDesign;
using AppLibrary.Service;
using AppLibrary.ViewModels.NewDesign;

namespace AppLibrary.Util
{
    public class UrlSchemeHandler
    {
        /// <summary>
        /// Compared with ordinal, case-sensitive equality, so "project_id" does not match.
        /// </summary>
        private const string ID_KEY = "PROJECT_ID";

        public static string AlertNoAction => TextManager.Current.Get("App.Alerts", "AlertIntentActionNotFound");
        public static string AlertNotFound => TextManager.Current.Get("App.Alerts", "AlertIntentActionNoResult");
        public static string AlertNoAccess => TextManager.Current.Get("App.Alerts", "AlertIntentActionNoAccess");

        public enum ActionType
        {
            NoAction,
            NotFound,
            NoAccess,
            OpenTask,
            OpenProject,
            OpenAppFunctions
        }

        public struct UrlSchemeResult
        {
            public ActionType Type;
            public string Value;
        }

        public static async Task<ActionType> HandleProjectIdQuery(string idString)
        {
            var searchResult = await ProjectService.Current.SearchForProjectOrTask(idString);
            var projectSearchType = searchResult.Item1;
            int id = searchResult.Item2;

            switch (projectSearchType)
            {
                case ProjectService.ProjectSearchResultType.None:
                    return ActionType.NotFound;
                case ProjectService.ProjectSearchResultType.NoAccess:
                    return ActionType.NoAccess;
                case ProjectService.ProjectSearchResultType.Project:
                    // The search returns only an id, so the project itself is fetched; a null
                    // result maps to NotFound.
                    Project p = await ProjectHelper.ProjectGet(id);

                    if (p != null)
                    {
                        var result = await ProjectModel.Current.LoadProjectAsRoot(p);

                        // Only a project with subprojects opens as a project; any other load
                        // result switches the menu to Normal mode, reloads it and returns
                        // OpenAppFunctions.
                        switch (result)
                        {
                            case ProjectModel.ProjectLoadResult.FoundWithSubprojects:
                                return ActionType.OpenProject;
                            default:
                                MenuItemModel.Current.Mode = MenuItemModelMode.Normal;
                                await MenuItemModel.Current.Load();
                                return ActionType.OpenAppFunctions;
                        }
                    }
                    else
                    {
                        return ActionType.NotFound;
                    }
                case ProjectService.ProjectSearchResultType.Task:

                    // Global mode is set before Init and stays set even when Init fails and
                    // NotFound is returned.
                    MenuItemModel.Current.Mode = MenuItemModelMode.Global;
                    bool success = await TaskViewModel.Current.Init(id);

                    if (success)
                    {
                        return ActionType.OpenTask;
                    }
                    else
                    {
                        return ActionType.NotFound;
                    }
            }

            // Reached only for search result types not handled by the cases above.
            return ActionType.NoAction;
        }

        public static async Task<ActionType> HandleQuery(string query)
        {
            // No URL decoding is done, so encoded characters such as %20 reach the search
            // unchanged.
            var queries = query.Split("&");

            for (var i = 0; i < queries.Length; i++)
            {
                // Only the first two parts are used: "PROJECT_ID=4=5" yields value "4", and a part
                // without "=" is skipped.
                var queryParameters = queries[i].Split("=");
                if (queryParameters.Length < 2)
                {
                    continue;
                }
                (string key, string value) = (queryParameters[0], queryParameters[1]);

                if (key.Equals(ID_KEY))
                {
                    // For "x=1&PROJECT_ID=42", the first pair does not match, the second does, and
                    // "42" is searched.
                    var result = await HandleProjectIdQuery(value);
                    return result;
                }
            }

            // Returned when no parameter has the PROJECT_ID key; only the first matching parameter
            // is ever handled.
            return ActionType.NoAction;
        }
    }
}
