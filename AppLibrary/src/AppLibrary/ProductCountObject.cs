/*
 * Pairs an id with a count held as a double.
 */
namespace AppLibrary
{
    public class ProductCountObject
    {
        public int Id { get; set; }
        public double Value { get; set; }
    }
}
