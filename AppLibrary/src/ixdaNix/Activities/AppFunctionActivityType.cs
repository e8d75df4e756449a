namespace ixdaNix.Activities
{
    /// <summary>
    /// The "mode" extra of AppFunctionActivity; values match MenuItemModelMode, which reads it.
    /// </summary>
    public enum AppFunctionActivityType
    {
        Normal,
        Readout,
        GlobalTasks
    }
}
