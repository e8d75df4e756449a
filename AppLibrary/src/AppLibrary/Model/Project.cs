/*
 * Describes one project with its identity, hierarchy links, dates, address, contacts, menu items,
 * settings and task counts as serializable data. The using static import lets nested types and
 * static members of ProjectUser be named here without the ProjectUser prefix.
 */
using Android.Content;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using static AppLibrary.Model.ProjectUser;

namespace AppLibrary.Model
{
    [Serializable]
    public class Project
    {
        public int Id { get; set; }

        /// <summary>
        /// A public field rather than a property; JsonIgnore keeps it out of Json.NET reading and
        /// writing.
        /// </summary>
        [JsonIgnore]
        public LoadingMode PredefinedLoadingMode;
        [JsonIgnore]
        public int PredefinedCount;

        public int ParentId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public int MasterProjectId { get; set; }
        public int SubProjectCount { get; set; }
        public int OrderBy { get; set; }

        /// <summary>
        /// Start is non-nullable and defaults to DateTime.MinValue when unset, while End may be
        /// null.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime? End { get; set; }

        public ProjectType Type { get; set; }

        public string CaseNumber { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }

        //ProjectBasicInfo
        public string MapUrl { get; set; }
        public List<Contact> Contacts { get; set; }
        public List<Contact> ContactsSubContractors { get; set; }
        public int BuildingPartList { get; set; }


        public List<ProjectMenuItem> ProjectMenuItems { get; set; }
        public List<EquipmentList> EquipmentLists { get; set; }

        //Settings
        public bool ShowSchemeFolders { get; set; }
        public string ProjectList { get; set; }

        //Meta
        public int NumberOfTasksAwaitingCorrection { get; set; }
        public int NumberOfTasksAwaitingApproval { get; set; }
        public int NumberOfTasksDenied { get; set; }
        public BadgeData BadgeData { get; set; }

        public int[] Counts { get; set; }

        /// <summary>
        /// Starts at -1 instead of 0; Json.NET leaves that value in place when the payload lacks
        /// this member.
        /// </summary>
        public int BadgeCount { get; set; } = -1;
    
        public string QrCode{ get; set; }
    }
}
