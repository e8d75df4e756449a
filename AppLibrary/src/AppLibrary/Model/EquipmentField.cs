/*
 * Definition of one field in an equipment field list: answer type, value options, default value
 * and flags. Equipment.HighlightData lists highlighted fields whose value is non-empty on the
 * equipment.
 */
using System;
using System.Collections.Generic;

namespace AppLibrary.Model
{
	public class EquipmentField
	{
		public int Id { get; set; }
		public int EquipmentFieldListId { get; set; }
		public string Name { get; set; }
		public EquipmentFieldAnswerType AnswerType { get; set; }
		public bool EnableOtherOption { get; set; }
		public bool Required { get; set; }
		public bool AllowBarcodeSearchOption { get; set; }
		public List<EquipmentFieldValueOption> ValueOptions { get; set; }
		public DateTime? Date { get; set; }
		public bool Highlighted { get; set; }
		public string DefaultValue { get; set; }
		public bool IsUnique { get; set; }

		public EquipmentField()
		{
		}
    }
}
