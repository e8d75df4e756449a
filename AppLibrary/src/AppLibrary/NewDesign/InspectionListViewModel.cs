using System;
using System.Collections.Generic;
using System.Linq;
using AppLibrary.Localization;
using AppLibrary.Database;
using AppLibrary.Model;
using AppLibrary.ViewModels.NewDesign;
using Microsoft.AppCenter.Crashes;

// ReSharper disable InconsistentNaming
namespace AppLibrary.NewDesign
{
    public class InspectionListViewModel
    {
        #region Strings

        public static string TextShowProjectAddress => TextManager.Current.Get("App.Inspection", "ShowProjectAddress");
        public static string TextCreateEquipment => TextManager.Current.Get("App.Inspection", "RegisterEquipment");
        public static string TextComplete => TextManager.Current.Get("App.Inspection", "Complete");
        public static string TextNotInspected => TextManager.Current.Get("App.Inspection", "NotInspected");
        public static string TextInspected => TextManager.Current.Get("App.Inspection", "Inspected");
        public static string TextNoProductModule => TextManager.Current.Get("App.Alert", "AlertNoProductModule");

        #endregion

        public InspectionListViewModel()
        {
        }

        ~InspectionListViewModel()
        {
        }

        #region Properties
        public List<TaskEquipmentResponse> ResponsesWithRemarks { get; private set; }
        public static List<TaskEquipmentResponseRemark> Remarks { get; private set; }
        public List<EquipmentFieldList> EquipmentFields { get; set; }
        #endregion

        public List<IListItem> GenerateEquipmentInspectionItem()
        {
            EquipmentFields = ProductManager.Current.GetAllFieldListsAsync().Result;

            var items = new List<IListItem>();
            var notInspectedItems = new List<IListItem>();
            if (InspectionViewModel.Current.CurrentEquipmentList != null)
            {
                notInspectedItems = ConvertEquipmentInspectionItems(InspectionViewModel
                                                                    .Current
                                                                    .CurrentEquipmentList
                                                                    .Equipment
                                                                    .Where(x => x.CombinedTaskEquipmentResponses.FirstOrDefault(z => z.TaskId == InspectionViewModel.Current.CurrentTask.Id && (z.Done || z.IsUploaded)) == null)
                                                                    .ToList());
            }

            if (notInspectedItems.Count > 0)
            {
                items.Add(new SectionItem { Title = TextNotInspected });
                items.AddRange(notInspectedItems);
            }

            List<IListItem> inspectedItems = new List<IListItem>();
            if (InspectionViewModel.Current.CurrentEquipmentList != null)
            {
                inspectedItems = ConvertEquipmentInspectionItems(InspectionViewModel
                                                                 .Current
                                                                 .CurrentEquipmentList
                                                                 .Equipment
                                                                 .Where(x => x.CombinedTaskEquipmentResponses.FirstOrDefault(z => z.TaskId == InspectionViewModel.Current.CurrentTask.Id && (z.Done || z.IsUploaded)) != null)
                                                                 .ToList());
            }

            if (inspectedItems.Count > 0)
            {
                var notInspectedCopyList = new List<IListItem>();
                foreach (InspectionItem item in inspectedItems)
                {
                    foreach (InspectionItem secondItem in notInspectedItems)
                    {
                        if (item.Id == secondItem.Id)
                        {
                            notInspectedCopyList.Add(secondItem);
                        }
                    }
                }

                if (notInspectedCopyList.Count > 0)
                {
                    foreach (IListItem item in notInspectedCopyList)
                    {
                        items.Remove(item);
                    }
                }

                items.Add(new SectionItem { Title = TextInspected });
                items.AddRange(inspectedItems);
            }

            ResponsesWithRemarks = new List<TaskEquipmentResponse>();
            if (InspectionViewModel.Current.CurrentEquipmentList != null)
            {
                foreach (Equipment entry in InspectionViewModel.Current.CurrentEquipmentList.Equipment)
                {
                    if (entry.CombinedTaskEquipmentResponses.Count != 0 && !string.IsNullOrEmpty(entry.CombinedTaskEquipmentResponses.FirstOrDefault()?.Note))
                    {
                        ResponsesWithRemarks.Add(entry.CombinedTaskEquipmentResponses.FirstOrDefault());
                    }
                }
            }

            Remarks = new List<TaskEquipmentResponseRemark>();
            foreach (TaskEquipmentResponse response in ResponsesWithRemarks.Where(x=> x.TaskId != InspectionViewModel.Current.CurrentTask.Id))
            {
                var remark = new TaskEquipmentResponseRemark();
                var equipment = InspectionViewModel.Current.CurrentEquipmentList.Equipment.FirstOrDefault(x => x.Id == response.EquipmentId);
                remark.EquipmentId = equipment.Id;
                remark.EquipmentName = equipment.Name;
                remark.User = response.CreatedBy;
                remark.Remark = response.Note;
                remark.Created = response.Created.ToString("dd-MM-yyyy");

                Remarks.Add(remark);
            }

            return items;
        }

