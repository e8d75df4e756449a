/*
 * Mail modes for documentation, scheme or task content.
 */
namespace AppLibrary.NewDesign
{
    public enum MailMode
    {
        Documentation,
        Scheme,
        Task
    }
}
