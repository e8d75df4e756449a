/*
 * Identifies a cell by its row and section numbers.
 */
namespace AppLibrary.Model
{
    public struct EditedCell
    {
        public int Row;
        public int Section;
    }
}
