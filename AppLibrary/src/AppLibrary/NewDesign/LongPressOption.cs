/*
 * Long-press choices: cancel, create, or create from a drawing.
 */
namespace AppLibrary.NewDesign
{
    public enum LongPressOption
    {
        Cancel,
        Create,
        CreateFromDrawing
    }
}
