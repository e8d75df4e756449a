using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace AppLibrary.ViewModels.NewDesign
{
    /// <summary>
    /// Lists template sites and creates a new site from a chosen template.
    /// </summary>
    public class TemplateProjectViewModel
    {
		/// <summary>
		/// Opret byggepladsnummer
		/// 
		/// Denne alert skulle poppe op når man trykker på knappen "Tilføj nyt byggepladsnr.", hvis man ingenting 
		/// skriver i navne-feltet.
		/// </summary>
		public static string TextSpecifyProjectName => TextManager.Current.Get("App.ProjectList", "SpecifyProjectName");
		/// <summary>
		/// Der skal angives et navn for byggepladsen
		/// </summary>
		public static string TextNeedsProjectName => TextManager.Current.Get("App.ProjectList", "AlertNeedsProjectName");
		/// <summary>
		/// Skabelonbyggepladser
		/// </summary>
		public static string TextTemplateTitle => TextManager.Current.Get("App.ProjectList", "TemplateTitle");
		/// <summary>
		/// Du skal have udfyldt byggepladsnavnet, for at kunne gemme byggepladsen
		/// </summary>
		public static string TextProjectNotBeSaved => TextManager.Current.Get("App.ProjectList", "AlertProjectNotSaved");
		/// <summary>
		/// Ingen skabelonbyggepladser kunne hentes
		/// </summary>
		public static string TextNoTemplateProjects => TextManager.Current.Get("App.ProjectList", "NoTemplateProjects");

		public List<TemplateProject> TemplateProjects;
        /// <summary>
        /// The check result is cached for the process and static across instances;
        /// HasCheckedForTemplates must be reset to force a fresh query.
        /// </summary>
        public static bool HasCheckedForTemplates = false;
        private static bool hasTemplates = false;

        public static async Task<bool> HasTemplates()
        {
            if (!HasCheckedForTemplates)
            {
                Result result = await ProjectService.Current.GetTemplates();
                // A failed call is cached as "no templates" just as an empty list is.
                hasTemplates = result.Success && (result.Data as List<TemplateProject>).Count > 0;
                HasCheckedForTemplates = true;
            }
            return hasTemplates;
        }

        /// <summary>
        /// Get all templates for the logged in user.
        /// </summary>
        public async Task Load()
		{
            // The list is reset before the call, so after a failure it is empty rather than stale.
            TemplateProjects = new List<TemplateProject>();
            Result result = await ProjectService.Current.GetTemplates();
			if (result.Success)
			{
                TemplateProjects.AddRange(result.Data as List<TemplateProject>);
			}
		}


        /// <summary>
        /// Attempt saving to database
        /// </summary>
        public async Task<bool> Save(TemplateProject template)
        {
            Result result = await ProjectService.Current.CreateFromTemplate(template);
            return result.Success;
        }
    }
}
