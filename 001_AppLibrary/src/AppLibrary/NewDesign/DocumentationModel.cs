using AppLibrary.Model;

namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Singleton holding the documentation type and menu item currently selected.
    /// </summary>
    public class DocumentationModel
    {
        private static DocumentationModel instance;

        public int CurrentTypeId { get; set; }
        public string CurrentTypeName { get; set; }
        public MenuItem CurrentMenuItem { get; set; }

        public static DocumentationModel Current
        {
            get
            {
                if(instance == null)
                {
                    instance = new DocumentationModel();
                }

                return instance;
            }
        }

        private DocumentationModel()
        {
        }
    }
}
