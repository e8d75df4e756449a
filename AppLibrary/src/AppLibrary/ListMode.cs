/*
 * Two-value choice between Own and All, with Own as the zero default.
 */
namespace AppLibrary {
    public enum ListMode
    {
        Own,
        All
    }
}
