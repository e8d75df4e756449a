/*
 * Scheme long-press options, from Cancel at zero through FurtherDetails at four.
 */
namespace AppLibrary.NewDesign
{
    public enum SchemeLongPressOption
    {
        Cancel,
        SeeOwn,
        SeeAll,
        ShowOnDrawing,
        FurtherDetails
    }
}
