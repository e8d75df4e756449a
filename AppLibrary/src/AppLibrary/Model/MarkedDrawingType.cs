namespace AppLibrary.Model
{
    /// <summary>
    /// TypeId of a MarkedDrawing: what its RowId points to.
    /// </summary>
    public enum MarkedDrawingType
    {
        Task = 400
    }
}
