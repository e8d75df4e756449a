/*
 * Save target of none, local or server, with None at zero.
 */
namespace AppLibrary {
    public enum SaveMode
    {
        None,
        Local,
        Server
    }
}
