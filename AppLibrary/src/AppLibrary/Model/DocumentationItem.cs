/*
 * Describes one documentation attachment by uid, description and a numeric type code. The nested
 * class exposes the picture code as an int taken from `Constants.DocumentationType.Image`.
 */
namespace AppLibrary.Model
{
    public class DocumentationItem
    {
        public string uid { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public static class DocumentationType { public const int Picture = (int)Constants.DocumentationType.Image; }

        public DocumentationItem(string uid, string description, int type)
        {
            this.uid = uid;
            this.description = description;
            this.type = type;
        }
    }
}
