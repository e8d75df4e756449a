/*
 * Product record pointing to the field list its equipment uses and to its schemes. ProductRoot is
 * the payload of products and product groups, and Equipment.HighlightData reads a product's
 * EquipmentFieldListId.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
	public class Product
	{
		public int Id { get; set; }
		public int EquipmentFieldListId { get; set; }
		public string Number { get; set; }
		public string Name { get; set; }
		public bool IsDummy { get; set; }
		public double Price { get; set; }
		public List<int> ProductGroupIds { get; set; }
		public Scheme Scheme { get; set; }
		public List<Scheme> SchemesEquipmentAdministration { get; set; }

		public Product()
		{
		}
    }

	public class ProductRoot
	{
		public List<Product> Products { get; set; }
		public List<ProductGroup> ProductGroups { get; set; }

		public ProductRoot()
		{
		}
    }
}
