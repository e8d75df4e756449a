/*
 * Equipment item as exchanged in JSON, plus derived views that call other managers.
 * CombinedTaskEquipmentResponses merges the responses ProductManager holds for this Id with the
 * server list and keeps the merge in SavedCombinedResponses.
 * GetCombinedTaskEquipmentResponsesFromTaskId then narrows that kept list to one task and
 * equipment and overwrites it, so it sees stored responses only after the property has been read.
 * Both mark every server response as uploaded. HighlightData pairs highlighted field names with
 * this item's field values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Database;
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    public class Equipment
    {
        //Old
        public int Id { get; set; }

        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public double GpsX { get; set; }
        public double GpsY { get; set; }
        public int EquipmentListId { get; set; }
        public int ProductId { get; set; }
        public bool Active { get; set; }
        public int OrderBy { get; set; }
        public DateTime? Deleted { get; set; }
        public int DeletedByUserId { get; set; }
        public string DeletedComment { get; set; }
        public DateTime? LastModified { get; set; }
        public DateTime Created { get; set; }

        //New
        public int OriginStorageId { get; set; }

        public int StorageId { get; set; }
        public int MasterStorageId { get; set; }
        public int MissingSchemeResponseOnLogEntryId { get; set; }
        public int StatusId { get; set; }
        public int CategoryId { get; set; }
        public int EquipmentFieldListId { get; set; }
        public double Price { get; set; }
        public int DeprecationPeriod { get; set; }
        public Dictionary<int, int> StatusSchemeIds { get; set; }
        public DateTime? LastInspected { get; set; }
        public int InspectionFrequency { get; set; }
        public int InspectionSchemeId { get; set; }
        public bool HighlightMailSent { get; set; }
        public List<EquipmentInspection> EquipmentInspections { get; set; }

        /// <summary>
        /// Backing value for InspectionDate; once it holds a value, later changes to LastInspected
        /// or InspectionFrequency do not move it.
        /// </summary>
        DateTime? _inspectionDate;

        public DateTime? InspectionDate
        {
            get
            {
                // Computed lazily and cached: a frequency of 12 gives the same day one year after
                // LastInspected. With no LastInspected it stays null and is tried again on each
                // read; setting null also re-enables the computation.
                if (_inspectionDate == null)
                {
                    _inspectionDate = LastInspected?.AddMonths(InspectionFrequency);
                }

                return _inspectionDate;
            }
            set { _inspectionDate = value; }
        }

        public string EquipmentListName { get; set; }
        public bool IsUploaded { get; set; }
        public bool IsForAdministration { get; set; }
        public List<EquipmentFieldValue> FieldValues { get; set; }

        List<TaskEquipmentResponse> responsestemp;
        public List<TaskEquipmentResponse> TaskEquipmentResponses
        {
            get
            {
                return responsestemp;
            }
            set
            {
                responsestemp = value;
            }
        }

        /// <summary>
        /// Written only by the two combine members below and never serialized.
        /// </summary>
        [JsonIgnore]
        public List<TaskEquipmentResponse> SavedCombinedResponses {get; private set;}

        [JsonIgnore]
        public List<TaskEquipmentResponse> CombinedTaskEquipmentResponses
        {
            get
            {
                // With no server list the result is a new empty list and SavedCombinedResponses is
                // left as it was.
                if (TaskEquipmentResponses != null)
                {
                    // Server responses are flagged as uploaded before merging, so anything from
                    // this list counts as already on the server.
                    foreach (var item in TaskEquipmentResponses)
                    {
                        item.IsUploaded = true;
                    }

                    var responses = new List<TaskEquipmentResponse>();

                    // Stored responses go in first, so they win over server ones with the same
                    // key.
                    var saved = ProductManager.Current.GetTaskEquipmentResponseForEquipment(Id);

                    if (saved != null)
                    {
                        responses.AddRange(saved);
                    }

                    // A server response is added only when no response already in the list shares
                    // its TaskId, EquipmentId and SchemeResponseHeaderId.
                    responses.AddRange (TaskEquipmentResponses.Where (x => responses.FirstOrDefault (r => r.TaskId == x.TaskId && r.EquipmentId == x.EquipmentId && r.SchemeResponseHeaderId == x.SchemeResponseHeaderId) == null));
                    SavedCombinedResponses = responses;
                    return responses;
                }

                return new List<TaskEquipmentResponse>();
            }
        }

        /// <summary>
        /// Combines the task equipment responses from the task.
        /// </summary>
        /// <returns>The responses from the task.</returns>
        /// <param name="taskId">Task identifier.</param>
        /// <param name="equipmentId">Equipment identifier.</param>
        public List<TaskEquipmentResponse> GetCombinedTaskEquipmentResponsesFromTaskId(int taskId, int equipmentId)
        {
            // Responses for the given task and equipment: server ones first, then those kept from
            // the last combine. Server ones already among those kept are skipped, and the result
            // replaces SavedCombinedResponses.
            if (TaskEquipmentResponses != null)
            {
                foreach (var item in TaskEquipmentResponses)
                {
                    item.IsUploaded = true;
                }

                var responses = new List<TaskEquipmentResponse>();
                // Example for task 7 and equipment 3: kept headers 10 and 11 and server headers 10
                // and 12 give 12, then 10 and 11. SavedCombinedResponses is read here before it is
                // replaced below.
                responses.AddRange (TaskEquipmentResponses.Where (x => taskId == x.TaskId && equipmentId == x.EquipmentId && (SavedCombinedResponses == null || SavedCombinedResponses.FirstOrDefault (r => r.TaskId == x.TaskId && r.EquipmentId == x.EquipmentId && r.SchemeResponseHeaderId == x.SchemeResponseHeaderId) == null)));

                if (SavedCombinedResponses != null)
                {
                    responses.AddRange(SavedCombinedResponses.Where(x => taskId == x.TaskId && equipmentId == x.EquipmentId));
                }

                SavedCombinedResponses = responses;
                return responses;
            }

            return new List<TaskEquipmentResponse>();
        }

        [JsonIgnore]
        public List<HighlightDataItem> HighlightData
        {
            get
            {
                var returnList = new List<HighlightDataItem>();
                // The field list comes from the product's EquipmentFieldListId, not from this
                // item's own field-list id.
                var product = ProductManager.Current.GetProduct(ProductId);
                var fieldList = ProductManager.Current.GetFieldList(product.EquipmentFieldListId);
                if (fieldList != null)
                {
                    // A field is listed when it is highlighted and its first matching value is
                    // non-empty; the output follows the field list's order. FieldValues must be
                    // set whenever the list has fields.
                    foreach (var field in fieldList.EquipmentFields.Where(x => x.Highlighted && FieldValues.FirstOrDefault(y => y.EquipmentFieldId == x.Id) != null && !String.IsNullOrEmpty(FieldValues.FirstOrDefault(y => y.EquipmentFieldId == x.Id).Value)))
                    {
                        returnList.Add(new HighlightDataItem() { Header = field.Name, Value = FieldValues.FirstOrDefault(x => x.EquipmentFieldId == field.Id).Value });
                    }
                }

                return returnList;
            }
        }

        /// <summary>
        /// One highlighted entry: field name as Header and this item's value.
        /// </summary>
        public struct HighlightDataItem
        {
            public string Header;
            public string Value;
        }

        public enum EquipmentDocTypes
        {
            Manual,
            Receipt
        }
    }
}
