/*
 * Eleven project long-press actions, from Cancel at zero through AddPictureAsDrawing at ten, each
 * valued implicitly.
 */
namespace AppLibrary.NewDesign
{
    public enum ProjectLongPressEvent
    {
        Cancel,
        RouteHelp,
        Documents,
        Drawings,
        Contacts,
        CustomerInfo,
        ShowOnMap,
        ShowOnDrawing,
        ReadoutTasks,
        TimeRegistration,
        AddPictureAsDrawing
    }
}
