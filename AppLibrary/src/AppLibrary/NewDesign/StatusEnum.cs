namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Task status codes as compared with TaskStatus.StatusCode.
    /// </summary>
    public enum StatusEnum
    {
        Completed = 2
    }
}
