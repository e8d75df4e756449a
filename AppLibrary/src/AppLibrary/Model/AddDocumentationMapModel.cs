namespace AppLibrary.Model
{
    /// <summary>
    /// Holds the marking type ids used for documentation drawn on drawings and maps.
    /// </summary>
    public class AddDocumentationMapModel
    {
        public enum MarkingTypes
        {
            Documentation = 100
        }
    }
}
