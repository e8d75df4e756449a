namespace AppLibrary.Model
{
    /// <summary>
    /// Documentation folder of a project (table DocumentationFolder).
    /// </summary>
    public class DocumentationFolder
    {
        public int Id { get; set; }
        public int MasterProjectId { get; set; }
        public string Name { get; set; }
    }
}