        List<IListItem> ConvertEquipmentInspectionItems(List<Equipment> equipmentList)
        {
            var items = new List<IListItem>();

            foreach (var eq in equipmentList)
            {
                var response = eq.CombinedTaskEquipmentResponses.OrderBy(x => x.Created.Ticks).LastOrDefault();
                var fieldList = EquipmentFields.FirstOrDefault(x => x.Id == eq.EquipmentFieldListId);

                var color = "";
                if (response != null && !string.IsNullOrEmpty(response.Color))
                {
                    color = response.Color;
                }
                else
                {
                    color = "";
                }

                var taskEquipmentResponse = eq.CombinedTaskEquipmentResponses.FirstOrDefault();

                var inspectionItem = new InspectionItem
                    {
                        Id = eq.Id,
                        Title = fieldList != null ? fieldList.Name : eq.Name,
                        StatusColor = color,
                        ShowRemark = taskEquipmentResponse != null && !string.IsNullOrEmpty(taskEquipmentResponse.Note),
                        HighlightedFields = new List<Equipment.HighlightDataItem>()
                    };

                var valueData = eq.FieldValues;
                foreach (EquipmentFieldValue field in valueData)
                {
                    foreach (EquipmentFieldList list in EquipmentFields)
                    {
                        foreach (EquipmentField equipmentField in list.EquipmentFields)
                        {
                            if (field.EquipmentFieldId == equipmentField.Id)
                            {
                                inspectionItem.HighlightedFields.Add(new Equipment.HighlightDataItem{Header = equipmentField.Name, Value = field.Value});
                            }
                        }
                    }
                }

                if (taskEquipmentResponse != null && taskEquipmentResponse.TaskId == TaskViewModel.Current.TaskId && taskEquipmentResponse.Done)
                {
                    inspectionItem.HasResponse = taskEquipmentResponse.SchemeResponseHeaderId != 0;
                }

                items.Add(inspectionItem);
            }

            return items;
        }

        public List<IListItem> GenerateItems()
        {
            var items = new List<IListItem>();
            var notInspectedItems = ConvertItems(InspectionViewModel.Current.CurrentEquipmentList.Equipment.Where(x => x.CombinedTaskEquipmentResponses.FirstOrDefault(z => z.TaskId == InspectionViewModel.Current.CurrentTask.Id) == null)
                                         .ToList());

            if (notInspectedItems.Count > 0)
            {
                items.Add(new SectionItem { Title = TextNotInspected });
                items.AddRange(notInspectedItems);
            }

            var inspectedItems = ConvertItems(InspectionViewModel.Current.CurrentEquipmentList.Equipment.Where(x => x.CombinedTaskEquipmentResponses.FirstOrDefault(z => z.TaskId == InspectionViewModel.Current.CurrentTask.Id) != null)
                                     .ToList());

            if (inspectedItems.Count > 0)
            {
                items.Add(new SectionItem { Title = TextInspected });
                items.AddRange(inspectedItems);
            }

            ResponsesWithRemarks = new List<TaskEquipmentResponse>();
            foreach (Equipment entry in InspectionViewModel.Current.CurrentEquipmentList.Equipment)
            {
                if (entry.CombinedTaskEquipmentResponses.Count != 0 && !string.IsNullOrEmpty(entry.CombinedTaskEquipmentResponses.FirstOrDefault()?.Note))
                {
                    ResponsesWithRemarks.Add(entry.CombinedTaskEquipmentResponses.FirstOrDefault());
                }
            }

            Remarks = new List<TaskEquipmentResponseRemark>();
            foreach (TaskEquipmentResponse response in ResponsesWithRemarks.Where(x=> x.TaskId != InspectionViewModel.Current.CurrentTask.Id))
            {
                var remark = new TaskEquipmentResponseRemark();
                var equipment = InspectionViewModel.Current.CurrentEquipmentList.Equipment.FirstOrDefault(x => x.Id == response.EquipmentId);
                remark.EquipmentId = equipment.Id;
                remark.EquipmentName = equipment.Name;
                remark.User = response.CreatedBy;
                remark.Remark = response.Note;
                remark.Created = response.Created.ToString("dd-MM-yyyy");

                Remarks.Add(remark);
            }

            return items;
        }

