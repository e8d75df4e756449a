/*
 * Combinable bit flags from All (1) through App (8), one bit each.
 */
using System;

namespace AppLibrary.Model
{
    [Flags]
    public enum TaskStatusDefinableEditMode
    {
        All = 1 << 0,
        Backend = 1 << 1,
        CustomerPortal = 1 << 2,
        App = 1 << 3,
    }
}
