/*
 * Time registration actions: cancel, start, stop, create and show registrations.
 */
namespace AppLibrary.NewDesign
{
    public enum TimeRegistrationEvent
    {
        Cancel,
        Start,
        Stop,
        Create,
        ShowRegistrations
    }
}
