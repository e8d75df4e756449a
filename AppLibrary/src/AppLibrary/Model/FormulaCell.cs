/*
 * One formula operand, tagged by FormulaCellType as either a cell reference (CellString, Row,
 * Column) or a float Constant.
 */
using Newtonsoft.Json;

namespace AppLibrary.Model
{
    public struct FormulaCell
    {
        public FormulaCellType Type;
        public string CellString;
        public int Row;
        public int Column;
        public float Constant;
    }

    public enum FormulaCellType
    {
        Cell,
        Constant
    }
}
