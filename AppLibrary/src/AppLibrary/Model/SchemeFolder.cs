namespace AppLibrary.Model
{
    /// <summary>
    /// Folder in the scheme tree; ParentId links to the parent folder.
    /// </summary>
    public class SchemeFolder
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
    }
}
