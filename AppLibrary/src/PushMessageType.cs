/// <summary>
/// Push message kinds, from None at zero through CommunicationMessageRecieved at seven.
/// </summary>
public enum PushMessageType {
    None,
    Task,
    Document,
    Drawing,
    MultipleDocuments,
    MultipleDrawings,
    MultipleTasks,
    CommunicationMessageRecieved
}
