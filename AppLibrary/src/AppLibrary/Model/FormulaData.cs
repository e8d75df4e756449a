/*
 * Wraps the list of operand cells that make up one formula.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public struct FormulaData
    {
        public List<FormulaCell> Cells;
    }
}