        List<IListItem> ConvertItems(List<Equipment> equipmentList)
        {
            var items = new List<IListItem>();

            foreach (Equipment entry in equipmentList)
            {
                Product product = ProductManager.Current.GetProduct(entry.ProductId);
                var details = product.IsDummy ? TextManager.Current.Get("App.Inspection", "Dummy") : TextManager.Current.Get("App.Inspection", "LastInspection") + " " + (entry.CombinedTaskEquipmentResponses.Count > 0 ? entry.CombinedTaskEquipmentResponses.OrderBy(x => x.Created.Ticks).LastOrDefault().Created.ToString() : TextManager.Current.Get("App.Inspection", "NotInspected"));

                var response = entry.CombinedTaskEquipmentResponses.OrderBy(x => x.Created.Ticks).LastOrDefault();

                var color = "";
                if (response != null && !string.IsNullOrEmpty(response.Color))
                {
                    color = response.Color;
                }
                else
                {
                    color = "";
                }

                var taskEquipmentResponse = entry.CombinedTaskEquipmentResponses.FirstOrDefault();

                var inspectionItem = new InspectionItem
                    {
                        Id = entry.Id,
                        Title = entry.Name,
                        Details = details,
                        DetailsRed = product.IsDummy,
                        StatusColor = color,
                        ShowRemark = taskEquipmentResponse != null && !string.IsNullOrEmpty(taskEquipmentResponse.Note),
                        HighlightedFields = entry.HighlightData
                    };

                if (taskEquipmentResponse != null && taskEquipmentResponse.TaskId == TaskViewModel.Current.TaskId)
                {
                    inspectionItem.HasResponse = taskEquipmentResponse.SchemeResponseHeaderId != 0;
                }

                items.Add(inspectionItem);
            }

            return items;
        }

        public BarcodeSearchResult SearchForEquipmentFromBarcode(string code)
        {
            var equipments = InspectionViewModel.Current.CurrentEquipmentList.Equipment;
            Equipment foundEquipment = null;
            foreach (Equipment equipment in equipments)
            {
                Product product = ProductManager.Current.GetProduct(equipment.ProductId);
                var fieldList = ProductManager.Current.GetFieldsForList(product.EquipmentFieldListId);
                foreach (EquipmentFieldValue value in equipment.FieldValues.Where(x => fieldList.FirstOrDefault(y => y.Id == x.EquipmentFieldId) != null && fieldList.FirstOrDefault(y => y.Id == x.EquipmentFieldId).AllowBarcodeSearchOption))
                {
                    if (value.Value.Equals(code))
                    {
                        foundEquipment = equipment;
                        break;
                    }
                }

                if (foundEquipment != null)
                {
                    break;
                }
            }

            if (foundEquipment != null)
            {
                return new BarcodeSearchResult
                    {
                        WasFound = true,
                        Equipment = foundEquipment
                    };
            }

            return new BarcodeSearchResult();
        }

        public BarcodeSearchResult SearchForEquipmentFromBarcodeNew(string code)
        {
            var equipments = InspectionViewModel.Current.CurrentEquipmentList.Equipment;
            Equipment foundEquipment = null;
            foreach (Equipment equipment in equipments)
            {
                foreach (EquipmentFieldValue value in equipment.FieldValues)
                {
                    if (value.Value == code)
                    {
                        foundEquipment = equipment;
                        break;
                    }

                    if (foundEquipment != null)
                    {
                        break;
                    }
                }

                if (foundEquipment != null)
                {
                    break;
                }
            }

            if (foundEquipment != null)
            {
                return new BarcodeSearchResult
                    {
                        WasFound = true,
                        Equipment = foundEquipment
                    };
            }

            return new BarcodeSearchResult();
        }
    }
}
