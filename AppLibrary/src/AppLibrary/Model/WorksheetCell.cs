/*
 * Represents one worksheet cell and its formatting as serialized with Json.NET. Members marked
 * JsonIgnore are kept in memory only and left out of JSON: the comma flag, the unit and format
 * variants, the formula data, the old value and the edited flag. WorksheetCellType marks a cell as
 * plain text, number or formula.
 */
using Newtonsoft.Json;

namespace AppLibrary.Model
{

    public struct WorksheetCell
    {
        public WorksheetCellType Type;
        public string Value;
        public int Row, Column;
        public string BackgroundColor;
        public Alignment Alignment;
        public bool FontBold;
        public string TextColor;
        public string NumberFormat;

        [JsonIgnore] public bool HasComma;

        [JsonIgnore] public string UnsignedUnits, UnsignedNumberFormat;
        [JsonIgnore] public string SignedUnits, SignedNumberFormat;

        [JsonIgnore] public FormulaData FormulaData;
        [JsonIgnore] public string OldValue;
        [JsonIgnore] public bool Edited;
    }

    public enum WorksheetCellType
    {
        PlainText,
        Number,
        Formula
    }
}
