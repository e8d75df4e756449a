/*
 * Scheme reference with its id and name, the menu item it belongs to and a list of folder ids.
 */
using System.Collections.Generic;

namespace AppLibrary.Model
{
    public class EquipmentSchemeData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int MenuItemId { get; set; }
        public string MenuItemName { get; set; }
        public List<int> SchemeFolderList { get; set; }
    }
}
