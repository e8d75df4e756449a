/*
 * Holds the current type's id and name and the current menu item.
 */
using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    public partial class DocumentationModel
    {

        public int CurrentTypeId { get; set; }
        public string CurrentTypeName { get; set; }
        public MenuItem CurrentMenuItem { get; set; }

    }
}
