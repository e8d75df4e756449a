/*
 * Listener interface notified through OnPhotoAdded, which takes no arguments.
 */
namespace AppLibrary.NewDesign
{
    public interface IDocumentationListener
    {
        void OnPhotoAdded();
    }
}
