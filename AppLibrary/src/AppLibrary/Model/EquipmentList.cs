/*
 * Named list grouping equipment items under one id.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
	public class EquipmentList
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public List<Equipment> Equipment { get; set; }

		public EquipmentList()
		{
		}
    }
}
