namespace AppLibrary.Model
{
    /// <summary>
    /// A marked drawing together with what it marks: a scheme response, a documentation or a task.
    /// </summary>
    public class Marking
    {
        public MarkedDrawing MarkedDrawing { get; set; }
        public SchemeResponseHeader SchemeHeader { get; set; }
        public Scheme Scheme { get; set; }
        public DocumentationHeader DocumentationHeader { get; set; }
        public MenuItem MenuItem { get; set; }
        public MinimalTaskData Task { get; set; }
    }
}
