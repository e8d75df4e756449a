namespace AppLibrary.Model
{
    /// <summary>
    /// Status groups counted per menu item; the values are the status codes counted locally.
    /// </summary>
    public enum TaskStatusGroup
    {
        Total = 1,
        Done = 2,
        NotDone = 4
    }
}
