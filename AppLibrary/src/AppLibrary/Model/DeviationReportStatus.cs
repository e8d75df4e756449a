/*
 * Combinable bit flags for three report states, valued 1, 2 and 4.
 */
using System;

namespace AppLibrary.Model
{
    [Flags]
    public enum DeviationReportStatus
    {
        Afventer_Godkendelse = 1 << 0,
        Afvist = 1 << 1,
        Godkendt = 1 << 2
    }
}
