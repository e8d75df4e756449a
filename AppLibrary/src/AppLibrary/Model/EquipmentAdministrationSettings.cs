/*
 * Feature switches and permissions for equipment administration; every flag starts false and the
 * day count starts at zero, except CanEditEquipment, which starts true.
 */
using Newtonsoft.Json;

namespace AppLibrary.Model
{
	public class EquipmentAdministrationSettings
	{
		public bool EnableEconomy { get; set; }
		public bool EnableInspection { get; set; }
		public bool EnableSubmissionSchemes { get; set; }

		public bool ShowManuals { get; set; }
		public bool ShowReceipts { get; set; }
		public bool ShowQR { get; set; }
		public bool ShowNFC { get; set; }

		public int InspectionDaysBeforeHighlight { get; set; }

		public bool CanCreateStorage { get; set; }
		public bool CanCreateEquipment { get; set; }
		public bool CanDeleteEquipment { get; set; }
		public bool CanEditEquipment { get; set; } = true;
		public bool CanAnswerSubmissionSchemes { get; set; }
		public bool CanInspectEquipment { get; set; }

		/// <summary>
		/// Needs the feature enabled and permission to answer; computed, so not serialized.
		/// </summary>
		[JsonIgnore]
		public bool ShowSubmissionSchemes => EnableSubmissionSchemes && CanAnswerSubmissionSchemes;
	}
}
