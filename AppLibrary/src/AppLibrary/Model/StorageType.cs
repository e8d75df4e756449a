/*
 * Selects main or project storage, with Main as the zero default.
 */
namespace AppLibrary.Model
{
    public enum StorageType
    {
        Main,
        Project
    }
}
