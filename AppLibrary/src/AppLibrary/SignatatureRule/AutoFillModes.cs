/*
 * Autofill modes: None as the default, or LoggedInUser.
 */
namespace AppLibrary.SignatatureRule
{
    public enum AutoFillModes
    {
        None,
        LoggedInUser
    }
}
