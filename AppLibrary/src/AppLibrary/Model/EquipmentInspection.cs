/*
 * Inspection record for one equipment item in a storage, with planning flag, timestamps and
 * frequency. The inspection date is derived on first read when not set.
 */
using System;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    public class EquipmentInspection
    {
        private DateTime? _inspectionDate;

        public int Id { get; set; }
        public int EquipmentId { get; set; }
        public int StorageId { get; set; }
        public bool IsPlanned { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Deleted { get; set; }
        public DateTime? LastInspected { get; set; }
        public int InspectionFrequency { get; set; }
        public int InspectionSchemeId { get; set; }

        /// <summary>
        /// While unset, the first read computes `LastInspected` plus `InspectionFrequency` calendar
        /// months and caches it; a frequency of 6 moves six months forward. It stays null when
        /// `LastInspected` is null. Later changes to `LastInspected` are not reflected unless this
        /// is set back to null.
        /// </summary>
        public DateTime? InspectionDate
        {
            get
            {
                if (!_inspectionDate.HasValue)
                {
                    _inspectionDate = LastInspected?.AddMonths(InspectionFrequency);
                }
                return _inspectionDate;
            }
            set { _inspectionDate = value; }
        }

        /// <summary>
        /// Client-side flag, excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public bool IsUploaded { get; set; }
    }
}
