/*
 * Declares an empty model class with no members or behaviour.
 */
namespace AppLibrary.ViewModels
{
    public class BaseModel
    {
    }
}
