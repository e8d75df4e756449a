/*
 * Serializable summary of an equipment item shown through `IEquipmentCell`. It carries location,
 * usage, status, field values and inspection data. The status object and the three flags at the
 * end are excluded from JSON and are filled on the client.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace AppLibrary.Model
{
    [Serializable]
    public class EquipmentMinimal : IEquipmentCell
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime Created { get; set; }
        public int StorageId { get; set; }
        public int MasterStorageId { get; set; }
        public bool OnProject { get; set; }
        public int EquipmentListId { get; set; }
        public bool Deleted { get; set; }
        public int UsingUserId { get; set; }
        public string UsingUsername { get; set; }
        public int MissingSchemeResponseOnLogEntryId { get; set; }
        public string StorageName { get; set; }
        /// <summary>
        /// Tuple element names exist only at compile time. JSON therefore sees these members as
        /// `Item1` to `Item5`, not as `Id`, `Label` and so on.
        /// </summary>
        public List<(int Id, string Label, string Value, bool Show, bool CanBeSearchedOnWithBarcodeScanner)> FieldValues { get; set; }
        public int OriginStorageId { get; set; }
        public int StatusId { get; set; }
        public int EquipmentFieldListId { get; set; }
        public double Price { get; set; }
        public int DeprecationPeriod { get; set; }
        public Dictionary<int, int> StatusSchemeIds { get; set; }
        public List<EquipmentInspection> EquipmentInspections { get; set; }
        public DateTime? LastInspected { get; set; }
        public int InspectionFrequency { get; set; }
        public int InspectionSchemeId { get; set; }

        /// <summary>
        /// Only `StatusId` travels in JSON; the resolved status object must be set locally.
        /// </summary>
        [JsonIgnore]
        public EquipmentStatus Status { get; set; }
        /// <summary>
        /// Client-computed inspection and submission flags, excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public bool InspectionIsOverdue;
        [JsonIgnore]
        public bool InspectionIsClose;
        [JsonIgnore]
        public bool HasSubmission;
    }
}
