/*
 * Task modes: Normal at zero and Scheme at one.
 */
namespace AppLibrary.NewDesign
{
    public enum TaskMode
    {
        Normal,
        Scheme
    }
}
