/*
 * Combinable bit flags for five kinds, from Location at 1 to Comment at 16.
 */
using System;

namespace AppLibrary.Model
{
    [Flags]
    public enum AutoCompletionTypes
    {
        Location = 1 << 0,
        Documentation = 1 << 1,
        Scheme = 1 << 2,
        Task = 1 << 3,
        Comment = 1 << 4,
    }

}
