namespace AppLibrary.Model
{
    /// <summary>
    /// Sound recording of a documentation.
    /// </summary>
    public class DocumentationSound : DocumentationBase
    {
        public byte[] Content { get; set; }
    }
}
