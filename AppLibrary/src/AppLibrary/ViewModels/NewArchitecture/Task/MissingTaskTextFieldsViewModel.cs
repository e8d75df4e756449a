/*
 * Gathers the task text fields named in the passed data and prepares them for display and saving.
 * Initialize reads the task id, field ids and status, loads each field and turns it into a
 * DisplayData with a default value or drop-down options. Save sends the entered values, matched to
 * MissingFields by index, to the task service, and PrepareAndGetModel picks the next view from the
 * stored status.
 */
using AppLibrary.Extensions;
using AppLibrary.Localization;
using AppLibrary.NewDesign;
using AppLibrary.Service.NewDesign;
using AppLibrary.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TaskStatus = AppLibrary.Model.TaskStatus;

namespace AppLibrary.ViewModels.NewArchitecture.Task
{
    public class MissingTaskTextFieldsViewModel : ViewModel
    {
        protected override Dictionary<string, Type> ExpectedData => new Dictionary<string, Type>();
        /// <summary>
        /// Keys under which the caller passes the task id, the field id array and the TaskStatus to
        /// Initialize.
        /// </summary>
        public const string TASK_ID_KEY = "task_id";
        public const string FIELD_IDS_KEY = "field_ids";
        public const string STATUS_KEY = "status";

        public static string TextTitle => TextManager.Current.Get("App.TaskComment", "MissingFields");

        private int _taskId;
        private TaskTextField[] _fields;
        private TaskStatus _status;

        public DisplayData[] MissingFields { get; private set; }

        public enum ActionType
        {
            GoToTaskSchemeView,
            GoToTaskCommentView,
            /// <summary>
            /// AutoClose has the same underlying value as GoToTaskSchemeView, so the two compare
            /// equal.
            /// </summary>
            AutoClose = GoToTaskSchemeView
        }

        public override async System.Threading.Tasks.Task<bool> Initialize()
        {
            _taskId = Get(TASK_ID_KEY, 0);

            int[] fieldIds = Get<int[]>(FIELD_IDS_KEY, null);
            _status = Get<TaskStatus>(STATUS_KEY, null);

            if (fieldIds != null)
            {
                List<TaskTextField> fields = new List<TaskTextField>();

                // Fields are loaded one after another; ids with no field found are skipped, so
                // MissingFields can be shorter than the id array.
                foreach (int fieldId in fieldIds)
                {
                    TaskTextField field = await TaskTextFieldManager.GetById(fieldId);
                    if (field != null)
                        fields.Add(field);
                }

                _fields = fields.ToArray();
            }

            // Without field ids _fields stays null and MissingFields is empty.
            MissingFields = new DisplayData[_fields?.Length ?? 0];

            for (int i = 0; i < MissingFields.Length; i++)
            {
                var f = _fields[i];
                string defaultValue = null;
                string[] options = null;

                switch (f.Type)
                {
                    case TaskMultiFieldType.TextField:
                        defaultValue = f.GetDefaultValueText(TaskMultiFieldUseDefaultValue.App);
                        break;
                    case TaskMultiFieldType.CheckBox:
                        // A check box default becomes "1" for true and "0" for false; no default
                        // leaves it null.
                        bool? valueBool = f.GetDefaultValueBool(TaskMultiFieldUseDefaultValue.App);
                        if (valueBool.HasValue)
                            defaultValue = valueBool.Value ? "1" : "0";
                        break;
                    // Drop-downs get their option list and no default value; other field types get
                    // neither.
                    case TaskMultiFieldType.DropDown:
                        options = f.GetDefaultValueList(TaskMultiFieldUseDefaultValue.App);
                        break;
                }

                MissingFields[i] = new DisplayData
                {
                    Type = f.Type,
                    FieldId = f.Id,
                    Name = f.Name,
                    DefaultValue = defaultValue,
                    Options = options
                };
            }

            // An empty id array still counts as loaded, but a missing id array or a task id of 0
            // does not.
            Loaded = _taskId != 0 && _fields != null;

            return Loaded;
        }

        public async System.Threading.Tasks.Task<bool> Save(string[] values)
        {
            // Values pair with MissingFields by index; one null, empty or whitespace value rejects
            // the whole save with false and nothing is sent. For example, values ["a", "1"] send
            // (first FieldId, "a") and (second FieldId, "1").
            if (!values.Any(x => string.IsNullOrWhiteSpace(x)))
            {
                (int, string)[] updates = new (int fieldId, string value)[values.Length];
                for (int i = 0; i < updates.Length; i++)
                {
                    updates[i] = (MissingFields[i].FieldId, values[i]);
                }

                return await TaskService.Current.UpdateFields(
                    _taskId,
                    updates
                );
            }

            return false;
        }

        public async System.Threading.Tasks.Task<(ActionType, TaskCommentModel)> PrepareAndGetModel()
        {
            TaskCommentModel model = new TaskCommentModel();
            // Picks the scheme view when the model for the stored status has a scheme, otherwise
            // the comment view; it needs the status passed to Initialize.
            await model.Init(_status.StatusId, -1);
            return (model.HasScheme ? ActionType.GoToTaskSchemeView : ActionType.GoToTaskCommentView, model);
        }

        public struct DisplayData
        {
            public TaskMultiFieldType Type;
            public int FieldId;
            public string Name;
            public string DefaultValue;
            public string[] Options;
        }
    }
}
