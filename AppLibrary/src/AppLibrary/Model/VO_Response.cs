/*
 * Response containers: equipment with its inspections, a link from a task to a storage with an
 * inspection list string and an auto-create flag, and a project membership of a user.
 */
using AppLibrary.Model;
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class EquipmentAndInspections
    {
        public List<Equipment> Equipment { get; set; }
        public List<EquipmentInspection> EquipmentInspections { get; set; }
    }

    public class StorageEqTaskEvent
    {
        public int Id { get; set; }
        public int TaskId { get; set; }
        public int StorageId { get; set; }
        public string InspectionList { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Deleted { get; set; }
        public bool AutoCreateNewMaterial { get; set; }
    }
    public class ProjectUser
    {

        public int Id { get; set; }
        public int ProjectId { get; set; }
        public int UserId { get; set; }
    }
}
