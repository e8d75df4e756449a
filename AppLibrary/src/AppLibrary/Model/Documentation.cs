namespace AppLibrary.Model
{
    /// <summary>
    /// Documentation record on the device (table report). StatusId: 1 created locally, 3 waiting
    /// for its task or scheme, 5 ready for sync, 10 header created on the server. ResponseId, TaskId
    /// and TaskCommentId say what it belongs to; TypeId is the documentation folder.
    /// </summary>
    public class Documentation : DocumentationHeader
    {
        public int ServerId { get; set; }
        public int UserId { get; set; }
        public double GpsX { get; set; }
        public double GpsY { get; set; }
        public int TypeId { get; set; }
        public int ProjectId { get; set; }
        public int StatusId { get; set; }
        public int ResponseId { get; set; }
        public int TaskId { get; set; }
        public int TaskCommentId { get; set; }
        public int MenuItemId { get; set; }
    }
}
