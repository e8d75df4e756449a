/*
 * Worksheet grid: row and column counts, layout data per column and per row, and the cells.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class WorksheetRoot
    {
	    public int RowCount;
	    public int ColumnCount;
	    public List<WorksheetLayoutData> ColumnLayoutData;
	    public List<WorksheetLayoutData> RowLayoutData;
	    public List<WorksheetCell> Cells;
	}
}
