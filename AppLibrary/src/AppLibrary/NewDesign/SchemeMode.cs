/*
 * Scheme modes: Normal as the default, then FromTask and FromInspection.
 */
namespace AppLibrary.NewDesign
{
    public enum SchemeMode
    {
        Normal,
        FromTask,
        FromInspection
    }
}
