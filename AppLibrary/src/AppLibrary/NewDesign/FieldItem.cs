/*
 * Name and value pair of strings for one field.
 */
namespace AppLibrary.NewDesign
{
    public struct FieldItem
    {
        public string Name;
        public string Value;
    }
}
