/*
 * Loads a worksheet by guid, turns it into a grid of cells with display formats and parsed formula
 * references, formats values and evaluates formulas for display, and posts changed cells back.
 * GetExcelData must run first, because it sets Root, fills Cells, resets EditedCells and stores
 * the guid that SaveExcelData falls back to. SetupCells reads number formats into units and .NET
 * format strings and finds formula references through GetCellFromString. GetFormulaCalculation
 * substitutes referenced values into the stored formula text and evaluates it with a DataTable.
 */
using AppLibrary.Localization;
using AppLibrary.Model;
using AppLibrary.Service;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace AppLibrary.ViewModels.NewDesign
{
    public class ExcelEditViewModel
    {

        /// <summary>
        /// Used only for Compute, which evaluates the arithmetic expression built from a formula.
        /// </summary>
        private DataTable _calculatorTable;
        /// <summary>
        /// Guid of the last GetExcelData call; SaveExcelData uses it when no new guid is given.
        /// </summary>
        private string _lastGuid;

        public WorksheetRoot Root { get; set; }
        /// <summary>
        /// Indexed [row, column] from zero; SetupCells places each cell at its one-based Row and
        /// Column minus one.
        /// </summary>
        public WorksheetCell[,] Cells { get; set; }
        public List<EditedCell> EditedCells { get; set; }

        public ExcelEditViewModel()
        {
            _calculatorTable = new DataTable();
        }


        public string GetCellValue(WorksheetCell cell)
        {
            if (cell.Type == WorksheetCellType.Formula)
            {
                return GetFormulaCalculation(cell);
            }
            else
            {
                string val = "";
                if (Single.TryParse(cell.Value, out float number))
                {
                    try
                    {
                        // A negative number uses the signed format only when one was parsed;
                        // otherwise it falls back to the unsigned format and units.
                        if (number >= 0 || string.IsNullOrWhiteSpace(cell.SignedNumberFormat))
                        {
                            // Under a culture with '.' as decimal separator, value "2.5" with
                            // format "0.00" and units "m" gives "2.50 m".
                            val = number.ToString(cell.UnsignedNumberFormat) + ' ' + cell.UnsignedUnits;
                        }
                        else
                        {
                            val = number.ToString(cell.SignedNumberFormat) + ' ' + cell.SignedUnits;
                        }
                    }
                    catch
                    {
                        // A format string that ToString rejects yields the literal text "0.0f".
                        val = "0.0f";
                    }
                    
                }
                else
                {
                    val = cell.Value;
                }
                // The swap covers the whole text, units included, so "2.50 m" becomes "2,50 m".
                if (cell.HasComma)
                {
                    val = val.Replace(".", ",");
                }
                return val;
            }
        }

        public string GetFormulaCalculation(WorksheetCell cell)
        {
            // With no references the result is a plain "0" without units.
            if (cell.FormulaData.Cells.Count == 0)
            {
                return string.Format("{0}", 0.0f);
            }
            // OldValue keeps the formula as it stood after setup, so substitutions never
            // accumulate across calls.
            string text = cell.OldValue;
            // Longest references go first, so replacing "A1" cannot break "A12" apart; a value
            // that does not parse counts as 0.
            foreach (var formulaCell in cell.FormulaData.Cells.OrderByDescending(x => x.CellString.Length))
            {
                if (formulaCell.Row < Cells.GetLength(0) && formulaCell.Column < Cells.GetLength(1))
                {
                    var value = Cells[formulaCell.Row, formulaCell.Column];
                    Single.TryParse(value.Value, out float cellVal);
                    text = text.Replace(formulaCell.CellString, string.Format("{0}", cellVal));
                }
                else
                {
                    // A reference outside the grid empties the whole expression, leaving later
                    // references nothing to replace.
                    text = "";
                }
            }

            // For text "A1*B1" with those cells holding 2 and 5, the expression becomes "2*5" and
            // Compute returns 10.
            var res = _calculatorTable.Compute(text, null).ToString();
            Single.TryParse(res, out float result);

            string val = "";
            try
            {
                if (result >= 0)
                {
                    val = result.ToString(cell.UnsignedNumberFormat) + ' ' + cell.UnsignedUnits;
                }
                else
                {
                    val = result.ToString(cell.SignedNumberFormat) + ' ' + cell.SignedUnits;
                }
            }
            catch
            {
                // If the chosen format string is rejected, "#ERROR" is shown instead of a number.
                val = "#ERROR";
            }
            return val;
        }

        private string SplitCharsAndNums(string text)
        {
            StringBuilder newString = new StringBuilder();
            // Inserts a space at each letter-digit boundary, so "AB12" becomes "AB 12"; the last
            // character is appended after the loop, so the text must not be empty.
            for (int i = 0; i < text.Length - 1; ++i)
            {
                if (char.IsLetter(text[i]) && char.IsDigit(text[i + 1]) || char.IsDigit(text[i]) && char.IsLetter(text[i + 1]))
                {
                    newString.Append(text[i]);
                    newString.Append(" ");
                }
                else
                {
                    newString.Append(text[i]);
                }
            }
            newString.Append(text[text.Length - 1]);
            return newString.ToString();
        }

        private FormulaCell? GetCellFromString(string cellString)
        {
            var spacedCell = SplitCharsAndNums(cellString);
            var parts = spacedCell.Split(' ');
            var letters = parts[0];
            var numberString = parts[1];
            // Column is zero-based: for "C5", 0 + 67 - 64 - 1 gives 2, and row 5 becomes 4; a row
            // part that does not parse becomes -1, and null marks any position outside the
            // worksheet.
            int column = (letters.Length - 1) * 26;
            column += Char.ToUpper(letters[letters.Length - 1]) - 64 - 1;
            int row = 0;
            Int32.TryParse(numberString, out row);
            row--;

            if (row == -1 || column == -1 || row >= Root.RowCount || column >= Root.ColumnCount)
            {
                return null;
            }

            return new FormulaCell {
                Type = FormulaCellType.Cell, CellString = cellString, Column = column, Row = row
            };

        }

        private bool SetupCells()
        {
            EditedCells = new List<EditedCell>();
            Cells = new WorksheetCell[Root.RowCount, Root.ColumnCount];

            bool replacedFormula = false;
            for (int i = 0; i < Root.Cells.Count; i++)
            {
                var cell = Root.Cells[i];
                var formulaCells = new List<FormulaCell>();

                //Format values
                if (!cell.NumberFormat.Equals("General") && !cell.NumberFormat.Equals("@"))
                {
                    // With two ';'-separated sections, the first serves non-negative values and
                    // the second negative ones; otherwise only the first is read.
                    var sections = cell.NumberFormat.Split(';');
                    if (sections.Length == 2)
                    {
                        // Text before a backslash becomes the units with quotes removed, and the
                        // rest becomes the .NET format: for "m"\#,## the units are m, and dropping
                        // '0', turning '#' into '0' and dropping spaces gives "0,00".
                        var unsigned = sections[0].Split('\\');
                        if (unsigned.Length >= 1)
                        {
                            cell.UnsignedUnits = unsigned[0].Replace("\"", "");
                        }
                        if (unsigned.Length == 2)
                        {
                            cell.UnsignedNumberFormat = unsigned[1].Replace("0", "").Replace("#", "0").Replace(" ", "");
                        }
                        var signed = sections[1].Split('\\');
                        if (signed.Length >= 1)
                        {
                            cell.SignedUnits = signed[0].Replace("\"", "");
                        }
                        if (signed.Length == 2)
                        {
                            cell.SignedNumberFormat = signed[1].Replace("0", "").Replace("#", "0").Replace(" ", "");
                        }
                    }
                    else
                    {
                        var unsigned = sections[0].Split('\\');
                        if (unsigned.Length >= 1)
                        {
                            cell.UnsignedUnits = unsigned[0].Replace("\"", "");
                        }
                        if (unsigned.Length == 2)
                        {
                            cell.UnsignedNumberFormat = unsigned[1].Replace("0", "").Replace("#", "0").Replace(" ", "");
                        }
                    }
                    // The comma is recorded in HasComma and turned into '.', so "0,00" becomes
                    // "0.00" and GetCellValue puts the comma back in the output.
                    if (cell.UnsignedNumberFormat != null)
                    {
                        cell.HasComma = cell.UnsignedNumberFormat.Contains(",");
                        cell.UnsignedNumberFormat = cell.UnsignedNumberFormat.Replace(",", ".");
                    }
                    if (cell.SignedNumberFormat != null)
                    {
                        cell.SignedNumberFormat = cell.SignedNumberFormat.Replace(",", ".");
                    }
                }

                if (cell.Type == WorksheetCellType.Formula)
                {
                    string newCell = "";

                    // Walks the formula text, ending a token at each operator and skipping
                    // parentheses; every other character joins the current token.
                    for (int j = 0; j < cell.Value.Length; ++j)
                    {
                        // A token without a letter is cleared before the next character is added,
                        // so constants and a leading '=' never become references: in "=A1*2" only
                        // "A1" survives.
                        if (!newCell.Any(x => char.IsLetter(x)))
                        {
                            newCell = "";
                        }
                        switch (cell.Value[j])
                        {
                            case '(':
                            case ')':
                                break;
                            case '+':
                            case '-':
                            case '*':
                            case '/':
                                if (!String.IsNullOrWhiteSpace(newCell))
                                {
                                    FormulaCell? formulaCell = GetCellFromString(newCell);
                                    if (formulaCell.HasValue)
                                    {
                                        formulaCells.Add(formulaCell.Value);
                                    }
                                    else
                                    {
                                        // An unresolvable reference turns the cell into empty
                                        // plain text and makes SetupCells return false, but the
                                        // remaining cells are still placed.
                                        cell.Type = WorksheetCellType.PlainText;
                                        cell.Value = "";
                                        replacedFormula = true;
                                    }
                                    newCell = "";
                                }
                                break;
                            default:
                                newCell += cell.Value[j];
                                break;
                        }

                    }
                    // The last token has no operator after it, so it is resolved here.
                    if (newCell.Any(x => char.IsLetter(x)) && !String.IsNullOrWhiteSpace(newCell))
                    {
                        FormulaCell? formulaCell = GetCellFromString(newCell);
                        if (formulaCell.HasValue)
                        {
                            formulaCells.Add(formulaCell.Value);
                        }
                        else
                        {
                            cell.Type = WorksheetCellType.PlainText;
                            cell.Value = "";
                            replacedFormula = true;
                        }
                    }

                    cell.FormulaData = new FormulaData()
                    {
                        Cells = formulaCells
                    };
                }
                // OldValue snapshots the value after setup; it is the formula text
                // GetFormulaCalculation reads and the baseline SaveExcelData compares against.
                cell.OldValue = cell.Value;
                Cells[cell.Row - 1, cell.Column - 1] = cell;
            }
            return !replacedFormula;
        }

        public async Task<bool> GetExcelData(string guid)
        {
            _lastGuid = guid;
            Root = await DocumentService.Current.GetExcel(guid);
            // The && skips SetupCells when no worksheet came back; false can also mean a formula
            // was dropped, with Cells still filled.
            return Root != null && SetupCells();
        }

        public async Task<Result> SaveExcelData(string newGuid = null)
        {
            var edited = new List<WorksheetCell>();
            foreach (var item in EditedCells)
            {
                var cell = Cells[item.Section, item.Row];
                if (!cell.Value.Equals(cell.OldValue))
                {
                    edited.Add(cell);
                }
            }
            // A given newGuid overrides the guid of the last load, and only cells whose Value
            // differs from OldValue are sent.
            var res = await DocumentService.Current.SaveExcel(newGuid == null ? _lastGuid : newGuid, edited);
            return res;
        }
    }
}
