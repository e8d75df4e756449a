namespace AppLibrary.Model
{
    /// <summary>
    /// Map image drawn for a response (table map_response); ResponseId and TypeId as in
    /// MarkedDrawing.
    /// </summary>
    public class MapDrawing
    {
        public int Id { get; set; }
        public int ResponseId { get; set; }
        public int TypeId { get; set; }
        public byte[] Image { get; set; }
        public int StatusId { get; set; }
    }
}
