namespace AppLibrary.Model
{
    /// <summary>
    /// Text of a documentation; a documentation keeps one.
    /// </summary>
    public class DocumentationText : DocumentationBase
    {
        public string Content { get; set; }
    }
}
