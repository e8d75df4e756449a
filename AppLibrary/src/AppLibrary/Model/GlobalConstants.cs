namespace AppLibrary.Model
{
    public static class GlobalConstants
    {
        /// <summary>
        /// Task states counted per project, by status code.
        /// </summary>
        public enum TaskAction
        {
            AwaitingCorrection = 1,
            AwaitingApproval = 2,
            TaskDenied = 4
        }
    }
}
