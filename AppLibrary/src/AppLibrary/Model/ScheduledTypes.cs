/*
 * Bit flags with values 1 and 2 that may be combined into 3.
 */
using System;

namespace AppLibrary.Model
{
    [Flags]
    public enum ScheduledTypes
    {
        Scheduled = 1 << 0,
        NotScheduled = 1 << 1
    }
}
