/*
 * Seven menu events, from Cancel at zero through ReadOut at six.
 */
namespace AppLibrary.NewDesign
{
    public enum MenuItemEvent
    {
        Cancel,
        Create,
        CreateFromDrawing,
        SeeAll,
        SeeOwn,
        ShowLocal,
        ReadOut
    }
}
