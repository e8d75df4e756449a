/*
 * The four arithmetic operations of a formula, with Add at zero.
 */
namespace AppLibrary.Model
{
    public enum FormulaInstruction
    {
        Add,
        Subtract,
        Multiply,
        Divide
    }
}
