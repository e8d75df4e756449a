/*
 * Task save results, with Error as the zero default value.
 */
namespace AppLibrary.NewDesign
{
    public enum TaskSaveResult
    {
        Error,
        Ok,
        Scheme
    }
}
