/*
 * Bundles into a single object the lists, lookups and settings that an offline copy of the app's
 * data carries, with OfflineDataInfo describing an update package by id and size. Both classes are
 * plain property bags; none of the collection properties has an initializer, so each stays null
 * until something assigns it.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class OfflineData
    {
        public LoginMessage LoginMessage { get; set; }
        public User User { get; set; }
        public List<Project> Projects { get; set; }
        public List<ProjectFolder> ProjectFolders { get; set; }

        public List<Entreprise> Entreprises { get; set; }

        public List<UserGroup> UserGroups { get; set; }

        public List<OtherUser> OtherUsers { get; set; }

        public List<MenuItem> MenuItems{ get; set; }
        public List<TaskStatus> TaskStatuss { get; set; }

        public List<DocumentationFolder> DocumentationFolders { get; set; }

        public List<Scheme> Schemes { get; set; }

        public List<SchemeProject> SchemeProjects { get; set; }

        public List<ExtraModule> ExtraModules{ get; set; }
        public List<ProjectInputPhrase> InputPhrases { get; set; }
        /// <summary>
        /// Unlike the other collections, drawing folders are held in a dictionary with int keys
        /// rather than a list.
        /// </summary>
        public Dictionary<int, DrawingFolder> Drawings { get; set; }
        public List<TaskList> TaskLists { get; set; }
        /// <summary>
        /// Uses the same Scheme type as Schemes but is kept as a separate list.
        /// </summary>
        public List<Scheme> TaskStatusSchemes { get; set; }
        public List<EntrepriseProjectException> EntrepriseProjectException { get; set; }
        public string ProjectOverviewHeadline { get; set; }
        public List<PredefinedCheckpoint> PredefinedCheckpoints { get; set; }
        public List<Task> InspectionTasks { get; set; }
        public List<Equipment> Equipment { get; set; }
        public List<EquipmentMinimal> EquipmentMinimal { get; set; }
        public List<EquipmentInspection> EquipmentInspections { get; set; }
        public List<SchemeQuestionHelp> SchemeHelps{ get; set; }
        public List<SchemeValidationRule> SchemeValidationRules { get; set; }
        public EquipmentAdministrationSettings EquipmentAdministrationSettings{ get; set; }
        public List<EquipmentFieldList> EquipmentFieldLists { get; set; }
        public List<EquipmentStatus> EquipmentStatuses { get; set; }
        public ProductRoot ProductRoot { get; set; }
        /// <summary>
        /// MainStorage and ProjectStorage share the EquipmentStorage type and are split into two
        /// lists.
        /// </summary>
        public List<EquipmentStorage> MainStorage { get; set; }
        public List<EquipmentStorage> ProjectStorage { get; set; }

        public string CurrentSystemAppVersion { get; set; }
        public bool ShowUpdateBar { get; set; }
        public List<EquipmentLogEntry> EquipmentLogEntries { get; set; }
        public List<SchemeFolder> SchemeFolders { get; set; }
        /// <summary>
        /// Fully qualified because this file has no using for the TimeRegModel namespace.
        /// </summary>
        public List<AppLibrary.Model.TimeRegModel.TimeRegActivity> TimeRegActivities { get; set; }
        public List<ProjectUser> ProjectUsers{ get; set; }
    }

    public class OfflineDataInfo
    {
        /// <summary>
        /// A long, so values beyond the int range fit.
        /// </summary>
        public long UpdateSize { get; set; }
        public int PackageId { get; set; }
    }
}
