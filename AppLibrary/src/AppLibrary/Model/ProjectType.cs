/*
 * Combinable project-type bit flags; a project carrying both has the value 3.
 */
using System;

namespace AppLibrary.Model
{
    [Flags]
    public enum ProjectType
    {
        KS = 1 << 0,
        TimeReg = 1 << 1
    }
}
