/*
 * Data holder for the login reply, with one property per value the reply carries and no logic of
 * its own. Whoever performs the login fills it in and then reads it.
 */
using System.Collections.Generic;
using AppLibrary.Model.TimeRegModel;

namespace AppLibrary.Model
{
    /// <summary>
    /// Reply of the login call: the user, the company and everything stored locally at login.
    /// Phrases and TaskLists are expected to be present; the other lists may be null. Entrepriser
    /// keeps the service's Danish name.
    /// </summary>
    public class LoginResult
    {
        public LoginMessage LoginMessage { get; set; }
        public string ApiKey { get; set; }
        public string CompanyNumber { get; set; }
        public string CompanyName { get; set; }
        public User User { get; set; }
        public string ProjectOverviewHeadline { get; set; }
        public ColorTheme ColorTheme { get; set; }
        public List<MenuItem> MenuItems { get; set; }
        public List<TaskStatus> TaskStatuses { get; set; }
        public List<Scheme> TaskStatusSchemes { get; set; }
        public List<Entreprise> Entrepriser { get; set; }
        public List<UserGroup> UserGroups { get; set; }
        public List<OtherUser> OtherUsers { get; set; }
        public List<ExtraModule> ModuleList { get; set; }
        public List<ProjectInputPhrase> Phrases { get; set; }
        public List<TaskList> TaskLists { get; set; }
        public List<ServicePriorityColor> Priorities { get; set; }
        public List<SchemeValidationRule> SchemeValidationRules { get; set; }
        public List<EquipmentFieldValue> EquipmentFieldValues { get; set; }
        public List<SchemeFolder> SchemeFolders { get; set; }
        public List<TimeRegActivity> TimeRegActivities { get; set; }
        public List<EquipmentFieldList> EquipmentFieldLists { get; set; }
        public List<StorageEqTaskEvent> StorageEqTaskEvents { get; set; }
        /// <summary>
        /// ProductRoot is a single object, not a list like the collections around it, so it is
        /// replaced as a whole rather than enumerated.
        /// </summary>
        public ProductRoot ProductRoot { get; set; }
        public List<EntrepriseProjectException> EntrepriseProjectExceptions { get; set; }
        public string CurrentSystemAppVersion { get; set; }
        /// <summary>
        /// ShowUpdateBar and DeviceWarningsLeft are plain values set by the reply; nothing in this
        /// class derives them from CurrentSystemAppVersion.
        /// </summary>
        public bool ShowUpdateBar { get; set; }
        public int DeviceWarningsLeft { get; set; }
        public int StartingPage { get; set; }
    }
}
