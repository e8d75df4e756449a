/*
 * Describes task multi-fields. TaskMultiFieldShowOn and TaskMultiFieldUseDefaultValue are
 * combinable bit flags with different layouts, so App is 8 in one and 4 in the other.
 * TaskMultiFieldType lists six input kinds that the missing-fields screen switches on.
 */
using System;
using AppLibrary.Localization;

namespace AppLibrary
{
    [Flags]
    public enum TaskMultiFieldShowOn
    {
        All = 1,
        Backend = 2,
        CustomerPortal = 4,
        App = 8,
    }

    public enum TaskMultiFieldType
    {
        TextField,
        DropDown,
        CheckBox,
        Number,
        OrderList,
        DropDownMulti
    }

    [Flags]
    public enum TaskMultiFieldUseDefaultValue
    {
        Backend = 1,
        CustomerPortal = 2,
        App = 4,
    }
}
