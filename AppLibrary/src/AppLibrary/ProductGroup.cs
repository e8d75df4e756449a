/*
 * A named product group linked to its parent group by ParentId.
 */
namespace AppLibrary
{
    public class ProductGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
    }
}
