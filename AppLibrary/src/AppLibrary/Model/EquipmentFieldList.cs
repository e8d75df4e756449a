/*
 * Named set of equipment fields with default inspection frequency and scheme;
 * Equipment.HighlightData reaches it through a product's field-list id.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
	public class EquipmentFieldList
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public List<EquipmentField> EquipmentFields { get; set; }

		public int DefaultInspectionFrequency { get; set; }
		public int DefaultInspectionSchemeId { get; set; }
		public Dictionary<int, (int frequency, string blue)> DefaultStatusSchemes { get; set; }

		public EquipmentFieldList()
		{
		}
	}
}
