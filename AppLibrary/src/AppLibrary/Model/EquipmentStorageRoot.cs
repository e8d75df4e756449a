/*
 * Top-level payload for equipment administration: main and project storage trees, all equipment,
 * inspections, statuses, field lists and settings. Two IEquipmentCell types follow that act as
 * section entries, one named for a storage and one for a category.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
	public class EquipmentStorageRoot
	{
		public List<EquipmentStorage> MainStorage { get; set; }
		public List<EquipmentStorage> ProjectStorage { get; set; }
		public List<EquipmentMinimal> AllEquipment { get; set; }
		public List<EquipmentInspection> AllEquipmentInspections { get; set; }
		public List<EquipmentStatus> Statuses { get; set; }
		public List<EquipmentFieldList> FieldLists { get; set; }
		public EquipmentAdministrationSettings Settings { get; set; }
	}

	public class EquipmentSection : IEquipmentCell
	{
		public string SectionName;
		public int StorageId;
	}

	public class EquipmentCategorySection : IEquipmentCell
	{
		public string CategoryName;
	}
}
