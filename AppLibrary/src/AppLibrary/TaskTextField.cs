/*
 * Holds one configurable task field whose ShowOn and UseDefaultValue flags decide where it appears
 * and when DefaultValue applies; the getters read DefaultValue as text, as a bool, or as a
 * comma-separated list.
 */
using System;
using System.Linq;

namespace AppLibrary
{
    public class TaskTextField
    {
        public int Id { get; set; }
        public int MenuItemId { get; set; }
        public TaskMultiFieldType Type { get; set; }
        public string Name { get; set; }
        public bool Required { get; set; }
        public bool IsBuildingPartField { get; set; }
        public TaskMultiFieldShowOn ShowOn { get; set; }
        public TaskMultiFieldUseDefaultValue UseDefaultValue { get; set; }
        public string DefaultValue { get; set; }

        public bool IsShownOn(TaskMultiFieldShowOn showOn)
        {
            // Also true for any requested target when ShowOn carries the All flag.
            return (ShowOn.HasFlag(showOn) || ShowOn.HasFlag(TaskMultiFieldShowOn.All));
        }

        public string GetDefaultValueText(TaskMultiFieldUseDefaultValue use)
        {
            if (!UseDefaultValue.HasFlag(use))
            {
                return "";
            }
            return DefaultValue;
        }

        public bool? GetDefaultValueBool(TaskMultiFieldUseDefaultValue use)
        {
            // Null when the flag is missing or no default is set; otherwise true only for exactly
            // "1".
            if (UseDefaultValue.HasFlag(use) && DefaultValue != null)
            {
                return DefaultValue?.Equals("1");
            }
            return null;
        }

        public string[] GetDefaultValueList(TaskMultiFieldUseDefaultValue use)
        {
            // The use argument is not checked; empty entries are kept, so "a,,b" gives three
            // items.
            return DefaultValue?.Split(',', StringSplitOptions.None);
        }
    }




}
