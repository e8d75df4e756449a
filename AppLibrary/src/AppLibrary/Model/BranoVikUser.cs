/*
 * Holds one user's account, company, theme and time-registration settings as plain settable
 * properties, with no logic of its own.
 */
using AppLibrary.Model.TimeRegModel;

namespace AppLibrary.Model
{
    public class BranoVikUser
    {

        public int UserId { get; set; }
        public string ApiKey { get; set; }

        public string Name { get; set; }
        public string CompanyName { get; set; }
        public string CompanyId { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }

        public ColorTheme ColorTheme { get; set; }
        public bool ActiveUser { get; set; }

        public bool OneTimePassword { get; set; }

        public string ProjectOverviewHeadline { get; set; }
        /// <summary>
        /// TimeRegMode is a type nested inside TimeRegSetting, reached through the TimeRegModel
        /// namespace imported above.
        /// </summary>
        public TimeRegSetting.TimeRegMode TimeRegMode { get; set; }
        public bool TimeRegBlockChanges { get; set; }
    }

}
