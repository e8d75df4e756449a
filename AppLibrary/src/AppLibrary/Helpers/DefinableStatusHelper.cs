/*
 * Decides whether a task may move to a target status by checking the text fields that the target
 * status marks as required. It loads the status definition, then each required field's definition.
 * Fields shown in the app and belonging to the task's menu item must have a non-blank value among
 * the task's text field values. Fields not shown in the app are collected by name instead. The
 * result carries a success flag, the ids of unfilled fields and the names of fields without app
 * visibility.
 */
using AppLibrary.Database;
using AppLibrary.Localization;
using AppLibrary.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace AppLibrary.Helpers
{
    public struct DefinableStatusMessage
    {
        public bool Success { get; set; }
        public int[] RequiredFieldIds { get; set; }
        public string[] RequiredFieldNamesWithNoPermission { get; set; }
        public int TaskCommentId { get; set; }
    }

    public class DefinableStatusHelper
    {
        public static async Task<DefinableStatusMessage> CanChangeStatus(int currentStatusId, int targetStatusId, Model.Task task)
        {
            List<int> requiredFields = new List<int>();
            List<string> requiredFieldsWithoutPermission = new List<string>();
            // Success starts true and only an unfilled app-visible field sets it false; fields
            // reported without permission leave it unchanged.
            DefinableStatusMessage msg = new DefinableStatusMessage() { Success = true, RequiredFieldIds = null, RequiredFieldNamesWithNoPermission = null };

            //check task required text fields
            var taskStatusDefinable = await TaskStatusDefinableManager.GetByStatusIdAsync(targetStatusId);
            
            if (taskStatusDefinable.RequiredTextFields != null && taskStatusDefinable.RequiredTextFields.Count > 0)
            {
                foreach (int textFieldId in taskStatusDefinable.RequiredTextFields)
                {
                    var textField = await TaskTextFieldManager.GetById(textFieldId);
                    if (textField == null)
                    {
                        // A required id with no field definition is skipped rather than reported.
                        continue;
                    }
                    if (textField.IsShownOn(TaskMultiFieldShowOn.App))
                    {
                        // A required field that belongs to another menu item is ignored, so it
                        // never blocks this task.
                        if (textField != null && textField.MenuItemId == task.MenuItemId)
                        {
                            var value = task.TaskTextFieldValues.FirstOrDefault(x => x.TaskMultiFieldId == textFieldId);
                            // A missing value and a value of only whitespace both count as
                            // unfilled, for example "  ".
                            if (value == null || string.IsNullOrWhiteSpace(value.Value))
                            {
                                msg.Success = false;
                                requiredFields.Add(textField.Id);
                            }
                        }
                    }
                    else
                    {
                        requiredFieldsWithoutPermission.Add(textField.Name);
                    }
                }
            }

            // Both arrays replace the initial nulls, so callers always get arrays, which are empty
            // when nothing was collected.
            msg.RequiredFieldIds = requiredFields.ToArray();
            msg.RequiredFieldNamesWithNoPermission = requiredFieldsWithoutPermission.ToArray();

            return msg;
        }
    }
}
