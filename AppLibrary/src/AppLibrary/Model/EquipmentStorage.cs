/*
 * Storage location in a tree linked by Children and ParentId, with its user, status and
 * responsible-user ids. Type is excluded from JSON, so it is assigned locally.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
	public class EquipmentStorage
	{
		public int Id { get; set; }
		public int ParentId { get; set; }
		public int ProjectId { get; set; }
		public string Name { get; set; }
		public string Barcode { get; set; }
		public List<int> StorageUserIds { get; set; }
		public List<EquipmentStorage> Children { get; set; }

		[JsonIgnore]
		public StorageType Type { get; set; }
		public int DefaultEquipmentStatusId { get; set; }
		public List<int> StatusIds { get; set; }
		public int[] ResponsibleUserIds { get; set; }
	}
}
