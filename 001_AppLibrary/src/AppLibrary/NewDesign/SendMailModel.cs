namespace AppLibrary.NewDesign
{
    /// <summary>
    /// Sender type of the messages that ask for a document or drawing to be mailed.
    /// </summary>
    public class SendMailModel
    {
    }
}
