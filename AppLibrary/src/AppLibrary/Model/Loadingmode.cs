/*
 * Three-step load state: not loaded, loading, then loaded.
 */
namespace AppLibrary.Model
{
    public enum LoadingMode
    {
        NotLoaded,
        Loading,
        Loaded
    }
}
