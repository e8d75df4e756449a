/*
 * Four alignment choices, with Center as the zero default value.
 */
namespace AppLibrary.Model
{
    public enum Alignment
    {
        Center,
        Left,
        Right,
        Justify
    }
}
